/*
 * xUnit tests drive a real window through menu clicks, handler calls and sensor lines. They let it
 * run between steps, then check the shared PPMOBILE_GLOBALS and the balls. Fenster, Laufen,
 * Ereignis, Kugeln and Fehler_protokolliert come in through the static import of Testumgebung.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PPM;
using zenraTra;
using Xunit;
using static PPMobile.Tests.Testumgebung;

namespace PPMobile.Tests {
	// Showablauf, Blockerspiel, Maus, Tastatur, Sensoren und Kugeleinstellungen durch das echte Fenster (xvfb-run)
	public class BedienungTests {
		/// <summary>
		/// Clicks the first entry of the first main menu; the tests call it before reading ball or
		/// blocker positions.
		/// </summary>
		static void Pause(PERPETUUM_MOBILE F) {
			F.BGlobals.BasisHauptMenue.MenuItems[0].MenuItems[0].PerformClick();
		}
		/// <summary>
		/// Invokes the named handler on FormPanel with a single click of the given button at (x, y)
		/// and no wheel movement.
		/// </summary>
		static void Maus(PERPETUUM_MOBILE F, string Handler, MouseButtons Taste, int x, int y) {
			Ereignis(F, Handler, F.BGlobals.FormPanel, new MouseEventArgs(Taste, 1, x, y, 0));
		}

		[Fact]
		public void Showablauf_Zuschauer_Raummitte_Raumfahrt_und_erste_Kugel() {
			using (var F = Fenster()) {
				F.Show();
				PPMOBILE_GLOBALS G = F.PPMGlobals;
				F.BGlobals.TESTVERSION = false;
				G.Showablauf = true;
				G.Positionsmodus = 2;
				Laufen(400);
				// Mode 2 puts the viewer at mid depth, so the visible depth starts there, and
				// balls whose front surface lies nearer are not drawn.
				Assert.Equal((G.Raumtiefe.X + G.Raumtiefe.Y) / 2, G.SrD.ShowraumTiefe.X);
				Assert.All(Kugeln(F).Where(K => K.Pos.Z - K.Kugel_d_Decke < G.SrD.ShowraumTiefe.X), K => Assert.False(K.Ausgeben));
				G.Positionsmodus = 3;
				Laufen(200);
				int Z = G.SrD.ZuschauerPos.Z;
				Laufen(200);
				Assert.NotEqual(Z, G.SrD.ZuschauerPos.Z);
				G.Positionsmodus = 4;
				Laufen(200);
				Pause(F);
				Ball Erste = Kugeln(F)[0];
				// Mode 4 puts the viewer at the front surface of the first ball.
				Assert.Equal(Erste.Pos.Z - Erste.Kugel_d_Decke, G.SrD.ZuschauerPos.Z);
				Assert.Equal(Math.Max(G.Raumtiefe.X, G.SrD.ZuschauerPos.Z), G.SrD.ShowraumTiefe.X);
				Assert.False(Fehler_protokolliert());
			}
		}

		[Fact]
		public void Blocker_folgt_der_Maus_faengt_Kugeln_und_laesst_verfehlte_gehen() {
			using (var F = Fenster()) {
				F.Show();
				PPMOBILE_GLOBALS G = F.PPMGlobals;
				F.BGlobals.TESTVERSION = false;
				G.Mit_Blocker = true;
				G.PPM_Init = 1;
				Laufen(300);
				Pause(F);
				Maus(F, "PanelOnMouseMove", MouseButtons.None, 5, 5);
				// 5 minus half the blocker size is negative here, so both coordinates clamp to 0.
				Assert.Equal(new Point(0, 0), G.Blocker_Pos);
				Maus(F, "PanelOnMouseMove", MouseButtons.None, 200, 200);
				Assert.Equal(new Point(200 - G.BlGr.X / 2, 200 - G.BlGr.Y / 2), G.Blocker_Pos);
				F.PPMobile.Kugelweg = 2;
				Ball K = Kugeln(F)[0];
				foreach (bool Getroffen in new bool[] {true, false}) {
					// A hit places the ball at the blocker corner; a miss places it in the top row
					// on the side away from the blocker.
					Point Ziel = Getroffen ? G.Blocker_Pos : new Point(G.Blocker_Pos.X > 100 ? 1 : G.KugelRect.Right - K.Kugel_d_Decke - 1, 1);
					K.Pos.X = Ziel.X + 2;
					K.Pos.Y = Ziel.Y + 2;
					// Places the ball three units past where its front surface meets the front
					// plane, moving toward it at speed 1. The loop below steps Daten at most five
					// times.
					K.Pos.Z = G.Raumtiefe.X + K.Kugel_d_Decke + 3;
					K.BallVelocity.X = K.BallVelocity.Y = 0;
					K.BallVelocity.Z = -1;
					K.Bb_v_Betrag = 1;
					K.Block = K.Eliminated = false;
					for (int i = 0; i < 5 && !K.Block && !K.Eliminated; i++) {K.Daten(true);}
					Assert.Equal(Getroffen, K.Block);
					Assert.Equal(!Getroffen, K.Eliminated);
				}
				Assert.True(K.BallVelocity.Z > 0 || K.Eliminated);
			}
		}

		[Fact]
		public void Fenster_verschieben_setzt_Fenster_und_Cursorrechteck() {
			using (var F = Fenster()) {
				F.Show();
				PPMOBILE_GLOBALS G = F.PPMGlobals;
				F.Location = new Point(F.Left + 20, F.Top + 10);
				Laufen(200);
				Assert.Equal(F.Bounds, G.WindowRect);
				Assert.Equal(new Rectangle(G.ScrClRect.X + G.BlGr.X / 2, G.ScrClRect.Y + G.BlGr.Y / 2, G.ScrClRect.Width - G.BlGr.X, G.ScrClRect.Height - G.BlGr.Y), G.CursorRect);
				F.BGlobals.TESTVERSION = false;
				G.Mit_Blocker = true;
				Maus(F, "PanelOnMouseDown", MouseButtons.Left, 50, 50);
				Ereignis(F, "OnKeyDown", new KeyEventArgs(Keys.Escape));
			}
		}

		[Fact]
		public void Tasten_aendern_die_Ballbewegung_Mausrad_die_Fahrt() {
			using (var F = Fenster()) {
				F.Show();
				PPMOBILE_GLOBALS G = F.PPMGlobals;
				Laufen(200);
				Ereignis(F, "OnKeyDown", new KeyEventArgs(Keys.Left));
				// Ballbewegung.X starts at 1, so one Left press gives 0; the flag is cleared once
				// the run has taken the change.
				Assert.Equal(0f, G.Ballbewegung.X);
				Assert.True(G.neue_Ballbewegung);
				Laufen(200);
				Assert.False(G.neue_Ballbewegung);
				for (int i = 0; i < 20; i++) {
					Ereignis(F, "OnKeyDown", new KeyEventArgs(Keys.Up));
					Ereignis(F, "OnKeyDown", new KeyEventArgs(Keys.PageUp));
				}
				// Twenty presses exceed the range: Y falls from 1 to the bound -16, and Z rises
				// from 1 to 16.
				Assert.Equal(-16f, G.Ballbewegung.Y);
				Assert.Equal(16f, G.Ballbewegung.Z);
				Ereignis(F, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, 120));
				// Outside the show run the wheel leaves CursorPos_Diff at 0; in mode 3, twenty
				// notches of 120 give 600, or 30 per notch.
				Assert.Equal(0, G.CursorPos_Diff);
				F.BGlobals.TESTVERSION = false;
				G.Showablauf = true;
				G.Positionsmodus = 3;
				for (int i = 0; i < 20; i++) {Ereignis(F, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, 120));}
				Assert.Equal(600, G.CursorPos_Diff);
			}
		}

		[Fact]
		public void Sensoren_Neigung_lenkt_die_Kugeln_Licht_aendert_die_Helligkeit() {
			using (var F = Fenster()) {
				F.Show();
				PPMOBILE_GLOBALS G = F.PPMGlobals;
				G.Bbw_BSSensor = true;
				SENSOREN.Zeile("B 0.5 0 -0.5");
				// The tilt line yields 8 for both X and Z; the malformed line after it leaves X at
				// 8.
				Assert.Equal(8f, G.Ballbewegung.X);
				Assert.Equal(8f, G.Ballbewegung.Z);
				SENSOREN.Zeile("B x 1 1");
				Assert.Equal(8f, G.Ballbewegung.X);
				Point Mitte = new Point(G.KugelRect.Width / 2, G.KugelRect.Height / 2);
				F.BGlobals.BasisHauptMenue.MenuItems[0].MenuItems[3].MenuItems[4].PerformClick();	// Raumgrafik Hintergrundfarbe
				// 50 lux clamps t to -0.8, so the background turns darker than the form colour,
				// and with a plain background the centre pixel shows it.
				SENSOREN.Zeile("L 50");
				Laufen(200);
				Assert.Equal(50, G.Umgebungslichtwert);
				Assert.True(G.Hintergrundfarbe.G < F.BackColor.G);
				Assert.Equal(G.Hintergrundfarbe.ToArgb(), F.BGlobals.BasisBitmap.GetPixel(Mitte.X, Mitte.Y).ToArgb());
				SENSOREN.Zeile("L 800");
				Laufen(200);
				Assert.True(G.Hintergrundfarbe.G > F.BackColor.G);
				F.Close();
			}
		}

		[Fact]
		public void Anordnung_feste_Bewegung_Drehachse_Groessenformen_und_Schwerkraft() {
			using (var F = Fenster()) {
				F.Show();
				PPMOBILE_GLOBALS G = F.PPMGlobals;
				G.Kugel_v = 0;
				G.Ballanordnung = 2;
				G.Bbw_zufaellig = G.Rotat_Zufall = false;
				G.Ballbewegung.X = 3; G.Ballbewegung.Y = 0; G.Ballbewegung.Z = 4;
				G.Drehachse.X = 1; G.Drehachse.Y = 0;
				G.KgGrvariabel = 4;			// SphereManager zählt weiter: 1, jede Form eigene Größe
				G.PPM_Init = 1;
				Laufen(300);
				var K = Kugeln(F);
				// Pos is a corner, so adding half the diameter difference lines up the centres of
				// the first two balls.
				Assert.Equal(K[0].Pos.X + (K[0].Kugel_d_Decke - K[1].Kugel_d_Decke) / 2, K[1].Pos.X);
				Assert.True(K[1].Pos.Z > K[0].Pos.Z);
				// Ballbewegung (3, 0, 4) scaled to length 1 gives 3 / 5 = 0.6 for X.
				Assert.Equal(0.6f, K[0].BallVelocity.X, 3);
				Assert.Equal(1, K[0].Drehrichtung.X);
				Assert.True(K.Select(k => k.Kugel_d_Decke).Distinct().Count() > 1);
				G.Kugel_v = 1;
				G.Ballbewegung.X = 0;
				G.Mit_Schwerkraft = G.int_Arithmetik = true;
				G.PPMSchwerkraftfaktor = 20;
				G.PPM_Init = 1;
				Laufen(200);
				int[] Y = Kugeln(F).Select(k => k.Pos.Y).ToArray();
				Laufen(600);
				// With gravity and integer arithmetic switched on, the Y positions change over the
				// run.
				Assert.NotEqual(Y, Kugeln(F).Select(k => k.Pos.Y).ToArray());
				Assert.False(Fehler_protokolliert());
			}
		}
	}
}
