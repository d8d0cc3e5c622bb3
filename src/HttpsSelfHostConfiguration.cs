/*
 * Self-host configuration for the Web API server that matches host names exactly, accepts messages
 * up to int.MaxValue bytes, and enables transport security for https base addresses.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Web.Http.SelfHost;
using System.Web.Http.SelfHost.Channels;

namespace Cydebex.Interop
{
    public class HttpsSelfHostConfiguration : HttpSelfHostConfiguration
    {
        public HttpsSelfHostConfiguration(string baseAddress) : base(baseAddress)
        {
            HostNameComparisonMode = HostNameComparisonMode.Exact;
            MaxReceivedMessageSize = int.MaxValue;
        }

        public HttpsSelfHostConfiguration(Uri baseAddress) : base(baseAddress)
        {
            HostNameComparisonMode = HostNameComparisonMode.Exact;
            MaxReceivedMessageSize = int.MaxValue;
        }

        protected override BindingParameterCollection OnConfigureBinding(HttpBinding httpBinding)
        {
            // Only the https scheme switches the binding to transport security; an http address
            // keeps the default security mode.
            if (BaseAddress.Scheme == "https")
                httpBinding.Security.Mode = HttpBindingSecurityMode.Transport;

            return base.OnConfigureBinding(httpBinding);
        }
    }
}
