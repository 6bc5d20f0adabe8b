using CommunityToolkit.Mvvm.Messaging;
using Microsoft.AspNetCore.Components;

namespace Jalnovik.IxlaLix.Core;

/// <summary>
/// Base class for rich visual components (such as custom Chat Bubbles, Cards, UI overlays)
/// that require automated backend-to-UI synchronization via CommunityToolkit.Mvvm.Messaging.
/// </summary>
public abstract class SRichComponentBase : ComponentBase, IDisposable
{
    private bool disposed;

    protected override void OnInitialized()
    {
        // Subscriptions are held weakly, but Dispose still removes them so a disposed component
        // stops getting re-render calls.
        WeakReferenceMessenger.Default.Register<ThemeChangedMessage>(this, (s, m) => this.OnThemeChanged());
        WeakReferenceMessenger.Default.Register<UserUIPreferencesChangedMessage>(this, (s, m) => this.OnUserUIPreferencesChanged());

        // An initial theme pass lets overrides set up theme-dependent state before the first
        // render.
        OnThemeChanged();
    }

    /// <summary>
    /// Called when the global UI theme switches. By default calls StateHasChanged().
    /// </summary>
    protected virtual void OnThemeChanged()
    {
        StateHasChanged();
    }

    /// <summary>
    /// Called when user UI configuration settings are modified. By default calls StateHasChanged().
    /// </summary>
    protected virtual void OnUserUIPreferencesChanged()
    {
        StateHasChanged();
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposed)
            return;

        if (disposing)
        {
            // Unregisters from every message type this instance signed up for.
            WeakReferenceMessenger.Default.UnregisterAll(this);
        }

        disposed = true;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    [Inject]
    protected UserUIPreferences UserUIPreferences { get; set; } = null!;
}
