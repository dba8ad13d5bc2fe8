using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace EasySetOwner.Tests
{
	public class StartTests
	{
		static Ui.Step PickLanguage(string language)
		{
			return Ui.On<SelectLanguageForm>(form =>
			{
				ComboBox languages = (ComboBox)Ui.Get(form, "comboBox");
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
			using (Device device = new Device(config: false))
			{
				Ui.Run(Device.RunMain,
					Ui.On<SelectLanguageForm>(form => Ui.Press(form, "OK")),
					Ui.Message("Please select language"),
					PickLanguage("eng"),
					Ui.On<EULAForm>(form => Ui.Press(form, "Disagree")));
				Assert.False(File.Exists(Path.Combine(device.Folder, "config.xml")));

				Ui.Run(Device.RunMain,
					PickLanguage("rus"),
					Ui.On<EULAForm>(form => Ui.Press(form, "Согласен")),
					Ui.Menu("Выход"));
				XmlElement config = Config(device);
				Assert.Equal("rus", config["language"].InnerText);
				Assert.Equal("False", config["isInTray"].InnerText);
				Assert.Equal("True", config["logOn"].InnerText);
			}
		}
	}
}
