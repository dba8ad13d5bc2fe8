// Stand-in for the device's Microsoft.WindowsCE.Forms: only the tray icon class the program calls.
// The icon is shown through System.Windows.Forms.NotifyIcon; the device's icon handle can't be
// drawn here, so the system's application icon stands for it.
using System;
using System.Drawing;

namespace Microsoft.WindowsCE.Forms
{
	public class NotifyIcon
	{
		readonly System.Windows.Forms.NotifyIcon trayIcon = new System.Windows.Forms.NotifyIcon();

		public event EventHandler Click;

		public NotifyIcon()
		{
			trayIcon.Click += delegate(object sender, EventArgs e)
			{
				if (Click != null)
					Click(this, e);
			};
		}

		public void Add(IntPtr hIcon)
		{
			trayIcon.Icon = SystemIcons.Application;
			trayIcon.Visible = true;
		}

		public void Remove()
		{
			trayIcon.Visible = false;
		}
	}
}
