/*
 * Builds the session token the services compare against, a lowercase hex SHA-512 of the login id
 * joined to a configured salt. It also protects and restores strings through MachineKey and
 * Base64.
 */
using System;
using System.Text;

using System.Web;
using System.Web.Routing;
using System.Web.Configuration;
using System.Configuration;
using System.Security.Cryptography;

namespace wcfhumanity
{
    public class Helper
    {
        public static string Generate_HASH512(string sText)
        {
            // SHA512 is disposable by inheritance.  
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(sText);

            using (var sha512 = new SHA512Managed())
            {
                string HashStr = "";

                var hash = sha512.ComputeHash(bytes);

                foreach (var element in hash)
                {
                    // Each of the 64 hash bytes becomes two lowercase hex digits, so the result is
                    // always 128 characters.
                    HashStr += string.Format("{0:x2}", element);

                }
                return HashStr;

            }

        }
        public static string Generate_N_Validate_Session(string LoginId)
        {
            // The same LoginId and AuthSalt always give the same token, and callers compare that
            // token with the client's SessionId.
            return Generate_HASH512(LoginId + "|" +
                     ConfigurationManager.AppSettings["AuthSalt"]);

        }
        public static string protectString(string value2Protect)
        {
            // Protect the value
            return Convert.ToBase64String(System.Web.Security.MachineKey.Protect(
                System.Text.Encoding.UTF8.GetBytes(value2Protect), "ProtectString"));
        }
        /// <summary>
        /// Reverses protectString; the purpose text must match the one used there.
        /// </summary>
        public static string unProtectString(string value2UnProtect)
        {
            // Unprotect the value
            byte[] data = System.Web.Security.MachineKey.Unprotect(
                Convert.FromBase64String(value2UnProtect), "ProtectString");

            return System.Text.Encoding.UTF8.GetString(data);
        }
    }
}
