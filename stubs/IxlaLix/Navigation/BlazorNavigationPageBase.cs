// Stands in for the maker's IxlaLix.Navigation package, which no registry serves.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;

namespace IxlaLix.Navigation;

[Flags]
public enum PageState
{
    None = 0,
    IsStateDirty = 1,
    IsLoading = 2,
    IsBackgroundRunning = 4
}

/// <summary>
/// A page that asks before it is left while its PageState is not None.
/// </summary>
public abstract class BlazorNavigationPageBase : ComponentBase, IDisposable
{
    private IDisposable? locationChangingRegistration;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    private IJSRuntime JSRuntime { get; set; } = null!;

    protected PageState PageState { get; set; }

    /// <summary>
    /// Registered after the first render, so derived pages need not call base.OnInitialized.
    /// </summary>
    protected override void OnAfterRender(bool firstRender)
    {
        if (firstRender)
        {
            this.locationChangingRegistration = this.NavigationManager.RegisterLocationChangingHandler(this.OnLocationChangingAsync);
        }
    }

    private async ValueTask OnLocationChangingAsync(LocationChangingContext context)
    {
        if (this.PageState != PageState.None
            && !await this.ConfirmNavigationAsync("You have unsaved changes.", "The page is still loading.", "Work is still running in the background.", "Leave this page?"))
        {
            context.PreventNavigation();
        }
    }

    /// <summary>
    /// Asks the browser's confirm with the message for dirty, else loading, else background work.
    /// </summary>
    protected virtual async ValueTask<bool> ConfirmNavigationAsync(string unsavedChangesMessage, string pageLoadingMessage, string backgroundRunningMessage, string dialogTitle)
    {
        var body = this.PageState.HasFlag(PageState.IsStateDirty) ? unsavedChangesMessage :
                   this.PageState.HasFlag(PageState.IsLoading) ? pageLoadingMessage : backgroundRunningMessage;
        return await this.JSRuntime.InvokeAsync<bool>("confirm", $"{dialogTitle}\n{body}");
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            this.locationChangingRegistration?.Dispose();
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}
