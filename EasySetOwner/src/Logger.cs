/*
 * Lazily created singleton that appends timestamped lines to eso.log in the application folder;
 * creating it empties the file, so each run starts a fresh log.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace EasySetOwner
{

	public class Logger
	{
	    readonly string file2log = Global.applicationPath + @"\eso.log";

		static Logger instance;

		private Logger()
		{
			 File.Create(file2log).Close();
		}

		public static Logger getInstance()
		{
			if(instance == null)
			{
				instance = new Logger();
			}
			
			return instance;
		}
        
		public void add(string message)
		{		
			// Messages are written before the configuration is loaded, and afterwards only while
			// LogOn is true.
			if(Global.config==null || Global.config.LogOn)
			{
				using (TextWriter output = new StreamWriter(file2log, true))
				{
					output.WriteLine(System.DateTime.Now.ToString()+": "+message);
				}
			}
		}
	}
}
