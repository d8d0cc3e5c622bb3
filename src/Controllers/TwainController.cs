/*
 * Serves saved TWAIN scanning profiles and turns a scan into a PDF response. Scan(Guid) finds the
 * profile and selects its scanner, and Enable then applies the profile's settings or opens the
 * source's own UI. The private Scan writes each acquired bitmap as one page, optionally deskewed
 * and passed through OCR. The profile list and the Twain object come from the injected service
 * provider. Scan is marked STAThread, so the custom action invoker runs it on the STA scheduler.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http;
using System.Windows.Forms;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.extensions;
using System.Drawing;
using Cydebex.Interop.Models;
using Cydebex.Interop.Extensions;
using Cydebex.Interop.Filters;

namespace Cydebex.Interop.Controllers
{
    public class TwainController : ApiController
    {
        #region Profiles
        /// <summary>
        /// Provides both the profile list and the Twain object used by each scan.
        /// </summary>
        private readonly IServiceProvider _serviceProvider;

        public TwainController(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        [HttpGet]
        public HttpResponseMessage Profiles()
        {
            // Returns the whole profile list as held by the service provider.
            return Request.CreateResponse(HttpStatusCode.OK, _serviceProvider.GetService<BindingList<TwainProfileModel>>());
        }
        #endregion

        /// <summary>
        /// Scans with the saved profile's source into a PDF, a page an image.
        /// </summary>
        [HttpGet]
        [SetForeground]
        [STAThread]
        public HttpResponseMessage Scan(Guid id)
        {
            // An unknown id gives 404 before any scanner is touched.
            var profile = _serviceProvider.GetService<BindingList<TwainProfileModel>>().FirstOrDefault(p => p.Id == id);
            if (profile == null)
                return Request.CreateResponse(HttpStatusCode.NotFound, new { Message = "Perfil não encontrado" });

            using (var twain = _serviceProvider.GetService<Twain>())
            {
                try
                {
                    // First throws when no source has the profile's ScannerId, which fails the
                    // request; the finally block still closes the Twain object.
                    twain.Select(twain.Sources().First(s => s.Id == profile.ScannerId));
                    // If enabling fails, 204 is returned and no PDF is built.
                    if (!Enable(twain, profile))
                        return Request.CreateResponse(HttpStatusCode.NoContent);

                    var pdf = new MemoryStream();
                    // A4 with zero margins is the page format used for every scanned image.
                    Scan(twain, new Document(PageSize.A4, 0, 0, 0, 0), pdf, profile);
                    var response = Request.CreateResponse(HttpStatusCode.OK);
                    // The bytes are copied only after Scan has closed the document, so the PDF is
                    // complete.
                    response.Content = new ByteArrayContent(pdf.ToArray());
                    response.Content.Headers.ContentType = new MediaTypeHeaderValue("application/pdf");
                    return response;
                }
                finally
                {
                    twain.Close();
                }
            }
        }

        private void Scan(Twain twain, Document document, Stream output, TwainProfileModel profile)
        {
            // The writer has to be bound to the document before Open, and pages can only be added
            // after Open, so this order is required.
            var writer = PdfWriter.GetInstance(document, output);
            document.Open();
            
            var deskew = new Deskew();
            // The continue prompt is placed on the screen of the window whose handle is stored in
            // the PREVHWND request property. The lookup throws if that property is absent.
            var screen = Screen.FromHandle((IntPtr)Request.Properties["PREVHWND"]);
            // Acquire calls back once per scanned image, and each call starts a new page before
            // adding the image.
            twain.Acquire(bitmap =>
            {
                document.NewPage();

                void AddImage(System.Drawing.Image bm)
                {
                    if (profile.Ocr)
                    {
                        document.AddImageAndRecognize(writer, bm, false);
                    }
                    else
                    {
                        document.AddImage(bm);
                    }
                }

                if (profile.Deskew)
                {
                    try
                    {
                        using (var btm = new Bitmap(bitmap))
                        {
                            // The tilt is measured on a copy, and the image is rotated by the
                            // opposite angle only when the tilt exceeds 0.1. For example, 1.5
                            // gives a rotation of -1.5, while 0.05 keeps the original. Both
                            // bitmaps are disposed after use.
                            var angle = deskew.GetAngle(btm);
                            if (Math.Abs(angle) > 0.1)
                            {
                                using (var btmSkewed = btm.Rotate(-angle))
                                {
                                    AddImage(btmSkewed);
                                }
                            }
                            else
                            {
                                AddImage(bitmap);
                            }
                        }
                    }
                    catch
                    {
                        // Any failure while deskewing falls back to adding the unrotated image, so
                        // the page is still added.
                        AddImage(bitmap);
                    }

                }
                else
                {
                    AddImage(bitmap);
                }
            });

            // The prompt only appears when the profile allows rescanning, and Enable only runs
            // after a Yes. Each round appends pages to the same document until the user answers No
            // or Enable fails.
            while (profile.Rescanning && Program.MessageBox(screen, "Continuar escaneamento?", "Aviso", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes && Enable(twain, profile))
            {
                // Same per-image handling as the first pass: new page, optional deskew, then OCR
                // or a plain image.
                twain.Acquire(bitmap =>
                {
                    document.NewPage();

                    void AddImage(System.Drawing.Image bm)
                    {
                        if (profile.Ocr)
                        {
                            document.AddImageAndRecognize(writer, bm, false);
                        }
                        else
                        {
                            document.AddImage(bm);
                        }
                    }

                    if (profile.Deskew)
                    {
                        try
                        {
                            using (var btm = new Bitmap(bitmap))
                            {
                                var angle = deskew.GetAngle(btm);
                                if (Math.Abs(angle) > 0.1)
                                {
                                    using (var btmSkewed = btm.Rotate(-angle))
                                    {
                                        AddImage(btmSkewed);
                                    }
                                }
                                else
                                {
                                    AddImage(bitmap);
                                }
                            }
                        }
                        catch
                        {
                            AddImage(bitmap);
                        }

                    }
                    else
                    {
                        AddImage(bitmap);
                    }
                });
            }

            // Closing the document finishes writing the PDF into the output stream.
            document.Close();
        }

        /// <summary>
        /// Opens the source and applies the profile. When ShowUi is set, the source's own UI is
        /// enabled and none of the profile's capabilities are sent.
        /// </summary>
        private bool Enable(Twain twain, TwainProfileModel profile)
        {
            twain.Open();

            if (profile.ShowUi)
            {
                return twain.Enable(true, true);
            }

            twain.Capability(new TwCapability(TwCap.ICapPixelType, profile.PixelType));


            // Null settings leave the device's current value untouched.
            if (profile.SupportedSize != null)
                twain.Capability(new TwCapability(TwCap.ICapSupportedSizes, profile.SupportedSize.Value));
            if (profile.DpiX != null)
                twain.Capability(new TwCapability(TwCap.ICapXResolution, profile.DpiX.Value));
            if (profile.DpiY != null)
                twain.Capability(new TwCapability(TwCap.ICapYResolution, profile.DpiY.Value));
            // Question asks the user each time. A No sends nothing, so the device keeps its
            // current feeder setting rather than having it turned off. Yes or No stored in the
            // profile is sent as true or false.
            if (profile.FeederEnabled != null)
                if (profile.FeederEnabled == TwainFlag.Question)
                {
                    if (Program.MessageBox("Deseja utilizar o alimentador automático?", "Aviso", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        twain.Capability(new TwCapability(TwCap.CapFeederEnabled, true));
                    }
                }
                else
                {
                    twain.Capability(new TwCapability(TwCap.CapFeederEnabled, profile.FeederEnabled == TwainFlag.Yes));
                }
            // Duplex follows the same three-way rule as the feeder.
            if (profile.DuplexEnabled != null)
                if (profile.DuplexEnabled == TwainFlag.Question)
                {
                    if (Program.MessageBox("Deseja escanear frente e verso?", "Aviso", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        twain.Capability(new TwCapability(TwCap.ICapDuplexEnabled, true));
                    }
                }
                else
                {
                    twain.Capability(new TwCapability(TwCap.ICapDuplexEnabled, profile.DuplexEnabled == TwainFlag.Yes));
                }

            // This result decides whether Scan proceeds to acquire pages or returns 204.
            return twain.Enable(false, true);
        }
    }
}
