/*
 * Holds the state shared by the perpetuum mobile: user settings, ball-count limits, run flags,
 * geometry derived from the drawing area, pens and brushes, and the sound and draw devices. The
 * procedures class writes the geometry and reads the settings. Flags such as neue_Ballbewegung are
 * set by input and reset once the run has taken them up. The constructor chooses the limits from
 * TESTVERSION.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using zenraTra;
using Point3D = zenraTra.BASIS_GLOBALS.Point3D;
using PointF3D = zenraTra.BASIS_GLOBALS.PointF3D;

namespace PPM {
	/// <summary>Daten des Showraums: Vorder- und Rückrechteck, Tiefe und Zuschauer</summary>
	public struct SHOWRAUMDATEN {
		/// <summary>
		/// Front face of the room; Showraum sets it to KugelRect.
		/// </summary>
		public Rectangle ShowraumRect;
		/// <summary>
		/// Rear face: KugelRect shrunk around its centre by the depth factor.
		/// </summary>
		public Rectangle ShowraumBodenRect;
		public Point ShowraumTiefe;					// X: Anfangstiefe, Y: Länge
		/// <summary>
		/// Viewer position; in Positionsmodus 1 its Z is the front plane.
		/// </summary>
		public Point3D ZuschauerPos;
		public Point3D ZuschauerB_v;
	}
	/// <summary>Beschreibung der Klasse PPMOBILE_GLOBALS. Globale Variable des Perpetuum mobile</summary>
	public class PPMOBILE_GLOBALS {
		BASIS_GLOBALS BGlobals;
		PERPETUUM_MOBILE Form;
		// Einstellungen (werden in PPMobile_Daten.bin gesichert)
		public int Raumgrafik = 1;
		/// <summary>
		/// Depth factor f = 1 + 0.6 * Raumfaktor, so the default 1 gives 1.6.
		/// </summary>
		public int Raumfaktor = 1;
		public int HatchStyle = (int)System.Drawing.Drawing2D.HatchStyle.DiagonalCross;
		public int Kugel_v = 3;
		public bool Kv_impulsiv;
		public bool Mit_Schwerkraft;
		public int Kv_dynamisch = 0;
		public int Positionsmodus = 1;
		public int PPMSchwerkraftfaktor = 10;
		public int Ballanordnung = 1;
		public PointF3D Ballbewegung;
		public bool Bbw_zufaellig = true;
		public int Kugelmax;
		public int KgGrFaktor = 10;
		public int Rotation = 1;
		public bool Rotat_Zufall = true;
		public Point3D Drehachse;
		public int Objekt_Art = 1;
		public int KgGrvariabel = 0;
		public bool SynchronSignal;
		public bool int_Arithmetik;
		public int Grafikausgabemodus = 0;
		public int Klangthema = 1;
		public bool Klang3D;
		// Grenzen
		public int PPMKUGELMAX_ANZ;
		public int PPMKUGELANF_ANZ;
		public int PPMKGGETROFFENMAX = 51;
		public int PPMBACKBUFFERANZ = 4;
		// Zustand
		public bool Mit_Blocker;
		public bool Bbw_BSSensor;
		public bool MT_Ablauf;
		public bool neue_Ballbewegung;
		public bool Neue_Drehachse;
		public bool Neue_Rotation;
		public int Umgebungslichtwert;
		public bool neuer_Umgebungslichtwert;
		public int Showraum_zeichnen;
		public int PPM_Init;
		public int CursorPos_Diff;
		public Color Hintergrundfarbe;
		public string PPM_Daten_FilenamePath;
		// Geometrie
		public Rectangle KugelRect;
		public Point Raumtiefe;						// X: vordere Ebene, Y: hintere Ebene
		/// <summary>
		/// Smallest ball diameter, set by Groessen from the shorter side of the drawing area.
		/// </summary>
		public int Kugel_d_min;
		public Point BlGr;
		public Point Blocker_Pos;
		public Rectangle WindowRect, CursorRect, ScrClRect;
		public Point3D BaoPos, StartBaoPos, BaoWeise;
		public int Bao_Reihe_Nr;
		public SHOWRAUMDATEN SrD;
		// Zeichenobjekte
		public Pen BlackPen, WhitePen;
		public System.Drawing.SolidBrush SolidBrush, SolidWhiteBrush, SolidBlackBrush;
		public System.Drawing.Drawing2D.HatchBrush HatchBrush;
		// Geräte
		public DIRECTSOUND DSound;
		public DIRECTDRAW DDraw;
		bool showablauf;
		// Konstruktor der Klasse PPMOBILE_GLOBALS
		public PPMOBILE_GLOBALS(PERPETUUM_MOBILE Form, BASIS_GLOBALS BGlobals) {
			this.Form = Form;
			this.BGlobals = BGlobals;
			// The test version caps both the start count and the maximum at three balls.
			if (BGlobals.TESTVERSION) {
				PPMKUGELMAX_ANZ = PPMKUGELANF_ANZ = 3;
			} else {
				PPMKUGELMAX_ANZ = 50;
				PPMKUGELANF_ANZ = 8;
			}
			Kugelmax = PPMKUGELANF_ANZ;
			Ballbewegung.X = Ballbewegung.Y = Ballbewegung.Z = 1;
			Drehachse.Y = 1;
			Hintergrundfarbe = Form.BackColor;
		}
		/// <summary>Showablauf: setzt auch den Menuecheck im Haupt- und Kontextmenue</summary>
		public bool Showablauf {
			get { return showablauf; }
			set {
				showablauf = value;
				// Checks that each menu exists and is long enough before indexing, so setting the
				// property before the menus are built does not throw.
				if (BGlobals.BasisHauptMenue != null && BGlobals.BasisHauptMenue.MenuItems[0].MenuItems.Count > 2) {
					BGlobals.BasisHauptMenue.MenuItems[0].MenuItems[2].Checked = value;
				}
				if (BGlobals.BasisKontextMenue != null && BGlobals.BasisKontextMenue.MenuItems.Count > 6) {
					BGlobals.BasisKontextMenue.MenuItems[6].Checked = value;
				}
			}
		}
	}
}
