/*
 * Property attribute that pairs a positive decimal step with one eSystemType. AllowMultiple lets a
 * property carry one step per system type, as RoomDataDTO does with 0.1 for Galevo.
 */
using System;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Common.Communications.Api3pModels.Infrastructure
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class FixedStepAttribute : Attribute
    {
        /// <summary>
        /// Byte-backed with members 1 to 5 and no zero member, so default(eSystemType) is not a
        /// named value.
        /// </summary>
        public enum eSystemType : byte
        {
            Galileo1 = 1
            ,
            Galileo2 = 2
            ,
            Galevo =   3
            ,
            Velis =    4
            ,
            Bsb =      5
        }

#region fields

        private readonly eSystemType m_systemType;
        private readonly decimal m_step;

#endregion

#region ctors

        /// <summary>
        /// The step arrives as a double because attribute arguments cannot be decimal.
        /// Convert.ToDecimal keeps at most 15 significant digits, so 0.1 becomes exactly 0.1m.
        /// </summary>
        public FixedStepAttribute(double step, eSystemType systemType)
        {
            // Step must be greater than zero, and systemType must pass EnumUtils.IsValid.
            Check.That<PreCondition>().WithId("171215101428").IsTrue(step > 0)
                .WithId("171215101112").IsTrue(EnumUtils.IsValid(systemType));

            m_systemType = systemType;
            m_step = Convert.ToDecimal(step);
        }

#endregion

#region props

        public decimal Step { get { return m_step; } }
        
        public eSystemType SystemType { get { return m_systemType; } }

#endregion
    }
}
