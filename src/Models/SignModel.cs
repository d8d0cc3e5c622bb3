using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Cydebex.Interop.Models
{
    /// <summary>
    /// The form that /Signer/Sign reads: the PDF, the certificate's serial number and what to add
    /// to the document before it is signed. Only File and SerialNumber are needed; the rest has
    /// defaults.
    /// </summary>
    public class SignModel
    {
        public string SerialNumber { get; set; }

        public IFormFile File { get; set; }

        public SignFieldModel[] Fields { get; set; } = new SignFieldModel[0];

        public string Reason { get; set; }

        public string Location { get; set; }

        public string Contact { get; set; }

        public string Role { get; set; }

        public bool UseQrCode { get; set; }

        public string UrlValidation { get; set; }

        public QrCodeModel QrCode { get; set; } = new QrCodeModel();

        public bool UseStamp { get; set; }

        public StampModel Stamp { get; set; } = new StampModel();

        public bool UseLastSignPage { get; set; }

        public LastPageSignModel LastPageSign { get; set; } = new LastPageSignModel();

        /// <summary>
        /// The handwritten signature's image, drawn in the visible signature box.
        /// </summary>
        public IFormFile Rubrica { get; set; }

        public DateTime? Date { get; set; }

        public string TsaUrl { get; set; }

        public DateTime GetDateTime() => Date ?? DateTime.Now;

        /// <summary>
        /// The placeholders that Stamp.Text may hold, with their values for this signature.
        /// </summary>
        public Dictionary<string, string> GetVariableDictionary(X509Certificate2 certificate, DateTime date)
        {
            var commonName = CommonName(certificate);
            var separator = commonName.IndexOf(':');
            return new Dictionary<string, string>
            {
                { "{nome}", GetCertificateOwnerName(certificate) },
                { "{cpf}", separator < 0 ? "" : commonName.Substring(separator + 1) },
                { "{data}", date.ToString("d") },
                { "{hora}", date.ToString("T") }
            };
        }

        /// <summary>
        /// The subject's common name before ':', since ICP-Brasil writes NAME:CPF.
        /// </summary>
        public string GetCertificateOwnerName(X509Certificate2 certificate) => CommonName(certificate).Split(':')[0];

        private static string CommonName(X509Certificate2 certificate) => certificate.GetNameInfo(X509NameType.SimpleName, false) ?? "";

        /// <summary>
        /// The image sent as Rubrica, or a blank (transparent) one of the given size.
        /// </summary>
        public Image GetRubrica(int width, int height)
        {
            if (Rubrica != null)
            {
                using (var stream = new MemoryStream())
                {
                    Rubrica.CopyTo(stream);
                    return Image.GetInstance(stream.ToArray());
                }
            }

            using (var blank = new System.Drawing.Bitmap(Math.Max(width, 1), Math.Max(height, 1)))
            using (var stream = new MemoryStream())
            {
                blank.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return Image.GetInstance(stream.ToArray());
            }
        }

        public ITsaClient CreateTsaClient() => string.IsNullOrEmpty(TsaUrl) ? null : new TsaClientBouncyCastle(TsaUrl);
    }

    public class SignFieldModel
    {
        public string Name { get; set; }

        public string Value { get; set; }

        public int Page { get; set; } = 1;
    }

    public class QrCodeModel
    {
        public int PixelsPerModule { get; set; } = 1;

        public float MargemOne { get; set; } = 10;

        public float MargemTwo { get; set; } = 10;
    }

    public enum AlignStampModel
    {
        Left,
        Center,
        Right,
        Justify
    }

    public enum PositionStampModel
    {
        TopBorder,
        RightBorder,
        BottomBorder
    }

    public class StampModel
    {
        public string Text { get; set; } = "";

        public FontModel Font { get; set; } = new FontModel();

        public AlignStampModel Align { get; set; }

        public PositionStampModel Position { get; set; } = PositionStampModel.RightBorder;

        public MarginsModel Margins { get; set; } = new MarginsModel();

        public bool AllPages { get; set; } = true;
    }

    /// <summary>
    /// A standard PDF font by name and size, cast to the iTextSharp Font that draws the stamp.
    /// </summary>
    public class FontModel
    {
        public string Name { get; set; } = BaseFont.HELVETICA;

        public float Size { get; set; } = 8;

        public static explicit operator Font(FontModel font) => new Font(BaseFont.CreateFont(font.Name, BaseFont.CP1252, false), font.Size);
    }

    public class MarginsModel
    {
        public float Left { get; set; } = 10;

        public float Right { get; set; } = 10;

        public float Top { get; set; } = 10;

        public float Bottom { get; set; } = 10;
    }

    public class LastPageSignModel
    {
        public int SignsPerLine { get; set; } = 3;

        public float BoxHeight { get; set; } = 80;

        public float TopPosition { get; set; } = 100;

        public float FontSize1 { get; set; } = 8;

        public float FontSize2 { get; set; } = 7;

        public float FontSize3 { get; set; } = 6;
    }
}
