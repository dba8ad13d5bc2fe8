/*
 * Drives the older version's forms inside a Device: each test gives Ui.Run an action that shows a
 * form, plus the steps to play in turn on the windows that open. Global.initGlobal comes before
 * any form is built, because the forms read their captions from the language table when they are
 * constructed. Shortcuts live as lines of Global.configFile: a language line, with " tray" added
 * when the flag is set, then path|owner lines that carry |seconds when seconds are set.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EasySetOwner;
using Xunit;

namespace EasySetOwner.Tests
{
	public class OlderVersionTests
	{
		/// <summary>
		/// Looks a control up by its field name through Ui.Get, so renaming a field in a form
		/// breaks these tests only when they run.
		/// </summary>
		static T Field<T>(Form form, string name)
		{
			return (T)Ui.Get(form, name);
		}

		/// <summary>
		/// Reads the whole file again on every call, so the asserts see what the form has just
		/// saved.
		/// </summary>
		static string[] ConfigLines()
		{
			return File.ReadAllLines(Global.configFile);
		}

		[Fact]
		public void AddForm_GivesTheEditedFields_OrEmptyStringsOnCancel()
		{
			using (Device device = new Device())
			{
				// This must come before new AddForm, whose constructor reads its captions from the
				// language table.
				Global.initGlobal(LanguagePack.Languages.English);
				string[] result = null;
				// result is assigned inside the action and read only after Ui.Run returns, once
				// the dialog has closed.
				Ui.Run(() => { using (AddForm form = new AddForm()) result = form.ShowMe(@"\a.exe", "Bob", 5); },
					Ui.On<AddForm>(form =>
					{
						Assert.Equal(@"\a.exe", Field<TextBox>(form, "textBoxPath").Text);
						Assert.Equal(5, Field<NumericUpDown>(form, "numericSeconds").Value);
						Field<TextBox>(form, "textBoxOwner").Text = "Carol";
						Field<NumericUpDown>(form, "numericSeconds").Value = 9;
						Ui.Press(form, "OK");
					}));
				// Seconds come back as text, 9 as "9"; the path comes back as it was passed in,
				// because it was left untouched.
				Assert.Equal(new[] { @"\a.exe", "Carol", "9" }, result);

				Ui.Run(() => { using (AddForm form = new AddForm()) result = form.ShowMe(@"\a.exe", "Bob", 5); },
					Ui.On<AddForm>(form => Ui.Press(form, "Cancel")));
				Assert.Equal(new[] { "", "", "" }, result);
			}
		}

		[Fact]
		public void MainForm_AddsEditsRunsAndDeletesShortcuts_AndSetsTheTrayFlag()
		{
			using (Device device = new Device())
			{
				string app = device.Program("app.exe", 0.5);
				Global.initPaths();
				// The config's index 0 is the language line and index 1 is this shortcut, so a
				// shortcut added later lands at index 2.
				File.WriteAllText(Global.configFile, "eng\n" + app + "|Bob Example|1\n");
				Global.initGlobal(LanguagePack.Languages.English);
				Ui.Run(() => { using (MainForm form = new MainForm()) form.ShowDialog(); },
					Ui.On<MainForm>(form =>
					{
						// Until a shortcut is picked, the owner box shows the device's current
						// owner.
						Assert.StartsWith("Alex Sample", Field<TextBox>(form, "textBoxOwner").Text);
						Assert.Equal(new[] { "app.exe" }, Field<ComboBox>(form, "comboBoxShortcuts").Items.Cast<string>());
						Ui.Press(form, "Add");
					}),
					Ui.On<AddForm>(form =>
					{
						Field<TextBox>(form, "textBoxPath").Text = @"\x\b.exe";
						Field<TextBox>(form, "textBoxOwner").Text = "Carol";
						Ui.Press(form, "OK");
					}),
					Ui.On<MainForm>(form =>
					{
						// OK on AddForm saves the new shortcut at once, with only a path and an
						// owner.
						Assert.Equal(@"\x\b.exe|Carol", ConfigLines()[2]);
						Field<ComboBox>(form, "comboBoxShortcuts").SelectedIndex = 0;
						Assert.Equal("Bob Example", Field<TextBox>(form, "textBoxOwner").Text);
						Ui.Press(form, "Run");
						// Run has already written the shortcut's owner into the device record when
						// the press returns.
						Assert.Equal("Bob Example", device.Record()[0]);
						// The list's rebuild on the device leaves no selection.
						Field<ComboBox>(form, "comboBoxShortcuts").SelectedIndex = -1;
						// Index 1 is the added shortcut; Edit opens AddForm on its values and
						// rewrites its config line in place.
						Field<ComboBox>(form, "comboBoxShortcuts").SelectedIndex = 1;
						Ui.Press(form, "Edit");
					}),
					Ui.On<AddForm>(form =>
					{
						Field<NumericUpDown>(form, "numericSeconds").Value = 3;
						Ui.Press(form, "OK");
					}),
					Ui.On<MainForm>(form =>
					{
						Assert.Equal(@"\x\b.exe|Carol|3", ConfigLines()[2]);
						Field<ComboBox>(form, "comboBoxShortcuts").SelectedIndex = 0;
						Ui.Press(form, "Delete");
						// Deleting the first shortcut removes its line, and the remaining shortcut
						// moves up behind the language line.
						Assert.Equal(new[] { "eng", @"\x\b.exe|Carol|3" }, ConfigLines());
						// Ticking the tray box appends " tray" to the language line and shows a
						// restart notice.
						Ui.Tap(Field<CheckBox>(form, "trayCheckBox"));
					}),
					Ui.Message("Restart the program to apply this setting."),
					Ui.On<MainForm>(form => Ui.MenuClick(form, "Close")));
				Assert.Equal("eng tray", ConfigLines()[0]);
				// By the end the restore has written the startup owner back to the device record.
				Assert.Equal(Device.Alex, device.Record());
			}
		}

		[Fact]
		public void NoVisibleForm_FirstStartWritesTheConfig_ThenItsMenuRunsAShortcut()
		{
			using (Device device = new Device())
			{
				string app = device.Program("app.exe", 0.5);
				// Settings from the menu deletes the last shortcut; Run then offers none.
				Ui.Run(() => Application.Run(new NoVisibleForm()),
					StartTests.PickLanguage("eng"),
					Ui.On<EULAForm>(form =>
					{
						// Picking the language has already written the language line before the
						// licence appears; the test adds one shortcut to the config before
						// agreeing.
						Assert.Equal(new[] { "eng" }, ConfigLines());
						File.AppendAllText(Global.configFile, app + "|Bob Example\n");
						Ui.Press(form, "Agree");
					}),
					Ui.When(() => Ui.OpenMenu() != null, () => Assert.Equal(new[] { "Run", "-", "Settings", "About", "-", "Exit" },
						Ui.OpenMenu().MenuItems.Cast<MenuItem>().Select(m => m.Text))),
					Ui.Click("Settings"),
					Ui.On<MainForm>(form =>
					{
						Field<ComboBox>(form, "comboBoxShortcuts").SelectedIndex = 0;
						Ui.Press(form, "Delete");
						Ui.MenuClick(form, "Close");
					}),
					Ui.When(() => Ui.OpenMenu() != null, () =>
					{
						ContextMenu menu = Ui.OpenMenu();
						// Closed with no pick, after which the program ends.
						Ui.Call(Ui.Get(menu, "tracker"), "Deactivate");
						// Single fails unless the Run submenu holds exactly one item, a disabled
						// placeholder.
						MenuItem none = menu.MenuItems[0].MenuItems.Cast<MenuItem>().Single();
						Assert.Equal("No shortcuts", none.Text);
						Assert.False(none.Enabled);
					}));

				// A later start reads the shortcut, and its menu runs it.
				File.AppendAllText(Global.configFile, app + "|Bob Example\n");
				// This start shows no language or licence step, because the config already holds a
				// language.
				Ui.Run(() => Application.Run(new NoVisibleForm()),
					Ui.OnMenu(menu => Assert.Equal("app.exe", menu.MenuItems[0].MenuItems[0].Text), "Run", "app.exe"));
				// Running from the menu writes "Started" followed by the program's full path into
				// the device log.
				Assert.Contains("Started " + app, device.Log());
			}
		}
	}
}
