/*
 * Runs a local HTTPS Web API server next to a WinForms main form, and gives request code a way to
 * reach the UI thread. Main configures JSON output, routing, the action invoker and a CORS
 * handler. It then builds a DryIoc container tied to Web API, resolves the singleton MainForm into
 * the static _form, opens the server and runs the message loop until the form closes. Invoke, the
 * MessageBox overloads and SafeBindingList all marshal their work through _form, so they depend on
 * Main having set it. SafeBindingList loads a list from ConfiguracaoService, runs inserts and
 * removes on the form's thread, and writes the list back when disposed.
 */
using Cydebex.Interop.Extensions;
using Cydebex.Interop.Filters;
using Cydebex.Interop.Forms;
using Cydebex.Interop.Handlers;
using Cydebex.Interop.Models;
using Cydebex.Interop.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http.Formatting;
using System.Net.Security;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Windows.Forms;
using DryIoc;
using DryIoc.WebApi;
using Container = DryIoc.Container;
using IContainer = DryIoc.IContainer;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using static System.Environment;

namespace Cydebex.Interop
{
    public class Program
    {
        /// <summary>
        /// Per-user roaming application-data path ending in Cydebex.Interop\Files, computed once
        /// when the class is first used.
        /// </summary>
        public static string FilesFolder = Path.Combine(GetFolderPath(SpecialFolder.ApplicationData), "Cydebex.Interop", "Files");

        private static MainForm _form;

        /// <summary>
        /// Tries the 64-bit registry view first and falls back to the 32-bit view. It returns null
        /// when neither view has the key or value.
        /// </summary>
        public static string GetMachineGuid()
        {
            using (var registryKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64).OpenSubKey(@"SOFTWARE\Microsoft\Cryptography"))
            {
                var guid = registryKey?.GetValue("MachineGuid")?.ToString();
                if (!string.IsNullOrEmpty(guid))
                {
                    return guid;
                }
                // Reached when the 64-bit view has no key or holds an empty value. The 32-bit
                // result is returned as is, so it may still be null or empty.
                using (var registryKey32 = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32).OpenSubKey(@"SOFTWARE\Microsoft\Cryptography"))
                {
                    return registryKey32?.GetValue("MachineGuid")?.ToString();
                }
            }
        }

        /// <summary>
        /// _form is set in Main before the server opens. Calling this before then throws a
        /// NullReferenceException.
        /// </summary>
        public static T Invoke<T>(Func<Form, T> func) => (T)_form.Invoke(new Func<T>(() => func(_form)));

        /// <summary>
        /// Blocks until the action has run on the form's thread. It needs _form to be set, just
        /// like the generic overload.
        /// </summary>
        public static void Invoke(Action<Form> func) => _form.Invoke(new Action(() => func(_form)));

        /// <summary>
        /// The shorter overloads all lead to the full one, filling in the primary screen and/or
        /// _form as the owner.
        /// </summary>
        public static DialogResult MessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox(Screen.PrimaryScreen, _form, text, caption, buttons, icon);
        }

        public static DialogResult MessageBox(Screen screen, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox(screen, _form, text, caption, buttons, icon);
        }

        public static DialogResult MessageBox(Form form, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, bool confirm = false)
        {
            return MessageBox(Screen.PrimaryScreen, form, text, caption, buttons, icon, confirm);
        }

        /// <summary>
        /// On the owner's thread the dialog is shown directly. From any other thread,
        /// SetForegroundAttribute.SetForegroundWindow is called first, and its result is handed
        /// back to it in finally, so that second call runs even when the dialog throws.
        /// </summary>
        public static DialogResult MessageBox(Screen screen, Form form, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, bool confirm = false)
        {
            if (!form.InvokeRequired)
            {
                return MessageBoxCore(screen, form, text, caption, buttons, icon, confirm);
            }

            var activatedWindow = SetForegroundAttribute.SetForegroundWindow();
            try
            {
                return (DialogResult)form.Invoke(new Func<DialogResult>(() => MessageBoxCore(screen, form, text, caption, buttons, icon, confirm)));
            }
            finally
            {
                SetForegroundAttribute.SetForegroundWindow(activatedWindow);
            }
        }

        /// <summary>
        /// Centres the dialog in the screen's working area using integer division. For example, X
        /// 0, width 1920 and dialog width 400 give a left edge of (1920 - 400) / 2 = 760. The
        /// dialog is disposed once ShowDialog returns.
        /// </summary>
        private static DialogResult MessageBoxCore(Screen screen, IWin32Window form, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, bool confirm = false)
        {
            using (var mensagemForm = new MensagemForm(text, caption, buttons, icon, confirm))
            {
                mensagemForm.StartPosition = FormStartPosition.Manual;
                mensagemForm.Location = new Point(screen.WorkingArea.X + ((screen.WorkingArea.Width - mensagemForm.Width) / 2), screen.WorkingArea.Y + ((screen.WorkingArea.Height - mensagemForm.Height) / 2));
                return mensagemForm.ShowDialog(form);
            }
        }

        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Added process-wide with +=. A certificate with no policy errors always passes. One
            // with errors passes only when the sender is an HttpWebRequest whose URI is loopback;
            // any other sender is rejected.
            ServicePointManager.ServerCertificateValidationCallback += (sender, certificate, chain, errors) => errors == SslPolicyErrors.None || (sender as HttpWebRequest)?.RequestUri.IsLoopback == true;
            using (var config = new HttpsSelfHostConfiguration("https://localhost:1989/"))
            {
                // With the XML formatter gone, responses are JSON. The multipart formatter lets
                // actions bind multipart/form-data bodies.
                config.Formatters.Remove(config.Formatters.XmlFormatter);
                config.Formatters.Add(new MultipartFormDataFormatter());

                // Null properties are left out of responses, and property names are written in
                // camelCase.
                config.Formatters.JsonFormatter.SerializerSettings.NullValueHandling = NullValueHandling.Ignore;
                config.Formatters.JsonFormatter.SerializerSettings.ContractResolver = new CamelCasePropertyNamesContractResolver();

                // With the defaults, "/" maps to Home.Index and "/X" maps to X.Index.
                config.Routes.MapHttpRoute("Default", "{controller}/{action}", new { controller = "Home", action = "Index" });
                config.Services.Replace(typeof(IHttpActionInvoker), new ActionInvokers.StaThreadHttpActionInvoker());
                config.MessageHandlers.Add(new CorsDelegatingHandler());

                // Lifts the self-host's request size limit so bodies of up to int.MaxValue bytes
                // are accepted.
                config.MaxReceivedMessageSize = int.MaxValue;

                // ConfigureServices has to run before the server opens, so controllers and their
                // dependencies are registered before the first request.
                using (var container = new Container().WithWebApi(config))
                {
                    ConfigureServices(container);

                    using (var server = new System.Web.Http.SelfHost.HttpSelfHostServer(config))
                    {
                        // The form exists before the server opens, so a request that arrives early
                        // and goes through Program.Invoke or MessageBox does not find _form null. Its
                        // handle comes with Application.Run: made earlier, Mono at times does not end
                        // the loop on Sair.
                        _form = container.Resolve<MainForm>();
                        // Blocks until the server is listening. A failure to open comes out of
                        // Wait as an AggregateException and ends Main.
                        server.OpenAsync().Wait();
                        // Returns when the form closes. The using blocks then dispose the server,
                        // the container and the config, in that order.
                        Application.Run(_form);
                    }
                }
            }
        }

        /// <summary>
        /// Null until Main has resolved the form.
        /// </summary>
        public static MainForm MainForm => _form;

        /// <summary>
        /// allowDisposableTransient lets DryIoc hand out new disposable instances on each resolve
        /// without complaint. Disposing them is left to whoever resolved them.
        /// </summary>
        private static void ConfigureServices(IContainer container)
        {
            //form
            container.Register<MainForm>(Reuse.Singleton);

            //scanner
            container.Register<IServiceProvider, DryIocServiceProvider>();
            container.Register<ScannerForm>(setup: DryIoc.Setup.With(allowDisposableTransient: true));
            container.Register<ConfiguracaoService>(setup: DryIoc.Setup.With(allowDisposableTransient: true));
            container.Register<SetForegroundAttribute>(Reuse.Singleton);
            // Every Twain resolved is a new SafeTwain bound to the singleton MainForm, so its
            // driver calls are marshalled to the form's thread.
            container.RegisterDelegate(c => (Twain)new SafeTwain(c.Resolve<MainForm>()), setup: DryIoc.Setup.With(allowDisposableTransient: true));
            container.RegisterConfigurationList<TwainProfileModel>("Scanner");
            container.RegisterConfigurationList<AllowOriginModel>("AllowOrigin");

            //files
            container.Register<FilesFolderChangesWatcher>(Reuse.Singleton);
        }
    }

    /// <summary>
    /// The initial items come from ConfiguracaoService.GetValue, with an empty list passed as the
    /// default. Inserts and removes run on the form's thread through Program.Invoke, so they need
    /// _form to be set. The list owns the service passed in and disposes it.
    /// </summary>
    public class SafeBindingList<T> : BindingList<T>, IDisposable
    {
        private readonly ConfiguracaoService _configuracaoService;
        private readonly string _property;

        public SafeBindingList(ConfiguracaoService configuracaoService, string property) : base(configuracaoService.GetValue(property, new List<T>()))
        {
            _configuracaoService = configuracaoService;
            _property = property;
        }

        protected override void InsertItem(int index, T item)
        {
            Program.Invoke(_ => base.InsertItem(index, item));
        }

        protected override void RemoveItem(int index)
        {
            Program.Invoke(_ => base.RemoveItem(index));
        }

        public void Dispose()
        {
            // A snapshot of the current items is saved before the service is disposed; reversing
            // the order would write through a disposed service.
            _configuracaoService.SetValue(_property, this.ToList());
            _configuracaoService.Dispose();
        }
    }
}
