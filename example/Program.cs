/*
 * Turns command-line arguments into one SendMailError call. The first argument is the message
 * body, and whether --title, --to and --attach are given chooses which overload runs before Sent.
 * is printed.
 */
using System;

using SendMailX;

namespace Example
{
    public class Program
    {
        /// <summary>
        /// Example message [--to address] [--title name --subject subject] [--attach path]
        /// </summary>
        public static void Main(string[] args)
        {
            string msgX = args[0];
            string toaddress = Option(args, "--to");
            string titleSend = Option(args, "--title");
            string subjectSend = Option(args, "--subject");
            string pathToFileAttach = Option(args, "--attach");

            // Without --title the message goes alone, and any --to, --subject or --attach given is
            // ignored.
            if (titleSend == null)
            {
                SendMailError.SendM(msgX);
            }
            else if (pathToFileAttach == null && toaddress == null)
            {
                SendMailError.SendM(msgX, titleSend, subjectSend);
            }
            else if (pathToFileAttach == null)
            {
                SendMailError.SendMToAddress(msgX, toaddress, titleSend, subjectSend);
            }
            else if (toaddress == null)
            {
                SendMailError.SendM(msgX, titleSend, subjectSend, pathToFileAttach);
            }
            else
            {
                SendMailError.SendM(msgX, toaddress, titleSend, subjectSend, pathToFileAttach);
            }
            Console.WriteLine("Sent.");
        }

        private static string Option(string[] args, string name)
        {
            int i = Array.IndexOf(args, name);
            // Yields the word after the flag, or null when the flag is absent, last, or at index
            // 0, where the message sits; for Example --title Job, --title is at 1 and Job is
            // returned.
            return i > 0 && i + 1 < args.Length ? args[i + 1] : null;
        }
    }
}
