using System;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Presentation.Heating
{
    /// <summary>
    /// Chooses the view model for changing a time-schedule temperature from the program id.
    /// </summary>
    public class TimeProgChangeTempViewModelFactory
    {
        /// <summary>
        /// The two buffer programs get BufferTimeProgChangeTempViewModel, and every other listed
        /// program gets the base model. Any eProgId without a case here throws, so a new program
        /// must be added explicitly.
        /// </summary>
        public static TimeProgChangeTempViewModel Create(eProgId progId)
        {
            switch (progId)
            {
                case eProgId.ProgOne:
                case eProgId.ProgTwo:
                case eProgId.ProgThree:
                case eProgId.ProgFour:
                case eProgId.ProgFive:
                case eProgId.ProgSix:
                case eProgId.ProgSeven:
                case eProgId.ProgLegio:
                case eProgId.ProgLegio2:
                case eProgId.ProgLegio3:
                case eProgId.ProgFracProg1:
                case eProgId.ProgFracProg2:
                case eProgId.ProgTAR:
                    return new TimeProgChangeTempViewModel(progId);
                case eProgId.ProgBufferComfort:
                case eProgId.ProgBufferECO:
                    return new BufferTimeProgChangeTempViewModel(progId);
                default:
                    throw new ArgumentOutOfRangeException("progId");
            }
        }
    }
}
