/*
 * Program entry: loads the saved configuration, or on first run asks for a language and EULA
 * acceptance and saves a new one. It then either runs the menu form as a tray application or shows
 * its menu once. Any exception, including a declined EULA, is logged and ends Main.
 */
using System;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace EasySetOwner
{
	public class MainClass
	{
	
		static PopupForm popupForm;

		static void notifyIcon_Click(object sender, EventArgs e)
		{		
			Logger.getInstance().add("tray icon click");
			popupForm.showPopup();
		}
	
		static void Main(string[] args)
		{
			Cursor.Current = Cursors.WaitCursor;
			Cursor.Show();


			try
			{
				Logger.getInstance().add("Main start");
				Logger.getInstance().add(Global.applicationPath);
			
				if(XMLModel.getInstance().isConfigXMLExist())
				{
					Global.config = XMLModel.getInstance().loadConfig();
				}
				else
				{
					// Global.config is set before any localized form is built, since their
					// constructors read its Language.
					Global.config = new ConfigBean();	
					
					SelectLanguageForm selectLanguageForm = new SelectLanguageForm();
					Global.config.Language = selectLanguageForm.ShowMe();
					selectLanguageForm.Dispose();
				
					EULAForm eulaForm = new EULAForm();
					if(eulaForm.ShowDialog() == DialogResult.Cancel)
					{
						throw new Exception("EULA disagree... application terminate");
					}
					XMLModel.getInstance().saveConfig(Global.config);
					eulaForm.Dispose();
				}
				
			
				if(Global.config.IsInTray)
				{
					NotifyIconHelper.getInstance().initIcon(new EventHandler(notifyIcon_Click));
					popupForm = new PopupForm();
					// Blocks until Application.Exit; afterwards the icon is removed and the owner
					// recorded at startup is written back to the registry.
					Application.Run(popupForm);
					NotifyIconHelper.getInstance().removeIcon();
					OwnerChangeService.getInstance().restoreStartupOwner();
				}
				else
				{
					PopupForm popupForm = new PopupForm();
					popupForm.showPopup();
				}
				

				Logger.getInstance().add("Main end");
			}
			catch(Exception e)
			{
				Logger.getInstance().add(e.Message);
			}
		}
	}
}
