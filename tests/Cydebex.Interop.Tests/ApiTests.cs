/*
 * Drives the running program over HTTP to check three behaviours. First, a new Origin is put to
 * the user in a dialog whose answer gives either CORS headers or 403, and both answers land in the
 * options grid. Second, stored scanner profiles come back as camel-case JSON, with an unset
 * supportedSize left out rather than written as null. Third, a [SetForeground] action sees the
 * program's window in front while it runs, and the earlier window is back in front afterwards.
 * ForegroundProbeController gives the last test such an action, reporting the handle stored under
 * PREVHWND and the one in front during the call.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Windows.Forms;
using Cydebex.Interop.Filters;
using Cydebex.Interop.Models;
using Cydebex.Interop.Services;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Cydebex.Interop.Tests
{
    /// <summary>
    /// A [SetForeground] action that tells what the filter kept and who was in front during it.
    /// </summary>
    public class ForegroundProbeController : ApiController
    {
        [HttpGet]
        [SetForeground]
        public IHttpActionResult Probe()
        {
            // Read inside the action, so it shows the window the filter put in front before the
            // action ran.
            var during = SetForegroundAttribute.SetForegroundWindow();
            // The stored handle is boxed as IntPtr, so it is unboxed as IntPtr before widening to
            // long. Both values go out as JSON numbers that the test compares with handles.
            return Ok(new { Previous = (long)(IntPtr)Request.Properties["PREVHWND"], During = (long)during });
        }
    }

    public class ApiTests
    {
        /// <summary>
        /// The path is relative, so runner.Http must carry a base address for it to resolve.
        /// </summary>
        private static HttpRequestMessage Request(HttpMethod method, string origin) => new HttpRequestMessage(method, "Twain/Profiles") { Headers = { { "Origin", origin } } };

        [Fact]
        public void NewOriginIsAskedAndTheAnswerAllowsOrDenies()
        {
            using (var runner = new ProgramRunner())
            {
                // The request is only started here: the program holds it until the permission
                // dialog is answered, so the test answers first and reads Result afterwards.
                var allowed = runner.Http.SendAsync(Request(HttpMethod.Get, "https://allowed.example.com"));
                // Answer returns the dialog's text, checked before the held reply is read.
                Assert.Contains("Deseja permitir que \"https://allowed.example.com\" acesse os serviços do Cydebex.Interop?", runner.Answer(DialogResult.Yes));
                var response = allowed.Result;
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.Equal("https://allowed.example.com", response.Headers.GetValues("Access-Control-Allow-Origin").Single());
                Assert.Equal("true", response.Headers.GetValues("Access-Control-Allow-Credentials").Single());

                // The origin is now allowed, so no dialog comes: the preflight is answered at once
                // and echoes the requested method and headers.
                var preflight = Request(HttpMethod.Options, "https://allowed.example.com");
                preflight.Headers.Add("Access-Control-Request-Method", "POST");
                preflight.Headers.Add("Access-Control-Request-Headers", "content-type");
                response = runner.Http.SendAsync(preflight).Result;
                Assert.Equal("POST", response.Headers.GetValues("Access-Control-Allow-Methods").Single());
                Assert.Equal("content-type", response.Headers.GetValues("Access-Control-Allow-Headers").Single());

                // A second new origin is answered No, which gives 403 and no
                // Access-Control-Allow-Origin header.
                var denied = runner.Http.SendAsync(Request(HttpMethod.Get, "https://denied.example.com"));
                runner.Answer(DialogResult.No);
                response = denied.Result;
                Assert.Equal(HttpStatusCode.Forbidden, response.StatusCode);
                Assert.False(response.Headers.Contains("Access-Control-Allow-Origin"));

                // Both answers are stored: the grid lists each origin with its Allowed flag, in
                // the order they were asked.
                runner.OpenOptions();
                var origins = runner.Invoke(form => runner.Field<DataGridView>("AllowOriginDataGridView").Rows.Cast<DataGridViewRow>().Select(r => (AllowOriginModel)r.DataBoundItem).ToList());
                Assert.Equal(new[] { (new Uri("https://allowed.example.com"), true), (new Uri("https://denied.example.com"), false) }, origins.Select(o => (o.Url, o.Allowed)));
            }
        }

        [Fact]
        public void ProfilesAreAnsweredAsCamelCaseJson()
        {
            // The file is deleted before the profile is set, so just this one profile is stored,
            // which Single() below relies on. clearSettings: false keeps it for the program.
            using (var settings = new ConfiguracaoService())
            {
                System.IO.File.Delete(ConfiguracaoService.FilePath);
                settings.SetValue("Scanner", new[] { new TwainProfileModel { Id = Guid.NewGuid(), Description = "Frente", ScannerId = 1, DpiX = 300 } });
            }

            using (var runner = new ProgramRunner(clearSettings: false))
            {
                var profile = (JObject)JArray.Parse(runner.Http.GetStringAsync("Twain/Profiles").Result).Single();

                Assert.Equal("Frente", (string)profile["description"]);
                // DpiX was set to 300 and comes back under the camel-case name dpiX.
                Assert.Equal(300, (float)profile["dpiX"]);
                Assert.Null(profile["supportedSize"]);
            }
        }

        [Fact]
        public void SetForegroundKeepsTheWindowInFrontAndGivesItBackAfterTheAction()
        {
            using (var runner = new ProgramRunner())
            {
                // Any handle other than the form's will do; it is recorded as the foreground
                // window before the request.
                var other = new IntPtr(4242);
                SetForegroundAttribute.SetForegroundWindow(other);

                var probe = JObject.Parse(runner.Http.GetStringAsync("ForegroundProbe/Probe").Result);

                // previous is the handle set before the call, during is the program's own form,
                // and once the action ends the earlier handle is in front again.
                Assert.Equal(other.ToInt64(), (long)probe["previous"]);
                Assert.Equal(runner.Invoke(form => form.Handle).ToInt64(), (long)probe["during"]);
                Assert.Equal(other, SetForegroundAttribute.SetForegroundWindow());
            }
        }
    }
}
