/*
 * Chooses which time-program temperature view model to build for a program id. The six heating
 * zones, the hot-water program and the six cooling zones share the base model. Extra1 and Extra2
 * get the buffer variant.
 */
using System;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Presentation.Heating
{
    public class TimeProgChangeTempViewModelFactory
    {
        public static TimeProgChangeTempViewModel Create(eProgId progId)
        {
            switch (progId)
            {
                case eProgId.ChZn1:
                case eProgId.ChZn2:
                case eProgId.ChZn3:
                case eProgId.ChZn4:
                case eProgId.ChZn5:
                case eProgId.ChZn6:
                case eProgId.Dhw:
                case eProgId.CoolZn1:
                case eProgId.CoolZn2:
                case eProgId.CoolZn3:
                case eProgId.CoolZn4:
                case eProgId.CoolZn5:
                case eProgId.CoolZn6:
                    return new TimeProgChangeTempViewModel(progId);
                case eProgId.Extra1:
                case eProgId.Extra2:
                    return new BufferTimeProgChangeTempViewModel(progId);
                default:
                    // Any eProgId value not listed above ends here, so a program id needs its own
                    // case before a view model can be built for it.
                    throw new ArgumentOutOfRangeException("progId");
            }
        }
    }
}
