using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Communications
{
    /// <summary>
    /// Represents an authentication (login) token with HttpHeader
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors", Justification = "We need to serialize objects of this class")]
    public class AuthToken : DiagnosableObject
    {
        /// <summary>
        /// Built through the private constructor with a null value, so its Value is empty and
        /// Authenticated stays false; it also carries InvalidUserName as its user.
        /// </summary>
        private static readonly AuthToken ms_none = new AuthToken(null);
        public const string InvalidUserName = "NotInitialized@fake.com";

        #region fields

        private string m_value;
        private readonly string m_usr;
        #endregion fields

        public AuthToken(string value, string usr)
            : this(value)
        {
            // Runs after the chained constructor has already set the fields; a null or empty user
            // name fails this precondition.
            Check.That<PreCondition>().WithId("150918143302").IsNotNullOrEmpty(usr);

            // Null is stored as empty so Value, ToString and Authenticated never meet a null.
            m_value = value ?? string.Empty;
            m_usr = usr;
        }
        private AuthToken(string value)
        {
            m_value = value ?? string.Empty;
            m_usr = AuthToken.InvalidUserName;
        }

        /// <summary>
        /// The actual value of this auth token as a string. Note that this class has an implicit cast to/from string.
        /// </summary>
        public string Value
        {
            get { return m_value; }
        }

        /// <summary>
        /// Whether the token is a valid one
        /// </summary>
        public bool Authenticated
        {
            // Blank means unauthenticated, so a value of only whitespace also counts as not logged
            // in.
            get { return !m_value.IsNullOrBlank(); }
        }

        /// <summary>
        /// Returns a special singleton instance that will ALWAYS have Authenticated==false
        /// </summary>
        public static AuthToken None
        {
            get { return ms_none; }
        }

        /// <summary>
        /// The name of the http header associated to this token value
        /// </summary>
        public virtual string HttpHeader
        {
            get { return "ar.authToken"; }
        }

        /// <summary>
        /// The username to which the token refers to
        /// </summary>
        public string UserName
        {
            get { return m_usr.EmptyIfNull(); }
        }


        public override string ToString()
        {
            return m_value;
        }
        /// <summary>
        /// A null token converts to null rather than throwing.
        /// </summary>
        public static implicit operator string(AuthToken source)
        {
            if (source == null) return null;

            return source.Value;
        }


        /// <summary>
        /// The token is changed in place, so every holder of this instance sees the renewed value.
        /// A blank result from the service leaves the old value untouched and returns false.
        /// </summary>
        public async Task<bool> TryRenewAsync(IAuthTokenRenewalService renewalService, CancellationToken cancellationToken)
        {
            var renewedVal = await renewalService.TryRenewAsync(m_usr, cancellationToken);
            if (renewedVal.IsNullOrBlank()) return false;

            m_value = renewedVal;
            return true;
        }

        /// <summary>
        /// The proxies pass their injectable renewal service; it is resolved here, on first use.
        /// </summary>
        public Task<bool> TryRenewAsync(LazyInjectable<IAuthTokenRenewalService> renewalService, CancellationToken cancellationToken)
        {
            return TryRenewAsync(renewalService.Value, cancellationToken);
        }

        public bool TryRenew(IAuthTokenRenewalService renewalService)
        {
            var renewedVal = renewalService.TryRenew(m_usr);
            if (renewedVal.IsNullOrBlank()) return false;

            m_value = renewedVal;
            return true;
        }
    }
}
