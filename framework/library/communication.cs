/*
 * Sends one HTML email with the listed files attached. Any failure is logged through
 * exception.HandleException with the recipient and turns into a false result.
 */
using System;
using System.Net.Mail;
using framework_business;

namespace framework_library
{
    public static class communication
    {
        //  Sends through the SMTP server of Web.config's mailSettings
        public static bool SendAnEmail(oEmail email)
        {
            try
            {
                // The using disposes the message, and with it the attachments' open file streams,
                // whether or not Send succeeds.
                using (MailMessage _message = new MailMessage(email.fromAddress, email.toAddress, email.Subject, email.Body))
                {
                    _message.IsBodyHtml = true;
                    // Attachment opens each path while the message is built, so a missing file
                    // throws here and also ends in false, with nothing sent.
                    foreach (string _file in email.Attachments) _message.Attachments.Add(new Attachment(_file));
                    new SmtpClient().Send(_message);
                }
                return true;
            }
            catch (Exception error)
            {
                exception.HandleException("communication:", "SendAnEmail", error.Message, email.toAddress);
                return false;
            }
        }
    }
}
