/*
 * Sends plain-text notification emails through an SMTP server whose host, port, login and default
 * recipients come from application settings read once, when the class is first used. Each public
 * static method follows the same path. It checks that the configured login looks like an email
 * address and builds an SSL SmtpClient with those credentials. It then fills a MailMessage with a
 * fixed sender address, semicolon-separated recipients, a subject stamped with the current time
 * and the given body, and sends it synchronously. Overloads differ in sender display name and
 * subject, in where recipients come from, and in whether one file is attached. No method writes
 * the static settings, so calls can come in any order.
 */
using System;
using System.Text;

using System.Net.Mail;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

using System.Text.RegularExpressions;

namespace SendMailX
{
    /// <summary>
    /// All settings are read in static field initializers, and only the server key has a fallback.
    /// A missing key, or a mailPort value that is not an integer, therefore fails when the type is
    /// first touched, before any send method body runs.
    /// </summary>
    public class SendMailError
    {
        /// <summary>
        /// Server SMTP
        /// </summary>
        private static string _mailServer = System.Configuration.ConfigurationManager.AppSettings["mailServer"] ?? "smtp.gmail.com";

        /// <summary>
        /// Mail port
        /// </summary>
        private static int _mailPort = int.Parse(System.Configuration.ConfigurationManager.AppSettings["mailPort"].ToString());

        /// <summary>
        /// mail acc
        /// </summary>
        private static string _user = System.Configuration.ConfigurationManager.AppSettings["user"].ToString();

        /// <summary>
        /// Password
        /// </summary>
        private static string _pass = System.Configuration.ConfigurationManager.AppSettings["pass"].ToString();

        /// <summary>
        /// Address MailDefault
        /// </summary>
        private static string _addressMail2 = System.Configuration.ConfigurationManager.AppSettings["addressMail2"].ToString();

        /// <summary>
        /// Method Send Mail[Default]
        /// </summary>
        public static void SendM(string msgX)
        {
            System.Text.RegularExpressions.Regex regx = new System.Text.RegularExpressions.Regex("\\w+([-+.']\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*");
            bool pass = regx.IsMatch(_user);

            if (string.IsNullOrEmpty(_mailPort.ToString()) && string.IsNullOrEmpty(_user) && string.IsNullOrEmpty(_pass) && string.IsNullOrEmpty(_addressMail2))
            {
            }
            else
            {
                // When the login fails the shape check, the method returns without sending and
                // without any error, so callers cannot tell a skipped mail from a sent one.
                if (pass == false)
                {
                    return;
                }

                // A new client is built on every call from the static settings. With EnableSsl set
                // below, the server on _mailPort must accept an encrypted connection or Send
                // fails.
                SmtpClient mailClient = new SmtpClient(_mailServer, _mailPort);
                mailClient.Timeout = 15000; // 15 giay
                mailClient.Credentials = new NetworkCredential(_user, _pass);
                mailClient.EnableSsl = true;

                MailMessage mailSend = new MailMessage();

                string[] address = _addressMail2.Split(';');

                try
                {
                    // The sender address is the fixed one below, not _user. Only the display name
                    // varies between overloads, and UTF8 lets that name carry non-ASCII text.
                    mailSend.From = new MailAddress("sender@mail.example", "Notifier Send Mail", System.Text.Encoding.UTF8);

                    for (int i = 0; i < address.Length; i++)
                    {
                        mailSend.To.Add(address[i]);
                    }

                    // DateTime.Now is formatted by the current culture, so the subject suffix
                    // follows the machine's locale settings.
                    mailSend.Subject = "Center Info Error - NOTIFIER - " + System.DateTime.Now;
                    mailSend.Body = msgX;
                    // OnFailure asks the server to return a delivery status notice only when
                    // delivery fails.
                    mailSend.DeliveryNotificationOptions = DeliveryNotificationOptions.OnFailure;

                    mailClient.Send(mailSend);
                }
                catch (Exception ex)
                {
                    // Callers receive a plain Exception carrying only the original message. Its
                    // type, stack trace and inner details are dropped.
                    throw new Exception(ex.Message);
                }
            }
        }

        /// <summary>
        /// Method Send Mail[Default]
        /// </summary>
        public static void SendM(string msgX, string titleSend, string subjectSend)
        {
            // Same flow as the one-argument overload, except that the caller supplies the sender
            // display name and the subject prefix.
            Regex regx = new Regex("\\w+([-+.']\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*");
            bool pass = regx.IsMatch(_user);

            if (string.IsNullOrEmpty(_mailPort.ToString()) && string.IsNullOrEmpty(_user) && string.IsNullOrEmpty(_pass) && string.IsNullOrEmpty(_addressMail2))
            {
            }
            else
            {
                if (pass == false)
                {
                    return;
                }

                SmtpClient mailClient = new SmtpClient(_mailServer, _mailPort);
                mailClient.Timeout = 15000; // 15 giay
                mailClient.Credentials = new NetworkCredential(_user, _pass);
                mailClient.EnableSsl = true;

                MailMessage mailSend = new MailMessage();

                string[] address = _addressMail2.Split(';');

                try
                {
                    mailSend.From = new MailAddress("sender@mail.example", titleSend, System.Text.Encoding.UTF8);

                    for (int i = 0; i < address.Length; i++)
                    {
                        mailSend.To.Add(address[i]);
                    }

                    // For example, subjectSend "Backup" gives "Backup - " followed by the local
                    // date and time.
                    mailSend.Subject = subjectSend + " - " + System.DateTime.Now;
                    mailSend.Body = msgX;
                    mailSend.DeliveryNotificationOptions = DeliveryNotificationOptions.OnFailure;

                    // Errors from the client or message setup above the try propagate unchanged;
                    // only failures from here back to the start of the try are rewrapped.
                    mailClient.Send(mailSend);
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            }
        }

        /// <summary>
        /// Method Send Mail[Addesss]
        /// </summary>
        public static void SendMToAddress(string msgX, string toaddress, string titleSend, string subjectSend)
        {
            System.Text.RegularExpressions.Regex regx = new System.Text.RegularExpressions.Regex("\\w+([-+.']\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*");
            bool pass = regx.IsMatch(_user);

            if (string.IsNullOrEmpty(_mailPort.ToString()) && string.IsNullOrEmpty(_user) && string.IsNullOrEmpty(_pass) && string.IsNullOrEmpty(_addressMail2))
            {
            }
            else
            {
                if (pass == false)
                {
                    return;
                }

                SmtpClient mailClient = new SmtpClient(_mailServer, _mailPort);
                mailClient.Timeout = 15000; // 15 giay
                mailClient.Credentials = new NetworkCredential(_user, _pass);
                mailClient.EnableSsl = true;

                MailMessage mailSend = new MailMessage();

                // Recipients come from the toaddress argument instead of the configured list, in
                // the same semicolon format. A null toaddress throws here, outside the try, so
                // that exception is not rewrapped.
                string[] address = toaddress.Split(';');

                try
                {
                    mailSend.From = new MailAddress("sender@mail.example", titleSend, System.Text.Encoding.UTF8);

                    for (int i = 0; i < address.Length; i++)
                    {
                        mailSend.To.Add(address[i]);
                    }

                    mailSend.Subject = subjectSend + " - " + System.DateTime.Now;
                    mailSend.Body = msgX;
                    mailSend.DeliveryNotificationOptions = DeliveryNotificationOptions.OnFailure;

                    // Send blocks until the server answers or the 15 s timeout passes. A timeout
                    // raises an SmtpException, which the catch turns into a plain Exception.
                    mailClient.Send(mailSend);
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            }
        }

        /// <summary>
        /// Method Send Mail[Attach]
        /// </summary>
        public static void SendM(string msgX, string titleSend, string subjectSend, string pathToFileAttach)
        {
            System.Text.RegularExpressions.Regex regx = new System.Text.RegularExpressions.Regex("\\w+([-+.']\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*");
            bool pass = regx.IsMatch(_user);

            if (string.IsNullOrEmpty(_mailPort.ToString()) && string.IsNullOrEmpty(_user) && string.IsNullOrEmpty(_pass) && string.IsNullOrEmpty(_addressMail2))
            {
            }
            else
            {
                if (pass == false)
                {
                    return;
                }

                SmtpClient mailClient = new SmtpClient(_mailServer, _mailPort);
                mailClient.Timeout = 15000; // 15 giay
                mailClient.Credentials = new NetworkCredential(_user, _pass);
                mailClient.EnableSsl = true;

                MailMessage mailSend = new MailMessage();

                // Like the three-argument overload, this one sends to the configured default list;
                // it only adds one attached file.
                string[] address = _addressMail2.Split(';');

                try
                {
                    mailSend.From = new MailAddress("sender@mail.example", titleSend, System.Text.Encoding.UTF8);

                    for (int i = 0; i < address.Length; i++)
                    {
                        mailSend.To.Add(address[i]);
                    }

                    mailSend.Subject = subjectSend + " - " + System.DateTime.Now;
                    mailSend.Body = msgX;
                    mailSend.DeliveryNotificationOptions = DeliveryNotificationOptions.OnFailure;

                    // Add file attach.
                    mailSend.Attachments.Add(new System.Net.Mail.Attachment(pathToFileAttach));

                    // The Attachment constructor above opens pathToFileAttach when it runs, so a
                    // missing or unreadable file throws before Send is reached and is rewrapped by
                    // the catch.
                    mailClient.Send(mailSend);
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            }
        }

        /// <summary>
        /// Method Send Mail[Attach]
        /// </summary>
        public static void SendM(string msgX, string toaddress, string titleSend, string subjectSend, string pathToFileAttach)
        {
            // Combines the explicit toaddress list of SendMToAddress with the single-file
            // attachment of the four-argument overload.
            System.Text.RegularExpressions.Regex regx = new System.Text.RegularExpressions.Regex("\\w+([-+.']\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*");
            bool pass = regx.IsMatch(_user);

            if (string.IsNullOrEmpty(_mailPort.ToString()) && string.IsNullOrEmpty(_user) && string.IsNullOrEmpty(_pass) && string.IsNullOrEmpty(_addressMail2))
            {
            }
            else
            {
                if (pass == false)
                {
                    return;
                }

                SmtpClient mailClient = new SmtpClient(_mailServer, _mailPort);
                mailClient.Timeout = 15000; // 15 giay
                mailClient.Credentials = new NetworkCredential(_user, _pass);
                mailClient.EnableSsl = true;

                MailMessage mailSend = new MailMessage();

                // A null toaddress fails at Split outside the try, while an empty segment fails
                // later inside it at To.Add.
                string[] address = toaddress.Split(';');

                try
                {
                    mailSend.From = new MailAddress("sender@mail.example", titleSend, System.Text.Encoding.UTF8);

                    for (int i = 0; i < address.Length; i++)
                    {
                        mailSend.To.Add(address[i]);
                    }

                    mailSend.Subject = subjectSend + " - " + System.DateTime.Now;
                    mailSend.Body = msgX;
                    mailSend.DeliveryNotificationOptions = DeliveryNotificationOptions.OnFailure;

                    // Add file attach.
                    mailSend.Attachments.Add(new System.Net.Mail.Attachment(pathToFileAttach));

                    // The message carries the body and one attachment. A server that rejects the
                    // size or a recipient raises an SmtpException, which reaches the caller only
                    // as its message text.
                    mailClient.Send(mailSend);
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            }
        }
    }
}
