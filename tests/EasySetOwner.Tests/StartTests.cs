/*
 * Covers the first and later starts: the language choice, the licence, config.xml written only
 * after agreement, the log emptied on each start and stopped by logOn, and the popup menu's items
 * and position. PickLanguage is the shared step for the language form and is used by other test
 * classes too.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace EasySetOwner.Tests
{
	public class StartTests
	{
		public static Ui.Step PickLanguage(string language)
		{
			return Ui.On<SelectLanguageForm>(form =>
			{
				ComboBox languages = (ComboBox)Ui.Get(form, "comboBox");
				// Only checks that exactly eng and rus are offered; their order in the box does
				// not matter.
				Assert.Equal(new[] { "eng", "rus" }, languages.Items.Cast<string>().OrderBy(l => l));
				languages.SelectedItem = language;
				Ui.Press(form, "OK");
			});
		}

		static XmlElement Config(Device device)
		{
			XmlDocument config = new XmlDocument();
			config.Load(Path.Combine(device.Folder, "config.xml"));
			return config.DocumentElement;
		}

		[Fact]
		public void FirstStart_AsksLanguageAndLicence_SavesConfigOnlyWhenAgreed()
		{
			// config: false starts with no config.xml, so the language and licence forms appear.
			using (Device device = new Device(config: false))
			{
				Ui.Run(device.Start,
					Ui.On<SelectLanguageForm>(form => Ui.Press(form, "OK")),
					Ui.Message("Please select language"),
					PickLanguage("eng"),
					Ui.On<EULAForm>(form => Ui.Press(form, "Disagree")));
				// Disagree ends the start without writing the config.
				Assert.False(File.Exists(Path.Combine(device.Folder, "config.xml")));

				Ui.Run(device.Start,
					PickLanguage("rus"),
					Ui.On<EULAForm>(form => Ui.Press(form, "Согласен")),
					Ui.Menu("Выход"));
				XmlElement config = Config(device);
				Assert.Equal("rus", config["language"].InnerText);
				// A first start saves tray off and logging on.
				Assert.Equal("False", config["isInTray"].InnerText);
				Assert.Equal("True", config["logOn"].InnerText);
			}
		}

		[Fact]
		public void LaterStart_ReadsConfigWithoutPrompts_AndEmptiesTheLog()
		{
			using (Device device = new Device())
			{
				// Text from an earlier run, which the start must clear.
				File.WriteAllText(Path.Combine(device.Folder, "eso.log"), "line of the last run\n");
				Ui.Run(device.Start, Ui.Menu("Exit"));
				string log = device.Log();
				Assert.DoesNotContain("line of the last run", log);
				Assert.Contains("Load config XML file...finish", log);
				Assert.Contains("Init PopupForm completed", log);
			}
		}

		[Fact]
		public void Logging_WritesNoLineOnceTheConfigTurnsItOff()
		{
			using (Device device = new Device(logOn: false))
			{
				Ui.Run(device.Start, Ui.Menu("Exit"));
				string log = device.Log();
				Assert.Contains("Main start", log);
				// The first line still appears, but nothing after startup is logged, not even Main
				// end.
				Assert.DoesNotContain("PopupForm", log);
				Assert.DoesNotContain("Main end", log);
			}
		}

		[Fact]
		public void PopupMenu_ListsRunOwnerSettingsExit_WithNoneItemsWhenEmpty()
		{
			using (Device device = new Device())
			{
				Ui.Run(device.Start, Ui.OnMenu(menu =>
				{
					Assert.Equal(new[] { "Run", "Owner", "-", "Settings", "-", "Exit" }, menu.MenuItems.Cast<MenuItem>().Select(m => m.Text));
					// When there are no programs or owners, each list holds a single disabled
					// placeholder.
					foreach (MenuItem list in new[] { menu.MenuItems[0], menu.MenuItems[1] })
						Assert.False(list.MenuItems.Cast<MenuItem>().Single().Enabled);
					Assert.Equal("(no programs)", menu.MenuItems[0].MenuItems[0].Text);
					Assert.Equal("(no owners)", menu.MenuItems[1].MenuItems[0].Text);
					Control window = (Control)Ui.Get(menu, "Wnd");
					Rectangle screen = Screen.PrimaryScreen.WorkingArea;
					// The menu's window opens in the lower right quarter of the working area.
					Assert.True(window.Left > screen.Width / 2 && window.Top > screen.Height / 2);
				}, "Exit"));
			}
		}
	}
}
