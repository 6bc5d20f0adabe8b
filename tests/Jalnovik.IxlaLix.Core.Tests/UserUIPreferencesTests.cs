/*
 * Checks how UserUIPreferences applies a theme preset, palette mode, content width, system font
 * scale and UI language, and which messages these send. It also checks how the async language
 * change saves to localStorage and sets the process cultures, which are restored afterwards
 * because every test shares them.
 */
using System.Globalization;
using Bunit;
using MudBlazor;

namespace Jalnovik.IxlaLix.Core.Tests;

public class UserUIPreferencesTests : IxlaLixTestContext
{
    [Fact]
    public void SetThemeSharesThePresetAndKeepsItsOwnScale()
    {
        // The preset's own scale of 2 is set to show that SetTheme does not take it.
        var preset = new AppTheme { PaletteLight = new PaletteLight(), PaletteDark = new PaletteDark(), FormVariant = Variant.Outlined };
        preset.SetTypographyBaseline(new Typography { H1 = new H1Typography { FontSize = "2rem" } });
        preset.UpdateDensity(true);
        preset.SetFontScale(2f);
        this.Preferences.SetSystemFontScale(1.5f);

        // The system scale 1.5 is kept. Palettes and layout properties are the preset's instances,
        // density and form variant match the preset, and H1 becomes 2rem × 1.5 = 3rem.
        var messages = CountMessages<ThemeChangedMessage>(() => this.Preferences.SetTheme(preset));

        var theme = this.Preferences.CurrentAppTheme;
        Assert.True(messages > 0);
        Assert.Same(preset.PaletteLight, theme.PaletteLight);
        Assert.Same(preset.LayoutProperties, theme.LayoutProperties);
        Assert.True(theme.ElementDense);
        Assert.Equal(Variant.Outlined, theme.FormVariant);
        Assert.Equal(1.5f, theme.FontScale);
        Assert.Equal("3rem", theme.Typography.H1.FontSize);
    }

    [Fact]
    public void PreferencesChangeOnceAndSystemScaleIsClampedIntoTheTheme()
    {
        var preferences = this.Preferences;
        // Setting the mode already in force sends no second message.
        Assert.Equal(1, CountMessages<UserUIPreferencesChangedMessage>(() => preferences.SetPaletteMode(PaletteMode.Dark)));
        Assert.Equal(0, CountMessages<UserUIPreferencesChangedMessage>(() => preferences.SetPaletteMode(PaletteMode.Dark)));
        preferences.SetContentMaxWidth(MaxWidth.Small);
        // 5 is out of range and clamps to FontMax, for the preference and for the current theme's
        // scale alike.
        preferences.SetSystemFontScale(5f);

        Assert.True(preferences.IsDarkTheme);
        Assert.Equal(MaxWidth.Small, preferences.ContentMaxWidth);
        Assert.Equal(AppTheme.FontMax, preferences.SystemFontScale);
        Assert.Equal(AppTheme.FontMax, preferences.CurrentAppTheme.FontScale);
        Assert.Equal("4.976rem", preferences.CurrentAppTheme.Typography.H1.FontSize);
    }

    [Fact]
    public void SetUILanguageKeepsSupportedRootsElseEnglish()
    {
        // A regional culture with a supported root is kept as given. An unsupported root or an
        // invalid name falls back to en-US and clears right-to-left.
        this.Preferences.SetUILanguage("fr-CA");
        Assert.Equal("fr-CA", this.Preferences.CurrentUICultureCode);
        this.Preferences.SetUILanguage("de-DE");
        Assert.Equal("en-US", this.Preferences.CurrentUICultureCode);
        this.Preferences.SetUILanguage("ar-SA");
        Assert.True(this.Preferences.IsRTL);
        this.Preferences.SetUILanguage("no such culture!");
        Assert.Equal("en-US", this.Preferences.CurrentUICultureCode);
        Assert.False(this.Preferences.IsRTL);
    }

    [Fact]
    public async Task SetUILanguageAsyncSavesTheResolvedCultureAndSetsTheProcessCultures()
    {
        var defaultUICulture = CultureInfo.DefaultThreadCurrentUICulture;
        var defaultCulture = CultureInfo.DefaultThreadCurrentCulture;
        try
        {
            await this.Preferences.SetUILanguageAsync("fr-FR");
            Assert.Equal("fr-FR", CultureInfo.DefaultThreadCurrentUICulture?.Name);
            await this.Preferences.SetUILanguageAsync("de-DE");

            // The second argument of each setItem is the saved culture: fr-FR as given, and de-DE
            // saved as its en-US fallback.
            var saved = this.JSInterop.Invocations["localStorage.setItem"].Select(i => i.Arguments[1]);
            Assert.Equal(["fr-FR", "en-US"], saved);

            // A save that completes off the renderer's thread still lets subscribers re-render.
            var rich = this.Render<TestRich>();
            // Matching these exact arguments leaves the save pending until it is completed by
            // hand.
            var save = this.JSInterop.SetupVoid("localStorage.setItem", "BlazorCulture", "es-ES");
            var change = this.Renderer.Dispatcher.InvokeAsync(() => this.Preferences.SetUILanguageAsync("es-ES"));
            // Completes the save on a thread-pool thread.
            await Task.Run(save.SetVoidResult);
            await change;
            // Two renders: the first render plus one re-render after the language change.
            Assert.Equal(2, rich.RenderCount);
        }
        finally
        {
            CultureInfo.DefaultThreadCurrentUICulture = defaultUICulture;
            CultureInfo.DefaultThreadCurrentCulture = defaultCulture;
        }
    }
}
