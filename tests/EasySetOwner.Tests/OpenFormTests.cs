/*
 * Builds a demo folder on the device and drives two file pickers over it, the app's OpenForm and
 * ZaltaRex.OpenForm, selecting tree nodes the way taps would. Both must list only files with the
 * extensions asked for, matched without regard to case, and refuse OK while a folder is selected.
 * Both give the chosen file's path with backslashes.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace EasySetOwner.Tests
{
	public class OpenFormTests
	{
		/// <summary>demo/ with a program, a text file and shortcuts to each; gives its path.</summary>
		public static string Demo(Device device)
		{
			string demo = Path.Combine(device.Folder, "demo");
			Directory.CreateDirectory(demo);
			File.WriteAllText(Path.Combine(demo, "app.exe"), "");
			File.WriteAllText(Path.Combine(demo, "notes.txt"), "");
			// Each shortcut's text ends in its target's device path and a CRLF; link.lnk points at
			// the program and text.lnk at the text file.
			File.WriteAllText(Path.Combine(demo, "link.lnk"), "22#" + DevicePath(demo + "/app.exe") + "\r\n");
			File.WriteAllText(Path.Combine(demo, "text.lnk"), "24#" + DevicePath(demo + "/notes.txt") + "\r\n");
			return demo;
		}

		public static string DevicePath(string path)
		{
			// Turns a host path into the form the pickers return by swapping every / for \, so
			// demo/app.exe becomes demo\app.exe.
			return path.Replace('/', '\\');
		}

		/// <summary>Selects each folder of path from the root down, as taps on the tree do.</summary>
		public static string[] Browse(Form form, string path)
		{
			TreeView tree = form.Controls.OfType<TreeView>().Single();
			// Starts at the first root node and goes down one folder name per part; First throws,
			// failing the test, if a name is not there.
			TreeNode node = tree.Nodes[0];
			// Empty parts left by a leading or doubled / are skipped, so absolute paths work.
			foreach (string part in path.Split('/').Where(p => p != ""))
			{
				node = node.Nodes.Cast<TreeNode>().First(n => n.Text == part);
				// Every level is selected in turn, not only the last; the names returned are the
				// children of the last node reached.
				tree.SelectedNode = node;
			}
			return node.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
		}

		[Fact]
		public void ProgramOpenForm_ListsAskedExtensions_RefusesAFolder_GivesTheFilePath()
		{
			using (Device device = new Device())
			{
				string demo = Demo(device);
				OpenForm form = null;
				DialogResult result = DialogResult.None;
				Ui.Run(() => { form = new OpenForm(new[] { "EXE", "lnk" }, false); result = form.ShowDialog(); },
					Ui.On<OpenForm>(f =>
					{
						Assert.Equal("My PDA", f.Controls.OfType<TreeView>().Single().Nodes[0].Text);
						// "EXE" matches app.exe, so case is ignored; notes.txt is left out because
						// txt was not asked for.
						Assert.Equal(new[] { "app.exe", "link.lnk", "text.lnk" }, Browse(f, demo));
						// With the folder itself selected, OK is refused with a message and the
						// form stays open.
						Ui.MenuClick(f, "OK");
					}),
					Ui.Message("Select a file"),
					Ui.On<OpenForm>(f => { Browse(f, demo + "/app.exe"); Ui.MenuClick(f, "OK"); }));
				Assert.Equal(DialogResult.OK, result);
				Assert.Equal(DevicePath(demo + "/app.exe"), form.filePath());

				// A null extension list is accepted, and Cancel leaves filePath() null.
				Ui.Run(() => { form = new OpenForm(null, false); result = form.ShowDialog(); },
					Ui.On<OpenForm>(f => Ui.MenuClick(f, "Cancel")));
				Assert.Equal(DialogResult.Cancel, result);
				Assert.Null(form.filePath());
			}
		}

		[Fact]
		public void ZaltaRexOpenForm_ListsAskedExtensions_RefusesAFolder_GivesThePathOrEmpty()
		{
			using (Device device = new Device())
			{
				string demo = Demo(device);
				string result = null;
				// This picker's ShowMe returns the path as a string rather than a DialogResult.
				Ui.Run(() => result = new ZaltaRex.OpenForm(ZaltaRex.OpenForm.Languages.English).ShowMe(new[] { "EXE" }, false),
					Ui.On<ZaltaRex.OpenForm>(f =>
					{
						Assert.Equal(new[] { "app.exe" }, Browse(f, demo));
						// The ? menu item shows the component's notice as a message.
						Ui.MenuClick(f, "?");
					}),
					Ui.OnMessage(text => Assert.StartsWith("ZaltaRex component", text)),
					Ui.On<ZaltaRex.OpenForm>(f => Ui.MenuClick(f, "OK")),
					Ui.Message("Select file"),
					Ui.On<ZaltaRex.OpenForm>(f => { Browse(f, demo + "/app.exe"); Ui.MenuClick(f, "OK"); }));
				Assert.Equal(DevicePath(demo + "/app.exe"), result);

				// Cancel, then the same form shown again gives the selection.
				string cancelled = null;
				Ui.Run(() =>
				{
					ZaltaRex.OpenForm form = new ZaltaRex.OpenForm(ZaltaRex.OpenForm.Languages.Russian);
					cancelled = form.ShowMe(null, false);
					result = form.ShowMe(null, false);
				},
					Ui.On<ZaltaRex.OpenForm>(f => Ui.MenuClick(f, "Отмена")),
					Ui.When(() => cancelled != null && Ui.Shown<ZaltaRex.OpenForm>() != null, () =>
					{
						ZaltaRex.OpenForm f = Ui.Shown<ZaltaRex.OpenForm>();
						Browse(f, demo + "/app.exe");
						// In the Russian form the menu captions are translated, so OK and Cancel
						// are found by their Cyrillic text.
						Ui.MenuClick(f, "ОК");
					}));
				Assert.Equal("", cancelled);
				Assert.Equal(DevicePath(demo + "/app.exe"), result);
			}
		}
	}
}
