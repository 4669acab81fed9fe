/*
 * Provides a base window that derived programs extend through virtual hooks: a drawing panel with
 * an off-screen bitmap, a status bar, main and context menus in two languages, a 40 ms timer and a
 * settings file. The constructor builds the controls and checks the stored licence key. OnLoad
 * reads the settings, builds the menus in the language read, wires the panel events and starts the
 * sensors and the timer. OnClosed stops the timer and writes the settings back. Each tick runs
 * Programm inside the Synchro lock, which other code can share through ThreadSynchroStart and
 * ThreadSynchroEnde, and drawing and menu state shared with the derived class lives in BGlobals.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace zenraTra {
	/// <summary>Beschreibung der Klasse BASISPROJEKT.
	/// Basisfenster mit Panel, Statuszeile, Menues, Zeitgeber, Datendatei und Lizenzprüfung</summary>
	public class BASISPROJEKT : Form {
		public BASIS_GLOBALS BGlobals;
		/// <summary>
		/// Last acceleration reported by the sensor, copied in by BSSensor_Handler where derived
		/// code can read it.
		/// </summary>
		protected BASIS_GLOBALS.PointF3D Beschleunigung;
		/// <summary>
		/// Last light level in lux, copied in by Lichtsensor_Handler.
		/// </summary>
		protected float Lichtstaerke;
		/// <summary>
		/// Accepted licence keys; a key counts as valid only if it equals one of these entries
		/// exactly.
		/// </summary>
		string[] Passwort;
		bool Sensoren;
		/// <summary>
		/// Starts true, may be overwritten from the settings file and is saved back on close.
		/// </summary>
		bool Statuszeile_Anzeige = true;
		bool Pausiert;
		/// <summary>
		/// The leading separator is trimmed in Programm_Init, so the file lands inside
		/// BGlobals.Datenordner.
		/// </summary>
		string Datenname = "\\Basis_Daten.bin";
		System.Windows.Forms.Timer Zeitgeber;
		/// <summary>
		/// Lock object for ThreadSynchroStart/Ende; the timer tick holds it for the whole of
		/// Programm.
		/// </summary>
		readonly object Synchro = new object();
		// Konstruktor der Klasse BASISPROJEKT
		public BASISPROJEKT(string[] Passwort, bool Sensoren) {
			this.Passwort = Passwort;
			this.Sensoren = Sensoren;
			BGlobals = new BASIS_GLOBALS(this);
			// InitializeComponent is virtual, so a derived override runs here before the derived
			// constructor body has run and must not rely on state set there.
			InitializeComponent();
			BGlobals.FormPanel = new Panel();
			BGlobals.FormPanel.Dock = DockStyle.Fill;
			BGlobals.StBar = new StatusBar();
			BGlobals.StBar.ShowPanels = true;
			BGlobals.StBar.Panels.Add(new StatusBarPanel());
			BGlobals.StBar.Panels[0].AutoSize = StatusBarPanelAutoSize.Spring;
			this.Controls.Add(BGlobals.FormPanel);
			this.Controls.Add(BGlobals.StBar);
			// KeyPreview lets the form see key events before the focused control does.
			this.KeyPreview = true;
			Zeitgeber = new System.Windows.Forms.Timer();
			// 40 ms gives about 25 ticks per second; a Windows Forms timer raises Tick on the UI
			// thread.
			Zeitgeber.Interval = 40;
			Zeitgeber.Tick += new EventHandler(ZeitgeberOnTick);
			// A missing or unreadable licence file makes Lizenz_Lesen return null; the program
			// runs as the test version whenever the stored text is not in Passwort.
			BGlobals.TESTVERSION = Array.IndexOf(Passwort, Lizenz_Lesen()) < 0;
			// Called again in OnLoad once the language has been read.
			Titeltext();
		}
		protected virtual void Programm() {
		}
		protected virtual void Titeltext() {
			this.Text = Application.ProductName;
		}
		protected virtual void InitializeComponent() {
		}
		protected override void OnLoad(EventArgs ea) {
			base.OnLoad(ea);
			// The settings must be read before the menus are built, because the menus take
			// User_Language and their check states from them.
			Programm_Init(1, Datenname);
			ErzeugeFormMenues(ref BGlobals.BasisHauptMenue, ref BGlobals.BasisKontextMenue, BGlobals.User_Language);
			this.Menu = BGlobals.BasisHauptMenueAnzeige ? BGlobals.BasisHauptMenue : null;
			Titeltext();								// in der gelesenen Sprache
			BGlobals.StBar.Visible = Statuszeile_Anzeige;
			BGlobals.FormPanel.Resize += new EventHandler(PanelOnResize);
			BGlobals.FormPanel.MouseDown += new MouseEventHandler(PanelOnMouseDown);
			BGlobals.FormPanel.MouseMove += new MouseEventHandler(PanelOnMouseMove);
			BGlobals.FormPanel.Paint += new PaintEventHandler(PanelOnPaint);
			this.Move += new EventHandler(FormOnMove);
			this.MenuComplete += new EventHandler(MenuCompleteHandler);
			// Calls the resize handler once by hand so the back buffer and panel graphics exist
			// before the first tick, since the Resize event may have fired before the handler was
			// attached.
			PanelOnResize(BGlobals.FormPanel, EventArgs.Empty);
			// Sensors are started and subscribed only when the constructor asked for them;
			// Sensoren_abmelden checks the same flag.
			if (Sensoren) {
				SENSOREN.Starten();
				SENSOREN.BSensor.DatenGeaendert += new EventHandler(BSSensor_Handler);
				SENSOREN.LSensor.DatenGeaendert += new EventHandler(Lichtsensor_Handler);
			}
			// The timer starts last, so Programm first runs with settings, menus and buffers in
			// place.
			Zeitgeber.Start();
		}
		protected override void OnClosed(EventArgs ea) {
			// Stopping the timer first keeps Programm from running while the settings are written.
			Zeitgeber.Stop();
			Sensoren_abmelden();
			// Aktion 2 rewrites the base part of the data file from the current state.
			Programm_Init(2, Datenname);
			base.OnClosed(ea);
		}
		/// <summary>
		/// Stops the timer and detaches the sensors also for a form that is disposed without being
		/// closed.
		/// </summary>
		protected override void Dispose(bool disposing) {
			Zeitgeber.Stop();
			Sensoren_abmelden();
			base.Dispose(disposing);
		}
		void Sensoren_abmelden() {
			// Unsubscribing with a new delegate instance works because delegate removal compares
			// target and method, not object identity.
			if (Sensoren && SENSOREN.BSensor != null) {
				SENSOREN.BSensor.DatenGeaendert -= new EventHandler(BSSensor_Handler);
				SENSOREN.LSensor.DatenGeaendert -= new EventHandler(Lichtsensor_Handler);
				SENSOREN.Beenden();
			}
		}
		void ZeitgeberOnTick(object obj, EventArgs ea) {
			// The lock is released in finally, so an exception in Programm does not leave Synchro
			// held.
			ThreadSynchroStart();
			try {
				Programm();
			} finally {
				ThreadSynchroEnde();
			}
		}
		/// <summary>Liest (Aktion 1) oder schreibt (Aktion 2) den Basisteil der Datendatei; der Teil des Projekts folgt in derselben Datei</summary>
		public virtual string Programm_Init(int Aktion, string Filename) {
			// Path.Combine returns its second argument alone when that argument is rooted, so
			// leading separators are trimmed to keep the file inside Datenordner; for example,
			// "\\Basis_Daten.bin" becomes "Basis_Daten.bin".
			string Datei = Path.Combine(BGlobals.Datenordner, Filename.TrimStart('\\', '/'));
			try {
				// A missing file reads nothing and leaves the current values in place.
				if (Aktion == 1 && File.Exists(Datei)) {
					using (FileStream f1 = new FileStream(Datei, FileMode.Open, FileAccess.Read)) {
						BGlobals.FileStreamPos = f1.Length;						// Basisteil unlesbar: Projektteil meldet den Fehler
						BinaryReader br = new BinaryReader(f1);
						// The base part holds two Int32 language values and two booleans, 10 bytes
						// in total (4 + 4 + 1 + 1).
						BGlobals.User_Language = br.ReadInt32();
						BGlobals.Help_Language = br.ReadInt32();
						Statuszeile_Anzeige = br.ReadBoolean();
						BGlobals.BasisHauptMenueAnzeige = br.ReadBoolean();
						// FileStreamPos then marks where the project part begins, which is 10 for
						// a well-formed file.
						BGlobals.FileStreamPos = f1.Position;
					}
				} else if (Aktion == 2) {
					// Creates the data folder if needed; FileMode.Create truncates an existing
					// file, so the whole file is rewritten starting with the base part.
					Directory.CreateDirectory(BGlobals.Datenordner);
					using (BinaryWriter bw = new BinaryWriter(new FileStream(Datei, FileMode.Create, FileAccess.Write))) {
						bw.Write(BGlobals.User_Language);
						bw.Write(BGlobals.Help_Language);
						bw.Write(Statuszeile_Anzeige);
						bw.Write(BGlobals.BasisHauptMenueAnzeige);
					}
				}
			} catch (Exception e) {
				// Read and write failures go only to stderr, not to the log file, and the method
				// carries on with the range checks below.
				Ausnahmeprotokollierung(e, false);
			}
			// Runs after every call, including when nothing was read: any language outside 1
			// (German) and 2 (English) falls back to Standardsprache, for example an unset 0 or a
			// corrupt 7.
			if (BGlobals.User_Language < 1 || BGlobals.User_Language > 2) {BGlobals.User_Language = BASIS_GLOBALS.Standardsprache();}
			if (BGlobals.Help_Language < 1 || BGlobals.Help_Language > 2) {BGlobals.Help_Language = BASIS_GLOBALS.Standardsprache();}
			// Returns the full path so a derived class can use the same file for its part.
			return Datei;
		}
		/// <summary>Erzeugt das Hauptmenue (Programm, Hilfe) und das Kontextmenue</summary>
		public virtual void ErzeugeFormMenues(ref MainMenu BasisHauptMenue, ref ContextMenu BasisKontextMenue, int User_Language) {
			// Language 1 or 2 becomes row 0 or 1 of the text tables.
			int L = User_Language - 1;
			BasisHauptMenue = new MainMenu();
			MenuItem Programmmenue = new MenuItem(BASIS_MENUE_TEXTE.HauptMenueTexte[L, 0]);
			Programmmenue.Popup += new EventHandler(ProgrammMenueOnPopup);
			// GetLength(1) is the number of entries per language, so adding a row to the table
			// adds a menu item.
			for (int i = 0; i < BASIS_MENUE_TEXTE.ProgrammMenueTexte.GetLength(1); i++) {
				MenuItem Item = new MenuItem(BASIS_MENUE_TEXTE.ProgrammMenueTexte[L, i, 0]);
				Item.Click += new EventHandler(ProgrammMenueOnClick);
				Item.Select += new EventHandler(ProgrammMenueOnSelect);
				Programmmenue.MenuItems.Add(Item);
			}
			// Shows the current pause state when the menus are rebuilt after a language change.
			Programmmenue.MenuItems[0].Checked = Pausiert;
			MenuItem Hilfemenue = new MenuItem(BASIS_MENUE_TEXTE.HauptMenueTexte[L, 1]);
			for (int i = 0; i < BASIS_MENUE_TEXTE.HilfeMenueTexte.GetLength(1); i++) {
				MenuItem Item = new MenuItem(BASIS_MENUE_TEXTE.HilfeMenueTexte[L, i, 0]);
				// The first two help entries are the language choices, shown as radio checks with
				// the current language checked; later entries other than separators go to
				// HilfeMenueOnClick.
				if (i < 2) {
					Item.RadioCheck = true;
					Item.Checked = (User_Language == i + 1);
					Item.Click += new EventHandler(SpracheOnClick);
				} else if (Item.Text != "-") {
					Item.Click += new EventHandler(HilfeMenueOnClick);
				}
				// Every entry, separators included, puts its status-bar help text up through the
				// Select handler.
				Item.Select += new EventHandler(HilfeMenueOnSelect);
				Hilfemenue.MenuItems.Add(Item);
			}
			BasisHauptMenue.MenuItems.Add(Programmmenue);
			BasisHauptMenue.MenuItems.Add(Hilfemenue);
			// The context menu is rebuilt together with the main menu, so both menus always use
			// the same language.
			ErzeugeKontextMenue(ref BasisKontextMenue, User_Language);
		}
		/// <summary>Erzeugt das Kontextmenue mit den Basiseinträgen</summary>
		public virtual void ErzeugeKontextMenue(ref ContextMenu BasisKontextMenue, int User_Language) {
			int L = User_Language - 1;
			BasisKontextMenue = new ContextMenu();
			BasisKontextMenue.Popup += new EventHandler(KontextMenueOnPopup);
			for (int i = 0; i < BASIS_MENUE_TEXTE.KontextMenueTexte.GetLength(1); i++) {
				MenuItem Item = new MenuItem(BASIS_MENUE_TEXTE.KontextMenueTexte[L, i, 0]);
				// Windows Forms draws an entry captioned "-" as a separator, so such entries get
				// no handlers.
				if (Item.Text != "-") {
					Item.Click += new EventHandler(KontextMenueOnClick);
					Item.Select += new EventHandler(KontextMenueOnSelect);
				}
				BasisKontextMenue.MenuItems.Add(Item);
			}
			// The check states mirror the current state; indices 0 to 2 match cases 0 to 2 of
			// KontextMenueOnClick.
			BasisKontextMenue.MenuItems[0].Checked = Pausiert;
			BasisKontextMenue.MenuItems[1].Checked = Statuszeile_Anzeige;
			BasisKontextMenue.MenuItems[2].Checked = BGlobals.BasisHauptMenueAnzeige;
		}
		/// <summary>Pause ein/aus: hält den Zeitgeber an, beim Fortsetzen wird Pause_Aussetzen gesetzt</summary>
		void Pause() {
			// Disabling the timer stops the Programm calls entirely. Both menus must already
			// exist, because the last line sets their pause checks together.
			Pausiert = !Pausiert;
			Zeitgeber.Enabled = !Pausiert;
			if (!Pausiert) {BGlobals.Pause_Aussetzen = true;}
			BGlobals.BasisHauptMenue.MenuItems[0].MenuItems[0].Checked = BGlobals.BasisKontextMenue.MenuItems[0].Checked = Pausiert;
		}
		/// <summary>Fragt nach dem Lizenzschlüssel; ein gültiger wird gespeichert und hebt die Testversion auf</summary>
		void Lizenz_Eingeben() {
			int L = BGlobals.User_Language - 1;
			// Interaction.InputBox returns an empty string when it is cancelled, so an empty
			// result is treated as a cancel.
			string Schluessel = Interaction.InputBox(BASIS_TEXTE.MessageBoxTexte[L, 0], BASIS_TEXTE.BasisTexte[L, 1], "", -1, -1);
			if (Schluessel == "") {
				return;
			}
			// Only an exact match counts; extra spaces make a key invalid.
			if (Array.IndexOf(Passwort, Schluessel) < 0) {
				MessageBox.Show(BASIS_TEXTE.MessageBoxTexte[L, 1], BASIS_TEXTE.BasisTexte[L, 0], MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// If saving fails, the error goes to the log file but the key still unlocks the
			// current session; only the next start depends on the saved file.
			try {
				Directory.CreateDirectory(BGlobals.Datenordner);
				File.WriteAllText(Lizenzdatei(), Schluessel);
			} catch (Exception e) {
				Ausnahmeprotokollierung(e, true);
			}
			BGlobals.TESTVERSION = false;
			Titeltext();
		}
		string Lizenzdatei() {
			return Path.Combine(BGlobals.Datenordner, "Lizenz.txt");
		}
		string Lizenz_Lesen() {
			try {
				return File.ReadAllText(Lizenzdatei());
			} catch {
				return null;
			}
		}
		protected virtual void PanelOnResize(Object obj, EventArgs ea) {
			Size Gr = BGlobals.FormPanel.ClientSize;
			// Minimizing can leave a zero-sized client area, and a Bitmap cannot be created with a
			// zero dimension, so each side is kept at 1 pixel or more.
			Gr = new Size(Math.Max(1, Gr.Width), Math.Max(1, Gr.Height));
			// The Graphics objects are disposed before the bitmap they draw on is replaced.
			if (BGlobals.BitmapGrafik != null) {BGlobals.BitmapGrafik.Dispose();}
			if (BGlobals.BasisBitmap != null) {BGlobals.BasisBitmap.Dispose();}
			if (BGlobals.GDIPlus != null) {BGlobals.GDIPlus.Dispose();}
			// The back buffer is the size of the panel and is cleared to the form background;
			// PanelOnPaint copies it to the screen.
			BGlobals.BasisBitmap = new Bitmap(Gr.Width, Gr.Height);
			BGlobals.BitmapGrafik = Graphics.FromImage(BGlobals.BasisBitmap);
			BGlobals.BitmapGrafik.Clear(this.BackColor);
			// GDIPlus draws straight onto the panel, and GDIPlusClientSize records the size both
			// surfaces were made for.
			BGlobals.GDIPlus = BGlobals.FormPanel.CreateGraphics();
			BGlobals.GDIPlusClientSize = Gr;
		}
		void PanelOnPaint(Object obj, PaintEventArgs pea) {
			// Only copies the back buffer, so a repaint shows whatever was last drawn into it.
			if (BGlobals.BasisBitmap != null) {pea.Graphics.DrawImage(BGlobals.BasisBitmap, 0, 0);}
		}
		protected virtual void FormOnMove(Object obj, EventArgs ea) {
		}
		protected virtual void PanelOnMouseDown(Object obj, MouseEventArgs mea) {
			// A right click opens the context menu at the click point, in panel coordinates.
			if (mea.Button == MouseButtons.Right) {
				BGlobals.BasisKontextMenue.Show(BGlobals.FormPanel, mea.Location);
			}
		}
		protected virtual void PanelOnMouseMove(Object obj, MouseEventArgs mea) {
		}
		public virtual void MenuCompleteHandler(Object obj, EventArgs ea) {
			// Once a menu closes, clears the help text that the Select handlers put into the
			// status bar.
			BGlobals.StBar.Panels[0].Text = "";
		}
		public virtual void ProgrammMenueOnClick(object obj, EventArgs ea) {
			// Index is the position in the Programm submenu, 0 for Pause and 1 for the licence
			// key; other indices do nothing here.
			switch (((MenuItem)obj).Index) {
				case 0:
					Pause();
					break;
				case 1:
					Lizenz_Eingeben();
					break;
			}
		}
		protected virtual void ProgrammMenueOnPopup(object obj, EventArgs ea) {
		}
		protected virtual void ProgrammMenueOnSelect(object obj, EventArgs ea) {
			// Column 1 of the text table holds the status-bar help for the highlighted entry.
			BGlobals.StBar.Panels[0].Text = BASIS_MENUE_TEXTE.ProgrammMenueTexte[BGlobals.User_Language - 1, ((MenuItem)obj).Index, 1];
		}
		protected virtual void KontextMenueOnClick(Object obj, EventArgs ea) {
			// The cases follow the entry order of KontextMenueTexte; entries 3 and 5 are
			// separators.
			switch (((MenuItem)obj).Index) {
				case 0:
					Pause();
					break;
				case 1:			// Statuszeile ein/aus, das Panel wächst in den freien Raum
					Statuszeile_Anzeige = BGlobals.StBar.Visible = BGlobals.BasisKontextMenue.MenuItems[1].Checked = !Statuszeile_Anzeige;
					break;
				case 2:			// Menueleiste ein/aus
					BGlobals.BasisHauptMenueAnzeige = BGlobals.BasisKontextMenue.MenuItems[2].Checked = !BGlobals.BasisHauptMenueAnzeige;
					// Setting Menu to null hides the menu bar, while the menu object stays in
					// BGlobals for reuse.
					this.Menu = BGlobals.BasisHauptMenueAnzeige ? BGlobals.BasisHauptMenue : null;
					break;
				case 4:
					this.Close();
					break;
			}
		}
		protected virtual void KontextMenueOnPopup(object obj, EventArgs ea) {
		}
		protected virtual void KontextMenueOnSelect(object obj, EventArgs ea) {
			BGlobals.StBar.Panels[0].Text = BASIS_MENUE_TEXTE.KontextMenueTexte[BGlobals.User_Language - 1, ((MenuItem)obj).Index, 1];
		}
		public virtual void HilfeMenueOnClick(Object obj, EventArgs ea) {
		}
		void HilfeMenueOnSelect(object obj, EventArgs ea) {
			BGlobals.StBar.Panels[0].Text = BASIS_MENUE_TEXTE.HilfeMenueTexte[BGlobals.User_Language - 1, ((MenuItem)obj).Index, 1];
		}
		/// <summary>Deutsch / English: Sprache umstellen und Menues neu erzeugen</summary>
		void SpracheOnClick(object obj, EventArgs ea) {
			// The clicked entry's index, 0 or 1, becomes language 1 or 2, and the help language
			// follows the menu language.
			BGlobals.User_Language = BGlobals.Help_Language = ((MenuItem)obj).Index + 1;
			// Rebuilding replaces both menus, so BGlobals holds new menu objects after this call.
			ErzeugeFormMenues(ref BGlobals.BasisHauptMenue, ref BGlobals.BasisKontextMenue, BGlobals.User_Language);
			// If the bar is hidden, the new menu is only stored and appears once the bar is
			// switched on again from the context menu.
			if (BGlobals.BasisHauptMenueAnzeige) {this.Menu = BGlobals.BasisHauptMenue;}
			Titeltext();
		}
		public virtual void BSSensor_Handler(object sender, EventArgs ea) {
			Beschleunigungssensor Sensor = (Beschleunigungssensor)sender;
			Beschleunigung.X = Sensor.X;
			Beschleunigung.Y = Sensor.Y;
			Beschleunigung.Z = Sensor.Z;
		}
		public virtual void Lichtsensor_Handler(object sender, EventArgs ea) {
			Lichtstaerke = ((Lichtsensor)sender).Lux;
		}
		/// <summary>Schreibt die Ausnahme nach stderr und, bei Protokoll, in Fehlerprotokoll.txt. Zeigt keinen Dialog.</summary>
		public void Ausnahmeprotokollierung(Exception e, bool Protokoll) {
			// Always writes to stderr; the file is written only when Protokoll is true.
			Console.Error.WriteLine(e);
			if (!Protokoll) {
				return;
			}
			try {
				Directory.CreateDirectory(BGlobals.Datenordner);
				// Each entry is one line with the local time, a colon and the exception text
				// including its stack trace; failures while logging are swallowed, so this method
				// does not throw.
				File.AppendAllText(Path.Combine(BGlobals.Datenordner, "Fehlerprotokoll.txt"), DateTime.Now + ": " + e + Environment.NewLine);
			} catch {
			}
		}
		public void ThreadSynchroStart() {
			// Monitor is reentrant, so the thread that holds the lock can enter again; every Start
			// needs a matching Ende on the same thread.
			Monitor.Enter(Synchro);
		}
		public void ThreadSynchroEnde() {
			Monitor.Exit(Synchro);
		}
	}
}
