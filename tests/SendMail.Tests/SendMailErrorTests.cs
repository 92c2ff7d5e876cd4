using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;

using MailServerStub;
using MimeKit;
using SendMailX;
using Xunit;

namespace SendMail.Tests
{
    public class SendMailErrorTests
    {
        private static readonly List<MimeMessage> Received = new List<MimeMessage>();

        /// <summary>
        /// A fresh temporary directory keeps the file name exactly report.txt, which AssertAttached
        /// checks.
        /// </summary>
        private static readonly string Attach = Path.Combine(Directory.CreateTempSubdirectory().FullName, "report.txt");

        static SendMailErrorTests()
        {
            // The stand-in, as App.config names it: localhost:2526, sender@mail.example / secret.
            X509Certificate2 certificate = MailServer.Start(2526, "sender@mail.example", "secret", Path.GetTempFileName(), Received.Add);
#pragma warning disable SYSLIB0014
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, errors) => certificate.Equals(cert);
#pragma warning restore SYSLIB0014
            File.WriteAllText(Attach, "rows: 42");
        }

        public SendMailErrorTests()
        {
            // xUnit makes a new instance for each test, so this clears any mail left by the
            // previous test.
            Received.Clear();
        }

        private static MimeMessage AssertReceived(string to, string titleSend, string subjectSend, string msgX)
        {
            MimeMessage message = Assert.Single(Received);
            Assert.Equal(to, message.To.ToString());
            Assert.Equal("\"" + titleSend + "\" <sender@mail.example>", message.From.ToString());
            // Only the start of the subject is fixed; whatever follows the separator is not
            // checked.
            Assert.StartsWith(subjectSend + " - ", message.Subject);
            Assert.Equal(msgX, message.TextBody.TrimEnd());
            return message;
        }

        private static void AssertAttached(MimeMessage message)
        {
            MimePart attachment = Assert.IsType<MimePart>(Assert.Single(message.Attachments));
            Assert.Equal("report.txt", attachment.FileName);
            Assert.Equal("rows: 42", new StreamReader(attachment.Content.Open()).ReadToEnd());
        }

        [Fact]
        public void SendMSendsErrorNoticeToDefaultAddresses()
        {
            SendMailError.SendM("Disk full");
            AssertReceived("first@mail.example, second@mail.example", "Notifier Send Mail", "Center Info Error - NOTIFIER", "Disk full");
        }

        [Fact]
        public void SendMWithTitleAndSubjectSendsToDefaultAddresses()
        {
            SendMailError.SendM("Job failed", "Billing job", "Nightly run");
            AssertReceived("first@mail.example, second@mail.example", "Billing job", "Nightly run", "Job failed");
        }

        [Fact]
        public void SendMToAddressSendsToGivenAddresses()
        {
            // Semicolon-separated recipients must arrive as two addresses, which MimeKit lists
            // joined by a comma and a space.
            SendMailError.SendMToAddress("Job failed", "ops@mail.example;dev@mail.example", "Billing job", "To ops");
            AssertReceived("ops@mail.example, dev@mail.example", "Billing job", "To ops", "Job failed");
        }

        [Fact]
        public void SendMWithAttachmentSendsFileToDefaultAddresses()
        {
            SendMailError.SendM("See report", "Billing job", "Report", Attach);
            AssertAttached(AssertReceived("first@mail.example, second@mail.example", "Billing job", "Report", "See report"));
        }

        [Fact]
        public void SendMWithAttachmentSendsFileToGivenAddresses()
        {
            SendMailError.SendM("See report", "ops@mail.example", "Billing job", "Report to ops", Attach);
            AssertAttached(AssertReceived("ops@mail.example", "Billing job", "Report to ops", "See report"));
        }

        [Fact]
        public void SendMWithMissingAttachmentThrowsAndDeliversNothing()
        {
            string missing = Attach + ".missing";
            Exception ex = Assert.Throws<Exception>(() => SendMailError.SendM("See report", "Billing job", "Report", missing));
            Assert.Contains(missing, ex.Message);
            Assert.Empty(Received);
        }
    }
}
