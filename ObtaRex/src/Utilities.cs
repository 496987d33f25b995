using System;

namespace ObtaRex
{
    public static class Utilities
    {
        private const string Characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        /// <summary>
        /// A random string of letters and digits.
        /// </summary>
        public static string RandomString(int length)
        {
            return new string(Random.Shared.GetItems(Characters.AsSpan(), length));
        }

        /// <summary>
        /// The licence's serial; empty without a licence.
        /// </summary>
        public static string GetSerialApp()
        {
            var license = LicenseApplication.LoadLicenseFromFile(LicenseApplication.LicenseFile);
            return license?.SerialNumber ?? "";
        }

        public static string GetVersionApp()
        {
            return typeof(Utilities).Assembly.GetName().Version.ToString();
        }

        /// <summary>
        /// True when the given version is newer than this one; missing parts count as 0.
        /// </summary>
        public static bool CheckVersionForUpdate(string version)
        {
            if (!Version.TryParse(version, out Version newVersion))
                return false;
            Version current = Version.Parse(GetVersionApp());
            return Full(newVersion) > Full(current);
        }

        private static Version Full(Version v)
        {
            return new Version(v.Major, v.Minor, Math.Max(v.Build, 0), Math.Max(v.Revision, 0));
        }
    }
}
