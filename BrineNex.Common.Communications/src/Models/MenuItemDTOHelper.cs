namespace BrineNex.Common.Communications.Models
{
    public static class MenuItemDTOHelper
    {
        /// <summary>
        /// As the entities' MenuItemHelper.ToEvo2: only quiet mode has a separate Evo2 item; every
        /// other item is returned unchanged.
        /// </summary>
        public static eMenuItemDTO ToEvo2(this eMenuItemDTO self, bool isEvo2)
        {
            if (!isEvo2)
            {
                return self;
            }

            switch (self)
            {
                case eMenuItemDTO.QuietMode:
                    return eMenuItemDTO.QuietModeEvo2;
            }

            return self;
        }
    }
}
