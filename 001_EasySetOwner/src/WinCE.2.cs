using System;
using System.Runtime.InteropServices;


namespace EasySetOwner
{
	/// <summary>
	/// This class provides access to APIs in WinCE Dlls.
	/// </summary>
	public sealed class WinCE
	{

		#region CreateProcess
		/// <summary>
		/// Contains information about a newly created process and its primary thread. It is used with the CreateProcess function.
		/// </summary>
		public struct PROCESS_INFORMATION
		{
			/// <summary>
			/// Both handles stay open after CreateProcess returns; hProcess is the handle to pass
			/// to WaitForSingleObject.
			/// </summary>
			public IntPtr hProcess;
			public IntPtr hThread;
			public uint dwProcessId;
			public uint dwThreadId;
		}


		/// <param name="ProgName">Pointer to a null-terminated string that specifies the module to execute.</param>
		/// <param name="CmdLine">Pointer to a null-terminated string that specifies the command line to execute.</param>
		[DllImport("Coredll.dll", EntryPoint="CreateProcess", CharSet=CharSet.Auto)]
		public static extern int CreateProcess(string ProgName,string CmdLine, object N1, object N2, object N3, uint fdwCreate, object N4, object N5, object N6, ref PROCESS_INFORMATION lppiProcInfo);
		#endregion

		#region WaitForSingleObject
		[DllImport("Coredll.dll", EntryPoint="WaitForSingleObject", CharSet=CharSet.Auto)]
		public static extern uint WaitForSingleObject(IntPtr hHandle, uint dwMilliseconds);
		#endregion

		#region RegOpenKeyEx
		/// <summary>
		/// The opened key is returned in result and must be released with RegCloseKey once reads or
		/// writes are done.
		/// </summary>
		[DllImport("Coredll.dll", EntryPoint="RegOpenKeyEx", CharSet=CharSet.Auto)]
		public static extern int RegOpenKeyEx(uint Hkey, string  Path, uint zero, uint zero1, out uint result);
		#endregion

		#region RegQueryValueEx
		/// <summary>
		/// p_data may be sized from size_of_data, which the call updates to the byte count of the
		/// value; a string value's size includes its terminating null.
		/// </summary>
		[DllImport("Coredll.dll", EntryPoint="RegQueryValueEx", CharSet=CharSet.Auto)]
		public static extern int RegQueryValueEx(uint hKey, string name, object NULL, out uint type, byte[] p_data, ref uint size_of_data);
		#endregion

		#region RegCloseKey
		[DllImport("Coredll.dll", EntryPoint="RegCloseKey", CharSet=CharSet.Auto)]
		public static extern int RegCloseKey(uint hKey);
		#endregion

		#region RegSetValueEx
		/// <summary>
		/// size_of_data is in bytes; with CharSet.Auto strings are Unicode, so a string value takes
		/// two bytes per character plus two for the terminator.
		/// </summary>
		[DllImport("Coredll.dll", EntryPoint="RegSetValueEx", CharSet=CharSet.Auto)]
		public static extern int RegSetValueEx(uint hKey, string name, uint zero, uint dwType, byte[] lpData, uint size_of_data);
		#endregion

		#region SHCreateShortCut
		[DllImport("Coredll.dll", EntryPoint="SHCreateShortcut", CharSet=CharSet.Auto)]
		public static extern bool SHCreateShortcut(string szShortcut, string szTarget);
		#endregion

		#region SHGetShortcutTarget
		/// <summary>
		/// szTarget is a string passed as the output buffer and cbMax gives its capacity, so the
		/// caller must pass a string at least cbMax characters long, or the call can write past it.
		/// </summary>
		[DllImport("Coredll.dll", EntryPoint="SHGetShortcutTarget", CharSet=CharSet.Auto)]
		public static extern bool SHGetShortcutTarget(string szShortcut, string szTarget, int cbMax);
		#endregion

		#region GetModuleHandle
		[DllImport("Coredll.dll", EntryPoint="GetModuleHandle", CharSet=CharSet.Auto)]
		internal static extern IntPtr GetModuleHandle(string p0);
		#endregion

		#region LoadImage
		[DllImport("Coredll.dll", EntryPoint="LoadImage", CharSet=CharSet.Auto)]
		internal static extern IntPtr LoadImage(IntPtr p0, string p1, uint p2, int p3, int p4, uint p5);
		#endregion

		#region Sleep
		/// <summary>
		/// The Sleep function suspends the execution of the current thread until the time-out interval elapses.
		/// </summary>
		/// <param name="dwMilliseconds">Time, in milliseconds, for which to suspend execution.</param>
		[DllImport("coredll.dll", EntryPoint="Sleep", CharSet=CharSet.Auto)]
		public static extern void Sleep(uint dwMilliseconds);
		#endregion


		/// <summary>
		/// All members are static, so an instance carries no state.
		/// </summary>
		public WinCE()
		{
			
		}
    }
}
