/*
 * Exercises the email service. A message is built with sender, recipient, HTML template parameters
 * and an attachment, then saved as a draft, handed to the opener and sent over SMTP; template
 * filling is checked on its own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using si.renvilio.net.utils.email;
using Xunit;

namespace Backend.Tests
{
	public class EmailServiceTests
	{
		private static EmailService NewMessage(string attachment)
		{
			EmailService mail = new EmailService();
			// Starts a fresh message before any field is set.
			mail.mailNew();
			mail.emailFrom = new EmailContactModel { address = "posiljatelj@example.com", name = "Pošiljatelj" };
			mail.emailToAdd(new EmailContactModel { address = "prejemnik@example.com", name = "Prejemnik" });
			mail.messageTemplate = (int)EmailTemplateEnum.HTML_BASIC;
			mail.messageSubject = "Račun 42";
			mail.messageParamaterAdd(new EmailParameterModel { code = "TITLE", value = "Pozdravljeni" });
			mail.messageParamaterAdd(new EmailParameterModel { code = "CONTENT", value = "vrstica 1\r\nvrstica 2" });
			mail.messageAttachementAdd(new EmailAttachementModel { name = "racun.txt", fullPath = attachment });
			return mail;
		}

		[Fact]
		public void SavesAndOpensADraftEml()
		{
			using (TempDir dir = new TempDir())
			{
				File.WriteAllText(dir.File("racun.txt"), "priloga");
				string eml = NewMessage(dir.File("racun.txt")).mailSaveEml(dir.Path);
				Assert.Equal(dir.Path, Path.GetDirectoryName(eml));
				Assert.EndsWith(".eml", eml);
				string text = File.ReadAllText(eml);
				// X-Unsent: 1 is the header mail clients read to open the file as an unsent draft.
				Assert.Contains("X-Unsent: 1", text);
				Assert.Contains("prejemnik@example.com", text);
				Assert.Contains("racun.txt", text);
				// Only the file may be left in the target directory, with no folders.
				Assert.Empty(Directory.GetDirectories(dir.Path));

				// The draft is handed to the shell's opener; a recording opener stands first in PATH here.
				File.WriteAllText(dir.File("xdg-open"), "#!/bin/sh\necho \"$1\" > \"$(dirname \"$0\")/opened\"\n");
				System.Diagnostics.Process.Start("chmod", "+x " + dir.File("xdg-open")).WaitForExit();
				string path = Environment.GetEnvironmentVariable("PATH");
				// The colon separator assumes a Unix PATH. The earlier value is restored in
				// finally, so later tests see the usual opener.
				Environment.SetEnvironmentVariable("PATH", dir.Path + ":" + path);
				try { Assert.True(NewMessage(dir.File("racun.txt")).mailSendEml(dir.Path)); }
				finally { Environment.SetEnvironmentVariable("PATH", path); }
				// The opener may run after mailSendEml returns, so the test polls up to 50 times
				// at 100 ms, five seconds in all, for its output.
				for (int i = 0; i < 50 && !File.Exists(dir.File("opened")); i++) System.Threading.Thread.Sleep(100);
				Assert.EndsWith(".eml", File.ReadAllText(dir.File("opened")).Trim());
			}
		}

		[Fact]
		public void SendsBySmtpAndReportsAFailedSend()
		{
			using (TempDir dir = new TempDir())
			{
				File.WriteAllText(dir.File("racun.txt"), "priloga");
				EmailService mail = NewMessage(dir.File("racun.txt"));
				// Port 2525 on the loopback is expected to accept the mail. Port 2 is expected to
				// refuse it, and that failure comes back as false rather than an exception.
				Assert.True(mail.mailSendSmtp(new EmailSmtpModel { server = "127.0.0.1", port = 2525 }));
				Assert.False(mail.mailSendSmtp(new EmailSmtpModel { server = "127.0.0.1", port = 2 }));
			}
		}

		[Fact]
		public void TemplateFillsEveryPlaceholderAndTurnsLineBreaksIntoBreaks()
		{
			var parameters = new List<_EmailParameterModel> {
				new EmailParameterModel { code = "TITLE", value = "Naslov" },
				new EmailParameterModel { code = "CONTENT", value = "a\r\nb\nc" },
			};
			string body = EmailTemplateRepository.BuildFromTemplate(EmailTemplateEnum.HTML_BASIC, parameters);
			Assert.Contains("<title>Naslov</title>", body);
			Assert.Contains("<strong>Naslov</strong>", body);
			// CR LF and bare LF each become a break tag.
			Assert.Contains("<td>a</br>b</br>c</td>", body);
			Assert.Contains("background-color: #f0e0e0", body);
			// Placeholders that have no parameter stay as written.
			Assert.Equal("[%OTHER%] x", EmailTemplateRepository.BuildFromTemplate("[%OTHER%] [%TITLE%]", new List<_EmailParameterModel> { new EmailParameterModel { code = "TITLE", value = "x" } }));
		}
	}
}
