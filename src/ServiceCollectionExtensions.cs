/*
 * Registers the toolkit's services. AddIxlaLix builds an options object and lets the caller's
 * delegate change it. It then turns that object into configuration delegates for the options
 * system and for MudBlazor's services. The ToAction extensions copy a wrapped instance's settings
 * onto whatever instance the framework creates, and return null when there is nothing to wrap.
 */
using IxlaLix.Navigation;
using IxlaLix.ExceptionHandling;
using Microsoft.Extensions.DependencyInjection;
using IxlaLix.WebStorages;
using MudBlazor.Services;

namespace Jalnovik.IxlaLix.Core;

public class IxlaLixOptions
{
    /// <summary>
    /// Defaults to one static configuration whose snackbar settings come from JalnovikDefaultUI;
    /// every options object starts with that same instance until configureOptions replaces it.
    /// </summary>
    public MudServicesConfiguration MudServicesConfiguration { get; set; } = DefaultMudServicesConfiguration;

    private static readonly MudServicesConfiguration DefaultMudServicesConfiguration = new() 
    { 
        SnackbarConfiguration = JalnovikDefaultUI.SnackbarConfiguration
    };
}

public static class ServiceCollectionExtensions
{
    public static void AddIxlaLix(this IServiceCollection services, Action<IxlaLixOptions>? configureOptions = null)
    {
        ArgumentNullException.ThrowIfNull(services);

        IxlaLixOptions toolkitOptions = new();
        configureOptions?.Invoke(toolkitOptions);

        // The delegate copies only MudServicesConfiguration, so what configureOptions set reaches
        // IxlaLixOptions consumers through the options system.
        services.AddOptionsWithValidateOnStart<IxlaLixOptions>().Configure(toolkitOptions.ToAction());

        services.AddMudServices(toolkitOptions.MudServicesConfiguration.ToAction());

        // Every base component injects these.
        services.AddScoped<LayoutService>();
        services.AddScoped<UserUIPreferences>();
        services.AddWebStorages();
    }

    public static Action<IxlaLixOptions>? ToAction(
        this IxlaLixOptions? wrappedOptions) => wrappedOptions == null
        ? null
        : options =>
        {
            options.MudServicesConfiguration = wrappedOptions.MudServicesConfiguration;
        };

    /// <summary>
    /// Copies the snackbar, resize, popover and resize-observer settings; other members keep their
    /// defaults.
    /// </summary>
    public static Action<MudServicesConfiguration>? ToAction(
        this MudServicesConfiguration? wrappedOptions) => wrappedOptions is null
        ? null
        : options =>
        {
            options.SnackbarConfiguration = wrappedOptions.SnackbarConfiguration;
            options.ResizeOptions = wrappedOptions.ResizeOptions;
            options.PopoverOptions = wrappedOptions.PopoverOptions;
            options.ResizeObserverOptions = wrappedOptions.ResizeObserverOptions;
        };
}
