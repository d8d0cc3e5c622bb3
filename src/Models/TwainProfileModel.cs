using System;

namespace Cydebex.Interop.Models
{
    /// <summary>
    /// A saved scanner profile: the source it uses and the capabilities set before a scan. A null
    /// capability leaves the source's own default.
    /// </summary>
    public class TwainProfileModel
    {
        public Guid Id { get; set; }

        public string Description { get; set; }

        public int ScannerId { get; set; }

        public string ScannerProductName { get; set; }

        public bool ShowUi { get; set; }

        public TwPixelType PixelType { get; set; }

        public TwSs? SupportedSize { get; set; }

        public float? DpiX { get; set; }

        public float? DpiY { get; set; }

        public TwainFlag? DuplexEnabled { get; set; }

        public TwainFlag? FeederEnabled { get; set; }

        public bool Rescanning { get; set; }

        public bool Deskew { get; set; }

        public bool Ocr { get; set; }

        public TwainProfileModel Clone() => (TwainProfileModel)MemberwiseClone();
    }
}
