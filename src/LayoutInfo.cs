using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Jalnovik.IxlaLix.Core;

/// <summary>
/// Encapsulates the layout settings/configuration for the application.
/// </summary>
public record LayoutInfo
{
    /// <summary>
    /// Gets or sets the application title.
    /// </summary>
    public string ApplicationTitle { get; set; } = "Untitled Application";

    /// <summary>
    /// Gets the breadcrumb items.
    /// </summary>
    public IReadOnlyList<BreadcrumbItem> BreadCrumbItems { get; init; } =
        [
            new BreadcrumbItem( "Home", "/", false, null)
        ];

    /// <summary>
    /// Gets or sets the home path (this help to notify if we need to ask the user for data loss before navigating to home).
    /// </summary>
    public string HomePath { get; set; } = "/";

    /// <summary> 
    /// Gets or sets the Settings Path (this help to notify if we need to ask the user for data loss before navigating to Settings).
    /// </summary>
    public string? SettingsPath { get; set; }

    /// <summary>
    /// Gets or sets the Error Path (this help to notify the layout service if the current page is an error page, if it is a description message is shown instead of the error message).
    /// </summary>
    public string ErrorPath { get; set; } = "/";

    /// <summary>
    /// Gets or sets the navigation menu content. If null, the default navigation menu will be shown.
    /// </summary>
    public RenderFragment? NavMenuContent { get; set; }
}
