/*
 * Stores a gateway's weekly time program as a repository entity keyed by gateway and program id.
 * It derives the program type, visibility and learning level from the plan's optional pilot
 * extras.
 */
using System;
using System.Linq;
using BrineNex.Common.UnitOfMeasures;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using BrineNex.Common.TimeProg;
using static BrineNex.Common.TimeProg.PilotExtras;

namespace BrineNex.Mobile.Entities
{
    public class TimeProg : IValidatable, IEntity, ICloneable
    {
        string m_gatewayId;
        eProgId m_progId;

        #region IEntity

        public string Key { get; set; }

        /// <summary>
        /// Both key setters call this, so Key always reflects the latest GatewayId and ProgId. A
        /// value assigned to Key directly lasts only until one of them changes.
        /// </summary>
        void _UpdateKey()
        {
            Key = MakeKey(GatewayId, ProgId);
        }

        public static string MakeKey(string gatewayId, eProgId progId)
        {
            // A null gateway becomes empty and whitespace is trimmed. For example, " gw1 " gives
            // "gw1|" followed by the program id name.
            return (gatewayId??string.Empty).Trim()+"|"+progId.ToString();
        }
        
        
        public void Validate()
        {
            Check.That<Invariant>().WithId("710201001011").IsNotNullOrEmpty(GatewayId);
            Check.That<Invariant>().WithId("710201001012").IsTrue(EnumHelper<eProgId>.Contains(ProgId));
        }

        object IEntity.PrimaryKey
        {
            get { return Key; }
        }

        public DateTime LastUpdate { get; set; }
        
        public string GatewayId
        {
            get { return m_gatewayId; }
            set
            {
                m_gatewayId = value; _UpdateKey();
            }
        }

        public eProgId ProgId
        {
            get { return m_progId; }
            set
            {
                m_progId = value; _UpdateKey();
            }
        }
        #endregion

        public WeeklyPlan WeeklyPlan { get; set; }

        public eProgType ProgType
        {
            // A plan without pilot extras counts as Manual. This property and the other derived
            // ones dereference WeeklyPlan, so it must be set.
            get { return WeeklyPlan.PilotExtras == null ? eProgType.Manual : WeeklyPlan.PilotExtras.ProgType; }
        }

        public bool HiddenOrTemporary { get { return Hidden || Temporary; } }

        public bool Hidden
        {
            get { return WeeklyPlan.PilotExtras != null && WeeklyPlan.PilotExtras.Hidden; }
        }

        public bool Temporary
        {
            get { return ProgType == eProgType.Temporary; }
        }

        #region ICloneable

        public TimeProg Clone()
        {
            // Each setter recomputes Key, so the copy's key matches the copied gateway and program
            // id. The weekly plan goes through its own Clone.
            return new TimeProg
            {
                LastUpdate = LastUpdate,
                GatewayId = m_gatewayId,
                ProgId = m_progId,
                WeeklyPlan = WeeklyPlan.Clone(),
                MeasurementSystem = MeasurementSystem
            };
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion

        public ePilotLearningLevel LearningLevel
        {
            get
            {
                // The checks run in this order. No extras gives Medium and Low quality gives Low.
                // Medium quality or a Manual program gives Medium. Good quality gives Good only
                // when PilotPeriodicity exceeds 70 (71 is Good, 70 is Medium). Anything else gives
                // None, and a Manual program with Low quality still reports Low.
                var prgExtras = WeeklyPlan.PilotExtras;
                if (prgExtras == null) 
                    return ePilotLearningLevel.Medium;
                if (prgExtras.QualityLevel == eQualityLevel.Low)
                    return ePilotLearningLevel.Low;
                if (prgExtras.QualityLevel == eQualityLevel.Medium || ProgType == eProgType.Manual)
                    return ePilotLearningLevel.Medium;
                if (prgExtras.QualityLevel == eQualityLevel.Good)
                    return prgExtras.PilotPeriodicity > 70 ? ePilotLearningLevel.Good : ePilotLearningLevel.Medium;
                return ePilotLearningLevel.None;
            }
        }

        public eMeasurementSystem MeasurementSystem { get; set; }
    }
}
