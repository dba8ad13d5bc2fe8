/*
 * Declares native entry points into the Windows CE core library Coredll.dll, plus the structure
 * and constant that go with them, so managed code can start and wait on processes, read and write
 * the registry, make and resolve shortcuts, load icons and sleep. The usual process flow is as
 * follows. CreateProcess fills a PROCESS_INFORMATION. Its hProcess handle can then be passed to
 * WaitForSingleObject.
 */
using System;
using System.Runtime.InteropServices;

namespace EasySetOwner
{	

	/// <summary>
	/// Helper Class.
	/// </summary>
	public sealed partial class WinCE
	{
		/// <summary>
		/// The AsAny object parameters let callers pass null for the native pointer arguments they
		/// do not use. Following the Win32 convention, a nonzero result means the process started
		/// and lppiProcInfo was filled.
		/// </summary>
		[DllImport("Coredll.dll", CharSet=CharSet.Auto)] 
		public static  extern int  CreateProcess(string ProgName, string CmdLine, [MarshalAs(UnmanagedType.AsAny)] object N1, [MarshalAs(UnmanagedType.AsAny)] object N2, [MarshalAs(UnmanagedType.AsAny)] object N3, uint fdwCreate, [MarshalAs(UnmanagedType.AsAny)] object N4, [MarshalAs(UnmanagedType.AsAny)] object N5, [MarshalAs(UnmanagedType.AsAny)] object N6, ref PROCESS_INFORMATION lppiProcInfo);

		/// <summary>
		/// dwMilliseconds is the timeout for the wait, and the returned code tells whether the
		/// object was signalled or the wait timed out.
		/// </summary>
		[DllImport("Coredll.dll", CharSet=CharSet.Auto)] 
		public static  extern uint   WaitForSingleObject(IntPtr hHandle, uint  dwMilliseconds);

		/// <summary>
		/// Registry handles are carried as uint, so root keys are passed as their numeric values. A
		/// zero return means success, and result then holds a key handle that must be released with
		/// RegCloseKey.
		/// </summary>
		[DllImport("Coredll.dll", CharSet=CharSet.Auto)]
		public static  extern  int RegOpenKeyEx(uint Hkey, string Path, uint zero, uint zero1, out uint result);
		
		/// <summary>
		/// size_of_data goes in as the byte length of p_data and comes back as the number of bytes
		/// the value holds. type receives the registry value type.
		/// </summary>
		[DllImport("Coredll.dll", CharSet=CharSet.Auto)]
		public static  extern int RegQueryValueEx( uint hKey, string name, [MarshalAs(UnmanagedType.AsAny)] object NULL, out uint type, byte[] p_data, ref uint size_of_data);

		[DllImport("Coredll.dll", CharSet=CharSet.Auto)]
		public static extern int RegCloseKey(uint hKey);

		[DllImport("Coredll.dll", CharSet=CharSet.Auto)]
		public static  extern int RegSetValueEx(uint hKey, string name, uint zero, uint dwType, byte[] lpData, uint size_of_data);

        [DllImport("Coredll.dll", CharSet=CharSet.Auto)]
        public static extern bool SHCreateShortcut(string szShortcut, string szTarget);

        /// <summary>
        /// CharSet is fixed to Unicode here, while the other entries use Auto.
        /// </summary>
        [DllImport("Coredll.dll", CharSet=CharSet.Unicode)]
        public static extern bool SHGetShortcutTarget(string szShortcut, string szTarget, int cbMax);

        [DllImportAttribute("Coredll.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr GetModuleHandle(string lpModuleName);

        /// <summary>
        /// Pass IMAGE_ICON as uType to load an icon.
        /// </summary>
        [DllImportAttribute("Coredll.dll", CharSet = CharSet.Auto)]		
		internal static extern IntPtr LoadImage(IntPtr hInst, string IconName, uint uType, int cx, int cy, uint fuLoad);

		[DllImport("coredll.dll", CharSet=CharSet.Auto)]
		public static extern void Sleep( uint dwMilliseconds);


		public const uint IMAGE_ICON = 1;

		/// <summary>
		/// The fields follow the order of the native structure, which the call fills in place, so
		/// reordering them would scramble the handles and ids.
		/// </summary>
		public struct PROCESS_INFORMATION
		{
			public IntPtr hProcess;
			public IntPtr hThread;
			public uint dwProcessId;
			public uint dwThreadId;
		}
	}
}
