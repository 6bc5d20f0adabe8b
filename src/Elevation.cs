/*
 * Elevation levels for borders and shadows; the default theme uses SoftShadow.
 */
namespace Jalnovik.IxlaLix.Core;

public static class Elevation {
    public const int NoBorder     = 0;
    public const int LineBorder   = 1;
    public const int StrongShadow = 4;
    public const int SoftShadow   = 25;
}
