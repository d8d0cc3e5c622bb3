/*
 * Describes a TWAIN source by selecting and opening it once in the constructor. It reads the
 * supported paper sizes, pixel types and vertical resolutions, each with its current value, and
 * then closes the source. Later uses read only the stored lists.
 */
using System.Collections.Generic;
using System.Linq;

namespace Cydebex.Interop.Models
{
    /// <summary>
    /// A TWAIN source with the paper sizes, pixel types and resolutions it reports, read once
    /// when the model is built.
    /// </summary>
    public class TwainScannerModel
    {
        public TwainScannerModel(TwIdentity identity, Twain twain)
        {
            Identity = identity;
            // Selection has to come before Open. The finally below closes the source even when a
            // capability read throws.
            twain.Select(identity);
            twain.Open();
            try
            {
                SupportedSize = Read<TwSs>(twain, TwCap.ICapSupportedSizes);
                PixelType = Read<TwPixelType>(twain, TwCap.ICapPixelType);
                YResolution = Read<float>(twain, TwCap.ICapYResolution);
            }
            finally
            {
                twain.Close();
            }
        }

        public int Id => Identity.Id;

        public string ProductName => Identity.ProductName;

        public TwIdentity Identity { get; }

        public Capability<TwSs> SupportedSize { get; }

        public Capability<TwPixelType> PixelType { get; }

        public Capability<float> YResolution { get; }

        private static Capability<T> Read<T>(Twain twain, TwCap cap)
        {
            var capability = twain.GetCapability(cap);
            // Each value is unboxed to T, so a capability whose items are not boxed T values
            // throws InvalidCastException here.
            return new Capability<T> { Values = capability.Values.Cast<T>().ToList(), Current = (T)capability.Current };
        }

        public class Capability<T>
        {
            public List<T> Values { get; set; }

            public T Current { get; set; }
        }
    }
}
