/*
 * Pins down how AppTheme steps, clamps and labels its font scale, how it scales rem typography
 * from a stored baseline, and when it sends a preferences message. It also checks how a content
 * theme and content CSS derive from a system theme.
 */
using MudBlazor;

namespace Jalnovik.IxlaLix.Core.Tests;

public class AppThemeTests
{
    [Fact]
    public void FontStepsWalkUpToMaxAndDownToMin()
    {
        var theme = new AppTheme();
        var walk = new List<float>();
        // From a new theme, five increases reach FontMax; after a reset, four decreases reach
        // FontMin.
        while (theme.CanIncreaseFont)
        {
            theme.IncreaseFont();
            walk.Add(theme.FontScale);
        }
        Assert.Equal(5, walk.Count);
        Assert.Equal(AppTheme.FontMax, theme.FontScale);

        theme.ResetFont();
        Assert.False(theme.IsFontModified);
        for (var i = 0; i < 4; i++)
        {
            theme.DecreaseFont();
        }
        Assert.Equal(AppTheme.FontMin, theme.FontScale);
        Assert.False(theme.CanDecreaseFont);
    }

    [Fact]
    public void StepHelpersSnapClampAndFormatDriftedScales()
    {
        // A float drifted just above 1.4 still maps to step 5. Out-of-range steps and scales clamp
        // to FontMax or FontMin.
        Assert.Equal(5, AppTheme.GetStepIndex(1.4000001f));
        Assert.Equal(1, AppTheme.GetStepIndex(0.7f));
        Assert.Equal(AppTheme.FontMax, AppTheme.GetScaleForStep(99));
        Assert.Equal(AppTheme.FontMin, AppTheme.GetScaleForStep(-1));
        Assert.Equal(AppTheme.FontMax, AppTheme.NextIncrease(1.9f));
        Assert.Equal(AppTheme.FontMin, AppTheme.NextDecrease(0.6f));
        Assert.Equal(AppTheme.FontMin, AppTheme.ClampScale(0.1f));
        // At most three decimals in the current culture, so 1.4000001 shows as 1.4.
        Assert.Equal(
            1.4f.ToString("0.###", System.Globalization.CultureInfo.CurrentCulture) + "×",
            AppTheme.FormatScaleLabel(1.4000001f));
    }

    [Fact]
    public void TypographyScalesRemSizesFromTheBaselineWithoutCompounding()
    {
        var theme = new AppTheme();
        theme.SetTypographyBaseline(new Typography
        {
            H1 = new H1Typography { FontSize = "2rem" },
            H2 = new H2Typography { FontSize = "30px" }
        });

        // Scaling always starts from the baseline: 2rem at 1.2 gives 2.4rem, not 2 × 1.5 × 1.2 =
        // 3.6rem, and the px size is left alone.
        theme.SetFontScale(1.5f);
        theme.SetFontScale(1.2f);

        Assert.Equal("2.4rem", theme.Typography.H1.FontSize);
        Assert.Equal("30px", theme.Typography.H2.FontSize);
    }

    [Fact]
    public void SetFontScaleSendsAMessageOnlyOnAChange()
    {
        var theme = new AppTheme();

        // On a new theme, 1.0005 counts as no change; 1.2 sends exactly one message.
        Assert.Equal(0, IxlaLixTestContext.CountMessages<UserUIPreferencesChangedMessage>(() => theme.SetFontScale(1.0005f)));
        Assert.Equal(1, IxlaLixTestContext.CountMessages<UserUIPreferencesChangedMessage>(() => theme.SetFontScale(1.2f)));
    }

    [Fact]
    public void ContentThemeAndCssAreContentScaleTimesBaseline()
    {
        var system = new AppTheme();
        system.SetTypographyBaseline(JalnovikDefaultUI.Typography);
        system.SetFontScale(2f);

        // Content sizes ignore the system scale of 2: H1 3.732rem is 1.5 × 2.488rem, body1 1.5rem
        // is 1.5 × 1rem, and the dark palette is the same instance.
        var content = AppTheme.BuildContentTheme(system, 1.5f, 2f);
        var css = system.BuildContentTypographyCss(1.5f);

        Assert.Equal("3.732rem", content.Typography.H1.FontSize);
        Assert.Same(system.PaletteDark, content.PaletteDark);
        Assert.Contains(".content-scope .mud-typography-h1{font-size:3.732rem;}", css);
        Assert.Contains(".content-scope .mud-typography-body1{font-size:1.5rem;}", css);
    }
}
