/*
 * Holds an immutable selection of gateway, system type and zone number (1 to 6). The public
 * constructor takes these from a validated Plant. ChangeZone builds a copy for another zone
 * through a private constructor that needs no Plant. IsGalileo derives the gateway family from the
 * system type.
 */
using BrineNex.Mobile.Entities;
using UtilsLite.Diagnostics;


namespace BrineNex.Mobile.Core
{
    public class PlantEnvironment
    {
        private readonly int m_currentZoneNum;
        private readonly string m_currentGatewayId;
        private readonly eGwSystemType m_currentSystemType;


        /// <summary>
        /// Rejects a null plant and any zone outside 1 to 6, then lets the plant validate itself
        /// before its values are copied.
        /// </summary>
        public PlantEnvironment(Plant plant, int currentZoneNum)
        {
            Check.That<PreCondition>()
                .WithId("160418114252").IsNotNull(plant)
                .WithId("160418114829").IsTrue(currentZoneNum >= 1 && currentZoneNum <= 6);
            plant.Validate();


            m_currentGatewayId = plant.GatewayId;
            m_currentSystemType = plant.SystemType;
            m_currentZoneNum = currentZoneNum;
        }


        /// <summary>
        /// Used only by ChangeZone; the gateway id must be non-empty, and the zone range check is
        /// repeated here.
        /// </summary>
        private PlantEnvironment(string currentGatewayId, eGwSystemType systemType, int currentZoneNum)
        {
            Check.That<PreCondition>()
                .WithId("160418115229").IsNotNullOrEmpty(currentGatewayId)
                .WithId("160418115232").IsTrue(currentZoneNum >= 1 && currentZoneNum <= 6);


            m_currentGatewayId = currentGatewayId;
            m_currentSystemType = systemType;
            m_currentZoneNum = currentZoneNum;
        }


        /// <summary>
        /// Returns a new instance and never changes this one. For example, ChangeZone(7) fails the
        /// precondition in the private constructor.
        /// </summary>
        public PlantEnvironment ChangeZone(int newZoneNum)
        {
            return new PlantEnvironment(m_currentGatewayId, m_currentSystemType, newZoneNum);
        }


        public int CurrentZoneNum
        {
            get { return m_currentZoneNum; }
        }


        public string CurrentGatewayId
        {
            get { return m_currentGatewayId; }
        }


        public eGwSystemType CurrentSystemType
        {
            get { return m_currentSystemType; }
        }


        public bool IsGalileo
        {
            // Both Galileo1 and Galileo2 count as Galileo; every other system type does not.
            get { return m_currentSystemType == eGwSystemType.Galileo1 || m_currentSystemType == eGwSystemType.Galileo2; }
        }
    }
}
