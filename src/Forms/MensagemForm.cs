/*
 * Builds a modal message box in code: a two-column table holds the optional icon and the wrapped
 * text, with a right-to-left row of buttons spanning both columns below. Each button's
 * DialogResult comes from the list that ResultsOf derives from the MessageBoxButtons value. The
 * constructor picks the Enter and Escape buttons from that same list, so ShowDialog returns the
 * result of whichever button answers.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Cydebex.Interop.Forms
{
    /// <summary>
    /// The program's message box: the caption, the icon, the text and the buttons of a
    /// MessageBoxButtons. ShowDialog returns the result of the button clicked. With confirm, the
    /// affirmative button is not the default one.
    /// </summary>
    public class MensagemForm : Form
    {
        public MensagemForm(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, bool confirm)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Padding = new Padding(10);
            // Enlarges the inherited font by 15%, so an 8.25pt font becomes about 9.49pt.
            Font = new Font(Font.FontFamily, Font.Size * 1.15f);

            var table = new TableLayoutPanel { AutoSize = true, ColumnCount = 2, Dock = DockStyle.Fill };
            var image = IconOf(icon);
            if (image != null)
                table.Controls.Add(new PictureBox { Image = image.ToBitmap(), Size = image.Size, Margin = new Padding(0, 0, 10, 10) }, 0, 0);
            // A maximum width of 500 with height 0 wraps the text at 500 pixels and lets the label
            // grow downward without limit.
            table.Controls.Add(new Label { Text = text, AutoSize = true, MaximumSize = new Size(500, 0), Margin = new Padding(0, 0, 0, 10) }, 1, 0);

            var panel = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
            var results = ResultsOf(buttons);
            // The panel places its first control at the right edge, so adding the results in
            // reverse shows them left to right in list order. For YesNoCancel, Cancel is added
            // first and ends up rightmost, and Yes ends up leftmost.
            foreach (var result in Enumerable.Reverse(results))
                panel.Controls.Add(new Button { Text = TextOf(result), DialogResult = result, Name = result + "Button" });
            table.Controls.Add(panel, 0, 1);
            table.SetColumnSpan(panel, 2);
            Controls.Add(table);

            // Takes the first Cancel or No in the list. When neither is there, as for OK or
            // AbortRetryIgnore, this is None, the enum's default value.
            var cancel = results.FirstOrDefault(r => r == DialogResult.Cancel || r == DialogResult.No);
            // With confirm, Enter picks the negative answer; YesNo with confirm defaults to No,
            // and YesNoCancel to No. Without confirm, or with no negative button, the first result
            // is the default.
            var defaultResult = confirm && cancel != DialogResult.None ? cancel : results[0];
            var defaultButton = panel.Controls.OfType<Button>().First(b => b.DialogResult == defaultResult);
            AcceptButton = defaultButton;
            ActiveControl = defaultButton;
            // When cancel is None no button matches, so CancelButton is null and no button answers
            // Escape.
            CancelButton = panel.Controls.OfType<Button>().FirstOrDefault(b => b.DialogResult == cancel);
        }

        /// <summary>
        /// Any value not listed, OK included, gives a lone OK button.
        /// </summary>
        private static DialogResult[] ResultsOf(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel: return new[] { DialogResult.OK, DialogResult.Cancel };
                case MessageBoxButtons.AbortRetryIgnore: return new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
                case MessageBoxButtons.YesNoCancel: return new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
                case MessageBoxButtons.YesNo: return new[] { DialogResult.Yes, DialogResult.No };
                case MessageBoxButtons.RetryCancel: return new[] { DialogResult.Retry, DialogResult.Cancel };
                default: return new[] { DialogResult.OK };
            }
        }

        /// <summary>
        /// The ampersand makes the next letter the button's Alt access key.
        /// </summary>
        private static string TextOf(DialogResult result)
        {
            switch (result)
            {
                case DialogResult.Yes: return "&Sim";
                case DialogResult.No: return "&Não";
                case DialogResult.Cancel: return "&Cancelar";
                case DialogResult.Abort: return "&Anular";
                case DialogResult.Retry: return "&Repetir";
                case DialogResult.Ignore: return "&Ignorar";
                default: return "&OK";
            }
        }

        /// <summary>
        /// Error and Stop share Hand's value, Warning shares Exclamation's and Information shares
        /// Asterisk's, so they match these cases too. None gives null, and then no picture box is
        /// added.
        /// </summary>
        private static Icon IconOf(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Hand: return SystemIcons.Hand;
                case MessageBoxIcon.Question: return SystemIcons.Question;
                case MessageBoxIcon.Exclamation: return SystemIcons.Exclamation;
                case MessageBoxIcon.Asterisk: return SystemIcons.Asterisk;
                default: return null;
            }
        }
    }
}
