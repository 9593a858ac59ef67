/*
 * Builds a fixed-size dialog, centred on the screen and titled with the product name, that shows
 * one message and an OK button. The button's DialogResult closes the form when it is shown with
 * ShowDialog, and AcceptButton lets Enter press it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GarteTo.DataModel.Licensing
{
	/// <summary>
	/// Tells that the registration key belongs to another computer.
	/// </summary>
	[ExcludeDocumentation]
	public class WarningForm : Form
	{
		public WarningForm(string productName)
		{
			Text = productName;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			MaximizeBox = false;
			MinimizeBox = false;
			ClientSize = new Size(360, 110);

			Label message = new Label();
			message.Text = "The registration key of " + productName + " belongs to another computer.";
			message.SetBounds(12, 12, 336, 50);
			Controls.Add(message);

			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(273, 75, 75, 23);
			Controls.Add(ok);
			AcceptButton = ok;
		}
	}
}
