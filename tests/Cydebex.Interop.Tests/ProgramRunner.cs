using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Cydebex.Interop;
using Cydebex.Interop.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cydebex.Interop.Tests
{
    /// <summary>
    /// Runs the program through its own Main on an STA thread, with its settings and files in a
    /// temporary folder, and ends it through the tray menu's Sair.
    /// </summary>
    public sealed class ProgramRunner : IDisposable
    {
        public static readonly string Home = CreateHome();

        private readonly Thread _thread;
        private Exception _failure;

        public ProgramRunner(bool clearSettings = true)
        {
            if (clearSettings) File.Delete(Services.ConfiguracaoService.FilePath);
            var previous = Program.MainForm;
            _thread = new Thread(() =>
            {
                try
                {
                    typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
                }
                catch (Exception ex)
                {
                    _failure = ex;
                }
            });
            _thread.SetApartmentState(ApartmentState.STA);
            _thread.Start();
            Wait(() => _failure == null ? Program.MainForm != previous && Program.MainForm?.IsHandleCreated == true : throw _failure);
            // The form's loop runs once the server is open.
            var loop = Program.MainForm.BeginInvoke(new Action(() => { }));
            Wait(() => _failure == null ? loop.IsCompleted : throw _failure);
        }

        public HttpClient Http { get; } = new HttpClient(new HttpClientHandler { ServerCertificateCustomValidationCallback = (message, certificate, chain, errors) => message.RequestUri.IsLoopback }) { BaseAddress = new Uri("https://localhost:1989/"), Timeout = TimeSpan.FromSeconds(60) };

        /// <summary>
        /// Opens the Options window through the tray menu's Opções.
        /// </summary>
        public void OpenOptions() => Invoke(form => { Field<ToolStripMenuItem>("OpcoesToolStripMenuItem").PerformClick(); return form.Visible; });

        /// <summary>
        /// A private field of the main form, such as a control.
        /// </summary>
        public T Field<T>(string name) => (T)typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Program.MainForm);

        public T Invoke<T>(Func<MainForm, T> func) => Program.Invoke(form => func((MainForm)form));

        /// <summary>
        /// Starts an action on the UI thread without waiting for it, for one that opens a dialog.
        /// </summary>
        public void Post(Action<MainForm> action) => Program.MainForm.BeginInvoke(new Action(() => action(Program.MainForm)));

        /// <summary>
        /// Waits for a dialog of type T and returns it.
        /// </summary>
        public T Dialog<T>() where T : Form
        {
            T dialog = null;
            Wait(() => (dialog = Invoke(_ => Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible))) != null);
            return dialog;
        }

        /// <summary>
        /// Waits for the program's message box, clicks the button of the result and returns the
        /// box's text.
        /// </summary>
        public string Answer(DialogResult result)
        {
            var box = Dialog<MensagemForm>();
            var text = Invoke(_ =>
            {
                ((Button)box.Controls.Find(result + "Button", true)[0]).PerformClick();
                return string.Join(" ", All(box).OfType<Label>().Select(l => l.Text));
            });
            Wait(() => Invoke(_ => !Application.OpenForms.Cast<Form>().Contains(box)));
            return text;
        }

        public static System.Collections.Generic.IEnumerable<Control> All(Control control) => control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        /// <summary>
        /// Clicks the tray menu's Sair and tells whether the program ended.
        /// </summary>
        public bool Exit()
        {
            if (!_thread.IsAlive) return true;
            Func<MainForm, Form[]> dialogs = form => Application.OpenForms.Cast<Form>().Where(f => f != form && f.Visible).ToArray();
            while (Invoke(dialogs).FirstOrDefault() is Form dialog)
            {
                Post(form => dialog.Close());
                try
                {
                    Wait(() => !Invoke(dialogs).Contains(dialog), 10);
                }
                catch (TimeoutException)
                {
                    break;
                }
            }
            // A Sair handled while a closed dialog's loop unwinds ends only that loop under Mono,
            // so Sair is clicked again until the program ends.
            for (var attempt = 0; attempt < 10; attempt++)
            {
                try
                {
                    Post(form => Field<ToolStripMenuItem>("SairToolStripMenuItem").PerformClick());
                }
                catch (InvalidOperationException)
                {
                }
                if (_thread.Join(TimeSpan.FromSeconds(3))) return true;
            }
            return false;
        }

        public void Dispose()
        {
            Exit();
            Http.Dispose();
        }

        public static void Wait(Func<bool> condition, int seconds = 30)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end) throw new TimeoutException();
                Thread.Sleep(100);
            }
        }

        private static string CreateHome()
        {
            var home = Path.Combine(Path.GetTempPath(), "cydebex-tests-" + Guid.NewGuid().ToString("N"));
            var certificates = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "httplistener");
            var copy = Directory.CreateDirectory(Path.Combine(home, ".mono", "httplistener")).FullName;
            foreach (var file in Directory.GetFiles(certificates))
                File.Copy(file, Path.Combine(copy, Path.GetFileName(file)));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            // The desktop's opener (xdg-open) finds no program here and falls back to BROWSER,
            // which only marks the file it was given as opened.
            Environment.SetEnvironmentVariable("XDG_DATA_DIRS", home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
            Environment.SetEnvironmentVariable("BROWSER", "touch %s.opened");
            return home;
        }
    }
}
