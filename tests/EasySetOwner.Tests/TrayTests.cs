using System;
using System.Linq;
using System.Windows.Forms;
using EasySetOwner;
using Xunit;

namespace EasySetOwner.Tests
{
	public class TrayTests
	{
		static Microsoft.WindowsCE.Forms.NotifyIcon Icon()
		{
			return (Microsoft.WindowsCE.Forms.NotifyIcon)Ui.Get(NotifyIconHelper.getInstance(), "notifyIcon");
		}

		/// <summary>A tap on the tray icon, as the device delivers it.</summary>
		static void Tap()
		{
			((EventHandler)Ui.Get(Icon(), "Click"))(Icon(), EventArgs.Empty);
		}

		[Fact]
		public void TrayIcon_TapOpensTheMenu_ExitRemovesItAndRestoresTheStartupOwner()
		{
			using (Device device = new Device(tray: true))
			{
				Ui.Run(() =>
				{
					device.Start();
					Assert.Equal(Device.Alex, device.Record());
				},
					// The popup form, loaded, hides itself: only the icon shows until it is tapped.
					Ui.When(() => Icon() != null && Application.OpenForms.OfType<PopupForm>().Any(f => f.IsHandleCreated && !f.Visible), () =>
					{
						OwnerChangeService.getInstance().setOwner(new OwnerBean("Bob Example", "", "", "", ""));
						Tap();
					}),
					Ui.Click("Exit"));
				Assert.False(((NotifyIcon)Ui.Get(Icon(), "trayIcon")).Visible);
				Assert.Equal(Device.Alex, device.Record());
			}
		}
	}
}
