/*
 * Derives the room geometry from the size of the drawing area, paints the room walls into the
 * basis bitmap, and turns mouse and key input into blocker position, cursor trap and ball
 * movement. Aufbauen calls Groessen, which sizes balls, blocker and room, then calls Showraum for
 * the viewer data and Verschieben for the screen rectangles. DSound must be assigned before
 * Aufbauen runs. All results go into the shared PPMOBILE_GLOBALS.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using zenraTra;

namespace PPM {
	/// <summary>Prozeduren des Perpetuum mobile: Größen, Showraum, Maus und Tastatur</summary>
	public class PPMOBILE_PROCS {
		BASIS_GLOBALS BGlobals;
		PPMOBILE_GLOBALS PPMGlobals;
		/// <summary>
		/// True while the cursor is clipped and hidden, so Hide and Show stay paired.
		/// </summary>
		bool Cursor_gefangen;
		/// <summary>
		/// Latches to true once any light value has arrived and is never reset.
		/// </summary>
		bool Lichtwert_erhalten;
		// Konstruktor der Klasse PPMOBILE_PROCS
		public PPMOBILE_PROCS(BASIS_GLOBALS BGlobals, PPMOBILE_GLOBALS PPMGlobals) {
			this.BGlobals = BGlobals;
			this.PPMGlobals = PPMGlobals;
		}
		/// <summary>Erzeugt Stifte und Pinsel, die Größen und den 3D-Hörer</summary>
		public void Aufbauen() {
			PPMGlobals.BlackPen = new Pen(Color.Black);
			PPMGlobals.WhitePen = new Pen(Color.White);
			PPMGlobals.SolidBrush = new SolidBrush(Color.Tan);
			PPMGlobals.SolidWhiteBrush = new SolidBrush(Color.White);
			PPMGlobals.SolidBlackBrush = new SolidBrush(Color.Black);
			Neue_Schraffur();
			Groessen();											// setzt auch PPM_Init und Showraum_zeichnen
			// Runs after Groessen because the listener is placed from KugelRect and Raumtiefe.
			if (PPMGlobals.DSound.DirectSoundOK) {PPMGlobals.DSound.Set3DListener(PPMGlobals.KugelRect, PPMGlobals.Positionsmodus, PPMGlobals.Raumtiefe);}
		}
		/// <summary>Schraffurpinsel aus HatchStyle, dunkel auf hell</summary>
		void Neue_Schraffur() {
			// Showraum calls this again on every graphics change, so the previous brush is
			// disposed first.
			if (PPMGlobals.HatchBrush != null) {PPMGlobals.HatchBrush.Dispose();}
			PPMGlobals.HatchBrush = new HatchBrush((HatchStyle)PPMGlobals.HatchStyle, Color.SaddleBrown, Color.Wheat);
		}
		/// <summary>Berechnet Raum, Kugelgröße und Blocker aus der Größe der Zeichenfläche</summary>
		public void Groessen() {
			// Example: an 800 x 600 area with KgGrFaktor 10 and Raumfaktor 1 gives Raumtiefe (0,
			// 800), Kugel_d_min 600 * 10 / 160 = 37, BlGr (160, 120) and Blocker_Pos (320, 240).
			Size Gr = BGlobals.GDIPlusClientSize;
			PPMGlobals.KugelRect = new Rectangle(0, 0, Gr.Width, Gr.Height);
			PPMGlobals.Raumtiefe = new Point(0, Math.Max(Gr.Width, Gr.Height));
			PPMGlobals.Kugel_d_min = (int)(Math.Min(Gr.Width, Gr.Height) * PPMGlobals.KgGrFaktor / (100 * (1 + 0.6 * PPMGlobals.Raumfaktor)));
			PPMGlobals.BlGr = new Point(Gr.Width / 5, Gr.Height / 5);
			PPMGlobals.Blocker_Pos = new Point((Gr.Width - PPMGlobals.BlGr.X) / 2, (Gr.Height - PPMGlobals.BlGr.Y) / 2);
			Showraum(false, false);
			Verschieben(PPMGlobals.BlGr, PPMGlobals.KugelRect, ref PPMGlobals.WindowRect, ref PPMGlobals.CursorRect, ref PPMGlobals.ScrClRect);
			PPMGlobals.PPM_Init = 1;
			PPMGlobals.Showraum_zeichnen = 2;
		}
		/// <summary>Fenster-, Bildschirm- und Cursorrechteck nach dem Verschieben des Fensters</summary>
		public void Verschieben(Point BlGr, Rectangle KugelRect, ref Rectangle WindowRect, ref Rectangle CursorRect, ref Rectangle ScrClRect) {
			WindowRect = BGlobals.BPrj.Bounds;
			ScrClRect = BGlobals.FormPanel.RectangleToScreen(KugelRect);
			// Shrinks the screen area by half a blocker on each side, so a cursor clipped to it
			// keeps the centred blocker inside the room.
			CursorRect = new Rectangle(ScrClRect.X + BlGr.X / 2, ScrClRect.Y + BlGr.Y / 2, ScrClRect.Width - BlGr.X, ScrClRect.Height - BlGr.Y);
		}
		/// <summary>Rechteck der hinteren Ebene: um die Mitte mit 1/f verkleinert</summary>
		Rectangle Fernrechteck(Rectangle R, double f) {
			// Example: (0, 0, 800, 600) with f 1.6 gives width 500 and height 375 at (150, 112).
			int B = (int)(R.Width / f), H = (int)(R.Height / f);
			return new Rectangle(R.X + (R.Width - B) / 2, R.Y + (R.Height - H) / 2, B, H);
		}
		/// <summary>Berechnet die Showraumdaten SrD und zeichnet bei neuer_Showraum den Raum ins BasisBitmap</summary>
		public void Showraum(bool neuer_Showraum, bool neue_Grafik) {
			Rectangle K = PPMGlobals.KugelRect;
			Point T = PPMGlobals.Raumtiefe;
			double f = 1 + 0.6 * PPMGlobals.Raumfaktor;
			PPMGlobals.SrD.ShowraumRect = K;
			// Outside the show run, or in mode 1, the viewer stands at the centre of the front
			// plane looking along +Z, and the rear face shrinks by the full factor.
			if (!PPMGlobals.Showablauf || PPMGlobals.Positionsmodus == 1) {
				PPMGlobals.SrD.ShowraumBodenRect = Fernrechteck(K, f);
				PPMGlobals.SrD.ShowraumTiefe = new Point(T.X, T.Y - T.X);
				PPMGlobals.SrD.ZuschauerPos.X = K.Width / 2;
				PPMGlobals.SrD.ZuschauerPos.Y = K.Height / 2;
				PPMGlobals.SrD.ZuschauerPos.Z = T.X;
				PPMGlobals.SrD.ZuschauerB_v.X = PPMGlobals.SrD.ZuschauerB_v.Y = 0;
				PPMGlobals.SrD.ZuschauerB_v.Z = 1;
			} else {
				// Mode 2 moves the viewer to mid depth; other modes keep the ZuschauerPos already
				// stored in SrD.
				if (PPMGlobals.Positionsmodus == 2) {
					PPMGlobals.SrD.ZuschauerPos.X = K.Width / 2;
					PPMGlobals.SrD.ZuschauerPos.Y = K.Height / 2;
					PPMGlobals.SrD.ZuschauerPos.Z = (T.X + T.Y) / 2;
				}
				// Visible depth starts at the viewer once it is past the front plane, and the
				// shrink scales with the share of depth still ahead. With Raumtiefe (0, 800),
				// Raumfaktor 1 and the viewer at 400, f = 1 + 0.6 * 400 / 800 = 1.3.
				PPMGlobals.SrD.ShowraumTiefe.X = Math.Max(T.X, PPMGlobals.SrD.ZuschauerPos.Z);
				PPMGlobals.SrD.ShowraumTiefe.Y = Math.Max(1, T.Y - PPMGlobals.SrD.ShowraumTiefe.X);
				PPMGlobals.SrD.ShowraumBodenRect = Fernrechteck(K, 1 + 0.6 * PPMGlobals.Raumfaktor * PPMGlobals.SrD.ShowraumTiefe.Y / Math.Max(1, T.Y - T.X));
			}
			if (!neuer_Showraum) {
				return;
			}
			if (neue_Grafik) {
				Neue_Schraffur();
			}
			Graphics G = BGlobals.BitmapGrafik;
			PPMGlobals.Hintergrundfarbe = Hintergrund();		// damit löschen auch die Ausgaberoutinen
			G.Clear(PPMGlobals.Hintergrundfarbe);
			Rectangle V = PPMGlobals.SrD.ShowraumRect, H = PPMGlobals.SrD.ShowraumBodenRect;
			// Four trapezoids (top, bottom, left and right), each joining two front corners to the
			// matching rear corners; the rear face itself stays background.
			Point[][] Waende = new Point[][] {
				new Point[] {new Point(V.Left, V.Top), new Point(V.Right, V.Top), new Point(H.Right, H.Top), new Point(H.Left, H.Top)},
				new Point[] {new Point(V.Left, V.Bottom), new Point(V.Right, V.Bottom), new Point(H.Right, H.Bottom), new Point(H.Left, H.Bottom)},
				new Point[] {new Point(V.Left, V.Top), new Point(V.Left, V.Bottom), new Point(H.Left, H.Bottom), new Point(H.Left, H.Top)},
				new Point[] {new Point(V.Right, V.Top), new Point(V.Right, V.Bottom), new Point(H.Right, H.Bottom), new Point(H.Right, H.Top)}
			};
			switch (PPMGlobals.Raumgrafik) {
				case 0:
				case 1:
					Brush Pinsel = PPMGlobals.Raumgrafik == 0 ? (Brush)PPMGlobals.HatchBrush : PPMGlobals.SolidBrush;
					foreach (Point[] Wand in Waende) {
						G.FillPolygon(Pinsel, Wand);
						G.DrawPolygon(PPMGlobals.BlackPen, Wand);
					}
					break;
				case 2:			// Kanten und einige Tiefenrechtecke
					// Five rectangles stepped in quarters from the front face to the rear face;
					// the -1 keeps the right and bottom edges inside the area.
					for (int i = 0; i <= 4; i++) {
						G.DrawRectangle(PPMGlobals.BlackPen, V.X + (H.X - V.X) * i / 4, V.Y + (H.Y - V.Y) * i / 4, V.Width - 1 + (H.Width - V.Width) * i / 4, V.Height - 1 + (H.Height - V.Height) * i / 4);
					}
					foreach (Point[] Wand in Waende) {
						G.DrawLine(PPMGlobals.BlackPen, Wand[0], Wand[3]);
					}
					break;
				case 3:
					G.FillRectangle(PPMGlobals.HatchBrush, V);
					break;
			}
		}
		/// <summary>Hintergrundfarbe des Forms, nach einem Lichtwert heller oder dunkler</summary>
		Color Hintergrund() {
			Color C = BGlobals.BPrj.BackColor;
			Lichtwert_erhalten |= PPMGlobals.neuer_Umgebungslichtwert;
			if (!Lichtwert_erhalten) {
				return C;
			}
			// Maps lux around 300 onto t in [-0.8, 0.8]. 50 lux gives -0.83, clamped to -0.8, so
			// each channel keeps 20 percent. 800 lux clamps to 0.8 and moves each channel 80
			// percent toward white. 300 lux leaves the colour unchanged.
			float t = Math.Max(-0.8f, Math.Min(0.8f, (PPMGlobals.Umgebungslichtwert - 300) / 300f));
			if (t < 0) {
				return Color.FromArgb((int)(C.R * (1 + t)), (int)(C.G * (1 + t)), (int)(C.B * (1 + t)));
			}
			return Color.FromArgb((int)(C.R + (255 - C.R) * t), (int)(C.G + (255 - C.G) * t), (int)(C.B + (255 - C.B) * t));
		}
		/// <summary>Linke Maustaste: im Blockermodus wird der Cursor im Raum gefangen und versteckt</summary>
		public void LMausTaste(MouseEventArgs mea) {
			if (PPMGlobals.Mit_Blocker && !Cursor_gefangen) {
				Cursor.Clip = PPMGlobals.CursorRect;
				Cursor.Hide();
				Cursor_gefangen = true;
			}
		}
		/// <summary>Rechte Maustaste (auch mit null): gibt den Cursor wieder frei</summary>
		public void RMausTaste(MouseEventArgs mea) {
			// Ignores its argument, which lets Tastatur pass null for Escape.
			if (Cursor_gefangen) {
				Cursor.Clip = Rectangle.Empty;
				Cursor.Show();
				Cursor_gefangen = false;
			}
		}
		/// <summary>Im Blockermodus folgt der Blocker der Maus, zentriert und im Raum gehalten</summary>
		public void Mausbewegung(MouseEventArgs mea) {
			if (!PPMGlobals.Mit_Blocker) {
				return;
			}
			Rectangle K = PPMGlobals.KugelRect;
			// Centres the blocker on the mouse and clamps it to the room: mouse (5, 5) with BlGr
			// (160, 120) gives (0, 0).
			PPMGlobals.Blocker_Pos.X = Math.Max(K.Left, Math.Min(K.Right - PPMGlobals.BlGr.X, mea.X - PPMGlobals.BlGr.X / 2));
			PPMGlobals.Blocker_Pos.Y = Math.Max(K.Top, Math.Min(K.Bottom - PPMGlobals.BlGr.Y, mea.Y - PPMGlobals.BlGr.Y / 2));
		}
		/// <summary>Pfeiltasten und Bild auf/ab ändern die gemeinsame Ballbewegung, Escape gibt den Cursor frei</summary>
		public void Tastatur(KeyEventArgs kea) {
			// Each key steps one component by 1, clamped to [-16, 16]; Up lowers Y and Down raises
			// it. Escape and other keys return before the change flag is set.
			switch (kea.KeyCode) {
				case Keys.Left:		PPMGlobals.Ballbewegung.X = Math.Max(-16, PPMGlobals.Ballbewegung.X - 1); break;
				case Keys.Right:	PPMGlobals.Ballbewegung.X = Math.Min(16, PPMGlobals.Ballbewegung.X + 1); break;
				case Keys.Up:		PPMGlobals.Ballbewegung.Y = Math.Max(-16, PPMGlobals.Ballbewegung.Y - 1); break;
				case Keys.Down:		PPMGlobals.Ballbewegung.Y = Math.Min(16, PPMGlobals.Ballbewegung.Y + 1); break;
				case Keys.PageDown:	PPMGlobals.Ballbewegung.Z = Math.Max(-16, PPMGlobals.Ballbewegung.Z - 1); break;
				case Keys.PageUp:	PPMGlobals.Ballbewegung.Z = Math.Min(16, PPMGlobals.Ballbewegung.Z + 1); break;
				case Keys.Escape:	RMausTaste(null); return;
				default: return;
			}
			PPMGlobals.neue_Ballbewegung = true;
		}
	}
}
