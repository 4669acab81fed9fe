// Stand-in für das DirectDraw-Gerät: WfVertRetrace wartet auf den nächsten 1/60-s-Takt einer Stoppuhr
// statt auf den vertikalen Strahlrücklauf des Bildschirms.
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace zenraTra {
	public class DIRECTDRAW {
		Stopwatch Uhr = Stopwatch.StartNew();
		// Konstruktor der Klasse DIRECTDRAW
		public DIRECTDRAW(BASIS_GLOBALS BGlobals, Form Fenster) {
		}
		/// <summary>wartet bis zum nächsten 1/60-s-Takt</summary>
		public void WfVertRetrace() {
			long Ziel = (Uhr.ElapsedTicks * 60 / Stopwatch.Frequency + 1) * Stopwatch.Frequency / 60;
			while (Uhr.ElapsedTicks < Ziel) {
				Thread.Sleep(1);
			}
		}
	}
}
