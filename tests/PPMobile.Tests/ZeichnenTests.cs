/*
 * Tests collisions in Getroffen and drawing in Draw_Objekt on balls built by hand. The constructor
 * fixes a 400 by 400 room with depth 0 to 1000 in both PPMGlobals and SrD, so the positions used
 * in the tests are absolute. xUnit builds a new instance for every test, and Dispose releases that
 * test's window.
 */
using System;
using System.Drawing;
using PPM;
using zenraTra;
using Xunit;

namespace PPMobile.Tests {
	// Kugelstoß (SphereShowroom) und Kugelzeichnung (PPMDRAWOBJECT_MT); braucht eine Anzeige (xvfb-run)
	public class ZeichnenTests : IDisposable {
		readonly PERPETUUM_MOBILE Form = Testumgebung.Fenster();
		readonly PPMOBILE_GLOBALS PG;
		public ZeichnenTests() {
			PG = Form.PPMGlobals;
			PG.KugelRect = PG.SrD.ShowraumRect = PG.SrD.ShowraumBodenRect = new Rectangle(0, 0, 400, 400);
			PG.Raumtiefe = PG.SrD.ShowraumTiefe = new Point(0, 1000);
		}
		public void Dispose() { Form.Dispose(); }
		/// <summary>
		/// Sets X and Y both to x, so two balls built with different x are offset diagonally in X
		/// and Y.
		/// </summary>
		Ball Kugel(int x, int z, int d, float vx, float vz) {
			Ball K = new Ball(Form.BGlobals, PG, null, null, true, 0, d, d);
			K.Pos.X = K.Pos.Y = x; K.Pos.Z = z;
			K.BallVelocity.X = vx; K.BallVelocity.Y = 0; K.BallVelocity.Z = vz;
			return K;
		}
		/// <summary>
		/// Getroffen receives the ball's fields by reference and changes them in place. Liste is a
		/// null-terminated list of candidates that it rewrites, and vorher carries the previous
		/// partner between calls.
		/// </summary>
		void Stoss(Ball A, Ball[] Liste, ref Ball vorher, int Max = 10) {
			new SphereShowroom(Form.BGlobals, PG, null).Getroffen(Liste, A.Kugel_d_Decke, ref A.Pos, ref A.Movement, ref A.BallVelocity, ref A.Bb_v_Betrag, ref A.KgZsImpulsiv, Max, ref vorher);
		}
		[Fact]
		public void Getroffen_spiegelt_nur_Richtungen_zur_anderen_Kugel() {
			// Würfelmitten (110,110,490) und (110,110,485): n = (0,0,-1)
			Ball A = Kugel(100, 500, 20, 0.3f, -1), B = Kugel(90, 505, 40, 0, 2);
			A.Movement.X = 1; A.Movement.Z = -3;
			Ball vorher = null;
			// A moves towards B along -Z and B towards A along +Z, so both Z parts flip: A goes
			// from -1 to 1 and B from 2 to -2. A's X of 0.3 is kept, and its speed becomes the
			// square root of 0.3² + 1², which is 1.09 under the root.
			Stoss(A, new Ball[] { B, null }, ref vorher);
			Assert.Equal(0.3f, A.BallVelocity.X, 3);
			Assert.Equal(1f, A.BallVelocity.Z, 3);
			Assert.Equal(1, A.Movement.X);
			Assert.Equal(3, A.Movement.Z);
			Assert.Equal(-2f, B.BallVelocity.Z, 3);
			Assert.Equal(2f, B.Bb_v_Betrag, 3);
			Assert.Equal(Math.Sqrt(1.09), A.Bb_v_Betrag, 3);
			// jetzt entfernen sich beide: nichts wird gespiegelt
			Stoss(A, new Ball[] { B, null }, ref vorher);
			Assert.Equal(1f, A.BallVelocity.Z, 3);
			Assert.Equal(-2f, B.BallVelocity.Z, 3);
		}
		[Fact]
		public void Getroffen_ohne_vorherigen_Partner_hoechstens_Max_Treffer_Impulsiv_getauscht() {
			Ball A = Kugel(100, 500, 20, 1, 0), B = Kugel(115, 500, 20, -1, 0), C = Kugel(85, 500, 20, 0, 0);
			A.KgZsImpulsiv = 0.2f; B.KgZsImpulsiv = 0.5f; C.KgZsImpulsiv = 0.9f;
			PG.Kv_impulsiv = true;
			Ball[] Liste = { B, C, null };
			// B is skipped as the previous partner. C lies on the -X side while A moves in +X, so
			// A keeps its velocity. With Kv_impulsiv, A and C swap their KgZsImpulsiv values of
			// 0.2 and 0.9, and the list keeps only C.
			Ball vorher = B;
			Stoss(A, Liste, ref vorher);
			Assert.Same(C, Liste[0]);
			Assert.Null(Liste[1]);
			Assert.Equal(-1f, B.BallVelocity.X);		// B war schon behandelt
			Assert.Equal(1f, A.BallVelocity.X);		// zeigt von C weg
			Assert.Equal(0.9f, A.KgZsImpulsiv);
			Assert.Equal(0.2f, C.KgZsImpulsiv);
			PG.Kv_impulsiv = false;
			Liste = new Ball[] { B, C, null };
			vorher = null;
			// With Max 1 only B is handled. The centres differ by (15,15,0), so n is (1,1,0)/√2,
			// and v = (1,0,0) becomes v − 2(v·n)n = (1,0,0) − (1,1,0) = (0,−1,0). Without
			// impulsive mode, B keeps 0.5.
			Stoss(A, Liste, ref vorher, 1);
			Assert.Same(B, Liste[0]);
			Assert.Null(Liste[1]);
			Assert.Equal(0f, A.BallVelocity.X, 3);		// an n = (1,1,0)/Wurzel 2 gespiegelt
			Assert.Equal(-1f, A.BallVelocity.Y, 3);
			Assert.Equal(0.5f, B.KgZsImpulsiv);
		}
		/// <summary>
		/// Draws K into Bm with the rotation angles wx, wy and wz. Drehrichtung is passed by
		/// reference so the chosen axis is written back to the ball, and the point returned is the
		/// one handed out as FWV.
		/// </summary>
		BASIS_GLOBALS.Point3D Zeichne(Ball K, bool Ganzzahlig, Bitmap Bm, float wx, float wy, float wz) {
			BASIS_GLOBALS.PointF3D W = new BASIS_GLOBALS.PointF3D { X = wx, Y = wy, Z = wz };
			BASIS_GLOBALS.Point3D FWV;
			Form.PPMDrawObj_MT.Draw_Objekt(false, K, Ganzzahlig, null, Bm, 3, new Point(Bm.Width, Bm.Height), true, W, 1000, PG.KugelRect, ref K.Drehrichtung, new BASIS_GLOBALS.Point3D(), out FWV);
			return FWV;
		}
		[Fact]
		public void Draw_Objekt_zeichnet_nur_die_zugewandte_Haelfte_farbig() {
			Ball K = Kugel(100, 500, 20, 1, 0);
			Bitmap Bm = new Bitmap(60, 60);
			using (Graphics G = Graphics.FromImage(Bm)) G.Clear(Color.White);
			Zeichne(K, false, Bm, 0.4f, 0.7f, 0.2f);
			BASIS_GLOBALS.Point3D D = K.Drehrichtung;		// Drehachse (0,0,0): Zufallsachse
			Assert.True(D.X != 0 || D.Y != 0 || D.Z != 0);
			Assert.InRange(D.X, -1, 1); Assert.InRange(D.Y, -1, 1); Assert.InRange(D.Z, -1, 1);
			sbobject O = K.Objektdaten;
			int vorne = 0;
			foreach (sbpolygon P in O.polygon) {
				float z = 0;
				foreach (int e in P.vertex) z += O.vertex[e].WorldZ;
				z /= P.number_of_vertices;
				// Polygons are judged by the average world Z of their corners: clearly in front
				// (below -200) must be visible and drawn, clearly behind (above 200) neither; the
				// band near the outline is not checked.
				if (z < -200) { Assert.Equal(1, P.sichtbar); Assert.Equal(1, P.gezeichnet); vorne++; }
				if (z > 200) { Assert.Equal(0, P.sichtbar); Assert.Equal(0, P.gezeichnet); }
			}
			// More than 20 front polygons shows that the front half was really examined and the
			// loop did not pass over an empty set.
			Assert.True(vorne > 20);
			Assert.Equal(Color.White.ToArgb(), Bm.GetPixel(0, 0).ToArgb());
			bool farbig = false;
			for (int x = 6; x < 54; x++) {
				for (int y = 6; y < 54; y++) {
					// Every pixel within radius 24 of the centre (30,30) must be painted, and at
					// least one of them must be in colour rather than grey.
					if ((x - 30) * (x - 30) + (y - 30) * (y - 30) > 24 * 24) continue;
					Color c = Bm.GetPixel(x, y);
					Assert.NotEqual(Color.White.ToArgb(), c.ToArgb());
					farbig |= c.R != c.G || c.G != c.B;
				}
			}
			Assert.True(farbig);
		}
		[Fact]
		public void Draw_Objekt_ganzzahlig_wie_Gleitkomma() {
			Ball K = Kugel(100, 500, 20, 1, 0);
			Bitmap Bm = new Bitmap(40, 40);
			BASIS_GLOBALS.Point3D Ff = Zeichne(K, false, Bm, 1.5708f, 0.5f, 0);
			// The float result is cloned because the integer run writes into the same vertex
			// array.
			sbvertex[] F = (sbvertex[])K.Objektdaten.vertex.Clone();
			BASIS_GLOBALS.Point3D Fi = Zeichne(K, true, Bm, 1.5708f, 0.5f, 0);
			sbvertex[] I = K.Objektdaten.vertex;
			for (int i = 0; i < I.Length; i++) {
				// Integer and float rotation may differ by at most 4 world units in each
				// coordinate of every vertex.
				Assert.InRange(I[i].WorldX - F[i].WorldX, -4, 4);
				Assert.InRange(I[i].WorldY - F[i].WorldY, -4, 4);
				Assert.InRange(I[i].WorldZ - F[i].WorldZ, -4, 4);
			}
			// (0,0,100) um 90° um X gedreht liegt auf der Y-Achse
			Assert.InRange(Ff.X, -1, 1); Assert.Equal(100, Math.Abs(Ff.Y)); Assert.InRange(Ff.Z, -1, 1);
			// The integer path may deviate from the float result by up to 2 in each coordinate.
			Assert.InRange(Fi.X, -2, 2); Assert.InRange(Fi.Y - Ff.Y, -2, 2); Assert.InRange(Fi.Z, -2, 2);
		}
	}
}
