/*
 * Declares the uint ids that tag each resource type, and a [Flags] set that classifies objects by
 * subtype and by build or buy type. ContentType takes several of its member values from these ids,
 * so changing an id here changes those members too.
 */
using System;
using System.Runtime.InteropServices;

namespace Sims3
{
	[ComVisible(false)]
	public enum ResourceTypes : uint
	{
		kAnimatedTextureResourceID = 1671642791u,
		kAssemblyManifestID = 140796009u,
		kAudioConfigPackageResourceID = 3103177588u,
		kBlendGeometryResourceID = 108833297u,
		kBlendUnitResourceID = 3039776853u,
		kBodyBlendResourceID = 103580164u,
		kBoneDeltaPoseResourceID = 55959718u,
		kBoxesResourceID = 2016903052u,
		kBuildingTechTreeXMLResourceID = 3090110205u,
		kCameraZonesResourceID = 3103689477u,
		kCASCacheResourceID = 114733330u,
		kCASColorInfoResourceID = 103965168u,
		kCASMaterialResourceID = 15415682u,
		kCASPartDataResourceID = 55242443u,
		kCASPartResourceID = 46981753u,
		kCatalogObjectResourceID = 329217425u,
		kChecksumResourceID = 2192848260u,
		kClipResourceID = 1797309683u,
		kCollisionResourceID = 1792046091u,
		kColorInfoResourceID = 103817841u,
		kComplatePresetResourceID = 72016144u,
		kCompositorCacheEntryID = 64504770u,
		kCompositorCacheMRUID = 81276304u,
		kCompoundBlendResourceID = 85848797u,
		kCTProductExportResourceID = 100201945u,
		kCTProductObjectResourceId = 832458525u,
		kDataClassResourceID = 47638553u,
		kDreamsAndPromisesTreeResourceID = 100969434u,
		kEffectsObjectResourceID = 765562755u,
		kFacialBlendResourceID = 56144010u,
		kFootprintResourceID = 3548561239u,
		kGeometryResourceID = 22681673u,
		kHairColorInfoResourceID = 103965146u,
		kHairToneResourceID = 55925672u,
		kHouseholdExportResourceID = 188367198u,
		kIniResourceID = 529034925u,
		kInteractionTuningResourceID = 62078431u,
		kInventoryExportResourceID = 203281819u,
		kInventoryResourceID = 3034411371u,
		kKeyNameMapResourceID = 23462796u,
		kLevelResourceBinID = 1486262296u,
		kLightingDataResourceID = 62178845u,
		kLightSetResourceBinID = 1342185768u,
		kLocatorsResourceID = 1114017789u,
		kLotExportResourceID = 1131408972u,
		kLotReportResourceID = 419002152u,
		kLotSlotsListResourceId = 2632996541u,
		kMakeupColorInfoResourceID = 979742505u,
		kMaterialDefResourceID = 30467933u,
		kMaterialSetResourceID = 27185975u,
		kModelResourceID = 23466547u,
		kModularObjectResourceId = 3482995406u,
		kNameGuidMapResourceID = 4087579504u,
		kNavMeshResourceID = 3356121703u,
		kObjectColorInfoResourceID = 103965203u,
		kObjectResourceID = 47985727u,
		kObjectSlotResourceID = 3540272417u,
		kPackageManifestResourceID = 1944665835u,
		kPatternResourceID = 3571055589u,
		kPlacementServiceStateResourceID = 3099096946u,
		kPrototypeResourceID = 47637849u,
		kProductIDResourceID = 359101189u,
		kQuestTreeResourceID = 3173099217u,
		kRecordType_WorldFileNotPackaged = 74956138u,
		kRecordType_DownloadedResourceList = 117730105u,
		kRegKeysResourceID = 3056047241u,
		kResourceLookupTableResourceID = 204973493u,
		kResponsibilityTreeResourceID = 3029615519u,
		kRigResourceID = 2393838558u,
		kRoutingServiceCacheResourceID = 2591852008u,
		kRoutingServiceCacheRegistryResourceID = 1081194789u,
		kRoutingServiceStateResourceID = 4245955797u,
		kSignatureResourceID = 2495992138u,
		kSignedAssemblyID = 121612807u,
		kSimBinOutfitResourceID = 83169331u,
		kSimExportResourceID = 83396964u,
		kSimOutfitResourceID = 39769844u,
		kSims3BundleResourceID = 137167721u,
		kSkinControllerResourceID = 11431015u,
		kSkinTonePresetResourceID = 1919433749u,
		kSkinToneResourceID = 55867754u,
		kSpeedTreeDataResourceID = 35487372u,
		kSpeedTreeResourceID = 11883242u,
		kStateMachineResourceID = 47570707u,
		kStringTableID = 570775514u,
		kTeleportalMapResourceID = 660144891u,
		kTerrainResourceID = 825386984u,
		kTextResourceID = 3694651748u,
		kTextureCompositorResourceID = 54137909u,
		kTextureFabricResourceID = 54635721u,
		kTextureResourceID = 11720834u,
		kThumbnailValidationResourceID = 851980437u,
		kThumbnailExpirationResourceID = 380729964u,
		kTrackMaskResourceID = 53633251u,
		kTriggerMapResourceID = 2465693650u,
		kTrueTypeFontResourceID = 103718624u,
		kTuningOverrideResourceID = 439484877u,
		/// <summary>
		/// The three UI image ids and kUITextureUVMap are 796721154, 796721156, 796721158 and
		/// 796721160, each two apart, so a single-digit slip picks another format.
		/// </summary>
		kUIImageJPEGResourceID = 796721154u,
		kUIImagePNGResourceID = 796721156u,
		kUIImageTGAResourceID = 796721158u,
		kUILayoutResourceID = 39622070u,
		kUITextureUVMap = 796721160u,
		kUnlocksResourceID = 3050240100u,
		kUserPresetListResourceID = 93434287u,
		kVideoResourceID = 2982943478u,
		kVisualProxyResourceID = 1936229617u,
		/// <summary>
		/// kWorldMetadataResourceID (694837848) and kWorldMetaDataResourceID (114182148) are
		/// different ids whose names differ only in the case of one letter. The Details, NumLots,
		/// Image and ImagePath ids sit close together, between 107542056 and 107542073.
		/// </summary>
		kWorldMetadataDetailsResourceID = 107542056u,
		kWorldMetadataHashResourceID = 899890729u,
		kWorldMetadataImagePathResourceID = 107542073u,
		kWorldMetadataImageResourceID = 107542069u,
		kWorldMetadataNameResourceID = 3653044489u,
		kWorldMetadataNameHashResourceID = 36402540u,
		kWorldMetadataNumLotsResourceID = 107542064u,
		kWorldMetadataResourceID = 694837848u,
		kWorldExportResourceID = 112992146u,
		kWorldMetaDataResourceID = 114182148u,
		kWorldPackageIdResourceID = 4127849824u,
		kWorldReportResourceID = 3094630672u,
		kWorldTerrainsResourceID = 826607557u,
		kWorldTexturesResourceID = 142361223u,
		kXMLResourceID = 53690476u,


		/// <summary>
		/// kResourceType_Layer follows a different naming pattern from the other members but is an
		/// ordinary id in the same uint space.
		/// </summary>
		kResourceType_Layer= 64515748u
	}

    [ComVisible(false), Flags]
    public enum eObjectSubType : uint
    {
        kObjectSubType_DomesticApparatus = 0x00000001,
        kObjectSubType_Surface = 0x00000002,
        kObjectSubType_Comfort = 0x00000004,
        kObjectSubType_Lighting = 0x00000008,
        kObjectSubType_Decor = 0x00000010,
        kObjectSubType_Structural = 0x00000020,
        kObjectSubType_Storage = 0x00000040,
        kObjectSubType_Rock = 0x00008000,
        kObjectSubType_Door = 0x00010000,
        kObjectSubType_Window = 0x00020000,
        kObjectSubType_Gate = 0x00040000,
        kObjectSubType_Column = 0x00080000,
        kObjectSubType_Arch = 0x00100000,
        kObjectSubType_Flower = 0x00200000,
        kObjectSubType_Shrub = 0x00400000,
        kObjectSubType_Tree = 0x00800000,
        kObjectSubType_Rug = 0x01000000,
        kObjectSubType_Chimney = 0x02000000,
        kObjectSubType_Fireplace = 0x04000000,
        kObjectSubType_RabbitHole = 0x08000000,

        /// <summary>
        /// kObjectType_BuildType and kObjectType_BuyType are distinct bits, so nothing in the enum
        /// keeps a value from holding both.
        /// </summary>
        kObjectType_BuildType = 0x10000000,
        kObjectType_BuyType = 0x20000000,
    }
}
