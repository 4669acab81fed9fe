using System;
using zenraTra;
using Point3D = zenraTra.BASIS_GLOBALS.Point3D;
using PointF3D = zenraTra.BASIS_GLOBALS.PointF3D;

namespace PPM {
	/// <summary>Beschreibung der Klasse SphereShowroom.
	/// Stoß einer Kugel mit den getroffenen Kugeln</summary>
	public class SphereShowroom {
		BASIS_GLOBALS BGlobals;
		PPMOBILE_GLOBALS PPMGlobals;
		PPMOBILE PPMobile;
		// Konstruktor der Klasse SphereShowroom
		public SphereShowroom(BASIS_GLOBALS BGlobals, PPMOBILE_GLOBALS PPMGlobals, PPMOBILE PPMobile) {
			this.BGlobals = BGlobals;
			this.PPMGlobals = PPMGlobals;
			this.PPMobile = PPMobile;
		}
		/// <summary>Die Kugel (Pos, Movement, BallVelocity ...) trifft die Kugeln der nullterminierten Liste KgGetroffen.
		/// Richtungen werden an der Verbindung der Würfelmitten gespiegelt, wenn sie auf die andere Kugel zeigen.</summary>
		public void Getroffen(Ball[] KgGetroffen, int Kugel_d_Decke, ref Point3D Pos, ref Point3D Movement, ref PointF3D BallVelocity, ref float Bb_v_Betrag, ref float KgZsImpulsiv, int Max_Treffer, ref Ball KgZsst_vorher) {
			int i, j = 0;
			float nX, nY, nZ, Betrag, Skalar, Hz;
			Ball Kg;
			// Der Partner des letzten Stoßes berührt noch und ist schon behandelt: aus der Liste nehmen
			for (i = 0; KgGetroffen[i] != null; i++) {
				if (KgGetroffen[i] != KgZsst_vorher && j < Max_Treffer) {
					KgGetroffen[j++] = KgGetroffen[i];
				}
			}
			KgGetroffen[j] = null;
			for (i = 0; KgGetroffen[i] != null; i++) {
				Kg = KgGetroffen[i];
				// Einheitsvektor von dieser Würfelmitte zur Würfelmitte der getroffenen Kugel
				nX = Kg.Pos.X + Kg.Kugel_d_Decke / 2f - (Pos.X + Kugel_d_Decke / 2f);
				nY = Kg.Pos.Y + Kg.Kugel_d_Decke / 2f - (Pos.Y + Kugel_d_Decke / 2f);
				nZ = Kg.Pos.Z - Kg.Kugel_d_Decke / 2f - (Pos.Z - Kugel_d_Decke / 2f);
				Betrag = (float)Math.Sqrt(nX * nX + nY * nY + nZ * nZ);
				if (Betrag == 0) continue;		// gleiche Mitte: keine Richtung
				nX /= Betrag; nY /= Betrag; nZ /= Betrag;
				// eigene Richtung und Bewegung
				Skalar = BallVelocity.X * nX + BallVelocity.Y * nY + BallVelocity.Z * nZ;
				if (Skalar > 0) {
					BallVelocity.X -= 2 * Skalar * nX;
					BallVelocity.Y -= 2 * Skalar * nY;
					BallVelocity.Z -= 2 * Skalar * nZ;
				}
				Skalar = Movement.X * nX + Movement.Y * nY + Movement.Z * nZ;
				if (Skalar > 0) {
					Movement.X -= (int)Math.Round(2 * Skalar * nX);
					Movement.Y -= (int)Math.Round(2 * Skalar * nY);
					Movement.Z -= (int)Math.Round(2 * Skalar * nZ);
				}
				// Richtung der getroffenen Kugel an -n
				Skalar = Kg.BallVelocity.X * nX + Kg.BallVelocity.Y * nY + Kg.BallVelocity.Z * nZ;
				if (Skalar < 0) {
					Kg.BallVelocity.X -= 2 * Skalar * nX;
					Kg.BallVelocity.Y -= 2 * Skalar * nY;
					Kg.BallVelocity.Z -= 2 * Skalar * nZ;
					Kg.Bb_v_Betrag = (float)Math.Sqrt(Kg.BallVelocity.X * Kg.BallVelocity.X + Kg.BallVelocity.Y * Kg.BallVelocity.Y + Kg.BallVelocity.Z * Kg.BallVelocity.Z);
				}
				if (PPMGlobals.Kv_impulsiv) {
					Hz = KgZsImpulsiv;
					KgZsImpulsiv = Kg.KgZsImpulsiv;
					Kg.KgZsImpulsiv = Hz;
				}
			}
			Bb_v_Betrag = (float)Math.Sqrt(BallVelocity.X * BallVelocity.X + BallVelocity.Y * BallVelocity.Y + BallVelocity.Z * BallVelocity.Z);
		}
	}
}
