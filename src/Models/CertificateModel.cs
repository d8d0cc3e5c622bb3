/*
 * Copies the display fields of an X509Certificate2 into read-only properties at construction. The
 * model holds plain values and keeps no reference to the certificate.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace Cydebex.Interop.Models
{
    /// <summary>
    /// What the API tells of one of the user's certificates.
    /// </summary>
    public class CertificateModel
    {
        public CertificateModel(X509Certificate2 certificate)
        {
            FriendlyName = certificate.FriendlyName;
            Subject = certificate.Subject;
            Issuer = certificate.Issuer;
            SerialNumber = certificate.SerialNumber;
            Thumbprint = certificate.Thumbprint;
            NotBefore = certificate.NotBefore;
            NotAfter = certificate.NotAfter;
        }

        public string FriendlyName { get; }

        public string Subject { get; }

        public string Issuer { get; }

        public string SerialNumber { get; }

        public string Thumbprint { get; }

        /// <summary>
        /// NotBefore and NotAfter are the certificate's validity bounds as X509Certificate2 reports
        /// them, in local time.
        /// </summary>
        public DateTime NotBefore { get; }

        public DateTime NotAfter { get; }
    }
}
