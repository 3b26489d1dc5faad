/*
 * Sends one plain-text email at a time through a single static SmtpClient shared by all callers.
 * SendMail refuses to start while a previous send is still running, then builds the message from
 * EMAILDATA and the body lines and starts an asynchronous send tagged with a running number.
 * SendCompletedCallback logs the result by that number, disposes the message and marks the client
 * free again. If building or starting the send throws, the catch block frees the client instead.
 */
using System;
using System.Net.Mail;
using System.ComponentModel;
using System.Net;


namespace TordeVel
{
	public class EMailClass
	{
		private static SmtpClient smtpClient = new SmtpClient();
		/// <summary>
		/// True means no send is running. SendMail sets it to false, and only the completion
		/// callback or SendMail's catch block sets it back.
		/// </summary>
		private static bool mailSent = true;
		/// <summary>
		/// Passed to SendAsync as the user state and then incremented, so the first mail is tagged
		/// 0, the next 1, and so on.
		/// </summary>
		private static int m_NoEmail = 0;
		private static bool bInit = false;
		private static MailMessage pendingMessage = null;

		public EMailClass()
		{

		}

		public static bool SendMail(EMAILDATA maildata, string[] Body)
		{
			MailMessage mailMessage = new MailMessage();
			int i = 0;

			try
			{
				DebugInfo.AddMessageToLogFile(DebugInfo.DBG_LEVEL.ALL, "Mail-Test");

				if (mailSent == false)
					return false;

				mailSent = false;

				MailAddress fromAddress = new MailAddress(maildata.ReplyAddress.Trim(), maildata.DisplayName.Trim());
				smtpClient.Host = maildata.SMTPServer;
				smtpClient.Port = maildata.Port;

				mailMessage.From = fromAddress;
				mailMessage.To.Add(maildata.EmailTo.Trim());
				mailMessage.Subject = maildata.Subject.Trim();

				NetworkCredential account = new NetworkCredential(maildata.Account.Trim(), maildata.Password.Trim());
				smtpClient.Credentials = account;

				if (!string.IsNullOrEmpty(maildata.EmailToCC))
					mailMessage.CC.Add(maildata.EmailToCC.Trim());
				if (!string.IsNullOrEmpty(maildata.EmailToBCC))
					mailMessage.Bcc.Add(maildata.EmailToBCC.Trim());

				mailMessage.IsBodyHtml = false;
				mailMessage.Body = "";
				// Joins the lines with "\n", so {"a","b"} becomes "a\nb". Empty lines before the
				// first non-empty one add nothing, so {"", "x"} gives "x".
				for (i = 0; i < Body.Length; i++)
				{
					if (string.IsNullOrEmpty(mailMessage.Body))
					{
						mailMessage.Body = mailMessage.Body + Body[i];
					}
					else
					{
						mailMessage.Body = mailMessage.Body + "\n" + Body[i];
					}
				}

				if (!string.IsNullOrEmpty(maildata.Attachment))
				{
					Attachment attachment;
					attachment = new Attachment(maildata.Attachment.Trim());
					mailMessage.Attachments.Add(attachment);
				}
				
				// Attaches the handler only once. Without this guard, each call would add another
				// subscription and the callback would run several times per mail.
				if (bInit == false)
				{

					smtpClient.SendCompleted += new SendCompletedEventHandler(SendCompletedCallback);
				}
				bInit = true;
				// Kept so the completion callback can dispose the message after the asynchronous
				// send.
				pendingMessage = mailMessage;
				smtpClient.SendAsync(mailMessage, m_NoEmail++);

				DebugInfo.AddMessageToLogFile(DebugInfo.DBG_LEVEL.ALL, "Gesendet");


				return true;
			}
			catch (Exception dbe)
			{
				// Frees the client after a failure, since no callback will come to reset the flag.
				if (pendingMessage == mailMessage)
					pendingMessage = null;
				mailMessage.Dispose();
				mailSent = true;
				string text = "Send Email Failed." + dbe.Message;
				DebugInfo.AddMessageToLogFile(DebugInfo.DBG_LEVEL.ACCESS_VIOLATION, text);
			}
			return false;
		}

		public static void SendCompletedCallback(object sender, AsyncCompletedEventArgs e)
		{
			// Get the unique identifier for this asynchronous operation.
			int token = (int)e.UserState;

			if (e.Cancelled)
			{
				Console.WriteLine("Send canceled. (Mail no: " + token.ToString() + " )");
			}
			if (e.Error != null)
			{
				Console.WriteLine("Mail no: " + token.ToString() + "; Error = " + e.Error.ToString());
			}

			if (e.Error != null)
			{
				DebugInfo.AddMessageToLogFile(DebugInfo.DBG_LEVEL.ACCESS_VIOLATION, "Mail " + token.ToString() + " " + e.Error.Message);
			}
			else
			{
				DebugInfo.AddMessageToLogFile(DebugInfo.DBG_LEVEL.ALL, "Mail " + token.ToString() + " gesendet");
			}

			if (pendingMessage != null)
			{
				pendingMessage.Dispose();
				pendingMessage = null;
			}

			mailSent = true;

		 }


	}
}
