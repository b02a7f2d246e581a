using System.Collections.Generic;

namespace Sims3Launcher
{
    /// <summary>
    /// The installed products as flags, taken from InstallationInfo. The flag values are those of
    /// InstallationInfo.ProductType; the one expansion the launcher knows is EP01.
    /// </summary>
    internal static class GameConfig
    {
        public enum ProductFlag : uint
        {
            kProductFlag_None = 0,
            kProductFlag_BaseGame = (uint)InstallationInfo.ProductType.kBaseGame,
            kProductFlag_EP01 = (uint)InstallationInfo.ProductType.kEP_SP,
        }

        /// <summary>
        /// The product this launcher runs for: the first installed one, which is the current
        /// expansion or pack when present and the base game otherwise.
        /// </summary>
        public static ProductFlag GetCurrentProduct()
        {
            List<InstallationInfo.ProductInfo> products = InstallationInfo.InstalledProducts;
            if (0 == products.Count)
            {
                return ProductFlag.kProductFlag_None;
            }
            return ToProductFlag(products[0].ProductType);
        }

        public static uint GetInstalledProducts()
        {
            uint flags = 0;
            foreach (InstallationInfo.ProductInfo info in InstallationInfo.InstalledProducts)
            {
                flags |= (uint)ToProductFlag(info.ProductType);
            }
            return flags;
        }

        private static ProductFlag ToProductFlag(InstallationInfo.ProductType type)
        {
            switch (type)
            {
                case InstallationInfo.ProductType.kBaseGame:
                    return ProductFlag.kProductFlag_BaseGame;

                case InstallationInfo.ProductType.kEP_SP:
                    return ProductFlag.kProductFlag_EP01;

                default:
                    return ProductFlag.kProductFlag_None;
            }
        }
    }
}
