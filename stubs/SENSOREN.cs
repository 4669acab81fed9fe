// Stand-in für den Beschleunigungs- und den Umgebungslichtsensor des Geräts: die Messwerte kommen
// zeilenweise über die Standardeingabe, "B x y z" (Beschleunigung in g) oder "L lux".
using System;
using System.Globalization;
using System.Threading;

namespace zenraTra {
	public class Beschleunigungssensor {
		public float X, Y, Z;
		public event EventHandler DatenGeaendert;
		internal void Melden() {
			if (DatenGeaendert != null) {DatenGeaendert(this, EventArgs.Empty);}
		}
	}
	public class Lichtsensor {
		public float Lux;
		public event EventHandler DatenGeaendert;
		internal void Melden() {
			if (DatenGeaendert != null) {DatenGeaendert(this, EventArgs.Empty);}
		}
	}
	public static class SENSOREN {
		public static Beschleunigungssensor BSensor;
		public static Lichtsensor LSensor;
		static Thread Leser;
		static volatile bool Lauschen;
		/// <summary>erzeugt die Sensoren und startet einen Lesethread auf der Standardeingabe</summary>
		public static void Starten() {
			lock (typeof(SENSOREN)) {
				if (BSensor == null) {BSensor = new Beschleunigungssensor();}
				if (LSensor == null) {LSensor = new Lichtsensor();}
				Lauschen = true;
				if (Leser != null) {return;}
				Leser = new Thread(Lesen);
				Leser.IsBackground = true;
				Leser.Start();
			}
		}
		public static void Beenden() {
			Lauschen = false;
		}
		static void Lesen() {
			string Zeile;
			while ((Zeile = Console.In.ReadLine()) != null) {
				if (Lauschen) {SENSOREN.Zeile(Zeile);}
			}
		}
		/// <summary>verarbeitet eine Messwertzeile; unlesbare Zeilen werden übergangen</summary>
		public static void Zeile(string Zeile) {
			string[] Teile = Zeile.Split(new char[] {' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
			float[] Werte = new float[Teile.Length];
			for (int i = 1; i < Teile.Length; i++) {
				if (!float.TryParse(Teile[i], NumberStyles.Float, CultureInfo.InvariantCulture, out Werte[i])) {return;}
			}
			if (Teile.Length == 4 && Teile[0] == "B" && BSensor != null) {
				BSensor.X = Werte[1];
				BSensor.Y = Werte[2];
				BSensor.Z = Werte[3];
				BSensor.Melden();
			} else if (Teile.Length == 2 && Teile[0] == "L" && LSensor != null) {
				LSensor.Lux = Werte[1];
				LSensor.Melden();
			}
		}
	}
}
