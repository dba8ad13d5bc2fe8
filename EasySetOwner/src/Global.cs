using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Threading;

namespace EasySetOwner
{
	/// <summary>
	/// Program-wide state and the program runs that set an owner and later write one back.
	/// </summary>
	public class Global
	{
		private const uint INFINITE = 0xFFFFFFFF;

		public static string applicationPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
		public static ConfigBean config;

		// The older version's state: its text config file, strings, tray flag and owner changer.
		public static string configFile;
		public static LanguagePack languageStrings;
		public static bool isInTray;
		public static OwnerChanger ownerChanger;

		// Restore threads started by program runs; each ends after writing the owner back.
		private static ArrayList restoreThreads = new ArrayList();

		private Global(){}

		public static void initPaths()
		{
			configFile = applicationPath + @"\config.txt";
		}

		/// <summary>
		/// Loads the strings of the language and reads the true owner; the language also names the
		/// .lng file that the licence form reads.
		/// </summary>
		public static void initGlobal(LanguagePack.Languages language)
		{
			languageStrings = new LanguagePack(language);
			config = new ConfigBean();
			config.Language = language == LanguagePack.Languages.English ? "eng" : "rus";
			string owner;
			ownerChanger = new OwnerChanger(out owner);
		}

		/// <summary>
		/// Sets the program's owner and starts it; the startup owner is written back after
		/// Seconds2restore seconds, or when the program exits for -1. Gives 0, 1 when the owner
		/// could not be set, or 2 when the program did not start.
		/// </summary>
		public static int RunProgram(ProgramBean programBean)
		{
			Logger.getInstance().add("Run program " + programBean.Path2exe);
			OwnerBean owner = XMLModel.getInstance().getOwnerByUid(programBean.OwnerUID);
			if (owner == null || !OwnerChangeService.getInstance().setOwner(owner))
			{
				Logger.getInstance().add("Cannot set owner for " + programBean.Path2exe);
				return 1;
			}
			ThreadStart restore = delegate { OwnerChangeService.getInstance().restoreStartupOwner(); };
			if (!startProgram(programBean.Path2exe, programBean.Seconds2restore, restore))
			{
				Logger.getInstance().add("Cannot start " + programBean.Path2exe);
				restore();
				return 2;
			}
			return 0;
		}

		/// <summary>
		/// The older version's run: seconds 0 writes the owner back when the program exits.
		/// </summary>
		public static void RunProgramm(string owner, string path, int seconds)
		{
			if (ownerChanger.SetOwner(owner)
				&& !startProgram(path, seconds == 0 ? -1 : seconds, delegate { ownerChanger.Restore(); }))
			{
				ownerChanger.Restore();
			}
		}

		public static bool IsRunThreads()
		{
			lock (restoreThreads)
			{
				foreach (Thread thread in restoreThreads)
				{
					if (thread.IsAlive)
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Starts the program and a thread that runs restore after seconds, or after the program
		/// exits when seconds is -1, so the caller does not wait.
		/// </summary>
		private static bool startProgram(string path, int seconds, ThreadStart restore)
		{
			WinCE.PROCESS_INFORMATION processInfo = new WinCE.PROCESS_INFORMATION();
			if (WinCE.CreateProcess(path, "", null, null, null, 0, null, null, null, ref processInfo) == 0)
				return false;
			Logger.getInstance().add("Started " + path + ", owner restore " + (seconds < 0 ? "on exit" : "after " + seconds + " s"));
			Thread thread = new Thread(delegate()
			{
				if (seconds < 0)
					WinCE.WaitForSingleObject(processInfo.hProcess, INFINITE);
				else
					WinCE.Sleep((uint)seconds * 1000);
				restore();
				Logger.getInstance().add("Owner restored after " + path);
			});
			lock (restoreThreads)
			{
				restoreThreads.Add(thread);
			}
			thread.Start();
			return true;
		}
	}
}
