using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Threading.Tasks;

namespace JaltaLio.Common
{
    /// <summary>
    /// Simple Email Service
    /// </summary>
    public class EmailService
    {
        /// <summary>
        /// Send Email Method
        /// </summary>
        /// <param name="targetEmails"></param>
        /// <param name="subject"></param>
        /// <param name="body"></param>
        /// <returns></returns>
        public async Task<bool> SendEmail(List<string> targetEmails, string body = null, string subject = null)
        {
            // A null or empty recipient list returns true without sending.
            if(targetEmails == null || !targetEmails.Any())
            {
                //Nothing to send the email to. Do not send and call it a success
                return true;
            }
            var message = new MailMessage();
            foreach(string email in targetEmails)
            {
                // A malformed address throws here, outside the try, so the exception reaches the
                // caller.
                message.To.Add(new MailAddress(email));
            }
            message.From = new MailAddress("noreply@notifications.example");
            // The subject is appended with no separator, and a null subject yields just
            // "JaltaLio".
            message.Subject = "JaltaLio" + subject;
            message.Body = body;
            var smtp = new SmtpClient
            {
                EnableSsl = true,
                Host = "smtp.gmail.com",
                Port = 587,
                Credentials = new NetworkCredential("noreply@notifications.example", Environment.GetEnvironmentVariable("SMTP_PASSWORD"))
            };
            // Any send failure is caught and reported as false.
            try
            {
                await smtp.SendMailAsync(message);
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }
    }
}
