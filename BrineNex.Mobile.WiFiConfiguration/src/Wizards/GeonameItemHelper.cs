/*
 * Converts a GeonameItem into the GeonameDTO placed in registration requests. A null item becomes
 * a DTO carrying GeonameItem's undefined id and name, so callers need no null checks.
 */
using BrineNex.Common.Communications.Models;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards
{
    public static class GeonameItemHelper
    {
        public static GeonameDTO ToDTO( this GeonameItem self )
        {
            if (self == null)
            {
                // HasChildren is left at its default in this placeholder.
                return new GeonameDTO()
                {
                    Id = GeonameItem.UndefinedId,
                    Name = GeonameItem.UndefinedName
                };
            }

            return new GeonameDTO()
            {
                Id = self.Id,
                HasChildren = self.HasChildren,
                Name = self.Name
            };
        }
    }
}
