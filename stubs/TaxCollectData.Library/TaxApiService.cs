// Stand-in for the national tax system's client library (TaxCollectData.Library), which no registry
// serves here. The tax system's sign-in is not rebuilt and nothing here reaches a network: Init keeps
// its arguments, GetServerInformation checks them and gives the local time as the server time, and
// RequestToken signs the client ID and the time with the company's RSA private key (PEM text).
using System;
using System.Security.Cryptography;
using System.Text;
using TaxCollectData.Library.Dto.Config;
using TaxCollectData.Library.Dto.Content;
using TaxCollectData.Library.Dto.Properties;
using TaxCollectData.Library.Enums;

namespace TaxCollectData.Library.Enums
{
    public enum ClientType
    {
        SAMANEH_HAFEZE
    }
}

namespace TaxCollectData.Library.Dto.Config
{
    public class SignatoryConfig
    {
        public SignatoryConfig(string privateKey)
        {
            PrivateKey = privateKey;
        }

        public string PrivateKey { get; }
    }
}

namespace TaxCollectData.Library.Dto.Properties
{
    public class NormalProperties
    {
        public NormalProperties(ClientType clientType, string apiVersion)
        {
            ClientType = clientType;
            ApiVersion = apiVersion;
        }

        public ClientType ClientType { get; }
        public string ApiVersion { get; }
    }
}

namespace TaxCollectData.Library.Dto.Content
{
    public class TokenModel
    {
        public TokenModel(string token, DateTime expiresAt)
        {
            Token = token;
            ExpiresAt = expiresAt;
        }

        public string Token { get; }
        public DateTime ExpiresAt { get; }

        /// <summary>Seconds left of the token's lifetime.</summary>
        public int ExpiresIn => Math.Max(0, (int)(ExpiresAt - DateTime.UtcNow).TotalSeconds);
    }
}

namespace TaxCollectData.Library.Business
{
    public class TaxApiService
    {
        public static TaxApiService Instance { get; } = new TaxApiService();

        public TaxApis TaxApis { get; private set; } = new TaxApis(null, null, null, null);

        public TaxApiService Init(string clientId, SignatoryConfig signatoryConfig, NormalProperties normalProperties, string baseUrl)
        {
            TaxApis = new TaxApis(clientId, signatoryConfig, normalProperties, baseUrl);
            return this;
        }
    }

    public class TaxApis
    {
        public static readonly TimeSpan TokenLifetime = TimeSpan.FromHours(1);

        private readonly string _clientId;
        private readonly SignatoryConfig _signatoryConfig;
        private readonly NormalProperties _normalProperties;
        private readonly string _baseUrl;

        public TaxApis(string clientId, SignatoryConfig signatoryConfig, NormalProperties normalProperties, string baseUrl)
        {
            _clientId = clientId;
            _signatoryConfig = signatoryConfig;
            _normalProperties = normalProperties;
            _baseUrl = baseUrl;
        }

        public DateTime GetServerInformation()
        {
            if (!Uri.TryCreate(_baseUrl, UriKind.Absolute, out Uri uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                throw new InvalidOperationException("The tax system's base URL is not an absolute http(s) URL: " + _baseUrl);
            if (string.IsNullOrEmpty(_normalProperties?.ApiVersion))
                throw new InvalidOperationException("The tax system's API version is empty.");
            return DateTime.UtcNow;
        }

        public TokenModel RequestToken()
        {
            if (string.IsNullOrEmpty(_clientId))
                throw new InvalidOperationException("The client ID (tax memory ID) is empty.");
            DateTime now = DateTime.UtcNow;
            using RSA rsa = RSA.Create();
            try
            {
                rsa.ImportFromPem(_signatoryConfig?.PrivateKey ?? "");
            }
            catch (ArgumentException ex)
            {
                throw new InvalidOperationException("The private key does not load: " + ex.Message, ex);
            }
            byte[] data = Encoding.UTF8.GetBytes(_clientId + "|" + now.ToString("o"));
            byte[] signature = rsa.SignData(data, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            return new TokenModel(Convert.ToBase64String(signature), now + TokenLifetime);
        }
    }
}
