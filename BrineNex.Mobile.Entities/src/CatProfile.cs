/*
 * Holds a gateway's contact and address profile as an entity whose primary key is GatewayId, with
 * a validation rule that the id is non-empty.
 */
namespace BrineNex.Mobile.Entities
{
    using System;

    using SQLite.Repos;

    using UtilsLite;
    using UtilsLite.Diagnostics;

    public class CatProfile : IEntity, IValidatable
    {
        /// <summary>
        /// Reserved marker value exposed to callers; nothing in this class reads or compares
        /// against it.
        /// </summary>
        public const string NullName = "__NULL__";

        #region Properties

        /// <summary>
        /// The key is the gateway id, so a gateway can have at most one profile record.
        /// </summary>
        object IEntity.PrimaryKey
        {
            get { return GatewayId; }
        }

        public string GatewayId { get; set; }
        public DateTime LastUpdate { get; set; }
        public String Name { get; set; }
        public String Address { get; set; }
        public String City { get; set; }
        public String Admin1Name { get; set; }
        public String Admin2Name { get; set; }
        public String CountryCode { get; set; }
        public String Phone { get; set; }
        public Boolean ReadOnly { get; set; }
        public String Email { get; set; }
        /// <summary>
        /// Nullable, so an absent date stays null instead of defaulting to DateTime.MinValue.
        /// </summary>
        public DateTime? NextMaintenance { get; set; }
        public String Url { get; set; }

        #endregion Properties

        #region IValidatable impl

        /// <summary>
        /// Only the key is enforced; every other field, including Name, may be null or empty.
        /// </summary>
        public void Validate()
        {
            Check.That<Invariant>().WithId("710201001005").IsNotNullOrEmpty(GatewayId);
        }

        #endregion IValidatable impl
    }
}
