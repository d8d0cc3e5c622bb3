using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Cydebex.Interop.Extensions
{
    public static class X509Certificate2Extensions
    {
        /// <summary>
        /// Signs the bytes with the certificate's private RSA key (SHA-256, PKCS #1).
        /// </summary>
        public static byte[] SignData(this X509Certificate2 certificate, byte[] data)
        {
            var key = certificate.GetRSAPrivateKey() ?? throw new CryptographicException("O certificado não possui chave privada.");
            return key.SignData(data, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        }
    }
}
