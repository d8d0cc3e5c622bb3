// Stand-in for a TWAIN data source manager: these machines have no scanner. The sources are the
// subfolders of the folder that the environment variable CYDEBEX_TWAIN_SOURCES names, each named
// after its folder and with a fixed description of paper sizes, pixel types and resolutions; a
// source's image files, in name order, are the pages that one Acquire delivers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace Cydebex.Interop
{
    public enum TwCc
    {
        Success, Bummer, Lowmemory, Nods, Maxconnections, Operationerror, Badcap, Seqerror, Badvalue, Badprotocol, Baddest,
        Capunsupported, Capbadoperation, Capseqerror, Fileprotected, Fileexists, Filenotfound, Dirnotempty, Paperjam,
        Paperdoublefeed, Filewriteerror, Checkdeviceonline, Interlock, Damagedcorner, Focuserror, Doctoolight, Doctoodark, Nomedia
    }

    public enum TwCap
    {
        ICapPixelType, ICapSupportedSizes, ICapXResolution, ICapYResolution, CapFeederEnabled, ICapDuplexEnabled
    }

    public enum TwSs
    {
        None, A4, B5, UsLetter, UsLegal, A5
    }

    public enum TwPixelType
    {
        BW, Gray, RGB
    }

    public class TwStatus
    {
        public TwCc ConditionCode { get; set; }
    }

    public class TwIdentity
    {
        public int Id { get; set; }

        public string ProductName { get; set; }

        internal string Folder { get; set; }
    }

    public class TwCapability
    {
        public TwCapability(TwCap cap, object current, params object[] values)
        {
            Cap = cap;
            Current = current;
            Values = values;
        }

        public TwCap Cap { get; }

        public object Current { get; }

        public object[] Values { get; }
    }

    public class Twain : IDisposable
    {
        public const string SourcesVariable = "CYDEBEX_TWAIN_SOURCES";

        private static readonly string[] ImageExtensions = { ".png", ".jpg", ".jpeg", ".bmp", ".tif", ".tiff", ".gif" };

        private TwIdentity _selected;
        private Dictionary<TwCap, TwCapability> _capabilities;
        private bool _enabled;

        public Twain(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }

        public virtual List<TwIdentity> Sources()
        {
            var folder = Environment.GetEnvironmentVariable(SourcesVariable);
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) return new List<TwIdentity>();

            return Directory.GetDirectories(folder).OrderBy(d => d, StringComparer.Ordinal)
                .Select((d, i) => new TwIdentity { Id = i + 1, ProductName = Path.GetFileName(d), Folder = d }).ToList();
        }

        /// <summary>
        /// Stands for the source selection dialog: the first source is chosen.
        /// </summary>
        public virtual bool Select()
        {
            _selected = Sources().FirstOrDefault();
            return _selected != null;
        }

        public virtual void Select(TwIdentity source)
        {
            _selected = source;
        }

        public virtual void Open()
        {
            if (_selected == null || !Directory.Exists(_selected.Folder)) throw Failure(TwCc.Nods);
            _capabilities = new[]
            {
                new TwCapability(TwCap.ICapSupportedSizes, TwSs.A4, TwSs.A4, TwSs.UsLetter, TwSs.UsLegal),
                new TwCapability(TwCap.ICapPixelType, TwPixelType.RGB, TwPixelType.BW, TwPixelType.Gray, TwPixelType.RGB),
                new TwCapability(TwCap.ICapXResolution, 200f, 100f, 150f, 200f, 300f, 600f),
                new TwCapability(TwCap.ICapYResolution, 200f, 100f, 150f, 200f, 300f, 600f),
                new TwCapability(TwCap.CapFeederEnabled, false, false, true),
                new TwCapability(TwCap.ICapDuplexEnabled, false, false, true)
            }.ToDictionary(c => c.Cap);
        }

        /// <summary>
        /// What the open source reports for a capability.
        /// </summary>
        public TwCapability GetCapability(TwCap cap) => Opened()[cap];

        /// <summary>
        /// Sets a capability's current value; a value the source does not list fails with Badvalue.
        /// </summary>
        public virtual void Capability(TwCapability cap)
        {
            var capability = Opened()[cap.Cap];
            if (!capability.Values.Contains(cap.Current)) throw Failure(TwCc.Badvalue);
            _capabilities[cap.Cap] = new TwCapability(cap.Cap, cap.Current, capability.Values);
        }

        public virtual bool Enable(bool showUi, bool modal, IntPtr handle = default(IntPtr))
        {
            Opened();
            return _enabled = true;
        }

        public virtual List<Image> Acquire()
        {
            var images = new List<Image>();
            Acquire(images.Add);
            return images;
        }

        /// <summary>
        /// Hands each page to the action; a source with no pages fails with Nomedia.
        /// </summary>
        public virtual bool Acquire(Action<Image> action)
        {
            if (!_enabled) throw Failure(TwCc.Seqerror);
            var pages = Directory.GetFiles(_selected.Folder).Where(f => ImageExtensions.Contains(Path.GetExtension(f).ToLowerInvariant())).OrderBy(f => f, StringComparer.Ordinal).ToList();
            if (pages.Count == 0) throw Failure(TwCc.Nomedia);
            foreach (var page in pages)
                using (var image = Image.FromFile(page))
                    action(image);
            _enabled = false;
            return true;
        }

        public virtual void Disable()
        {
            _enabled = false;
        }

        public virtual void Close()
        {
            _enabled = false;
            _capabilities = null;
        }

        public virtual void Dispose()
        {
            Close();
            _selected = null;
        }

        private Dictionary<TwCap, TwCapability> Opened() => _capabilities ?? throw Failure(TwCc.Seqerror);

        private static TwainException Failure(TwCc code) => new TwainException(new TwStatus { ConditionCode = code });
    }
}
