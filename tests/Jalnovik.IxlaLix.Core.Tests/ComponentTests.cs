/*
 * Renders test components in a context built by AddIxlaLix and checks the toolkit end to end. It
 * covers service and snackbar registration, which base components re-render on which message and
 * unregister on disposal, breadcrumbs kept by LayoutService, the leave-page confirmation and the
 * error boundary. Messages, and calls that make components re-render, go through the renderer's
 * dispatcher.
 */
using Bunit;
using CommunityToolkit.Mvvm.Messaging;
using IxlaLix.Navigation;
using IxlaLix.WebStorages;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using MudBlazor;
using MudBlazor.Services;

namespace Jalnovik.IxlaLix.Core.Tests;

public class ComponentTests : IxlaLixTestContext
{
    private NavigationManager Navigation => this.Services.GetRequiredService<NavigationManager>();

    private LayoutService LayoutService => this.Services.GetRequiredService<LayoutService>();

    /// <summary>
    /// Sending on the dispatcher lets recipients call StateHasChanged on the renderer's
    /// synchronization context, which Blazor requires.
    /// </summary>
    private Task SendAsync<T>(T message) where T : class =>
        this.Renderer.Dispatcher.InvokeAsync(() => WeakReferenceMessenger.Default.Send(message));

    [Fact]
    public void AddIxlaLixRegistersTheServicesAndTheSnackbarConfiguration()
    {
        var snackbar = this.Services.GetRequiredService<ISnackbar>();
        // Defaults: one snackbar at a time, duplicates suppressed.
        Assert.Equal(1, snackbar.Configuration.MaxDisplayedSnackbars);
        Assert.True(snackbar.Configuration.PreventDuplicates);
        Assert.NotNull(this.Services.GetRequiredService<IOptions<IxlaLixOptions>>().Value);
        Assert.IsType<BrowserLocalStorage>(this.Services.GetRequiredService<ILocalStorage>());
        Assert.IsType<BrowserCookieStorage>(this.Services.GetRequiredService<ICookieStorage>());

        // A separate context shows that options passed to AddIxlaLix replace the snackbar
        // configuration.
        using var configured = new BunitContext();
        configured.Services.AddIxlaLix(options => options.MudServicesConfiguration = new MudServicesConfiguration
        {
            SnackbarConfiguration = new SnackbarConfiguration { MaxDisplayedSnackbars = 3 }
        });
        Assert.Equal(3, configured.Services.GetRequiredService<ISnackbar>().Configuration.MaxDisplayedSnackbars);
    }

    [Fact]
    public async Task BaseComponentsRerenderOnTheirMessagesUntilDisposed()
    {
        var layout = this.Render<TestLayout>();
        var page = this.Render<TestPage>();
        var mud = this.Render<TestMud>();
        var rich = this.Render<TestRich>();
        var sideBar = this.Render<TestSideBar>();
        // Counts in the order layout, page, mud, rich, side bar; each message is judged by which
        // counts grew.
        int[] Counts() => [layout.RenderCount, page.RenderCount, mud.RenderCount, rich.RenderCount, sideBar.RenderCount];

        var before = Counts();
        await this.SendAsync(new ThemeChangedMessage());
        var afterTheme = Counts();
        await this.SendAsync(new UserUIPreferencesChangedMessage());
        var afterPreferences = Counts();
        await this.SendAsync(new LayoutChangedMessage(new LayoutInfo()));
        var afterLayout = Counts();

        // Theme changes re-render all but the side bar, preference changes all five, layout
        // changes only layout and page.
        Assert.Equal([true, true, true, true, false], afterTheme.Zip(before, (a, b) => a > b));
        Assert.Equal([true, true, true, true, true], afterPreferences.Zip(afterTheme, (a, b) => a > b));
        Assert.Equal([true, true, false, false, false], afterLayout.Zip(afterPreferences, (a, b) => a > b));

        object[] components = [layout.Instance, page.Instance, mud.Instance, rich.Instance, sideBar.Instance];
        Assert.All(components, c => Assert.True(WeakReferenceMessenger.Default.IsRegistered<UserUIPreferencesChangedMessage>(c)));
        // Disposal must unregister every component from the messenger.
        await this.DisposeComponentsAsync();
        Assert.All(components, c => Assert.False(WeakReferenceMessenger.Default.IsRegistered<UserUIPreferencesChangedMessage>(c)));
    }

    [Fact]
    public async Task SetBreadcrumbsPutsHomeFirstAndTheLayoutFollows()
    {
        // HomePath becomes the Href of the first crumb.
        this.LayoutService.UpdateLayout(new LayoutInfo { HomePath = "/start" });
        var layout = this.Render<TestLayout>();

        // The page's Crumb goes after Home, and the already rendered layout re-renders to show it.
        this.Render<TestPage>(parameters => parameters.Add(p => p.Crumb, "settings"));

        Assert.Equal("Home > settings", layout.Find("#crumbs").TextContent);
        Assert.Equal("/start", this.LayoutService.LayoutInfo.BreadCrumbItems[0].Href);

        // Null resets LayoutInfo to defaults and drops the page crumb; it runs on the dispatcher
        // because the layout re-renders.
        await this.Renderer.Dispatcher.InvokeAsync(() => this.LayoutService.UpdateLayout(null!));
        Assert.Equal("Home", layout.Find("#crumbs").TextContent);
        Assert.Equal(new LayoutInfo().ApplicationTitle, this.LayoutService.LayoutInfo.ApplicationTitle);
    }

    [Theory]
    [InlineData(PageState.IsStateDirty | PageState.IsLoading, "You have unsaved changes.")]
    [InlineData(PageState.IsLoading | PageState.IsBackgroundRunning, "The page is still loading.")]
    [InlineData(PageState.IsBackgroundRunning, "Work is still running in the background.")]
    public void ACustomHandlerDecidesWhetherABusyPageIsLeft(PageState state, string message)
    {
        // Recording each body shows the handler was asked on both tries, with the message chosen
        // by priority: dirty, then loading, then background.
        var asked = new List<string>();
        var answer = false;
        this.Render<TestPage>(parameters => parameters
            .Add(p => p.State, state)
            .Add(p => p.Confirm, (title, body) =>
            {
                asked.Add(body);
                return Task.FromResult(answer);
            }));

        // First the answer is false, so navigation is cancelled and the URI stays; then true lets
        // it through.
        this.Navigation.NavigateTo("/away");
        Assert.DoesNotContain("/away", this.Navigation.Uri);
        answer = true;
        this.Navigation.NavigateTo("/away");
        Assert.EndsWith("/away", this.Navigation.Uri);
        Assert.Equal([message, message], asked);
    }

    [Fact]
    public async Task WithoutAHandlerTheBrowserConfirmsOnlyForABusyPage()
    {
        // Any confirm call answers false, so the loading page refuses to be left.
        var confirm = this.JSInterop.Setup<bool>("confirm", _ => true);
        confirm.SetResult(false);
        var page = this.Render<TestPage>(parameters => parameters.Add(p => p.State, PageState.IsLoading));

        this.Navigation.NavigateTo("/away");
        Assert.DoesNotContain("/away", this.Navigation.Uri);
        Assert.Contains("The page is still loading.", (string)confirm.Invocations.Single().Arguments[0]!);

        // After disposal the old handler is gone, and a fresh page in state None navigates without
        // another confirm.
        await this.DisposeComponentsAsync();
        this.Render<TestPage>();
        this.Navigation.NavigateTo("/away");
        Assert.EndsWith("/away", this.Navigation.Uri);
        Assert.Single(confirm.Invocations);
    }

    [Fact]
    public void TheErrorBoundaryShowsTheErrorRecoversAndLeadsToTheErrorPath()
    {
        this.LayoutService.UpdateLayout(new LayoutInfo { ErrorPath = "/error" });
        var layout = this.Render<TestLayout>(parameters => parameters.Add(p => p.Body, b =>
        {
            b.OpenComponent<TestThrower>(0);
            b.CloseComponent();
        }));

        // The boundary's error content offers a control that navigates to ErrorPath.
        layout.Find("#error").Click();
        Assert.EndsWith("/error", this.Navigation.Uri);

        // A body that no longer throws recovers the boundary and removes the error content.
        layout.Render(parameters => parameters.Add(p => p.Body, b => b.AddContent(0, "Recovered")));
        Assert.Contains("Recovered", layout.Markup);
        Assert.Empty(layout.FindAll("#error"));
    }
}
