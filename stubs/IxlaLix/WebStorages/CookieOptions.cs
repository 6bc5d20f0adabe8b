// Stands in for the maker's IxlaLix.WebStorages package, which no registry serves.
namespace IxlaLix.WebStorages;

/// <summary>
/// Attributes written with a cookie. HttpOnly is kept for callers but cannot be set from script.
/// </summary>
public class CookieOptions
{
    public bool Secure { get; set; }
    public string? SameSite { get; set; }
    public string? Domain { get; set; }
    public bool HttpOnly { get; set; }
    public DateTime? ExpiresAt { get; set; }
}
