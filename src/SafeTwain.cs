using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Cydebex.Interop
{
    /// <summary>
    /// Routes every TWAIN call through the owning form's thread with Invoke. TWAIN sources post
    /// their messages to that window handle, so the calls must run on the thread that created it.
    /// </summary>
    public class SafeTwain : Twain
    {
        private readonly Form _form;

        /// <summary>
        /// The handle is read inside Invoke so that it is fetched on the form's own thread, even when
        /// this is built on a worker thread. A form with no handle yet gets it on this thread.
        /// </summary>
        public SafeTwain(Form form) : base(form.InvokeRequired ? (IntPtr)form.Invoke(new Func<IntPtr>(() => form.Handle)) : form.Handle)
        {
            _form = form;
        }

        public override List<TwIdentity> Sources()
        {
            return Execute(base.Sources);
        }

        public override bool Select()
        {
            return Execute(base.Select);
        }

        public override void Select(TwIdentity source)
        {
            Execute(() => base.Select(source));
        }

        public override void Open()
        {
            Execute(base.Open);
        }

        public override bool Enable(bool showUi, bool modal, IntPtr handle = default(IntPtr))
        {
            return Execute(() => base.Enable(showUi, modal, handle));
        }

        public override void Capability(TwCapability cap)
        {
            Execute(() => base.Capability(cap));
        }

        public override List<Image> Acquire()
        {
            return Execute(base.Acquire);
        }

        public override bool Acquire(Action<Image> action)
        {
            return Execute(() => base.Acquire(action));
        }

        public override void Disable()
        {
            Execute(base.Disable);
        }

        public override void Close()
        {
            Execute(base.Close);
        }

        public override void Dispose()
        {
            Execute(base.Dispose);
        }

        /// <summary>
        /// Invoke blocks until the call finishes. An exception thrown by the driver call reaches
        /// the caller through Invoke. The delegate is called from a wrapper: Mono's Invoke calls
        /// it through reflection, which would run a base method's override (this class) again.
        /// </summary>
        private T Execute<T>(Func<T> func)
        {
            return (T)_form.Invoke(new Func<T>(() => func()));
        }

        private void Execute(Action action)
        {
            _form.Invoke(new Action(() => action()));
        }
    }
}
