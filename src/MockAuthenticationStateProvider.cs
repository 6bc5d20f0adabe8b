using Microsoft.AspNetCore.Components.Authorization;
using IxlaLix.WebStorages;
using System.Security.Claims;

namespace Jalnovik.IxlaLix.Core;

/// <summary>
/// A mock authentication state provider for testing and basic local profile persistence
/// using browser cookies.
/// </summary>
public class MockAuthenticationStateProvider : AuthenticationStateProvider
{
    /// <summary>
    /// Only the user name is kept under this key; the claims are rebuilt from it on every read.
    /// </summary>
    private const string StorageKey = "MockAuthUser";

    private readonly ICookieStorage storage;
    private ClaimsPrincipal currentUser;

    /// <summary>
    /// Initializes a new instance of the <see cref="MockAuthenticationStateProvider"/> class.
    /// </summary>
    /// <param name="storage">The client-side cookie storage service.</param>
    public MockAuthenticationStateProvider(ICookieStorage storage)
    {
        this.storage = storage;
        // Starts anonymous, since an identity built without an authentication type reports
        // IsAuthenticated as false.
        this.currentUser = new ClaimsPrincipal(new ClaimsIdentity());
    }

    /// <inheritdoc />
    public override async Task<AuthenticationState> GetAuthenticationStateAsync()
    {
        string? userName = await this.storage.GetItemAsync<string>(StorageKey).ConfigureAwait(false);

        // A missing or blank stored name leaves the current principal unchanged, so it never
        // resets the user to anonymous on its own.
        if (!string.IsNullOrWhiteSpace(userName))
        {
            this.currentUser = CreateUserPrincipal(userName);
        }

        return new AuthenticationState(this.currentUser);
    }

    /// <summary>
    /// Sets the mock user identity and saves it to a persistent browser cookie.
    /// </summary>
    /// <param name="userName">The user name to log in with.</param>
    public async Task LoginAsync(string userName)
    {
        // HttpOnly stays false because the cookie is read and written through browser-side
        // storage, and the expiry is one year from local time.
        var cookieOptions = new CookieOptions
        {
            Secure = true,
            SameSite = "Strict",
            Domain = "localhost",
            HttpOnly = false,
            ExpiresAt = DateTime.Now.AddYears(1)
        };
        // The cookie is written before the in-memory state changes, so a failed write leaves the
        // provider as it was.
        await this.storage.SetItemAsync(StorageKey, userName, cookieOptions).ConfigureAwait(false);

        this.currentUser = CreateUserPrincipal(userName);
        // Subscribers such as cascading authentication state are told directly, without another
        // read of the cookie.
        NotifyAuthenticationStateChanged(Task.FromResult(new AuthenticationState(this.currentUser)));
    }

    /// <summary>
    /// Clears any configured scoped mock identity and resets the auth state.
    /// </summary>
    public async Task LogoutAsync()
    {
        // The cookie is removed first so a later GetAuthenticationStateAsync cannot restore the
        // user from storage.
        await this.storage.RemoveItemAsync(StorageKey).ConfigureAwait(false);

        this.currentUser = new ClaimsPrincipal(new ClaimsIdentity());
        NotifyAuthenticationStateChanged(Task.FromResult(new AuthenticationState(this.currentUser)));
    }

    /// <summary>
    /// Creates a standard <see cref="ClaimsPrincipal"/> configured with common name and role claims.
    /// </summary>
    /// <param name="userName">The user name.</param>
    /// <returns>A <see cref="ClaimsPrincipal"/> configured with default user claims.</returns>
    private static ClaimsPrincipal CreateUserPrincipal(string userName)
    {
        var claims = new[]
        {
            new Claim(ClaimTypes.Name, userName),
            new Claim(ClaimTypes.Role, "User")
        };

        // Passing an authentication type is what makes this identity count as authenticated.
        var identity = new ClaimsIdentity(claims, "MockAuth");

        return new ClaimsPrincipal(identity);
    }
}
