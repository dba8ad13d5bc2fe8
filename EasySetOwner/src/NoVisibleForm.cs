// NoVisibleForm.cs

using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using NotifyIcon = Microsoft.WindowsCE.Forms.NotifyIcon;

namespace EasySetOwner {
    /// <summary>
    /// Hidden startup form; it reads settings, then shows the launch menu either once as a pop-up
    /// or from a tray icon.
    /// </summary>
    public class NoVisibleForm : System.Windows.Forms.Form {
        private const uint IMAGE_ICON = 1;

        private ContextMenu contextMenu;
        private MenuItem menuItemSettings;
        private MenuItem contextMenuItemAbout;
        private MenuItem menuItemNoShortcuts;
        private NotifyIcon notifyIcon;
        private MenuItem menuItemRun;
        private MenuItem separatorRun;
        private MenuItem menuItemExit;
        private MenuItem separator;
        private bool needShowOnClick;

        static void Main() {
            Application.Run(new NoVisibleForm());
        }

        #region constructor and destructor

        public NoVisibleForm() {
           
            // Becomes false when the licence is declined; the config file is then deleted so the
            // first-start dialogs run again next time.
            bool beginWork = true;
            Global.initPaths();
            if (!File.Exists(Global.configFile)) {
                // что-то связанной с инициализацией
                File.Create(Global.configFile).Close();
                SelectLanguageForm selectLanguage = new SelectLanguageForm();
                if (selectLanguage.ShowMe() == "eng") {
                    StreamWriter file = new StreamWriter(Global.configFile);
                    Global.initGlobal(LanguagePack.Languages.English);
                    file.WriteLine("eng");
                    file.Close();

                } else {
                    StreamWriter file = new StreamWriter(Global.configFile);
                    Global.initGlobal(LanguagePack.Languages.Russian);
                    file.WriteLine("rus");
                    file.Close();

                }
               	// The licence must be accepted before the settings file is kept.
               	EULAForm formLicense = new EULAForm();	
               	if (formLicense.ShowDialog() == DialogResult.Cancel) {
               		File.Delete(Global.configFile);
               		beginWork = false;
               	}
               	formLicense.Dispose();
               	
                // A fresh install always starts without the tray, because the new settings line
                // has no flag.
                Global.isInTray = false;
            } else {
                StreamReader file = new StreamReader(Global.configFile);
                string firstLine = file.ReadLine();
                // Both checks run, so a line containing both "eng" and "rus" ends up Russian.
                if (firstLine.IndexOf("eng") > -1) {
                    Global.initGlobal(LanguagePack.Languages.English);
                }
                if (firstLine.IndexOf("rus") > -1) {
                    Global.initGlobal(LanguagePack.Languages.Russian);
                }
                if (firstLine.IndexOf("tray") == -1) {
                    Global.isInTray = false;
                } else {
                    Global.isInTray = true;
                }
                file.Close();
            }

			// InitializeComponent is skipped when the licence is declined, so Load does not build
			// the menu.
			if (!beginWork) {
				Application.Exit();
			} else {
            	InitializeComponent();
            }
        }

        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
        }

        #endregion constructor and destructor

        #region initComponent

        private void InitializeComponent() {
            contextMenu = new ContextMenu();
            menuItemSettings = new MenuItem();
            contextMenuItemAbout = new MenuItem();
            separator = new MenuItem();
            menuItemExit = new MenuItem();
            separatorRun = new MenuItem();
            menuItemRun = new MenuItem();
            menuItemNoShortcuts = new MenuItem();
            
            contextMenu.MenuItems.Add(menuItemRun);
            contextMenu.MenuItems.Add(separatorRun);
            contextMenu.MenuItems.Add(menuItemSettings);
            contextMenu.MenuItems.Add(contextMenuItemAbout);
            contextMenu.MenuItems.Add(separator);
            contextMenu.MenuItems.Add(menuItemExit);

            // menuItemSettings
            menuItemSettings.Text = Global.languageStrings.stringArray[32];

            menuItemSettings.Click += new EventHandler(delegate(Object sender, EventArgs e) {
                Cursor.Current = Cursors.WaitCursor;
                needShowOnClick = false;
                if(Global.isInTray)
                    notifyIcon.Click -= new System.EventHandler(this.NoVisibleForm_ShowMenu);
                MainForm mainForm = new MainForm();
                mainForm.ShowDialog();
                mainForm.Dispose();
                generateShortcutMenu();
                if(Global.isInTray) {
                    notifyIcon.Click += new System.EventHandler(this.NoVisibleForm_ShowMenu);
                    needShowOnClick = true;
                } else {
                    this.NoVisibleForm_ShowMenu(sender,e);
                }
            });

            // contextMenuItemAbout
            contextMenuItemAbout.Text = Global.languageStrings.stringArray[9];
            contextMenuItemAbout.Click += new EventHandler(delegate(Object sender, EventArgs e) {
                needShowOnClick = false;
                if(Global.isInTray)
                    notifyIcon.Click -= new System.EventHandler(this.NoVisibleForm_ShowMenu);
                MessageBox.Show(Global.languageStrings.stringArray[18], Global.languageStrings.stringArray[9], MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                if(Global.isInTray) {
                    notifyIcon.Click += new System.EventHandler(this.NoVisibleForm_ShowMenu);
                    needShowOnClick = true;
                } else {
                    Application.Exit();
                }
                
            });

            // separator
            separator.Text = "-";

            // menuItemExit
            menuItemExit.Text = Global.languageStrings.stringArray[8];
            menuItemExit.Click += new EventHandler(delegate(Object sender, EventArgs e) {
                if(Global.isInTray) {
                    notifyIcon.Remove();
                }
                Application.Exit();
            });

            // separatorRun
            separatorRun.Text = "-";

            // menuItemRun
            menuItemRun.MenuItems.Add(menuItemNoShortcuts);
            menuItemRun.Text = Global.languageStrings.stringArray[33];
            menuItemNoShortcuts.Enabled = false;
            menuItemNoShortcuts.Text = Global.languageStrings.stringArray[34];

            this.Text = "EasySetOwner";

            this.GotFocus += new EventHandler(delegate(Object o,EventArgs e) { 
                if(needShowOnClick)
                    NoVisibleForm_ShowMenu(o, e);
            });

            this.Load += new EventHandler(delegate(Object o, EventArgs e) {
                generateShortcutMenu();
                // Hidden once Load has returned; a form hidden inside Load is shown afterwards.
                this.BeginInvoke(new EventHandler(delegate { this.Visible = false; }));

                // Если необходимо сворачивать программу в трей - создаем объект NotifyIcon
                if(Global.isInTray) {
                    notifyIcon = new NotifyIcon();
                    notifyIcon.Click += new System.EventHandler(NoVisibleForm_ShowMenu);
                    IntPtr hIcon = WinCE.LoadImage(WinCE.GetModuleHandle(null), "#32512", IMAGE_ICON, 16, 16, 0);
                    notifyIcon.Add(hIcon);
                    // Set once Load has returned, so the focus that showing the form gives opens no menu.
                    this.BeginInvoke(new EventHandler(delegate { needShowOnClick = true; }));
                } else {
                    this.NoVisibleForm_ShowMenu(null, null);
                }
            });

            this.contextMenu.Popup += new EventHandler(delegate(Object sender, EventArgs e) {
                needShowOnClick = false; // иначе при повторном клике получается, что системный трей уже показывает окошко, а нажати отображает меню
                Global.ownerChanger.Restore();
            });

            this.Closing += new System.ComponentModel.CancelEventHandler(delegate(Object o, System.ComponentModel.CancelEventArgs e) {
                Global.ownerChanger.Restore();
            });
        }

        #endregion initComponent

        #region other methods

        private void NoVisibleForm_ShowMenu(Object sender, EventArgs e) { 
            System.Drawing.Point p = new Point();
            // Places the menu near the bottom right of the working area, measured from the
            // screen's own edges.
            p.X = Screen.PrimaryScreen.WorkingArea.Size.Width - 109;
            p.Y = Screen.PrimaryScreen.WorkingArea.Size.Height - 94 - Screen.PrimaryScreen.WorkingArea.Y;
            contextMenu.Show(this, p);
            
            // Without the tray, the program shows the menu once and exits afterwards.
            if (!Global.isInTray) {
                Application.Exit();
                return;
            }
            needShowOnClick = true;

        }

        /// <summary>
        /// Метод генерации меню
        /// </summary>
        private void generateShortcutMenu() {
            // The Run submenu is rebuilt from the shortcuts that follow the settings line; with
            // none it holds only the disabled "no shortcuts" item.
            StreamReader file = new StreamReader(Global.configFile);
            file.ReadLine();
            //если файл не пустой
            if (file.Peek() != -1) {
                menuItemRun.MenuItems.Clear();
                string currentLine;
                while ((currentLine = file.ReadLine()) != null) {
                    // вырезаем для отображения только имя программы
                    string programName = currentLine.Substring(0, currentLine.IndexOf('|'));
                    programName = programName.Remove(0, programName.LastIndexOf(@"\") + 1);
                    MenuItem item = new MenuItem();
                    item.Text = programName;
                    // создаем обработчик для элемента меню
                    item.Click += new EventHandler(delegate(Object sender, EventArgs e) {
                        needShowOnClick = false;
                        // получем индекс текущего(он же выбранный) Item
                        int currentIndex = ((MenuItem)sender).Parent.MenuItems.IndexOf((MenuItem)sender);
                        // приведем в соответствие с его индексом в файле
                        currentIndex++;
                        StreamReader tmpfile = new StreamReader(Global.configFile);
                        for (int i = 0; i < currentIndex; i++) {
                            tmpfile.ReadLine();
                        }
                        string currLine = tmpfile.ReadLine();
                        tmpfile.Close();
                        string[] parseLine = currLine.Split('|');
                        if (parseLine.Length == 2) {
                            Global.RunProgramm(parseLine[1], parseLine[0], 0);
                        } else {
                            // A third field must be an integer or int.Parse throws.
                            Global.RunProgramm(parseLine[1], parseLine[0], int.Parse(parseLine[2]));
                        }
                    });
                    menuItemRun.MenuItems.Add(item);
                }
            } else {
                menuItemRun.MenuItems.Clear();
                menuItemRun.MenuItems.Add(menuItemNoShortcuts);
            }
            file.Close();
        }

        #endregion other methods
    }
}
