/*
 * Defines fixed-width value sets for body parts, age and gender, geometry, makeup, outfits and
 * personal traits. Some are bit sets whose mask members pull out one field, some are numbered
 * lists closed by a Count or Last bound, and a few hold ulong keys, some too large for long. Of
 * these enums only CASAgeGenderFlags carries [Flags], so combinations of the other bit-valued
 * enums print as plain numbers.
 */
using System;
using System.Runtime.InteropServices;

namespace Sims3.SimIFace.CAS
{
    [ComVisible(false)]
    public enum BodyTypes : uint
    {
        None,
        Hair = 1,
        Scalp = 2,
        Face = 3,
        FullBody = 4,
        UpperBody = 5,
        LowerBody = 6,
        Shoes = 7,
        Accessories = 8,
        FirstAccessories = 8,
        Necklace = 9,
        NoseRing = 10,
        Earrings = 11,
        Glasses = 12,
        Bracelet = 13,
        Ring = 14,
        WeddingRing = 15,
        Beard = 16,
        FirstFace = 17,
        Lipstick = 17,
        EyeShadow = 18,
        EyeLiner = 19,
        Blush = 20,
        CostumeMakeup = 21,
        Eyebrows = 22,
        EyeColor = 23,
        Gloves = 24,
        Socks = 25,
        Mascara = 26,
        Moles = 27,
        Freckles = 28,
        AgeWeathering = 29,
        LeftEarring = 30,
        RightEarring = 31,
        Armband = 32,
        Last = 33
    }
    [ComVisible(false)]
    public enum BodyshapeType
    {
        Thin = 1,
        Average = 2,
        Fat = 4,
        All = 7
    }
    [Flags, ComVisible(false)]
    public enum CASAgeGenderFlags : uint
    {
        None = 0x0u,
        Baby = 0x1u,
        Child = 0x4u,
        Adult = 0x20u,
        AgeMask = 0x25u,
        Male = 0x1000u,
        Female = 0x2000u,
        GenderMask = 0x3000u,
        Human = 0x10000u,
        SpeciesMask = 0x10000u,
        LeftHanded = 0x100000u,
        RightHanded = 0x200000u,
        HandednessMask = 0x300000u
    }
    [ComVisible(false)]
    public enum CASBaldHeads : ulong
    {
        MaleBaldHead = 17456501441412554765uL,
        FemaleBaldHead = 7014052498265319822uL
    }
    [ComVisible(false)]
    public enum CASBodies : ulong
    {
        MaleBody = 2967906627673117095uL,
        FemaleBody = 5088468912462384656uL
    }
    [ComVisible(false)]
    public enum CASCameraLerp : uint
    {
        NoLerp = 0x0u,
        AutoLerp = 0x1u,
        MomentumLerp = 0x2u
    }
    [ComVisible(false)]
    public enum CASFabricRegion : ushort
    {
        Region0 = 0x0,
        Region1 = 0x1,
        Region2 = 0x2,
        Region3 = 0x3,
        None = 0xffff
    }
    [ComVisible(false)]
    public enum CASGeomFlags : uint
    {
        None = 0x0u,
        Mergable = 0x1u,
        IncludeMorphs = 0x2u,
        IncludeTweaks = 0x4u,
        IncludeTangents = 0x8u,
        FourBoneSkinning = 0x10u,
        TwoBoneSkinning = 0x20u,
        TwoQuatSkinning = 0x40u,
        OneQuatSkinning = 0x80u,
        SpecLevel0 = 0x100u,
        SpecLevel1 = 0x200u,
        SpecLevel2 = 0x400u,
        SpecLevel3 = 0x800u,
        SpecLevel4 = 0x1000u,
        SpecLevel5 = 0x2000u,
        Sorted = 0x4000u,
        ShadowCaster = 0x8000u,
        Mask = 0xffffu
    }
    [ComVisible(false)]
    public enum CASHighlightModes : ulong
    {
        None,
        Parts,
        Blends,
        Makeup,
        Patterns
    }
    [ComVisible(false)]
    public enum CASMapFlags : uint
    {
        Detail = 0x1u,
        Normal = 0x2u,
        Diffuse = 0x4u,
        Specular = 0x8u,
        Mask = 0xfu
    }
    [ComVisible(false)]
    public enum CASPartFlags : uint
    {
        None = 0x0u,
        Hair = 0x1u,
        Scalp = 0x2u,
        Face = 0x4u,
        Body = 0x8u,
        Accessories = 0x10u,
        accessory = 0x10u,
        Mask = 0x1fu,
        Atlas = 0x1fu
    }
    [ComVisible(false)]
    public enum CASSkinTones : ulong
    {
        HumanSkinTone = 16764603368953075979uL,
        MannequinSkinTone = 5388694181538607522uL,
        AlienSkinTone = 2751605866008866797uL
    }
    [ComVisible(false)]
    public enum CASSortLayer : uint
    {
        None,
        Skin = 0x1u,
        Tatoo = 0x2u,
        Makeup = 0x3u,
        Underwear = 0x4u,
        TuckedIn = 0x5u,
        StandardPants = 0x6u,
        Untucked = 0x7u,
        Accessory = 0x8u,
        Freckles = 20u,
        Moles = 30u,
        Weathering = 40u,
        Foundation = 50u,
        EyeShadow = 60u,
        EyeLiner = 70u,
        Mascara = 80u,
        Blush = 90u,
        Lipstick = 100u,
        Eyebrows = 110u,
        FacialHair = 120u,
        CostumeMakeup = 130u
    }
    [ComVisible(false)]
    public enum CASUniformComponents : ulong
    {
        FirstNonPartComponent = 48uL,
        FacialBlends = 281474976710656uL,
        BodyShape = 562949953421312uL,
        SkinTone = 1125899906842624uL,
        HairColors = 2251799813685248uL
    }
    [ComVisible(false)]
    public enum CASVertexIDOffsets
    {
        Face = 0,
        Beard = 3000,
        Top = 5000,
        Scalp = 15000,
        Hair = 20000,
        Shoes = 30000,
        Eyebrows = 31400,
        NeckWear = 31850,
        ArmWear = 32300,
        MAX = 32767
    }
    [ComVisible(false)]
    public enum FaceBlendPickRegions : ulong
    {
        Head = 50uL,
        Mouth = 60uL,
        Nose = 70uL,
        Eyes = 80uL,
        Eyeballs = 90uL,
        None = 0uL
    }
    [ComVisible(false)]
    public enum FacialBlendCategories : uint
    {
        None = 0x0u,
        Basic = 0x1u,
        Global = 0x2u,
        Bridge = 0x4u,
        Brow = 0x8u,
        Cheek = 0x10u,
        Chin = 0x20u,
        Ear = 0x40u,
        Eyelid = 0x80u,
        Eyeshape = 0x100u,
        Front = 0x200u,
        Jaw = 0x400u,
        Lower = 0x800u,
        Nostril = 0x1000u,
        Side = 0x2000u,
        Tip = 0x4000u,
        Upper = 0x8000u
    }
    [ComVisible(false)]
    public enum FacialBlendRegions : uint
    {
        None = 0x0u,
        Cheek = 0x1u,
        Head = 0x2u,
        Jaw = 0x4u,
        Mouth = 0x8u,
        Nose = 0x10u,
        Ears = 0x20u,
        Eyelashes = 0x40u,
        Eyes = 0x80u
    }
    [ComVisible(false)]
    public enum FavoriteFoodType : uint
    {
        None,
        BellagianWaffles = 0x1u,
        FrenchToast = 0x2u,
        Pancakes = 0x3u,
        FruitParfait = 0x4u,
        AutumnSalad = 0x5u,
        Cheesesteak = 0x6u,
        DimSum = 0x7u,
        FishAndChips = 0x8u,
        GrilledCheese = 0x9u,
        GrilledSalmon = 0xau,
        Hamburger = 0xbu,
        HotDog = 0xcu,
        LobsterThermador = 0xdu,
        MacAndCheese = 0xeu,
        PeanutButterAndJelly = 0xfu,
        GoopyCarbonara = 0x10u,
        Ratatouille = 0x11u,
        Spaghetti = 0x12u,
        TriTipSteak = 0x13u,
        StewSurprise = 0x14u,
        RollSushi = 0x15u,
        Cobbler = 0x16u,
        Cookies = 0x17u,
        KeyLimePie = 0x18u,
        Crepe = 0x19u,
        EggRolls = 0x1au,
        Falafel = 0x1bu,
        FrogsLegs = 0x1cu,
        Shawarma = 0x1du,
        StirFry = 0x1eu,
        Count = 0x1fu
    }
    [ComVisible(false)]
    public enum FavoriteMusicType : uint
    {
        None,
        Electronica = 0x1u,
        Pop = 0x2u,
        Latin = 0x3u,
        Indie = 0x4u,
        Classical = 0x5u,
        Kids = 0x6u,
        Egypt = 0x7u,
        Custom = 0x8u,
        Count = 0x9u
    }
    [ComVisible(false)]
    public enum MakeupPickRegions : ulong
    {
        Blush = 50uL,
        Eyeliner = 60uL,
        Eyeshadow = 70uL,
        Lipstick = 80uL,
        None = 0uL
    }
    [ComVisible(false)]
    public enum OutfitCategories : uint
    {
        None = 0x0u,
        Naked = 0x1u,
        NPC = 0x2u,
        Formalwear = 0x4u,
        Sleepwear = 0x8u,
        Singed = 0x40u,
        Profession = 0x200u,
        Wounded = 0x400u,
        Gear = 0x800u,
        Disguise = 0x1000u,
        /// <summary>
        /// CategoryMask keeps the low 13 bits. OutfitCategoriesExtended uses bits from 0x100000
        /// upward, so the two can share one uint.
        /// </summary>
        CategoryMask = 0x1fffu,
        All = 0xffffffffu
    }
    [ComVisible(false)]
    public enum OutfitCategoriesExtended : uint
    {
        ValidForMaternity = 0x100000u,
        ValidForRandom = 0x200000u,
        IsHat = 0x400000u,
        IsRevealing = 0x800000u,
        IsHiddenInCAS = 0x1000000u
    }
    [ComVisible(false)]
    public enum OutfitSources : uint
    {
        None = 0x0u,
        Uniforms = 0x1u,
        WorldSims = 0x2u,
        HouseholdBinSims = 0x4u,
        SimBinSims = 0x8u,
        Mask = 0xfu
    }
    [ComVisible(false)]
    public enum SimFixes : uint
    {
        None = 0x0u,
        FlatColor = 0x1u,
        ChannelCount = 0x2u,
        FacialBlends = 0x4u,
        HairColor = 0x8u,
        GeneticHairPart = 0x10u,
        NakedHair = 0x20u,
        Mask = 0x3fu
    }
    [ComVisible(false)]
    public enum SkintoneIndexType
    {
        Light = 1,
        Medium = 2,
        Dark = 4,
        All = 7
    }
    [ComVisible(false)]
    public enum VoiceVariationType : uint
    {
        A,
        B,
        C,
        D
    }
    [ComVisible(false)]
    public enum Zodiac : uint
    {
        Aries,
        Taurus,
        Gemini,
        Cancer,
        Leo,
        Virgo,
        Libra,
        Scorpio,
        Sagittarius,
        Capricorn,
        Aquarius,
        Pisces
    }
}
