/*
 * Supplies the crypto password and the device id, along with migration and cache-clearing hooks.
 */
namespace BrineNex.Mobile.Entities.Cryptography
{
    public interface ISecureStore
    {
        string CryptoPassword();
        string DeviceUuid();
        void MigrateIfNeeded();
        void ResetMigrationFlag();
        void ClearCache();
    }
}
