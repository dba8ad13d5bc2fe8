/*
 * Base for localized forms: the constructor loads the form's section of the language file into a
 * table, so derived constructors may already call getI18nString; an absent key yields null.
 */
using System.Collections;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace EasySetOwner
{
	public abstract class I18nForm : Form
	{
		Hashtable hashMap;
		
		protected string getI18nString(string key)
		{
			return (string)hashMap[key];	
		}
	
		protected I18nForm(string formName)
		{
			Logger.getInstance().add("Init i18n to " + formName + " form...");
			
			this.hashMap = SectionResourceManager.LoadStringsFromSection(formName);
			
			Logger.getInstance().add("Init i18n to " + formName + " form completed");
		}
	}
}
