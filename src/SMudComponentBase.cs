using CommunityToolkit.Mvvm.Messaging;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Jalnovik.IxlaLix.Core;

/// <summary>
/// Base class for MudBlazor-compliant components, providing standard parameters for width and height,
/// loading state, and automatic synchronization with CommunityToolkit.Mvvm.Messaging theme and preference updates.
/// </summary>
public abstract class SMudComponentBase : MudComponentBase, IDisposable
{
    private bool disposed;

    /// <summary>
    /// Gets or sets whether this component is in a loading state.
    /// </summary>
    [Parameter]
    public virtual bool IsLoading { get; set; } = false;

    protected override void OnInitialized()
    {
        // Theme and preference messages each trigger a re-render through the virtual handlers, so
        // subclasses can hook in.
        WeakReferenceMessenger.Default.Register<ThemeChangedMessage>(this, (s, m) => this.OnThemeChanged());
        WeakReferenceMessenger.Default.Register<UserUIPreferencesChangedMessage>(this, (s, m) => this.OnUserUIPreferencesChanged());

        // Runs the theme handler once at start-up so overrides apply the current theme before the
        // first message.
        OnThemeChanged();
    }

    /// <summary>
    /// Invoked when the global theme changes via messenger message.
    /// Triggers a UI re-render by default.
    /// </summary>
    protected virtual void OnThemeChanged()
    {
        StateHasChanged();
    }

    /// <summary>
    /// Invoked when user UI preferences change via messenger message.
    /// Triggers a UI re-render by default.
    /// </summary>
    protected virtual void OnUserUIPreferencesChanged()
    {
        StateHasChanged();
    }

    /// <summary>
    /// Disposes of managed resources and unregisters all messenger subscriptions.
    /// </summary>
    /// <param name="disposing">true if called directly from Dispose(); false if called from a finalizer.</param>
    protected virtual void Dispose(bool disposing)
    {
        // Repeated calls do nothing after the first.
        if (disposed)
            return;

        if (disposing)
        {
            // Removes every subscription this component holds with the default messenger.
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

    /// <summary>
    /// Gets or sets the width of the component. Defaults to "100%".
    /// </summary>
    [Parameter]
    public virtual string Width { get; set; } = "100%";

    /// <summary>
    /// Gets or sets the height of the component. Defaults to empty.
    /// </summary>
    [Parameter]
    public virtual string Height { get; set; } = string.Empty;
}
