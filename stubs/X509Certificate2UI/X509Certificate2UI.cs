// Stand-in for Windows' certificate picker (X509Certificate2UI.SelectFromCollection), which Mono
// does not implement: the certificates are listed in a small modal window with OK and Cancel,
// shown on the thread of the parent window (or of the program's first window). Compiled into the
// program, it takes the place of the framework's class.
using System.Linq;
using System.Windows.Forms;

namespace System.Security.Cryptography.X509Certificates
{
    public static class X509Certificate2UI
    {
        public static X509Certificate2Collection SelectFromCollection(X509Certificate2Collection certificates, string title, string message, X509SelectionFlag selectionFlag)
        {
            return SelectFromCollection(certificates, title, message, selectionFlag, IntPtr.Zero);
        }

        /// <summary>
        /// The chosen certificate, or an empty collection on Cancel.
        /// </summary>
        public static X509Certificate2Collection SelectFromCollection(X509Certificate2Collection certificates, string title, string message, X509SelectionFlag selectionFlag, IntPtr hwndParent)
        {
            // No argument is checked here: a null collection fails only when the list is filled,
            // and an undefined selection flag acts as single selection, where the framework's
            // class throws an argument exception for both.
            var owner = Control.FromHandle(hwndParent) ?? Application.OpenForms.Cast<Form>().FirstOrDefault();
            Func<X509Certificate2Collection> select = () => Show(certificates, title, message, selectionFlag, owner);
            return owner != null && owner.InvokeRequired ? (X509Certificate2Collection)owner.Invoke(select) : select();
        }

        private static X509Certificate2Collection Show(X509Certificate2Collection certificates, string title, string message, X509SelectionFlag selectionFlag, IWin32Window owner)
        {
            using (var form = new Form { Name = nameof(X509Certificate2UI), Text = title, Width = 640, Height = 320, StartPosition = FormStartPosition.CenterScreen, MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false })
            {
                var list = new ListView { Name = "CertificatesListView", Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = selectionFlag == X509SelectionFlag.MultiSelection };
                list.Columns.Add("Emitido para", 220);
                list.Columns.Add("Emitido por", 220);
                list.Columns.Add("Válido até", 100);
                list.Columns.Add("Nome amigável", 100);
                foreach (var certificate in certificates)
                    list.Items.Add(new ListViewItem(new[] { certificate.GetNameInfo(X509NameType.SimpleName, false), certificate.GetNameInfo(X509NameType.SimpleName, true), certificate.NotAfter.ToShortDateString(), certificate.FriendlyName }) { Tag = certificate });
                if (list.Items.Count > 0) list.Items[0].Selected = true;

                var ok = new Button { Name = "OkButton", Text = "&OK", DialogResult = DialogResult.OK };
                var cancel = new Button { Name = "CancelButton", Text = "&Cancelar", DialogResult = DialogResult.Cancel };
                var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
                buttons.Controls.AddRange(new Control[] { cancel, ok });
                form.Controls.Add(list);
                form.Controls.Add(new Label { Text = message, Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(5) });
                form.Controls.Add(buttons);
                form.AcceptButton = ok;
                form.CancelButton = cancel;

                var selected = new X509Certificate2Collection();
                if (form.ShowDialog(owner) == DialogResult.OK)
                    foreach (ListViewItem item in list.SelectedItems)
                        selected.Add((X509Certificate2)item.Tag);
                return selected;
            }
        }
    }
}
