/*
 * Swaps the two hybrid-system menu items, TankChargeMode and Quiet, for their Evo2 versions when
 * isEvo2 is true. Every other item, and every item when isEvo2 is false, comes back unchanged.
 */
namespace BrineNex.Mobile.Entities.Infrastructure
{
    #region Usings

    #endregion

    public static class MenuItemHelper
    {
        public static eMenuItem ToEvo2(this eMenuItem self, bool isEvo2)
        {
            if (!isEvo2)
            {
                return self;
            }

            switch (self)
            {
                case eMenuItem.HybridSystemTankChargeMode:
                    return eMenuItem.HybridSystemTankChargeModeEvo2;
                case eMenuItem.HybridSystemQuiet:
                    return eMenuItem.HybridSystemQuietEvo2;
            }

            return self;
        }
    }
}
