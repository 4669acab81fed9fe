// Stand-in für das 3D-Klanggerät (DirectSound 3D): der Hörer merkt sich Position, Geschwindigkeit
// und Ausrichtung, die Puffer spielen ihre Datei über System.Media.SoundPlayer ohne 3D-Wirkung.
using System;
using System.Collections.Generic;
using System.Media;
using System.Threading;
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
		static readonly HashSet<SoundPlayer> Laufend = new HashSet<SoundPlayer>();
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
				Abspielen(Spieler);
			}
		}
		/// <summary>spielt den Spieler im Hintergrund ab. Monos SoundPlayer nimmt für alle Wiedergaben dasselbe
		/// Gerät; zwei gleichzeitige Wiedergaben desselben Spielers bringen ALSA zum Absturz. Ein Klang, der noch
		/// spielt, wird deshalb nicht ein zweites Mal gestartet.</summary>
		public static void Abspielen(SoundPlayer Spieler) {
			lock (Laufend) {
				if (!Laufend.Add(Spieler)) {return;}
			}
			ThreadPool.QueueUserWorkItem(delegate {
				try {
					Spieler.PlaySync();
				} finally {
					lock (Laufend) {Laufend.Remove(Spieler);}
				}
			});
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
