using CommunityToolkit.Mvvm.Messaging.Messages;

namespace Jalnovik.IxlaLix.Core;

/// <summary>
/// Message published when any UserUIPreferences property changes
/// </summary>
public sealed record UserUIPreferencesChangedMessage;
