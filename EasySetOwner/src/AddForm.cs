// AddForm.cs

using System;
using System.Drawing;
using System.Windows.Forms;

namespace EasySetOwner {
    /// <summary>
    /// Edits one shortcut of the older version: path, owner and seconds to restore after.
    /// </summary>
    public class AddForm : System.Windows.Forms.Form {
        private System.Windows.Forms.TextBox textBoxPath;
        private System.Windows.Forms.TextBox textBoxOwner;
        private System.Windows.Forms.NumericUpDown numericSeconds;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;

        /// <summary>
        /// Global.languageStrings must already be set (the tests call Global.initGlobal first),
        /// since InitializeComponent reads captions 11 to 20 from it.
        /// </summary>
        public AddForm() {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the three fields and gives them back as strings after OK; Cancel gives three
        /// empty strings.
        /// </summary>
        public string[] ShowMe(string path, string owner, int seconds) {
            textBoxPath.Text = path;
            textBoxOwner.Text = owner;
            // NumericUpDown throws if the value lies outside 0 to 999, the range
            // InitializeComponent sets, so seconds must fall inside it.
            numericSeconds.Value = seconds;
            if (this.ShowDialog() != DialogResult.OK) {
                return new string[] { "", "", "" };
            }
            // The decimal value becomes its digits, so 9 gives "9"; MaxLength keeps the owner text
            // to at most 36 characters.
            return new string[] { textBoxPath.Text, textBoxOwner.Text, numericSeconds.Value.ToString() };
        }

        private void InitializeComponent() {
            string[] strings = Global.languageStrings.stringArray;
            this.textBoxPath = new System.Windows.Forms.TextBox();
            this.textBoxOwner = new System.Windows.Forms.TextBox();
            this.numericSeconds = new System.Windows.Forms.NumericUpDown();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();

            Label labelPath = new Label();
            labelPath.Location = new Point(8, 8);
            labelPath.Size = new Size(224, 20);
            labelPath.Text = strings[12];
            this.textBoxPath.Location = new Point(8, 30);
            this.textBoxPath.Size = new Size(224, 21);

            Label labelOwner = new Label();
            labelOwner.Location = new Point(8, 60);
            labelOwner.Size = new Size(224, 20);
            labelOwner.Text = strings[13];
            this.textBoxOwner.Location = new Point(8, 82);
            this.textBoxOwner.Size = new Size(224, 21);
            this.textBoxOwner.MaxLength = 36;

            Label labelSeconds = new Label();
            labelSeconds.Location = new Point(8, 112);
            labelSeconds.Size = new Size(224, 32);
            labelSeconds.Text = strings[14];
            this.numericSeconds.Location = new Point(8, 146);
            this.numericSeconds.Size = new Size(60, 21);
            this.numericSeconds.Maximum = 999;

            this.buttonOK.Location = new Point(8, 184);
            this.buttonOK.Size = new Size(108, 24);
            this.buttonOK.Text = strings[16];
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonCancel.Location = new Point(124, 184);
            this.buttonCancel.Size = new Size(108, 24);
            this.buttonCancel.Text = strings[20];
            this.buttonCancel.DialogResult = DialogResult.Cancel;

            this.Controls.Add(labelPath);
            this.Controls.Add(this.textBoxPath);
            this.Controls.Add(labelOwner);
            this.Controls.Add(this.textBoxOwner);
            this.Controls.Add(labelSeconds);
            this.Controls.Add(this.numericSeconds);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ClientSize = new Size(240, 216);
            this.Text = strings[11];
        }
    }
}
