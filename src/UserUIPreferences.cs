/*
 * Holds per-user display state: theme, palette mode, content width, UI culture and font scales.
 * Most Set methods compare against the current value and return early when it is unchanged.
 * Otherwise they update the property and broadcast through WeakReferenceMessenger.Default so
 * subscribers can react; SetTheme sends ThemeChangedMessage, the others
 * UserUIPreferencesChangedMessage. Culture selection falls back to en-US for rejected names or
 * languages outside a fixed set. The async variant also stores the chosen name in local storage
 * and sets the process-wide and current-thread cultures.
 */
using System.Globalization;
using IxlaLix.WebStorages;
using MudBlazor;

namespace Jalnovik.IxlaLix.Core;

public enum PaletteMode {
    System,
    Light,
    Dark
}

public record UserUIPreferences {

    private readonly ILocalStorage localStorage;

    public UserUIPreferences(ILocalStorage localStorage) {
        this.localStorage = localStorage;
    }

    /// <summary>
    /// Matched against TwoLetterISOLanguageName, ignoring case, so fr-CA passes while de-DE falls
    /// back to en-US.
    /// </summary>
    private static readonly HashSet<string> SupportedRootCultureNames = new(StringComparer.OrdinalIgnoreCase) {
        "ar",
        "zh",
        "en",
        "fr",
        "ru",
        "es"
    };

    public bool IsRTL => CurrentUICulture.TextInfo.IsRightToLeft;
    public bool IsDarkTheme => PaletteMode == PaletteMode.Dark;

    /// <summary>
    /// Created per instance; SetTheme and SetSystemFontScale call methods on this object rather
    /// than assigning a new one.
    /// </summary>
    public AppTheme CurrentAppTheme { get; private set; } = CreateDefaultTheme();

    private static AppTheme CreateDefaultTheme()
    {
        var theme = new AppTheme
        {
            PaletteLight = JalnovikDefaultUI.PaletteLightMode,
            PaletteDark = JalnovikDefaultUI.PaletteDarkMode,
            LayoutProperties = JalnovikDefaultUI.LayoutProperties,
            Shadows = new Shadow(),
            ZIndex = new ZIndex(),
            PseudoCss = new PseudoCss(),
            ElementElevation = Elevation.SoftShadow,
            ElementOutlined = false,
            ButtonVariant = Variant.Text,
            FormVariant = Variant.Text
        };
        theme.SetTypographyBaseline(JalnovikDefaultUI.Typography);

        return theme;
    }

    public PaletteMode PaletteMode { get; private set; } = PaletteMode.Light;

    public void SetTheme(AppTheme theme)
    {
        ArgumentNullException.ThrowIfNull(theme);
        // There is no equality check here, so the message is sent on every call, even with an
        // identical theme.
        CurrentAppTheme.ApplyVisualTheme(theme);

        WeakReferenceMessenger.Default.Send(new ThemeChangedMessage());
    }

    public void SetPaletteMode(PaletteMode mode) {
        if (PaletteMode == mode) return;

        PaletteMode = mode;

        WeakReferenceMessenger.Default.Send(new UserUIPreferencesChangedMessage());
    }

    public MaxWidth ContentMaxWidth { get; set; } = MaxWidth.False;

    public void SetContentMaxWidth(MaxWidth maxWidth) {
        if (ContentMaxWidth == maxWidth) return;

        ContentMaxWidth = maxWidth;

        WeakReferenceMessenger.Default.Send(new UserUIPreferencesChangedMessage());
    }

    public CultureInfo CurrentUICulture { get; private set; } = new("en-US");
    public string CurrentUICultureCode => CurrentUICulture.Name;
    public string CurrentUICultureDisplayName => CurrentUICulture.DisplayName;

    public CultureInfo CurrentSystemCulture { get; private set; } = new("en-US");

    public float ContentFontScale { get; set; } = 1.0f;
    public float SystemFontScale { get; set; } = 1.0f;

    public void SetUILanguage(string culture) {
        CultureInfo chosenCulture;
        try {
            chosenCulture = CultureInfo.GetCultureInfo(culture);
        }
        catch (CultureNotFoundException) {
            // Names the runtime rejects fall back to en-US.
            chosenCulture = CultureInfo.GetCultureInfo("en-US");
        }

        if(!SupportedRootCultureNames.Contains(chosenCulture.TwoLetterISOLanguageName)) {
            chosenCulture = CultureInfo.GetCultureInfo("en-US");
        }

        // Re-selecting the current culture sends no message. Unlike the async variant, this method
        // leaves the thread cultures and storage untouched.
        if (!Equals(CurrentUICulture, chosenCulture)) {
            CurrentUICulture = chosenCulture;
            
            WeakReferenceMessenger.Default.Send(new UserUIPreferencesChangedMessage());
        }
    }

    public async Task SetUILanguageAsync(string culture) {
        CultureInfo newCulture;

        try {
            newCulture = CultureInfo.GetCultureInfo(culture);
        }
        catch (CultureNotFoundException) {
            newCulture = CultureInfo.GetCultureInfo("en-US");
        }

        if(!SupportedRootCultureNames.Contains(newCulture.TwoLetterISOLanguageName)) {
            newCulture = CultureInfo.GetCultureInfo("en-US");
        }

        if (!Equals(CurrentUICulture, newCulture)) {
            CurrentUICulture = newCulture;

            // The value is written before the culture globals are set. If the write throws,
            // CurrentUICulture has already changed, but no message is sent.
            await localStorage.SetItemAsync("BlazorCulture", newCulture.Name);

            // Sets both the defaults for new threads and the current thread's cultures, so
            // formatting and resource lookup follow the choice.
            CultureInfo.DefaultThreadCurrentCulture = newCulture;
            CultureInfo.DefaultThreadCurrentUICulture = newCulture;
            CultureInfo.CurrentCulture = newCulture;
            CultureInfo.CurrentUICulture = newCulture;
            
            WeakReferenceMessenger.Default.Send(new UserUIPreferencesChangedMessage());
        }
    }

    public void SetSystemFontScale(float scale) {
        var resolvedScale = AppTheme.ClampScale(scale);
        // The scale is clamped first and then compared with a 0.001 tolerance, so 1.0004 against
        // 1.0 counts as unchanged.
        if (Math.Abs(SystemFontScale - resolvedScale) < 0.001f) {
            return;
        }

        SystemFontScale = resolvedScale;
        // Only the system scale is pushed into the theme; the content scale is stored and
        // broadcast but left for consumers to apply.
        CurrentAppTheme.SetFontScale(SystemFontScale);

        WeakReferenceMessenger.Default.Send(new UserUIPreferencesChangedMessage());
    }

    public void SetContentFontScale(float scale) {
        var resolvedScale = AppTheme.ClampScale(scale);
        if (Math.Abs(ContentFontScale - resolvedScale) < 0.001f) {
            return;
        }

        ContentFontScale = resolvedScale;

        WeakReferenceMessenger.Default.Send(new UserUIPreferencesChangedMessage());
    }

    /// <summary>
    /// This should resolved from AppTheme.ElementDense.
    /// Reason: change theme must not impact font scale
    /// </summary>
    [Obsolete("This should resolved from AppTheme.ElementDense. Reason: change theme must not impact font scale")]
    public bool IsDense { get; set; } = false;

    public bool ReduceAnimation { get; set; } = false;
}
