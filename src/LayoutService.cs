using CommunityToolkit.Mvvm.Messaging;

namespace Jalnovik.IxlaLix.Core;

/// <summary>
/// Maintains layout state and configuration for the application (breadcrumbs, page title, navigation menu content),
/// providing subscription capabilities to component updates.
/// </summary>
public class LayoutService
{
    /// <summary>
    /// Gets the current application layout configuration.
    /// </summary>
    public LayoutInfo LayoutInfo { get; private set; } = new LayoutInfo();

    /// <summary>
    /// Updates the application layout configuration and broadcasts changed layout messages.
    /// </summary>
    /// <param name="info">New application layout information.</param>
    public void UpdateLayout(LayoutInfo info)
    {
        // A null argument resets to default settings instead of storing null.
        this.LayoutInfo = info ?? new LayoutInfo();

        // Every registered page and layout receives the new state and calls StateHasChanged.
        WeakReferenceMessenger.Default.Send(new LayoutChangedMessage(this.LayoutInfo));
    }
}
