/*
 * Holds the current gateway id, zone number, auth token, app options and three flags. Each is set
 * once by one of two constructors and read back through getters. The plant-environment constructor
 * sets IsGalileo but leaves NotConnectedWithGateway and DemoMode false. The explicit constructor
 * sets those two flags but has no way to set IsGalileo, so it stays false.
 */
using BrineNex.Mobile.Communications;

#pragma warning disable SpacingRules // A violation of the spacing rules ...
#pragma warning disable OrderingRules // Modifiers should be placed in the correct order

namespace BrineNex.Mobile.Core
{
    /// <summary>
    /// Immutable capture of the plant, token and options at one moment, so later changes to app
    /// state do not alter it.
    /// </summary>
    public class AppStateSnapshot
    {
        private readonly string m_currentGatewayId;
        private readonly int m_currentZoneNumber;
        private readonly AuthToken m_authToken;
        private readonly IAppOptions m_appOptions;
        private readonly bool m_isGalileo;
        private readonly bool m_notConnectedWithGateway;
        private readonly bool m_demoMode;

        #region Contructors

        public AppStateSnapshot(PlantEnvironment plantEnvironment, AuthToken authToken, IAppOptions appOptions)
        {
            // With no plant environment the gateway id stays null, the zone number 0 and IsGalileo
            // false. The token and options are still stored.
            if (plantEnvironment != null)
            {
                m_currentGatewayId = plantEnvironment.CurrentGatewayId;
                // The zone number is read once here, so later changes to the plant's current zone
                // do not show in this snapshot.
                m_currentZoneNumber = plantEnvironment.CurrentZoneNum;
                m_isGalileo = plantEnvironment.IsGalileo;                
            }
            m_authToken = authToken;
            m_appOptions = appOptions;
        }

        /// <summary>
        /// Arguments are stored as given, with no null checks. A null or blank gateway id is
        /// accepted and makes HasCurrentGateway false.
        /// </summary>
        public AppStateSnapshot(string currentGatewayId, int currentZoneNumber, AuthToken authToken, IAppOptions appOptions, bool notConnectedWithGateway, bool demoMode)
        {
            m_currentGatewayId = currentGatewayId;
            m_currentZoneNumber = currentZoneNumber;
            m_authToken = authToken;
            m_appOptions = appOptions;
            m_notConnectedWithGateway = notConnectedWithGateway;
            m_demoMode = demoMode;
        }

        #endregion

        public bool HasCurrentGateway
        {
            // Blank ids count as no gateway. For example, null, "" and "  " all give false, while
            // "g1" gives true.
            get { return !string.IsNullOrWhiteSpace(m_currentGatewayId); }
        }

        public bool NotConnectedWithGateway
        {
            get { return m_notConnectedWithGateway; }
        }

        public bool DemoMode
        {
            get { return m_demoMode; }
        }

        public IAppOptions AppOptions
        {
            get { return m_appOptions; }
        }

        public string CurrentGatewayId
        {
            get { return m_currentGatewayId; }
        }

        public int CurrentZoneNumber
        {
            get { return m_currentZoneNumber; }
        }

        public AuthToken AuthToken
        {
            get { return m_authToken; }
        }

        public bool IsGalileo
        {
            get { return m_isGalileo; }
        }
    }
}
