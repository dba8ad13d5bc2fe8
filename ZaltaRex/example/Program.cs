// Example: opens the ZaltaRex file dialog and prints what it gave.
// Arguments: the extensions to list (none lists every file).
using System;
using ZaltaRex;

class Program
{
	[STAThread]
	static void Main(string[] args)
	{
		OpenForm openForm = new OpenForm(OpenForm.Languages.English);
		string path = openForm.ShowMe(args.Length > 0 ? args : null, false);
		Console.WriteLine("Selected: \"" + path + "\"");
	}
}
