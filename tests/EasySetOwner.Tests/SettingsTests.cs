/*
 * Drives SettingsForm's three tabs, for the global settings, owners and programs, inside a Device.
 * Controls are read by their field names and tabs are chosen by index. Each press is followed
 * either by asserts on the form and the stored XML model, or by the message the form must show for
 * a missing or wrong field, played as a Ui.Message step. The config.xml in the device folder is
 * loaded at the end to check what the checkboxes saved.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using EasySetOwner;
using Xunit;

namespace EasySetOwner.Tests
{
	public class SettingsTests
	{
		static readonly string[] Bob = { "Bob Example", "Example Co", "2 Sample Road", "555-0199", "bob@example.com" };

		static void ShowSettings()
		{
			// The form is disposed after its dialog closes, so each Ui.Run starts with a new one.
			using (SettingsForm settings = new SettingsForm())
				settings.ShowDialog();
		}

		static T Field<T>(Form form, string name)
		{
			return (T)Ui.Get(form, name);
		}

		static TabPage Tab(Form form, int index)
		{
			// Selects the tab before returning it, so presses land on the visible page; Single
			// fails if the form holds more than one TabControl.
			TabControl tabs = form.Controls.OfType<TabControl>().Single();
			tabs.SelectedIndex = index;
			return tabs.TabPages[index];
		}

		[Fact]
		public void GlobalTab_ShowsOwners_RestoresTheStartupOwner_AndSavesTheBoxes()
		{
			using (Device device = new Device())
			{
				device.AddOwner(Bob);
				// Sets a current owner different from the startup owner, so the restore below
				// visibly changes it.
				OwnerChangeService.getInstance().setOwner(XMLModel.getInstance().getAllOwners()[0] as OwnerBean);
				Ui.Run(ShowSettings,
					Ui.On<SettingsForm>(form =>
					{
						Assert.Equal("Alex Sample", Field<TextBox>(form, "textBoxStartupOwner").Text);
						Assert.Equal("Bob Example", Field<TextBox>(form, "textBox_currentOwner").Text);
						// Restore writes the startup owner back both to the current-owner box and
						// to the device record.
						Ui.Press(form, "Restore startup owner");
						Assert.Equal("Alex Sample", Field<TextBox>(form, "textBox_currentOwner").Text);
						Assert.Equal(Device.Alex, device.Record());
						// Unticking the log box turns logging off in memory at once; the tray box
						// only takes effect after a restart, hence the notice.
						Ui.Tap(Field<CheckBox>(form, "checkBoxLog"));
						Assert.False(Global.config.LogOn);
						Ui.Tap(Field<CheckBox>(form, "checkBoxTray"));
					}),
					Ui.Message("Restart the program to apply this setting"),
					Ui.On<SettingsForm>(form =>
					{
						Ui.Tap(Field<CheckBox>(form, "checkBoxLog"));
						// With the registry file gone the restore fails, and the form reports this
						// with a message.
						File.Delete(device.Registry);
						Ui.Press(form, "Restore startup owner");
					}),
					Ui.Message("Cannot restore the startup owner"),
					Ui.On<SettingsForm>(form => Ui.MenuClick(form, "Close")));
				XmlDocument config = new XmlDocument();
				config.Load(Path.Combine(device.Folder, "config.xml"));
				// Both flags end up true in the file, tray from one tap and log from two taps,
				// while the running config keeps tray off until a restart.
				Assert.Equal("True", config.DocumentElement["isInTray"].InnerText);
				Assert.Equal("True", config.DocumentElement["logOn"].InnerText);
				Assert.False(Global.config.IsInTray);
			}
		}

		[Fact]
		public void OwnersTab_StoresTheStartupOwner_ThenAddsSavesAndDeletes()
		{
			using (Device device = new Device())
			{
				// With no owners, the form first offers to store the startup owner; Yes puts that
				// owner into the list.
				Ui.Run(ShowSettings,
					Ui.Message("There are no owners yet. Store the startup owner?", DialogResult.Yes),
					Ui.On<SettingsForm>(form => Ui.Press(Tab(form, 1), "Add")),
					Ui.Message("Enter the owner's name"),
					Ui.On<SettingsForm>(form =>
					{
						// The empty name refused the first Add; a name and a phone are enough for
						// the second.
						Field<TextBox>(form, "textBox_ownerName").Text = "Bob Example";
						Field<TextBox>(form, "textBox_ownerPhone").Text = "555-0199";
						Ui.Press(Tab(form, 1), "Add");
						ComboBox owners = Field<ComboBox>(form, "comboBoxOwners");
						// Index 0 is an empty entry, so the stored owner n sits at combo index
						// n+1; the new owner, at index 2, is model entry 1, which is checked after
						// Save.
						Assert.Equal(new[] { "", "Alex Sample", "Bob Example" }, owners.Items.Cast<object>().Select(o => o.ToString()));
						owners.SelectedIndex = 2;
						Assert.Equal("555-0199", Field<TextBox>(form, "textBox_ownerPhone").Text);
						Field<TextBox>(form, "textBox_ownerPhone").Text = "555-0111";
						Ui.Press(Tab(form, 1), "Save");
						Assert.Equal("555-0111", ((OwnerBean)XMLModel.getInstance().getAllOwners()[1]).Phone);
						owners.SelectedIndex = 1;
						// Index 1 is the stored startup owner, so only the added owner is left
						// afterwards.
						Ui.Press(Tab(form, 1), "Delete");
						Ui.MenuClick(form, "Close");
					}));
				Assert.Equal(new[] { "Bob Example" }, XMLModel.getInstance().getAllOwners().Cast<OwnerBean>().Select(o => o.Name));
			}
		}

		[Fact]
		public void About_ShowsVersionAndText_AndCloseEndsSettings()
		{
			using (Device device = new Device())
			{
				device.AddOwner(Bob);
				Ui.Run(ShowSettings,
					Ui.On<SettingsForm>(form => Ui.MenuClick(form, "About")),
					Ui.OnMessage(text =>
					{
						// The about text joins the name, version, build and the language's
						// description line with \n.
						Assert.StartsWith("EasySetOwner v.1.0\nbuild 0\nSets the device owner for your programs.\nSite: http://", text);
					}),
					Ui.On<SettingsForm>(form => Ui.MenuClick(form, "Close")));
			}
		}

		[Fact]
		public void ProgramsTab_ChecksEachField_AddsSavesDeletes_AndPicksAShortcutsProgram()
		{
			using (Device device = new Device())
			{
				OwnerBean bob = device.AddOwner(Bob);
				string demo = OpenFormTests.Demo(device);
				string app = OpenFormTests.DevicePath(demo + "/app.exe");
				TextBox path = null;
				Ui.Run(ShowSettings,
					Ui.On<SettingsForm>(form =>
					{
						// Kept in an outer variable because later steps run after this lambda has
						// returned.
						path = Field<TextBox>(form, "textBox_path");
						// The restore captions, drawn beside the radio buttons, lie in the shown part of the tab's picture.
						NumericUpDown seconds = Field<NumericUpDown>(form, "numericUpDown");
						Assert.True(Field<PictureBox>(form, "pictureBoxTabPrograms").ClientRectangle.Contains(seconds.Right, seconds.Bottom));
						// The Adds that follow clear one refusal each, in order: empty path, path
						// to no file, no owner, no restore choice.
						Ui.Press(Tab(form, 2), "Add");
					}),
					Ui.Message("Enter the path to the program"),
					Ui.On<SettingsForm>(form => { path.Text = app + ".missing"; Ui.Press(Tab(form, 2), "Add"); }),
					Ui.Message("The path is incorrect"),
					Ui.On<SettingsForm>(form => { path.Text = app; Ui.Press(Tab(form, 2), "Add"); }),
					Ui.Message("Select an owner"),
					Ui.On<SettingsForm>(form =>
					{
						Field<ComboBox>(form, "comboBoxOwners4Program").SelectedIndex = 0;
						Ui.Press(Tab(form, 2), "Add");
					}),
					Ui.Message("Choose when to restore the owner"),
					Ui.On<SettingsForm>(form =>
					{
						Ui.Tap(Field<RadioButton>(form, "rb_afterNSeconds"));
						Field<NumericUpDown>(form, "numericUpDown").Value = 7;
						Ui.Press(Tab(form, 2), "Add");
						ComboBox programs = Field<ComboBox>(form, "comboBoxPrograms");
						// As with owners, index 0 is empty, so index 1 is the first stored
						// program; picking it fills the path and the seconds back in.
						programs.SelectedIndex = 1;
						Assert.Equal(app, path.Text);
						Assert.Equal(7, Field<NumericUpDown>(form, "numericUpDown").Value);
						Ui.Tap(Field<RadioButton>(form, "rb_afterTerminate"));
						Ui.Press(Tab(form, 2), "Save");
						// Restore on exit is stored as -1 in place of the 7 seconds.
						Assert.Equal(-1, ((ProgramBean)XMLModel.getInstance().getAllPrograms()[0]).Seconds2restore);
						programs.SelectedIndex = 1;
						Ui.Press(Tab(form, 2), "Delete");
						Assert.Empty(XMLModel.getInstance().getAllPrograms());
						// "..." opens OpenForm: a shortcut to a program gives the program's path,
						// while a shortcut to a text file is refused with a message.
						Ui.Press(Tab(form, 2), "...");
					}),
					Ui.On<OpenForm>(form => { OpenFormTests.Browse(form, demo + "/link.lnk"); Ui.MenuClick(form, "OK"); }),
					Ui.On<SettingsForm>(form =>
					{
						Assert.Equal(app, path.Text);
						Ui.Press(Tab(form, 2), "...");
					}),
					Ui.On<OpenForm>(form => { OpenFormTests.Browse(form, demo + "/text.lnk"); Ui.MenuClick(form, "OK"); }),
					Ui.Message("Select a program or a shortcut to a program"),
					Ui.On<SettingsForm>(form => Ui.MenuClick(form, "Close")));

				// With every owner deleted, a program still opens, with no owner picked.
				device.AddProgram(app, bob, 7);
				// Deleting the owner after adding the program leaves the program with an owner
				// that no longer exists.
				XMLModel.getInstance().deleteUser(bob);
				Ui.Run(ShowSettings,
					Ui.Message("There are no owners yet. Store the startup owner?", DialogResult.No),
					Ui.On<SettingsForm>(form =>
					{
						Field<ComboBox>(form, "comboBoxPrograms").SelectedIndex = 1;
						// -1 means no owner is picked, rather than a wrong one.
						Assert.Equal(-1, Field<ComboBox>(form, "comboBoxOwners4Program").SelectedIndex);
						Ui.MenuClick(form, "Close");
					}));
			}
		}
	}
}
