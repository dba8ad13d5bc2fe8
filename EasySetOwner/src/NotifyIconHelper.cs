/*
 * Eagerly created singleton around the tray icon: initIcon adds a 16x16 icon loaded from the
 * program's own module and keeps the click handler, which disableIcon and enableIcon detach and
 * reattach.
 */
using System;
using Microsoft.WindowsCE.Forms;

namespace EasySetOwner
{
	public class NotifyIconHelper
	{
		Microsoft.WindowsCE.Forms.NotifyIcon notifyIcon;
		EventHandler notifyEventHandler;
		private static readonly NotifyIconHelper instance = new NotifyIconHelper();

		private NotifyIconHelper(){}

		public static NotifyIconHelper getInstance()
		{
			return instance;
		}
	
		public void initIcon(EventHandler eventHandler)
		{
			Logger.getInstance().add("Init NotifyIcon...");
		
			notifyIcon = new Microsoft.WindowsCE.Forms.NotifyIcon();
			notifyEventHandler = eventHandler;
			notifyIcon.Click += notifyEventHandler;
			IntPtr handle = WinCE.LoadImage(WinCE.GetModuleHandle(null),"#32512"
				,WinCE.IMAGE_ICON,16,16,0);
			notifyIcon.Add(handle);
		
			
			Logger.getInstance().add("Init NotifyIcon... finish");
		}
		
		/// <summary>
		/// Requires initIcon to have run first, as notifyIcon is only created there.
		/// </summary>
		public void removeIcon()
		{
			notifyIcon.Remove();	
		}
	
		public void disableIcon()
		{
			notifyIcon.Click -= notifyEventHandler;
		}
		
		/// <summary>
		/// Handlers stack, so this should only follow disableIcon, or each click runs it twice.
		/// </summary>
		public void enableIcon()
		{
			notifyIcon.Click += notifyEventHandler;
		}
	}
}
