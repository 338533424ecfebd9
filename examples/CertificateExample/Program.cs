// Opens the certificate dialog and prints the chosen certificate's subject, or that none was chosen.
using System;
using si.renvilio.utils.certificates;

class Program
{
	[STAThread]
	static void Main()
	{
		frmCertificateSelect dialog = new frmCertificateSelect();
		dialog.ShowDialog();
		Console.WriteLine(dialog.SelectedCertificate != null ? dialog.SelectedCertificate.Subject : "Nobeno potrdilo ni izbrano.");
	}
}
