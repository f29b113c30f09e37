/*
 * SMTP settings bound from configuration; nullable port, SSL and credentials stay null when
 * absent, and strings default to empty.
 */
namespace TelnoVik.Talk.Common.Configuration;
public class MailerConfiguration
{
    public string SmtpHost { get; set; } = string.Empty;

    public int? SmtpPort { get; set; }

    public string From { get; set; } = string.Empty;

    public string ReplyTo { get; set; } = string.Empty;

    public bool? EnableSsl { get; set; }

    public string? Login { get; set; }

    public string? Password { get; set; }
}
