// SelectLanguageForm.cs

using System;
using System.Drawing;
using System.Windows.Forms;

namespace EasySetOwner {
	public class SelectLanguageForm : System.Windows.Forms.Form {
        private System.Windows.Forms.RadioButton rus;
        private System.Windows.Forms.RadioButton eng;
        private System.Windows.Forms.Button button;

        public SelectLanguageForm() {
            InitializeComponent();
        }

        /// <summary>
        /// Blocks until the form closes; any state other than English checked, including a close
        /// without OK, gives "rus".
        /// </summary>
        public String ShowMe() {
            this.ShowDialog();
            if (eng.Checked) {
                return "eng";
            } else {
                return "rus";
            }
        }
        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
        }

        #region initComponent
        private void InitializeComponent() {
            this.rus = new System.Windows.Forms.RadioButton();
            this.eng = new System.Windows.Forms.RadioButton();
            this.button = new System.Windows.Forms.Button();

            // rus
            rus.Checked = true;
            this.rus.Location = new System.Drawing.Point(24, 16);
            this.rus.Text = "Русский";

            // eng
            this.eng.Location = new System.Drawing.Point(24, 40);
            this.eng.Text = "English";

            // button
            this.button.Location = new System.Drawing.Point(32, 72);
            this.button.Text = "OK";
            this.button.Click += new EventHandler(button_Click);


            // Settings
            this.FormBorderStyle = FormBorderStyle.None;
            this.BackColor = Color.Orange;
            this.ClientSize = new System.Drawing.Size(146, 99);

            // Создаем указанные выше компоненты
    
            this.Controls.Add(this.button);
            this.Controls.Add(this.eng);
            this.Controls.Add(this.rus);

            this.Location = new Point(50, 50);    
            this.Text = "SelectLanguage";
            this.Load += new System.EventHandler(this.SelectLanguageFrom_Load);
        }

        private void button_Click(object sender, System.EventArgs e) {
            this.Close();
        }

        private void SelectLanguageFrom_Load(object sender, System.EventArgs e) {
            
        }
        #endregion initComponent
    }
}
