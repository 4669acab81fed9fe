using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PPM;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PPMobile.Tests {
	// Gemeinsame Hilfen: eigener Datenordner (XDG_CONFIG_HOME), Fenster, Zeitgeber laufen lassen, Kugelliste
	static class Testumgebung {
		public static readonly string Ordner = Path.Combine(Path.GetTempPath(), "PPMobile.Tests");
		public static readonly string Datenordner = Path.Combine(Ordner, "PPMobile");
		static Testumgebung() {
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Ordner);
			// ohne Soundkarte kehrt Monos SoundPlayer nicht zurück: ALSAs Nullgerät aus stubs/asound.conf
			if (Environment.GetEnvironmentVariable("ALSA_CONFIG_PATH") == null) {
				Environment.SetEnvironmentVariable("ALSA_CONFIG_PATH", "/usr/share/alsa/alsa.conf:" + Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/asound.conf")));
			}
		}
		/// <summary>neues Fenster; Neu löscht vorher Einstellungen, Lizenz und Fehlerprotokoll</summary>
		public static PERPETUUM_MOBILE Fenster(bool Neu = true) {
			if (Neu && Directory.Exists(Datenordner)) {Directory.Delete(Datenordner, true);}
			return new PERPETUUM_MOBILE();
		}
		public static void Laufen(int ms) {
			DateTime Ende = DateTime.Now.AddMilliseconds(ms);
			while (DateTime.Now < Ende) {
				Application.DoEvents();
				Thread.Sleep(5);
			}
		}
		public static List<Ball> Kugeln(PERPETUUM_MOBILE F) {
			SphereManager Kv = (SphereManager)typeof(PPMOBILE).GetField("Kugelverwaltung", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(F.PPMobile);
			List<Ball> Liste = new List<Ball>();
			for (Ball K = Kv.First; K != null; K = K.Next) {Liste.Add(K);}
			return Liste;
		}
		/// <summary>ruft einen geschützten Ereignishandler des Fensters auf, wie es die Nachrichtenschleife tut</summary>
		public static void Ereignis(PERPETUUM_MOBILE F, string Name, params object[] Args) {
			typeof(PERPETUUM_MOBILE).GetMethod(Name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(F, Args);
		}
		public static bool Fehler_protokolliert() {
			return File.Exists(Path.Combine(Datenordner, "Fehlerprotokoll.txt"));
		}
	}
}
