/*
 * Checks licence files written and read by LicenseApplication, the version comparison in
 * Utilities, and AppSetting's token step run through TaxApiService. The constructor deletes the
 * licence file, and xUnit makes a new instance per test, so each test starts without a licence.
 * The tax test shares static state in TaxApiService.Instance and AppSetting.TokenTax, which
 * ConnectToTax resets before each connection.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using ObtaRex.Models;
using TaxCollectData.Library.Business;
using TaxCollectData.Library.Dto.Config;
using TaxCollectData.Library.Dto.Content;
using TaxCollectData.Library.Dto.Properties;
using TaxCollectData.Library.Enums;
using Xunit;

namespace ObtaRex.Tests
{
    public class LicenseTests
    {
        /// <summary>
        /// These tests expect LicenseApplication to write this same file in the output folder, and
        /// Utilities.GetSerialApp to read it.
        /// </summary>
        private static readonly string LicenseFile = Path.Combine(AppContext.BaseDirectory, "license_Brivoro.lic");

        public LicenseTests()
        {
            File.Delete(LicenseFile);
        }

        [Fact]
        public void DemoLicense_IsMadeAndLoadedBack()
        {
            // With no file, loading gives null and the serial is empty.
            Assert.Null(LicenseApplication.LoadLicenseFromFile(LicenseFile));
            Assert.Equal("", Utilities.GetSerialApp());

            // The key pair is made before the demo licence, which is signed with it.
            LicenseApplication.CreatePubPvKey();
            LicenseApplication.CreateDemoLicense();

            var license = LicenseApplication.LoadLicenseFromFile(LicenseFile);
            Assert.Equal("Demo", license.SerialNumber);
            // The demo runs 30 days; the range allows for time passing between creating and
            // checking it.
            Assert.InRange(license.EndDate, DateTime.Now.AddDays(29), DateTime.Now.AddDays(30));
            Assert.Equal("Demo", Utilities.GetSerialApp());

            // A device gets one demo: taken again after it expired, it keeps the expired end date.
            var expired = DateTime.Today.AddDays(-1);
            LicenseApplication.CreateLifeLicense("", "Demo", "1", expired.AddDays(-30), expired);
            LicenseApplication.CreatePubPvKey();
            LicenseApplication.CreateDemoLicense();
            Assert.Equal(expired, LicenseApplication.LoadLicenseFromFile(LicenseFile).EndDate);
        }

        [Fact]
        public void LifeLicense_ReadsBack_AndIsRefusedOnceAltered()
        {
            LicenseApplication.CreatePubPvKey();
            LicenseApplication.CreateLifeLicense("09120000000", "SER-123", "3", DateTime.Now, DateTime.Now.AddYears(1));

            var license = LicenseApplication.LoadLicenseFromFile(LicenseFile);
            // The serial must come back as both SerialNumber and UniqueID, and DeviceID must match
            // this machine.
            Assert.Equal(("09120000000", "SER-123", "SER-123", "3"), (license.Mobile, license.SerialNumber, license.UniqueID, license.CompanyCount));
            Assert.Equal(LicenseApplication.GetUniqueDeviceID(), license.DeviceID);

            // Changing one digit of the mobile number in the file must break verification, so
            // loading gives null.
            File.WriteAllText(LicenseFile, File.ReadAllText(LicenseFile).Replace("09120000000", "09129999999"));
            Assert.Null(LicenseApplication.LoadLicenseFromFile(LicenseFile));

            // A licence signed with an earlier key pair no longer verifies either.
            LicenseApplication.CreateLifeLicense("09120000000", "SER-123", "3", DateTime.Now, DateTime.Now.AddYears(1));
            LicenseApplication.CreatePubPvKey();
            Assert.Null(LicenseApplication.LoadLicenseFromFile(LicenseFile));
        }

        [Fact]
        public void CheckVersionForUpdate_IsTrueOnlyForANewerVersion()
        {
            var current = Version.Parse(Utilities.GetVersionApp());
            // Raising Build makes the version newer. Major.Minor alone has Build and Revision
            // taken as 0 by Full, so it is not newer than the current version, and an equal
            // version is not newer either.
            Assert.True(Utilities.CheckVersionForUpdate($"{current.Major}.{current.Minor}.{current.Build + 1}"));
            Assert.False(Utilities.CheckVersionForUpdate($"{current.Major}.{current.Minor}"));
            Assert.False(Utilities.CheckVersionForUpdate(current.ToString()));
            Assert.False(Utilities.CheckVersionForUpdate("0.9"));
            // Text that Version.TryParse rejects gives false rather than an exception.
            Assert.False(Utilities.CheckVersionForUpdate("not a version"));
        }

        private static bool ConnectToTax(string privateKey)
        {
            // TokenTax is cleared so the result reflects this connection only.
            AppSetting.TokenTax = null;
            TaxApiService.Instance.Init("A1B2C3", new SignatoryConfig(privateKey), new NormalProperties(ClientType.SAMANEH_HAFEZE, "v1"), "http://localhost/");
            // Throws if the base URL or API version is not accepted, before any token is
            // requested.
            TaxApiService.Instance.TaxApis.GetServerInformation();
            return AppSetting.RequestTheToken();
        }

        [Fact]
        public void TaxConnection_GivesATokenForAValidKeyOnly_AndRenewsOneAboutToExpire()
        {
            // ExportRSAPrivateKeyPem gives PEM text, which RSA.ImportFromPem inside RequestToken
            // can read.
            using (RSA rsa = RSA.Create(2048))
                Assert.True(ConnectToTax(rsa.ExportRSAPrivateKeyPem()));
            // A fresh token must have at least 300 seconds left; TaxApis gives it one hour.
            Assert.InRange(AppSetting.TokenTax.ExpiresIn, 300, int.MaxValue);

            var kept = AppSetting.TokenTax;
            // A token with enough time left is kept, so the same instance stays in place.
            Assert.True(AppSetting.RequestTheToken());
            Assert.Same(kept, AppSetting.TokenTax);

            // With 100 seconds left, the token counts as about to expire and must be replaced.
            AppSetting.TokenTax = new TokenModel("expiring", DateTime.UtcNow.AddSeconds(100));
            Assert.True(AppSetting.RequestTheToken());
            Assert.NotEqual("expiring", AppSetting.TokenTax.Token);

            // ImportFromPem rejects this text, and the InvalidOperationException it leads to must
            // end as false with no token stored.
            Assert.False(ConnectToTax("not a key"));
            Assert.Null(AppSetting.TokenTax);
        }
    }
}
