/*
 * Sends one MailMessage through an SmtpClient, both created empty for the caller to fill in, using
 * the credentials stored by Login.
 */
using System.Net;
using System.Net.Mail;

namespace Velleno.Base.Utils
{
    /// <summary>
    /// 邮件功能组件-C# MAIL
    /// </summary>
    public class MailUtils
    {
        public MailMessage MailMessage { get; set; }
        public SmtpClient SmtpClient { get; set; }

        string UserName { get; set; }
        string Password { get; set; }

        public MailUtils()
        {
            MailMessage = new MailMessage();
            SmtpClient = new SmtpClient();
        }

        public virtual void Login(string userName, string password)
        {
            UserName = userName;
            Password = password;
        }

        public virtual void SendMail()
        {
            // The credentials are built at send time from the stored values, so Login must come
            // first.
            SmtpClient.Credentials = new NetworkCredential(UserName, Password);
            SmtpClient.Send(MailMessage);
        }
        
    }
}
