using System;
using System.Text.RegularExpressions;
using EvteTo.Elbelix.Client.Contracts;

namespace EvteTo.Elbelix.Client.Extensions
{
    /// <summary>
    /// Reads a DesktopLayout policy string: fullscreen, multimonitor, windowLarge or windowSmall
    /// in any case, or a custom size WIDTHxHEIGHT in pixels such as 1280x800.
    /// </summary>
    public static class DesktopLayoutExtensions
    {
        private static readonly Regex CustomSize = new Regex(@"^(\d+)x(\d+)$", RegexOptions.IgnoreCase);

        public static bool IsValidDesktopLayout(this string value) => TryParseDesktopLayout(value, out _, out _, out _);

        /// <summary>
        /// Width and height are set for a custom size only, and are 0 for the named layouts.
        /// </summary>
        public static DesktopLayout ValueToDesktopLayout(this string value, out int width, out int height)
        {
            if (!TryParseDesktopLayout(value, out var layout, out width, out height))
            {
                throw new ArgumentException($"'{value}' is not a desktop layout", nameof(value));
            }
            return layout;
        }

        private static bool TryParseDesktopLayout(string value, out DesktopLayout layout, out int width, out int height)
        {
            layout = DesktopLayout.Custom;
            width = height = 0;
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            var match = CustomSize.Match(value);
            if (match.Success)
            {
                return int.TryParse(match.Groups[1].Value, out width) && width > 0 &&
                       int.TryParse(match.Groups[2].Value, out height) && height > 0;
            }

            // A named layout must be a member's whole name; Custom needs a size.
            foreach (DesktopLayout named in Enum.GetValues(typeof(DesktopLayout)))
            {
                if (named != DesktopLayout.Custom && string.Equals(named.ToString(), value, StringComparison.OrdinalIgnoreCase))
                {
                    layout = named;
                    return true;
                }
            }
            return false;
        }
    }
}
