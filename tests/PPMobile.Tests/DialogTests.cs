using System.Linq;
using System.Windows.Forms;
using PPM;
using Xunit;

namespace PPMobile.Tests {
	public class DialogTests {
		/// <summary>
		/// Searches child controls recursively and takes the first match; a misspelt name makes the
		/// indexing throw instead of returning null.
		/// </summary>
		static T Feld<T>(Form F, string Name) where T : Control {
			return (T)F.Controls.Find(Name, true)[0];
		}
		/// <summary>
		/// Index i counts items of the first top-level menu, so reordering that menu shifts every
		/// index these tests use.
		/// </summary>
		static MenuItem ProgrammMenue(PERPETUUM_MOBILE F, int i) {
			return F.BGlobals.BasisHauptMenue.MenuItems[0].MenuItems[i];
		}
		// öffnet den Dialog wie der Benutzer über den Menuepunkt Einstellungen
		static PPMOBILE_DIALOG Oeffnen(PERPETUUM_MOBILE F) {
			ProgrammMenue(F, 5).PerformClick();
			return F.PPMobile_Dialog;
		}

		[Fact]
		public void Dialog_aus_dem_Menue_einmal_offen_Uebernehmen_aendert_die_Einstellung() {
			using (var F = Testumgebung.Fenster()) {
				F.Show();
				F.PPMGlobals.Kugel_v = 3;
				PPMOBILE_DIALOG D = Oeffnen(F);
				Assert.True(D.Visible);
				// A second menu click while the dialog is open must hand back the same instance
				// rather than a new dialog.
				Assert.Same(D, Oeffnen(F));
				Assert.Equal(3m, Feld<NumericUpDown>(D, "Kugel_v").Value);
				Feld<NumericUpDown>(D, "Kugel_v").Value = 7;
				// Cleared first so the assertion below shows that Uebernehmen itself sets PPM_Init
				// back to 1.
				F.PPMGlobals.PPM_Init = 0;
				Feld<Button>(D, "Uebernehmen").PerformClick();
				Assert.Equal(7, F.PPMGlobals.Kugel_v);
				Assert.Equal(1, F.PPMGlobals.PPM_Init);
				// Kugelgröße 20 statt 10 wirkt ohne Größenänderung des Fensters
				Testumgebung.Laufen(300);
				// Diameters are read after a run, so the later comparison starts from sizes the
				// window has actually used.
				int d_alt = F.PPMGlobals.Kugel_d_min, Decke_alt = Testumgebung.Kugeln(F).Max(K => K.Kugel_d_Decke);
				Feld<NumericUpDown>(D, "KgGrFaktor").Value = 20;
				Feld<Button>(D, "Uebernehmen").PerformClick();
				Testumgebung.Laufen(300);
				// Factor 20 doubles the size and the extra 1 allows for rounding, e.g. a d_alt of
				// 13 may become 26 or 27.
				Assert.InRange(F.PPMGlobals.Kugel_d_min, 2 * d_alt, 2 * d_alt + 1);
				// Comparing the smallest new diameter with the largest old one shows that every
				// ball grew, not just some.
				Assert.True(Testumgebung.Kugeln(F).Min(K => K.Kugel_d_Decke) > Decke_alt);
				Feld<Button>(D, "Abbrechen").PerformClick();
				// Abbrechen closes the dialog and clears the window's reference to it.
				Assert.Null(F.PPMobile_Dialog);
			}
		}

		[Fact]
		public void Testversion_hoechstens_3_Kugeln_kein_Blocker_keine_Raumgrafik_0() {
			using (var F = Testumgebung.Fenster()) {
				F.Show();
				F.BGlobals.TESTVERSION = true;
				F.PPMGlobals.Raumgrafik = 2;
				PPMOBILE_DIALOG D = Oeffnen(F);
				// With TESTVERSION set before opening, the ball count is capped at 3 and the
				// blocker cannot be switched on.
				Assert.Equal(3m, Feld<NumericUpDown>(D, "Kugelmax").Maximum);
				Assert.False(Feld<CheckBox>(D, "Mit_Blocker").Enabled);
				ComboBox Rg = Feld<ComboBox>(D, "Raumgrafik");
				Assert.Equal(4, Rg.Items.Count);
				Rg.SelectedIndex = 0;
				Feld<Button>(D, "Uebernehmen").PerformClick();
				// Index 0 maps to Raumgrafik 1 here, so the test version list starts at 1 and 0 is
				// not offered.
				Assert.Equal(1, F.PPMGlobals.Raumgrafik);
			}
		}

		[Fact]
		public void Blocker_schaltet_Showablauf_aus() {
			using (var F = Testumgebung.Fenster()) {
				F.Show();
				F.BGlobals.TESTVERSION = false;
				F.PPMGlobals.Mit_Blocker = false;
				PPMOBILE_DIALOG D = Oeffnen(F);
				// Set only after the dialog has read its values, so the assertion shows that OK
				// with the blocker checked turns a running show off.
				F.PPMGlobals.Showablauf = true;
				Assert.True(Feld<CheckBox>(D, "Mit_Blocker").Enabled);
				Feld<CheckBox>(D, "Mit_Blocker").Checked = true;
				Feld<Button>(D, "OK").PerformClick();
				Assert.True(F.PPMGlobals.Mit_Blocker);
				Assert.False(F.PPMGlobals.Showablauf);
				Assert.Null(F.PPMobile_Dialog);
			}
		}

		[Fact]
		public void Menuewahl_bei_offenem_Dialog_wird_vom_Uebernehmen_nicht_zurueckgesetzt() {
			using (var F = Testumgebung.Fenster()) {
				F.Show();
				F.BGlobals.TESTVERSION = true;
				F.PPMGlobals.Raumgrafik = 1;
				F.PPMGlobals.Positionsmodus = 1;
				PPMOBILE_DIALOG D = Oeffnen(F);
				// Menu choices made while the dialog stays open must not be overwritten by the
				// values the dialog read when it opened.
				ProgrammMenue(F, 3).MenuItems[3].PerformClick();		// Raumgrafik 3
				ProgrammMenue(F, 4).MenuItems[1].PerformClick();		// Zuschauerposition 2
				Feld<Button>(D, "Uebernehmen").PerformClick();
				Assert.Equal(3, F.PPMGlobals.Raumgrafik);
				Assert.Equal(2, F.PPMGlobals.Positionsmodus);
				// Uebernehmen setzt die Menuechecks wie die Menuehandler
				Feld<ComboBox>(D, "Raumgrafik").SelectedIndex = 1;			// Testversion: Raumgrafik 2
				Feld<Button>(D, "Uebernehmen").PerformClick();
				Assert.Equal(2, F.PPMGlobals.Raumgrafik);
				// The main menu and the context menu (item 7) must both show the check moved from
				// Raumgrafik 3 to 2.
				Assert.True(ProgrammMenue(F, 3).MenuItems[2].Checked);
				Assert.False(ProgrammMenue(F, 3).MenuItems[3].Checked);
				Assert.True(F.BGlobals.BasisKontextMenue.MenuItems[7].MenuItems[2].Checked);
			}
		}
	}
}
