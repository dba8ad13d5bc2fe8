/*
 * Builds and runs a settings window that edits owner profiles, links executable paths to an owner
 * with a restore rule, and switches the tray and log options. On Load it reads the startup and
 * current owner names from OwnerChangeService and calls initCombo, which refills all three combo
 * boxes from XMLModel and clears both editor tabs. Each Add, Save and Delete handler writes
 * through XMLModel and then calls initCombo, so the lists are rebuilt from the store after each
 * change. Selecting a real entry copies its bean into the editor and hides the Add button, which
 * uncovers Delete and Save; selecting the placeholder brings Add back. The two checkboxes save a
 * ConfigBean through saveShownConfig, but only while the form is visible.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace EasySetOwner
{
	/// <summary>
	/// Settings window with three tabs (global, owners, programs). All controls are built in code,
	/// and the combo lists are filled on Load.
	/// </summary>
	public class SettingsForm : I18nForm
	{			
		public SettingsForm():base("SettingsForm")
		{			
			Logger.getInstance().add("Init SettingsForm...");
            InitializeComponent();
			Logger.getInstance().add("Init SettingsForm completed");
			// Sets the default cursor once all controls have been built.
			Cursor.Current = Cursors.Default;
		}

        /// <summary>
        /// InitializeComponent assigns every one of these control fields, so none is null by the
        /// time the handlers run.
        /// </summary>
        TextBox textBoxStartupOwner;
        ComboBox comboBoxOwners;
        ComboBox comboBoxPrograms;
        ComboBox comboBoxOwners4Program;
        CheckBox checkBoxTray;
        CheckBox checkBoxLog;
        TextBox textBox_currentOwner;
        TextBox textBox_ownerName;
        TextBox textBox_ownerCompany;
        TextBox textBox_ownerAddress;
        TextBox textBox_ownerPhone;
        TextBox textBox_ownerMail;
        TextBox textBox_path;
        NumericUpDown numericUpDown;
        RadioButton rb_afterTerminate;
        RadioButton rb_afterNSeconds;
        PictureBox pictureBoxTabGlobal;
        PictureBox pictureBoxTabOwners;
        PictureBox pictureBoxTabPrograms;

        /// <summary>
        /// The brush and font are used only to draw the tab captions onto the background bitmaps in
        /// InitializeComponent.
        /// </summary>
        readonly Brush textBrush = new SolidBrush(Color.Black);
        readonly Font textFont = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Regular);

        /// <summary>
        /// The Add buttons are kept as fields so the selection handlers and the clear methods can
        /// hide them or bring them in front of Delete and Save.
        /// </summary>
        Button addOwnerButton;
        Button addProgramButton;

        /// <summary>
        /// Captions are drawn onto each tab's background bitmap, 15 px above or to the right of
        /// their control, not added as labels. Each picture box is added after the tab's controls,
        /// so it sits behind them in z-order. On the owner and program tabs, the Add button
        /// occupies the same spot as Delete and Save and is brought to front, so Delete and Save
        /// are reachable only while Add is hidden.
        /// </summary>
        private void InitializeComponent()
		{
            Assembly asm = Assembly.GetExecutingAssembly();
            Stream s;

            TabControl tabControl = new TabControl();
            tabControl.Size = ClientSize;
            tabControl.Height = 270;
            tabControl.SelectedIndex = 0;

            //Global setupTab
            TabPage setupTab = new TabPage();
            setupTab.Text = getI18nString("Tab.Global");
            tabControl.Controls.Add(setupTab);

            textBoxStartupOwner = new TextBox();
            textBoxStartupOwner.Location = new Point(8, 32);
            textBoxStartupOwner.MaxLength = 36;
            textBoxStartupOwner.ReadOnly = true;
            textBoxStartupOwner.Size = new Size(110, 21);
            setupTab.Controls.Add(textBoxStartupOwner);

            Button button = new Button();
            button.Location = new Point(8, 56);
            button.Size = new Size(224, 20);
            button.Text = getI18nString("Restore");
            button.Click += new EventHandler(restoreButton_Click);
            setupTab.Controls.Add(button);
            
            checkBoxTray = new CheckBox();
            checkBoxTray.Location = new Point(8, 100);
            checkBoxTray.Size = new Size(20, 20);
            checkBoxTray.Checked = Global.config.IsInTray;
            checkBoxTray.CheckStateChanged += new EventHandler(checkBoxTray_CheckStateChanged);
            setupTab.Controls.Add(checkBoxTray);

            checkBoxLog = new CheckBox();
            checkBoxLog.Location = new Point(8, 130);
            checkBoxLog.Size = new Size(20, 20);
            checkBoxLog.Checked = Global.config.LogOn;
            checkBoxLog.CheckStateChanged += new EventHandler(checkBoxLog_CheckStateChanged);
            setupTab.Controls.Add(checkBoxLog);

            //current owner
            textBox_currentOwner = new TextBox();
            textBox_currentOwner.Location = new Point(122, 32);
            textBox_currentOwner.ReadOnly = true;
            textBox_currentOwner.Size = new Size(110, 21);
            setupTab.Controls.Add(textBox_currentOwner);

			s = asm.GetManifestResourceStream("EasySetOwner.Windows3D.png");
			pictureBoxTabGlobal = new PictureBox();	            
			pictureBoxTabGlobal.SizeMode = PictureBoxSizeMode.AutoSize;
			pictureBoxTabGlobal.Image = new Bitmap(s);
			s.Close();
			setupTab.Controls.Add(pictureBoxTabGlobal);

			using(Graphics g = Graphics.FromImage(pictureBoxTabGlobal.Image)){
				g.DrawString(getI18nString("StartupOwnerName"), textFont, textBrush, textBoxStartupOwner.Left, textBoxStartupOwner.Top-15);
		        g.DrawString(getI18nString("CurrentOwner"), textFont, textBrush, textBox_currentOwner.Left, textBox_currentOwner.Top - 15);
			    g.DrawString(getI18nString("AddIconToTray"), textFont, textBrush, checkBoxTray.Left+checkBoxTray.Width, checkBoxTray.Top);
				g.DrawString(getI18nString("DoLog"), textFont, textBrush, checkBoxLog.Left+checkBoxLog.Width, checkBoxLog.Top);			
			}

            //owner tab
            setupTab = new TabPage();
            setupTab.Text = getI18nString("Tab.Owners");
            tabControl.Controls.Add(setupTab);

            comboBoxOwners = new ComboBox();
            comboBoxOwners.Location = new Point(8, 21);
            comboBoxOwners.Size = new Size(224, 21);
            comboBoxOwners.SelectedIndexChanged += new EventHandler(comboBoxOwners_SelectedIndexChanged);
            setupTab.Controls.Add(comboBoxOwners);

            button = new Button();
            button.Location = new Point(8, 220);
            button.Width = 112;
            button.Text = getI18nString("Delete");
            button.Click += new EventHandler(deleteButtonClick);
            setupTab.Controls.Add(button);

            button = new Button();
            button.Location = new Point(120, 220);
            button.Width = 112;
            button.Text = getI18nString("Save");
            button.Click += new EventHandler(saveButton_Click);
            setupTab.Controls.Add(button);

            button = new Button();
            button.Location = new Point(8, 220);
            button.Width = 224;
            button.Text = getI18nString("Add");
            button.Click += new EventHandler(addButton_Click);
            setupTab.Controls.Add(button);
            addOwnerButton = button;
            addOwnerButton.BringToFront();

            textBox_ownerName = new TextBox();
            textBox_ownerName.Location = new Point(8, 70);
            textBox_ownerName.Size = new Size(224, 21);
            setupTab.Controls.Add(textBox_ownerName);

            textBox_ownerCompany = new TextBox();
            textBox_ownerCompany.Location = new Point(8, 110);
            textBox_ownerCompany.Size = new Size(224, 21);            
            setupTab.Controls.Add(textBox_ownerCompany);

            textBox_ownerAddress = new TextBox();
            textBox_ownerAddress.Location = new Point(8, 150);
            textBox_ownerAddress.Size = new Size(224, 21);
            setupTab.Controls.Add(textBox_ownerAddress);

            textBox_ownerPhone = new TextBox();
            textBox_ownerPhone.Location = new Point(8, 190);
            textBox_ownerPhone.Size = new Size(100, 21);
            setupTab.Controls.Add(textBox_ownerPhone);

            textBox_ownerMail = new TextBox();
            textBox_ownerMail.Location = new Point(132, 190);
            textBox_ownerMail.Size = new Size(100, 21);
            setupTab.Controls.Add(textBox_ownerMail);

            //background image for "owner" tab
        	s = asm.GetManifestResourceStream("EasySetOwner.Users.png");
			pictureBoxTabOwners = new PictureBox();	            
			pictureBoxTabOwners.SizeMode = PictureBoxSizeMode.AutoSize;
			pictureBoxTabOwners.Image = new Bitmap(s);
			s.Close();
			setupTab.Controls.Add(pictureBoxTabOwners);

			using(Graphics g = Graphics.FromImage(pictureBoxTabOwners.Image)){
				g.DrawString(getI18nString("ChooseOwner"), textFont, textBrush, comboBoxOwners.Left, comboBoxOwners.Top - 15);
				g.DrawString(getI18nString("OwnerName"), textFont, textBrush, textBox_ownerName.Left, textBox_ownerName.Top - 15);
				g.DrawString(getI18nString("OwnerCompany"), textFont, textBrush, textBox_ownerCompany.Left, textBox_ownerCompany.Top - 15);
				g.DrawString(getI18nString("OwnerAddress"), textFont, textBrush, textBox_ownerAddress.Left, textBox_ownerAddress.Top - 15);
			    g.DrawString(getI18nString("OwnerPhone"), textFont, textBrush, textBox_ownerPhone.Left, textBox_ownerPhone.Top - 15);
			    g.DrawString(getI18nString("OwnerMail"), textFont, textBrush, textBox_ownerMail.Left, textBox_ownerMail.Top - 15);			
			}

            //Programs tab
            setupTab = new TabPage();
            setupTab.Text = getI18nString("Tab.Programs");
            tabControl.Controls.Add(setupTab);

            comboBoxPrograms = new ComboBox();
            comboBoxPrograms.Location = new Point(8, 21);
            comboBoxPrograms.Size = new Size(224, 21);
            comboBoxPrograms.SelectedIndexChanged += new EventHandler(comboBoxPrograms_SelectedIndexChanged);
            setupTab.Controls.Add(comboBoxPrograms);
            
            button = new Button();
            button.Location = new Point(8, 220);
            button.Width = 112;
            button.Text = getI18nString("Delete");
            button.Click += new EventHandler(deleteProgramButtonClick);
            setupTab.Controls.Add(button);

            button = new Button();
            button.Location = new Point(120, 220);
            button.Width = 112;
            button.Text = getI18nString("Save");
            button.Click += new EventHandler(saveProgramButtonClick);
            setupTab.Controls.Add(button);

            button = new Button();
            button.Location = new Point(8, 220);
            button.Width = 224;
            button.Text = getI18nString("Add");
            button.Click += new EventHandler(addProgramButtonClick);
            setupTab.Controls.Add(button);
            addProgramButton = button;
            addProgramButton.BringToFront();

            textBox_path = new TextBox();
            textBox_path.Location = new Point(8, 70);
            textBox_path.Size = new Size(192, 21);
            textBox_path.Text = "";
            setupTab.Controls.Add(textBox_path);

            button = new Button();
            button.Location = new Point(208, 70);
            button.Size = new Size(24, 20);
            button.Text = "...";
            button.Click += new EventHandler(buttonChoose_Click);
            setupTab.Controls.Add(button);

            comboBoxOwners4Program = new ComboBox();
            comboBoxOwners4Program.Location = new Point(8, 110);
            comboBoxOwners4Program.Size = new Size(224, 21);
            setupTab.Controls.Add(comboBoxOwners4Program);

            rb_afterTerminate = new RadioButton();            
            rb_afterTerminate.Location = new Point(8, 150);
			rb_afterTerminate.Size = new Size(15, 15);
			setupTab.Controls.Add(rb_afterTerminate);

			rb_afterNSeconds = new RadioButton();
            rb_afterNSeconds.Location = new Point(8, 182);
			rb_afterNSeconds.Size = new Size(15, 15);
			rb_afterNSeconds.CheckedChanged += new EventHandler(rb_afterNSecondsCheckedChanged);
			setupTab.Controls.Add(rb_afterNSeconds);

            numericUpDown = new NumericUpDown();
            numericUpDown.Enabled = false;
			numericUpDown.Location = new Point(60, 182);
			numericUpDown.Size = new Size(55, 21);
			numericUpDown.Maximum = 99;
			numericUpDown.Value = 10;
			setupTab.Controls.Add(numericUpDown);

			s = asm.GetManifestResourceStream("EasySetOwner.Run.png");
            pictureBoxTabPrograms = new PictureBox();	            
			pictureBoxTabPrograms.SizeMode = PictureBoxSizeMode.AutoSize;
			pictureBoxTabPrograms.Image = new Bitmap(s);
			s.Close();            
			using(Graphics g = Graphics.FromImage(pictureBoxTabPrograms.Image)){
				g.DrawString(getI18nString("RestoreOwnerAfter"), textFont, textBrush, rb_afterTerminate.Left, rb_afterTerminate.Top - 15);
				g.DrawString(getI18nString("AfterTerminate"), textFont, textBrush, rb_afterTerminate.Left + rb_afterTerminate.Width, rb_afterTerminate.Top);
				g.DrawString(getI18nString("AnterNSecondsStart"), textFont, textBrush, rb_afterNSeconds.Left + rb_afterNSeconds.Width, rb_afterNSeconds.Top);
				g.DrawString(getI18nString("AnterNSecondsEnd"), textFont, textBrush, numericUpDown.Left + numericUpDown.Width, rb_afterNSeconds.Top);
				g.DrawString(getI18nString("ChooseProgram"), textFont, textBrush, comboBoxPrograms.Left, comboBoxPrograms.Top - 15);
				g.DrawString(getI18nString("OwnerToProgram"), textFont, textBrush, comboBoxOwners4Program.Left, comboBoxOwners4Program.Top - 15);
				g.DrawString(getI18nString("PathToProgram"), textFont, textBrush, textBox_path.Left, textBox_path.Top - 15);
			}
            setupTab.Controls.Add(pictureBoxTabPrograms);

            MainMenu menu = new MainMenu();
            MenuItem mi = new MenuItem();
            mi.Text = getI18nString("Close");
            mi.Click += new EventHandler(menuItemCloseClick);
            menu.MenuItems.Add(mi);
            mi = new MenuItem();
            mi.Text = getI18nString("AboutCaption");
            mi.Click += new EventHandler(menuItemAbout_Click);
            menu.MenuItems.Add(mi);

            this.Controls.Add(tabControl);
			this.Menu = menu;
			
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Text = getI18nString("FormName");
			this.Closing += new System.ComponentModel.CancelEventHandler(SettingsForm_Closing);
			this.Load += new System.EventHandler(SettingsForm_Load);
		}

        /// <summary>
        /// Reachable only when an existing owner is selected (index &gt; 0), because Add covers
        /// this button otherwise.
        /// </summary>
        private void deleteButtonClick(object sender, EventArgs e)
        {
            // initCombo rebuilds both owner lists, so the deleted owner also leaves the program
            // tab's owner choice. A program that stored this owner's Uid then shows the first
            // owner when it is selected.
            XMLModel.getInstance().deleteUser((OwnerBean)comboBoxOwners.SelectedItem);
            initCombo();
        }

        private void addButton_Click(object sender, EventArgs e)
        {
            // Only the name is required; the other fields may stay empty.
            if (textBox_ownerName.Text.Equals(""))
            {
                MessageBox.Show(getI18nString("OwnerNameAlert"));
                return;
            }
            // No Uid is assigned here, although the program tab later matches owners only by Uid.
            OwnerBean ownerBean = new OwnerBean();
            ownerBean.Name = textBox_ownerName.Text;
            ownerBean.Company = textBox_ownerCompany.Text;
            ownerBean.Address = textBox_ownerAddress.Text;
            ownerBean.Phone = textBox_ownerPhone.Text;
            ownerBean.Email = textBox_ownerMail.Text;
            XMLModel.getInstance().addUser(ownerBean);
            // initCombo calls clearOwnerTab, so the entered fields are emptied after a successful
            // add.
            initCombo();
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            if (textBox_ownerName.Text.Equals(""))
            {
                MessageBox.Show(getI18nString("OwnerNameAlert"));
                return;
            }
            // Edits the selected bean in place before the update. Like Delete, this is reachable
            // only with a real owner selected.
            OwnerBean ownerBean = (OwnerBean)comboBoxOwners.SelectedItem;
            ownerBean.Name = textBox_ownerName.Text;
            ownerBean.Company = textBox_ownerCompany.Text;
            ownerBean.Address = textBox_ownerAddress.Text;
            ownerBean.Phone = textBox_ownerPhone.Text;
            ownerBean.Email = textBox_ownerMail.Text;
            // The bean held in the combo has already been changed, and initCombo then reloads
            // every list from XMLModel.
            XMLModel.getInstance().updateUser(ownerBean);
            initCombo();
        }

        private void deleteProgramButtonClick(object sender, EventArgs e)
        {
            // As on the owner tab, Add covers this button while index 0 is selected, so the cast
            // receives a ProgramBean rather than the placeholder string.
            XMLModel.getInstance().deleteProgram((ProgramBean)comboBoxPrograms.SelectedItem);
            initCombo();
        }

        private void addProgramButtonClick(object sender, EventArgs e)
        {
            // An empty path is checked before File.Exists so that each case gets its own message.
            if (textBox_path.Text.Equals(""))
            {
                MessageBox.Show(getI18nString("EnterProgramPath"));
                return;
            }
            if (!File.Exists(textBox_path.Text))
            {
                MessageBox.Show(getI18nString("PathIsIncorrect"));
                return;               
            }
            // The owner list has no placeholder entry, so -1 means nothing is picked.
            // clearProgramTab resets it to -1.
            if (comboBoxOwners4Program.SelectedIndex == -1)
            {
                MessageBox.Show(getI18nString("SelectOwner"));
                return;                
            }
            // clearProgramTab unchecks both radios, so the user must choose a restore mode
            // explicitly.
            if (rb_afterTerminate.Checked || rb_afterNSeconds.Checked)
            {
                ProgramBean programBean = new ProgramBean();
                programBean.Path2exe = textBox_path.Text;
                // Stores the owner's Uid rather than the bean.
                // comboBoxPrograms_SelectedIndexChanged finds the owner again by comparing Uids.
                programBean.OwnerUID = ((OwnerBean)comboBoxOwners4Program.SelectedItem).Uid;
                // -1 means restore when the program exits. Otherwise the value is 0–99 seconds,
                // for example 10 by default.
                if (rb_afterTerminate.Checked)
                    programBean.Seconds2restore = -1;
                else
                    programBean.Seconds2restore = (int)numericUpDown.Value;
                XMLModel.getInstance().addProgram(programBean);
                initCombo();
            } else
                MessageBox.Show(getI18nString("SelectCriteriaToRestore"));
        }

        /// <summary>
        /// Runs the same four checks as addProgramButtonClick, then edits the selected ProgramBean
        /// in place instead of creating a new one.
        /// </summary>
        private void saveProgramButtonClick(object sender, EventArgs e)
        {
            if (textBox_path.Text.Equals(""))
            {
                MessageBox.Show(getI18nString("EnterProgramPath"));
                return;
            }                       
            if (!File.Exists(textBox_path.Text))
            {
                MessageBox.Show(getI18nString("PathIsIncorrect"));
                return;
            }
            if (comboBoxOwners4Program.SelectedIndex == -1)
            {
                MessageBox.Show(getI18nString("SelectOwner"));
                return;
            }
            if (rb_afterTerminate.Checked || rb_afterNSeconds.Checked)
            {
                // Add covers Save unless a real program is selected, so SelectedItem is a
                // ProgramBean here.
                ProgramBean programBean = (ProgramBean)comboBoxPrograms.SelectedItem;
                programBean.Path2exe = textBox_path.Text;
                programBean.OwnerUID = ((OwnerBean)comboBoxOwners4Program.SelectedItem).Uid;
                if (rb_afterTerminate.Checked)
                    programBean.Seconds2restore = -1;
                else
                    programBean.Seconds2restore = (int)numericUpDown.Value;
                XMLModel.getInstance().updateProgram(programBean);
                initCombo();
            } else
                MessageBox.Show(getI18nString("SelectCriteriaToRestore"));
        }

        /// <summary>
        /// Rebuilds all lists and clears both editors. comboBoxOwners and comboBoxPrograms start
        /// with an empty-string entry at index 0, so index &gt; 0 means a real bean.
        /// comboBoxOwners4Program has no placeholder.
        /// </summary>
        private void initCombo()
        {
            Logger.getInstance().add("Init comboboxes...");
            Logger.getInstance().add("Init combobox with owners");
            comboBoxOwners.Items.Clear();
            comboBoxOwners4Program.Items.Clear();
            comboBoxOwners.Items.Add("");
            ArrayList owners = XMLModel.getInstance().getAllOwners();
            if (owners.Count == 0)
            {
                // If the answer is Yes, the startup owner is added and the owner list is fetched
                // again. Yes is the default button.
                DialogResult result = MessageBox.Show(getI18nString("NoOwnersInConfig"), getI18nString("Attention"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (result == DialogResult.Yes)
                {
                    // With an empty config, the startup owner can be stored as the first profile.
                    // If the user answers No, the lists stay empty.
                    XMLModel.getInstance().addUser(OwnerChangeService.getInstance().getStartupOwner());
                    owners = XMLModel.getInstance().getAllOwners();
                }
            }
            // Both owner combos receive the same bean objects, so an in-place edit in
            // saveButton_Click shows up in both of them.
            foreach (OwnerBean owner in owners)
            {
                comboBoxOwners.Items.Add(owner);
                comboBoxOwners4Program.Items.Add(owner);
            }
            // The rebuilt list has nothing selected, so the owner editor is reset and Add is
            // shown.
            clearOwnerTab();

            Logger.getInstance().add("Init combobox with programs");
            comboBoxPrograms.Items.Clear();
            comboBoxPrograms.Items.Add("");
            ArrayList programs = XMLModel.getInstance().getAllPrograms();
            foreach (ProgramBean program in programs)
            {
                comboBoxPrograms.Items.Add(program);
            }
            // This runs after the owner combos are filled, so clearProgramTab's reset of
            // comboBoxOwners4Program to -1 applies to the new list.
            clearProgramTab();

            Logger.getInstance().add("Init comboboxes finish");
        }
        
		private void SettingsForm_Load(object sender, EventArgs e)
		{
            // Also called by restoreButton_Click to refresh the names and lists.
            textBoxStartupOwner.Text = OwnerChangeService.getInstance().getStartupOwner().Name;
            textBox_currentOwner.Text = OwnerChangeService.getInstance().getCurrentOwner().Name;
            // initCombo may show the empty-config question before the form appears.
            initCombo();
		}

		private void menuItemCloseClick(object sender, EventArgs e)
		{
			// Closing raises SettingsForm_Closing, which does nothing.
			Close();
		}

		private void comboBoxPrograms_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Index 0 is the placeholder and -1 means no selection; both reset the tab for adding.
			if (comboBoxPrograms.SelectedIndex > 0) {
				addProgramButton.Visible = false;
				ProgramBean programBean = (ProgramBean)comboBoxPrograms.SelectedItem;
				textBox_path.Text = programBean.Path2exe;
				// If no owner matches the stored UID, the first owner is selected; with no owners,
				// none is.
				int i = comboBoxOwners4Program.Items.Count > 0 ? 0 : -1;
				foreach (OwnerBean owner in comboBoxOwners4Program.Items) {
					if (owner.Uid.Equals(programBean.OwnerUID)) {
						// IndexOf gives the owner's position in comboBoxOwners4Program. That list
						// has no placeholder, so the value matches SelectedIndex directly.
						i = comboBoxOwners4Program.Items.IndexOf(owner);
						break;
					}
				}
				comboBoxOwners4Program.SelectedIndex = i;
				// 0 counts as a timed restore; only -1 means restore on exit.
				if (programBean.Seconds2restore > -1) {
					// Checking this radio raises rb_afterNSecondsCheckedChanged, which enables the
					// seconds box before the stored value is shown.
					rb_afterNSeconds.Checked = true;
					numericUpDown.Value = programBean.Seconds2restore;
				} else {
					// Unchecking the timed option first disables the seconds box through
					// rb_afterNSecondsCheckedChanged.
					rb_afterNSeconds.Checked = false;
					rb_afterTerminate.Checked = true;
				}
			} else {
				clearProgramTab();
			    addProgramButton.Visible = true;				
			}
		}

		private void comboBoxOwners_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (comboBoxOwners.SelectedIndex > 0) {
				// Hiding Add uncovers the Delete and Save buttons placed beneath it.
				addOwnerButton.Visible = false;
				OwnerBean b = (OwnerBean)comboBoxOwners.SelectedItem;
				textBox_ownerName.Text = b.Name;
				textBox_ownerCompany.Text = b.Company;
				textBox_ownerAddress.Text = b.Address;
				textBox_ownerPhone.Text = b.Phone;
				textBox_ownerMail.Text = b.Email;
			} else {
				clearOwnerTab();
				addOwnerButton.Visible = true;				
			}
		}

        private void clearOwnerTab()
        {
            // The chained assignment sets all five owner fields to the empty string.
            textBox_ownerName.Text = textBox_ownerCompany.Text = textBox_ownerAddress.Text = textBox_ownerPhone.Text =
            textBox_ownerMail.Text = "";
            // Add must cover Delete and Save again whenever nothing is selected.
            addOwnerButton.Visible = true;
            addOwnerButton.BringToFront();
        }

		private void clearProgramTab()
		{
			textBox_path.Text = "";
			// -1 clears the owner choice, and addProgramButtonClick and saveProgramButtonClick
			// both reject that value.
			comboBoxOwners4Program.SelectedIndex = -1;
			// If the timed option was checked, unchecking it disables the seconds box through its
			// CheckedChanged handler.
			rb_afterTerminate.Checked = rb_afterNSeconds.Checked = false;
			addProgramButton.Visible = true;			
			addProgramButton.BringToFront();
		}
		
        /// <summary>
        /// Does not set e.Cancel, so this handler never stops the form from closing.
        /// </summary>
        private void SettingsForm_Closing(object sender, CancelEventArgs e)
		{			
		}

		private void restoreButton_Click(object sender, EventArgs e)
		{
			// restoreStartupOwner reports failure with false, and only that case shows a message.
			if (!OwnerChangeService.getInstance().restoreStartupOwner())
				MessageBox.Show(getI18nString("CannotRestoreOwner"));

			// Both arguments are null, which works because SettingsForm_Load uses neither. The
			// reload also rebuilds the lists and clears both editors.
			this.SettingsForm_Load(null, null);
		}

		private void checkBoxTray_CheckStateChanged(object sender, EventArgs e)
		{
			// Changes are saved only while the form is shown.
			if (this.Visible) {
				// Disabling the form blocks further input while the config file is written.
				Enabled = false;
				// Global.config is not updated here, so the check below compares against the
				// running setting. The restart prompt appears only when the new choice differs
				// from it.
				saveShownConfig();
				Enabled = true;	
				if (checkBoxTray.Checked != Global.config.IsInTray)
					MessageBox.Show(getI18nString("RestartProgram"));
			}
		}

		/// <summary>
		/// Saves the language, the tray choice shown in its box and the running log setting.
		/// </summary>
		private void saveShownConfig()
		{
			// Only these three fields of the new ConfigBean are set before it is saved.
			ConfigBean cb = new ConfigBean();
			cb.Language = Global.config.Language;
			cb.IsInTray = checkBoxTray.Checked;
			cb.LogOn = Global.config.LogOn;
			XMLModel.getInstance().saveConfig(cb);
		}

		private void buttonChoose_Click(object sender, EventArgs e)
		{
			// A wait cursor is shown while the file picker is built and opened.
			Cursor.Current = Cursors.WaitCursor;
			Cursor.Show();
			// The picker offers .exe and .lnk files.
			OpenForm openForm = new OpenForm(new String[] { "exe", "lnk" }, false);
			if (DialogResult.OK == openForm.ShowDialog())
			{
				string fileName = openForm.filePath();
				// The extension check is case-insensitive. A name without a dot is compared whole.
				if (fileName.Substring(fileName.LastIndexOf('.') + 1).ToLower().Equals("lnk"))
				{
					// The buffer length matches the 256 passed to the call.
					string sPath = new String('\x0000', 256);
					// Passes the shortcut path and the 256-character string that is meant to
					// receive the shortcut's target.
					WinCE.SHGetShortcutTarget(fileName, sPath, 256);
					// Drops anything after a three-letter extension, such as trailing NULs.
					// Example: for "\Windows\app.exe" padded to 256, the dot is at 12, so 256 - 12
					// > 4 and the path is cut to 16 chars.
					if (sPath.Length - sPath.LastIndexOf('.') > 4)
						sPath = sPath.Substring(0, sPath.LastIndexOf('.') + 4);
					// Only a shortcut whose target ends in exe, in any case, is accepted; its
					// target path is then put into the path box.
					if (!sPath.Substring(sPath.LastIndexOf('.') + 1).ToLower().Equals("exe"))
						MessageBox.Show(getI18nString("InvalidFileSelect"));
					else
						textBox_path.Text = sPath;
				} else
					textBox_path.Text = fileName;
			}
			// Disposed whether or not a file was chosen.
			openForm.Dispose();
		}

		private void menuItemAbout_Click(object sender, EventArgs e)
		{
			// The version text is built from the assembly version as major.minor and build.
			string message = "EasySetOwner v." + Assembly.GetExecutingAssembly().GetName().Version.Major +
				'.'+Assembly.GetExecutingAssembly().GetName().Version.Minor +
				"\nbuild " + Assembly.GetExecutingAssembly().GetName().Version.Build +
				"\n" + getI18nString("AboutText")+"\nWMZ:<WMZ_PURSE_ID>\nWMR:<WMR_PURSE_ID>";
			// Swaps the @inetdata@ token in the localized text for a fixed site string.
			message = message.Replace("@inetdata@", "http://author-site.example");
			// Localized text may contain a literal backslash-n; this turns it into a real newline.
			message = message.Replace("\\n","\n");
           if (Global.config.IsInTray)
            {
                // The tray icon is hidden while the box is open and shown again after it closes.
                NotifyIconHelper.getInstance().disableIcon();
                MessageBox.Show( message, getI18nString("AboutCaption"), MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1 );
                NotifyIconHelper.getInstance().enableIcon();
            }
			else 
				MessageBox.Show( message, getI18nString("AboutCaption"), MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1 );
		}
		
		private void rb_afterNSecondsCheckedChanged(Object sender, EventArgs e)
		{
			// The seconds box can be edited only while the timed restore option is checked.
			if (rb_afterNSeconds.Checked) {
				numericUpDown.Enabled = true;
			}
			else {
				numericUpDown.Enabled = false;
			}
		}
		
		private void checkBoxLog_CheckStateChanged(object sender, EventArgs e)
		{
			if (this.Visible) 
			{
				// Unlike the tray option, this writes Global.config directly, so the running
				// setting changes at once; the file keeps the tray choice shown in the box.
				Global.config.LogOn = checkBoxLog.Checked;
				// As in the tray handler, the form is disabled while saveShownConfig writes the
				// file.
				Enabled = false;
				saveShownConfig();
				Enabled = true;	
			}
		}
	}
}
