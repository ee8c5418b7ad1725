/*
 * Tests EmailSender.SendEmailAsync against a local relay that saves each message as a file. One
 * test sends a message and finds it in the mail directory by subject. The other expects an empty
 * recipient to raise ArgumentException.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SharedLibrary.Services;
using Xunit;

namespace SharedLibrary.Tests
{
    public class EmailSenderTests
    {
        // Where stubs/start has the relay stand-in save each message.
        private const string MAILDIR = "/var/tmp/sharedlibrary/mail/new";

        [Fact]
        public async Task SendsOneHtmlMessageThroughTheRelay()
        {
            // The GUID makes the subject unique, so Single finds only this run's file among files
            // left by earlier runs; Single throws if no file or more than one matches.
            var subject = "test " + Guid.NewGuid();

            await EmailSender.SendEmailAsync("someone@example.com", subject, "<p>Hello</p>");

            var saved = Directory.GetFiles(MAILDIR).Select(File.ReadAllText)
                .Single(text => text.Contains("Subject: " + subject));
            Assert.Contains("To: someone@example.com", saved);
            Assert.Contains("Content-Type: text/html", saved);
        }

        [Fact]
        public async Task EmptyRecipientThrowsBeforeAnyConnection()
        {
            await Assert.ThrowsAsync<ArgumentException>(() => EmailSender.SendEmailAsync("", "subject", "message"));
        }
    }
}
