/*
 * Builds a fixed-size about dialog laid out by hand with absolute bounds: a zoomed logo on the
 * left, a product-name label and a read-only multi-line description on the right, and an OK
 * button. The three content controls are public and start empty, so the caller fills them before
 * showing the dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace zenraTra {
	/// <summary>Infobox: Produktname, Logo und Beschreibung</summary>
	public class ABOUTBOX : Form {
		public Label labelProductName;
		public PictureBox logoPictureBox;
		public TextBox textBoxDescription;
		Button okButton;
		// Konstruktor der Klasse ABOUTBOX
		public ABOUTBOX() {
			this.SuspendLayout();
			this.ClientSize = new Size(420, 260);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
			logoPictureBox = new PictureBox();
			logoPictureBox.SetBounds(10, 10, 120, 200);
			logoPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
			labelProductName = new Label();
			labelProductName.SetBounds(140, 10, 270, 24);
			textBoxDescription = new TextBox();
			textBoxDescription.SetBounds(140, 40, 270, 170);
			textBoxDescription.Multiline = true;
			textBoxDescription.ReadOnly = true;
			okButton = new Button();
			okButton.SetBounds(330, 222, 80, 28);
			okButton.Text = "OK";
			// Setting DialogResult lets the button close the dialog when it is shown modally, and
			// AcceptButton makes Enter press it.
			okButton.DialogResult = DialogResult.OK;
			this.AcceptButton = okButton;
			this.Controls.AddRange(new Control[] {logoPictureBox, labelProductName, textBoxDescription, okButton});
			this.ResumeLayout(false);
		}
	}
}
