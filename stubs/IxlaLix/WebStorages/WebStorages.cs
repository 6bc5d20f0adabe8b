// Stands in for the maker's IxlaLix.WebStorages package, which no registry serves.
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;

namespace IxlaLix.WebStorages;

public interface ILocalStorage
{
    ValueTask SetItemAsync(string key, string value);
}

public interface ICookieStorage
{
    ValueTask<T?> GetItemAsync<T>(string key);
    ValueTask SetItemAsync<T>(string key, T value, CookieOptions options);
    ValueTask RemoveItemAsync(string key);
}

/// <summary>
/// The browser's localStorage over JS interop.
/// </summary>
public class BrowserLocalStorage(IJSRuntime jsRuntime) : ILocalStorage
{
    public ValueTask SetItemAsync(string key, string value) => jsRuntime.InvokeVoidAsync("localStorage.setItem", key, value);
}

/// <summary>
/// The browser's document.cookie over JS interop; values are JSON, URI-escaped, on path "/".
/// </summary>
public class BrowserCookieStorage(IJSRuntime jsRuntime) : ICookieStorage
{
    public const string ModulePath = "./_content/IxlaLix/cookies.js";

    private Task<IJSObjectReference>? module;

    /// <summary>
    /// The cookie module, imported once for this storage.
    /// </summary>
    private Task<IJSObjectReference> Module => this.module ??= jsRuntime.InvokeAsync<IJSObjectReference>("import", ModulePath).AsTask();

    public async ValueTask<T?> GetItemAsync<T>(string key)
    {
        var cookies = await (await this.Module).InvokeAsync<string?>("getCookies") ?? "";
        var prefix = Uri.EscapeDataString(key) + "=";
        foreach (var cookie in cookies.Split(';', StringSplitOptions.TrimEntries))
        {
            if (cookie.StartsWith(prefix, StringComparison.Ordinal))
                return JsonSerializer.Deserialize<T>(Uri.UnescapeDataString(cookie[prefix.Length..]));
        }
        return default;
    }

    public async ValueTask SetItemAsync<T>(string key, T value, CookieOptions options)
    {
        var cookie = new StringBuilder($"{Uri.EscapeDataString(key)}={Uri.EscapeDataString(JsonSerializer.Serialize(value))}; path=/");
        if (options.ExpiresAt is DateTime expiresAt) cookie.Append($"; expires={expiresAt.ToUniversalTime():R}");
        if (!string.IsNullOrEmpty(options.Domain)) cookie.Append($"; domain={options.Domain}");
        if (!string.IsNullOrEmpty(options.SameSite)) cookie.Append($"; samesite={options.SameSite}");
        if (options.Secure) cookie.Append("; secure");
        await (await this.Module).InvokeVoidAsync("setCookie", cookie.ToString());
    }

    public async ValueTask RemoveItemAsync(string key)
    {
        await (await this.Module).InvokeVoidAsync("removeCookie", Uri.EscapeDataString(key));
    }
}

public static class WebStoragesServiceCollectionExtensions
{
    public static IServiceCollection AddWebStorages(this IServiceCollection services) => services
        .AddScoped<ILocalStorage, BrowserLocalStorage>()
        .AddScoped<ICookieStorage, BrowserCookieStorage>();
}
