/*
 * Writes one email as a file instead of sending it over the network. The MailMessage is wrapped in
 * Message so it can pass through StatefulEmailSender as an IEmailMessage. PickupFolderSender then
 * unwraps it again and hands it to an SmtpClient that drops it into the folder.
 */
using System;
using System.IO;
using System.Net.Mail;
using Email.Contract;
using Mailing;

namespace Examples
{
    /// <summary>
    /// Sends one message through StatefulEmailSender. The wrapped sender is an SmtpClient that
    /// writes the message as an .eml file into a pickup folder, so no mail server is needed.
    /// </summary>
    internal static class EmailExample
    {
        internal static int Run(string[] args)
        {
            // args[0] is the command name, so exactly five more values are needed; any other count
            // prints the usage and exits with code 2.
            if (args.Length != 6)
            {
                Console.Error.WriteLine("usage: Examples.exe email <pickup folder> <from> <to> <subject> <body>");
                return 2;
            }
            // The full path is used because SmtpClient's pickup delivery accepts only an absolute
            // folder.
            string folder = Path.GetFullPath(args[1]);
            // CreateDirectory does nothing when the folder already exists, and pickup delivery
            // needs the folder to exist.
            Directory.CreateDirectory(folder);
            var sender = new StatefulEmailSender(new PickupFolderSender(folder));
            // The using block disposes the MailMessage once Send has returned.
            using (var mail = new MailMessage(args[2], args[3], args[4], args[5]))
            {
                sender.Send(new Message(mail));
            }
            sender.Dispose();
            Console.WriteLine("written to " + folder);
            return 0;
        }

        private sealed class Message : IEmailMessage
        {
            internal readonly MailMessage Mail;

            internal Message(MailMessage mail)
            {
                Mail = mail;
            }
        }

        private sealed class PickupFolderSender : IEmailSender
        {
            private readonly SmtpClient client;

            internal PickupFolderSender(string folder)
            {
                client = new SmtpClient { DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory, PickupDirectoryLocation = folder };
            }

            public void Send(IEmailMessage message)
            {
                // This cast works only for this example's Message type; any other IEmailMessage
                // throws InvalidCastException.
                client.Send(((Message)message).Mail);
            }

            public void Dispose()
            {
                client.Dispose();
            }
        }
    }
}
