/*
 * Holds the menu captions of the base window in German (row 0) and English (row 1). Each entry
 * pairs a caption with the status-bar help shown while that entry is highlighted. The click
 * handlers choose actions by item index, so the order of the entries is fixed.
 */
namespace zenraTra {
	/// <summary>Menuetexte des Basisprojekts  [Sprache, Menuepunkt, 0: Text | 1: Statuszeilentext]</summary>
	public static class BASIS_MENUE_TEXTE {
		public static string[,] HauptMenueTexte = new string[2,2] {
			{"&Programm", "&Hilfe"},
			{"&Program", "&Help"}
		};
		/// <summary>
		/// Entry 0 is Pause and entry 1 is the licence key, matching ProgrammMenueOnClick.
		/// </summary>
		public static string[,,] ProgrammMenueTexte = new string[2,2,2] {
			{{"&Pause", "Hält die Animation an oder setzt sie fort"}, {"&Lizenzschlüssel...", "Lizenzschlüssel eingeben"}},
			{{"&Pause", "Stops or resumes the animation"}, {"&Licence key...", "Enter the licence key"}}
		};
		/// <summary>
		/// A "-" caption becomes a separator; indices 0, 1, 2 and 4 are handled in
		/// KontextMenueOnClick.
		/// </summary>
		public static string[,,] KontextMenueTexte = new string[2,6,2] {
			{{"&Pause", "Hält die Animation an oder setzt sie fort"}, {"&Statuszeile", "Blendet die Statuszeile ein oder aus"}, {"&Menüleiste", "Blendet die Menüleiste ein oder aus"}, {"-", ""}, {"&Beenden", "Beendet das Programm"}, {"-", ""}},
			{{"&Pause", "Stops or resumes the animation"}, {"&Status bar", "Shows or hides the status bar"}, {"&Menu bar", "Shows or hides the menu bar"}, {"-", ""}, {"E&xit", "Ends the program"}, {"-", ""}}
		};
		/// <summary>
		/// The first two entries are the language choices and are the same in both rows, so each
		/// language is listed under its own name.
		/// </summary>
		public static string[,,] HilfeMenueTexte = new string[2,6,2] {
			{{"Deutsch", "Deutsche Menüs und Hilfe"}, {"English", "English menus and help"}, {"&Hilfe", "Zeigt die Hilfe"}, {"&Programmbeschreibung", "Zeigt die Programmbeschreibung"}, {"-", ""}, {"Ü&ber...", "Informationen über das Programm"}},
			{{"Deutsch", "Deutsche Menüs und Hilfe"}, {"English", "English menus and help"}, {"&Help", "Shows the help"}, {"&Program description", "Shows the program description"}, {"-", ""}, {"&About...", "Information about the program"}}
		};
	}
}
