/*
 * Holds the German (row 0) and English (row 1) message and caption texts of the base window,
 * indexed by User_Language minus 1.
 */
namespace zenraTra {
	/// <summary>Texte des Basisprojekts  [Sprache, Eintrag]   Sprache 0: Deutsch, 1: Englisch</summary>
	public static class BASIS_TEXTE {
		/// <summary>
		/// Entry 0 is the licence prompt and entry 1 the invalid-key warning used by
		/// Lizenz_Eingeben.
		/// </summary>
		public static string[,] MessageBoxTexte = new string[2,4] {
			{"Bitte geben Sie Ihren Lizenzschlüssel ein:", "Der eingegebene Lizenzschlüssel ist ungültig.", "Die Einstellungen konnten nicht gelesen werden.", "Die Einstellungen konnten nicht gespeichert werden."},
			{"Please enter your licence key:", "The licence key you entered is not valid.", "The settings could not be read.", "The settings could not be saved."}
		};
		public static string[,] BasisTexte = new string[2,2] {
			{"Hinweis", "Lizenzschlüssel"},
			{"Note", "Licence key"}
		};
	}
}
