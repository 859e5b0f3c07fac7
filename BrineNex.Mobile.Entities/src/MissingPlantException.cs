/*
 * Exception raised when no plant with a given gateway id is found, carrying that id for callers.
 */
namespace BrineNex.Mobile.Entities
{
    using System;

    using UtilsLite.Extensions;

    public class MissingPlantException : Exception
    {
        private readonly string m_gatewayId;

        /// <summary>
        /// The message embeds the id in quotes; for example, "gw1" gives: Cannot find a plant with
        /// id "gw1".
        /// </summary>
        public MissingPlantException(string gatewayId)
            : base("Cannot find a plant with id \"{0}\"".InvariantFormat(gatewayId))
        {
            m_gatewayId = gatewayId;
        }

        public string GatewayId { get { return m_gatewayId; } }
    }
}
