/*
 * Runs one simulation step per timer call. It measures the time since the previous call, counts
 * calls per second, takes over a pending pause request, and passes the run flag and the pending
 * showroom redraw value to the sphere manager. The constructor resets the shared state, so a new
 * instance starts paused with a full redraw requested.
 */
using System;
using zenraTra;

namespace PPM {
	/// <summary>Hauptroutine des Perpetuum mobile: wird vom Zeitgeber 25 mal je Sekunde aufgerufen</summary>
	public class PPMOBILE {
		BASIS_GLOBALS BGlobals;
		PPMOBILE_GLOBALS PPMGlobals;
		public PPMOBILE_PROCS PPMProcs;
		public PPMDRAWOBJECT_MT PPMDrawObj_MT;
		public float Kugelweg;						// Weg je Aufruf: Millisekunden seit dem letzten Aufruf / 20
		public double Schwerkraftbasis;
		public bool Pause_Merker;
		public int PPM_Sekunden;
		public int PPM_Aufruf_Anz = 25;				// Aufrufe je Sekunde
		SphereManager Kugelverwaltung;
		int Letzter_Aufruf, Sekundenanfang, Aufrufe;
		// Konstruktor der Klasse PPMOBILE: jede neue Instanz erzeugt die Kugeln neu
		public PPMOBILE(BASIS_GLOBALS BGlobals, PPMOBILE_GLOBALS PPMGlobals, PPMOBILE_PROCS PPMProcs, PPMDRAWOBJECT_MT PPMDrawObj_MT) {
			this.BGlobals = BGlobals;
			this.PPMGlobals = PPMGlobals;
			this.PPMProcs = PPMProcs;
			this.PPMDrawObj_MT = PPMDrawObj_MT;
			PPMGlobals.PPM_Init = 0;
			Schwerkraftbasis = PPMGlobals.PPMSchwerkraftfaktor / 10.0;
			Pause_Merker = true;
			PPMGlobals.Showraum_zeichnen = 2;
			Letzter_Aufruf = Sekundenanfang = Environment.TickCount;
			Kugelverwaltung = new SphereManager(BGlobals, PPMGlobals, this);
		}
		public void PPMobile() {
			if (Kugelverwaltung.Fehler) {
				return;
			}
			int Jetzt = Environment.TickCount;
			// Example: 40 ms since the last call gives 2.0.
			Kugelweg = (Jetzt - Letzter_Aufruf) / 20f;
			Letzter_Aufruf = Jetzt;
			Aufrufe++;
			if (Jetzt - Sekundenanfang >= 1000) {
				// The call that crosses the second is still counted in the old second; Max keeps
				// the rate at least 1.
				PPM_Aufruf_Anz = Math.Max(1, Aufrufe);
				PPM_Sekunden++;
				Aufrufe = 0;
				Sekundenanfang = Jetzt;
			}
			if (BGlobals.Pause_Aussetzen) {
				Pause_Merker = true;
				BGlobals.Pause_Aussetzen = false;
			}
			int Showraum_neu = PPMGlobals.Showraum_zeichnen;
			// Cleared before output so each redraw request is passed on only once.
			PPMGlobals.Showraum_zeichnen = 0;
			Kugelverwaltung.Ausgabe(!Pause_Merker, Showraum_neu);
		}
	}
}
