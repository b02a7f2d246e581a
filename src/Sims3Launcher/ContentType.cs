/*
 * Names content kinds by reusing ResourceTypes ids as values, so a resource type id cast to
 * ContentType gives its kind directly, and an id without a member stays an unnamed number.
 */
namespace Sims3Launcher
{
    public enum ContentType : uint
    {
        /// <summary>
        /// Zero is shared with kAll, so a switch can hold only one case label for the two, and
        /// ToString on 0 may give either name.
        /// </summary>
        kUnknown = 0,
        /// <summary>
        /// The "All" filter. It equals kUnknown, which the All tabs pass.
        /// </summary>
        kAll = kUnknown,
        kObject = Sims3.ResourceTypes.kCTProductExportResourceID,
        kSim = Sims3.ResourceTypes.kSimExportResourceID,
        kHousehold = Sims3.ResourceTypes.kHouseholdExportResourceID,
        kLot = Sims3.ResourceTypes.kLotExportResourceID,
        kInventory = Sims3.ResourceTypes.kInventoryExportResourceID,
        kCASPart = Sims3.ResourceTypes.kCASPartDataResourceID,
        kPattern = Sims3.ResourceTypes.kTextureFabricResourceID,
        kHairColorInfo = Sims3.ResourceTypes.kHairColorInfoResourceID,
        kObjectColorInfo = Sims3.ResourceTypes.kObjectColorInfoResourceID,
        kCASColorInfo = Sims3.ResourceTypes.kCASColorInfoResourceID,
        kVideo = Sims3.ResourceTypes.kVideoResourceID,
        kScreenShotImage = Sims3.ResourceTypes.kUIImagePNGResourceID, // game generated screenshots are .PNG
        kPreset = Sims3.ResourceTypes.kComplatePresetResourceID,
        kWorld = Sims3.ResourceTypes.kWorldExportResourceID,
        kSkin = Sims3.ResourceTypes.kSkinToneResourceID
    }
}
