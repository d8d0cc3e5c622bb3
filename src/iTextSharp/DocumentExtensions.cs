using System;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Tesseract;

namespace iTextSharp.extensions
{
    public static class DocumentExtensions
    {
        /// <summary>
        /// Tesseract's data: the tessdata folder beside the program, as the build lays it.
        /// </summary>
        public static string TessDataPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tessdata");

        /// <summary>
        /// Puts the image on the current page, fitted to the page and centred on it.
        /// </summary>
        public static Image AddImage(this Document document, System.Drawing.Image image)
        {
            var pdfImage = Image.GetInstance(ToPng(image));
            pdfImage.ScaleToFit(document.PageSize.Width, document.PageSize.Height);
            pdfImage.SetAbsolutePosition((document.PageSize.Width - pdfImage.ScaledWidth) / 2, (document.PageSize.Height - pdfImage.ScaledHeight) / 2);
            document.Add(pdfImage);
            return pdfImage;
        }

        /// <summary>
        /// Adds the image as AddImage does and lays over it the words that OCR (Portuguese) reads
        /// from it, each at its place and height, as invisible text unless visibleText is set, so
        /// the PDF can be searched.
        /// </summary>
        public static void AddImageAndRecognize(this Document document, PdfWriter writer, System.Drawing.Image image, bool visibleText)
        {
            var pdfImage = document.AddImage(image);
            var scale = pdfImage.ScaledWidth / image.Width;
            var font = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false);
            var content = writer.DirectContent;

            using (var engine = new TesseractEngine(TessDataPath, "por", EngineMode.Default))
            using (var pix = Pix.LoadFromMemory(ToPng(image)))
            using (var page = engine.Process(pix))
            using (var words = page.GetIterator())
            {
                words.Begin();
                do
                {
                    var word = words.GetText(PageIteratorLevel.Word)?.Trim();
                    if (string.IsNullOrEmpty(word) || !words.TryGetBoundingBox(PageIteratorLevel.Word, out var box)) continue;

                    var size = Math.Max(1, box.Height * scale);
                    var width = font.GetWidthPoint(word, size);
                    content.BeginText();
                    content.SetTextRenderingMode(visibleText ? PdfContentByte.TEXT_RENDER_MODE_FILL : PdfContentByte.TEXT_RENDER_MODE_INVISIBLE);
                    content.SetFontAndSize(font, size);
                    content.SetHorizontalScaling(width > 0 ? 100 * box.Width * scale / width : 100);
                    content.SetTextMatrix(pdfImage.AbsoluteX + box.X1 * scale, pdfImage.AbsoluteY + pdfImage.ScaledHeight - box.Y2 * scale);
                    content.ShowText(word);
                    content.EndText();
                } while (words.Next(PageIteratorLevel.Word));
            }
        }

        private static byte[] ToPng(System.Drawing.Image image)
        {
            using (var stream = new MemoryStream())
            {
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }
}
