/*
 * Maps a time-program kind and a zone number in 1..6 to a program id. Hot water has one id for all
 * zones, while heating and cooling ids count up from their zone-1 members.
 */
using System;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;


namespace BrineNex.Mobile.Entities
{

    public static class TimeProgKindHelper
    {
        public static eProgId ToProgId(this eTimeProgKind progKind, int zoneNum)
        {
            Check.That<Assertion>()
                 .WithId("160922094502").IsTrue(EnumHelper<eTimeProgKind>.Contains(progKind))
                 .WithId("160922094550").IsTrue((zoneNum >= 1) && (zoneNum <= 6));
            if (progKind == eTimeProgKind.Dhw)
            {
                return eProgId.Dhw;
            }
            // Zone ids are consecutive from the zone-1 member, e.g. cooling zone 3 gives CoolZn1 +
            // 2; any kind other than Cool counts from ChZn1.
            return (eProgId)((int)(progKind == eTimeProgKind.Cool
                                    ? eProgId.CoolZn1
                                    : eProgId.ChZn1) + (zoneNum - 1));
        }
    }
}
