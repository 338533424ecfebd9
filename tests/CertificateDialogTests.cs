/*
 * Drives the certificate picker dialog end to end. Run opens it modally and, once it is shown,
 * selects the list row tagged with a certificate's serial number and clicks a named button. The
 * test then checks which certificate, if any, the dialog reports.
 */
using System.Linq;
using System.Windows.Forms;
using si.renvilio.utils.certificates;
using Xunit;

namespace Backend.Tests
{
	public class CertificateDialogTests
	{
		/// <summary>Opens the dialog, selects the row of the given serial and clicks the named button.</summary>
		private static frmCertificateSelect Run(string serial, string button)
		{
			frmCertificateSelect dialog = new frmCertificateSelect();
			System.Exception failure = null;
			// Shown fires inside the modal loop, after the controls exist. Any exception here is
			// kept and the dialog is closed so that ShowDialog returns and the error is rethrown,
			// including Single finding no matching row or several.
			dialog.Shown += (s, e) =>
			{
				try
				{
					ListView list = (ListView)dialog.Controls["lstViewCertificates"];
					list.Items.Cast<ListViewItem>().Single(i => (string)i.Tag == serial).Selected = true;
					((Button)dialog.Controls[button]).PerformClick();
				}
				catch (System.Exception ex) { failure = ex; dialog.Close(); }
			};
			dialog.ShowDialog();
			if (failure != null) throw failure;
			return dialog;
		}

		[Fact]
		public void PicksACertificateAndCancelLeavesNone()
		{
			using (TempDir dir = new TempDir())
			{
				var first = TestCertificates.AddToStore(TestCertificates.MakePfx(dir.Path, "Prvi Podpisnik"));
				var second = TestCertificates.AddToStore(TestCertificates.MakePfx(dir.Path, "Drugi Podpisnik"));
				try
				{
					Assert.Equal(second.Thumbprint, Run(second.SerialNumber, "btnSign").SelectedCertificate.Thumbprint);
					Assert.Null(Run(first.SerialNumber, "btnCancel").SelectedCertificate);
				}
				finally
				{
					TestCertificates.Remove(first);
					TestCertificates.Remove(second);
				}
			}
		}
	}
}
