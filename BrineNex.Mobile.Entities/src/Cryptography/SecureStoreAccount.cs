using System.Collections.Generic;

namespace BrineNex.Mobile.Entities.Cryptography
{
    /// <summary>
    /// An account of the secure store as it is kept in JSON: the user name and the known
    /// properties (the crypto password and the device id).
    /// </summary>
    public class SecureStoreAccount
    {
        public string UserName { get; set; }

        public Props Properties { get; set; }

        /// <summary>
        /// The properties by their names; those not set are left out.
        /// </summary>
        public Dictionary<string, string> PropertyMap()
        {
            var map = new Dictionary<string, string>();
            if (Properties?.CryptoPassword != null) map[nameof(Props.CryptoPassword)] = Properties.CryptoPassword;
            if (Properties?.DeviceUuid != null) map[nameof(Props.DeviceUuid)] = Properties.DeviceUuid;
            return map;
        }

        public class Props
        {
            public string CryptoPassword { get; set; }

            public string DeviceUuid { get; set; }

            public static Props FromDictionary(IDictionary<string, string> properties)
            {
                properties.TryGetValue(nameof(CryptoPassword), out var cryptoPassword);
                properties.TryGetValue(nameof(DeviceUuid), out var deviceUuid);
                return new Props { CryptoPassword = cryptoPassword, DeviceUuid = deviceUuid };
            }
        }
    }
}
