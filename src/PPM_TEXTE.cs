/*
 * Holds the remaining user texts, indexed [language, entry], with German in row 0 and English in
 * row 1. Entries are read by position, so both rows must keep the same order, and the declared
 * bounds must match the initialisers. In DialogTexte, entries 0 to 28 label the settings. For
 * selection fields, the part before the first '|' is the label and each further part names one
 * value in order; the room graphics list, for example, follows the Raumgrafik values of Showraum.
 * Entries 29 to 35 are the light-value label, the title, two page names and three buttons.
 */
namespace PPM {
	/// <summary>Texte des Perpetuum mobile  [Sprache, Eintrag]   Sprache 0: Deutsch, 1: Englisch</summary>
	public static class PPM_TEXTE {
		/// <summary>
		/// Four entries: the program name, a longer description, a status hint pointing to the
		/// right mouse button for the context menu, and a title for the test version.
		/// </summary>
		public static string[,] ProjektTexte = new string[2,4] {
			{"Perpetuum mobile", "Perpetuum mobile: Kugeln bewegen sich, prallen ab und drehen sich in einem 3D-Raum. Mehr unter www.vendor.example, im Download-Shop und bei den Entwicklern.", "Perpetuum mobile: rechte Maustaste für das Kontextmenü", "Perpetuum mobile - Testversion"},
			{"Perpetuum mobile", "Perpetuum mobile: balls move, bounce and spin in a 3D room. More at www.vendor.example, in the Download-Shop and from the developers.", "Perpetuum mobile: right mouse button for the context menu", "Perpetuum mobile - test version"}
		};
		/// <summary>
		/// A single error text about the ball management, so the second bound is 1.
		/// </summary>
		public static string[,] MessageBoxTexte2 = new string[2,1] {
			{"Fehler in der Kugelverwaltung."},
			{"Error in the ball management."}
		};
		/// <summary>Texte des Einstellungsdialogs: 0-28 die Zeilen (bei Auswahlfeldern nach '|' die Texte der Werte), 29 Umgebungslicht, 30 Titel, 31-32 Seiten, 33-35 Knöpfe</summary>
		public static string[,] DialogTexte = new string[2,36] {
			{"Anzahl der Kugeln", "Kugelgeschwindigkeit", "Ballanordnung|zufällig|waagerecht|senkrecht|diagonal",
			 "Ballbewegung X", "Ballbewegung Y", "Ballbewegung Z", "Zufällige Ballbewegung", "Ballbewegung durch Lagesensor",
			 "Impulsive Geschwindigkeiten", "Mit Schwerkraft", "Schwerkraftfaktor", "Mit Blocker (Spiel)",
			 "Zuschauerposition|vorne|Raummitte|Raumfahrt|erster Ball", "Klangthema|kein Klang|Klangthema 1", "3D-Klang",
			 "Raumgrafik|schraffierte Raumwände|einfarbige Raumwände|Gitterlinien|flaches Schraffurmuster|Hintergrundfarbe",
			 "Raumfaktor (Tiefe)", "Kugelgröße", "Kugelgrößenwechsel",
			 "Objektart|Zufall (Kugel oder Wand)|Manipuliert (Kugel oder Wand)|Programmiert (Kugel oder Wand)|Programmiert und manip. (Kugel oder Wand)|Zufall, Programm. oder Manipul. (Hintergrund)|Manipuliert, Programm. oder Zufall (Hintergrund)|Programm. oder Zufall (Hintergrund)",
			 "Rotationsgeschwindigkeit", "Zufällige Drehachse", "Drehachse X", "Drehachse Y", "Drehachse Z", "Schraffurmuster",
			 "Grafikausgabe|über Bitmap|direkt auf den Bildschirm|ins Hintergrundbitmap", "Synchron mit dem Bildsignal", "Ganzzahlarithmetik",
			 "Letzter Umgebungslichtwert (Lux):", "Einstellungen", "Basis", "Grafik", "OK", "Übernehmen", "Abbrechen"},
			{"Number of balls", "Ball speed", "Ball arrangement|random|horizontal|vertical|diagonal",
			 "Ball movement X", "Ball movement Y", "Ball movement Z", "Random ball movement", "Ball movement by tilt sensor",
			 "Impulsive speeds", "With gravity", "Gravity factor", "With blocker (game)",
			 "Viewer position|front|room centre|travel through the room|first ball", "Sound theme|no sound|sound theme 1", "3D sound",
			 "Room graphics|hatched room walls|solid room walls|grid lines|flat hatch pattern|background colour",
			 "Room factor (depth)", "Ball size", "Ball size change",
			 "Object kind|random (ball or wall)|manipulated (ball or wall)|programmed (ball or wall)|programmed and manip. (ball or wall)|random, programmed or manipulated (background)|manipulated, programmed or random (background)|programmed or random (background)",
			 "Rotation speed", "Random rotation axis", "Rotation axis X", "Rotation axis Y", "Rotation axis Z", "Hatch pattern",
			 "Graphics output|through a bitmap|straight to the screen|into the background bitmap", "In step with the vertical retrace", "Integer arithmetic",
			 "Last ambient light value (lux):", "Settings", "Basics", "Graphics", "OK", "Apply", "Cancel"}
		};
	}
}
