using CommunityToolkit.Mvvm.Messaging;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using IxlaLix.Navigation;

namespace Jalnovik.IxlaLix.Core;

/// <summary>
/// Abstract base class for all page components in the Jalnovik application framework.
/// Inherits from BlazorNavigationPageBase and injects standard MudBlazor services and application state.
/// </summary>
public abstract class SPageComponentBase : BlazorNavigationPageBase
{
    private bool disposed;

    /// <summary>
    /// Gets or sets a service for displaying MudBlazor dialog boxes.
    /// </summary>
    [Inject]
    protected IDialogService DialogService { get; private set; } = null!;

    /// <summary>
    /// Gets or sets a service for displaying MudBlazor snackbar notifications.
    /// </summary>
    [Inject]
    protected ISnackbar Snackbar { get; private set; } = null!;

    /// <summary>
    /// Gets or sets the layout service used to manage breadcrumbs, custom page title, and UI overrides.
    /// </summary>
    [Inject]
    public LayoutService LayoutService { get; set; } = null!;

    /// <summary>
    /// Gets or sets an optional custom navigation confirmation dialog handler.
    /// Returns a task that resolves to true if navigation should proceed.
    /// </summary>
    protected Func<string, string, Task<bool>>? CustomConfirmHandler { get; set; }

    protected override void OnInitialized()
    {
        // Pages also listen for layout changes, so they redraw when breadcrumbs or the title
        // change.
        WeakReferenceMessenger.Default.Register<ThemeChangedMessage>(this, (s, m) => this.OnThemeChanged());
        WeakReferenceMessenger.Default.Register<UserUIPreferencesChangedMessage>(this, (s, m) => this.OnUserUIPreferencesChanged());
        WeakReferenceMessenger.Default.Register<LayoutChangedMessage>(this, (s, m) => OnLayoutChanged());
        this.StateHasChanged();
    }

    /// <summary>
    /// Intercepts browser navigation and router changes. Consults the custom confirm handler
    /// if provided, or falls back to the base class navigation confirmation logic.
    /// </summary>
    protected override async ValueTask<bool> ConfirmNavigationAsync(string unsavedChangesMessage, string pageLoadingMessage, string backgroundRunningMessage, string dialogTitle)
    {
        // The message picks the first reason that applies: unsaved changes come before loading,
        // which comes before background work.
        var body = PageState.HasFlag(PageState.IsStateDirty) ? unsavedChangesMessage :
                   PageState.HasFlag(PageState.IsLoading) ? pageLoadingMessage : backgroundRunningMessage;

        if (CustomConfirmHandler is not null)
        {
            // A custom handler replaces the base dialog completely, and its result decides whether
            // navigation goes ahead.
            return await CustomConfirmHandler(dialogTitle, body).ConfigureAwait(false);
        }

        return await base.ConfirmNavigationAsync(unsavedChangesMessage, pageLoadingMessage, backgroundRunningMessage, dialogTitle).ConfigureAwait(false);
    }

    private void OnLayoutChanged()
    {
        this.StateHasChanged();
    }

    /// <summary>
    /// Invoked when the global color scheme changes. Triggers a UI re-render.
    /// </summary>
    protected virtual void OnThemeChanged()
    {
        this.StateHasChanged();
    }

    /// <summary>
    /// Invoked when user UI preferences change. Triggers a UI re-render.
    /// </summary>
    protected virtual void OnUserUIPreferencesChanged()
    {
        this.StateHasChanged();
    }

    /// <summary>
    /// Constructs the page breadcrumb trail by combining standard "Home" path breadcrumbs
    /// with page-specific custom breadcrumbs.
    /// </summary>
    /// <param name="items">List of page-level breadcrumb items to append to home path.</param>
    protected void SetBreadcrumbs(params MudBlazor.BreadcrumbItem[] items)
    {
        var breadCrumbs = new List<BreadcrumbItem>();
        // Home always comes first, linking to the current HomePath, and the items given are added
        // after it in order.
        breadCrumbs.Add(new BreadcrumbItem("Home", this.LayoutService.LayoutInfo.HomePath, false, null));
        breadCrumbs.AddRange(items);

        // Copies the current layout and swaps only the breadcrumbs, so other layout settings stay
        // as they are.
        var layout = this.LayoutService.LayoutInfo with
        {
            BreadCrumbItems = breadCrumbs
        };

        // UpdateLayout broadcasts the change, so this page and the layout both re-render.
        this.LayoutService.UpdateLayout(layout);
    }

    /// <summary>
    /// Disposes of any managed resources and unregisters all messenger subscriptions.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // The base dispose runs only on the first call, because the second call returns early.
        if (disposed)
            return;

        if (disposing)
        {
            WeakReferenceMessenger.Default.UnregisterAll(this);
        }

        disposed = true;

        // Called after this class has cleaned up, so navigation handling in the base is released
        // last.
        base.Dispose(disposing);
    }

    [Inject]
    protected UserUIPreferences UserUIPreferences { get; set; } = null!;
}
