/*
 * Data holder for a program entry: its executable path, seconds to restore, owner identifier and
 * own identifier.
 */
using System;

namespace EasySetOwner
{
	public class ProgramBean
	{
		private string path2exe;
		private string seconds2restore;
		private string ownerUID;
		private string uid;

		
		
		public override string ToString()
		{
			// "\Program Files\Notes\notes.exe" shows as "notes"; every ".exe" is removed, matching
			// case.
			return path2exe.Remove(0, path2exe.LastIndexOf('\\')+1).Replace(".exe", "");
		}

		public string Path2exe
		{
			get{return path2exe;}
			set{path2exe = value;}
		}
	
		public int Seconds2restore
		{
			get{return int.Parse(seconds2restore);}
			set{seconds2restore = value.ToString();}
		}
	
		public string OwnerUID
		{
			get{return ownerUID;}
			set{ownerUID = value;}
		}
		
		public string Uid
		{
			get{return uid;}
			set{uid = value;}
		}

		public ProgramBean() 
		{
		}
	}
}
