using CommunityToolkit.Mvvm.Messaging;
using Microsoft.AspNetCore.Components;
using IxlaLix.ExceptionHandling;
using System.Runtime.Versioning;

namespace Jalnovik.IxlaLix.Core;

/// <summary>
/// Base class for Blazor layout components, managing global application state (theme, UI preferences)
/// and providing automatic subscription to CommunityToolkit.Mvvm messenger notifications.
/// </summary>
public abstract class SLayoutComponentBase : LayoutComponentBase, IDisposable
{
    private bool disposed;

    /// <summary>
    /// Gets or sets the Blazor navigation manager service.
    /// </summary>
    [Inject]
    protected NavigationManager NavigationManager { get; set; } = null!;

    /// <summary>
    /// Gets the layout service that tracks and updates application layout properties
    /// (e.g., page title, breadcrumbs, nav menu content).
    /// </summary>
    [Inject]
    protected LayoutService LayoutService { get; set; } = null!;

    /// <summary>
    /// Registers for layout and preference change messages and triggers an initial layout update.
    /// </summary>
    protected override void OnInitialized()
    {
        // These handlers are held weakly, and Dispose unregisters them so a removed layout stops
        // re-rendering.
        WeakReferenceMessenger.Default.Register<ThemeChangedMessage>(this, (s, m) => this.OnThemeChanged());
        WeakReferenceMessenger.Default.Register<UserUIPreferencesChangedMessage>(this, (s, m) => this.OnUserUIPreferencesChanged());
        WeakReferenceMessenger.Default.Register<LayoutChangedMessage>(this, (s, msg) => OnLayoutChanged());

        // Requests a first render so the layout reflects the current theme, preferences and layout
        // state.
        this.StateHasChanged();
    }

    /// <summary>
    /// Resets the application error boundary when route parameters change,
    /// preventing a stuck error boundary state when navigating away and back.
    /// </summary>
    protected override void OnParametersSet()
    {
        // Runs on every parameter update, so an error boundary caught earlier is reset when the
        // route changes and the page can render again.
        AppErrorBoundary?.Recover();
    }

    private void OnLayoutChanged() => this.StateHasChanged();

    private void OnThemeChanged() => this.StateHasChanged();

    /// <summary>
    /// Handles user UI preference updates, triggering re-rendering of the layout.
    /// </summary>
    protected virtual void OnUserUIPreferencesChanged() => this.StateHasChanged();

    /// <summary>
    /// Gets or sets the application error boundary for handling uncaught exceptions during rendering.
    /// </summary>
    protected ApplicationErrorBoundary? AppErrorBoundary { get; set; } = null;

    /// <summary>
    /// Handles the primary button click on the application error dialog,
    /// navigating the user to the application's error path.
    /// </summary>
    [SupportedOSPlatform("browser")]
    protected void OnApplicationErrorPrimaryButtonClick()
    {
        // Goes to the error path from the current layout state, without forcing a full page load
        // or replacing the history entry.
        NavigationManager.NavigateTo(this.LayoutService.LayoutInfo.ErrorPath, false, false);
    }

    /// <summary>
    /// Disposes of managed resources and unregisters messenger subscriptions.
    /// </summary>
    /// <param name="disposing">true if called directly; false if called from finalizer.</param>
    protected virtual void Dispose(bool disposing)
    {
        // Guards against a second Dispose call unregistering twice.
        if (disposed)
            return;

        if (disposing)
        {
            // Unregisters only when called directly, since the finalizer path passes false.
            WeakReferenceMessenger.Default.UnregisterAll(this);
        }

        disposed = true;
    }

    /// <summary>
    /// Gets or sets read/write account persistent UI settings.
    /// </summary>
    [Inject]
    protected UserUIPreferences UserUIPreferences { get; set; } = null!;

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
