// Stand-in für das 3D-Klanggerät (DirectSound 3D): der Hörer merkt sich Position, Geschwindigkeit
// und Ausrichtung, die Puffer spielen ihre Datei über System.Media.SoundPlayer ohne 3D-Wirkung.
using System;
using System.Media;
using PointF3D = zenraTra.BASIS_GLOBALS.PointF3D;

namespace zenraTra {
	/// <summary>Der 3D-Hörer des Klanggeräts mit seiner Stimmenzahl</summary>
	public class Klanghoerer3D {
		public int Stimmen;
		public PointF3D Position, Geschwindigkeit, Vorne, Oben;
		// Konstruktor der Klasse Klanghoerer3D
		public Klanghoerer3D(int Stimmen) {
			this.Stimmen = Stimmen;
		}
	}
	/// <summary>Ein 3D-Klangpuffer: eine Klangdatei mit Position und Geschwindigkeit</summary>
	public class Klangpuffer3D : IDisposable {
		public string Datei;
		public PointF3D Position, Geschwindigkeit;
		public int Abgespielt;							// Anzahl der Play-Aufrufe
		SoundPlayer Spieler;
		// Konstruktor der Klasse Klangpuffer3D
		public Klangpuffer3D(string Datei) {
			this.Datei = Datei;
			Spieler = new SoundPlayer(Datei);
		}
		public void Play(bool Schleife) {
			Abgespielt++;
			if (Schleife) {
				Spieler.PlayLooping();
			} else {
				Spieler.Play();
			}
		}
		public void Stop() {
			Spieler.Stop();
		}
		public void Dispose() {
			Spieler.Stop();
			Spieler.Dispose();
		}
	}
}
