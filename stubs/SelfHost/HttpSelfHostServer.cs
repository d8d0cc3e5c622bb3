// Stand-in for Microsoft.AspNet.WebApi.SelfHost (not served here): the members the program uses.
// HttpSelfHostServer listens with HttpListener and hands each request to Web API's HttpServer.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http.SelfHost.Channels;

namespace System.Web.Http.SelfHost
{
    public class HttpSelfHostConfiguration : HttpConfiguration
    {
        public HttpSelfHostConfiguration(string baseAddress) : this(new Uri(baseAddress)) { }

        public HttpSelfHostConfiguration(Uri baseAddress)
        {
            BaseAddress = baseAddress;
        }

        public Uri BaseAddress { get; }

        public HostNameComparisonMode HostNameComparisonMode { get; set; } = HostNameComparisonMode.StrongWildcard;

        public long MaxReceivedMessageSize { get; set; } = 65536;

        protected virtual BindingParameterCollection OnConfigureBinding(HttpBinding httpBinding) => new BindingParameterCollection();

        internal BindingParameterCollection ConfigureBinding(HttpBinding httpBinding) => OnConfigureBinding(httpBinding);
    }

    public class HttpSelfHostServer : HttpServer
    {
        private readonly HttpSelfHostConfiguration _configuration;
        private readonly HttpListener _listener = new HttpListener();

        public HttpSelfHostServer(HttpSelfHostConfiguration configuration) : base(configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// The binding's security mode picks http or https; an exact host name comparison keeps
        /// the base address's host, any other listens on every host name.
        /// </summary>
        public Task OpenAsync()
        {
            var binding = new HttpBinding();
            _configuration.ConfigureBinding(binding);
            var address = _configuration.BaseAddress;
            var scheme = binding.Security.Mode == HttpBindingSecurityMode.Transport ? "https" : "http";
            var host = _configuration.HostNameComparisonMode == HostNameComparisonMode.Exact ? address.Host : "+";
            _listener.Prefixes.Add($"{scheme}://{host}:{address.Port}{address.AbsolutePath.TrimEnd('/')}/");
            _listener.Start();
            Task.Run(Listen);
            return Task.FromResult(0);
        }

        private async Task Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }
                _ = Task.Run(() => Process(context));
            }
        }

        private async Task Process(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                // Only a declared Content-Length is checked against MaxReceivedMessageSize, so a
                // chunked body of any size gets through, while the self-host's WCF binding limits
                // the bytes it actually reads.
                if (context.Request.ContentLength64 > _configuration.MaxReceivedMessageSize)
                {
                    response.StatusCode = (int)HttpStatusCode.RequestEntityTooLarge;
                    return;
                }

                using (var request = new HttpRequestMessage(new HttpMethod(context.Request.HttpMethod), context.Request.Url))
                {
                    if (context.Request.HasEntityBody)
                        request.Content = new StreamContent(context.Request.InputStream);

                    foreach (var name in context.Request.Headers.AllKeys)
                    {
                        var values = context.Request.Headers.GetValues(name);
                        if (!request.Headers.TryAddWithoutValidation(name, values))
                            request.Content?.Headers.TryAddWithoutValidation(name, values);
                    }

                    using (var answer = await SendAsync(request, CancellationToken.None))
                    {
                        response.StatusCode = (int)answer.StatusCode;
                        AddHeaders(response, answer.Headers);

                        if (answer.Content != null)
                        {
                            AddHeaders(response, answer.Content.Headers);
                            var body = await answer.Content.ReadAsByteArrayAsync();
                            response.ContentLength64 = body.Length;
                            await response.OutputStream.WriteAsync(body, 0, body.Length);
                        }
                    }
                }
            }
            catch (Exception)
            {
                response.StatusCode = (int)HttpStatusCode.InternalServerError;
            }
            finally
            {
                response.Close();
            }
        }

        /// <summary>
        /// Content-Length is left out: HttpListener sets it from the body it is given.
        /// </summary>
        private static void AddHeaders(HttpListenerResponse response, HttpHeaders headers)
        {
            foreach (var header in headers.Where(h => h.Key != "Content-Length"))
                foreach (var value in header.Value)
                    response.AddHeader(header.Key, value);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _listener.IsListening)
                _listener.Close();
            base.Dispose(disposing);
        }
    }
}

namespace System.Web.Http.SelfHost.Channels
{
    public enum HttpBindingSecurityMode
    {
        None,
        Transport,
        TransportCredentialOnly
    }

    public class HttpBindingSecurity
    {
        public HttpBindingSecurityMode Mode { get; set; }
    }

    public class HttpBinding
    {
        public HttpBindingSecurity Security { get; } = new HttpBindingSecurity();
    }
}
