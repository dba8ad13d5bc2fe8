using System;
using System.Runtime.InteropServices;


namespace EasySetOwner
{
	/// <summary>
	/// This class provides access to APIs in WinCE Dlls.
	/// </summary>
	public sealed partial class WinCE
	{
		/// <summary>
		/// All members are static, so an instance carries no state.
		/// </summary>
		public WinCE()
		{
			
		}
    }
}
