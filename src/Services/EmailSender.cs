/*
 * Sends one HTML email over SMTP using the defaults of a freshly created
 * BaseEmailSenderConfiguration. Each call builds its own client and message and disposes both once
 * the send finishes.
 */
using SharedLibrary.Model;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Threading.Tasks;

namespace SharedLibrary.Services
{
    public class EmailSender
    {
        public static async Task SendEmailAsync(string to, string subject, string message)
        {
            var config = new BaseEmailSenderConfiguration();

            // The sender address also serves as the SMTP login name, through from.Address below.
            MailAddress from = new MailAddress(config.Email, config.DisplayName, Encoding.UTF8);

            // Configure the SMTP client.
            using SmtpClient client = new SmtpClient();

            // Server details
            client.Host = config.Host;
            client.Port = config.Port;
            client.EnableSsl = config.EnableSsl;

            // Delivery method
            client.DeliveryMethod = SmtpDeliveryMethod.Network;
            // Turned off so the NetworkCredential set below is used instead of the process's
            // Windows credentials.
            client.UseDefaultCredentials = false;

            // Auth details
            client.Credentials = new NetworkCredential(from.Address, config.Password);
            
            // Build the message.
            using MailMessage mailMessage = new MailMessage();
            mailMessage.From = from;
            // Add throws on a null, empty or malformed address, so a bad recipient fails before
            // any network work starts.
            mailMessage.To.Add(to);
            mailMessage.BodyEncoding = Encoding.UTF8;
            mailMessage.IsBodyHtml = true;
            mailMessage.Subject = subject;
            mailMessage.Body = message;
            mailMessage.DeliveryNotificationOptions = DeliveryNotificationOptions.OnFailure;

            await client.SendMailAsync(mailMessage).ConfigureAwait(false);
        }
    }
}
