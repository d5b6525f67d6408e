/*
 * Carries the parts of an email to be composed, as a ViewRequestArgs: recipients, subject, body
 * and one attachment string. Every constructor sets all six properties and uses an empty string
 * for each part it does not take as a parameter. Arguments are stored as passed, so a null
 * argument stays null.
 */
using System;

namespace Zendanix.Belmerel.Shared
    {
	public class ComposeEmailEventArgs: ViewRequestArgs
		{

        public ComposeEmailEventArgs()
            {
            To = string.Empty;
            Cc = string.Empty;
            Bcc = string.Empty;
            Subject = string.Empty;
            Body = string.Empty;
            Attachment = string.Empty;
		            
            }

		public ComposeEmailEventArgs(String to, String subject, String body)
        {
            To = to;
            Cc = String.Empty;
            Bcc = String.Empty;
            Subject = subject;
            Body = body;
            Attachment = String.Empty;
		            
        }
		public ComposeEmailEventArgs(String to, String cc, String bcc, String subject, String body)
        {
            To = to;
            Cc = cc;
            Bcc = bcc;
            Subject = subject;
            Body = body;
            Attachment = String.Empty;
		            
        }
		/// <summary>
		/// Only this overload sets Attachment; the others leave it empty.
		/// </summary>
		public ComposeEmailEventArgs(String to, String cc, String bcc, String subject, String body, String attachment)
        {
            To = to;
            Cc = cc;
            Bcc = bcc;
            Subject = subject;
            Body = body;
            Attachment = attachment;
		            
        }

		public String To { get; set; }

		public String Cc { get; set; }

        public String Bcc { get; set; }

		public String Subject { get; set; }

		public String Body { get; set; }

        public String Attachment { get;set; }
		}
    }
