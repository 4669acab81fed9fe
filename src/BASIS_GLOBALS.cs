using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace zenraTra {
	/// <summary>Beschreibung der Klasse BASIS_GLOBALS.
	/// Globale Variable des Basisprojekts, werden von allen Klassen des Projekts verwendet</summary>
	public class BASIS_GLOBALS {
		public struct Point3D {
			public int X, Y, Z;
		}
		public struct PointF3D {
			public float X, Y, Z;
		}
		public Random rand = new Random();
		public BASISPROJEKT BPrj;
		public int User_Language;						// 1 Deutsch, 2 Englisch
		public int Help_Language;
		public bool TESTVERSION = true;
		public Panel FormPanel;
		public StatusBar StBar;
		public MainMenu BasisHauptMenue;
		public ContextMenu BasisKontextMenue;
		public bool BasisHauptMenueAnzeige = true;
		public bool Image_Anzeige = false;				// das Basisprojekt hat keine Bildanzeige
		public bool Pause_Aussetzen;
		public Bitmap BasisBitmap;						// Hintergrundbild in Panelgröße
		public Graphics BitmapGrafik;					// Grafik des BasisBitmaps
		public Graphics GDIPlus;						// Grafik des Panels
		public Size GDIPlusClientSize;
		public long FileStreamPos;						// Position nach dem Basisteil der Datendatei
		public string Datenordner = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PPMobile");
		// Konstruktor der Klasse BASIS_GLOBALS
		public BASIS_GLOBALS(BASISPROJEKT BPrj) {
			this.BPrj = BPrj;
			User_Language = Help_Language = Standardsprache();
		}
		/// <summary>Sprache beim ersten Start: 1 bei deutscher Oberfläche, sonst 2</summary>
		public static int Standardsprache() {
			return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de" ? 1 : 2;
		}
	}
}
