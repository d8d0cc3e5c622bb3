// Stand-in for a time-stamp authority (RFC 3161 over HTTP) on loopback, for trying and testing
// the signing's TSA path: it answers each time-stamp query with a token signed by a key and
// certificate (extended key usage timeStamping) that it makes when it starts.
// Run: mono TsaServer.exe [port]   (then TsaUrl=http://127.0.0.1:port/)
using System;
using System.IO;
using System.Net;
using System.Threading;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.Utilities.Collections;
using Org.BouncyCastle.X509;

namespace Cydebex.Interop.Stubs
{
    public sealed class TimeStampServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly TimeStampResponseGenerator _generator;
        private long _serial;

        public TimeStampServer(int port)
        {
            var keys = new RsaKeyPairGenerator();
            keys.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
            var key = keys.GenerateKeyPair();

            var name = new X509Name("CN=Cydebex TSA de teste");
            var certificates = new X509V3CertificateGenerator();
            certificates.SetSerialNumber(BigInteger.One);
            certificates.SetIssuerDN(name);
            certificates.SetSubjectDN(name);
            certificates.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            certificates.SetNotAfter(DateTime.UtcNow.AddYears(1));
            certificates.SetPublicKey(key.Public);
            certificates.AddExtension(X509Extensions.ExtendedKeyUsage, true, new ExtendedKeyUsage(KeyPurposeID.id_kp_timeStamping));
            Certificate = certificates.Generate(new Asn1SignatureFactory("SHA256WithRSA", key.Private));

            var tokens = new TimeStampTokenGenerator(key.Private, Certificate, TspAlgorithms.Sha256, "1.2.3.4.1");
            tokens.SetCertificates(CollectionUtilities.CreateStore(new[] { Certificate }));
            _generator = new TimeStampResponseGenerator(tokens, TspAlgorithms.Allowed);

            Url = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            _listener.BeginGetContext(Answer, null);
        }

        public string Url { get; }

        public X509Certificate Certificate { get; }

        public int Answered => (int)Interlocked.Read(ref _serial);

        private void Answer(IAsyncResult result)
        {
            HttpListenerContext context;
            try { context = _listener.EndGetContext(result); } catch { return; }
            _listener.BeginGetContext(Answer, null);

            using (var body = new MemoryStream())
            {
                // Any HTTP method and content type is taken as a query here, though RFC 3161 sends
                // the query as a POST of type application/timestamp-query.
                context.Request.InputStream.CopyTo(body);
                var reply = _generator.Generate(new TimeStampRequest(body.ToArray()), BigInteger.ValueOf(Interlocked.Increment(ref _serial)), DateTime.UtcNow).GetEncoded();
                context.Response.ContentType = "application/timestamp-reply";
                context.Response.OutputStream.Write(reply, 0, reply.Length);
            }
            context.Response.Close();
        }

        public void Dispose() => _listener.Close();

        public static void Main(string[] args)
        {
            using (var server = new TimeStampServer(args.Length > 0 ? int.Parse(args[0]) : 8318))
            {
                Console.WriteLine("TSA em " + server.Url);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
