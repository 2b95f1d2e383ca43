// Stand-in for the ExtensityMethodLibrary asset: the one number format that BuyCashButton calls.
using System.Globalization;

namespace ExtensityMethodLibrary;

public static class IntExtensions
{
    // Puts separator between groups of groupSize digits: 1234567 with (3, ",") is "1,234,567".
    public static string ToSeparatedNumber(this int value, int groupSize, string separator) =>
        value.ToString("#,0", new NumberFormatInfo { NumberGroupSizes = new[] { groupSize }, NumberGroupSeparator = separator });
}
