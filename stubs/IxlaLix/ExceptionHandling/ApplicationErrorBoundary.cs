// Stands in for the maker's IxlaLix.ExceptionHandling package, which no registry serves.
using Microsoft.AspNetCore.Components.Web;

namespace IxlaLix.ExceptionHandling;

/// <summary>
/// Shows its ErrorContent in place of a child that threw; Recover() renders the child again.
/// </summary>
public class ApplicationErrorBoundary : ErrorBoundary
{
}
