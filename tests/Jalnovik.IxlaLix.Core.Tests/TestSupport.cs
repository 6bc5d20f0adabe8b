using Bunit;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;

// The messenger and the process cultures are shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Jalnovik.IxlaLix.Core.Tests;

/// <summary>
/// A bUnit context joined as an app joins the toolkit: AddIxlaLix, with the browser answered by bUnit.
/// </summary>
public abstract class IxlaLixTestContext : BunitContext
{
    protected IxlaLixTestContext()
    {
        this.JSInterop.Mode = JSRuntimeMode.Loose;
        this.Services.AddIxlaLix();
    }

    protected UserUIPreferences Preferences => this.Services.GetRequiredService<UserUIPreferences>();

    /// <summary>
    /// Counts the messages of type T that the action sends.
    /// </summary>
    public static int CountMessages<T>(Action action) where T : class
    {
        var count = 0;
        var recipient = new object();
        WeakReferenceMessenger.Default.Register<T>(recipient, (_, _) => count++);
        try
        {
            action();
        }
        finally
        {
            WeakReferenceMessenger.Default.UnregisterAll(recipient);
        }
        return count;
    }
}
