/*
 * Loads one section of the current language file into a table: after the line "[Name]", each
 * "key=value" line is added until the end or a line without exactly one '='.
 */
using System;
using System.Collections;
using System.IO;

namespace EasySetOwner
{

	public class SectionResourceManager
	{

		private SectionResourceManager(){}

		public static Hashtable LoadStringsFromSection(string sectionName)
		{
			// For Language "eng" this reads "<app folder>\Languages\eng.lng".
			string pathToLng = Global.applicationPath + @"\Languages\" + Global.config.Language + ".lng";
			
			if(File.Exists(pathToLng))
			{
				StreamReader sr = new StreamReader(pathToLng);
				string strLine;
				
				Hashtable hashMap = new Hashtable();
		  
				try
				{
					//find section
					while ((strLine = sr.ReadLine())!=null){
						// If the section is absent, this loop reaches the end and the table comes
						// back empty.
						if(strLine.Equals("["+sectionName+"]")){
							break;	
						}
					}
					//read section and add all string in hash table
					while ((strLine = sr.ReadLine())!=null){
						string[] key_data = strLine.Split(new char[]{'='});
						if(key_data.Length==2){
							// A repeated key makes Add throw; the finally still closes the file.
							hashMap.Add(key_data[0],key_data[1]);
						}else
						{
							break;	
						}
					}
				}
				finally
				{
					sr.Close();
				}
	
				return hashMap;
			}

			throw new Exception("Cannot load strings from " + pathToLng);
		}
	}
}
