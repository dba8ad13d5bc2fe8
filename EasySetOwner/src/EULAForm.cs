/*
 * Shows the licence text from the "EULAForm" strings, with each literal \n turned into a line
 * break; Agree closes the dialog with OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace EasySetOwner
{
	/// <summary>
	/// Licence agreement in the chosen language: Agree gives DialogResult.OK, Disagree Cancel.
	/// </summary>
	public class EULAForm : I18nForm
	{
		public EULAForm() : base("EULAForm")
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			TextBox textBoxLicence = new TextBox();
			textBoxLicence.Location = new Point(8, 8);
			textBoxLicence.Size = new Size(224, 200);
			textBoxLicence.Multiline = true;
			textBoxLicence.ReadOnly = true;
			textBoxLicence.ScrollBars = ScrollBars.Vertical;
			textBoxLicence.TabStop = false;
			textBoxLicence.Text = getI18nString("Text").Replace("\\n", "\r\n");
			this.Controls.Add(textBoxLicence);

			Button buttonAgree = new Button();
			buttonAgree.Location = new Point(8, 216);
			buttonAgree.Size = new Size(108, 24);
			buttonAgree.Text = getI18nString("Agree");
			buttonAgree.DialogResult = DialogResult.OK;
			this.Controls.Add(buttonAgree);

			Button buttonDisagree = new Button();
			buttonDisagree.Location = new Point(124, 216);
			buttonDisagree.Size = new Size(108, 24);
			buttonDisagree.Text = getI18nString("Disagree");
			buttonDisagree.DialogResult = DialogResult.Cancel;
			this.Controls.Add(buttonDisagree);

			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.ClientSize = new Size(240, 248);
			this.Text = getI18nString("FormName");
		}
	}
}
