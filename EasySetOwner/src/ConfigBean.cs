/*
 * Holds the language, tray and logging settings; the two flags are kept as strings, parsed on each
 * read, and start as tray off, logging on.
 */
namespace EasySetOwner
{
	public class ConfigBean
	{
		private string isInTray = bool.FalseString;
		private string logOn = bool.TrueString;
		
		private string language;
		public string Language
		{
			get{return language;}
			set{language = value;}
		}
	
		public bool IsInTray
		{
			get{return bool.Parse(isInTray);}
			set{isInTray = value.ToString();}
		}
		
		public bool LogOn
		{
			get{return bool.Parse(logOn);}
			set{logOn = value.ToString();}
		}	
	}
}
