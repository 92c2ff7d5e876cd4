// Stand-in for the mail server that SendMailError sends to (smtp.gmail.com), for runs and tests on this machine:
// an SMTP server on 127.0.0.1, built on the SmtpServer package. It offers STARTTLS with a self-signed certificate
// for localhost, made when it starts and written as PEM so that a client can trust it, requires AUTH LOGIN with the
// user and password it was started with, and shows each message it receives.
using System;
using System.Buffers;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;

using MimeKit;
using SmtpServer;
using SmtpServer.Authentication;
using SmtpServer.ComponentModel;
using SmtpServer.Protocol;
using SmtpServer.Storage;

namespace MailServerStub
{
    public class MailServer : IMessageStore
    {
        private readonly Action<MimeMessage> _received;

        private MailServer(Action<MimeMessage> received)
        {
            _received = received;
        }

        /// <summary>
        /// Start on 127.0.0.1:port, write the certificate to pemPath, hand each message received to received
        /// </summary>
        public static X509Certificate2 Start(int port, string user, string pass, string pemPath, Action<MimeMessage> received)
        {
            CertificateRequest request = new CertificateRequest("CN=localhost", RSA.Create(2048), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
            names.AddDnsName("localhost");
            request.CertificateExtensions.Add(names.Build());
            X509Certificate2 certificate = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
            File.WriteAllText(pemPath, certificate.ExportCertificatePem());

            ISmtpServerOptions options = new SmtpServerOptionsBuilder()
                .ServerName("localhost")
                .Endpoint(e => e.Endpoint(new IPEndPoint(IPAddress.Loopback, port)).Certificate(certificate).AuthenticationRequired())
                .Build();

            ServiceProvider services = new ServiceProvider();
            // Only the one user and password given to Start are accepted, and SaveAsync answers OK
            // to every message whatever its sender or recipients.
            services.Add(new DelegatingUserAuthenticator((u, p) => u == user && p == pass));
            services.Add(new MailServer(received));
            _ = new SmtpServer.SmtpServer(options, services).StartAsync(CancellationToken.None);
            return certificate;
        }

        public Task<SmtpResponse> SaveAsync(ISessionContext context, IMessageTransaction transaction, ReadOnlySequence<byte> buffer, CancellationToken cancellationToken)
        {
            _received(MimeMessage.Load(new MemoryStream(buffer.ToArray())));
            return Task.FromResult(SmtpResponse.Ok);
        }

        /// <summary>
        /// Show a message received: From, To, Subject, body and each attachment's file name
        /// </summary>
        private static void Show(MimeMessage message)
        {
            Console.WriteLine("From: " + message.From + "\nTo: " + message.To + "\nSubject: " + message.Subject + "\n\n" + message.TextBody);
            foreach (MimeEntity attachment in message.Attachments)
            {
                Console.WriteLine("Attachment: " + ((attachment as MimePart)?.FileName ?? attachment.ContentType.Name));
            }
            Console.WriteLine(new string('-', 40));
        }

        /// <summary>
        /// MailServer port user pass pemPath
        /// </summary>
        public static void Main(string[] args)
        {
            Start(int.Parse(args[0]), args[1], args[2], args[3], Show);
            Console.WriteLine("Mail server stand-in on 127.0.0.1:" + args[0] + ", certificate in " + args[3]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
