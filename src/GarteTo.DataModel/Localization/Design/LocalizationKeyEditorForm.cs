/*
 * A fixed dialog with one text box. Key reads and writes the box directly, so a value set before
 * the dialog is shown appears for editing, and the edited text is read back afterwards. OK and
 * Cancel only set DialogResult and leave the text as it is, so the caller decides from the result
 * whether to use Key.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GarteTo.DataModel.Localization.Design
{
	/// <summary>
	/// Edits a localization key as text.
	/// </summary>
	internal class LocalizationKeyEditorForm : Form
	{
		private readonly TextBox keyBox = new TextBox();

		public LocalizationKeyEditorForm()
		{
			Text = "Localization key";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			MaximizeBox = false;
			MinimizeBox = false;
			ClientSize = new Size(320, 80);

			keyBox.SetBounds(12, 12, 296, 20);
			Controls.Add(keyBox);

			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(152, 45, 75, 23);
			Controls.Add(ok);
			AcceptButton = ok;

			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(233, 45, 75, 23);
			Controls.Add(cancel);
			CancelButton = cancel;
		}

		public string Key
		{
			get { return keyBox.Text; }
			set { keyBox.Text = value; }
		}
	}
}
