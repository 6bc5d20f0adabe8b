/*
 * Starts the example WebAssembly app. It mounts App and HeadOutlet, registers the toolkit and a
 * mock authentication provider, then builds the host and reapplies a saved UI language before
 * running.
 */
using Jalnovik.IxlaLix.Core;
using Jalnovik.IxlaLix.Example;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.JSInterop;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

builder.Services.AddIxlaLix();
builder.Services.AddAuthorizationCore();
builder.Services.AddCascadingAuthenticationState();
builder.Services.AddScoped<MockAuthenticationStateProvider>();
// The one scoped mock instance serves both as itself and as AuthenticationStateProvider, so
// signing in through the mock changes the state that authorization reads.
builder.Services.AddScoped<AuthenticationStateProvider>(services => services.GetRequiredService<MockAuthenticationStateProvider>());

var host = builder.Build();

// A language chosen on the settings page is saved as "BlazorCulture"; apply it again before the first render.
var culture = await host.Services.GetRequiredService<IJSRuntime>().InvokeAsync<string?>("localStorage.getItem", "BlazorCulture");
if (culture is not null)
{
    await host.Services.GetRequiredService<UserUIPreferences>().SetUILanguageAsync(culture);
}

await host.RunAsync();
