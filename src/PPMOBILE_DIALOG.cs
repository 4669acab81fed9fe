/*
 * Shows a non-modal settings dialog with two pages, built entirely from the Zeilen table, where
 * each row gives a setting's name, page, control kind and range. LoadHandler sets all texts in the
 * current language and loads every control from PPMGlobals through Wert. OK and Uebernehmen write
 * the controls back through Setzen, then have the owner recompute its sizes, raise the rotation
 * and motion flags and update the menu checks. Closing clears the owner's reference so that a new
 * dialog can be opened, and the owner must be a PERPETUUM_MOBILE.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using zenraTra;

namespace PPM {
	/// <summary>Beschreibung der Klasse PPMOBILE_DIALOG.
	/// Einstellungsdialog des Perpetuum mobile (nicht modal, nur eine Instanz: PERPETUUM_MOBILE.PPMobile_Dialog)</summary>
	public class PPMOBILE_DIALOG : Form {
		/// <summary>
		/// Control kinds: ZAHL is a NumericUpDown, HAKEN a CheckBox and AUSWAHL a drop-down list.
		/// </summary>
		const int ZAHL = 0, HAKEN = 1, AUSWAHL = 2;
		/// <summary>eine Zeile des Dialogs: Feld in PPMOBILE_GLOBALS, Seite (0 Basis, 1 Grafik), Art, Min, Max</summary>
		struct Zeile {
			public string Feld;
			/// <summary>
			/// Min and Max bound the stored value; for AUSWAHL they are also the values of the
			/// first and last list entry.
			/// </summary>
			public int Seite, Art, Min, Max;
			public Zeile(string Feld, int Seite, int Art, int Min, int Max) {
				this.Feld = Feld; this.Seite = Seite; this.Art = Art; this.Min = Min; this.Max = Max;
			}
		}
		// Text der Zeile i: PPM_TEXTE.DialogTexte[Sprache, i]; bei AUSWAHL folgen nach '|' die Texte der Werte Min..Max
		static Zeile[] Zeilen = new Zeile[] {
			new Zeile("Kugelmax",             0, ZAHL,    1, 50),		// Max: PPMKUGELMAX_ANZ
			new Zeile("Kugel_v",              0, ZAHL,    0, 12),
			new Zeile("Ballanordnung",        0, AUSWAHL, 1, 4),
			new Zeile("Ballbewegung_X",       0, ZAHL,  -16, 16),
			new Zeile("Ballbewegung_Y",       0, ZAHL,  -16, 16),
			new Zeile("Ballbewegung_Z",       0, ZAHL,  -16, 16),
			new Zeile("Bbw_zufaellig",        0, HAKEN,   0, 1),
			new Zeile("Bbw_BSSensor",         0, HAKEN,   0, 1),
			new Zeile("Kv_impulsiv",          0, HAKEN,   0, 1),
			new Zeile("Mit_Schwerkraft",      0, HAKEN,   0, 1),
			new Zeile("PPMSchwerkraftfaktor", 0, ZAHL,    1, 20),
			new Zeile("Mit_Blocker",          0, HAKEN,   0, 1),		// in der Testversion gesperrt
			new Zeile("Positionsmodus",       0, AUSWAHL, 1, 4),
			new Zeile("Klangthema",           0, AUSWAHL, 0, 1),
			new Zeile("Klang3D",              0, HAKEN,   0, 1),
			new Zeile("Raumgrafik",           1, AUSWAHL, 0, 4),		// Testversion ohne 0
			new Zeile("Raumfaktor",           1, ZAHL,    0, 12),
			new Zeile("KgGrFaktor",           1, ZAHL,    1, 20),
			new Zeile("KgGrvariabel",         1, ZAHL,    0, 4),
			new Zeile("Objekt_Art",           1, AUSWAHL, 1, 7),
			new Zeile("Rotation",             1, ZAHL,    0, 12),
			new Zeile("Rotat_Zufall",         1, HAKEN,   0, 1),
			new Zeile("Drehachse_X",          1, ZAHL,   -1, 1),
			new Zeile("Drehachse_Y",          1, ZAHL,   -1, 1),
			new Zeile("Drehachse_Z",          1, ZAHL,   -1, 1),
			new Zeile("HatchStyle",           1, ZAHL,    0, 52),
			new Zeile("Grafikausgabemodus",   1, AUSWAHL, 0, 2),
			new Zeile("SynchronSignal",       1, HAKEN,   0, 1),
			new Zeile("int_Arithmetik",       1, HAKEN,   0, 1)
		};
		// weitere Texte nach den Zeilen
		const int TXT_LICHT = 29, TXT_TITEL = 30, TXT_BASIS = 31, TXT_GRAFIK = 32, TXT_OK = 33, TXT_UEBERNEHMEN = 34, TXT_ABBRECHEN = 35;
		PPMOBILE_GLOBALS PPMGlobals;
		BASIS_GLOBALS BGlobals;
		TabControl Reiter;
		TabPage[] Seiten = new TabPage[2];
		/// <summary>
		/// Beschriftungen and Felder are indexed like Zeilen, and row i also selects DialogTexte
		/// entry i; the extra texts start at 29, right after the 29 rows, so adding a row shifts
		/// them.
		/// </summary>
		Label[] Beschriftungen = new Label[Zeilen.Length];
		Control[] Felder = new Control[Zeilen.Length];
		/// <summary>
		/// Shows the ambient light value below the last row of the Grafik page.
		/// </summary>
		Label Lichtwert;
		Button OK_Knopf, Uebernehmen_Knopf, Abbrechen_Knopf;
		// Konstruktor der Klasse PPMOBILE_DIALOG
		public PPMOBILE_DIALOG(PPMOBILE_GLOBALS PPMGlobals, BASIS_GLOBALS BGlobals) {
			this.PPMGlobals = PPMGlobals;
			this.BGlobals = BGlobals;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			ShowInTaskbar = false;
			ClientSize = new Size(400, 492);
			Reiter = new TabControl();
			Reiter.Name = "Reiter";
			Reiter.Location = new Point(8, 8);
			Reiter.Size = new Size(384, 440);
			string[] Seitennamen = {"Basis", "Grafik"};
			int[] Zeilenanz = new int[2];
			for (int s = 0; s < 2; s++) {
				Seiten[s] = new TabPage();
				Seiten[s].Name = Seitennamen[s];
				Reiter.TabPages.Add(Seiten[s]);
			}
			for (int i = 0; i < Zeilen.Length; i++) {
				// Rows stack 26 pixels apart on each page; the post-increment gives each page's
				// first row y 8 and its fifteenth row y 372.
				int y = 8 + Zeilenanz[Zeilen[i].Seite]++ * 26;
				Beschriftungen[i] = new Label();
				Beschriftungen[i].Location = new Point(8, y + 3);
				Beschriftungen[i].Size = new Size(220, 20);
				switch (Zeilen[i].Art) {
					case ZAHL:
						Felder[i] = new NumericUpDown();
						break;
					case HAKEN:
						Felder[i] = new CheckBox();
						break;
					default:
						ComboBox Cb = new ComboBox();
						Cb.DropDownStyle = ComboBoxStyle.DropDownList;
						Felder[i] = Cb;
						break;
				}
				Felder[i].Name = Zeilen[i].Feld;
				Felder[i].Location = new Point(236, y);
				Felder[i].Width = 130;
				Seiten[Zeilen[i].Seite].Controls.Add(Beschriftungen[i]);
				Seiten[Zeilen[i].Seite].Controls.Add(Felder[i]);
			}
			Lichtwert = new Label();
			Lichtwert.Name = "Umgebungslichtwert";
			// Placed one row below the last Grafik row; with 14 rows on that page, y = 8 + 14 * 26
			// + 3 = 375.
			Lichtwert.Location = new Point(8, 8 + Zeilenanz[1] * 26 + 3);
			Lichtwert.Size = new Size(358, 20);
			Seiten[1].Controls.Add(Lichtwert);
			// The buttons sit at y 458, below the tab control, which ends at 448.
			OK_Knopf = Knopf("OK", 146, new EventHandler(OK_OnClick));
			Uebernehmen_Knopf = Knopf("Uebernehmen", 226, new EventHandler(Uebernehmen_OnClick));
			Abbrechen_Knopf = Knopf("Abbrechen", 306, new EventHandler(Abbrechen_OnClick));
			// Enter triggers OK and Escape triggers Abbrechen, which closes without writing
			// anything back.
			AcceptButton = OK_Knopf;
			CancelButton = Abbrechen_Knopf;
			Controls.Add(Reiter);
			Load += new EventHandler(LoadHandler);
			FormClosed += new FormClosedEventHandler(DialogOnFormClosed);
		}
		Button Knopf(string Name, int x, EventHandler Handler) {
			Button B = new Button();
			B.Name = Name;
			B.Location = new Point(x, 458);
			B.Size = new Size(75, 24);
			B.Click += Handler;
			Controls.Add(B);
			return B;
		}
		/// <summary>Load-Handler: Texte in User_Language setzen und beide Seiten anzeigen</summary>
		public void LoadHandler(object sender, EventArgs ea) {
			// The texts are set on Load rather than in the constructor, so they follow the
			// language current at the first show; labels take the part before '|'.
			int Sprache = BGlobals.User_Language - 1;
			Text = PPM_TEXTE.DialogTexte[Sprache, TXT_TITEL];
			Seiten[0].Text = PPM_TEXTE.DialogTexte[Sprache, TXT_BASIS];
			Seiten[1].Text = PPM_TEXTE.DialogTexte[Sprache, TXT_GRAFIK];
			OK_Knopf.Text = PPM_TEXTE.DialogTexte[Sprache, TXT_OK];
			Uebernehmen_Knopf.Text = PPM_TEXTE.DialogTexte[Sprache, TXT_UEBERNEHMEN];
			Abbrechen_Knopf.Text = PPM_TEXTE.DialogTexte[Sprache, TXT_ABBRECHEN];
			for (int i = 0; i < Zeilen.Length; i++) {
				Beschriftungen[i].Text = PPM_TEXTE.DialogTexte[Sprache, i].Split('|')[0];
			}
			// With Anzeigen only, both pages are loaded and nothing is written back.
			Basis_Init(true, false);
			Grafik_Init(true, false);
		}
		/// <summary>Seite "Basis": Anzeigen lädt die Felder aus PPMGlobals, Uebernehmen schreibt sie zurück</summary>
		public void Basis_Init(bool Anzeigen, bool Uebernehmen) {
			Seite_Init(0, Anzeigen, Uebernehmen);
		}
		/// <summary>Seite "Grafik": Anzeigen lädt die Felder aus PPMGlobals, Uebernehmen schreibt sie zurück</summary>
		public void Grafik_Init(bool Anzeigen, bool Uebernehmen) {
			Seite_Init(1, Anzeigen, Uebernehmen);
			if (Anzeigen) {
				// The ambient light value is only displayed and is never written back.
				Lichtwert.Text = PPM_TEXTE.DialogTexte[BGlobals.User_Language - 1, TXT_LICHT] + " " + PPMGlobals.Umgebungslichtwert;
			}
		}
		void Seite_Init(int Seite, bool Anzeigen, bool Uebernehmen) {
			int Sprache = BGlobals.User_Language - 1;
			for (int i = 0; i < Zeilen.Length; i++) {
				if (Zeilen[i].Seite != Seite) {continue;}
				int Min = Zeilen[i].Min, Max = Zeilen[i].Max;
				// Two limits depend on state: Kugelmax is capped by PPMKUGELMAX_ANZ instead of the
				// table's 50, and the test version drops Raumgrafik 0 by raising Min to 1.
				if (Zeilen[i].Feld == "Kugelmax") {Max = PPMGlobals.PPMKUGELMAX_ANZ;}
				if (Zeilen[i].Feld == "Raumgrafik" && BGlobals.TESTVERSION) {Min = 1;}
				if (Anzeigen) {
					// Stored values are clamped into range before display, because NumericUpDown
					// throws on a Value outside Minimum..Maximum; Kugelmax 60 with PPMKUGELMAX_ANZ
					// 40 shows 40.
					int W = Math.Min(Math.Max(Wert(Zeilen[i].Feld), Min), Max);
					switch (Zeilen[i].Art) {
						case ZAHL:
							NumericUpDown Nud = (NumericUpDown)Felder[i];
							Nud.Minimum = Min;
							Nud.Maximum = Max;
							Nud.Value = W;
							break;
						case HAKEN:
							((CheckBox)Felder[i]).Checked = W != 0;
							// The Mit_Blocker box is disabled in the test version, but it still
							// shows the stored value.
							if (Zeilen[i].Feld == "Mit_Blocker") {Felder[i].Enabled = !BGlobals.TESTVERSION;}
							break;
						default:
							ComboBox Cb = (ComboBox)Felder[i];
							string[] Texte = PPM_TEXTE.DialogTexte[Sprache, i].Split('|');
							Cb.Items.Clear();
							for (int w = Min; w <= Max; w++) {
								// Texts are indexed from the table's Min, not the adjusted one, so
								// a raised Min skips leading texts: Raumgrafik in the test version
								// lists values 1..4 with split parts 2..5.
								Cb.Items.Add(Texte[1 + w - Zeilen[i].Min]);
							}
							// The list index is the value minus the adjusted Min, so a stored
							// Raumgrafik of 3 in the test version selects index 2.
							Cb.SelectedIndex = W - Min;
							break;
					}
				}
				if (Uebernehmen) {
					switch (Zeilen[i].Art) {
						case ZAHL:
							// NumericUpDown holds a decimal, and its whole-number value is cast to
							// int.
							Setzen(Zeilen[i].Feld, (int)((NumericUpDown)Felder[i]).Value);
							break;
						case HAKEN:
							Setzen(Zeilen[i].Feld, ((CheckBox)Felder[i]).Checked ? 1 : 0);
							break;
						default:
							// This is the reverse of the display step: list index 2 plus Min 1
							// writes Raumgrafik 3 back.
							Setzen(Zeilen[i].Feld, ((ComboBox)Felder[i]).SelectedIndex + Min);
							break;
					}
				}
			}
			// This block runs after each page that is written back, so OK and Uebernehmen run it
			// twice, once for Basis and once for Grafik.
			if (Uebernehmen) {
				((PERPETUUM_MOBILE)Owner).PPMProcs.Groessen();	// Kugelgröße neu wie beim Resize, setzt PPM_Init und Showraum_zeichnen
				PPMGlobals.Neue_Rotation = true;
				PPMGlobals.Neue_Drehachse = true;
				PPMGlobals.neue_Ballbewegung = true;
				// Switching the blocker on also clears Showablauf.
				if (PPMGlobals.Mit_Blocker) {PPMGlobals.Showablauf = false;}
				// Menuechecks wie RaumgrafikMenueOnClick / RaumpositionMenueOnClick
				Menuecheck(BGlobals.BasisHauptMenue.MenuItems[0].MenuItems[3], PPMGlobals.Raumgrafik);
				Menuecheck(BGlobals.BasisKontextMenue.MenuItems[7], PPMGlobals.Raumgrafik);
				// Positionsmodus runs from 1 to 4 and is shifted to submenu index 0..3, while
				// Raumgrafik (0..4) is used as the index directly.
				Menuecheck(BGlobals.BasisHauptMenue.MenuItems[0].MenuItems[4], PPMGlobals.Positionsmodus - 1);
				Menuecheck(BGlobals.BasisKontextMenue.MenuItems[8], PPMGlobals.Positionsmodus - 1);
			}
		}
		static void Menuecheck(MenuItem Menue, int Index) {
			// Clears every check in the submenu and then sets the one at Index, like a radio
			// group.
			foreach (MenuItem Item in Menue.MenuItems) {Item.Checked = false;}
			Menue.MenuItems[Index].Checked = true;
		}
		/// <summary>liest eine Einstellung aus PPMGlobals (bool als 0/1)</summary>
		int Wert(string Feld) {
			// Names must match the Feld strings in Zeilen; anything unmatched, including
			// "int_Arithmetik", falls to the default.
			switch (Feld) {
				case "Kugelmax":             return PPMGlobals.Kugelmax;
				case "Kugel_v":              return PPMGlobals.Kugel_v;
				case "Ballanordnung":        return PPMGlobals.Ballanordnung;
				// The Ballbewegung components are rounded to whole numbers for the NumericUpDown.
				case "Ballbewegung_X":       return (int)Math.Round(PPMGlobals.Ballbewegung.X);
				case "Ballbewegung_Y":       return (int)Math.Round(PPMGlobals.Ballbewegung.Y);
				case "Ballbewegung_Z":       return (int)Math.Round(PPMGlobals.Ballbewegung.Z);
				case "Bbw_zufaellig":        return PPMGlobals.Bbw_zufaellig ? 1 : 0;
				case "Bbw_BSSensor":         return PPMGlobals.Bbw_BSSensor ? 1 : 0;
				case "Kv_impulsiv":          return PPMGlobals.Kv_impulsiv ? 1 : 0;
				case "Mit_Schwerkraft":      return PPMGlobals.Mit_Schwerkraft ? 1 : 0;
				case "PPMSchwerkraftfaktor": return PPMGlobals.PPMSchwerkraftfaktor;
				case "Mit_Blocker":          return PPMGlobals.Mit_Blocker ? 1 : 0;
				case "Positionsmodus":       return PPMGlobals.Positionsmodus;
				case "Klangthema":           return PPMGlobals.Klangthema;
				case "Klang3D":              return PPMGlobals.Klang3D ? 1 : 0;
				case "Raumgrafik":           return PPMGlobals.Raumgrafik;
				case "Raumfaktor":           return PPMGlobals.Raumfaktor;
				case "KgGrFaktor":           return PPMGlobals.KgGrFaktor;
				case "KgGrvariabel":         return PPMGlobals.KgGrvariabel;
				case "Objekt_Art":           return PPMGlobals.Objekt_Art;
				case "Rotation":             return PPMGlobals.Rotation;
				case "Rotat_Zufall":         return PPMGlobals.Rotat_Zufall ? 1 : 0;
				case "Drehachse_X":          return PPMGlobals.Drehachse.X;
				case "Drehachse_Y":          return PPMGlobals.Drehachse.Y;
				case "Drehachse_Z":          return PPMGlobals.Drehachse.Z;
				case "HatchStyle":           return PPMGlobals.HatchStyle;
				case "Grafikausgabemodus":   return PPMGlobals.Grafikausgabemodus;
				case "SynchronSignal":       return PPMGlobals.SynchronSignal ? 1 : 0;
				default:                     return PPMGlobals.int_Arithmetik ? 1 : 0;
			}
		}
		/// <summary>schreibt eine Einstellung nach PPMGlobals (bool aus 0/1)</summary>
		void Setzen(string Feld, int W) {
			// Every value arrives as an int, and booleans are stored as W != 0, so any non-zero
			// value means true; unknown names are ignored.
			bool B = W != 0;
			switch (Feld) {
				case "Kugelmax":             PPMGlobals.Kugelmax = W; break;
				case "Kugel_v":              PPMGlobals.Kugel_v = W; break;
				case "Ballanordnung":        PPMGlobals.Ballanordnung = W; break;
				case "Ballbewegung_X":       PPMGlobals.Ballbewegung.X = W; break;
				case "Ballbewegung_Y":       PPMGlobals.Ballbewegung.Y = W; break;
				case "Ballbewegung_Z":       PPMGlobals.Ballbewegung.Z = W; break;
				case "Bbw_zufaellig":        PPMGlobals.Bbw_zufaellig = B; break;
				case "Bbw_BSSensor":         PPMGlobals.Bbw_BSSensor = B; break;
				case "Kv_impulsiv":          PPMGlobals.Kv_impulsiv = B; break;
				case "Mit_Schwerkraft":      PPMGlobals.Mit_Schwerkraft = B; break;
				case "PPMSchwerkraftfaktor": PPMGlobals.PPMSchwerkraftfaktor = W; break;
				case "Mit_Blocker":          PPMGlobals.Mit_Blocker = B; break;
				case "Positionsmodus":       PPMGlobals.Positionsmodus = W; break;
				case "Klangthema":           PPMGlobals.Klangthema = W; break;
				case "Klang3D":              PPMGlobals.Klang3D = B; break;
				case "Raumgrafik":           PPMGlobals.Raumgrafik = W; break;
				case "Raumfaktor":           PPMGlobals.Raumfaktor = W; break;
				case "KgGrFaktor":           PPMGlobals.KgGrFaktor = W; break;
				case "KgGrvariabel":         PPMGlobals.KgGrvariabel = W; break;
				case "Objekt_Art":           PPMGlobals.Objekt_Art = W; break;
				case "Rotation":             PPMGlobals.Rotation = W; break;
				case "Rotat_Zufall":         PPMGlobals.Rotat_Zufall = B; break;
				case "Drehachse_X":          PPMGlobals.Drehachse.X = W; break;
				case "Drehachse_Y":          PPMGlobals.Drehachse.Y = W; break;
				case "Drehachse_Z":          PPMGlobals.Drehachse.Z = W; break;
				case "HatchStyle":           PPMGlobals.HatchStyle = W; break;
				case "Grafikausgabemodus":   PPMGlobals.Grafikausgabemodus = W; break;
				case "SynchronSignal":       PPMGlobals.SynchronSignal = B; break;
				case "int_Arithmetik":       PPMGlobals.int_Arithmetik = B; break;
			}
		}
		void OK_OnClick(object sender, EventArgs ea) {
			// Both pages are written back before closing; Close then raises FormClosed, which
			// clears the owner's reference.
			Basis_Init(false, true);
			Grafik_Init(false, true);
			Close();
		}
		void Uebernehmen_OnClick(object sender, EventArgs ea) {
			// The same write-back as OK, but the dialog stays open.
			Basis_Init(false, true);
			Grafik_Init(false, true);
		}
		void Abbrechen_OnClick(object sender, EventArgs ea) {
			// Closes without writing back, so edits in the controls are lost.
			Close();
		}
		void DialogOnFormClosed(object sender, FormClosedEventArgs ea) {
			((PERPETUUM_MOBILE)Owner).PPMobile_Dialog = null;
		}
	}
}
