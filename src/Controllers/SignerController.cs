/*
 * Lets a client pick, list and use the current user's personal certificates for PDF signing over
 * Web API. Certificate and GetCert show a Windows certificate picker, Certificates only lists, and
 * Sign loads the uploaded PDF into an iTextSharp PdfStamper in append mode. On a document with no
 * earlier revision, Sign first adds hidden fields, a QR code and a text stamp. It may then draw a
 * visible box on the last page, and it writes a detached signature into a temp file that is
 * streamed back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Mail;
using System.Security.Cryptography.X509Certificates;
using System.Web.Http;
using Cydebex.Interop.Filters;
using Cydebex.Interop.Extensions;
using Cydebex.Interop.Models;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.draw;
using iTextSharp.extensions;
using Net.Codecrete.QrCodeGenerator;

namespace Cydebex.Interop.Controllers
{
    public class SignerController : ApiController
    {        
        [HttpGet]
        [SetForeground]
        public HttpResponseMessage Certificate()
        {
            // The store is opened read-only and closed after the dialog. Candidates are filtered
            // by subject name, unlike Certificates and GetCert, which filter by issuer. They must
            // also have a private key, because the chosen one is test-signed below.
            var cs = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            cs.Open(OpenFlags.ReadOnly);
            var certificates = new X509Certificate2Collection();
            foreach (var certificate in cs.Certificates)
            {
                if (certificate.SubjectName?.Name != null && !certificate.SubjectName.Name.Contains("localhost") && !certificate.SubjectName.Name.Contains("Adobe") && certificate.HasPrivateKey)
                {
                    certificates.Add(certificate);
                }
            }

            // The form handle obtained through Program.Invoke is passed as the picker's owner, so
            // the dialog opens parented to that window.
            var handle = Program.Invoke(form => form.Handle);

            var selectedCertificates = X509Certificate2UI.SelectFromCollection(certificates, "Selecione um certificado", "Escolha o certificado para autenticação", X509SelectionFlag.SingleSelection, handle);

            cs.Close();

            // A cancelled or empty selection gives 404 with a message rather than an error.
            if (selectedCertificates.Count < 1)
            {
                return Request.CreateResponse(HttpStatusCode.NotFound, new { Message = "Nenhum perfil foi selecionado" });
            }
            try
            {
                // Signing a one-byte buffer checks that the chosen certificate's private key can
                // actually sign. Any exception becomes a 500 that carries its trimmed message.
                SetForegroundAttribute.SetForegroundWindow();
                selectedCertificates[0].SignData(CheckSignedBytes);
            }
            catch(Exception ex)
            {
                return Request.CreateResponse(HttpStatusCode.InternalServerError, new { Message = ex.Message.Trim() });
            }


            // Only a certificate that passed the test signature is returned, wrapped as a
            // CertificateModel.
            return Request.CreateResponse(HttpStatusCode.OK, new CertificateModel(selectedCertificates[0]));
        }

        [HttpGet]
        public IHttpActionResult Certificates()
        {
            var certs = new List<CertificateModel>();
            var cs = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            cs.Open(OpenFlags.ReadOnly);
            // Unlike Certificate, this list filters by issuer, does not require a private key and
            // opens no dialog. Results are sorted by FriendlyName.
            certs.AddRange(cs.Certificates
                .OfType<X509Certificate2>()
                .Where(w => !w.Issuer.Contains("localhost") && !w.Issuer.Contains("Adobe"))
                .Select(s => new CertificateModel(s))
                .OrderBy(ob => ob.FriendlyName));
            cs.Close();
            return Ok(certs);
        }

        /// <summary>
        /// Shared input for the test signature in Certificate; the signature it produces is
        /// discarded.
        /// </summary>
        private static readonly byte[] CheckSignedBytes = new byte[1];

        [HttpPost]
        [SetForeground]
        public HttpResponseMessage Sign(SignModel model)
        {
            // GetCert may show a picker when the serial number is empty or matches nothing. It
            // throws a 500 HttpResponseException when nothing is picked, before any file is
            // created.
            var certificate = GetCert(model.SerialNumber);
            // GetTempFileName creates an empty file. The stamper overwrites it, and the response
            // stream deletes it when closed.
            var path = Path.GetTempFileName();
            var reader = new PdfReader(model.File.OpenReadStream());
            // The last page's size, including rotation, is captured here for the visible signature
            // box, which always goes on that page.
            var sizeWithRotation = reader.GetPageSizeWithRotation(reader.NumberOfPages);
            var fs = File.Open(path, FileMode.Create, FileAccess.Write, FileShare.Write);
            // The final true opens the stamper in append mode, so earlier revisions stay unchanged
            // in the output and the new signature is added as a new revision.
            var stamper = PdfStamper.CreateSignature(reader, fs, '\0', null, true);
            var sap = stamper.SignatureAppearance;
            var now = model.GetDateTime();

            // Fields, QR code and stamp are only added while the document has no revision yet. On
            // later signings these additions are skipped and only the new signature revision is
            // appended.
            if (stamper.AcroFields.TotalRevisions <= 0)
            {
                foreach (var field in model.Fields)
                {

                    // Each model field becomes a zero-size, read-only text widget, named and
                    // filled from the model and placed on its given page. The data is carried
                    // inside the PDF without being drawn.
                    var ftf = PdfFormField.CreateTextField(stamper.Writer, false, false, field.Value.Length);
                    ftf.SetWidget(new Rectangle(0, 0, 0, 0), PdfAnnotation.HighlightNone);
                    ftf.SetFieldFlags(PdfFormField.FF_READ_ONLY | 128);
                    ftf.FieldName = field.Name;
                    ftf.ValueAsString = field.Value;
                    stamper.AddAnnotation(ftf, field.Page);
                }

                if (model.UseQrCode)
                {

                    // The QR code encodes UrlValidation with medium error correction and is
                    // rendered to a bitmap using PixelsPerModule.
                    var barcode = QrCode.EncodeSegments(DataSegment.FromText(model.UrlValidation), QrCode.Ecc.Medium);
                    var qrcode = iTextSharp.text.Image.GetInstance(barcode.ToBmpBitmap(5, model.QrCode.PixelsPerModule));

                    var firstPage = reader.GetPageSizeWithRotation(1);
                    // PDF coordinates start at the bottom-left, so subtracting the image size and
                    // margins places the code at the top-right of page 1. For example, a 595 x 842
                    // page, a 100-point image and margins of 10 put the corner at (485, 732).
                    var x = firstPage.Width - qrcode.Width - model.QrCode.MargemOne;
                    var y = firstPage.Height - qrcode.Height - model.QrCode.MargemTwo;

                    qrcode.SetAbsolutePosition(x, y);
                    
                    var cb = stamper.GetOverContent(1);
                    cb.AddImage(qrcode);
                }

                if (model.UseStamp)
                {
                    // Placeholders in the stamp text are filled from the variable dictionary built
                    // for this certificate and signing time.
                    AddStamp(model, model.GetVariableDictionary(certificate, now), reader, stamper);
                }
            }

            sap.Reason = model.Reason;
            sap.Location = model.Location;
            sap.Contact = model.Contact;
            sap.SignDate = now;
            // With Description rendering, the widget shows only the text description and no image.
            // NOT_CERTIFIED makes this an approval signature, so further signatures remain
            // allowed.
            sap.Acro6Layers = true;
            sap.Image = null;
            sap.Render = PdfSignatureAppearance.SignatureRender.Description;
            sap.CertificationLevel = PdfSignatureAppearance.NOT_CERTIFIED;

            // The visible box is only drawn when UseLastSignPage is set; otherwise the signature
            // gets no visible rectangle.
            if (model.UseLastSignPage)
            {
                AddVisibleSign(model, certificate, reader.NumberOfPages, sizeWithRotation, stamper);
            }

            // SignDetached signs with the certificate and the model's TSA client and writes the
            // signed document into fs.
            sap.SignDetached(certificate, model.CreateTsaClient());
            // The served iTextSharp port leaves the output open once signed.
            fs.Close();

            reader.Close();


            var response = Request.CreateResponse(HttpStatusCode.OK);
            // The temp file is reopened with DeleteOnClose and FileShare.Delete, so it is removed
            // once the response content stream is disposed after sending.
            response.Content = new StreamContent(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Delete, 4096, FileOptions.DeleteOnClose));
            response.Content.Headers.ContentType = new MediaTypeHeaderValue("application/pdf");
            return response;
        }

        /// <summary>
        /// Page event that writes each page number, right-aligned at the bottom-right margin
        /// corner, underneath the page content. It keeps no state between pages.
        /// </summary>
        private class PageHeaderFooter : PdfPageEventHelper
        {
            public override void OnEndPage(PdfWriter writer, Document document)
            {
                base.OnEndPage(writer, document);

                var pageN = writer.CurrentPageNumber;

                var cb = writer.DirectContentUnder;

                cb.BeginText();
                // Helvetica is created on every page end. N0 formatting means 1234 shows with the
                // current culture's group separator.
                cb.SetFontAndSize(BaseFont.CreateFont("Helvetica", BaseFont.CP1252, false), 11);
                cb.ShowTextAligned(Element.ALIGN_RIGHT, pageN.ToString("N0"), document.PageSize.GetRight(document.RightMargin), document.PageSize.GetBottom(document.BottomMargin), 0);
                cb.EndText();
            }
        }

        /// <summary>
        /// Draws model.Stamp text into the pages' over-content. Placeholders are substituted first,
        /// then each page gets a ColumnText at the chosen border. Only the first page is stamped
        /// unless AllPages is set, and the last page is skipped when it holds the visible
        /// signature.
        /// </summary>
        private void AddStamp(SignModel model, Dictionary<string, string> dict, PdfReader reader, PdfStamper stamper)
        {

            var text = model.Stamp.Text;
            foreach (var item in dict)
            {
                // Every dictionary key is replaced case-insensitively, in enumeration order. A
                // value that contains another key can therefore be replaced again by a later
                // entry.
                text = text.Replace(item.Key, item.Value, StringComparison.CurrentCultureIgnoreCase);
            }
            var font = (Font)model.Stamp.Font;
            // Leading is the text's ascent minus its descent at the font's size, which gives the
            // full glyph height below and above the baseline. CalculateTextBox uses the same
            // per-line height.
            var lead = font.BaseFont.GetAscentPoint(text, font.CalculatedSize) - font.BaseFont.GetDescentPoint(text, font.CalculatedSize);

            int align;
            // Any unlisted alignment falls back to left.
            switch (model.Stamp.Align)
            {
                case AlignStampModel.Justify:
                    align = Element.ALIGN_JUSTIFIED;
                    break;
                case AlignStampModel.Right:
                    align = Element.ALIGN_RIGHT;
                    break;
                case AlignStampModel.Center:
                    align = Element.ALIGN_CENTER;
                    break;
                default:
                    align = Element.ALIGN_LEFT;
                    break;
            }

            for (int pageI = 1; pageI <= reader.NumberOfPages; pageI++)
            {
                // With UseLastSignPage, a one-page document gets no stamp, because its first page
                // is also its last.
                if (model.UseLastSignPage && pageI == reader.NumberOfPages)
                {
                    break;
                }

                var rectangle = reader.GetPageSize(pageI);

                var layer = stamper.GetOverContent(pageI);

                var columnText = new ColumnText(layer);


                switch (model.Stamp.Position)
                {
                    case PositionStampModel.TopBorder:
                        var width1 = rectangle.Width - (model.Stamp.Margins.Left + model.Stamp.Margins.Right);
                        CalculateTextBox(text, font, width1);
                        // Top stamp: the column's top edge is Margins.Top below the page's upper
                        // edge and its bottom is y 0, so the text flows downward from the top.
                        var height1 = rectangle.Height - model.Stamp.Margins.Top;

                        columnText.SetSimpleColumn(model.Stamp.Margins.Left, height1, width1 + model.Stamp.Margins.Right, 0);
                        columnText.AddElement(new Paragraph(text, font)
                            {
                                Alignment = align,
                                Leading = lead
                            });
                        columnText.Go();
                        break;
                    case PositionStampModel.RightBorder:

                        // Right stamp: the column is laid out unrotated. Its width comes from the
                        // page height, because after the 90° turn it runs along the vertical edge.
                        // Its height is the estimated text height plus the bottom margin and 2
                        // points.
                        var width2 = rectangle.Height - (model.Stamp.Margins.Left + model.Stamp.Margins.Right);
                        var requiredHeight1 = CalculateTextBox(text, font, width2);

                        columnText.SetSimpleColumn(model.Stamp.Margins.Left, 0, width2, requiredHeight1 + model.Stamp.Margins.Bottom + 2);
                        columnText.AddElement(new Paragraph(text, font)
                            {
                                Alignment = align,
                                Leading = lead
                            });

                        // SaveState and RestoreState keep the rotation from affecting later
                        // drawing on this page's over-content.
                        layer.SaveState();

                        var radAngle = 90f * Math.PI / 180.0;

                        var coseno = (float)Math.Cos(radAngle);
                        var seno = (float)Math.Sin(radAngle);

                        // At 90° the matrix is in effect (0, 1, -1, 0, W, 0), which maps a column
                        // point (x, y) to (W - y, x). Text therefore reads bottom to top along the
                        // right edge; with W 595, the point (100, 10) becomes (585, 100).
                        layer.ConcatCtm(coseno, seno, -seno, coseno, rectangle.Width, 0);
                        columnText.Go();

                        layer.RestoreState();
                        break;
                    case PositionStampModel.BottomBorder:
                        var width3 = rectangle.Width - (model.Stamp.Margins.Left + model.Stamp.Margins.Right);
                        var requiredHeight2 = CalculateTextBox(text, font, width3);

                        // Bottom stamp: the column rises from y 0 to the estimated text height
                        // plus the bottom margin and 2 points, so it is only as tall as the text
                        // needs.
                        columnText.SetSimpleColumn(model.Stamp.Margins.Left, 0, width3 + model.Stamp.Margins.Right, requiredHeight2 + model.Stamp.Margins.Bottom + 2);
                        columnText.AddElement(new Paragraph(text, font)
                            {
                                Alignment = align,
                                Leading = lead
                            });
                        columnText.Go();
                        break;
                }

                // Without AllPages, the loop stops after the first page.
                if (!model.Stamp.AllPages)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Estimates the height a text needs in a column of the given width by simulating word
        /// wrap. Each line break starts a new line, and every line adds one ascent-minus-descent
        /// height. Words are split at spaces and hyphens, and each takes its own width plus one
        /// space.
        /// </summary>
        private static float CalculateTextBox(string texto, Font fonte, float largura)
        {
            var altura = fonte.BaseFont.GetAscentPoint(texto, fonte.CalculatedSize) - fonte.BaseFont.GetDescentPoint(texto, fonte.CalculatedSize);
            var alturaTexto = 0f;
            var larguraCaractere = fonte.BaseFont.GetWidthPoint(' ', fonte.CalculatedSize);

            // Empty text still counts as one line, because Split returns one empty paragraph.
            foreach (var paragrafo in texto.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None))
            {
                var larguraAcumulada = 0f;
                alturaTexto += altura;
                foreach (var palavra in paragrafo.Split(new[] { ' ', '-' }))
                {
                    var larguraPalavra = fonte.BaseFont.GetWidthPoint(palavra, fonte.CalculatedSize) + larguraCaractere;
                    // A word that would reach the width starts a new line. For example, with width
                    // 100 and words 30 points wide including the space, the running widths are 30,
                    // 60 and 90; the fourth word would reach 120 ≥ 100, so it wraps, giving three
                    // words per line.
                    if (larguraAcumulada + larguraPalavra >= largura)
                    {
                        alturaTexto += altura;
                        larguraAcumulada = 0;
                    }
                    larguraAcumulada += larguraPalavra;
                }
            }

            return alturaTexto;
        }

        /// <summary>
        /// Places the visible signature on the last page in a grid of boxes, one slot per existing
        /// revision. It then fills layer 2 with the scaled rubrica image, the owner's name, a rule,
        /// the role and the signing time.
        /// </summary>
        private void AddVisibleSign(SignModel model, X509Certificate2 certificate, int paginas, Rectangle sizeWithRotation, PdfStamper stamper)
        {
            var font = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false);
            var boldFont = BaseFont.CreateFont(BaseFont.HELVETICA_BOLD, BaseFont.CP1252, false);

            // The slot index is the revision count. With an integer SignsPerLine of 2, BoxHeight
            // 80 and TopPosition 50, a fourth signature (3 earlier revisions) sits in row 3 / 2 =
            // 1 and column 3 % 2 = 1. Line is then 1 × 90 + 50 = 140 points down from the top.
            var line = (stamper.AcroFields.TotalRevisions / model.LastPageSign.SignsPerLine) * (model.LastPageSign.BoxHeight + 10);

            line += model.LastPageSign.TopPosition;

            // A 25-point inset is removed from the page width before it is split into boxes. On a
            // 595-wide page with 2 per line, each slot is 285 wide, so the example box spans x 310
            // to 570 and y 702 down to 622.
            var boxWidth = (sizeWithRotation.Width - 25) / model.LastPageSign.SignsPerLine;

            var x = (stamper.AcroFields.TotalRevisions % model.LastPageSign.SignsPerLine) * boxWidth;

            // The lower-left y given here lies above the upper-right y, so this rectangle's Height
            // comes out negative; that is why Math.Abs is applied to it below.
            var pageSize = new Rectangle(x + 25, sizeWithRotation.Height - line, x + boxWidth, sizeWithRotation.Height - line - model.LastPageSign.BoxHeight);

            // Field names number signatures from 1 by revision count, for example Assinatura-4 in
            // the example above.
            stamper.SignatureAppearance.SetVisibleSignature(pageSize, paginas, $"Assinatura-{(stamper.AcroFields.TotalRevisions + 1)}");

            var template = stamper.SignatureAppearance.GetLayer(2);
            // The rubrica image gets two thirds of the layer's height, leaving room for the text
            // lines beneath it.
            var rectInnerHeight = template.Height / 1.5f;

            var rubrica = model.GetRubrica((int)template.Width, (int)rectInnerHeight);

            var ratioX = template.Width / rubrica.Width;
            var ratioY = rectInnerHeight / rubrica.Height;
            // Scaling uses the tighter of the two ratios and is capped at 1, so the image keeps
            // its aspect and is never enlarged. A 400 × 100 image in a 285 × 53.3 area scales to
            // 53.3%.
            var ratio = Math.Min(ratioX, ratioY);
            if (ratio > 1.0)
                ratio = 1.0f;
            rubrica.ScalePercent(ratio * 100);

            var signatureColumn = new ColumnText(template);
            signatureColumn.SetSimpleColumn(0, 0, pageSize.Width, Math.Abs(pageSize.Height), 0, Element.ALIGN_CENTER);


            rubrica.Alignment = Element.ALIGN_CENTER;
            // Negative spacing pulls the owner's name up against the image.
            rubrica.SpacingAfter = -8;
            signatureColumn.AddElement(rubrica);

            signatureColumn.AddElement(new Paragraph(model.GetCertificateOwnerName(certificate), new Font(boldFont, model.LastPageSign.FontSize1))
            {
                Alignment = Element.ALIGN_CENTER,
                SpacingAfter = 0
            });


            // A thin rule, 80 percent of the column width, separates name from role; the negative
            // offset raises it toward the name.
            signatureColumn.AddElement(new LineSeparator(0.1f, 80f, BaseColor.Black, Element.ALIGN_CENTER, -1.75f));

            signatureColumn.AddElement(new Paragraph(model.Role, new Font(font, model.LastPageSign.FontSize2))
            {
                Alignment = Element.ALIGN_CENTER,
                SpacingAfter = 1
            });

            // SignDate is formatted with the current culture's short date and long time patterns.
            signatureColumn.AddElement(new Paragraph($"Assinado em {stamper.SignatureAppearance.SignDate:d}, às {stamper.SignatureAppearance.SignDate:T}", new Font(font, model.LastPageSign.FontSize3))
            {
                Alignment = Element.ALIGN_CENTER
            });

            signatureColumn.Go();

        }

        /// <summary>
        /// Returns the certificate whose serial number matches, ignoring case, searching the whole
        /// store without issuer filtering. Otherwise it asks the user through an unparented picker
        /// of certificates filtered by issuer and sorted by FriendlyName.
        /// </summary>
        private static X509Certificate2 GetCert(string serialNumber)
        {
            var cs = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            cs.Open(OpenFlags.ReadOnly);

            try
            {
                if (!string.IsNullOrEmpty(serialNumber))
                {
                    foreach (var currentCert in cs.Certificates)
                    {
                        if (string.Equals(currentCert.SerialNumber, serialNumber, StringComparison.CurrentCultureIgnoreCase))
                        {
                            return currentCert;
                        }
                    }
                }

                var certificates = new X509Certificate2Collection();

                foreach (var cert in cs.Certificates.OfType<X509Certificate2>().OrderBy(ob => ob.FriendlyName))
                {
                    if (!cert.Issuer.Contains("localhost") && !cert.Issuer.Contains("Adobe"))
                    {
                        certificates.Add(cert);
                    }
                }


                var collection = X509Certificate2UI.SelectFromCollection(certificates,
                    "Certificado", "Selecione um certificado",
                    X509SelectionFlag.SingleSelection);

                // No selection ends the request as a bare 500 HttpResponseException. The finally
                // block still closes the store.
                if (collection.Count != 1)
                {
                    throw new HttpResponseException(HttpStatusCode.InternalServerError);
                }

                return collection[0];
            }
            finally
            {
                cs.Close();
            }

        }

    }
}
