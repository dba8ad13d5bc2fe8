/*
 * Hidden form whose context menu is the program's user interface: Run and Owner submenus filled
 * from XMLModel, then Settings and Exit. The menu opens near the bottom-right corner when the form
 * is activated, when the tray icon is clicked, or after Settings outside tray mode. The form hides
 * itself after its first load and refuses to close until Exit is picked. Clicks on submenu items
 * find their program or owner by position, relying on the static lists that initMenu fills in the
 * same order.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace EasySetOwner
{
	public class PopupForm : I18nForm
	{
		
		/// <summary>
		/// True until the first Load; while true, Activated shows the menu only outside tray mode.
		/// </summary>
		private bool justRun = true;
		// Set by Exit, so that the Closing that Application.Exit raises is let through.
		private bool exitPicked = false;
	
		public PopupForm() : base("PopupForm")
		{
			Logger.getInstance().add("Init PopupForm...");
		
			justRun = true;
			InitializeComponent();
			initMenu();
			Logger.getInstance().add("Init PopupForm completed");
		}

		private ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem menuItemRun;
		private System.Windows.Forms.MenuItem menuItemChangeOwner;

		public void showPopup()
		{
			Logger.getInstance().add("PopupForm popup");
			
			Point popupPoint = new Point();
			
			// With a working area 240 wide and 294 high that starts at Y 26, the menu opens at
			// (131, 174).
			popupPoint.X = Screen.PrimaryScreen.WorkingArea.Size.Width - 109;
			popupPoint.Y = Screen.PrimaryScreen.WorkingArea.Size.Height - 94-Screen.PrimaryScreen.WorkingArea.Y;
			Cursor.Current = Cursors.Default;
			contextMenu.Show(this, popupPoint);
		
			// Outside tray mode, Application.Exit is called after the menu unless
			// Global.IsRunThreads reports true.
			if(!Global.config.IsInTray && !Global.IsRunThreads())
			{
				Application.Exit();
			}
		}

		private void InitializeComponent()
		{
			this.contextMenu = new ContextMenu();
			this.menuItemRun = new MenuItem();
			this.menuItemRun.Text = getI18nString("Run");
			
			MenuItem noItemsRun = new MenuItem();
			noItemsRun.Enabled = false;
			noItemsRun.Text = getI18nString("NoPrograms");
			
			this.menuItemRun.MenuItems.Add(noItemsRun);
			
			this.contextMenu.MenuItems.Add(this.menuItemRun);

			this.menuItemChangeOwner = new MenuItem();
			this.menuItemChangeOwner.Text = getI18nString("Owner");
			
			MenuItem noItemsOwner = new MenuItem();
			noItemsOwner.Enabled = false;
			noItemsOwner.Text = getI18nString("NoOwners");
			
			this.menuItemChangeOwner.MenuItems.Add(noItemsOwner);
	
			this.contextMenu.MenuItems.Add(this.menuItemChangeOwner);
			
			MenuItem separatorSettings = new MenuItem();
			separatorSettings.Text = "-";
		
			this.contextMenu.MenuItems.Add(separatorSettings);
		
			MenuItem menuSettings = new MenuItem();
			menuSettings.Text = getI18nString("Settings");
			menuSettings.Click += new EventHandler(menuItemSettings_Click);
			this.contextMenu.MenuItems.Add(menuSettings);		

			MenuItem separatorExit = new MenuItem();
			separatorExit.Text = "-";		
		
			this.contextMenu.MenuItems.Add(separatorExit);
			
			MenuItem menuItemExit = new MenuItem();
			menuItemExit.Text = getI18nString("Exit");
			menuItemExit.Click += new EventHandler(menuItemExit_Click);
			this.contextMenu.MenuItems.Add(menuItemExit);		
			
			this.FormBorderStyle = FormBorderStyle.None;
			this.Text = "EasySetOwner";
			this.Load += new EventHandler(PopupForm_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(PopupForm_Closing);
			this.GotFocus += new EventHandler(PopupForm_GotFocus);
			this.Activated += new EventHandler(PopupForm_Activated);
		}

		private void PopupForm_GotFocus(object sender, EventArgs e)
		{
		}

		private void PopupForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Closing is cancelled unless Exit was picked, so the form only ends through
			// Application.Exit.
			e.Cancel = !exitPicked;
		}

		private void PopupForm_Load(object sender, EventArgs e)
		{
			Logger.getInstance().add("PopupForm_Load");
			if(this.justRun){
				// Hides the form on its first load, once Load has returned, leaving only the menu visible.
				this.justRun = false;
				this.BeginInvoke(new EventHandler(delegate { this.Visible = false; }));
			}
		}

		private void PopupForm_Activated(object sender, System.EventArgs e)
		{
			Logger.getInstance().add("PopupForm_Activated");
			if(this.justRun == false || Global.config.IsInTray==false)
			{
				this.showPopup();
			}
		}
	


		private void menuItemExit_Click(object sender, EventArgs e)
		{
			exitPicked = true;
			Application.Exit();
		}

		private void menuItemSettings_Click(object sender, EventArgs e)
		{
			Logger.getInstance().add("Call settings...");
			
			Cursor.Current = Cursors.WaitCursor;
			Cursor.Show();
		
			// The icon's click is detached while the settings dialog is open, so a tap on it does
			// not open the menu over the dialog.
			if(Global.config.IsInTray)
			{
				NotifyIconHelper.getInstance().disableIcon();
			}

			SettingsForm settings = new SettingsForm();
			settings.ShowDialog();
			settings.Dispose();
			// Rebuilt after the dialog so the menu shows XMLModel's current owners and programs.
			this.initMenu();

			if(Global.config.IsInTray)
			{
				NotifyIconHelper.getInstance().enableIcon();
			}
			else
			{
				this.showPopup();
			}


			Logger.getInstance().add("Call settings end");		
		}
		
		
		
		private void initMenu()
		{	
			Logger.getInstance().add("Init menu at popupform...");
			// Both submenus are rebuilt from scratch so each item's position matches its index in
			// the reloaded list; an empty list gets one disabled placeholder instead, which cannot
			// be clicked.
			this.menuItemChangeOwner.MenuItems.Clear();
			this.menuItemRun.MenuItems.Clear();
			
			listOwners = XMLModel.getInstance().getAllOwners();
			listPrograms = XMLModel.getInstance().getAllPrograms();
	
			MenuItem mi;
			if(listOwners.Count > 0)
			{	
				foreach(OwnerBean ownerBean in listOwners)
				{
					mi = new MenuItem();
					mi.Text = ownerBean.ToString();
					mi.Click += new System.EventHandler(changeOwner_Click);
					menuItemChangeOwner.MenuItems.Add(mi);
				}
			}
			else
			{
				mi = new System.Windows.Forms.MenuItem();
				mi.Enabled = false;
				mi.Text = getI18nString("NoOwners");
				this.menuItemChangeOwner.MenuItems.Add(mi);
			}
				
			if(listPrograms.Count > 0)
			{
				foreach(ProgramBean programBean in listPrograms)
				{
					mi = new MenuItem();
					mi.Text = programBean.ToString();
					mi.Click += new EventHandler(this.runProgram_Click);
					menuItemRun.MenuItems.Add(mi);
				}
			}
			else
			{
				mi = new MenuItem();
				mi.Enabled = false;
				mi.Text = getI18nString("NoPrograms");
				this.menuItemRun.MenuItems.Add(mi);
			}
			Logger.getInstance().add("Init menu at popupform finish");	
		}
		
		
		
	
		/// <summary>
		/// Static so the static changeOwner_Click can reach the list; initMenu replaces both lists.
		/// </summary>
		static ArrayList listOwners;
		static ArrayList listPrograms;
		
		private void runProgram_Click(object sender, EventArgs e)
		{
			int index = ((MenuItem)sender).Parent.MenuItems.IndexOf((MenuItem)sender);
		
			int result = Global.RunProgram((ProgramBean)listPrograms[index]);
			// Results other than 1 and 2 show nothing.
			switch(result)
			{
				case 1 :MessageBox.Show(getI18nString("CannotSetOwner"));break;
				case 2: MessageBox.Show(getI18nString("ProblemAtStartProgram"));break;
			}				
		}
		
		private static void changeOwner_Click(object sender, EventArgs e)
		{
			int index = ((MenuItem)sender).Parent.MenuItems.IndexOf((MenuItem)sender);
			// Writes the picked owner to the registry; it stays there until another is picked or
			// the tray run ends and the startup owner is restored.
			OwnerChangeService.getInstance().setOwner((OwnerBean)listOwners[index]);
		}
		
		private void testMI_Click(object sender, EventArgs e)
		{
			OwnerBean owner = new OwnerBean();
			owner.Name = "Lsdsd";
			OwnerBean user = new OwnerBean("LSDsl", "e-mail", "addr", "phone", "company");
			XMLModel.getInstance().addUser(user);
		}
	}
}
