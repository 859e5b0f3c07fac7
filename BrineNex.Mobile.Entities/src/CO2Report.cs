/*
 * Stores one gateway's CO2 savings figures as an entity keyed by GatewayId, in kilograms saved and
 * equivalent car kilometres.
 */
namespace BrineNex.Mobile.Entities
{
    using System;

    using SQLite.Repos;

    using UtilsLite;
    using UtilsLite.Diagnostics;

    public class CO2Report : IEntity, IValidatable
    {
        #region Properties

        object IEntity.PrimaryKey
        {
            get { return GatewayId; }
        }

        public string GatewayId { get; set; }
        public DateTime LastUpdate { get; set; }
        public int SavedAsKilograms { get; set; }
        public int SavedCarKilometers { get; set; }

        #endregion Properties

        #region IValidatable impl

        /// <summary>
        /// Only GatewayId is checked, and it must be non-empty because it doubles as the primary
        /// key; zero or negative savings pass.
        /// </summary>
        public void Validate()
        {
            Check.That<Invariant>().WithId("150116144832").IsNotNullOrEmpty(GatewayId);
        }

        #endregion IValidatable impl
    }
}
