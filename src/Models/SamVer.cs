/*
 * Represents a version of up to four integer parts (major, minor, patch, build) and gives it
 * ordering, equality, hashing, cloning and string conversion. The parts are stored in one fixed
 * four-slot array. Instances come from int arrays, from strings parsed by
 * VersionExtensions.ToArrayVersion, or from a file's version resource. The int and string routes
 * both go through SetVersion, which copies the given parts into the leading slots and leaves the
 * rest at zero. Comparison goes part by part from Major to Build, and the relational operators all
 * route through CompareTo.
 */
using DaltaDor.Models.Extensions;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace DaltaDor.Models
{
    public class SamVer : IComparable, IComparable<SamVer>, IEquatable<SamVer>, ICloneable
    {
        /// <summary>
        /// Builds a fresh instance on every access, so a caller that changes its properties never
        /// alters what later callers get.
        /// </summary>
        public static SamVer Empty => new SamVer(new int[1]);

        public SamVer()
        {
        }

        public SamVer(params int[] values)
        {
            if (values.Length == 0)
            {
                // to avoid exceptions, we always need at least a major version
                values = new int[1];
            }
            // The values array is already allocated by its field initializer, which runs before
            // this body, so SetVersion only fills slots; for example, new SamVer(3, 1) yields
            // Major 3, Minor 1, Patch 0, Build 0.
            SetVersion(values);
        }

        public static SamVer FromFile(string fileName)
        {
            return new SamVer(FileVersionInfo.GetVersionInfo(fileName));
        }

        public static implicit operator string(SamVer obj) => obj.ToString();

        public static bool TryParse(string strVersion,
            bool ignoreNanParts, [NotNullWhen(true)] out SamVer? version)
        {
            // Succeeds whenever the parse yields at least one part; an empty result is the only
            // case that returns false with a null version.
            var ver = VersionExtensions.ToArrayVersion(strVersion, ignoreNanParts);

            if (ver.Length > 0)
            {
                version = new SamVer(ver);
                return true;
            }

            version = null;
            return false;
        }

        public SamVer(string version, bool ignoreNanParts = false)
        {
            var ver = VersionExtensions.ToArrayVersion(version, ignoreNanParts);
            if (ver.Length == 0)
            {
                throw new InvalidOperationException("Can't parse '" + version + "'");
            }

            SetVersion(ver);
        }

        /// <summary>
        /// Sets the four parts straight from the file's numeric version fields instead of going
        /// through SetVersion.
        /// </summary>
        public SamVer(FileVersionInfo fileVersionInfo)
        {
            Major = fileVersionInfo.FileMajorPart;
            Minor = fileVersionInfo.FileMinorPart;
            Patch = fileVersionInfo.FileBuildPart;
            Build = fileVersionInfo.FilePrivatePart;
        }

        private void SetVersion(int[] newVersionValues)
        {
            if (newVersionValues.Length == 0)
            {
                throw new ArgumentNullException(nameof(newVersionValues));
            }
            if (newVersionValues.Length > 4)
            {
                throw new ArgumentException("SamVer only handles 4 levels of versioning");
            }

            // Copies only as many parts as were given; slots beyond that keep their existing
            // values, which are zero for a new instance.
            for (var i = 0; i < 4; i++)
            {
                if (newVersionValues.Length <= i)
                {
                    break;
                }
                values[i] = newVersionValues[i];
            }
        }

        /// <summary>
        /// Fixed at four slots, which the four properties below index directly.
        /// </summary>
        private readonly int[] values = new int[4];

        public int Major { get => values[0]; set => values[0] = value; }
        public int Minor { get => values[1]; set => values[1] = value; }
        public int Patch { get => values[2]; set => values[2] = value; }
        public int Build { get => values[3]; set => values[3] = value; }

        public int CompareTo(object obj)
        {
            // Any object that is not a SamVer, including null, becomes null here and so compares
            // as greater (1).
            return CompareTo(obj as SamVer);
        }

        public int CompareTo(SamVer? other)
        {
            if (other == null)
            {
                return 1;
            }

            // The first differing part decides, so 1.10 is greater than 1.9 because 10 > 9 in
            // Minor.
            if (Major != other.Major)
            {
                return Major > other.Major ? 1 : -1;
            }
            if (Minor != other.Minor)
            {
                return Minor > other.Minor ? 1 : -1;
            }
            if (Patch != other.Patch)
            {
                return Patch > other.Patch ? 1 : -1;
            }
            if (Build != other.Build)
            {
                return Build > other.Build ? 1 : -1;
            }
            return 0;
        }

        public bool Equals(SamVer? other)
        {
            if (other == null)
            {
                return false;
            }

            if (Major != other.Major ||
                Minor != other.Minor ||
                Patch != other.Patch ||
                Build != other.Build)
            {
                return false;
            }
            return true;
        }

        public override bool Equals(object? obj)
        {
            return Equals(obj as SamVer);
        }

        public override int GetHashCode()
        {
            return 0 |
                ((Major & 0x0F) << 28) |
                ((Minor & 0xFF) << 20) |
                ((Patch & 0xFFF) << 12) |
                ((Build & 0xFFFF) << 4);
        }

        public string ToString(bool twoDigitMin)
        {
            if (Build > 0)
            {
                return $"{Major}.{Minor}.{Patch}.{Build}";
            }
            if (Patch > 0)
            {
                return $"{Major}.{Minor}.{Patch}";
            }
            if (Minor > 0 || twoDigitMin)
            {
                return $"{Major}.{Minor}";
            }
            return Major.ToString();
        }

        public override string ToString()
        {
            return ToString(false);
        }

        public object Clone()
        {
            // Passes the four parts to the int constructor, giving the copy its own array so later
            // changes to either instance stay separate.
            return new SamVer(Major, Minor, Patch, Build);
        }

        public static bool operator ==(SamVer? v1, SamVer? v2)
        {
            if (v1 is null)
            {
                return v2 is null;
            }
            return v1.Equals(v2);
        }

        public static bool operator !=(SamVer? v1, SamVer? v2)
        {
            return !(v1 == v2);
        }

        public static bool operator <(SamVer? v1, SamVer? v2)
        {
            // A null left side throws, while a null right side reaches CompareTo and makes the
            // result false, since any instance ranks above null.
            if (v1 == null)
            {
                throw new ArgumentNullException(nameof(v1));
            }

            return v1.CompareTo(v2) < 0;
        }

        public static bool operator <=(SamVer? v1, SamVer? v2)
        {
            if (v1 == null)
            {
                throw new ArgumentNullException(nameof(v1));
            }
            return v1.CompareTo(v2) <= 0;
        }

        public static bool operator >(SamVer? v1, SamVer? v2)
        {
            // Swaps the operands into the < operator, so here it is a null right-hand side that
            // throws.
            return v2 < v1;
        }

        public static bool operator >=(SamVer? v1, SamVer? v2)
        {
            return v2 <= v1;
        }
    }
}
