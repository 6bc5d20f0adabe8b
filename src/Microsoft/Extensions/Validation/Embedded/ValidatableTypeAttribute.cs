/*
 * Defines an empty, sealed marker attribute that carries no data.
 */
using System;

namespace Microsoft.Extensions.Validation.Embedded
{
    /// <summary>
    /// Only classes may carry this attribute; applying it to any other target fails to compile.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class ValidatableTypeAttribute : Attribute
    {
    }
}
