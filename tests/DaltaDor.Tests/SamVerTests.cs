/*
 * Pins down SamVer behaviour: parsing with and without skipping non-numeric parts, construction,
 * cloning, ordering, equality including null operands, formatting, and reading a file's version
 * stamp.
 */
using DaltaDor.Models;
using System;
using Xunit;

namespace DaltaDor.Tests
{
    public class SamVerTests
    {
        [Fact]
        public void ParsesStrings()
        {
            var version = new SamVer("1.2.3");
            Assert.Equal(new[] { 1, 2, 3, 0 }, new[] { version.Major, version.Minor, version.Patch, version.Build });
            // Skipping a non-numeric part shifts the rest left: "1.x.3" becomes major 1, minor 3,
            // not 1.0.3.
            Assert.Equal("1.3", new SamVer("1.x.3", true).ToString());
            // Without skipping, non-numeric or empty text throws InvalidOperationException, while
            // a fifth part throws ArgumentException instead.
            Assert.Throws<InvalidOperationException>(() => new SamVer("1.x.3"));
            Assert.Throws<InvalidOperationException>(() => new SamVer(""));
            Assert.Throws<ArgumentException>(() => new SamVer("1.2.3.4.5"));

            Assert.True(SamVer.TryParse("2.0.1", false, out var parsed));
            Assert.Equal(new SamVer(2, 0, 1), parsed);
            Assert.True(SamVer.TryParse("v.4", true, out parsed));
            Assert.Equal(new SamVer(4), parsed);
            // TryParse reports failure with false and a null result rather than throwing.
            Assert.False(SamVer.TryParse("v.4", false, out parsed));
            Assert.Null(parsed);
        }

        [Fact]
        public void BuildsFromPartsEmptyAndClone()
        {
            var version = new SamVer(1, 2, 3, 4);
            Assert.Equal("1.2.3.4", version.ToString());
            Assert.Equal("0", new SamVer().ToString());
            Assert.Equal(new SamVer(0), SamVer.Empty);

            var clone = (SamVer)version.Clone();
            Assert.Equal(version, clone);
            // Changing the clone leaves the original's Build at 4, so Clone copies the parts.
            clone.Build = 9;
            Assert.Equal(4, version.Build);
        }

        [Fact]
        public void ComparesAndEquates()
        {
            SamVer? none = null;
            var low = new SamVer("1.9");
            var high = new SamVer("1.10");

            // Ordering is numeric per part: 1.10 is above 1.9, unlike string order.
            Assert.True(high > low);
            Assert.True(low < high);
            Assert.True(low <= new SamVer(1, 9) && low >= new SamVer(1, 9));
            Assert.Equal(1, low.CompareTo(none));
            // Missing trailing parts equal zero, and equal values share a hash code.
            Assert.True(new SamVer("1.9.0.0") == low);
            Assert.True(low != high);
            Assert.Equal(new SamVer(1, 9).GetHashCode(), low.GetHashCode());

            Assert.True(none == null);
            Assert.False(low == none);
            // With null operands, low < null and null > low return false, while null < low and low
            // > null throw ArgumentNullException.
            Assert.False(low < none);
            Assert.False(none > low);
            Assert.Throws<ArgumentNullException>(() => none < low);
            Assert.Throws<ArgumentNullException>(() => low > none);
        }

        [Fact]
        public void Formats()
        {
            Assert.Equal("1", new SamVer(1).ToString());
            // The padded form adds a zero minor to a one-part version and keeps a non-zero patch,
            // as in 1.0.5.
            Assert.Equal("1.0", new SamVer(1).ToString(true));
            Assert.Equal("1.0.5", new SamVer(1, 0, 5).ToString(true));
            string text = new SamVer(2, 1);
            Assert.Equal("2.1", text);
        }

        [Fact]
        public void ReadsFileVersion()
        {
            // Passes only while the test assembly carries file version 1.2.3.4.
            var version = SamVer.FromFile(typeof(SamVerTests).Assembly.Location);
            Assert.Equal(new SamVer(1, 2, 3, 4), version);
        }
    }
}
