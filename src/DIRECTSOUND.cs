using System;
using System.Drawing;
using System.IO;
using System.Media;
using zenraTra;
using Point3D = zenraTra.BASIS_GLOBALS.Point3D;
using PointF3D = zenraTra.BASIS_GLOBALS.PointF3D;

namespace PPM {
	/// <summary>Beschreibung der Klasse DIRECTSOUND.
	/// Klangausgabe über den einfachen Player (MM) oder über das 3D-Klanggerät.
	/// Klang k des Themas t: Klaenge/Thema(t)/Klang(k).wav neben der exe</summary>
	public class DIRECTSOUND {
		PPMOBILE_GLOBALS PPMGlobals;
		public bool DirectSoundOK;						// 3D-Klanggerät geöffnet
		public int Klangdateien;						// Länge der Felder Sounds und MMSoundPlayer
		public Klangpuffer3D[] Sounds;
		public SoundPlayer[] MMSoundPlayer;
		public Klanghoerer3D Hoerer;
		int Klanganzahl;
		int Thema_geladen = -1;
		float Skalierung = 1;							// Raumeinheiten -> Hörereinheiten
		int Aufrufe = 25;								// Aufrufe je Sekunde
		// Konstruktor der Klasse DIRECTSOUND
		public DIRECTSOUND(BASIS_GLOBALS BGlobals, PPMOBILE_GLOBALS PPMGlobals, IntPtr Fenster, int Klangdateien, int Klanganzahl, int Backbuffer) {
			this.PPMGlobals = PPMGlobals;
			this.Klangdateien = Klangdateien;
			this.Klanganzahl = Klanganzahl;
			Sounds = new Klangpuffer3D[Klangdateien];
			MMSoundPlayer = new SoundPlayer[Klangdateien];
			Hoerer = new Klanghoerer3D(Backbuffer);
			DirectSoundOK = true;
			Klaenge_laden();
		}
		/// <summary>3D-Ausgabe: Klangthema, Klang3D und Gerät vorhanden</summary>
		public bool DS_Ausg {
			get { return PPMGlobals.Klangthema > 0 && PPMGlobals.Klang3D && DirectSoundOK; }
		}
		/// <summary>einfache Ausgabe: Klangthema ohne 3D-Ausgabe</summary>
		public bool Sound_Ausg {
			get { return PPMGlobals.Klangthema > 0 && !DS_Ausg; }
		}
		/// <summary>Dateiname des Klangs Nr im Thema</summary>
		public static string Klangdatei(int Thema, int Nr) {
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Klaenge", "Thema" + Thema, "Klang" + Nr + ".wav");
		}
		/// <summary>lädt die Klänge des aktuellen Klangthemas; fehlende Dateien bleiben null</summary>
		void Klaenge_laden() {
			for (int i = 0; i < Klangdateien; i++) {
				if (Sounds[i] != null) {Sounds[i].Dispose();Sounds[i] = null;}
				if (MMSoundPlayer[i] != null) {MMSoundPlayer[i].Stop();MMSoundPlayer[i].Dispose();MMSoundPlayer[i] = null;}
			}
			Thema_geladen = PPMGlobals.Klangthema;
			if (Thema_geladen <= 0) {return;}
			for (int k = 1; k <= Klanganzahl; k++) {
				string Datei = Klangdatei(Thema_geladen, k);
				if (File.Exists(Datei)) {
					Sounds[k] = new Klangpuffer3D(Datei);
					MMSoundPlayer[k] = new SoundPlayer(Datei);
				}
			}
		}
		/// <summary>spielt Klang Nr über den einfachen Player (MM) oder den 3D-Puffer an Pos mit Bewegung Vektor</summary>
		public void Sound_Play(int Nr, bool Schleife, bool Stoppen, bool MM, Point3D Pos, Point3D Vektor) {
			if (PPMGlobals.Klangthema != Thema_geladen) {Klaenge_laden();}
			if (PPMGlobals.Klangthema <= 0) {return;}
			if (MM) {
				if (MMSoundPlayer[Nr] == null) {return;}
				if (Stoppen) {
					MMSoundPlayer[Nr].Stop();
				} else if (Schleife) {
					MMSoundPlayer[Nr].PlayLooping();
				} else {
					Klangpuffer3D.Abspielen(MMSoundPlayer[Nr]);
				}
			} else {
				if (Sounds[Nr] == null) {return;}
				if (Stoppen) {
					Sounds[Nr].Stop();
				} else {
					Sounds[Nr].Position = Skaliert(Pos, Skalierung);
					Sounds[Nr].Geschwindigkeit = Skaliert(Vektor, Skalierung * Aufrufe);
					Sounds[Nr].Play(Schleife);
				}
			}
		}
		/// <summary>setzt den Hörer in die Mitte des Kugelrechtecks, in der Tiefe nach dem Positionsmodus</summary>
		public void Set3DListener(Rectangle KugelRect, int Positionsmodus, Point Raumtiefe) {
			Point3D Pos, Null, Vorne, Oben;
			Pos.X = KugelRect.Left + KugelRect.Width / 2;
			Pos.Y = KugelRect.Top + KugelRect.Height / 2;
			if (Positionsmodus == 1) {
				Pos.Z = Raumtiefe.X;
			} else if (Positionsmodus == 2) {
				Pos.Z = (Raumtiefe.X + Raumtiefe.Y) / 2;
			} else {
				Pos.Z = PPMGlobals.SrD.ZuschauerPos.Z;
			}
			Null.X = Null.Y = Null.Z = 0;
			Vorne = Oben = Null;
			Vorne.Z = 1;
			Oben.Y = 1;
			Direct3D_Listener(4, Raumtiefe, Aufrufe, Pos, Null, Vorne, Oben);
		}
		/// <summary>Position, Geschwindigkeit (je Sekunde) und Ausrichtung des Hörers; die Raumtiefe
		/// entspricht Abstandsfaktor Hörereinheiten</summary>
		public void Direct3D_Listener(int Abstandsfaktor, Point Raumtiefe, int Aufrufe, Point3D Pos, Point3D Bewegung, Point3D Vorne, Point3D Oben) {
			Skalierung = (float)Abstandsfaktor / (Raumtiefe.Y - Raumtiefe.X);
			this.Aufrufe = Aufrufe;
			Hoerer.Position = Skaliert(Pos, Skalierung);
			Hoerer.Geschwindigkeit = Skaliert(Bewegung, Skalierung * Aufrufe);
			Hoerer.Vorne = Skaliert(Vorne, 1);
			Hoerer.Oben = Skaliert(Oben, 1);
		}
		static PointF3D Skaliert(Point3D P, float Faktor) {
			PointF3D F;
			F.X = P.X * Faktor;
			F.Y = P.Y * Faktor;
			F.Z = P.Z * Faktor;
			return F;
		}
	}
}
