/*
 * Preset kinds numbered from 1, so zero matches no member.
 */
namespace Sims3Launcher
{
    public enum PresetType : uint
    {
        kPresetType_Object = 1,
        kPresetType_Pattern,
        kPresetType_CAS
    }
}
