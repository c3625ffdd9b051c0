using System;
using System.Collections.Generic;
using System.Globalization;

namespace DaltaDor.Models.Extensions
{
    public static class VersionExtensions
    {
        /// <summary>
        /// Splits on '.' and reads each part as a whole number. A part that isn't one is left out
        /// when ignoreNanParts is true, and otherwise makes the result empty, as does null or empty
        /// input.
        /// </summary>
        public static int[] ToArrayVersion(this string version, bool ignoreNanParts)
        {
            if (string.IsNullOrEmpty(version))
            {
                return Array.Empty<int>();
            }

            var parts = new List<int>();
            foreach (var part in version.Split('.'))
            {
                if (int.TryParse(part, NumberStyles.None, CultureInfo.InvariantCulture, out var number))
                {
                    parts.Add(number);
                }
                else if (!ignoreNanParts)
                {
                    return Array.Empty<int>();
                }
            }
            return parts.ToArray();
        }
    }
}
