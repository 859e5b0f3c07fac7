/*
 * Extension methods that derive time-program ids for a zone from its number and cooling state.
 * Each id is computed by offset: heating programs start at 1 and cooling programs at 9, and both
 * are shifted by ZoneNumber - 1.
 */
using System.Collections.Generic;
using BrineNex.Mobile.Entities.Infrastructure;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Entities
{
   public static class BsbZoneDataHelper
   {
      public static bool     IsCoolingSupported(this BsbZoneData self)
      {
         Check.That<PreCondition>()
            .WithId("161114170430").IsNotNull(self);
         return self.CoolComfortTemp.IsDefined();
      }

      public static eProgId  ActiveTimeProg(this BsbZoneData self)
      {
         Check.That<PreCondition>()
            .WithId("161114170323").IsNotNull(self);
         // Example: zone 2 with cooling active gives (eProgId)(9 + 1) = 10; with cooling off it
         // gives 1 + 1 = 2.
         return (eProgId) ((self.IsCoolingActive ? 9 : 1) + (self.ZoneNumber - 1));
      }

      /// <summary>
      /// The active program comes first. A cooling-active zone 3 yields [11, 3]. A heating zone 1
      /// that supports cooling yields [1, 9], and without cooling support only [1].
      /// </summary>
      public static IList<eProgId> AllowedTimeProgList(this BsbZoneData self)
      {
         Check.That<PreCondition>()
            .WithId("161114170328").IsNotNull(self);
         List<eProgId> ret = new List<eProgId>(2);
         var zoneZeroBased = self.ZoneNumber - 1;
         if (self.IsCoolingActive)
         {
            ret.Add((eProgId)(9 + zoneZeroBased));
            ret.Add((eProgId)(1 + zoneZeroBased));
         }
         else
         {
            ret.Add((eProgId)(1 + zoneZeroBased));
            if (IsCoolingSupported(self))
            {
               ret.Add((eProgId)(9 + zoneZeroBased));
            }
         }

         return ret;
      }
   }
}
