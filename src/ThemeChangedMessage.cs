namespace Jalnovik.IxlaLix.Core;

/// <summary>
/// Message published when the theme is changed
/// </summary>
public sealed record ThemeChangedMessage;
