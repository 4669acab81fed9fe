/*
 * Runs the real window through its menus, settings file, licence check, drawing modes and About
 * box. It inspects the globals, the check marks, the status bar and the pixels of BasisBitmap.
 * Menus are reached by position, with Programmmenue indexing the first top-level menu and
 * Kontextmenue the context menu, so the tests depend on that order. Some tests close a window and
 * build a new one with Fenster(false) to read back PPMobile_Daten.bin from Datenordner.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PPM;
using zenraTra;
using Xunit;
using static PPMobile.Tests.Testumgebung;

namespace PPMobile.Tests {
	// Start, Menues, Einstellungsdatei, Lizenz und Ausgabe durch das echte Fenster (xvfb-run)
	public class ProgrammTests {
		static MenuItem Programmmenue(PERPETUUM_MOBILE F, int i) {
			return F.BGlobals.BasisHauptMenue.MenuItems[0].MenuItems[i];
		}
		static MenuItem Kontextmenue(PERPETUUM_MOBILE F, int i) {
			return F.BGlobals.BasisKontextMenue.MenuItems[i];
		}
		/// <summary>
		/// Reads the off-screen BasisBitmap, not the screen, and returns ARGB so it compares
		/// directly with Color.ToArgb.
		/// </summary>
		static int Pixel(PERPETUUM_MOBILE F, int x, int y) {
			return F.BGlobals.BasisBitmap.GetPixel(x, y).ToArgb();
		}

		[Fact]
		public void Start_Raum_und_Kugeln_die_sich_im_Raum_bewegen_und_drehen() {
			using (var F = Fenster()) {
				F.Show();
				Laufen(1000);
				// User_Language counts from 1 while the text tables count from 0, as the language
				// test below also shows.
				int L = F.BGlobals.User_Language - 1;
				Assert.Equal(PPM_TEXTE.ProjektTexte[L, 3], F.Text);
				Assert.Equal(PPM_TEXTE.ProjektTexte[L, 2], F.BGlobals.StBar.Panels[0].Text);
				// After start-up, a pixel 10 from the left edge at mid-height must show the room
				// colour Tan.
				Assert.Equal(Color.Tan.ToArgb(), Pixel(F, 10, F.BGlobals.GDIPlusClientSize.Height / 2));
				Assert.Equal(3, Kugeln(F).Count);
				var Vorher = Kugeln(F).Select(K => K.Pos).ToArray();
				var Winkel = Kugeln(F).Select(K => K.Rotat_Winkel).ToArray();
				PPMOBILE_GLOBALS G = F.PPMGlobals;
				// Thirty samples check that each ball stays inside KugelRect and the depth range.
				// X and Y must end one diameter before the right and bottom edges, and Z runs from
				// Raumtiefe.X plus the diameter up to Raumtiefe.Y.
				for (int i = 0; i < 30; i++) {
					Laufen(100);
					foreach (Ball K in Kugeln(F)) {
						Assert.InRange(K.Pos.X, G.KugelRect.Left, G.KugelRect.Right - K.Kugel_d_Decke);
						Assert.InRange(K.Pos.Y, G.KugelRect.Top, G.KugelRect.Bottom - K.Kugel_d_Decke);
						Assert.InRange(K.Pos.Z, G.Raumtiefe.X + K.Kugel_d_Decke, G.Raumtiefe.Y);
					}
				}
				// Position and rotation angle are compared separately, so moving and spinning are
				// each proven.
				Assert.NotEqual(Vorher, Kugeln(F).Select(K => K.Pos).ToArray());
				Assert.NotEqual(Winkel, Kugeln(F).Select(K => K.Rotat_Winkel).ToArray());
				Assert.False(Fehler_protokolliert());
			}
		}

		[Fact]
		public void Raumgrafik_und_Zuschauerposition_setzen_Haken_in_beiden_Menues_und_zeichnen_neu() {
			using (var F = Fenster()) {
				F.Show();
				Laufen(200);
				int y = F.BGlobals.GDIPlusClientSize.Height / 2;
				// Main menu item 3 holds the Raumgrafik choices; choosing 2 must move the check in
				// both menus and leave the left edge at mid-height in Hintergrundfarbe.
				Programmmenue(F, 3).MenuItems[2].PerformClick();
				Laufen(200);
				Assert.Equal(2, F.PPMGlobals.Raumgrafik);
				Assert.True(Kontextmenue(F, 7).MenuItems[2].Checked);
				Assert.False(Programmmenue(F, 3).MenuItems[1].Checked);
				Assert.Equal(F.PPMGlobals.Hintergrundfarbe.ToArgb(), Pixel(F, 10, y));
				Kontextmenue(F, 7).MenuItems[3].PerformClick();
				Laufen(200);
				// Raumgrafik 3, chosen from the context menu, must draw something in the middle of
				// the room; two neighbouring columns are combined by OR before comparing with the
				// background.
				Assert.NotEqual(F.PPMGlobals.Hintergrundfarbe.ToArgb(), Pixel(F, F.BGlobals.GDIPlusClientSize.Width / 2, y) | Pixel(F, F.BGlobals.GDIPlusClientSize.Width / 2 + 1, y));
				// A Zuschauerposition chosen from context item 8 must show up as Positionsmodus 3
				// and as the check in the main menu.
				Kontextmenue(F, 8).MenuItems[2].PerformClick();
				Assert.Equal(3, F.PPMGlobals.Positionsmodus);
				Assert.True(Programmmenue(F, 4).MenuItems[2].Checked);
				Assert.False(Kontextmenue(F, 8).MenuItems[0].Checked);
			}
		}

		[Fact]
		public void Showablauf_gesperrt_in_der_Testversion_und_mit_Blocker() {
			using (var F = Fenster()) {
				F.Show();
				// The popup handlers are raised by name, so the Enabled states are refreshed
				// without opening the menus.
				Ereignis(F, "ProgrammMenueOnPopup", F.BGlobals.BasisHauptMenue.MenuItems[0], EventArgs.Empty);
				Ereignis(F, "KontextMenueOnPopup", F.BGlobals.BasisKontextMenue, EventArgs.Empty);
				Assert.False(Programmmenue(F, 2).Enabled);
				Assert.False(Kontextmenue(F, 6).Enabled);
				// Leaving the test version makes item 2 usable; toggling it from either menu flips
				// Showablauf and the check marks of both menus.
				F.BGlobals.TESTVERSION = false;
				Programmmenue(F, 2).PerformClick();
				Assert.True(F.PPMGlobals.Showablauf);
				Assert.True(Kontextmenue(F, 6).Checked);
				Kontextmenue(F, 6).PerformClick();
				Assert.False(Programmmenue(F, 2).Checked);
				// With the blocker on, the same click must leave Showablauf off.
				F.PPMGlobals.Mit_Blocker = true;
				Programmmenue(F, 2).PerformClick();
				Assert.False(F.PPMGlobals.Showablauf);
			}
		}

		[Fact]
		public void Pause_Statuszeile_Menueleiste_und_Beenden() {
			using (var F = Fenster()) {
				F.Show();
				Laufen(300);
				// Item 0 pauses the run: positions must stay identical over Laufen(300), and they
				// change again once context item 0 resumes it.
				Programmmenue(F, 0).PerformClick();
				Assert.True(Kontextmenue(F, 0).Checked);
				var Pos = Kugeln(F).Select(K => K.Pos).ToArray();
				Laufen(300);
				Assert.Equal(Pos, Kugeln(F).Select(K => K.Pos).ToArray());
				Kontextmenue(F, 0).PerformClick();
				Assert.False(Programmmenue(F, 0).Checked);
				Laufen(300);
				Assert.NotEqual(Pos, Kugeln(F).Select(K => K.Pos).ToArray());
				// Hiding the status bar (context item 1) gives its height to FormPanel, and the
				// drawing size must then equal FormPanel's height exactly.
				int Hoehe = F.BGlobals.FormPanel.Height;
				Kontextmenue(F, 1).PerformClick();
				Laufen(100);
				Assert.False(F.BGlobals.StBar.Visible);
				Assert.True(F.BGlobals.FormPanel.Height > Hoehe);
				Assert.Equal(F.BGlobals.FormPanel.Height, F.BGlobals.GDIPlusClientSize.Height);
				// Context item 2 removes the menu bar and item 4 exits, which writes the settings
				// file.
				Kontextmenue(F, 2).PerformClick();
				Assert.Null(F.Menu);
				Kontextmenue(F, 4).PerformClick();
				Assert.True(File.Exists(Path.Combine(Datenordner, "PPMobile_Daten.bin")));
			}
		}

		[Fact]
		public void Sprache_wechselt_Menues_Titel_und_Statuszeile() {
			using (var F = Fenster()) {
				F.Show();
				// Help menu item 0 switches to language 1 and item 1 switches back; the Help
				// caption, the program menu, the title and the status text must all follow.
				F.BGlobals.BasisHauptMenue.MenuItems[1].MenuItems[0].PerformClick();
				Assert.Equal(1, F.BGlobals.Help_Language);
				Assert.Equal("&Hilfe", F.Menu.MenuItems[1].Text);
				Assert.Equal(PPM_MENUE_TEXTE.PPMMenueTexte[0, 0, 0], Programmmenue(F, 2).Text);
				Assert.Equal(PPM_TEXTE.ProjektTexte[0, 3], F.Text);
				Assert.Equal(PPM_TEXTE.ProjektTexte[0, 2], F.BGlobals.StBar.Panels[0].Text);
				F.BGlobals.BasisHauptMenue.MenuItems[1].MenuItems[1].PerformClick();
				Assert.Equal("&Help", F.Menu.MenuItems[1].Text);
			}
		}

		[Fact]
		public void Einstellungsdatei_geschrieben_beim_Schliessen_gelesen_beim_Start() {
			using (var F = Fenster()) {
				F.Show();
				F.BGlobals.User_Language = 1;
				F.PPMGlobals.Raumgrafik = 2;
				F.PPMGlobals.Positionsmodus = 3;
				F.PPMGlobals.Kugel_v = 7;
				F.PPMGlobals.Ballbewegung.Z = -5;
				// Closing writes the settings file, whose expected size is 1800 bytes.
				F.Close();
			}
			Assert.Equal(1800, new FileInfo(Path.Combine(Datenordner, "PPMobile_Daten.bin")).Length);
			// The new window must pick up every value written above, including the menu check and
			// a negative float.
			using (var F = Fenster(false)) {
				F.Show();
				Assert.Equal(1, F.BGlobals.User_Language);
				Assert.Equal(PPM_TEXTE.ProjektTexte[0, 3], F.Text);
				Assert.Equal(2, F.PPMGlobals.Raumgrafik);
				Assert.True(Programmmenue(F, 3).MenuItems[2].Checked);
				Assert.Equal(3, F.PPMGlobals.Positionsmodus);
				Assert.Equal(7, F.PPMGlobals.Kugel_v);
				Assert.Equal(-5f, F.PPMGlobals.Ballbewegung.Z);
			}
		}

		[Fact]
		public void Einstellungsdatei_Werte_ausserhalb_werden_begrenzt() {
			using (var F = Fenster()) {
				F.Show();
				// A default file is written first, and then single fields are overwritten in place
				// at their byte offsets.
				F.Close();
			}
			string Datei = Path.Combine(Datenordner, "PPMobile_Daten.bin");
			byte[] B = File.ReadAllBytes(Datei);
			// BitConverter yields four bytes in machine order, which replace the field at that
			// offset.
			BitConverter.GetBytes(9).CopyTo(B, 0);			// User_Language
			BitConverter.GetBytes(20).CopyTo(B, 14);		// Raumfaktor
			BitConverter.GetBytes(15).CopyTo(B, 22);		// Kugel_v
			BitConverter.GetBytes(0).CopyTo(B, 33);			// Positionsmodus
			BitConverter.GetBytes(8).CopyTo(B, 58);			// Kugelmax
			File.WriteAllBytes(Datei, B);
			using (var F = Fenster(false)) {
				F.Show();
				// The out-of-range values must come back as the default language, Raumfaktor 12,
				// Kugel_v 3, Positionsmodus 1 and Kugelmax 3.
				Assert.Equal(BASIS_GLOBALS.Standardsprache(), F.BGlobals.User_Language);
				Assert.Equal(12, F.PPMGlobals.Raumfaktor);
				Assert.Equal(3, F.PPMGlobals.Kugel_v);
				Assert.Equal(1, F.PPMGlobals.Positionsmodus);
				Assert.Equal(3, F.PPMGlobals.Kugelmax);
			}
		}

		[Fact]
		public void Ohne_gueltigen_Schluessel_bleibt_die_Testversion() {
			Directory.CreateDirectory(Datenordner);
			// A licence file whose text is no key must leave the window in test version mode with
			// at most 3 balls.
			File.WriteAllText(Path.Combine(Datenordner, "Lizenz.txt"), "kein Schluessel");
			using (var F = Fenster(false)) {
				F.Show();
				Assert.True(F.BGlobals.TESTVERSION);
				Assert.Equal(3, F.PPMGlobals.PPMKUGELMAX_ANZ);
				// Values beyond the test version limits are set directly, and opening the settings
				// dialog (item 5) must cut them back.
				F.PPMGlobals.Kugelmax = 10;
				F.PPMGlobals.Showablauf = true;
				Programmmenue(F, 5).PerformClick();
				Assert.Equal(3, F.PPMGlobals.Kugelmax);
				Assert.False(F.PPMGlobals.Showablauf);
			}
		}

		[Fact]
		public void Ausgabemodi_0_1_2_und_Synchronsignal() {
			using (var F = Fenster()) {
				F.Show();
				// Cycles through modes 0, 1, 2 and back to 0. SynchronSignal is raised only for
				// mode 0 and only when PPM_Init reads 0 at that moment. Setting PPM_Init to 1 then
				// requests a fresh start in each mode.
				foreach (int Modus in new int[] {0, 1, 2, 0}) {
					F.PPMGlobals.Grafikausgabemodus = Modus;
					F.PPMGlobals.SynchronSignal = Modus == 0 && F.PPMGlobals.PPM_Init == 0;
					F.PPMGlobals.PPM_Init = 1;
					Laufen(400);
					Assert.Equal(3, Kugeln(F).Count);
				}
				// Bildschirmausgabe: eine überzählige Kugel wird an ihrer eigenen Stelle gelöscht, alte Ausgabebitmaps freigegeben
				F.PPMGlobals.Grafikausgabemodus = 1;
				F.PPMGlobals.SynchronSignal = false;
				Laufen(300);
				// GDIPlus is pointed at a private bitmap, so what is drawn for the screen can be
				// compared with BasisBitmap.
				Bitmap Schirm = new Bitmap(F.BGlobals.GDIPlusClientSize.Width, F.BGlobals.GDIPlusClientSize.Height);
				F.BGlobals.GDIPlus = Graphics.FromImage(Schirm);
				Ball Weg = Kugeln(F)[0];
				Bitmap Alt = Kugeln(F)[1].BmAusgabe;
				// Lowering Kugelmax to 2 and calling PPMobile drops ball 0 and replaces the output
				// bitmap of ball 1; the old bitmap is disposed, so reading its Width throws
				// ArgumentException.
				F.PPMGlobals.Kugelmax = 2;
				F.PPMobile.PPMobile();
				Assert.Equal(2, Kugeln(F).Count);
				Assert.Throws<ArgumentException>(() => Alt.Width);
				// In the square the dropped ball covered, every pixel outside the remaining balls'
				// output rectangles must equal BasisBitmap, showing that the ball was erased with
				// the background at its own place.
				for (int x = Weg.GrafikPos.X; x < Weg.GrafikPos.X + Weg.Diameter; x++) {
					for (int y = Weg.GrafikPos.Y; y < Weg.GrafikPos.Y + Weg.Diameter; y++) {
						if (!Kugeln(F).Any(K => K.AusgabeBmRect.Contains(x, y))) {Assert.Equal(Pixel(F, x, y), Schirm.GetPixel(x, y).ToArgb());}
					}
				}
				F.PPMGlobals.Grafikausgabemodus = 2;
				Laufen(300);
				// In mode 2, after pausing, the centre of a ball marked Ausgeben must not be in
				// SolidBrush's colour.
				Ball K = Kugeln(F).First(k => k.Ausgeben);
				Programmmenue(F, 0).PerformClick();
				Assert.NotEqual(F.PPMGlobals.SolidBrush.Color.ToArgb(), Pixel(F, K.GrafikPos.X + K.Diameter / 2, K.GrafikPos.Y + K.Diameter / 2));
				Assert.False(Fehler_protokolliert());
			}
		}

		[Fact]
		public void Info_zeigt_Programmname_Logo_und_Text_mit_Links() {
			using (var F = Fenster()) {
				F.Show();
				string Name = null;
				Image Logo = null;
				int Links = 0;
				// The About box is expected to block the click until it closes; the Idle handler
				// runs while it is open, copies the name, the logo and the link count, and closes
				// it.
				EventHandler Leerlauf = (o, e) => {
					foreach (Form A in Application.OpenForms.Cast<Form>().ToArray()) {
						ABOUTBOX Box = A as ABOUTBOX;
						if (Box == null) {continue;}
						Name = Box.labelProductName.Text;
						Logo = Box.logoPictureBox.Image;
						Links = ((LinkLabel)Box.textBoxDescription.Controls[0]).Links.Count;
						Box.Close();
					}
				};
				Application.Idle += Leerlauf;
				F.BGlobals.BasisHauptMenue.MenuItems[1].MenuItems[5].PerformClick();
				// Removed straight away, so the handler does not stay attached to Application.Idle
				// after this test.
				Application.Idle -= Leerlauf;
				Assert.Equal(F.Text, Name);
				Assert.NotNull(Logo);
				Assert.Equal(3, Links);
			}
		}
	}
}
