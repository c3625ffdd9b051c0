/*
 * Operating systems a package can target, parsed from command-line text by Program.
 */
namespace DaltaDor.Models.Enumerations
{
    public enum PlatformType
    {
        Windows,
        Linux,
        MacOS
    }
}
