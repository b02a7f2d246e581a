/*
 * Package kinds: kUnknown at zero, the default, beside two data kinds.
 */
namespace Sims3Launcher
{
    public enum PackageType
    {
        kUnknown = 0,
        kEPData = 1,
        kSPData = 2
    }
}
