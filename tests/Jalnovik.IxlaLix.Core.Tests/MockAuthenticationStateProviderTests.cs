/*
 * Drives MockAuthenticationStateProvider through BrowserCookieStorage, with the cookie module
 * answered by bUnit's JS interop. It checks the cookie written on sign-in, restoration by a fresh
 * provider and removal on sign-out.
 */
using Bunit;
using IxlaLix.WebStorages;
using Microsoft.Extensions.DependencyInjection;

namespace Jalnovik.IxlaLix.Core.Tests;

public class MockAuthenticationStateProviderTests : IxlaLixTestContext
{
    [Fact]
    public async Task SignInWritesTheCookieANewProviderRestoresItAndSignOutRemovesIt()
    {
        var cookies = this.JSInterop.SetupModule(BrowserCookieStorage.ModulePath);
        var documentCookie = cookies.Setup<string>("getCookies");
        // getCookies returns an empty cookie string until it is reset below.
        documentCookie.SetResult("");
        var provider = new MockAuthenticationStateProvider(this.Services.GetRequiredService<ICookieStorage>());

        await provider.LoginAsync("alice");

        var written = (string)cookies.Invocations["setCookie"].Single().Arguments[0]!;
        // The name is JSON-serialized and then URI-escaped, so alice is written as %22alice%22,
        // followed by path, expiry, domain, SameSite and secure.
        Assert.StartsWith("MockAuthUser=%22alice%22; path=/; expires=", written);
        Assert.EndsWith("; domain=localhost; samesite=Strict; secure", written);
        var user = (await provider.GetAuthenticationStateAsync()).User;
        Assert.True(user.Identity!.IsAuthenticated);
        Assert.Equal("alice", user.Identity.Name);
        Assert.True(user.IsInRole("User"));

        // The cookie must be found among others by its escaped key prefix.
        documentCookie.SetResult("theme=dark; MockAuthUser=%22alice%22");
        var restored = new MockAuthenticationStateProvider(this.Services.GetRequiredService<ICookieStorage>());
        Assert.Equal("alice", (await restored.GetAuthenticationStateAsync()).User.Identity!.Name);

        await restored.LogoutAsync();
        // The cookie string is updated as after removal before the state is read again; removal is
        // passed the escaped key.
        documentCookie.SetResult("theme=dark");
        Assert.Equal("MockAuthUser", cookies.Invocations["removeCookie"].Single().Arguments[0]);
        Assert.False((await restored.GetAuthenticationStateAsync()).User.Identity!.IsAuthenticated);
    }
}
