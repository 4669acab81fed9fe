using System;
using System.Collections;					// Enumerierung: ArrayList
using System.ComponentModel;
using System.Diagnostics;					// Prozesssteuerung: Process.Start.  Debug
using System.Drawing;						// Grafikstandardfunktionen:   Brush etc.
using System.Drawing.Drawing2D;			// Funktionen für 2D-Grafik: GraphicsPath etc.
using System.IO;							// Zum Schreiben in eine Datei
using System.Windows.Forms;
using zenraTra;

namespace PPM {
	/// <summary>Beschreibung der Klasse PERPETUUM_MOBILE.
	/// Sprache:  	C#
	/// 1. Version  24.06.2005
	/// Letzte Änderung:  7.1.2012
	/// Der PERPETUUM mobile-Visualisierungsmonitor zeigt den Ablauf des "Perpetuum mobile", fließender Bewegungsablauf
	/// </summary>
	[System.CLSCompliant(true)]
	public class PERPETUUM_MOBILE : BASISPROJEKT {
		private System.ComponentModel.Container components = null;	// Erforderliche Designervariable.
		private static string[] Passwort = new string[] {"<passwort-1>" ,"<passwort-2>"  ,"<passwort-3>"  ,"<passwort-4>"  ,"<passwort-5>"  };
		private static int[]   MehrfachLizenzen = new int[] { 1             , 5           , 10            , 20            , 50            };
		// Globalvariable:
		public PPMOBILE_GLOBALS PPMGlobals;		// Globale Variablen
		public PPMOBILE 			PPMobile;			// Ruft Prozeduren/Funktionen auf welche die globalen Variablen verwenden
		public PPMOBILE_PROCS 	PPMProcs = null;	// Prozeduren (sind auch für die Textausgabe verantwortlich)
		public PPMDRAWOBJECT_MT	PPMDrawObj_MT;		// Eigene Klasse für multitsaking/Threade
		public PPMOBILE_DIALOG	PPMobile_Dialog;	// Objekt für Unterprogramm PPMOBILE_DIALOG
		string Init_Dateiname = "\\PPMobile_Daten.bin";
		private delegate void ErzeugeFormMenuesDelegate(ref MainMenu BasisHauptMenue, ref ContextMenu BasisKontextMenue, int User_Language);
		// Konstruktor der Klasse PERPETUUM_MOBILE
		public PERPETUUM_MOBILE() : base(Passwort, true) {
			// in der Regel muss BGlobals zuerst erzeugt werden!!!   Ausnahme: wenn DDraw als Struktur definiert ist, siehe unten:
			PPMGlobals = new PPMOBILE_GLOBALS(this, BGlobals);						// globale Variable für PPMobile;
			PPMProcs = new PPMOBILE_PROCS(BGlobals, PPMGlobals);					// Prozessesobjekt erzeugen für die Prozeduren
			PPMDrawObj_MT = new PPMDRAWOBJECT_MT (BGlobals, PPMGlobals, PPMProcs);
			// DSound is given the form Handle, so the window handle is created here in the
			// constructor. The values 14 and 9 are passed through as they stand.
			PPMGlobals.DSound = new DIRECTSOUND(BGlobals, PPMGlobals, this.Handle, 14, 9, PPMGlobals.PPMBACKBUFFERANZ);
			PPMGlobals.DDraw = new DIRECTDRAW(BGlobals, this);
		}
		protected override void Programm() {
			try {
				// PPMobile is created only once initialisation has finished and the pens exist.
				// Until then Programm does nothing, because PPMobile stays null.
				if (PPMGlobals.PPM_Init != 0 && PPMGlobals.BlackPen != null) {
					PPMobile = new PPMOBILE(BGlobals, PPMGlobals, PPMProcs, PPMDrawObj_MT);	// Prozessesobjekt erzeugen für die PPMobiles-Hauptroutine
				}
				if (PPMobile != null) {
					PPMobile.PPMobile();
				}
			} catch (Exception e) {
				Ausnahmeprotokollierung(e, true);
			}
		}
		public override string Programm_Init(int Aktion, string Filename) {
			bool letztebytenull = true;
			string Datei;
			// Only this program's own data file name is passed on unchanged; any other file name
			// given by the main program is replaced by Init_Dateiname, so settings always go to
			// PPMobile_Daten.bin in the folder the base class picks.
			if (Path.GetFileName(Filename) != Path.GetFileName(Init_Dateiname)) {
				Datei = base.Programm_Init(Aktion, Init_Dateiname);		// eigene Datei sichern
			} else {
				Datei = base.Programm_Init(Aktion, Filename);				// vom Hauptprogramm vorgegeben
			}
			PPMGlobals.PPM_Daten_FilenamePath = Datei;
			FileStream f1 = null;
			try {
				if (Aktion == 1) {
					f1 = new FileStream(Datei, FileMode.Open, FileAccess.Read);	// lesen der alten Daten
					// Reading starts at the offset the base class left in BGlobals.FileStreamPos
					// after reading its own part of the shared file, so the base class must run
					// first.
					f1.Position = BGlobals.FileStreamPos;
				} else if (Aktion == 2) {
					// Append mode puts these settings after whatever the base class has just
					// written to the same file. Together with the 1800-byte padding this keeps the
					// read and write offsets in step.
					f1 = new FileStream(Datei, FileMode.Append, FileAccess.Write);// schreiben der aktuellen Daten
				}
			} catch {
				return Datei;
			}
			BinaryReader br = null;
			BinaryWriter bwr = null;
			try {
				if (Aktion == 1) {
					br = new BinaryReader (f1);
					PPMGlobals.Raumgrafik      = br.ReadInt32();
					PPMGlobals.Raumfaktor      = br.ReadInt32();
					// Raumfaktor is capped at 12 but has no lower bound; for example a stored 20
					// becomes 12, and a negative value passes through.
					if (PPMGlobals.Raumfaktor >12) {PPMGlobals.Raumfaktor  = 12;}
					PPMGlobals.HatchStyle      = br.ReadInt32();
					// An out-of-range speed is reset to 3 rather than clamped; for example a
					// stored 15 becomes 3, not 12.
					PPMGlobals.Kugel_v      = br.ReadInt32();      if (PPMGlobals.Kugel_v < 0 || PPMGlobals.Kugel_v > 12) {PPMGlobals.Kugel_v = 3;}
					PPMGlobals.Kv_impulsiv      = br.ReadBoolean();
					PPMGlobals.Mit_Schwerkraft      = br.ReadBoolean();
					PPMGlobals.Kv_dynamisch    = br.ReadInt32();
					PPMGlobals.Showablauf      = br.ReadBoolean();
					// Positionsmodus must be 1 to 4, because the menus index their items with
					// Positionsmodus-1. For example a stored 0 would otherwise give index -1.
					PPMGlobals.Positionsmodus  = br.ReadInt32();      if (PPMGlobals.Positionsmodus <1 || PPMGlobals.Positionsmodus>4) {
						PPMGlobals.Positionsmodus = 1;
					}
					PPMGlobals.PPMSchwerkraftfaktor = br.ReadInt32();
					PPMGlobals.Ballanordnung   = br.ReadInt32();
					PPMGlobals.Ballbewegung.X  = br.ReadSingle();
					PPMGlobals.Ballbewegung.Y  = br.ReadSingle();
					PPMGlobals.Ballbewegung.Z  = br.ReadSingle();
					PPMGlobals.Bbw_zufaellig    = br.ReadBoolean();
					PPMGlobals.Kugelmax        = br.ReadInt32();
					// Kugelmax is clamped to the range 1 to PPMKUGELMAX_ANZ. For example 0 becomes
					// 1, and with a maximum of 3 a stored 8 becomes 3.
					if (PPMGlobals.Kugelmax < 1) {PPMGlobals.Kugelmax = 1;}
					else if(PPMGlobals.Kugelmax >  PPMGlobals.PPMKUGELMAX_ANZ) {PPMGlobals.Kugelmax = PPMGlobals.PPMKUGELMAX_ANZ;}
					PPMGlobals.KgGrFaktor      = br.ReadInt32();
					PPMGlobals.Rotation        = br.ReadInt32();
					PPMGlobals.Rotat_Zufall    = br.ReadBoolean();
					PPMGlobals.Drehachse.X     = br.ReadInt32();
					PPMGlobals.Drehachse.Y     = br.ReadInt32();
					PPMGlobals.Drehachse.Z     = br.ReadInt32();
					PPMGlobals.Objekt_Art      = br.ReadInt32();
					PPMGlobals.KgGrvariabel    = br.ReadInt32();
					PPMGlobals.SynchronSignal  = br.ReadBoolean();
					PPMGlobals.int_Arithmetik  = br.ReadBoolean();
					PPMGlobals.Grafikausgabemodus = br.ReadInt32();
					PPMGlobals.Klangthema      = br.ReadInt32();
					PPMGlobals.Klang3D         = br.ReadBoolean();
					// Pads the read position up to byte 1800, so the settings block always spans a
					// fixed length and a later reader can start at a known offset. The last value
					// read is discarded; this loop only advances the stream.
					while (f1.Position < 1800) {
						letztebytenull = br.ReadBoolean();
					}
				} else if (Aktion == 2) {
					bwr = new BinaryWriter (f1);
					bwr.Write(PPMGlobals.Raumgrafik);
					bwr.Write(PPMGlobals.Raumfaktor);
					bwr.Write(PPMGlobals.HatchStyle);
					bwr.Write(PPMGlobals.Kugel_v);
					bwr.Write(PPMGlobals.Kv_impulsiv);
					bwr.Write(PPMGlobals.Mit_Schwerkraft);
					bwr.Write(PPMGlobals.Kv_dynamisch);
					bwr.Write(PPMGlobals.Showablauf);
					bwr.Write(PPMGlobals.Positionsmodus);
					bwr.Write(PPMGlobals.PPMSchwerkraftfaktor);
					bwr.Write(PPMGlobals.Ballanordnung);
					bwr.Write(PPMGlobals.Ballbewegung.X);
					bwr.Write(PPMGlobals.Ballbewegung.Y);
					bwr.Write(PPMGlobals.Ballbewegung.Z);
					bwr.Write(PPMGlobals.Bbw_zufaellig);
					bwr.Write(PPMGlobals.Kugelmax);
					bwr.Write(PPMGlobals.KgGrFaktor);
					bwr.Write(PPMGlobals.Rotation);
					bwr.Write(PPMGlobals.Rotat_Zufall);
					bwr.Write(PPMGlobals.Drehachse.X);
					bwr.Write(PPMGlobals.Drehachse.Y);
					bwr.Write(PPMGlobals.Drehachse.Z);
					bwr.Write(PPMGlobals.Objekt_Art);
					bwr.Write(PPMGlobals.KgGrvariabel);
					bwr.Write(PPMGlobals.SynchronSignal);
					bwr.Write(PPMGlobals.int_Arithmetik);
					bwr.Write(PPMGlobals.Grafikausgabemodus);
					bwr.Write(PPMGlobals.Klangthema);
					bwr.Write(PPMGlobals.Klang3D);
					// Fills the rest of the block up to byte 1800 with boolean bytes, so the
					// layout matches the read path. Fields must be written in exactly the same
					// order and types as in the Aktion == 1 branch, or every later field is read
					// shifted.
					while (f1.Position < 1800) {
						bwr.Write(letztebytenull);
					}
				}
			} catch {
				if (Aktion == 1) {
					MessageBox.Show(BASIS_TEXTE.MessageBoxTexte[BGlobals.User_Language-1, 2], BASIS_TEXTE.BasisTexte[BGlobals.User_Language-1, 0], MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				} else if (Aktion == 2) {
					MessageBox.Show(BASIS_TEXTE.MessageBoxTexte[BGlobals.User_Language-1, 3], BASIS_TEXTE.BasisTexte[BGlobals.User_Language-1, 0], MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				}
			} finally {
				// Closing the reader or writer also closes f1.
				if (Aktion == 1 && br  != null) {	// Schließen
					br.Close();
				} else if (Aktion == 2 && bwr != null) {	// Schließen
					bwr.Close();
				}
			}
			return (Datei);
		}
		protected override void Titeltext() {
			string Titel;
			if (BGlobals.TESTVERSION) {																		// Titel
				Titel = PPM_TEXTE.ProjektTexte[BGlobals.User_Language-1, 3] ;
			} else {
				Titel = PPM_TEXTE.ProjektTexte[BGlobals.User_Language-1, 0] ;
			}
			this.Text = Titel;
		}
		/// <summary>initialisiert die Form - wird vom Konstruktor der Form aufgerufen</summary>
		protected override void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);										// Größe/size
			this.MinimumSize = new System.Drawing.Size (100, 150);
			this.StartPosition = FormStartPosition.CenterScreen;											// Startposition im WD zentriert
			this.ClientSize = new System.Drawing.Size(490, 520);											// Form-Grösse/size
			this.BackColor = System.Drawing.Color.Bisque;													// Hintergrundfarbe des Forms
			this.Name =  "PERPETUUM MOBILE";
			this.Text = "Perpetuum mobile";
			this.ResumeLayout(false);
		}
		/// <summary>ErzeugeFormMenues: ergänzt bzw partiell die von der Basisklasse geerbten FormMenues uind erzeugt die
		/// eigenen Menuepunkte in der Menueleiste</summary>
		/// <param name="BasisHauptMenue">BasisHauptMenue muss ja deklariert werden</param>
		/// <param name="BasisKontextMenue">BasisKontextMenue muss ja deklariert werden</param>
		/// <param name="User_Language">User_Language muss ja deklariert werden, Deutsch:1</param>
		public override void ErzeugeFormMenues(ref MainMenu BasisHauptMenue , ref ContextMenu BasisKontextMenue , int User_Language) {
			try {
				// Menus may be rebuilt from another thread. The call is re-posted to the UI thread
				// with BeginInvoke and does not wait. The ref arguments are passed as copies, so
				// changes to them are not seen by this caller.
				if (InvokeRequired) {
					ErzeugeFormMenuesDelegate d = new ErzeugeFormMenuesDelegate (ErzeugeFormMenues);
					Object[] pl = new Object[3] {BasisHauptMenue, BasisKontextMenue, User_Language};
					BeginInvoke(d, pl);
					return;
				}
				base.ErzeugeFormMenues(ref BasisHauptMenue, ref BasisKontextMenue, User_Language);
				int User_Language1 = User_Language -1;
				StatusBarPanel Staturzeile0 = BGlobals.StBar.Panels[0];
				Staturzeile0.Text = PPM_TEXTE.ProjektTexte[User_Language1, 2];
				BasisHauptMenue.MenuItems[0].Text = "&" + PPM_TEXTE.ProjektTexte[User_Language1, 0];
				// ***********************************  Programm_Menue    **********************************
				EventHandler handlerPPMMenuOnClick   = new EventHandler(ProgrammMenueOnClick);
				EventHandler handlerPPMMenuOnSelect  = new EventHandler(ProgrammMenueOnSelect);
				MenuItem[] PPMMenuItems = new MenuItem[PPM_MENUE_TEXTE.PPMMenueTexte.GetLength(1)];
				for (int i = 0; i < PPM_MENUE_TEXTE.PPMMenueTexte.GetLength(1); i++) {
					PPMMenuItems[i]          = new MenuItem();									// PPM-Menue_Anlegen
					PPMMenuItems[i].Text     = PPM_MENUE_TEXTE.PPMMenueTexte[User_Language1, i, 0];
					PPMMenuItems[i].Click   += handlerPPMMenuOnClick  ;
					PPMMenuItems[i].Select  += handlerPPMMenuOnSelect;
					BasisHauptMenue.MenuItems[0].MenuItems.Add(PPMMenuItems[i]);	// Hinzufuegen
				}
				// Assigning the property to itself is kept because the setter refreshes the check
				// marks in the main and context menus.
				PPMGlobals.Showablauf = PPMGlobals.Showablauf;		// nichts tun, gleich lassen - aktualisiert den Menuecheck bzw Contextmenucheck.
				// Index 3 assumes PPMMenueTexte holds at least four entries.
				PPMMenuItems[3].Shortcut = Shortcut.CtrlD;
				// Raumgrafik-Menue
				EventHandler handlerRaumgrafikMenuOnClick   = new EventHandler(RaumgrafikMenueOnClick);
				EventHandler handlerRaumgrafikMenuOnSelect  = new EventHandler(RaumgrafikMenueOnSelect);
				MenuItem[] RaumgrafikMenuItems = new MenuItem[PPM_MENUE_TEXTE.RaumgrafikMenueTexte.GetLength(1)];
				for (int i = 0; i < PPM_MENUE_TEXTE.RaumgrafikMenueTexte.GetLength(1); i++) {
					RaumgrafikMenuItems[i]               = new MenuItem();									// PPM-Menue_Anlegen
					RaumgrafikMenuItems[i].Text          = PPM_MENUE_TEXTE.RaumgrafikMenueTexte[User_Language1, i, 0];
					RaumgrafikMenuItems[i].Click        += handlerRaumgrafikMenuOnClick ;
					RaumgrafikMenuItems[i].Select       += handlerRaumgrafikMenuOnSelect;
					RaumgrafikMenuItems[i].RadioCheck    = true;
					// The room graphics submenu is main-menu item 3 under the program menu;
					// RaumgrafikMenueOnClick and RaumgrafikMenueOnPopup rely on this same
					// position.
					BasisHauptMenue.MenuItems[0].MenuItems[3].MenuItems.Add(RaumgrafikMenuItems[i]);	// Hinzufuegen
				}
				BasisHauptMenue.MenuItems[0].MenuItems[3].Popup += new System.EventHandler (this.RaumgrafikMenueOnPopup);
				// Raumgrafik is used directly as a zero-based index. A value loaded from the file
				// is not range-checked, so it must be less than the number of entries.
				RaumgrafikMenuItems[PPMGlobals.Raumgrafik].Checked = true;
				// Raumposition-Menue
				EventHandler handlerRaumpositionMenuOnClick   = new EventHandler(RaumpositionMenueOnClick);
				EventHandler handlerRaumpositionMenuOnSelect  = new EventHandler(RaumpositionMenueOnSelect);
				MenuItem[] RaumpositionMenuItems = new MenuItem[PPM_MENUE_TEXTE.RaumpositionMenueTexte.GetLength(1)];
				for (int i = 0; i < PPM_MENUE_TEXTE.RaumpositionMenueTexte.GetLength(1); i++) {
					RaumpositionMenuItems[i]               = new MenuItem();									// PPM-Menue_Anlegen
					RaumpositionMenuItems[i].Text          = PPM_MENUE_TEXTE.RaumpositionMenueTexte[User_Language1, i, 0];
					RaumpositionMenuItems[i].Click        += handlerRaumpositionMenuOnClick ;
					RaumpositionMenuItems[i].Select       += handlerRaumpositionMenuOnSelect;
					RaumpositionMenuItems[i].RadioCheck    = true;
					BasisHauptMenue.MenuItems[0].MenuItems[4].MenuItems.Add(RaumpositionMenuItems[i]);	// Hinzufuegen
				}
				// Positionsmodus counts from 1 and menu items count from 0, so mode 3 checks item
				// 2.
				RaumpositionMenuItems[PPMGlobals.Positionsmodus-1].Checked = true;
				// End Menue ***************
				if (PPMobile_Dialog != null) {
					// Runs the dialog's load handler again so it takes up the rebuilt menus.
					PPMobile_Dialog.LoadHandler(null, new EventArgs());		// für Menuestruktur-Update
				}
			} catch (Exception e) {
				Ausnahmeprotokollierung(e, true);
			}
		}
		/// <summary>ErzeugeKontextMenue: ergänzt partiell (im Kontextmenu ohne FileMenue) die von der Basisklasse geerbte Form</summary>
		/// <param name="BasisKontextMenue">KontextMenue muß ja deklariert werden</param>
		/// <param name="User_Language">User_Language muß ja deklariert werden, Deutsch:1</param>
		public override void ErzeugeKontextMenue(ref ContextMenu BasisKontextMenue , int User_Language) {
			try {
				base.ErzeugeKontextMenue(ref BasisKontextMenue, User_Language);
				// ***********************************   Programm_Menue  ***********************************
				int User_Language1 = User_Language -1;
				EventHandler handlerPPM_KontextMenueOnClick   = new EventHandler(KontextMenueOnClick);
				EventHandler handlerPPM_KontextMenueOnSelect  = new EventHandler(KontextMenueOnSelect);
				MenuItem[] PPM_KontextMenuItems = new MenuItem[PPM_MENUE_TEXTE.KontextMenueTexte.GetLength(1)];
				for (int i = 0; i < PPM_MENUE_TEXTE.KontextMenueTexte.GetLength(1); i++) {
					PPM_KontextMenuItems[i]             = new MenuItem();											// PPM-Menue_Anlegen
					PPM_KontextMenuItems[i].Text        = PPM_MENUE_TEXTE.KontextMenueTexte[User_Language1, i, 0];
					PPM_KontextMenuItems[i].Click      += handlerPPM_KontextMenueOnClick  ;
					PPM_KontextMenuItems[i].Select     += handlerPPM_KontextMenueOnSelect ;
					BasisKontextMenue.MenuItems.Add(PPM_KontextMenuItems[i]);			// Hinzufuegen
				}
				if (PPMGlobals.Showablauf) {PPM_KontextMenuItems[0].Checked = PPMGlobals.Showablauf;}
				// Raumgrafik-Menue
				EventHandler handlerRaumgrafikMenuOnClick   = new EventHandler(RaumgrafikMenueOnClick);
				EventHandler handlerRaumgrafikMenuOnSelect  = new EventHandler(RaumgrafikMenueOnSelect);
				MenuItem[] RaumgrafikMenuItems = new MenuItem[PPM_MENUE_TEXTE.RaumgrafikMenueTexte.GetLength(1)];
				for (int i = 0; i < PPM_MENUE_TEXTE.RaumgrafikMenueTexte.GetLength(1); i++) {
					RaumgrafikMenuItems[i]               = new MenuItem();									// PPM-Menue_Anlegen
					RaumgrafikMenuItems[i].Text          = PPM_MENUE_TEXTE.RaumgrafikMenueTexte[User_Language1, i, 0];
					RaumgrafikMenuItems[i].Click        += handlerRaumgrafikMenuOnClick ;
					RaumgrafikMenuItems[i].Select       += handlerRaumgrafikMenuOnSelect;
					RaumgrafikMenuItems[i].RadioCheck    = true;
					// Context-menu positions 7 and 8 must equal KontextMenuLangAnz+1 and
					// KontextMenuLangAnz+2 as used in the click handlers, or the check marks land
					// on the wrong submenu.
					BasisKontextMenue.MenuItems[7].MenuItems.Add(RaumgrafikMenuItems[i]);	// Hinzufuegen
				}
				BasisKontextMenue.MenuItems[7].Popup += new System.EventHandler (this.RaumgrafikMenueOnPopup);
				RaumgrafikMenuItems[PPMGlobals.Raumgrafik].Checked = true;
				// Raumposition-Menue
				EventHandler handlerRaumpositionMenuOnClick   = new EventHandler(RaumpositionMenueOnClick);
				EventHandler handlerRaumpositionMenuOnSelect  = new EventHandler(RaumpositionMenueOnSelect);
				MenuItem[] RaumpositionMenuItems = new MenuItem[PPM_MENUE_TEXTE.RaumpositionMenueTexte.GetLength(1)];
				for (int i = 0; i < PPM_MENUE_TEXTE.RaumpositionMenueTexte.GetLength(1); i++) {
					RaumpositionMenuItems[i]               = new MenuItem();									// PPM-Menue_Anlegen
					RaumpositionMenuItems[i].Text          = PPM_MENUE_TEXTE.RaumpositionMenueTexte[User_Language1, i, 0];
					RaumpositionMenuItems[i].Click        += handlerRaumpositionMenuOnClick ;
					RaumpositionMenuItems[i].Select       += handlerRaumpositionMenuOnSelect;
					RaumpositionMenuItems[i].RadioCheck    = true;
					BasisKontextMenue.MenuItems[8].MenuItems.Add(RaumpositionMenuItems[i]);	// Hinzufuegen
				}
				RaumpositionMenuItems[PPMGlobals.Positionsmodus-1].Checked = true;
			} catch (Exception e) {
				Ausnahmeprotokollierung(e, true);
			}
		}
		/// <summary>Wird ausgeführt beim Start, nach dem Aufruf von Initialize(). Hier initalisiere Variable' etc.</summary>
		protected override void OnLoad(EventArgs ea) {
			try {
				base.OnLoad(ea);
				BGlobals.StBar.Panels[0].Text = PPM_TEXTE.ProjektTexte[BGlobals.User_Language-1, 2];
				// With the status bar and main menu both hidden, a resize is forced so the drawing
				// area grows into the freed space.
				if (!BGlobals.StBar.Visible  &&  !BGlobals.BasisHauptMenueAnzeige) {PanelOnResize(BGlobals.FormPanel, new EventArgs());} // StBar ausgeblendet, dann auch Vergrößerung der Anzeige
				System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PERPETUUM_MOBILE));
				this.Icon = (resources.GetObject("PPMobile_1")) as Icon;					// z.B. "main"
				PPMProcs.Aufbauen();
			} catch (Exception e) {
				Ausnahmeprotokollierung(e, true);
			}
		}
		/// <summary>Überlagerungshandler der von BasisFenster geerbten gleichen Methode
		/// Legt fest wie auf das AuslösenEreignis Resize des BasisFensters/SDI_PANEL1.BasisPanels reagiert wird </summary>
		/// <param name="obj">sender/ausloesende Control</param>
		/// <param name="ea">zu übergeben ist EventArgs.Empty</param>
		protected override void PanelOnResize(Object obj, EventArgs ea) {
			try{
				base.PanelOnResize(obj, ea);
				// While an image view is shown, resizing leaves the animation sizes untouched.
				if (!BGlobals.Image_Anzeige) {					// dann nicht Eventual verändern
					PPMProcs.Groessen();								// passt auch die Variablen an
				}
			} catch (Exception e) {
				Ausnahmeprotokollierung(e, true);
			}
		}
		/// <summary>Überlagerungshandler der von BasisFenster geerbten gleichen Methode
		/// Legt fest wie auf das Auslösen des Ereignisses Move des BasisFensters/SDI_PANEL1.BasisPanels reagiert wird</summary>
		/// <param name="obj">sender/ausloesende Control</param>
		/// <param name="ea">zu übergeben ist EventArgs.Empty</param>
		protected override void FormOnMove(Object obj, EventArgs ea) {
			try {
				PPMProcs.Verschieben(PPMGlobals.BlGr, PPMGlobals.KugelRect, ref PPMGlobals.WindowRect, ref PPMGlobals.CursorRect, ref PPMGlobals.ScrClRect);
			} catch (Exception e) {
				Ausnahmeprotokollierung(e, true);
			}
		}
		/// <summary>wird wenn Mausrad gedrückt wird tätig</summary>
		/// <param name="mea"> null (standard)</param>
		protected override void OnMouseWheel(MouseEventArgs mea) {
			if (BGlobals.Image_Anzeige) {
				base.OnMouseWheel(mea);									// DBAnzeige
				return;
			}
			// The mouse wheel only changes the distance in position mode 3 while Showablauf is
			// set. Each notch of 120 changes the value by 60, kept within -200 to 600.
			if (PPMGlobals.Showablauf && PPMGlobals.Positionsmodus == 3) {
				PPMGlobals.CursorPos_Diff += (mea.Delta / 2);
				if (PPMGlobals.CursorPos_Diff < -200) {PPMGlobals.CursorPos_Diff = -200;}		// Defaultbreite 130
				if (PPMGlobals.CursorPos_Diff >  600) {PPMGlobals.CursorPos_Diff =  600;}
			}
		}
		/// <summary>Überlagerungshandler der von BasisFenster geerbten gleichen Methode
		/// Legt fest wie auf das AuslösenEreignis MouseDown des BasisFensters/SDI_PANEL1.BasisPanels reagiert wird</summary>
		/// <param name="obj">sender/ausloesende Control</param>
		/// <param name="mea">MouseEventArgs zB: e.X, e.Y, e.Button, e.Clicks, e.Delta</param>
		protected override void PanelOnMouseDown(Object obj, MouseEventArgs mea) {
			base.PanelOnMouseDown(obj, mea);														// nach oben geben
			if (mea.Button == MouseButtons.Left){												// ein:Prog-spezifischer Code
				PPMProcs.LMausTaste(mea);
			} else if (mea.Button == MouseButtons.Right) {
				PPMProcs.RMausTaste(mea);
			}
		}
		/// <summary>Überlagerungshandler der von BasisFenster geerbten gleichen Methode
		/// Legt fest wie auf das AuslösenEreignis MouseMove des BasisFensters/SDI_PANEL1.BasisPanels reagiert wird </summary>
		/// <param name="obj">sender/ausloesende Control</param>
		/// <param name="mea">MouseEventArgs zB: e.X, e.Y, e.Button, e.Clicks, e.Delta</param>
		protected override void PanelOnMouseMove(Object obj, MouseEventArgs mea) {						// ein:Prog-spezifischer Code
			PPMProcs.Mausbewegung(mea);
		}
		/// <summary>Handler der wird bei Tastatur-Ereignis aufgerufen. Wenn ein virtueller Tastencode<br/>
		/// zugewiesen wurde und der Taste gedrückt wird, wird wird zuerst dieser ermittelt,<br/>
		/// dann das entsprechende Funktionsmakro aufgerufen und anschließend das - Handled = True; - gesetzt.<br/>
		/// Handled bewirkt dann, dass nach dem verlassen dieser Funktion der Button Die Abarbeitung durchführt.</summary>
		protected override void OnKeyDown(KeyEventArgs kea) {
			if (BGlobals.Image_Anzeige) {
				base.OnKeyDown(kea);									// DBAnzeige
				return;
			}
			PPMProcs.Tastatur(kea);
		}
		/// <summary>wird beim schließen des Fensters aufgerufen, Bemerkung: FormOnClosing wird nur in ContextMenus verwendet!!!, nehme daher onClose</summary>
		protected override void OnClosed(EventArgs ea) {													// ein:Prog-spezifischer Code
			base.OnClosed(ea);
			// Each resource is set to null after Dispose, so a second close does not dispose it
			// twice.
			if (PPMGlobals.HatchBrush != null) {PPMGlobals.HatchBrush.Dispose();PPMGlobals.HatchBrush = null;}
			if (PPMGlobals.SolidBrush != null) {PPMGlobals.SolidBrush.Dispose();PPMGlobals.SolidBrush = null;}
			if (PPMGlobals.SolidWhiteBrush != null) {PPMGlobals.SolidWhiteBrush.Dispose();PPMGlobals.SolidWhiteBrush = null;}
			if (PPMGlobals.SolidBlackBrush != null) {PPMGlobals.SolidBlackBrush.Dispose();PPMGlobals.SolidBlackBrush = null;}
			if (PPMGlobals.BlackPen != null) {PPMGlobals.BlackPen.Dispose();PPMGlobals.BlackPen = null;}
			if (PPMGlobals.WhitePen != null) {PPMGlobals.WhitePen.Dispose();PPMGlobals.WhitePen = null;}
			if (PPMGlobals.DSound != null) {
				// Klangdateien is the loop limit for both Sounds and MMSoundPlayer, so both arrays
				// need at least that many entries.
				for (int i = 0; i < PPMGlobals.DSound.Klangdateien; i++) {
					if (PPMGlobals.DSound.Sounds[i] != null) {
						PPMGlobals.DSound.Sounds[i].Dispose();
						PPMGlobals.DSound.Sounds[i] = null;
					}
				}
				for (int i = 0; i < PPMGlobals.DSound.Klangdateien; i++) {
					if (PPMGlobals.DSound.MMSoundPlayer[i] != null) {
						PPMGlobals.DSound.MMSoundPlayer[i].Stop();
						PPMGlobals.DSound.MMSoundPlayer[i].Dispose();
					}
				}
			}
		}
		/// <summary>Unbenutzte Ressourcen bereinigen.
		/// disposing: true, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls false.</summary>
		protected override void Dispose(bool disposing) {
			if (disposing && components != null){
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#region  Programm-Menues
		// BasisMenues_vom Projekt_überlagert  *************************************************************
		/// <summary>Methode überlagert BASISPROJECT</summary>
		/// <param name="obj">sender/ausloesende Control</param>
		/// <param name="ea">zu uebergeben ist EventArgs.Empty</param>
		public override void MenuCompleteHandler(Object obj, EventArgs ea) {
			StatusBarPanel Staturzeile0 = BGlobals.StBar.Panels[0];
			Staturzeile0.Text = PPM_TEXTE.ProjektTexte[BGlobals.User_Language-1,2];
		}
		/// <summary>Projekte Menues_Programm_OnClick</summary>
		/// <param name="obj">sender/ausloesende Control</param>
		/// <param name="ea">zu uebergeben ist EventArgs.Empty</param>
		public override void ProgrammMenueOnClick (object obj, EventArgs ea) {							// zu überlagernde Methode
			try {
				// When called from another thread, this blocks in EndInvoke until the UI thread
				// has handled the click.
				if (InvokeRequired) {
					EventHandler d = new EventHandler(ProgrammMenueOnClick);
					System.IAsyncResult a = BeginInvoke(d, obj, ea);
					EndInvoke(a);
					return;
				}
				if (BGlobals.TESTVERSION) {
					// In the test version every click first forces the limits down: at most 3
					// balls, no Showablauf and no blocker.
					PPMGlobals.PPMKUGELMAX_ANZ = PPMGlobals.PPMKUGELANF_ANZ = 3;
					if (PPMGlobals.Kugelmax > PPMGlobals.PPMKUGELMAX_ANZ) {PPMGlobals.Kugelmax = PPMGlobals.PPMKUGELMAX_ANZ;}
					PPMGlobals.Showablauf = false;
					PPMGlobals.Mit_Blocker = false;
				}
				MenuItem Prgmenuitem = (MenuItem) obj;
				int ItemIndex = Prgmenuitem.Index;
        		int ProgrammMenuLangAnz = BASIS_MENUE_TEXTE.ProgrammMenueTexte.GetLength(1);
        		// Indexes below the number of base menu entries belong to the base class. Only
        		// higher indexes are handled by the switch below.
        		if (ItemIndex < ProgrammMenuLangAnz) {										// aus der Basisklasse.   0= Datei-MNEUPOINT
        			base.ProgrammMenueOnClick(obj, ea);									// Basis-Projektmenue
					PPMProcs.RMausTaste(null);
        		} else {
        			switch(ItemIndex) {
        				case 6:
							break;
						case 2:		// 1 = Separat;   Text_Ausgabe rastend
							PPMGlobals.Showablauf = !PPMGlobals.Showablauf;
							// Showablauf cannot be switched on while the blocker is active; the
							// system "Hand" sound signals that the change was refused.
							if (PPMGlobals.Showablauf && PPMGlobals.Mit_Blocker) {
								PPMGlobals.Showablauf = false;
								System.Media.SystemSounds.Hand.Play();
							}
							break;
						case 5:		// Show Menue Dialog
							// Only one dialog instance is kept. A second request only brings the
							// existing one to the front.
							if (PPMobile_Dialog == null) {
								PPMobile_Dialog = new PPMOBILE_DIALOG(PPMGlobals, BGlobals);
								PPMobile_Dialog.Owner = this;
								PPMobile_Dialog.Show();
							} else {
								PPMobile_Dialog.Activate();
							}
							break;
						case 7:		// 1 = Separat;   ENDPOINT
							this.Close();
							// Application.Exit also ends any message loops still running after the
							// form has closed.
							Application.Exit();
							break;
					}
				}
			} catch (Exception e) {
				Ausnahmeprotokollierung(e, true);
			}
		}
		/// <summary>Überlagerungshandler der von BASISPROJECT geerbten gleichen Methode ProgrammMenueOnPopup<br/>
		/// Legt die Menüstruktur der Context- und Popupmenüs fest</summary>
		/// <param name="obj">sender/ausloesende Control</param>
		/// <param name="ea">zu uebergeben ist EventArgs.Empty</param>
		protected override void ProgrammMenueOnPopup(object obj, EventArgs ea) {
			if (BGlobals.TESTVERSION) {BGlobals.BasisHauptMenue.MenuItems[0].MenuItems[2].Enabled = false;}
		}
		/// <summary>Projekte Menues_Programm_OnSelect</summary>
		/// <param name="obj">sender/ausloesende Control</param>
		/// <param name="ea">zu uebergeben ist EventArgs.Empty</param>
		protected override void ProgrammMenueOnSelect(object obj, EventArgs ea) {
			MenuItem Prgmenuitem = (MenuItem) obj;
			// Items 0 and 1 belong to the base class. Project texts start at item 2, which is why
			// the index is shifted by 2.
			if (Prgmenuitem.Index < 2) {
				base.ProgrammMenueOnSelect(obj, ea);														// von der Basisklasse holen mit Einträgen an falscher Stelle
				return;
			}
			BGlobals.StBar.Panels[0].Text = PPM_MENUE_TEXTE.PPMMenueTexte[BGlobals.User_Language-1, Prgmenuitem.Index-2, 1];
		}
		/// <summary>KontextMenueOnClick</summary>
		/// <param name="obj">sender/ausloesende Control</param>
		/// <param name="ea">zu uebergeben ist EventArgs.Empty</param>
		// Aufruf von der Basisklasse KontextMenueOnClick mit -base.KontextMenueOnClick(obj, ea);-
		protected override void KontextMenueOnClick(Object obj, EventArgs ea) {											// zu überlagernde Methode
			if (BGlobals.TESTVERSION) {
				PPMGlobals.PPMKUGELMAX_ANZ = PPMGlobals.PPMKUGELANF_ANZ = 3;
				if (PPMGlobals.Kugelmax > PPMGlobals.PPMKUGELMAX_ANZ) {PPMGlobals.Kugelmax = PPMGlobals.PPMKUGELMAX_ANZ;}
				PPMGlobals.Showablauf = false;
				PPMGlobals.Mit_Blocker = false;
			}
			MenuItem KontextMenuitem = (MenuItem) obj;
			int ItemIndex = KontextMenuitem.Index;
   			int KontextMenuLangAnz = BASIS_MENUE_TEXTE.KontextMenueTexte.GetLength(1);
			if (ItemIndex < KontextMenuLangAnz) {										// aus der Basisklasse.   0= Datei-MNEUPOINT
				base.KontextMenueOnClick(obj, ea);										// Basis-Projektmenue
				PPMProcs.RMausTaste(null);
			} else {
				switch(ItemIndex) {
					case 6:		// Text_Ausgabe rastend
						PPMGlobals.Showablauf = !PPMGlobals.Showablauf;
						if (PPMGlobals.Showablauf && PPMGlobals.Mit_Blocker) {
							PPMGlobals.Showablauf = false;
							System.Media.SystemSounds.Hand.Play();
						}
						break;
					case 9:
						if (PPMobile_Dialog == null) {
							PPMobile_Dialog = new PPMOBILE_DIALOG(PPMGlobals, BGlobals);
							PPMobile_Dialog.Owner = this;
							PPMobile_Dialog.Show();
						} else {
							PPMobile_Dialog.Activate();
						}
						break;
				}
			}
		}
		/// <summary>Überlagerungshandler der von BASISPROJECT geerbten gleichen Methode KontextMenueOnPopup<br/>
		/// Legt die Menüstruktur der Context- und Popupmenüs fest</summary>
		/// <param name="obj">sender/ausloesende Control</param>
		/// <param name="ea">zu uebergeben ist EventArgs.Empty</param>
		protected override void KontextMenueOnPopup(object obj, EventArgs ea) {
			if (BGlobals.TESTVERSION)  {
        		int KontextMenuLangAnz = BASIS_MENUE_TEXTE.KontextMenueTexte.GetLength(1);
				// The first project entry of the context menu sits right after the base entries,
				// and it is the one disabled here.
				BGlobals.BasisKontextMenue.MenuItems[KontextMenuLangAnz].Enabled = false;
			}
		}
		/// <summary>Projekte Menues_KontextMenue_OnSelect</summary>
		/// <param name="obj">sender/ausloesende Control</param>
		/// <param name="ea">zu uebergeben ist EventArgs.Empty</param>
		protected override void KontextMenueOnSelect(object obj, EventArgs ea) {
			MenuItem KontextMenuitem = (MenuItem)obj;
			// Context items below 6 belong to the base class; project status texts start at text
			// index 0 for item 6.
			if (KontextMenuitem.Index < 6) {
				base.KontextMenueOnSelect(obj, ea);														// von der Basisklasse holen mit Einträgen an falscher Stelle
				return;
			}
			int User_Language1 = BGlobals.User_Language-1;
			BGlobals.StBar.Panels[0].Text = PPM_MENUE_TEXTE.KontextMenueTexte[User_Language1, KontextMenuitem.Index-6, 1];
		}
		/// <summary>wird bei MenueClick auf Raumgrafik-Menuepunkt aufgerufen</summary>
		/// <param name="obj">sender/ausloesende Control</param>
		/// <param name="ea">zu uebergeben ist EventArgs.Empty</param>
		public void RaumgrafikMenueOnClick(Object obj, EventArgs ea) {
			MenuItem rgmenuitem = (MenuItem) obj;
			int index = rgmenuitem.Index;
			int KontextMenuLangAnz = BASIS_MENUE_TEXTE.KontextMenueTexte.GetLength(1);
			// The old check mark is cleared in both menus before Raumgrafik changes, because the
			// old value is still needed as the index.
			BGlobals.BasisHauptMenue.MenuItems[0].MenuItems[3].MenuItems[PPMGlobals.Raumgrafik].Checked = false;
			BGlobals.BasisKontextMenue.MenuItems[KontextMenuLangAnz+1].MenuItems[PPMGlobals.Raumgrafik].Checked = false;
			PPMGlobals.Raumgrafik = index;
			BGlobals.BasisHauptMenue.MenuItems[0].MenuItems[3].MenuItems[index].Checked = true;
			BGlobals.BasisKontextMenue.MenuItems[KontextMenuLangAnz+1].MenuItems[index].Checked = true;
			// A value of 2 asks for a full redraw of the room graphics. The pause flag stops the
			// drawing threads while this happens.
			PPMGlobals.Showraum_zeichnen = 2;				// setzt auf true: unter Mutex-Kontrolle neu Zeichnen
			BGlobals.Pause_Aussetzen = true;					// pausieren dann auch die Threads
			if (PPMobile_Dialog != null) {PPMobile_Dialog.Grafik_Init(true,false);}  // sonst wird die Grafikauswertung ev. nicht angenommen.
		}
		/// <summary>arbeitet bei RaumgrafikMenuePopup</summary>
		/// <param name="obj">sender/ausloesende Control</param>
		/// <param name="ea">zu uebergeben ist EventArgs.Empty</param>
		private void RaumgrafikMenueOnPopup(Object obj, EventArgs ea) {
			if (BGlobals.TESTVERSION)	{
				MenuItem rgmenuitem = (MenuItem)obj;
				if (rgmenuitem == BGlobals.BasisHauptMenue.MenuItems[0].MenuItems[3]) {
					BGlobals.BasisHauptMenue.MenuItems[0].MenuItems[3].MenuItems[0].Enabled = false;
				} else {
					BGlobals.BasisKontextMenue.MenuItems[7].MenuItems[0].Enabled = false;
				}
			}
		}
		/// <summary>arbeitet bei RaumgrafikMenueSelect</summary>
		/// <param name="obj">sender/ausloesende Control</param>
		/// <param name="ea">zu uebergeben ist EventArgs.Empty</param>
		private void RaumgrafikMenueOnSelect(object obj, EventArgs ea) {
			MenuItem rgmenuitem = (MenuItem)obj;
			BGlobals.StBar.Panels[0].Text = PPM_MENUE_TEXTE.RaumgrafikMenueTexte[BGlobals.User_Language-1, rgmenuitem.Index, 1];
		}
		/// <summary>wird bei MenueClick auf Raumposition-Menuepunkt aufgerufen</summary>
		/// <param name="obj">sender/ausloesende Control</param>
		/// <param name="ea">zu uebergeben ist EventArgs.Empty</param>
		public void RaumpositionMenueOnClick(Object obj, EventArgs ea) {
			MenuItem rpmenuitem = (MenuItem) obj;
			int index = rpmenuitem.Index;
			int KontextMenuLangAnz = BASIS_MENUE_TEXTE.KontextMenueTexte.GetLength(1);
			// The old mode (1 to 4) is unchecked at index Positionsmodus-1 before the new mode
			// index+1 is stored.
			BGlobals.BasisHauptMenue.MenuItems[0].MenuItems[4].MenuItems[PPMGlobals.Positionsmodus-1].Checked = false;
			BGlobals.BasisKontextMenue.MenuItems[KontextMenuLangAnz+2].MenuItems[PPMGlobals.Positionsmodus-1].Checked = false;
			PPMGlobals.Positionsmodus = index+1;
			BGlobals.BasisHauptMenue.MenuItems[0].MenuItems[4].MenuItems[index].Checked = true;
			BGlobals.BasisKontextMenue.MenuItems[KontextMenuLangAnz+2].MenuItems[index].Checked = true;
			// The 3D listener is only moved while DirectSound is working; otherwise only the view
			// changes.
			if (PPMGlobals.DSound.DirectSoundOK) {PPMGlobals.DSound.Set3DListener(PPMGlobals.KugelRect, PPMGlobals.Positionsmodus, PPMGlobals.Raumtiefe);}
			PPMGlobals.Showraum_zeichnen = 1;
			BGlobals.Pause_Aussetzen = true;								// pausieren dann auch die Threads
			if (PPMobile_Dialog != null) {PPMobile_Dialog.Basis_Init(true,false);}		// "Ballposition"setzen
		}
		/// <summary>arbeitet bei RaumpositionMenueSelect</summary>
		/// <param name="obj">sender/ausloesende Control</param>
		/// <param name="ea">zu uebergeben ist EventArgs.Empty</param>
		private void RaumpositionMenueOnSelect(object obj, EventArgs ea) {
			MenuItem rpmenuitem = (MenuItem)obj;
			BGlobals.StBar.Panels[0].Text = PPM_MENUE_TEXTE.RaumpositionMenueTexte[BGlobals.User_Language-1, rpmenuitem.Index, 1];
		}
		#endregion
		/// <summary>HilfeMenue_OnClick</summary>
		/// <param name="obj">sender/ausloesende Control</param>
		/// <param name="ea">zu uebergeben ist EventArgs.Empty</param>
		// Aufruf von der Basisklasse HilfeMenueOnClick mit -base.HilfeMenueOnClick(obj, ea);-
		public override void HilfeMenueOnClick (Object obj, EventArgs ea) {											// zu überlagernde Methode
			MenuItem Hilfemenuitem = (MenuItem) obj;
			int ItemIndex = Hilfemenuitem.Index;
			switch(ItemIndex) {
				case 2:    // aa)  Hilfe
					switch (BGlobals.Help_Language) {
						case 1:
							Help.ShowHelp(this, "Perpetuum_mobile_5_0_Deutsch.chm", HelpNavigator.TableOfContents);			// objekt-spezifischer Wechsel des Hilfe-Files
							break;
						case 2:
							Help.ShowHelp(this, "Perpetuum_mobile_5_0_English.chm", HelpNavigator.TableOfContents);			// objekt-spezifischer Wechsel des Hilfe-Files
							break;
						case 3:
							Help.ShowHelp(this, "Perpetuum_mobile_5_0_Spanish.chm", HelpNavigator.TableOfContents);			// objekt-spezifischer Wechsel des Hilfe-Files
							break;
						case 4:
							Help.ShowHelp(this, "Perpetuum_mobile_5_0_Portuguese.chm", HelpNavigator.TableOfContents);		// objekt-spezifischer Wechsel des Hilfe-Files
							break;
						case 5:
							Help.ShowHelp(this, "Perpetuum_mobile_5_0_Italian.chm", HelpNavigator.TableOfContents);			// objekt-spezifischer Wechsel des Hilfe-Files
							break;
						case 6:
							Help.ShowHelp(this, "Perpetuum_mobile_5_0_French.chm", HelpNavigator.TableOfContents);			// objekt-spezifischer Wechsel des Hilfe-Files
							break;
						case 7:
							Help.ShowHelp(this, "Perpetuum_mobile_5_0_other.chm", HelpNavigator.TableOfContents);			// objekt-spezifischer Wechsel des Hilfe-Files
							break;
					}
					break;
 				case 3:    // Bb) Programmbeschreibung
					switch (BGlobals.Help_Language) {
						case 1:
							Help.ShowHelp(this, "Perpetuum_mobile_5_0_Deutsch.chm", "html/ppmo8wol.htm");							// objekt-spezifischer Wechsel des Hilfe-Files
							break;
						case 2:
							Help.ShowHelp(this, "Perpetuum_mobile_5_0_English.chm", "html/ppmo8wol.htm");							// objekt-spezifischer Wechsel des Hilfe-Files
							break;
						case 3:
							Help.ShowHelp(this, "Perpetuum_mobile_5_0_Spanish.chm", "html/ppmo8wol.htm");							// objekt-spezifischer Wechsel des Hilfe-Files
							break;
						case 4:
							Help.ShowHelp(this, "Perpetuum_mobile_5_0_Portuguese.chm", "html/ppmo8wol.htm");						// objekt-spezifischer Wechsel des Hilfe-Files
							break;
						case 5:
							Help.ShowHelp(this, "Perpetuum_mobile_5_0_Italian.chm", "html/ppmo8wol.htm");							// objekt-spezifischer Wechsel des Hilfe-Files
							break;
						case 6:
							Help.ShowHelp(this, "Perpetuum_mobile_5_0_French.chm", "html/ppmo8wol.htm");							// objekt-spezifischer Wechsel des Hilfe-Files
							break;
						case 7:
							Help.ShowHelp(this, "Perpetuum_mobile_5_0_other.chm", "html/ppmo8wol.htm");							// objekt-spezifischer Wechsel des Hilfe-Files
							break;
					}
					break;
				case 5:    // Bd)  über PERPETUUM mobile.........
					ABOUTBOX ashBox = new ABOUTBOX();
					ashBox.Text = ashBox.labelProductName.Text = this.Text;
					ComponentResourceManager resources = new ComponentResourceManager(typeof(PERPETUUM_MOBILE));
					ashBox.logoPictureBox.Image = (resources.GetObject("Palette-Text-Logo")) as Image;		// z.B. "Palette-Text.ico"
					LinkLabel WebLinkLabel = new LinkLabel();
					// 1) Link mit langem Text wird eingefügt
					WebLinkLabel.Parent = ashBox.textBoxDescription;            			// Parent 		
					WebLinkLabel.Dock = DockStyle.Fill;                     					// Dock
					WebLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler (WebLinkLabel_LinkClicked);	// AddHandler
					WebLinkLabel.Text = PPM_TEXTE.ProjektTexte[BGlobals.User_Language-1, 1];   // Text
					WebLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;		// Textausrichtung
					// 2b) Links im Text in blau "klickbar" machen.
					string link = "www.vendor.example";
					// The link range is found by its place in the localized text. If the text does
					// not contain the word, IndexOf gives -1.
					WebLinkLabel.Links.Add(WebLinkLabel.Text.IndexOf(link), link.Length, "http://www.vendor.example");
					ashBox.textBoxDescription.Text = "";
					// Languages without a case, such as 7, get only the general link.
					switch (BGlobals.User_Language) {
						case 1:
							link = "Download-Shop";
							WebLinkLabel.Links.Add(WebLinkLabel.Text.IndexOf(link), link.Length, "http://www.vendor.example/Download-Shop.htm");
							link = "Entwickler";
							WebLinkLabel.Links.Add(WebLinkLabel.Text.IndexOf(link), link.Length, "http://www.vendor.example/Entwicklung.htm");
							break;
						case 2:
							link = "Download-Shop";
							WebLinkLabel.Links.Add(WebLinkLabel.Text.IndexOf(link), link.Length, "http://www.vendor.example/English/Download-Shop-English.htm");
							link = "developers";
							WebLinkLabel.Links.Add(WebLinkLabel.Text.IndexOf(link), link.Length, "http://www.vendor.example/English/Development.htm");
							break;
						case 3:
							link = "Descargar-tienda";
							WebLinkLabel.Links.Add(WebLinkLabel.Text.IndexOf(link), link.Length, "http://www.vendor.example/Spanish/Download-Shop-Spanish.htm");
							link = "diseñadores";
							WebLinkLabel.Links.Add(WebLinkLabel.Text.IndexOf(link), link.Length, "http://www.vendor.example/Spanish/Development.htm");
							break;
						case 4:
							link = "Baixar-loja";
							WebLinkLabel.Links.Add(WebLinkLabel.Text.IndexOf(link), link.Length, "http://www.vendor.example/Portuguese/Download-Shop-Portuguese.htm");
							link = "fomentador";
							WebLinkLabel.Links.Add(WebLinkLabel.Text.IndexOf(link), link.Length, "http://www.vendor.example/Portuguese/Development.htm");
							break;
						case 5:
							link = "Scarica-negozio";
							WebLinkLabel.Links.Add(WebLinkLabel.Text.IndexOf(link), link.Length, "http://www.vendor.example/Italian/Download-Shop-Italian.htm");
							link = "sviluppatore";
							WebLinkLabel.Links.Add(WebLinkLabel.Text.IndexOf(link), link.Length, "http://www.vendor.example/Italian/Development.htm");
							break;
						case 6:
							link = "Téléchargez le magasin";
							WebLinkLabel.Links.Add(WebLinkLabel.Text.IndexOf(link), link.Length, "http://www.vendor.example/French/Download-Shop-French.htm");
							link = "développeurs";
							WebLinkLabel.Links.Add(WebLinkLabel.Text.IndexOf(link), link.Length, "http://www.vendor.example/French/Development.htm");
							break;
 					}
					// The font is disposed when the using block ends. ShowDialog is therefore
					// called inside the block, while the font is still valid.
					using (Font myfont = new Font("Arial", 12.0F, FontStyle.Bold, GraphicsUnit.Pixel)) {
						WebLinkLabel.Font = myfont;
						ashBox.textBoxDescription.Font = myfont;
						ashBox.Owner = this;
						ashBox.ShowDialog();
						ashBox.Dispose();
					}
					break;
			}
		}
		// Anzeigen der Internetseiten..........
		/// <summary>wird verwendet beim Hilfe-About-Dialog</summary>
		/// <param name="sender">Objekt</param>
		/// <param name="ea">zu übergeben LinkLabElLinkClickedEventArgs</param>
		private void WebLinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs ea) {
			System.Windows.Forms.LinkLabel.Link Link = ea.Link;
			string Wlabel = Link.LinkData as string; 
			System.Diagnostics.Process.Start(Wlabel);
		}
		/// <summary>Eventhandler für das Lesen des Beschleunigungssensors. Wird nicht im Konstruktor, aber bereits in Onload eingehängt.
		/// Der Handler hängt nicht im working thread sollen UI-Controls nicht besser nicht update sind!</summary>
		/// <param name="sender">des Objekts</param>
		/// <param name="ea">zu übergeben SensorReadingChangedEventHandler</param>
		public override void BSSensor_Handler(object sender, EventArgs ea) {
			try {
				// Sensor readings arrive outside the UI thread; ThreadSynchroStart and
				// ThreadSynchroEnde guard the shared Ballbewegung values against the drawing
				// threads.
				BGlobals.BPrj.ThreadSynchroStart();
				base.BSSensor_Handler(sender, ea);
				// Acceleration is scaled by 16, and Y and Z are negated to match the room axes.
				// For example a reading of 0.5 on Z gives -8.
				PPMGlobals.Ballbewegung.X =  16 * Beschleunigung.X;
				PPMGlobals.Ballbewegung.Y = -16 * Beschleunigung.Y;		// korrektur gekippte z-Achse
				PPMGlobals.Ballbewegung.Z = -16 * Beschleunigung.Z;		// korrektur gekippte z-Achse	
			} catch (Exception e) {
				BGlobals.BPrj.Ausnahmeprotokollierung(e, true);
			} finally {
				BGlobals.BPrj.ThreadSynchroEnde();
			}
		}
		/// <summary>Eventhandler für das Lesen des Lichtsensors. Wird nicht im Konstruktor, aber bereits in Onload eingehängt</summary>
		/// <param name="sender">des Objekts</param>
		/// <param name="ea">zu übergeben SensorReadingChangedEventHandler</param>
		public override void Lichtsensor_Handler(object sender, EventArgs ea) {
			try {
				// The light handler is moved to the UI thread, because it updates the dialog.
				if (InvokeRequired) {
					EventHandler d = new EventHandler(Lichtsensor_Handler);
					Object[] pl = new Object[2] {sender, ea};
					BeginInvoke(d, pl);
					return;
				}
				base.Lichtsensor_Handler(sender, ea);
				PPMGlobals.Umgebungslichtwert = (int)Lichtstaerke;
				PPMGlobals.neuer_Umgebungslichtwert = true;
				if (PPMobile_Dialog != null) {PPMobile_Dialog.Grafik_Init(true,false);}				// Dialogbox zeitgerecht info geben
			} catch (Exception e) {
				BGlobals.BPrj.Ausnahmeprotokollierung(e, true);
			}
		}
	}
}					// End Namespace PPM
