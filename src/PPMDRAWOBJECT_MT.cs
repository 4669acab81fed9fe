/*
 * Builds a sphere mesh for each ball, rotates it with a matrix in floating-point or fixed-point
 * arithmetic and paints its visible faces into a bitmap. Draw_Objekt builds the mesh on first use
 * or on request, rotates the local vertices into world coordinates, removes back faces, sorts the
 * rest from far to near and fills them with a flat shade taken from their facing and the ball's
 * depth. The mesh lives in the ball's Objektdaten, so its vertices and polygons are reused and
 * overwritten every frame. Objekt_erzeugen, Eckindex and Normale supply the geometry.
 */
using System;
using System.Drawing;
using zenraTra;
using Point3D = zenraTra.BASIS_GLOBALS.Point3D;
using PointF3D = zenraTra.BASIS_GLOBALS.PointF3D;

namespace PPM {
	/// <summary>Beschreibung der Klasse PPMDRAWOBJECT_MT.
	/// Erzeugt das 3D-Objekt einer Kugel, dreht es und zeichnet es in das Kugelbitmap</summary>
	public class PPMDRAWOBJECT_MT {
		/// <summary>
		/// 8 rings and 12 segments give 2 + 7 * 12 = 86 vertices and 8 * 12 = 96 faces on a sphere
		/// of radius 1000 in local units.
		/// </summary>
		const int RINGE = 8, SEGMENTE = 12, RADIUS = 1000;
		// Farbpaare je Objektnummer; kein reines Weiß, Weiß ist der Transparenzschlüssel der Kugelbitmaps
		static readonly Color[,] Farbtabelle = new Color[12, 2] {
			{ Color.FromArgb(200,  30,  30), Color.FromArgb(240, 200,  40) },
			{ Color.FromArgb( 30,  60, 200), Color.FromArgb(120, 200, 240) },
			{ Color.FromArgb( 30, 150,  50), Color.FromArgb(220, 230, 120) },
			{ Color.FromArgb(230, 120,  20), Color.FromArgb( 60,  40,  30) },
			{ Color.FromArgb(150,  40, 170), Color.FromArgb(230, 170, 230) },
			{ Color.FromArgb( 20, 140, 140), Color.FromArgb(240, 120,  90) },
			{ Color.FromArgb(180, 180, 190), Color.FromArgb( 40,  40,  60) },
			{ Color.FromArgb(220,  50, 120), Color.FromArgb( 50, 170, 220) },
			{ Color.FromArgb(110,  70,  30), Color.FromArgb(210, 170, 100) },
			{ Color.FromArgb( 90, 200,  40), Color.FromArgb( 30,  80, 120) },
			{ Color.FromArgb(240, 220,  60), Color.FromArgb(200,  60,  20) },
			{ Color.FromArgb( 60,  60, 220), Color.FromArgb(230,  90,  60) }
		};
		BASIS_GLOBALS BGlobals;
		PPMOBILE_GLOBALS PPMGlobals;
		PPMOBILE_PROCS PPMProcs;
		/// <summary>
		/// One brush is reused for every face; only its colour changes.
		/// </summary>
		SolidBrush Pinsel = new SolidBrush(Color.Black);
		// Konstruktor der Klasse PPMDRAWOBJECT_MT
		public PPMDRAWOBJECT_MT(BASIS_GLOBALS BGlobals, PPMOBILE_GLOBALS PPMGlobals, PPMOBILE_PROCS PPMProcs) {
			this.BGlobals = BGlobals;
			this.PPMGlobals = PPMGlobals;
			this.PPMProcs = PPMProcs;
		}
		/// <summary>Dreht das Objekt der Kugel um WinkelVorgabe (X, dann Y, dann Z) und zeichnet die sichtbaren Polygone
		/// von hinten nach vorne in Ausg_Gr. Der Betrachter schaut in +Z-Richtung.</summary>
		public void Draw_Objekt(bool MT_Ablauf, Ball R_Kugel, bool Arithmetik, Graphics Ausgabe_GrF, Bitmap Ausgabe_Bmp, int R_Obj_Nr, Point Ausg_Gr, bool Like_init, PointF3D WinkelVorgabe, int R_DCIndex, Rectangle R_Clientrect, ref Point3D Drehr, Point3D Dr_ach, out Point3D First_World_Vektor) {
			int i, j, Anz;
			// The mesh is built when re-initialisation is requested or the ball has none yet, and
			// the rotation axis is chosen at the same moment.
			if (Like_init || R_Kugel.Objektdaten.polygon == null) {
				Objekt_erzeugen(ref R_Kugel.Objektdaten, R_Obj_Nr);
				// A zero Dr_ach means no fixed axis: each component of Drehr is drawn from -1, 0
				// and 1 until at least one is non-zero, for example (1, 0, -1).
				if (Dr_ach.X == 0 && Dr_ach.Y == 0 && Dr_ach.Z == 0) {
					do {
						Drehr.X = BGlobals.rand.Next(3) - 1;
						Drehr.Y = BGlobals.rand.Next(3) - 1;
						Drehr.Z = BGlobals.rand.Next(3) - 1;
					} while (Drehr.X == 0 && Drehr.Y == 0 && Drehr.Z == 0);
				} else {
					// Otherwise the given axis is copied into the caller's Drehr.
					Drehr = Dr_ach;
				}
			}
			// Obj shares the vertex and polygon arrays with R_Kugel.Objektdaten, so the writes
			// below land in the ball's mesh.
			sbobject Obj = R_Kugel.Objektdaten;
			// Drehmatrix M = Rz * Ry * Rx
			double sa = Math.Sin(WinkelVorgabe.X), ca = Math.Cos(WinkelVorgabe.X);
			double sb = Math.Sin(WinkelVorgabe.Y), cb = Math.Cos(WinkelVorgabe.Y);
			double sg = Math.Sin(WinkelVorgabe.Z), cg = Math.Cos(WinkelVorgabe.Z);
			// M is applied to column vectors, so a vertex is rotated about X first, then Y, then
			// Z; with all angles 0, M is the identity.
			double[,] M = new double[3, 3] {
				{ cg * cb, cg * sb * sa - sg * ca, cg * sb * ca + sg * sa },
				{ sg * cb, sg * sb * sa + cg * ca, sg * sb * ca - cg * sa },
				{ -sb, cb * sa, cb * ca }
			};
			if (Arithmetik) {
				// Ganzzahlig: Matrix mal 1024, Ergebnis um 10 Bit zurückschieben
				int[,] Mi = new int[3, 3];
				for (i = 0; i < 3; i++) {
					for (j = 0; j < 3; j++) {
						// Scaling by 1024 keeps about three decimal digits: cos 0 gives 1024, and
						// sin 0.5 ≈ 0.479 gives 491.
						Mi[i, j] = (int)Math.Round(M[i, j] * 1024);
					}
				}
				for (i = 0; i < Obj.number_of_vertices; i++) {
					int x = Obj.vertex[i].LocalX, y = Obj.vertex[i].LocalY, z = Obj.vertex[i].LocalZ;
					// The products stay small, since 3 * 1024 * 1000 is about 3.1 million, well
					// inside int range. The shift divides by 1024 and rounds down, so 1024 * 1000
					// >> 10 = 1000 but -1 >> 10 = -1.
					Obj.vertex[i].WorldX = (Mi[0, 0] * x + Mi[0, 1] * y + Mi[0, 2] * z) >> 10;
					Obj.vertex[i].WorldY = (Mi[1, 0] * x + Mi[1, 1] * y + Mi[1, 2] * z) >> 10;
					Obj.vertex[i].WorldZ = (Mi[2, 0] * x + Mi[2, 1] * y + Mi[2, 2] * z) >> 10;
					Obj.vertex[i].WorldT = 1;
				}
				// The third column of M times 100 is the direction of local +Z after rotation,
				// scaled to length 100; with no rotation it is (0, 0, 100).
				First_World_Vektor.X = (Mi[0, 2] * 100) >> 10;
				First_World_Vektor.Y = (Mi[1, 2] * 100) >> 10;
				First_World_Vektor.Z = (Mi[2, 2] * 100) >> 10;
			} else {
				for (i = 0; i < Obj.number_of_vertices; i++) {
					double x = Obj.vertex[i].LocalX, y = Obj.vertex[i].LocalY, z = Obj.vertex[i].LocalZ;
					Obj.vertex[i].WorldX = (int)Math.Round(M[0, 0] * x + M[0, 1] * y + M[0, 2] * z);
					Obj.vertex[i].WorldY = (int)Math.Round(M[1, 0] * x + M[1, 1] * y + M[1, 2] * z);
					Obj.vertex[i].WorldZ = (int)Math.Round(M[2, 0] * x + M[2, 1] * y + M[2, 2] * z);
					Obj.vertex[i].WorldT = 1;
				}
				First_World_Vektor.X = (int)Math.Round(M[0, 2] * 100);
				First_World_Vektor.Y = (int)Math.Round(M[1, 2] * 100);
				First_World_Vektor.Z = (int)Math.Round(M[2, 2] * 100);
			}
			// Rückseiten entfernen: sichtbar ist, wessen Normale zum Betrachter (-Z) zeigt
			int[] Reihenfolge = new int[Obj.number_of_polygons];
			// Reihenfolge and Tiefe are filled only up to Anz, the number of visible faces, while
			// Zuwendung stays indexed by face number.
			float[] Tiefe = new float[Obj.number_of_polygons];
			float[] Zuwendung = new float[Obj.number_of_polygons];
			Anz = 0;
			for (i = 0; i < Obj.number_of_polygons; i++) {
				int[] Ecke = Obj.polygon[i].vertex;
				float nX, nY, nZ;
				Normale(Obj.vertex, Ecke, out nX, out nY, out nZ);
				// Every face starts as not drawn; gezeichnet becomes 1 only for the faces filled
				// below.
				Obj.polygon[i].gezeichnet = 0;
				Obj.polygon[i].sichtbar = nZ < 0 ? 1 : 0;
				if (nZ < 0) {
					float z = 0;
					for (j = 0; j < Obj.polygon[i].number_of_vertices; j++) {
						z += Obj.vertex[Ecke[j]].WorldZ;
					}
					// This is the cosine between the face normal and the view direction, in (0,
					// 1]; 1 means the face looks straight at the viewer.
					Zuwendung[i] = -nZ / (float)Math.Sqrt(nX * nX + nY * nY + nZ * nZ);
					Tiefe[Anz] = -z / Obj.polygon[i].number_of_vertices;		// fernste zuerst
					Reihenfolge[Anz++] = i;
				}
			}
			// Sorting ascending by minus the mean Z puts the largest Z, the farthest face, first;
			// keys -800 and -200 draw the face at Z 800 before the one at Z 200. Only the first
			// Anz entries are sorted.
			Array.Sort(Tiefe, Reihenfolge, 0, Anz);
			// Zeichnen, orthogonal in Ausg_Gr projiziert, dunkler nach Zuwendung und Raumtiefe
			Graphics Gr = Ausgabe_GrF != null ? Ausgabe_GrF : Graphics.FromImage(Ausgabe_Bmp);
			// The depth share is clamped to 0..1: an R_DCIndex at or above Raumtiefe.Y gives 1,
			// and 0 or below gives 0.
			float Tiefenanteil = Math.Max(0f, Math.Min(1f, (float)R_DCIndex / PPMGlobals.Raumtiefe.Y));
			// Orthographic mapping of -1000..1000 onto 0..Ausg_Gr with Z dropped; with Ausg_Gr.X
			// 100, world X -1000 maps to 0, 0 maps to 50 and 1000 maps to 100.
			float SkalaX = Ausg_Gr.X / (2f * RADIUS), SkalaY = Ausg_Gr.Y / (2f * RADIUS);
			for (j = 0; j < Anz; j++) {
				i = Reihenfolge[j];
				PointF[] Punkte = new PointF[Obj.polygon[i].number_of_vertices];
				for (int k = 0; k < Punkte.Length; k++) {
					sbvertex V = Obj.vertex[Obj.polygon[i].vertex[k]];
					Punkte[k] = new PointF((V.WorldX + RADIUS) * SkalaX, (V.WorldY + RADIUS) * SkalaY);
				}
				// Brightness ranges from 0.35 * 0.4 = 0.14 up to 1, so no channel exceeds the base
				// colour; Zuwendung 1 with Tiefenanteil 0.5 gives 0.7 and turns red 200 into 140.
				float Helligkeit = (0.35f + 0.65f * Zuwendung[i]) * (0.4f + 0.6f * Tiefenanteil);
				Color F = Obj.polygon[i].color;
				Pinsel.Color = Color.FromArgb((int)(F.R * Helligkeit), (int)(F.G * Helligkeit), (int)(F.B * Helligkeit));
				Gr.FillPolygon(Pinsel, Punkte);
				Obj.polygon[i].gezeichnet = 1;
			}
			if (Ausgabe_GrF == null) Gr.Dispose();
		}
		/// <summary>Kugel aus RINGE Breitenringen und SEGMENTE Segmenten, lokal auf ±RADIUS, Farben im Wechsel</summary>
		void Objekt_erzeugen(ref sbobject Obj, int R_Obj_Nr) {
			int r, s, i, p = 0;
			// Two poles plus RINGE - 1 inner rings of SEGMENTE points each.
			Obj.number_of_vertices = 2 + (RINGE - 1) * SEGMENTE;
			Obj.number_of_polygons = RINGE * SEGMENTE;
			Obj.vertex = new sbvertex[Obj.number_of_vertices];
			Obj.polygon = new sbpolygon[Obj.number_of_polygons];
			// Vertex 0 is the pole at Y -1000 and the last vertex the pole at Y +1000; their X and
			// Z stay 0.
			Obj.vertex[0].LocalY = -RADIUS;
			Obj.vertex[Obj.number_of_vertices - 1].LocalY = RADIUS;
			for (r = 1; r < RINGE; r++) {
				// Theta runs from π/8 to 7π/8 across the inner rings, so ring 1 sits next to the
				// pole at -1000, with Y = -1000 * cos(π/8) ≈ -924.
				double Theta = Math.PI * r / RINGE;
				for (s = 0; s < SEGMENTE; s++) {
					double Phi = 2 * Math.PI * s / SEGMENTE;
					i = Eckindex(r, s);
					Obj.vertex[i].LocalX = (int)Math.Round(RADIUS * Math.Sin(Theta) * Math.Cos(Phi));
					Obj.vertex[i].LocalY = (int)Math.Round(-RADIUS * Math.Cos(Theta));
					Obj.vertex[i].LocalZ = (int)Math.Round(RADIUS * Math.Sin(Theta) * Math.Sin(Phi));
				}
			}
			for (i = 0; i < Obj.number_of_vertices; i++) {
				Obj.vertex[i].LocalT = 1;
			}
			// Ring 0 makes triangles to the lower pole, ring RINGE - 1 makes triangles to the
			// upper pole, and every other ring makes quads between rings r and r + 1; s1 wraps
			// segment 11 back to 0.
			for (r = 0; r < RINGE; r++) {
				for (s = 0; s < SEGMENTE; s++) {
					int s1 = (s + 1) % SEGMENTE;
					int[] Ecke;
					if (r == 0) {
						Ecke = new int[] { 0, Eckindex(1, s), Eckindex(1, s1) };
					} else if (r == RINGE - 1) {
						Ecke = new int[] { Eckindex(r, s), Obj.number_of_vertices - 1, Eckindex(r, s1) };
					} else {
						Ecke = new int[] { Eckindex(r, s), Eckindex(r, s1), Eckindex(r + 1, s1), Eckindex(r + 1, s) };
					}
					// Umlaufsinn so, dass die Normale nach außen zeigt
					float nX, nY, nZ;
					Normale(Obj.vertex, Ecke, out nX, out nY, out nZ, true);
					float mX = 0, mY = 0, mZ = 0;
					foreach (int e in Ecke) {
						mX += Obj.vertex[e].LocalX; mY += Obj.vertex[e].LocalY; mZ += Obj.vertex[e].LocalZ;
					}
					// The sphere is centred on the origin, so the sum of the corners points
					// outward; a negative dot product with the normal means the corners wind
					// inward, and their order is reversed.
					if (nX * mX + nY * mY + nZ * mZ < 0) Array.Reverse(Ecke);
					Obj.polygon[p].number_of_vertices = Ecke.Length;
					Obj.polygon[p].vertex = Ecke;
					// The colour alternates between the two entries of the row by (r + s) % 2,
					// giving a checker pattern; R_Obj_Nr must lie in 0..11, the rows of
					// Farbtabelle.
					Obj.polygon[p].color = Farbtabelle[R_Obj_Nr, (r + s) % 2];
					p++;
				}
			}
		}
		int Eckindex(int Ring, int Segment) {
			// The inner rings start at 1, right after the lower pole: ring 1 segment 0 is 1 and
			// ring 7 segment 11 is 1 + 6 * 12 + 11 = 84, leaving 85 for the upper pole.
			return 1 + (Ring - 1) * SEGMENTE + Segment;
		}
		/// <summary>Normale aus den ersten drei Ecken (Welt- oder lokale Koordinaten)</summary>
		static void Normale(sbvertex[] V, int[] Ecke, out float nX, out float nY, out float nZ, bool Lokal = false) {
			sbvertex A = V[Ecke[0]], B = V[Ecke[1]], C = V[Ecke[2]];
			float aX, aY, aZ, bX, bY, bZ;
			if (Lokal) {
				aX = B.LocalX - A.LocalX; aY = B.LocalY - A.LocalY; aZ = B.LocalZ - A.LocalZ;
				bX = C.LocalX - A.LocalX; bY = C.LocalY - A.LocalY; bZ = C.LocalZ - A.LocalZ;
			} else {
				aX = B.WorldX - A.WorldX; aY = B.WorldY - A.WorldY; aZ = B.WorldZ - A.WorldZ;
				bX = C.WorldX - A.WorldX; bY = C.WorldY - A.WorldY; bZ = C.WorldZ - A.WorldZ;
			}
			// Cross product (B - A) × (C - A), not normalised; only the first three corners count,
			// so a quad is treated as planar.
			nX = aY * bZ - aZ * bY;
			nY = aZ * bX - aX * bZ;
			nZ = aX * bY - aY * bX;
		}
	}
}
