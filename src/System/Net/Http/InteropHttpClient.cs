/*
 * An HttpClient that sends a fixed user agent and a Bearer authorization header with the given
 * token on each request; the second constructor also sets the base address.
 */
using System;
using System.Net.Http.Headers;

namespace System.Net.Http
{
    public class InteropHttpClient : HttpClient
    {
        public InteropHttpClient(string token)
        {
            DefaultRequestHeaders.UserAgent.TryParseAdd("Cydebex.Interop");
            DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }

        public InteropHttpClient(Uri baseAddress, string token) : this(token)
        {
            BaseAddress = baseAddress;
        }
    }
}
