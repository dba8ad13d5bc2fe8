/*
 * Holds two fixed tables of forty interface texts, English and Russian, in matching order, and
 * hands one of them out as stringArray. The forms read their captions by position, so an index
 * must mean the same text in both tables.
 */
namespace EasySetOwner
{
	/// <summary>
	/// The older version's texts, indexed by MainForm, NoVisibleForm and AddForm.
	/// </summary>
	public class LanguagePack
	{
		public enum Languages
		{
			English,
			Russian
		}

		/// <summary>
		/// This holds the static table itself, not a copy, so a write into it changes the texts for
		/// every pack of that language.
		/// </summary>
		public string[] stringArray;

		/// <summary>
		/// Empty strings keep their slots so later indices stay in place; a new text has to go at
		/// the same index in both tables.
		/// </summary>
		private static readonly string[] english = new string[]
		{
			"EasySetOwner", "EasySetOwner", "Delete", "Add", "Owner:",          // 0-4
			"Shortcuts:", "Run", "Restore owner", "Exit", "About",               // 5-9
			"Help", "Shortcut", "Program path:", "Owner for the program:",       // 10-13
			"Restore owner after, seconds (0: when the program exits):",         // 14
			"Cannot restore owner", "OK", "Select a shortcut",                   // 15-17
			"EasySetOwner\nSets the device owner for your programs.",            // 18
			"Add shortcuts with an owner; Run sets that owner, starts the program and restores the true owner afterwards.", // 19
			"Cancel", "Close", "", "", "", "", "", "", "",                       // 20-28
			"Icon in tray", "Restart the program to apply this setting.", "",    // 29-31
			"Settings", "Run", "No shortcuts", "", "", "", "", "Edit"            // 32-39
		};

		private static readonly string[] russian = new string[]
		{
			"EasySetOwner", "EasySetOwner", "Удалить", "Добавить", "Владелец:",  // 0-4
			"Ярлыки:", "Запуск", "Восстановить владельца", "Выход", "О программе", // 5-9
			"Помощь", "Ярлык", "Путь к программе:", "Владелец для программы:",   // 10-13
			"Восстановить владельца через, секунд (0: после выхода программы):", // 14
			"Не удалось восстановить владельца", "ОК", "Выберите ярлык",        // 15-17
			"EasySetOwner\nНазначает владельца устройства для ваших программ.",  // 18
			"Добавьте ярлыки с владельцем; Запуск назначает владельца, запускает программу и затем восстанавливает настоящего владельца.", // 19
			"Отмена", "Закрыть", "", "", "", "", "", "", "",                     // 20-28
			"Иконка в трее", "Перезапустите программу, чтобы применить настройку.", "", // 29-31
			"Настройки", "Запуск", "Нет ярлыков", "", "", "", "", "Изменить"     // 32-39
		};

		public LanguagePack(Languages language)
		{
			// Any value other than English, Russian included, selects the Russian table.
			stringArray = language == Languages.English ? english : russian;
		}
	}
}
