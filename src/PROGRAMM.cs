/*
 * Entry point: runs the main form on a single-threaded apartment thread.
 */
using System;
using System.Windows.Forms;

namespace PPM {
	/// <summary>Startklasse des Perpetuum mobile</summary>
	static class PROGRAMM {
		[STAThread]
		static void Main() {
			Application.Run(new PERPETUUM_MOBILE());
		}
	}
}
