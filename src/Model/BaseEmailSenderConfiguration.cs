/*
 * Holds the sender address, display name, SMTP server, port, login and SSL flag, each with a
 * default that EmailSender reads unchanged.
 */
namespace SharedLibrary.Model
{
    public class BaseEmailSenderConfiguration
    {
        public string Email { get; set; } = "info@mailer.example";

        public string DisplayName { get; set; } = "Gestor Certificados";

        public string Password { get; set; } = "<smtp-password>";

        public string Host { get; set; } = "smtp-relay.sendinblue.com";

        public int Port { get; set; } = 587;

        public bool EnableSsl { get; set; } = true;
    }
}
