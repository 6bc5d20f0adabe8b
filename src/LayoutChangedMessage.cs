namespace Jalnovik.IxlaLix.Core;

/// <summary>
/// Represents a message that is sent when a change occurs in the layout configuration.
/// </summary>
public sealed record LayoutChangedMessage(LayoutInfo layoutInfo);
