using CommunityToolkit.Mvvm.Messaging;
using Microsoft.AspNetCore.Components;

namespace Jalnovik.IxlaLix.Core;

/// <summary>
/// Base class for side bar components, managing UI synchronization and
/// providing automatic subscription to user UI preference change messages.
/// </summary>
public abstract class SSideBarComponentBase : ComponentBase, IDisposable
{
    private bool disposed;

    /// <summary>
    /// Gets or sets the Blazor navigation manager service.
    /// </summary>
    [Inject]
    protected NavigationManager NavigationManager { get; set; } = null!;

    /// <summary>
    /// Registers for user UI preference change messages and triggers an initial UI update.
    /// </summary>
    protected override void OnInitialized()
    {
        // Side bars listen only for preference changes, not for theme or layout messages.
        WeakReferenceMessenger.Default.Register<UserUIPreferencesChangedMessage>(this, (s, m) => this.OnUserUIPreferencesChanged());

        // Requests an initial render so the side bar reflects the current preferences.
        StateHasChanged();
    }

    /// <summary>
    /// Handles user UI preference updates, triggering re-rendering of the side bar layout.
    /// </summary>
    protected virtual void OnUserUIPreferencesChanged() => StateHasChanged();

    /// <summary>
    /// Disposes of managed resources and unregisters messenger subscriptions.
    /// </summary>
    /// <param name="disposing">true if called directly; false if called from finalizer.</param>
    protected virtual void Dispose(bool disposing)
    {
        if (disposed)
            return;

        if (disposing)
        {
            // Releases the preference subscription when the component is removed from the render
            // tree.
            WeakReferenceMessenger.Default.UnregisterAll(this);
        }

        disposed = true;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Gets or sets read/write account UI preferences.
    /// </summary>
    [Inject]
    protected UserUIPreferences UserUIPreferences { get; set; } = null!;
}
