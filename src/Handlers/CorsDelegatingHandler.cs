/*
 * Asks the local user, once per origin, whether a cross-origin caller may use the services, and
 * stores the answer in a list of origin entries taken from the request's dependency scope.
 * Requests without an Origin header go straight to the inner handler. Preflight OPTIONS requests
 * are answered here with 200, and carry CORS headers only when the origin is allowed. Other
 * requests from refused origins get 403, while allowed ones pass through the inner handler and get
 * allow-origin and credentials headers added to its response.
 */
using Cydebex.Interop.Extensions;
using Cydebex.Interop.Models;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Cydebex.Interop.Handlers
{
    public class CorsDelegatingHandler : DelegatingHandler
    {
        /// <summary>
        /// Gives the window whose screen the permission prompt is shown on.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern System.IntPtr GetForegroundWindow();

        private const string Origin = "Origin";
        private const string AccessControlRequestMethod = "Access-Control-Request-Method";
        private const string AccessControlRequestHeaders = "Access-Control-Request-Headers";
        private const string AccessControlAllowOrigin = "Access-Control-Allow-Origin";
        private const string AccessControlAllowMethods = "Access-Control-Allow-Methods";
        private const string AccessControlAllowHeaders = "Access-Control-Allow-Headers";
        private const string AccessControlAllowCredentials = "Access-Control-Allow-Credentials";

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (request.Headers.Contains(Origin) == false) return base.SendAsync(request, cancellationToken);

            // Only the first Origin value is used, both for matching and for echoing back.
            string origin = request.Headers.GetValues(Origin).First();

            BindingList<AllowOriginModel> allowOrigins = request.GetDependencyScope().GetService<BindingList<AllowOriginModel>>();

            // Uri equality compares the parsed URIs; new Uri throws if the Origin value is not an
            // absolute URI.
            AllowOriginModel allowOrigin = allowOrigins.FirstOrDefault(f => f.Url == new System.Uri(origin));

            if (allowOrigin == null)
            {
                DialogResult result = Program.MessageBox(Screen.FromHandle(GetForegroundWindow()), $"Deseja permitir que \"{origin}\" acesse os serviços do Cydebex.Interop?", "Aviso", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

                allowOrigin = new AllowOriginModel { Url = new System.Uri(origin), Allowed = result == DialogResult.Yes };

                // Adding the decision, refused or not, means later lookups in the same list find
                // it and the user is not asked again.
                allowOrigins.Add(allowOrigin);
            }

            if (request.Method == HttpMethod.Options)
                return Task.Factory.StartNew(() =>
                {
                    // A refused origin still gets 200, but without Access-Control-Allow-Origin, so
                    // the browser blocks the follow-up request.
                    HttpResponseMessage response = request.CreateResponse(HttpStatusCode.OK);

                    if (allowOrigin.Allowed)
                    {
                        response.Headers.Add(AccessControlAllowOrigin, origin);
                        response.Headers.Add(AccessControlAllowCredentials, "true");

                        IEnumerable<string> requestMethods;
                        // The requested method and headers are echoed back as allowed, so an
                        // allowed origin may use any of them.
                        string requestMethod = request.Headers.TryGetValues(AccessControlRequestMethod, out requestMethods) ? requestMethods.FirstOrDefault() : null;

                        if (requestMethod != null) response.Headers.Add(AccessControlAllowMethods, requestMethod);

                        IEnumerable<string> requestHeaderValues;
                        string requestHeaders = request.Headers.TryGetValues(AccessControlRequestHeaders, out requestHeaderValues) ? string.Join(", ", requestHeaderValues) : null;

                        if (string.IsNullOrEmpty(requestHeaders) == false) response.Headers.Add(AccessControlAllowHeaders, requestHeaders);
                    }

                    return response;
                }, cancellationToken);

            // Refused non-preflight requests never reach the inner handler.
            if (allowOrigin.Allowed == false)
                return Task.FromResult(request.CreateResponse(HttpStatusCode.Forbidden));

            return base.SendAsync(request, cancellationToken).ContinueWith(t =>
            {
                // t.Result rethrows an inner-handler failure wrapped in an AggregateException.
                HttpResponseMessage resp = t.Result;

                if (allowOrigin.Allowed)
                {
                    resp.Headers.Add(AccessControlAllowOrigin, origin);
                    resp.Headers.Add(AccessControlAllowCredentials, "true");
                }

                return resp;
            }, cancellationToken);
        }
    }
}
