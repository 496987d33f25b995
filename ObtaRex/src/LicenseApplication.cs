using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace ObtaRex
{
    /// <summary>
    /// The licence file beside the program (license_Brivoro.lic): who it was made for, until when, and
    /// on which device, signed with the private key that CreatePubPvKey wrote beside the program. Only
    /// activation (CreateLifeLicense) and the demo button (CreateDemoLicense) write it.
    /// </summary>
    public class LicenseApplication
    {
        public static string LicenseFile => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "license_Brivoro.lic");
        private static string PrivateKeyFile => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "license_private.pem");
        private static string PublicKeyFile => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "license_public.pem");

        public string Mobile { get; set; }
        public string SerialNumber { get; set; }
        public string UniqueID { get; set; }
        public string CompanyCount { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string DeviceID { get; set; }
        public string Signature { get; set; }

        private byte[] SignedData()
        {
            return Encoding.UTF8.GetBytes(string.Join("|", Mobile, SerialNumber, UniqueID, CompanyCount,
                StartDate.ToString("o"), EndDate.ToString("o"), DeviceID));
        }

        /// <summary>
        /// Null when the file is missing or unreadable, when its signature does not verify against the
        /// public key, or when it was made on another device.
        /// </summary>
        public static LicenseApplication LoadLicenseFromFile(string path)
        {
            try
            {
                if (!File.Exists(path) || !File.Exists(PublicKeyFile))
                    return null;
                var license = JsonConvert.DeserializeObject<LicenseApplication>(File.ReadAllText(path));
                using (RSA rsa = RSA.Create())
                {
                    rsa.ImportFromPem(File.ReadAllText(PublicKeyFile));
                    if (!rsa.VerifyData(license.SignedData(), Convert.FromBase64String(license.Signature), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
                        return null;
                }
                return license.DeviceID == GetUniqueDeviceID() ? license : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// This device's ID: a hash of the machine's and the user's names.
        /// </summary>
        public static string GetUniqueDeviceID()
        {
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + Environment.UserName));
            return Convert.ToHexString(hash, 0, 16);
        }

        /// <summary>
        /// Writes a new RSA key pair beside the program; the next licence is signed with it.
        /// </summary>
        public static void CreatePubPvKey()
        {
            using (RSA rsa = RSA.Create(2048))
            {
                File.WriteAllText(PrivateKeyFile, rsa.ExportRSAPrivateKeyPem());
                File.WriteAllText(PublicKeyFile, rsa.ExportRSAPublicKeyPem());
            }
        }

        public static void CreateLifeLicense(string mobile, string serial, string companyCount, DateTime start, DateTime end)
        {
            var license = new LicenseApplication
            {
                Mobile = mobile,
                SerialNumber = serial,
                UniqueID = serial,
                CompanyCount = companyCount,
                StartDate = start,
                EndDate = end,
                DeviceID = GetUniqueDeviceID()
            };
            using (RSA rsa = RSA.Create())
            {
                rsa.ImportFromPem(File.ReadAllText(PrivateKeyFile));
                license.Signature = Convert.ToBase64String(rsa.SignData(license.SignedData(), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
            }
            File.WriteAllText(LicenseFile, JsonConvert.SerializeObject(license));
        }

        /// <summary>
        /// A demo licence, serial "Demo". A device gets one demo: when the licence file already holds a
        /// demo, the new one keeps its start and end dates; only without one does it run 30 days from now.
        /// The file is read as it stands, not verified, since the demo button makes a new key pair first.
        /// </summary>
        public static void CreateDemoLicense()
        {
            var demo = File.Exists(LicenseFile) ? JsonConvert.DeserializeObject<LicenseApplication>(File.ReadAllText(LicenseFile)) : null;
            if (demo?.SerialNumber == "Demo")
                CreateLifeLicense("", "Demo", "1", demo.StartDate, demo.EndDate);
            else
                CreateLifeLicense("", "Demo", "1", DateTime.Now, DateTime.Now.AddDays(30));
        }
    }
}
