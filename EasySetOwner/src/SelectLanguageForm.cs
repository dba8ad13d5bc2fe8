/*
 * Shows a borderless modal dialog that lists the .lng files in the Languages folder under the
 * application path, and returns the name the user picks, without its extension. Load fills the
 * combo box, each selection change stores the item's text, and OK closes the dialog only once a
 * name is stored.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace EasySetOwner
{
	public partial class SelectLanguageForm : System.Windows.Forms.Form
	{

		private System.Windows.Forms.ComboBox comboBox;
		private string language;


		public SelectLanguageForm()
		{
			InitializeComponent();
			
		}

		public string ShowMe()
		{
			ShowDialog();
			// Holds the last item picked in the combo box.
			return language;
		}

		private void InitializeComponent()
		{

			System.Windows.Forms.Label label1 = new Label();
			label1.Location = new Point(5,10);
			label1.Size = new Size(135,21);
			label1.Text = "Select language";
			label1.TextAlign = ContentAlignment.TopCenter;
			this.Controls.Add(label1);


			comboBox = new ComboBox();
			comboBox.Location = new Point(5,35);
			comboBox.Size = new Size(135,21);
			comboBox.SelectedValueChanged += new EventHandler(comboBox_SelectedValueChanged);
			this.Controls.Add(comboBox);

			
			System.Windows.Forms.Button btnOK = new Button();
			btnOK.Location = new Point(32,72);
			btnOK.Text = "OK";
			btnOK.Click +=new EventHandler(btnOK_Click);
			
			
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.BackColor = System.Drawing.Color.Orange;
			this.ClientSize = new System.Drawing.Size(145, 100);
			this.Controls.Add(btnOK);
			this.Location = new System.Drawing.Point(50,50);
			this.Text = "SelectLanguage";
			this.Load += new System.EventHandler(this.SelectLanguageForm_Load);
		}

		private void comboBox_SelectedValueChanged(object sender, EventArgs e)
		{
			language = comboBox.SelectedItem.ToString();
		}

		private void SelectLanguageForm_Load(object sender, System.EventArgs e)
		{
			string directory = Global.applicationPath + "\\Languages";

			if (!Directory.Exists(directory))
			{
				// Thrown from the Load handler, so a missing folder stops the dialog before any
				// language can be picked.
				throw new Exception("Direcory " + directory + " not found.");
			}

			string[] languages = Directory.GetFiles(directory, "*.lng");

			FileInfo fi;

			foreach (string file in languages)
			{
				fi = new FileInfo(file);

				// Replace drops each ".lng" in the name; for example "eng.lng" becomes the item
				// "eng".
				comboBox.Items.Add(fi.Name.Replace(".lng", ""));
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// OK closes the dialog only after a language has been picked; until then it stays
			// open, and the borderless form has no other close button.
			if (language == null || language.Equals(""))
			{
				MessageBox.Show("Please select language");
				return;
			}

			this.Close();
		}
	}
}
