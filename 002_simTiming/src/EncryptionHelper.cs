using System.Security.Cryptography;
using System.Text;

namespace simTiming
{
    /// <summary>
    /// Protects settings for the current Windows user with DPAPI; the protected bytes are kept as
    /// Base64.
    /// </summary>
    public static class EncryptionHelper
    {
        public static string EncryptString(string plainText)
        {
            byte[] protectedBytes = ProtectedData.Protect(Encoding.UTF8.GetBytes(plainText), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(protectedBytes);
        }

        public static string DecryptString(string encryptedText)
        {
            byte[] plainBytes = ProtectedData.Unprotect(Convert.FromBase64String(encryptedText), null, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(plainBytes);
        }
    }
}
