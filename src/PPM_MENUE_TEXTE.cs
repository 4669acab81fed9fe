/*
 * Holds menu captions with their status-line texts, indexed [language, entry, 0 caption | 1 status
 * text], German first and English second. The & marks the access key, and both rows must fill the
 * declared bounds.
 */
namespace PPM {
	/// <summary>Menuetexte des Perpetuum mobile  [Sprache, Menuepunkt, 0: Text | 1: Statuszeilentext]</summary>
	public static class PPM_MENUE_TEXTE {
		/// <summary>
		/// Main menu: six entries, the fifth a separator with an empty status text.
		/// </summary>
		public static string[,,] PPMMenueTexte = new string[2,6,2] {
			{{"&Showablauf", "Schaltet den Showablauf ein oder aus"}, {"&Raumgrafik", "Wählt die Grafik der Raumwände"}, {"&Zuschauerposition", "Wählt die Position des Zuschauers"}, {"&Einstellungen...", "Öffnet den Einstellungsdialog"}, {"-", ""}, {"&Beenden", "Beendet das Programm"}},
			{{"&Show run", "Switches the show run on or off"}, {"&Room graphics", "Chooses the graphics of the room walls"}, {"&Viewer position", "Chooses the position of the viewer"}, {"&Settings...", "Opens the settings dialog"}, {"-", ""}, {"E&xit", "Ends the program"}}
		};
		/// <summary>
		/// Context menu: the first four main menu entries again.
		/// </summary>
		public static string[,,] KontextMenueTexte = new string[2,4,2] {
			{{"&Showablauf", "Schaltet den Showablauf ein oder aus"}, {"&Raumgrafik", "Wählt die Grafik der Raumwände"}, {"&Zuschauerposition", "Wählt die Position des Zuschauers"}, {"&Einstellungen...", "Öffnet den Einstellungsdialog"}},
			{{"&Show run", "Switches the show run on or off"}, {"&Room graphics", "Chooses the graphics of the room walls"}, {"&Viewer position", "Chooses the position of the viewer"}, {"&Settings...", "Opens the settings dialog"}}
		};
		/// <summary>
		/// Same order as the Raumgrafik values 0 to 4 that Showraum switches on; value 4 has no
		/// case there, so only the cleared background is shown.
		/// </summary>
		public static string[,,] RaumgrafikMenueTexte = new string[2,5,2] {
			{{"Schraffierte Raumwände", "Raumwände mit Schraffurmuster"}, {"Einfarbige Raumwände", "Raumwände in einer Farbe"}, {"Gitterlinien", "Raumkanten und Tiefenlinien"}, {"Flaches Schraffurmuster", "Schraffurmuster ohne Perspektive"}, {"Hintergrundfarbe", "Nur die Hintergrundfarbe"}},
			{{"Hatched room walls", "Room walls with a hatch pattern"}, {"Solid room walls", "Room walls in one colour"}, {"Grid lines", "Room edges and depth lines"}, {"Flat hatch pattern", "Hatch pattern without perspective"}, {"Background colour", "The background colour only"}}
		};
		/// <summary>
		/// The first two match Positionsmodus 1 (viewer at the front plane) and 2 (viewer at mid
		/// depth) in Showraum.
		/// </summary>
		public static string[,,] RaumpositionMenueTexte = new string[2,4,2] {
			{{"&Vorne", "Der Zuschauer steht vor dem Raum"}, {"&Raummitte", "Der Zuschauer steht in der Raummitte"}, {"&Raumfahrt", "Der Zuschauer fährt durch den Raum"}, {"&Erster Ball", "Der Zuschauer folgt dem ersten Ball"}},
			{{"&Front", "The viewer stands in front of the room"}, {"Room &centre", "The viewer stands in the centre of the room"}, {"&Travel", "The viewer travels through the room"}, {"&First ball", "The viewer follows the first ball"}}
		};
	}
}
