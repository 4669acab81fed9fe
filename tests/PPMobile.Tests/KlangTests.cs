/*
 * Checks the sound object kept in PPMGlobals.DSound. The tests cover which wave file a sound
 * number and theme resolve to, and how Klangthema and Klang3D choose the output path. They also
 * check how listener coordinates are scaled, and that a ball reaching the back wall plays its
 * sound at its own depth in the 3D buffer. A theme without files must leave its slots empty
 * without throwing.
 */
using System;
using System.Drawing;
using System.IO;
using PPM;
using Xunit;
using zenraTra;
using Point3D = zenraTra.BASIS_GLOBALS.Point3D;

namespace PPMobile.Tests {
	public class KlangTests {
		/// <summary>
		/// Point3D is a struct, so it can be filled field by field without new and is returned by
		/// value.
		/// </summary>
		static Point3D P(int X, int Y, int Z) {
			Point3D p;
			p.X = X; p.Y = Y; p.Z = Z;
			return p;
		}

		[Fact]
		public void Klangdatei_nach_Nummer_und_Thema_fehlende_Datei_spielt_nicht() {
			using (var F = Testumgebung.Fenster()) {
				DIRECTSOUND DS = F.PPMGlobals.DSound;
				Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Klaenge", "Thema1", "Klang3.wav"), DS.Sounds[3].Datei);
				Assert.Null(DS.Sounds[0]);
				Assert.Null(DS.Sounds[10]);
				// Thema 2 hat keine Dateien: wird neu geladen, nichts spielt, nichts stürzt ab
				F.PPMGlobals.Klangthema = 2;
				// Played once without and once with the last flag set, so both paths must cope
				// with the missing file by leaving the slot and its player null.
				DS.Sound_Play(3, false, false, false, P(0, 0, 0), P(0, 0, 0));
				DS.Sound_Play(3, false, false, true, P(0, 0, 0), P(0, 0, 0));
				Assert.Null(DS.Sounds[3]);
				Assert.Null(DS.MMSoundPlayer[3]);
			}
		}

		[Fact]
		public void Ausgabeart_aus_Klangthema_und_Klang3D() {
			using (var F = Testumgebung.Fenster()) {
				PPMOBILE_GLOBALS G = F.PPMGlobals;
				// Theme 0 silences everything whatever Klang3D says; once a theme is set, Klang3D
				// chooses between the 3D buffer (DS_Ausg) and the plain player (Sound_Ausg).
				G.Klangthema = 0; G.Klang3D = true;
				Assert.False(G.DSound.DS_Ausg);
				Assert.False(G.DSound.Sound_Ausg);
				G.Klangthema = 1;
				Assert.True(G.DSound.DS_Ausg);
				Assert.False(G.DSound.Sound_Ausg);
				G.Klang3D = false;
				Assert.False(G.DSound.DS_Ausg);
				Assert.True(G.DSound.Sound_Ausg);
			}
		}

		[Fact]
		public void Hoerer_Raumtiefe_entspricht_Abstandsfaktor() {
			using (var F = Testumgebung.Fenster()) {
				DIRECTSOUND DS = F.PPMGlobals.DSound;
				// The expected values match 200 input units per listener unit: 400, 300, 200 give
				// 2, 1.5, 1, and a step of 8 per call at 25 calls per second is 200 per second,
				// giving 1.
				DS.Direct3D_Listener(4, new Point(0, 800), 25, P(400, 300, 200), P(8, 0, 0), P(0, 0, 1), P(0, 1, 0));
				Assert.Equal(2f, DS.Hoerer.Position.X, 3);
				Assert.Equal(1.5f, DS.Hoerer.Position.Y, 3);
				Assert.Equal(1f, DS.Hoerer.Position.Z, 3);
				Assert.Equal(1f, DS.Hoerer.Geschwindigkeit.X, 3);		// 8 je Aufruf, 25 Aufrufe je Sekunde
				// Depth 0 to 800 has its centre at 400, which at the same 200 per unit gives Z 2.
				DS.Set3DListener(new Rectangle(0, 0, 800, 600), 2, new Point(0, 800));
				Assert.Equal(2f, DS.Hoerer.Position.Z, 3);				// Raummitte
			}
		}

		[Fact]
		public void Ball_an_der_hinteren_Wand_spielt_seinen_Klang_im_3D_Puffer() {
			using (var F = Testumgebung.Fenster()) {
				F.Show();
				PPMOBILE_GLOBALS G = F.PPMGlobals;
				G.Klang3D = true;
				Testumgebung.Laufen(300);
				F.BGlobals.BasisHauptMenue.MenuItems[0].MenuItems[0].PerformClick();		// Pause
				var Kugeln = Testumgebung.Kugeln(F);
				for (int i = 0; i < Kugeln.Count; i++) {
					Ball K = Kugeln[i];
					// Ball 0 is put 2 short of the back wall, moving towards it at speed 1; the
					// others sit still at half depth, spaced by their diameter plus 10 so no two
					// touch.
					K.Pos = P(10 + i * (K.Kugel_d_Decke + 10), 10, i == 0 ? G.Raumtiefe.Y - 2 : G.Raumtiefe.Y / 2);
					K.BallVelocity.X = K.BallVelocity.Y = 0;
					K.BallVelocity.Z = i == 0 ? 1 : 0;
					K.Bb_v_Betrag = K.BallVelocity.Z;
				}
				int Kugelklaenge = G.DSound.Sounds[1].Abgespielt;		// zufällige Stöße vor der Pause zählen nicht
				F.BGlobals.BasisHauptMenue.MenuItems[0].MenuItems[0].PerformClick();
				Testumgebung.Laufen(300);
				Assert.True(G.DSound.Sounds[6].Abgespielt > 0);
				// The back-wall sound must be placed at the ball's depth, expected as Z 4 to one
				// decimal.
				Assert.Equal(4f, G.DSound.Sounds[6].Position.Z, 1);
				// An unchanged ball-sound count shows that no two balls collided after the pause
				// ended.
				Assert.Equal(Kugelklaenge, G.DSound.Sounds[1].Abgespielt);
			}
		}
	}
}
