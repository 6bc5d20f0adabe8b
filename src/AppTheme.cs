/*
 * Extends MudTheme with layout and control flags plus a font scale, rebuilding Typography from a
 * kept, unscaled baseline copy whenever the scale or baseline changes. Changes go out through
 * WeakReferenceMessenger: scale, density and baseline changes send
 * UserUIPreferencesChangedMessage, and ApplyVisualTheme sends ThemeChangedMessage. Static step
 * helpers map any scale to a fixed list of steps, bounds checks and display labels.
 * BuildContentTheme and BuildContentTypographyCss give a content area a font size relative to the
 * system scale, as either a cloned theme or scoped CSS rules.
 */
using CommunityToolkit.Mvvm.Messaging;
using MudBlazor;
using System;
using System.Globalization;
using System.Linq;

namespace Jalnovik.IxlaLix.Core
{
    public class AppTheme : MudTheme
    {
        public int GridSpacing { get; set; } = 6;
        public int ElementElevation { get; set; } = Elevation.SoftShadow;
        public bool ElementRounded { get; set; } = true;
        public bool ElementDropShadow { get; set; } = false;
        public bool ElementDense { get; private set; } = false;
        public bool ElementOutlined { get; set; } = false;
        public bool ElementSquare { get; set; } = false;
        public bool ButtonDropShadow { get; set; } = true;
        public bool ButtonRipple { get; set; } = true;
        public Variant ButtonVariant { get; set; } = Variant.Filled;
        public Size ButtonSize { get; set; } = Size.Medium;
        public string TabPanelClass { get; set; } = "pa-6";
        public bool TabApplyEffectsToContainer { get; set; } = true;
        public string? TabContainerClass { get; set; }
        public string? TableContainerClass { get; set; }
        public bool TableBordered { get; set; } = true;
        public bool TableHover { get; set; } = true;
        public bool TableStriped { get; set; } = true;
        public Variant FormVariant { get; set; } = Variant.Text;

        /// <summary>
        /// Ascending factors used only by GetStepIndex and GetScaleForStep; the lower entries are
        /// 0.15 apart and the upper ones 0.2 apart.
        /// </summary>
        public static readonly float[] FontScaleSteps = { 0.55f, 0.7f, 0.85f, 1.0f, 1.2f, 1.4f, 1.6f, 1.8f, 2.0f };
        public const float FontStep = 0.2f;
        public const float FontMin = 0.55f;
        public const float FontMax = 2.0f;

        /// <summary>
        /// Unscaled source for Typography. Each rebuild multiplies these sizes by FontScale, so
        /// moving from 1.2 to 1.4 gives baseline×1.4 rather than baseline×1.2×1.4.
        /// </summary>
        private Typography baselineTypography;
        public float FontScale { get; private set; } = 1.0f;

        public AppTheme()
        {
            // Falls back to the app default when MudTheme left Typography null, and copies it so
            // the baseline objects are separate from the ones later assigned to Typography.
            baselineTypography = CopyTypography(Typography ?? JalnovikDefaultUI.Typography);
            // At scale 1.0 rem sizes keep their value but are rewritten in invariant,
            // three-decimal form, e.g. "1.35rem" stays "1.35rem".
            Typography = ScaleTypography(_ => baselineTypography, FontScale);
        }
        
        public bool IsFontModified => IsModified(FontScale);
        public bool CanIncreaseFont => CanIncrease(FontScale);
        public bool CanDecreaseFont => CanDecrease(FontScale);

        /// <summary>
        /// From 1.0 this walks 1.2, 1.4 … 2.0, which hits the upper FontScaleSteps entries.
        /// </summary>
        public void IncreaseFont() => SetFontScale(Math.Min(AppTheme.FontMax, FontScale + AppTheme.FontStep));
        /// <summary>
        /// From 1.0 this gives 0.8, then 0.6, then 0.55, because 0.4 is lifted to FontMin.
        /// </summary>
        public void DecreaseFont() => SetFontScale(Math.Max(AppTheme.FontMin, FontScale - AppTheme.FontStep));
        public void ResetFont() => SetFontScale(1f);

        public void SetFontScale(float scale)
        {
            // The 0.001 tolerance absorbs float drift from repeated ±0.2 steps; an unchanged scale
            // skips both the rebuild and the message, so ResetFont at 1.0 sends nothing.
            if (Math.Abs(FontScale - scale) <= 0.001f) return;
            FontScale = scale;
            Typography = ScaleTypography(_ => baselineTypography, FontScale);
            // Sent after Typography is reassigned, so subscribers that re-read the theme see the
            // new sizes.
            WeakReferenceMessenger.Default.Send(new UserUIPreferencesChangedMessage());
        }

        /// <summary>
        /// Callers pass a function that ignores its argument and returns the baseline; each of the
        /// fourteen styles is rebuilt as a new instance through Scale, so the baseline objects are
        /// never changed.
        /// </summary>
        private static MudBlazor.Typography ScaleTypography(Func<float, MudBlazor.Typography> baseFn, float scale)
        {
            var baseProfile = baseFn(scale);
            return new MudBlazor.Typography
            {
                H1 = Scale((H1Typography)baseProfile.H1, scale),
                H2 = Scale((H2Typography)baseProfile.H2, scale),
                H3 = Scale((H3Typography)baseProfile.H3, scale),
                H4 = Scale((H4Typography)baseProfile.H4, scale),
                H5 = Scale((H5Typography)baseProfile.H5, scale),
                H6 = Scale((H6Typography)baseProfile.H6, scale),
                Body1 = Scale((Body1Typography)baseProfile.Body1, scale),
                Body2 = Scale((Body2Typography)baseProfile.Body2, scale),
                Subtitle1 = Scale((Subtitle1Typography)baseProfile.Subtitle1, scale),
                Subtitle2 = Scale((Subtitle2Typography)baseProfile.Subtitle2, scale),
                Button = Scale((ButtonTypography)baseProfile.Button, scale),
                Caption = Scale((CaptionTypography)baseProfile.Caption, scale),
                Overline = Scale((OverlineTypography)baseProfile.Overline, scale),
                Default = Scale((DefaultTypography)baseProfile.Default, scale)
            };
        }

        // Step helpers
        public static bool IsModified(float scale) => Math.Abs(scale - 1f) > 0.001f;
        /// <summary>
        /// Exact float match first; otherwise the nearest entry by absolute difference, e.g. 0.95
        /// gives index 3 (1.0, off by 0.05) over index 2 (0.85, off by 0.1). OrderBy is stable, so
        /// an exact tie picks the lower index.
        /// </summary>
        public static int GetStepIndex(float scale)
        {
            int exact = Array.IndexOf(FontScaleSteps, scale);
            if (exact >= 0) return exact;
            return FontScaleSteps
                .Select((v, i) => (v, i))
                .OrderBy(p => Math.Abs(p.v - scale))
                .First().i;
        }
        /// <summary>
        /// Out-of-range indexes clamp to the ends: -1 gives 0.55 and 20 gives 2.0.
        /// </summary>
        public static float GetScaleForStep(int index) =>
            FontScaleSteps[Math.Clamp(index, 0, FontScaleSteps.Length - 1)];
        public static float ClampScale(float scale) =>
            MathF.Min(AppTheme.FontMax, MathF.Max(AppTheme.FontMin, scale));
        /// <summary>
        /// The 0.001 slack lets 1.8 still count as increasable even if 1.8+0.2 lands a hair above
        /// 2.0 in float; 1.9 gives false because 2.1 exceeds the limit.
        /// </summary>
        public static bool CanIncrease(float scale) => scale + AppTheme.FontStep <= AppTheme.FontMax + 0.001f;
        /// <summary>
        /// False at exactly 0.55; true at 0.6, where a decrease clamps to 0.55.
        /// </summary>
        public static bool CanDecrease(float scale) => scale > AppTheme.FontMin + 0.001f;
        public static float NextIncrease(float scale) => ClampScale(scale + AppTheme.FontStep);
        public static float NextDecrease(float scale) => ClampScale(scale - AppTheme.FontStep);
        /// <summary>
        /// Formats with the current culture, so 1.0 shows "1×", and 1.2 shows "1.2×" or "1,2×"
        /// depending on the decimal separator.
        /// </summary>
        public static string FormatScaleLabel(float scale) => $"{scale:0.###}×";

        /// <summary>
        /// Builds a content theme that is a visual clone of baseTheme (palette, layout, fonts, flags)
        /// but with its own FontScale — used for scoping font size on content subtrees.
        /// Because PaletteLight/Dark and LayoutProperties are class references, we BORROW them from
        /// baseTheme and apply the setter so MudThemeProvider picks up the scaled typography.
        /// </summary>
        public static AppTheme BuildContentTheme(AppTheme baseTheme, float contentScale, float systemScale)
        {
            ArgumentNullException.ThrowIfNull(baseTheme);

            // The divisor is kept at least 0.001 so a zero system scale cannot divide by zero.
            // Example: content 1.4, system 1.2 gives about 1.1667, and a base FontScale of 1.2
            // then yields 1.4. The result is not clamped to FontMin or FontMax.
            float relativeScale = contentScale / MathF.Max(0.001f, systemScale);

            // The new instance starts at scale 1.0 with its own baseline; ApplyVisualTheme
            // replaces that baseline, and the two calls below can each send a message.
            var contentTheme = new AppTheme();
            // Palettes and layout are shared by reference, so edits to those objects on baseTheme
            // also show here; of the flags only ElementDense, FormVariant and ButtonVariant are
            // copied.
            contentTheme.ApplyVisualTheme(baseTheme);                     // shares palette/layout refs + flags
            contentTheme.SetFontScale(baseTheme.FontScale * relativeScale);  // scale typography relative to system

            return contentTheme;
        }

        /// <summary>
        /// Applies density to the theme and publishes a message.
        /// </summary>
        public void UpdateDensity(bool dense)
        {
            // The private setter leaves this method and ApplyVisualTheme as the only writers;
            // unlike SetFontScale, the message is sent even when the value is unchanged.
            ElementDense = dense;
            WeakReferenceMessenger.Default.Send(new UserUIPreferencesChangedMessage());
        }

        /// <summary>
        ///  Applies a visual theme without changing its releationship with the mudthemeprovider. Used to copy settings from one theme to another (ie system theme to a clone for content)
        /// </summary>
        public void ApplyVisualTheme(AppTheme preset)
        {
            ArgumentNullException.ThrowIfNull(preset);
            
            // Swap in palettes
            PaletteLight = preset.PaletteLight;
            PaletteDark = preset.PaletteDark;

            // Borrow layout
            LayoutProperties = preset.LayoutProperties;

            // Copy flags/toggles that affect THIS theme instance
            ElementDense = preset.ElementDense;
            FormVariant = preset.FormVariant;
            ButtonVariant = preset.ButtonVariant;

            // Adopt the preset's native baseline and reapply current scale
            baselineTypography = preset.baselineTypography is not null
                ? CopyTypography(preset.baselineTypography)
                : CopyTypography(preset.Typography ?? JalnovikDefaultUI.Typography);

            Typography = ScaleTypography(_ => baselineTypography, FontScale);

            // Announce the theme change
            WeakReferenceMessenger.Default.Send(new ThemeChangedMessage());
        }

        /// <summary>
        /// A null baseline falls back to the app default; the argument is copied, so later edits by
        /// the caller do not reach this theme, and the current FontScale is reapplied.
        /// </summary>
        public void SetTypographyBaseline(MudBlazor.Typography newBaseline)
        {
            baselineTypography = CopyTypography(newBaseline ?? JalnovikDefaultUI.Typography);
            Typography = ScaleTypography(_ => baselineTypography, FontScale);
            WeakReferenceMessenger.Default.Send(new UserUIPreferencesChangedMessage());
        }
        
        public string BuildContentTypographyCss(float contentScale)
        {
            // Relative factor vs the global theme scale
            float rel = contentScale / MathF.Max(0.001f, FontScale);

            var t = Typography ?? new MudBlazor.Typography();

            // Effective sizes (start from current baseline sizes, then multiply by rel)
            string eff(MudBlazor.BaseTypography? b, string fallback) => ScaleRem(b?.FontSize ?? fallback, rel);

            // A fallback is used only when the style or its FontSize is null, and it is scaled by
            // rel as well.
            string h1 = eff(t.H1, "2.5rem");
            string h2 = eff(t.H2, "2rem");
            string h3 = eff(t.H3, "1.75rem");
            string h4 = eff(t.H4, "1.5rem");
            string h5 = eff(t.H5, "1.25rem");
            string h6 = eff(t.H6, "1.125rem");
            string body1 = eff(t.Body1, "1rem");
            string body2 = eff(t.Body2, "0.875rem");
            string sub1 = eff(t.Subtitle1, "1rem");
            string sub2 = eff(t.Subtitle2, "0.875rem");
            string button = eff(t.Button, "0.875rem");
            string caption = eff(t.Caption, "0.75rem");
            string overline = eff(t.Overline, "0.75rem");
            string def = eff(t.Default, "1rem");

            // Doubled braces become literal CSS braces. Besides the MudBlazor classes, the rules
            // size raw h1–h6 and body tags inside article.article-content, and only font-size is
            // set.
            return $@"
.content-scope .mud-typography-h1{{font-size:{h1};}}
.content-scope .mud-typography-h2{{font-size:{h2};}}
.content-scope .mud-typography-h3{{font-size:{h3};}}
.content-scope .mud-typography-h4{{font-size:{h4};}}
.content-scope .mud-typography-h5{{font-size:{h5};}}
.content-scope .mud-typography-h6{{font-size:{h6};}}
.content-scope .mud-typography-body1{{font-size:{body1};}}
.content-scope .mud-typography-body2{{font-size:{body2};}}
.content-scope .mud-typography-subtitle1{{font-size:{sub1};}}
.content-scope .mud-typography-subtitle2{{font-size:{sub2};}}
.content-scope .mud-typography-button{{font-size:{button};}}
.content-scope .mud-typography-caption{{font-size:{caption};}}
.content-scope .mud-typography-overline{{font-size:{overline};}}
.content-scope{{font-size:{def};}}

.content-scope article.article-content h1{{font-size:{h1};}}
.content-scope article.article-content h2{{font-size:{h2};}}
.content-scope article.article-content h3{{font-size:{h3};}}
.content-scope article.article-content h4{{font-size:{h4};}}
.content-scope article.article-content h5{{font-size:{h5};}}
.content-scope article.article-content h6{{font-size:{h6};}}
.content-scope article.article-content,
.content-scope article.article-content p,
.content-scope article.article-content li,
.content-scope article.article-content blockquote,
.content-scope article.article-content code,
.content-scope article.article-content pre{{font-size:{body1};}}";
        }


        // Typography helpers

        private static MudBlazor.Typography CopyTypography(MudBlazor.Typography src)
            => new()
            {
                H1 = Copy<H1Typography>(src.H1),
                H2 = Copy<H2Typography>(src.H2),
                H3 = Copy<H3Typography>(src.H3),
                H4 = Copy<H4Typography>(src.H4),
                H5 = Copy<H5Typography>(src.H5),
                H6 = Copy<H6Typography>(src.H6),
                Body1 = Copy<Body1Typography>(src.Body1),
                Body2 = Copy<Body2Typography>(src.Body2),
                Subtitle1 = Copy<Subtitle1Typography>(src.Subtitle1),
                Subtitle2 = Copy<Subtitle2Typography>(src.Subtitle2),
                Button = Copy<ButtonTypography>(src.Button),
                Caption = Copy<CaptionTypography>(src.Caption),
                Overline = Copy<OverlineTypography>(src.Overline),
                Default = Copy<DefaultTypography>(src.Default)
            };

        /// <summary>
        /// A null source gives a fresh T with the library's default values instead of throwing.
        /// </summary>
        private static T Copy<T>(BaseTypography src)
            where T : BaseTypography, new()
        {
            if (src is null) return new T();
            return new T
            {
                FontFamily = src.FontFamily,
                FontSize = src.FontSize,
                FontWeight = src.FontWeight,
                LineHeight = src.LineHeight,
                LetterSpacing = src.LetterSpacing,
                TextTransform = src.TextTransform
            };
        }

        /// <summary>
        /// A null FontSize becomes "" here, because Scale1Rem returns empty input unchanged.
        /// </summary>
        internal static T Scale<T>(T src, float k) where T : BaseTypography, new()
        {
            // Apply to all typography
            return new T
            {
                FontFamily = src.FontFamily,
                FontWeight = src.FontWeight,
                LineHeight = src.LineHeight,
                LetterSpacing = src.LetterSpacing,
                TextTransform = src.TextTransform,
                FontSize = Scale1Rem(src.FontSize ?? "", k)
            };
        }
        
        /// <summary>
        /// Only values ending in "rem" (any case) are scaled; "16px", "" or an unparsable number
        /// like "abcrem" come back unchanged. Example: "1.35rem" with k 1.2 gives "1.62rem".
        /// </summary>
        internal static string Scale1Rem(string val, float k)
        {
            if (string.IsNullOrWhiteSpace(val) || !val.EndsWith("rem", StringComparison.OrdinalIgnoreCase))
                return val;

            // Parse "1.35rem" → 1.35f
            var numberPart = val[..^3]; // remove "rem"
            if (!float.TryParse(numberPart, NumberStyles.Float, CultureInfo.InvariantCulture, out var n))
                return val;

            // Apply scaling factor
            var scaled = Math.Round(n * k, 3);
            // Invariant culture keeps "." as the decimal separator in CSS whatever the UI culture
            // is; rounding to three decimals turns 0.875×1.4 into "1.225rem".
            return scaled.ToString(CultureInfo.InvariantCulture) + "rem";
        }

        /// <summary>
        /// Same as Scale1Rem except that a null input returns "" rather than null, so the CSS
        /// builder never interpolates null.
        /// </summary>
        internal static string ScaleRem(string rem, float k)
        {
            if (string.IsNullOrWhiteSpace(rem) || !rem.EndsWith("rem", StringComparison.OrdinalIgnoreCase))
                return rem ?? "";

            var numberPart = rem[..^3];
            if (!float.TryParse(numberPart, NumberStyles.Float, CultureInfo.InvariantCulture, out var n))
                return rem;

            var scaled = Math.Round(n * k, 3);
            return scaled.ToString(CultureInfo.InvariantCulture) + "rem";
        }
    }
}
