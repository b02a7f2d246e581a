/*
 * Turns download sizes, content types and content subtypes into localized display text taken from
 * the Strings table. The three static methods share nothing but the size constants, so they can be
 * called in any order. GenerateSizeString picks a gigabyte, megabyte or kilobyte unit from byte
 * thresholds. GetContentSubTypeString turns a raw subtype number into a body-type label for CAS
 * parts or a build/buy label for objects, and returns an empty string for other types.
 * GetContentTypeString maps the content type itself, with an empty string as the fallback.
 */
using System;

namespace Sims3Launcher.Localization
{
    // Helper functions that turn sizes and content types into localized display strings.
    internal sealed class LocaleUtils
    {
        // Some constants
        private const long kOneKilobyte = 1024;
        /// <summary>
        /// Binary multiples are used, so one megabyte is 1,048,576 bytes. Because kOneKilobyte is a
        /// long, these products are computed as long.
        /// </summary>
        private const long kOneMegabyte = kOneKilobyte * 1024;
        /// <summary>
        /// 1,073,741,824 bytes; this constant is also the first threshold checked when choosing the
        /// display unit.
        /// </summary>
        private const long kOneGigabyte = kOneMegabyte * 1024;

        // This function converts a file transfer size into a display string, empty while the transfer is pending
        public static string GenerateSizeString(long size, TransferState state)
        {
            // Only these three states return an empty string, before the size is even looked at.
            // Every other state, including unlisted ones, goes on to be formatted from the byte
            // count.
            switch (state)
            {
                case TransferState.kDownloading:
                case TransferState.kQueuedForDownload:
                case TransferState.kReadyToDownload:
                    {
                        return string.Empty;
                    }
            }

            // display sizes in gb or mb instead of just kb
            if (size >= kOneGigabyte)
            {
                // Float division keeps the fraction. For example, 1,610,612,736 bytes /
                // 1,073,741,824 = 1.5. The "F" format then writes it with the current culture's
                // default number of decimals, commonly two, giving "1.50" and the gigabyte unit.
                float size_in_gigabytes = (float)size / kOneGigabyte;
                {
                    return (size_in_gigabytes.ToString("F") + " " + Strings.kFileSizeUnit_Gigabyte);
                }
            }
            else if (size >= kOneMegabyte)
            {
                // This branch is reached only when the size is below a gigabyte. For example,
                // 5,242,880 bytes / 1,048,576 gives 5.0, shown as "5.00" with the megabyte unit;
                // 1,073,741,823 bytes still falls here, as about 1024.00.
                float size_in_megabytes = (float)size / kOneMegabyte;
                {
                    return (size_in_megabytes.ToString("F") + " " + Strings.kFileSizeUnit_Megabyte);
                }
            }

            // Integer division truncates rather than rounds, so 1,535 bytes shows as 1 KB and
            // 1,048,575 bytes shows as 1023 KB.
            long size_in_kilobytes = (size / kOneKilobyte);

            // The bottom cap. The download server will not return a file size if it is smaller than 1KB.
            if (size_in_kilobytes < 1) 
            {
                // Any size below 1,024 bytes ends up here and is shown as 1 KB. That includes zero
                // and negative sizes, since for example -5 / 1024 truncates to 0.
                size_in_kilobytes = 1;
            }
                
            return (size_in_kilobytes.ToString() + " " + Strings.kFileSizeUnit_Kilobyte);         
        }

        // This function returns the content subtype for the given ID
        public static string GetContentSubTypeString(ContentType ct, UInt32 subType)
        {
            // This empty string is the result for every content type other than CAS parts and
            // objects.
            string sectionName = string.Empty;

            // For CAS Parts, make a type for every single piece so it is easier to type specific bits of text.
            if (ContentType.kCASPart == ct)
            {
                // The raw number is cast to BodyTypes without a range check. A value with no
                // matching case lands in the default branch below.
                Sims3.SimIFace.CAS.BodyTypes bodyType = (Sims3.SimIFace.CAS.BodyTypes)(subType);
                switch (bodyType)
                {
                    case Sims3.SimIFace.CAS.BodyTypes.Beard:
                        {
                            sectionName = Strings.kBodyType_Beard;
                            break;
                        }
                    case Sims3.SimIFace.CAS.BodyTypes.Blush:
                        {
                            sectionName = Strings.kBodyType_Blush;
                            break;
                        }
                    case Sims3.SimIFace.CAS.BodyTypes.Bracelet:
                        {
                            sectionName = Strings.kBodyType_Bracelet; 
                            break;
                        }
                    case Sims3.SimIFace.CAS.BodyTypes.CostumeMakeup:
                        {
                            sectionName = Strings.kBodyType_CostumeMakeup;
                            break;
                        }
                    case Sims3.SimIFace.CAS.BodyTypes.Earrings:
                        {
                            sectionName = Strings.kBodyType_Earrings; 
                            break;
                        }
                    case Sims3.SimIFace.CAS.BodyTypes.Eyebrows:
                        {
                            sectionName = Strings.kBodyType_Eyebrows;
                            break;
                        }
                    case Sims3.SimIFace.CAS.BodyTypes.EyeColor:
                        {
                            sectionName = Strings.kBodyType_Eyecolor;
                            break;
                        }
                    case Sims3.SimIFace.CAS.BodyTypes.EyeLiner:
                        {
                            sectionName = Strings.kBodyType_Eyeliner;
                            break;
                        }
                    case Sims3.SimIFace.CAS.BodyTypes.EyeShadow:
                        {
                            sectionName = Strings.kBodyType_EyeShadow;
                            break;
                        }
                    case Sims3.SimIFace.CAS.BodyTypes.FullBody:
                        {
                            sectionName = Strings.kBodyType_FullOutfit;
                            break;
                        }
                    case Sims3.SimIFace.CAS.BodyTypes.Glasses:
                        {
                            sectionName = Strings.kBodyType_Glasses;
                            break;
                        }
                    case Sims3.SimIFace.CAS.BodyTypes.Gloves:
                        {
                            sectionName = Strings.kBodyType_Gloves;
                            break;
                        }
                    case Sims3.SimIFace.CAS.BodyTypes.Hair:
                        {
                            sectionName = Strings.kBodyType_Hair;
                            break;
                        }
                    case Sims3.SimIFace.CAS.BodyTypes.FirstFace:
                        {
                            sectionName = Strings.kBodyType_Lipstick;
                            break;
                        }
                    case Sims3.SimIFace.CAS.BodyTypes.LowerBody:
                        {
                            sectionName = Strings.kBodyType_Bottom;
                            break;
                        }
                    case Sims3.SimIFace.CAS.BodyTypes.Mascara:
                        {
                            sectionName = Strings.kBodyType_Mascara;
                            break;
                        }
                     // These are all treated as freckles because they are the same mesh
                    case Sims3.SimIFace.CAS.BodyTypes.Moles:
                    case Sims3.SimIFace.CAS.BodyTypes.Freckles:
                    case Sims3.SimIFace.CAS.BodyTypes.AgeWeathering:
                        {
                            sectionName = Strings.kBodyType_Freckles;
                            break;
                        }
                    case Sims3.SimIFace.CAS.BodyTypes.Necklace:
                        {
                            sectionName = Strings.kBodyType_Necklace;
                            break;
                        }
                    case Sims3.SimIFace.CAS.BodyTypes.NoseRing:
                        {
                            sectionName = Strings.kBodyType_NoseRing;
                            break;
                        }
                    case Sims3.SimIFace.CAS.BodyTypes.Ring:
                        {
                            sectionName = Strings.kBodyType_Ring;
                            break;
                        }
                    case Sims3.SimIFace.CAS.BodyTypes.Scalp:
                        {
                            sectionName = Strings.kBodyType_Scalp;
                            break;
                        }
                    case Sims3.SimIFace.CAS.BodyTypes.Shoes:
                        {
                            sectionName = Strings.kBodyType_Shoes;
                            break;
                        }
                    case Sims3.SimIFace.CAS.BodyTypes.Socks:
                        {
                            sectionName = Strings.kBodyType_Socks;
                            break;
                        }

                    case Sims3.SimIFace.CAS.BodyTypes.UpperBody:
                        {
                            sectionName = Strings.kBodyType_Top;
                            break;
                        }
                    case Sims3.SimIFace.CAS.BodyTypes.WeddingRing:
                        {
                            sectionName = Strings.kBodyType_WeddingRing;
                            break;
                        }
                    // None and every body type not listed above get the generic CAS part label
                    // rather than an empty string.
                    case Sims3.SimIFace.CAS.BodyTypes.None:
                    default:
                    {
                        sectionName = Strings.kContentType_CASPart;
                        break;
                    }
                }
            }
            // Do the same for objects
            else if (ContentType.kObject == ct)
            {
                // The catch gives the generic object label if anything in the cast or the flag
                // tests throws.
                try
                {
                Sims3.eObjectSubType objectType = (Sims3.eObjectSubType)(subType);
                // The subtype is treated as bit flags. Build is tested first, so a value with both
                // the build and buy bits set is labelled build mode.
                if ((objectType & Sims3.eObjectSubType.kObjectType_BuildType) == Sims3.eObjectSubType.kObjectType_BuildType)
                {
                    sectionName = Strings.kObjectType_BuildMode;
                }
                else if ((objectType & Sims3.eObjectSubType.kObjectType_BuyType) == Sims3.eObjectSubType.kObjectType_BuyType)
                {
                    sectionName = Strings.kObjectType_BuyMode;
                }
                else
                {
                    // This is the result when neither the build nor the buy flag is fully present
                    // in the subtype.
                    sectionName = Strings.kContentType_Object;
                }
                }
                catch(Exception)
                {
                    sectionName = Strings.kContentType_Object;
                }
            }

            return sectionName;
           
        }

        // This function converts a content type to a language string
        public static string GetContentTypeString(ContentType ct)
        {
            // Every listed case assigns s, and the default assigns an empty string, so this method
            // never returns null.
            string s = null;
            switch (ct)
            {
                case ContentType.kPattern:
                    {
                        s = Strings.kContentType_Pattern;
                        break;
                    }
                case ContentType.kCASPart:
                    {
                        s = Strings.kContentType_CASPart;
                        break;
                    }
                case ContentType.kHousehold:
                    {
                        s = Strings.kContentType_Household;
                        break;
                    }
                case ContentType.kLot:
                    {
                        s = Strings.kContentType_Lot;
                        break;
                    }
                case ContentType.kObject:
                    {
                        s = Strings.kContentType_Object;
                        break;
                    }
                case ContentType.kHairColorInfo:
                    {
                        s = Strings.kContentType_HairColorInfo;
                        break;
                    }
                case ContentType.kObjectColorInfo:
                    {
                        s = Strings.kContentType_ObjectColorInfo;
                        break;
                    }
                case ContentType.kCASColorInfo:
                    {
                        s = Strings.kContentType_CASColorInfo;
                        break;
                    }
                case ContentType.kSim:
                    {
                        s = Strings.kContentType_Sim;
                        break;
                    }
                case ContentType.kPreset:
                    {
                        s = Strings.kContentType_Preset;
                        break;
                    }
                case ContentType.kVideo:
                    {
                        s = Strings.kContentType_Video;
                        break;
                    }
                case ContentType.kScreenShotImage:
                    {
                        s = Strings.kContentType_Screenshot;
                        break;
                    }
                case ContentType.kWorld:
                    {
                        s = Strings.kContentType_World;
                        break;
                    }
                case ContentType.kSkin:
                    {
                        s = Strings.kContentType_Skin;
                        break;
                    }
                default:
                    {
                        // An unlisted content type yields an empty label rather than an exception,
                        // so callers must cope with blank text.
                        s = "";
                        break;
                    }
            }

            // The string comes straight from the Strings table, so its wording depends on the
            // loaded locale.
            return s;
        }                         
    }
}
