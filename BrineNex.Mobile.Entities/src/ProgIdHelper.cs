/*
 * Classifies time-program ids into heating, cooling and DHW kinds and maps zone programs between
 * heating and cooling. It also extracts zone numbers. ToKind drives the analytics suffix. The two
 * Extra ids count as buffer programs, with Extra1 treated as heating and Extra2 as cooling. The
 * range checks rely on the zone members being ordered from zone 1 to zone 6 in the enum.
 */
namespace BrineNex.Mobile.Entities
{
    using System;

    using UtilsLite;

    public static class ProgIdHelper
    {
        /// <summary>
        /// Ch, Cool and Dhw map to "heating", "cooling" and "dhw"; any other kind gives an empty
        /// string.
        /// </summary>
        public static string AnalitycsEventSuffix(this eProgId progId)
        {
            switch(progId.ToKind())
            {
                case eTimeProgKind.Ch:
                    return "heating";
                case eTimeProgKind.Cool:
                    return "cooling";
                case eTimeProgKind.Dhw:
                    return "dhw";
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// DHW is tested first, then cooling; every other id, including Extra1, falls back to Ch.
        /// </summary>
        public static eTimeProgKind ToKind(this eProgId progId)
        {
            if (progId.IsDhwProg())
            {
                return eTimeProgKind.Dhw;
            }
            if (progId.IsCoolingProg())
            {
                return eTimeProgKind.Cool;
            }
            return eTimeProgKind.Ch;
        }

        public static bool IsDhwProg(this eProgId progId)
        {
            return progId == eProgId.Dhw;
        }

        /// <summary>
        /// Both Extra ids are buffers, yet IsHeatingProg also counts Extra1 and IsCoolingProg
        /// counts Extra2.
        /// </summary>
        public static bool IsBufferProg(this eProgId progId)
        {
            return progId == eProgId.Extra1 || progId == eProgId.Extra2;
        }

        public static bool IsCoolingProg(this eProgId progId)
        {
            // Compares by underlying value, so any member declared between CoolZn1 and CoolZn6
            // would also count as cooling.
            return (eProgId.CoolZn1 <= progId && progId <= eProgId.CoolZn6) || progId == eProgId.Extra2;
        }

        public static bool IsHeatingProg(this eProgId progId)
        {
            return (eProgId.ChZn1 <= progId && progId <= eProgId.ChZn6) || progId == eProgId.Extra1;
        }

        /// <summary>
        /// Ids that are not heating come back unchanged (Dhw gives Dhw, CoolZn2 gives CoolZn2);
        /// ChZn4 gives CoolZn4, and Extra1 gives Extra2.
        /// </summary>
        public static eProgId ToCoolingProg(this eProgId progId)
        {
            if(!progId.IsHeatingProg())
            {
                return progId;
            }
            switch (progId)
            {
                case eProgId.ChZn1:
                    return eProgId.CoolZn1;
                case eProgId.ChZn2:
                    return eProgId.CoolZn2;
                case eProgId.ChZn3:
                    return eProgId.CoolZn3;
                case eProgId.ChZn4:
                    return eProgId.CoolZn4;
                case eProgId.ChZn5:
                    return eProgId.CoolZn5;
                case eProgId.ChZn6:
                    return eProgId.CoolZn6;
                case eProgId.Extra1:
                    return eProgId.Extra2;
                // Reached only by a heating id not listed above, such as a member declared inside
                // the ChZn1 to ChZn6 range.
                default:
                    {
                        return EnumHelper<eProgId>.Invalid;
                    }
            }
        }

        /// <summary>
        /// Ids that are not cooling, including Dhw and Extra1, come back unchanged.
        /// </summary>
        public static eProgId ToHeatingProg(this eProgId progId)
        {
            if (!progId.IsCoolingProg())
            {
                return progId;
            }
            if (progId == eProgId.Extra2)
            {
                return eProgId.Extra1;
            }
            // Maps by renaming, e.g. CoolZn3 becomes ChZn3; Extra2 has no "CoolZn" part, so it
            // is mapped to Extra1 above.
            return EnumHelper<eProgId>.Parse(progId.ToString().Replace("CoolZn", "ChZn"));
        }

        /// <summary>
        /// Heating and cooling programs for the same zone share a number, e.g. ChZn3 and CoolZn3
        /// both give 3; Dhw and both Extra ids give null.
        /// </summary>
        public static int? Zone(this eProgId self)
        {
            switch (self)
            {
                case eProgId.ChZn1:
                case eProgId.CoolZn1:
                    return 1;
                case eProgId.ChZn2:
                case eProgId.CoolZn2:
                    return 2;
                case eProgId.ChZn3:
                case eProgId.CoolZn3:
                    return 3;
                case eProgId.ChZn4:
                case eProgId.CoolZn4:
                    return 4;
                case eProgId.ChZn5:
                case eProgId.CoolZn5:
                    return 5;
                case eProgId.ChZn6:
                case eProgId.CoolZn6:
                    return 6;
                default:
                    return null;
            }
        }
    }
}
