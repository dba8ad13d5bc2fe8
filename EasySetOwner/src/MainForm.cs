// MainForm.cs

using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
 
namespace EasySetOwner {
    public class MainForm : System.Windows.Forms.Form {
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Label labelOwner;
        private System.Windows.Forms.TextBox textBoxOwner;
        private System.Windows.Forms.ComboBox comboBoxShortcuts;
        private System.Windows.Forms.Label labelShortcuts;
        private System.Windows.Forms.Button buttonRun;
        private System.Windows.Forms.Button buttonRestore;
        private System.Windows.Forms.Label labelPath;
        private System.Windows.Forms.MenuItem menuItemClose;
        private System.Windows.Forms.MenuItem menuItemInfo;
        private System.Windows.Forms.MenuItem menuItemAbout;
        private System.Windows.Forms.MenuItem menuItemHelp;
        private System.Windows.Forms.MainMenu mainMenu;
        private System.Windows.Forms.CheckBox trayCheckBox;
        private System.Windows.Forms.Button buttonEdit;

        public MainForm() {
            InitializeComponent();
        }
      
        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
        }

        #region initComponent
        private void InitializeComponent() {
            // создаем сами
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.labelOwner = new System.Windows.Forms.Label();
            this.textBoxOwner = new System.Windows.Forms.TextBox();
            this.comboBoxShortcuts = new System.Windows.Forms.ComboBox();
            this.labelShortcuts = new System.Windows.Forms.Label();
            this.buttonRun = new System.Windows.Forms.Button();
            this.buttonRestore = new System.Windows.Forms.Button();
            this.labelPath = new System.Windows.Forms.Label();
            this.menuItemClose = new System.Windows.Forms.MenuItem();
            this.menuItemInfo = new System.Windows.Forms.MenuItem();
            this.menuItemAbout = new System.Windows.Forms.MenuItem();
            this.menuItemHelp = new System.Windows.Forms.MenuItem();
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.trayCheckBox = new CheckBox();
            this.buttonEdit = new Button();

            //buttonDelete
            this.buttonDelete.Location = new System.Drawing.Point(8, 138);
            this.buttonDelete.Text = Global.languageStrings.stringArray[2];
            this.buttonDelete.Click += new System.EventHandler(this.ClickOnShortcutDelete);

            //buttonAdd
            this.buttonAdd.Location = new System.Drawing.Point(152, 138);
            this.buttonAdd.Size = new System.Drawing.Size(80, 20);
            this.buttonAdd.Text = Global.languageStrings.stringArray[3];
            this.buttonAdd.Click += new System.EventHandler(this.ClickOnShortcutAdd);

            //labelOwner
            this.labelOwner.Location = new System.Drawing.Point(8, 8);
            this.labelOwner.Size = new System.Drawing.Size(208, 20);
            this.labelOwner.Text = Global.languageStrings.stringArray[4];

            // textBoxOwner
            this.textBoxOwner.Location = new System.Drawing.Point(8, 32);
            this.textBoxOwner.MaxLength = 36;
            this.textBoxOwner.ReadOnly = true;
            this.textBoxOwner.Size = new System.Drawing.Size(224, 20);
            this.textBoxOwner.Text = "";
            
            // comboBoxShortcuts
            this.comboBoxShortcuts.Location = new System.Drawing.Point(8, 109);
            this.comboBoxShortcuts.Size = new System.Drawing.Size(224, 21);
            this.comboBoxShortcuts.SelectedIndexChanged += new System.EventHandler(this.changeSelect);

            //labelShortcuts
            this.labelShortcuts.Location = new System.Drawing.Point(8, 86);
            this.labelShortcuts.Size = new System.Drawing.Size(224, 20);
            this.labelShortcuts.Text = Global.languageStrings.stringArray[5];

            // buttonRun
            this.buttonRun.Font = new Font("Microsoft Sans Serif", 12, FontStyle.Bold);
            this.buttonRun.Location = new Point(72, 201);
            this.buttonRun.Size = new Size(96, 40);        
            this.buttonRun.Text = Global.languageStrings.stringArray[6];
            this.buttonRun.Click += new System.EventHandler(this.ClickOnRunShortcut);

            //buttonRestore
            this.buttonRestore.Location = new System.Drawing.Point(8, 56);
            this.buttonRestore.Size = new System.Drawing.Size(224, 20);
            this.buttonRestore.Text = Global.languageStrings.stringArray[7];
            this.buttonRestore.Click += new System.EventHandler(this.ClickOnRestoreOwner);

            //labelPath
            this.labelPath.Location = new System.Drawing.Point(8, 162);
            this.labelPath.Size = new System.Drawing.Size(224, 32);
            
            // menuItemClose
            this.menuItemClose.Text = Global.languageStrings.stringArray[21];
            this.menuItemClose.Click += new System.EventHandler(this.MainForm_Close);

            // menuItemInfo
            this.menuItemInfo.MenuItems.Add(this.menuItemAbout);
            this.menuItemInfo.MenuItems.Add(this.menuItemHelp);
            this.menuItemInfo.Text = "  ?  ";
            this.menuItemAbout.Text = Global.languageStrings.stringArray[9];
            this.menuItemAbout.Click += new System.EventHandler(ClickOnAbout);
            this.menuItemHelp.Text = Global.languageStrings.stringArray[10];
            this.menuItemHelp.Click += new System.EventHandler(ClickOnHelp);

            // mainMenu
            this.mainMenu.MenuItems.Add(this.menuItemClose);
            this.mainMenu.MenuItems.Add(this.menuItemInfo);

            //trayCheckBox
            trayCheckBox.Location = new System.Drawing.Point(8, 248);
            trayCheckBox.Size = new System.Drawing.Size(208, 20);
            trayCheckBox.Text = Global.languageStrings.stringArray[29];
          

            //buttonEdit
            buttonEdit.Location = new Point(80, 138);
            buttonEdit.Text = Global.languageStrings.stringArray[39];
            buttonEdit.Click += new EventHandler(ClickOnShortcutEdit);

            // Создаем указанные выше компоненты
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Controls.Add(this.buttonEdit);
            this.Controls.Add(this.trayCheckBox);
            this.Controls.Add(this.labelPath);
            this.Controls.Add(this.buttonRestore);
            this.Controls.Add(this.buttonRun);
            this.Controls.Add(this.labelShortcuts);
            this.Controls.Add(this.comboBoxShortcuts);
            this.Controls.Add(this.textBoxOwner);
            this.Controls.Add(this.labelOwner);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.buttonDelete);

            this.Menu = this.mainMenu;
            this.Text = Global.languageStrings.stringArray[1];
      
            this.Load += new System.EventHandler(this.MainForm_OnLoad);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);

        }

        #endregion initComponent

        #region other methods

        /// <summary>
        /// Обновляет список ярлыков
        /// </summary>
        private void generateListOfShortcuts() {
            // Rebuilds the combo box from the config file; combo index N maps to file line N+1
            // because the first line holds settings.
            comboBoxShortcuts.Items.Clear();
            StreamReader file = new StreamReader(Global.configFile);
            // Skips the settings line (language and optional " tray" flag); it is not a shortcut.
            file.ReadLine();
            string currentLine;
            while ((currentLine = file.ReadLine()) != null) {
                // Every shortcut line must contain '|' or Substring throws; the text before the
                // first '|' is the stored path.
                string shortcutName = currentLine.Substring(0,currentLine.IndexOf('|'));
                // Shows only the part after the last backslash, so "\Windows\calc.exe|..." lists
                // as "calc.exe"; a path without a backslash stays whole because LastIndexOf
                // returns -1.
                shortcutName = shortcutName.Remove(0, shortcutName.LastIndexOf(@"\") + 1);
                comboBoxShortcuts.Items.Add(shortcutName);
            }
            file.Close();
            labelPath.Text = "";
            // Selecting an entry overwrote the text box with a path, so it is reset to the owner.
            textBoxOwner.Text = Global.ownerChanger.getTrueOwner();
        }

        /// <summary>
        /// Обработчик загрузки главной формы
        /// </summary>
        private void MainForm_OnLoad(object sender, System.EventArgs e) {
            StreamReader file = new StreamReader(Global.configFile);
            string firstLine = file.ReadLine();
            // The tray flag is a substring test on the settings line, so any first line containing
            // "tray" counts as checked.
            if (firstLine.IndexOf("tray") == -1) {
                trayCheckBox.Checked = false;
            } else {
                trayCheckBox.Checked = true;
            }
            // The handler is removed before it is added, so that repeated calls from the restore
            // button leave only one subscription.
            trayCheckBox.CheckStateChanged -= new EventHandler(trayStateChange);
            trayCheckBox.CheckStateChanged += new EventHandler(trayStateChange);
            file.Close();
            // The check state is set while the handler is detached, so loading does not rewrite
            // the file.
            textBoxOwner.Text = Global.ownerChanger.getTrueOwner();
            generateListOfShortcuts();
            System.Windows.Forms.Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Возвращает массив из двух строк, первая содержит комментарии, вторая пути исполнения
        /// </summary>
        /// <param name="number">Номер ярлыка(считая с 0)</param>
        
        private String[] extractLinks(int number) {
            // Converts the zero-based shortcut index to a file line number by skipping the
            // settings line.
            number++;
            StreamReader file = new StreamReader(Global.configFile);
            for (int i = 0; i < number; i++) {
                file.ReadLine();
            }
            // Returns null past the end of the file, so Split would throw; callers pass only a
            // valid combo index.
            String line = file.ReadLine();
            file.Close();
            // Gives two fields (path, owner) or three when a numeric third field was saved.
            return line.Split('|');
        }

        
        /// <summary>
        /// Удаляет ссылку с номером number, считая с 0
        /// </summary>
        private void removeLink(int number) {
            // Does nothing but warn when nothing is selected; callers still rebuild the list
            // afterwards.
            if (comboBoxShortcuts.SelectedIndex > -1) {
                number++;
                // The file is moved to ".bak" first so that it can be read while the new file is
                // written under the original name; if ".bak" already exists, File.Move throws.
                File.Move(Global.configFile, Global.configFile + ".bak");
                StreamReader file = new StreamReader(Global.configFile + ".bak");
                StreamWriter newFile = new StreamWriter(Global.configFile);
                string currentLine;
                // Copies the settings line and every entry before the removed one unchanged.
                for (int i = 0; i < number; i++) {
                    currentLine = file.ReadLine();
                    newFile.WriteLine(currentLine);
                }
                // Reads the selected line and discards it.
                file.ReadLine();
                while ((currentLine = file.ReadLine()) != null) {
                    newFile.WriteLine(currentLine);
                }
                file.Close();
                newFile.Close();
                File.Delete(Global.configFile + ".bak");
            } else {
                MessageBox.Show(Global.languageStrings.stringArray[17]);
            }
        }

        #endregion other methods

        #region event handler methods

        /// <summary>
        /// Изменение положения CheckBox 
        /// сворачивать ли программу в трей или нет
        /// </summary>
        private void trayStateChange(Object sender, EventArgs e) {
            // Rewrites the file only while the form is shown, so changes caused by the program are
            // ignored.
            if (this.Visible) {
                if (trayCheckBox.Checked) {
                    File.Move(Global.configFile, Global.configFile + ".bak");
                    StreamReader file = new StreamReader(Global.configFile + ".bak");
                    StreamWriter newFile = new StreamWriter(Global.configFile);
                    // Appends " tray" to the settings line, for example "eng" becomes "eng tray".
                    String firstLine = file.ReadLine() + " tray";
                    newFile.WriteLine(firstLine);
                    while ((firstLine = file.ReadLine()) != null) {
                        newFile.WriteLine(firstLine);
                    }
                    file.Close();
                    newFile.Close();
                    File.Delete(Global.configFile + ".bak");
                }
                else {
                    File.Move(Global.configFile, Global.configFile + ".bak");
                    StreamReader file = new StreamReader(Global.configFile + ".bak");
                    StreamWriter newFile = new StreamWriter(Global.configFile);
                    String firstLine = file.ReadLine();
                    // Cuts the settings line at " tray"; this requires the flag to be present,
                    // because IndexOf returning -1 makes Substring throw.
                    firstLine = firstLine.Substring(0, firstLine.IndexOf(" tray"));
                    newFile.WriteLine(firstLine);
                    while ((firstLine = file.ReadLine()) != null) {
                        newFile.WriteLine(firstLine);
                    }
                    file.Close();
                    newFile.Close();
                    File.Delete(Global.configFile + ".bak");
                }
                // The new tray mode applies only after restart, because Global.isInTray is read
                // once at startup.
                MessageBox.Show(Global.languageStrings.stringArray[30]);
            }
        }
    
        /// <summary>
        /// Удаляет выбранный ярлык
        /// </summary>
        private void ClickOnShortcutDelete(System.Object sender, System.EventArgs e) {
            removeLink(comboBoxShortcuts.SelectedIndex);
            generateListOfShortcuts();
            textBoxOwner.Text = Global.ownerChanger.getTrueOwner();
        }

        /// <summary>
        /// Кнопка "Добавить в Избранное"
        /// </summary> 
        private void ClickOnShortcutAdd(System.Object sender, System.EventArgs e) {
            AddForm addForm = new AddForm();
            string[] addFormResult = addForm.ShowMe("","",0);
            // An entry is saved only when both the first and second fields are non-empty;
            // cancelling returns empty strings.
            if (addFormResult[0].Length > 0 && addFormResult[1].Length > 0) {
                StreamWriter file = new StreamWriter(Global.configFile, true);
                // A third field of "0" is omitted, so the line stays in the two-field form that
                // readers treat as 0.
                if (addFormResult[2] == "0") {
                    file.WriteLine(addFormResult[0] + "|" + addFormResult[1]);
                } else {
                    file.WriteLine(addFormResult[0] + "|" + addFormResult[1] + "|" + addFormResult[2]);
                }
                file.Close();
            }
            generateListOfShortcuts();
            addForm.Dispose();
            textBoxOwner.Text = Global.ownerChanger.getTrueOwner();
        }

        /// <summary>
        /// Кнопка "Восстановить"
        /// </summary>
        private void ClickOnRestoreOwner(System.Object sender, System.EventArgs e) {
            if(Global.ownerChanger.Restore() != true) {
                MessageBox.Show(Global.languageStrings.stringArray[15]);
            }
            // Reloads the form so the text box shows the owner after it is restored.
            this.MainForm_OnLoad(null, null);
        }

        /// <summary>
        /// Кнопка "Запуск"
        /// </summary>
        private void ClickOnRunShortcut(System.Object sender, System.EventArgs e) {
            if(comboBoxShortcuts.SelectedIndex > -1) {
                String[] currentLine = extractLinks(comboBoxShortcuts.SelectedIndex);
                // A two-field line has no numeric argument, so 0 is passed; otherwise the third
                // field must parse as an int.
                if(currentLine.Length == 2) {
                    Global.RunProgramm(currentLine[1], currentLine[0], 0);
                } else {
                    Global.RunProgramm(currentLine[1], currentLine[0], int.Parse(currentLine[2]));
                }
            }else {
                MessageBox.Show(Global.languageStrings.stringArray[17]);
            }
        }

        private void MainForm_Close(System.Object sender, System.EventArgs e) {
            this.Close();
        }

        /// <summary>
        /// Закрытие главного окона
        /// </summary>
        private void MainForm_Closing(System.Object sender, System.ComponentModel.CancelEventArgs e) {
            // The stored owner bytes are always written back on closing, even when no change was
            // made.
            if(Global.ownerChanger.Restore() != true) {
                MessageBox.Show(Global.languageStrings.stringArray[15]);
            }
        }

        /// <summary>
        /// Выбор ярлыка в ComboBox
        /// </summary>
        private void changeSelect(Object sender, EventArgs e) {
            // Called whenever the index changes; Items.Clear in the rebuild can raise this with
            // -1, which selects no shortcut.
            if (comboBoxShortcuts.SelectedIndex > -1) {
                string[] link = extractLinks(comboBoxShortcuts.SelectedIndex);
                labelPath.Text = link[0];
                textBoxOwner.Text = link[1];
            }
        }

        private void ClickOnAbout(System.Object sender, System.EventArgs e) {
            MessageBox.Show(Global.languageStrings.stringArray[18], Global.languageStrings.stringArray[9], MessageBoxButtons.OK,MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
        }

        private void ClickOnHelp(System.Object sender, System.EventArgs e) {
            MessageBox.Show(Global.languageStrings.stringArray[19]);
        }

        /// <summary>
        /// Кнопка "Изменить".
        /// Показывает AddForm с информацией о выбранном ярлыке
        /// </summary>
        private void ClickOnShortcutEdit(System.Object sender, EventArgs e) {
            if (comboBoxShortcuts.SelectedIndex > -1) {
                AddForm addForm = new AddForm();
                string[] link = extractLinks(comboBoxShortcuts.SelectedIndex);
                string[] addFormResult;
                // Fills the edit form with the stored fields; a missing third field is shown as 0.
                if (link.Length == 2) {
                    addFormResult = addForm.ShowMe(link[0], link[1], 0);
                } else {
                    addFormResult = addForm.ShowMe(link[0], link[1], int.Parse(link[2]));
                }
                
                if (addFormResult[0].Length > 0 && addFormResult[1].Length > 0) {
                    // An edit is a remove followed by an append, so the edited entry moves to the
                    // end of the list.
                    removeLink(comboBoxShortcuts.SelectedIndex);
                    StreamWriter file = new StreamWriter(Global.configFile, true);
                    if (addFormResult[2] == "0") {
                        file.WriteLine(addFormResult[0] + "|" + addFormResult[1]);
                    } else {
                        file.WriteLine(addFormResult[0] + "|" + addFormResult[1] + "|" + addFormResult[2]);
                    }
                    file.Close();
                }
                generateListOfShortcuts();
                addForm.Dispose();
            } else {
                MessageBox.Show(Global.languageStrings.stringArray[17]);
            }
            textBoxOwner.Text = Global.ownerChanger.getTrueOwner();
        }

        #endregion event handler methods
    }
}
