using System.Security.Cryptography.X509Certificates;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.security;
using Org.BouncyCastle.X509;

namespace iTextSharp.extensions
{
    public static class PdfSignatureAppearanceExtensions
    {
        /// <summary>
        /// Signs the document as a detached CMS signature (SHA-256) with the certificate's private
        /// key, time-stamped by the TSA when one is given.
        /// </summary>
        public static void SignDetached(this PdfSignatureAppearance appearance, X509Certificate2 certificate, ITsaClient tsaClient)
        {
            var chain = new[] { new X509CertificateParser().ReadCertificate(certificate.RawData) };
            MakeSignature.SignDetached(appearance, new X509Certificate2Signature(certificate, "SHA-256"), chain, null, null, tsaClient, 0, CryptoStandard.Cms);
        }
    }
}
