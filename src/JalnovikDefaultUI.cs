/*
 * Holds one shared set of MudBlazor UI settings: heading and body typography, two dialog presets,
 * dark and light palettes, layout radius, global snackbar settings, and a theme that bundles them.
 * Every value is a static readonly field, built once when the class is first used. The
 * SnackbarOptions method builds a per-message configuration callback. That callback copies the
 * global snackbar settings and can add a persist mode and a click action. Static initializers run
 * in declaration order, so AppTheme comes last and picks up fields that are already built.
 */
using MudBlazor;
using MudBlazor.Utilities;
using System;

namespace Jalnovik.IxlaLix.Core
{
    public static class JalnovikDefaultUI
    {
        /// <summary>
        /// Heading sizes grow by a ratio of 1.2 from H6 upward: 1rem, 1.2rem, 1.44rem, 1.728rem,
        /// 2.074rem, 2.488rem. Each is the previous size times 1.2, rounded to three decimals.
        /// Headings use Roboto Condensed while body text uses Roboto, and Default and Body2 carry
        /// identical values.
        /// </summary>
        public static readonly Typography
        Typography = new()
        {
            H1 = new H1Typography() { FontFamily = ["Roboto Condensed", "sans-serif"], FontSize = "2.488rem", FontWeight = "700", LineHeight = "1.95", LetterSpacing = "0", },
            H2 = new H2Typography() { FontFamily = ["Roboto Condensed", "sans-serif"], FontSize = "2.074rem", FontWeight = "700", LineHeight = "1.8", LetterSpacing = "0", },
            H3 = new H3Typography() { FontFamily = ["Roboto Condensed", "sans-serif"], FontSize = "1.728rem", FontWeight = "400", LineHeight = "1.9", LetterSpacing = "0", },
            H4 = new H4Typography() { FontFamily = ["Roboto Condensed", "sans-serif"], FontSize = "1.44rem", FontWeight = "400", LineHeight = "2.0", LetterSpacing = "0", },
            H5 = new H5Typography() { FontFamily = ["Roboto Condensed", "sans-serif"], FontSize = "1.2rem", FontWeight = "400", LineHeight = "2.0", LetterSpacing = "0", },
            H6 = new H6Typography() { FontFamily = ["Roboto Condensed", "sans-serif"], FontSize = "1rem", FontWeight = "400", LineHeight = "2.0", LetterSpacing = "0", },
            Default = new DefaultTypography() { FontFamily = ["Roboto", "sans-serif"], FontSize = ".875rem", FontWeight = "400", LineHeight = "1.43", LetterSpacing = ".01071em", },
            Body1 = new Body1Typography() { FontFamily = ["Roboto", "sans-serif"], FontSize = "1rem", FontWeight = "400", LineHeight = "1.6", LetterSpacing = ".00938em", },
            Body2 = new Body2Typography() { FontFamily = ["Roboto", "sans-serif"], FontSize = ".875rem", FontWeight = "400", LineHeight = "1.43", LetterSpacing = ".01071em", },
            Subtitle1 = new Subtitle1Typography() { FontFamily = ["Roboto", "sans-serif"], FontSize = "1rem", FontWeight = "400", LineHeight = "1.75", LetterSpacing = ".00938em", },
            Subtitle2 = new Subtitle2Typography() { FontFamily = ["Roboto", "sans-serif"], FontSize = ".875rem", FontWeight = "500", LineHeight = "1.57", LetterSpacing = ".00714em", },
            Button = new ButtonTypography() { FontFamily = ["Roboto", "sans-serif"], FontSize = ".875rem", FontWeight = "500", LineHeight = "1.75", LetterSpacing = ".02857em", TextTransform = "uppercase" },
            Caption = new CaptionTypography() { FontFamily = ["Roboto", "sans-serif"], FontSize = ".75rem", FontWeight = "400", LineHeight = "1.66", LetterSpacing = ".03333em", },
            Overline = new OverlineTypography() { FontFamily = ["Roboto", "sans-serif"], FontSize = ".75rem", FontWeight = "400", LineHeight = "2.66", LetterSpacing = ".08333em", },
        };

        /// <summary>
        /// A centered, full-width dialog capped at the extra small width, with a header but no
        /// close button. It closes on Escape or on a click on the backdrop.
        /// </summary>
        public static readonly DialogOptions
        DialogOptions = new() { CloseButton = false, CloseOnEscapeKey = true, BackdropClick = true, NoHeader = false, Position = DialogPosition.Center, MaxWidth = MaxWidth.ExtraSmall, FullWidth = true, FullScreen = false };

        /// <summary>
        /// Identical to DialogOptions except that BackdropClick is false, so a click outside does
        /// not close the dialog; Escape still does.
        /// </summary>
        public static readonly DialogOptions
        DialogOptionsBackdropClick = new() { CloseButton = false, CloseOnEscapeKey = true, BackdropClick = false, NoHeader = false, Position = DialogPosition.Center, MaxWidth = MaxWidth.ExtraSmall, FullWidth = true, FullScreen = false };

        /// <summary>
        /// The dark palette shares the Primary blue with the light palette. App bar, background,
        /// drawer and surface use gray shades, and both text colors are white.
        /// </summary>
        public static readonly PaletteDark
        PaletteDarkMode = new()
        {
            Primary = new MudColor("#009edb"),
            Secondary = Colors.Gray.Default,
            AppbarBackground = Colors.Gray.Darken4,
            AppbarText = Colors.Shades.White,
            Background = Colors.Gray.Darken3,
            TextPrimary = Colors.Shades.White,
            TextSecondary = Colors.Shades.White,
            DrawerBackground = Colors.Gray.Darken3,
            DrawerText = Colors.Shades.White,
            DrawerIcon = Colors.Gray.Lighten5,
            Surface = Colors.Gray.Darken3,
            ActionDefault = Colors.Gray.Lighten5,
        };

        /// <summary>
        /// Only the four colors set here differ from the library's light defaults, and the app bar
        /// uses the same blue as Primary.
        /// </summary>
        public static readonly PaletteLight
        PaletteLightMode = new()
        {
            Primary = new MudColor("#009edb"),
            Secondary = Colors.Gray.Default,
            AppbarBackground = new MudColor("#009edb"),
            AppbarText = Colors.Shades.White,
        };

        public static readonly LayoutProperties
        LayoutProperties = new() { DefaultBorderRadius = "3px" };

        /// <summary>
        /// Only one snackbar is shown at a time, the newest on top, and duplicates are suppressed.
        /// A snackbar fades in for 250 ms, stays visible for 10000 ms and fades out for 250 ms,
        /// about 10.5 s in total, unless interaction is required.
        /// </summary>
        public static readonly SnackbarConfiguration
        SnackbarConfiguration = new()
        {
            PositionClass = Defaults.Classes.Position.BottomCenter,
            SnackbarVariant = Variant.Text,
            BackgroundBlurred = false,
            MaximumOpacity = 100,
            ShowCloseIcon = false,
            MaxDisplayedSnackbars = 1,
            NewestOnTop = true,
            ShowTransitionDuration = 250,
            VisibleStateDuration = 10000,
            HideTransitionDuration = 250,
            RequireInteraction = false,
            ClearAfterNavigation = false,
            PreventDuplicates = true,
        };

        /// <summary>
        /// Returns a callback for a single snackbar call rather than a fixed options object. Each
        /// message can then choose its own action and persistence, while the shared values from
        /// SnackbarConfiguration are copied in on every call.
        /// </summary>
        public static Action<SnackbarOptions>
        SnackbarOptions(string actionLabel = "", Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>? onActionClick = null, bool persist = false)
            => (SnackbarOptions options) =>
            {
                // The icon is hidden and cleared for every snackbar, and any action button is
                // outlined.
                options.ActionVariant = Variant.Outlined;
                options.ActionColor = Color.Default;
                options.HideIcon = true;
                options.Icon = string.Empty;
                options.IconColor = Color.Inherit;
                options.IconSize = Size.Medium;
                options.CloseAfterNavigation = false;
                // Copied from the global configuration so that per-message options agree with it.
                options.SnackbarVariant = SnackbarConfiguration.SnackbarVariant;
                options.BackgroundBlurred = SnackbarConfiguration.BackgroundBlurred;
                options.MaximumOpacity = SnackbarConfiguration.MaximumOpacity;
                options.ShowTransitionDuration = SnackbarConfiguration.ShowTransitionDuration;
                options.VisibleStateDuration = SnackbarConfiguration.VisibleStateDuration;
                options.HideTransitionDuration = SnackbarConfiguration.HideTransitionDuration;
                options.ShowCloseIcon = SnackbarConfiguration.ShowCloseIcon;
                options.RequireInteraction = SnackbarConfiguration.RequireInteraction;
                // Persist overrides the two values just copied: the snackbar gets a close icon and
                // stays until the user acts on it.
                if (persist)
                {
                    options.ShowCloseIcon = true;
                    options.RequireInteraction = true;
                }
                // An action is attached only when both a non-blank label and a callback are given.
                // If either is missing, the snackbar has no action and CloseAfterNavigation stays
                // false.
                if (!string.IsNullOrWhiteSpace(actionLabel) && onActionClick is not null)
                {
                    // Captured by the click handler below, giving one flag per configured
                    // snackbar, so clicks that arrive while the callback is still awaiting are
                    // ignored.
                    bool actionRunning = false;
                    // A snackbar that carries an action is dismissed on navigation.
                    options.CloseAfterNavigation = true;
                    options.Action = actionLabel;
                    options.OnClick = async (snackbar) =>
                    {
                        if (actionRunning)
                        {
                            return;
                        }
                        actionRunning = true;
                        try
                        {
                            // ConfigureAwait(false) lets the continuation run off the captured
                            // synchronization context; only the flag reset follows it.
                            await onActionClick.Value.InvokeAsync().ConfigureAwait(false);
                        }
                        finally
                        {
                            // Reset in finally so that a callback that throws does not leave the
                            // action blocked for later clicks.
                            actionRunning = false;
                        }
                    };
                }
            };

        /// <summary>
        /// Bundles the palettes, typography and layout above with fresh Shadow, ZIndex and
        /// PseudoCss instances. It must stay after those fields, because a static initializer that
        /// reads a field declared later sees null.
        /// </summary>
        public static readonly AppTheme
        AppTheme = new()
        {
            PaletteLight = PaletteLightMode,
            PaletteDark = PaletteDarkMode,
            Typography = Typography,
            LayoutProperties = LayoutProperties,
            Shadows = new Shadow(),
            ZIndex = new ZIndex(),
            PseudoCss = new PseudoCss(),
            ElementElevation = Elevation.SoftShadow,
            ElementOutlined = false,
            ButtonVariant = Variant.Text,
            FormVariant = Variant.Text,
        };
    }
}
