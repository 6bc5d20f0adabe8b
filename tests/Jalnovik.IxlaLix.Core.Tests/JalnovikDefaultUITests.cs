/*
 * Checks the snackbar options JalnovikDefaultUI builds. An action appears only with both a label
 * and a callback, a click while the callback still runs is ignored, and persist keeps the snackbar
 * until it is closed.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;

namespace Jalnovik.IxlaLix.Core.Tests;

public class JalnovikDefaultUITests : IxlaLixTestContext
{
    /// <summary>
    /// Captures the options MudBlazor passes to the configure callback so the test can inspect and
    /// click them.
    /// </summary>
    private SnackbarOptions AddSnackbar(string message, Action<SnackbarOptions> configure)
    {
        SnackbarOptions? added = null;
        this.Services.GetRequiredService<ISnackbar>().Add(message, Severity.Normal, options =>
        {
            configure(options);
            added = options;
        });
        return added!;
    }

    [Fact]
    public async Task SnackbarOptionsActOnlyWithLabelAndCallbackAndNeverTwiceAtOnce()
    {
        var runs = 0;
        var running = new TaskCompletionSource();
        var callback = EventCallback.Factory.Create<MouseEventArgs>(this, () =>
        {
            runs++;
            return running.Task;
        });

        var withAction = this.AddSnackbar("Saved", JalnovikDefaultUI.SnackbarOptions("Undo", callback));
        // The second click lands while the first waits on running and is dropped; the third runs
        // after it finishes, so runs is 2.
        var first = withAction.OnClick!(null!);
        await withAction.OnClick(null!);
        running.SetResult();
        await first;
        await withAction.OnClick(null!);

        Assert.Equal("Undo", withAction.Action);
        Assert.Equal(2, runs);
        Assert.Null(this.AddSnackbar("Label only", JalnovikDefaultUI.SnackbarOptions("Undo")).Action);
        Assert.Null(this.AddSnackbar("Callback only", JalnovikDefaultUI.SnackbarOptions(onActionClick: callback)).Action);
        var persisted = this.AddSnackbar("Kept", JalnovikDefaultUI.SnackbarOptions(persist: true));
        Assert.True(persisted.RequireInteraction);
        Assert.True(persisted.ShowCloseIcon);
    }
}
