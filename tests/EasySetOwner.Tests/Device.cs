using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using EasySetOwner;

namespace EasySetOwner.Tests
{
	/// <summary>
	/// One test's program folder (with the language files) and the device stand-in's registry,
	/// holding the owner record of Alex; the program's singletons start afresh on it.
	/// </summary>
	public class Device : IDisposable
	{
		public static readonly string[] Alex = { "Alex Sample", "Sample Ltd", "1 Example Street", "555-0100", "alex@example.com" };
		static readonly int[] offsets = { 0, 72, 144, 516, 566 };
		const BindingFlags Statics = BindingFlags.Static | BindingFlags.NonPublic;

		public readonly string Folder;
		public string Registry { get { return Path.Combine(Folder, "registry.txt"); } }

		public Device(bool config = true, bool tray = false, bool logOn = true)
		{
			Folder = Path.Combine(Path.GetTempPath(), "eso-" + Guid.NewGuid().ToString("N").Substring(0, 8));
			Directory.CreateDirectory(Path.Combine(Folder, "Languages"));
			foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Languages")))
				File.Copy(file, Path.Combine(Folder, "Languages", Path.GetFileName(file)));
			Environment.SetEnvironmentVariable("COREDLL_REGISTRY", Registry);
			WriteRecord(Alex);

			Global.applicationPath = Folder;
			Reset();
			if (config)
			{
				ConfigBean bean = new ConfigBean();
				bean.Language = "eng";
				bean.IsInTray = tray;
				bean.LogOn = logOn;
				XMLModel.getInstance().saveConfig(bean);
				Global.config = bean;
			}
		}

		/// <summary>Writes the device's Owner value: 638 bytes, UTF-16 strings at the offsets.</summary>
		public void WriteRecord(string[] fields)
		{
			byte[] value = new byte[638];
			for (int i = 0; i < fields.Length; i++)
				Encoding.Unicode.GetBytes(fields[i]).CopyTo(value, offsets[i]);
			File.WriteAllText(Registry, @"HKEY_CURRENT_USER\ControlPanel\Owner|Owner|3|"
				+ string.Concat(value.Select(b => b.ToString("x2"))) + "\n");
		}

		/// <summary>Name, company, address, phone and e-mail as the owner record holds them now.</summary>
		public string[] Record()
		{
			string hex = File.ReadAllText(Registry).Trim().Split('|')[3];
			byte[] value = Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray();
			return offsets.Select(o =>
			{
				int end = o;
				while (value[end] != 0 || value[end + 1] != 0)
					end += 2;
				return Encoding.Unicode.GetString(value, o, end - o);
			}).ToArray();
		}

		public OwnerBean AddOwner(params string[] fields)
		{
			XMLModel.getInstance().addUser(new OwnerBean(fields[0], fields[4], fields[2], fields[3], fields[1]));
			return XMLModel.getInstance().getAllOwners().Cast<OwnerBean>().Last();
		}

		public ProgramBean AddProgram(string path, OwnerBean owner, int seconds)
		{
			ProgramBean program = new ProgramBean();
			program.Path2exe = path;
			program.OwnerUID = owner.Uid;
			program.Seconds2restore = seconds;
			XMLModel.getInstance().addProgram(program);
			return XMLModel.getInstance().getAllPrograms().Cast<ProgramBean>().Last();
		}

		/// <summary>A program for the device (a shell script) that runs for the given seconds;
		/// gives its device path.</summary>
		public string Program(string name, double seconds)
		{
			string file = Path.Combine(Folder, name);
			File.WriteAllText(file, "#!/bin/sh\nsleep " + seconds + "\n");
			System.Diagnostics.Process.Start("chmod", "+x " + file).WaitForExit();
			return Folder.Replace('/', '\\') + "\\" + name;
		}

		public string Log()
		{
			return File.ReadAllText(Path.Combine(Folder, "eso.log"));
		}

		/// <summary>What a new start of the program finds: no log, model or owner read yet.</summary>
		void Reset()
		{
			Global.config = null;
			typeof(Logger).GetField("instance", Statics).SetValue(null, null);
			typeof(XMLModel).GetField("instance", Statics).SetValue(null, null);
			typeof(OwnerChangeService).GetField("instance", Statics).SetValue(null,
				Activator.CreateInstance(typeof(OwnerChangeService), true));
		}

		/// <summary>Starts the program as its users do, through MainClass.Main.</summary>
		public void Start()
		{
			Reset();
			typeof(MainClass).GetMethod("Main", Statics).Invoke(null, new object[] { new string[0] });
		}

		public static void WaitForRestore()
		{
			for (int i = 0; i < 200 && Global.IsRunThreads(); i++)
				Thread.Sleep(50);
		}

		public void Dispose()
		{
			WaitForRestore();
			Directory.Delete(Folder, true);
		}
	}
}
