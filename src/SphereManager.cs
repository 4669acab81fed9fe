/*
 * Keeps the displayed balls as a singly linked list headed by First and draws one frame per call
 * to Ausgabe. The constructor runs Init_Kugelform, then Kugelform (which calls Objektnummer) to
 * set the size forms and object numbers, and then creates the first ball. Each Ausgabe call
 * removes eliminated or surplus balls and lets every ball update its data, bitmap and screen
 * position. It then orders the balls by depth in Sortieren, plays their sounds, draws through one
 * of three output paths, waits if needed and appends new balls. Entfernen, MM_Klang, DS_Play and
 * Bitmap_Ueberlagerung read the field Kugel as their current ball instead of taking a parameter,
 * so each call depends on where Kugel points at that moment. Settings and per-frame flags sit in
 * the shared PPMGlobals object, which this class both reads and writes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Media;
using System.Windows.Forms;
using zenraTra;
using Point3D = zenraTra.BASIS_GLOBALS.Point3D;

namespace PPM
{
    //*****************
    //Klasse SphereManager
    //*****************
    [CLSCompliant(true)]
    public class SphereManager
    {


        //#######################################
        #region //Deklaration von globalen Objekten
        //#######################################


        BASIS_GLOBALS BGlobals;

                    
        /// <summary>
        /// Shared settings object, which this class also changes. The constructor adjusts
        /// KgGrvariabel, Kugelform raises Kugel_d_min to at least 11 and Showablaufverw moves the
        /// viewer in SrD. Ausgabe clears neue_Ballbewegung, Neue_Drehachse, Neue_Rotation and
        /// neuer_Umgebungslichtwert at the end of every frame.
        /// </summary>
        PPMOBILE_GLOBALS PPMGlobals;

        
        /// <summary>
        /// Owner object. It supplies PPM_Aufruf_Anz, which divides every per-call step, the running
        /// PPM_Sekunden counter, the Pause_Merker flag and the drawing and showroom procedures.
        /// </summary>
        public PPMOBILE PPMobile;


        //###############
        #endregion //Deklaration von globalen Objekten
        //###############


        //####################################
        #region //Deklaration von globalen Variablen
        //####################################


        //Ein- u. Ausgabeparameter:
        //=========================
        public SphereShowroom ShowState;

        //Ausgabeparameter:
        //=================
        public Ball First;
        /// <summary>
        /// Set to true by the constructor or Ausgabe when either catches an exception; nothing in
        /// this class sets it back to false after construction.
        /// </summary>
        public bool Fehler;

        //Laufvariablen:
        //==============
        Ball Kugel;

        //Vergleichsvariablen:
        //====================
        int HzSekunden;
        /// <summary>
        /// Form index of the most recently appended ball. Ausgabe advances it before each new ball
        /// and wraps it to 0 at Kugelform_Anz, so new balls cycle through the forms.
        /// </summary>
        int Kgform = 0;
        /// <summary>
        /// Direction of the viewer sweep in position mode 3: true moves toward Raumtiefe.Y, false
        /// back toward Raumtiefe.X.
        /// </summary>
        bool zPos_plus;
        /// <summary>
        /// Set during Ausgabe's data pass when any ball reports Block; while it is true no new ball
        /// is created in that frame.
        /// </summary>
        bool Kugel_an_Blocker;
        /// <summary>
        /// True when the current frame rebuilds the showroom. Entfernen then skips its direct
        /// background restore, Bitmap_Grafikausgabe widens its area to the whole KugelRect, and
        /// Bildschirm_Grafikausgabe composes one full image instead of drawing patches.
        /// </summary>
        bool neuer_Showraum;
        /// <summary>
        /// Counts the changes of PPMobile.PPM_Sekunden seen by Ausgabe since the last ball was
        /// appended. It gates ball creation in blocker mode and drops to 0 when a ball is added or
        /// when the seconds counter reads 0.
        /// </summary>
        int Sek_ohne_Blocker = 0;

        //perm. Werte:
        //============
        int Kugelform_Anz;       //Anzahl der Kugelgrößenformen
        /// <summary>
        /// Temporary Graphics used by Rotation_seriell and Bitmap_Ueberlagerung; each creates it,
        /// draws with it, disposes it and sets the field back to null.
        /// </summary>
        Graphics HzGrBitmap;

        //Grafische Objekte:
        //==================
        Bitmap DD_Ausgabebitmap;
        /// <summary>
        /// Graphics over DD_Ausgabebitmap. Both are rebuilt in every frame that needs them, and the
        /// previous pair is disposed first.
        /// </summary>
        Graphics DD_Ausgabegrafik;
        /// <summary>
        /// Screen area holding ball images drawn by Bitmap_Grafikausgabe in the previous frame. The
        /// next frame joins it to its own area, so the old images are painted over with background.
        /// </summary>
        Rectangle DD_AusgabeRect;

        /// <summary>
        /// Vector returned by Draw_Objekt for the head of the list in Rotation; Showablaufverw
        /// copies it into ZuschauerB_v in position mode 4. It starts as (0, 0, 1).
        /// </summary>
        Point3D First_World_Vektor;


        //###############
        #endregion //Deklaration von globalen Variablen
        //###############


        //Felder:
        //=======
        public int[][] FormDiameters;
        /// <summary>
        /// Per form, the size passed to the Ball constructor for balls of that form; filled by
        /// Kugelform.
        /// </summary>
        int[] Kugel_d_Decke_Arr;
        /// <summary>
        /// Largest entry of Kugel_d_Decke_Arr, but never below Kugel_d_min; it is passed to every
        /// new Ball.
        /// </summary>
        int Kugel_d_Decke_max;
        /// <summary>
        /// Object number per form, chosen through Objektnummer. Rotation passes
        /// ObjectNumbers[Kugel.Kugelform] to Draw_Objekt.
        /// </summary>
        public int[] ObjectNumbers;

        //Objektvariable:
        //===============
        public int FormBitmapCount;       //Anzahl der möglichen Standbilder für jede Kugelgröße (=840/Anzahl-Kugelformen)
        /// <summary>
        /// Number of balls in the list. It is kept in step by the constructor, Entfernen and
        /// Ausgabe's creation loop, and Sortieren uses it as its number of selection passes.
        /// </summary>
        public int Kugel_Anz;




        //**********
        //Konstruktor zur Kugelerzeugung
        //**********
        public SphereManager(BASIS_GLOBALS BasisGlobals, PPMOBILE_GLOBALS PPMobileGlobals, PPMOBILE PPM)
        {
            // Order matters. Init_Kugelform sizes the arrays that Kugelform fills, and the first
            // Ball reads Kugel_d_Decke_Arr[0], so both must run before it. Any exception sets
            // Fehler, shows a message and is passed to Ausnahmeprotokollierung, so the caller
            // should check Fehler after construction.
            this.BGlobals = BasisGlobals;
            this.PPMGlobals = PPMobileGlobals;

            this.PPMobile = PPM;


            try {


                First = null;
                Fehler = false;
                zPos_plus = true;

                HzSekunden = Kgform = Sek_ohne_Blocker = 0;

                First_World_Vektor.X = First_World_Vektor.Y = 0;
                First_World_Vektor.Z = 1;


                //Verwaltung Kugelgrößenwechsel
                if (PPMGlobals.KgGrvariabel != 0) {

                    //Erste Kugelform um 1 erhöhen
                    PPMGlobals.KgGrvariabel = PPMGlobals.KgGrvariabel + 1;

                    //Erste Kugelform ggf. neu einstellen
                    if ((PPMGlobals.KgGrvariabel > 4) || (PPMGlobals.KgGrvariabel < 1)) {
                        // The value lives in the shared PPMGlobals, so each new SphereManager
                        // advances the size-variation mode by one. 1 becomes 2, 4 becomes 5 and
                        // wraps to 1, and any negative value also ends at 1; 0 leaves variation
                        // off.
                        PPMGlobals.KgGrvariabel = 1;
                    }
                }


                Init_Kugelform();
                Kugelform();  //Kugelform erstellen


                //Erste Kugel erzeugen:
                First = new Ball(BGlobals, PPMGlobals, this, null, true, 0, Kugel_d_Decke_Arr[0], Kugel_d_Decke_max);

                //Aktuelle Kugelanzahl einstellen
                Kugel_Anz = 1;

                First.Next = null;


                //######################
                //Erste Kugel ausgeben:
                //======================
                Point3D GrundPos, WVektor;

                // Half the width and height of KugelRect, which is its centre measured from its
                // own top-left corner. The sound is placed there at depth 0 with zero movement.
                GrundPos.X = (PPMGlobals.KugelRect.Right - PPMGlobals.KugelRect.Left) / 2;
                GrundPos.Y = (PPMGlobals.KugelRect.Bottom - PPMGlobals.KugelRect.Top) / 2;
                GrundPos.Z = 0;

                WVektor.X = WVektor.Y = WVektor.Z = 0;

                //Sound-Objekt (1. Kugel):
                if (PPMGlobals.DSound != null) {
                    // Klangausgabe plays the same index 9 from the same point whenever the list is
                    // empty.
                    PPMGlobals.DSound.Sound_Play(9, false, false, true, GrundPos, WVektor);
                }


                // Created last, so an exception earlier in the constructor leaves ShowState null
                // while First may already be set.
                ShowState = new SphereShowroom(BGlobals, PPMGlobals, PPMobile);


            //Fehlerbehandlung:
            //-----------------
            } catch (Exception xc) {
                
                this.Fehler = true;
                
                System.Media.SystemSounds.Exclamation.Play();
                // User_Language is used as a 1-based row index into the text tables, so 1 selects
                // row 0.
                System.Windows.Forms.MessageBox.Show(PPM_TEXTE.MessageBoxTexte2[BGlobals.User_Language - 1, 0], PPM_TEXTE.ProjektTexte[BGlobals.User_Language - 1, 0], MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                BGlobals.BPrj.Ausnahmeprotokollierung(xc, true);
            }
        }


        //**********
        //Destruktor
        //**********
        ~SphereManager()
        {

        //Bitmaps freigeben, Graphikobjekte freigeben

            if (DD_Ausgabebitmap != null)
                DD_Ausgabebitmap.Dispose();

            // The finalizer releases the output bitmap, its Graphics and the temporary Graphics,
            // then walks the list and disposes each ball's BmKugel and BmKugelAlt. In this class
            // the BmAusgabe patches are released by Grafikausgabe_Ende and Bitmap_Ueberlagerung
            // instead.
            if (DD_Ausgabegrafik != null)
                DD_Ausgabegrafik.Dispose();

            if (HzGrBitmap != null)
                HzGrBitmap.Dispose();


            //Kugelliste durchgehen, Werte neu einstellen:
            Kugel = First;

            while (Kugel != null) {

                //Kugel-Bitmap freigeben:
                if (Kugel.BmKugelAlt != null)
                    Kugel.BmKugelAlt.Dispose();

                if (Kugel.BmKugel != null)
                    Kugel.BmKugel.Dispose();


                //Nächste Kugel:
                Kugel = Kugel.Next;
            }
        }




        //#############################
        #region //Kugelverwaltung
        //#############################




        //**********
        //Kugelform initialisieren
        //**********
        void Init_Kugelform()
        {

            // Number of size forms: 8 with the ball blocker, otherwise one form for every two
            // allowed balls, rounded up and capped at 8. For example, Kugelmax 5 gives (5 - 1) / 2
            // + 1 = 3 forms, and Kugelmax 20 gives 10, which is cut to 8.
            if (PPMGlobals.Mit_Blocker)
                Kugelform_Anz = 8; //mit Ballblocker
            else
                Kugelform_Anz = (PPMGlobals.Kugelmax - 1) / 2 + 1; //ohne Ballblocker

            //mit Ballblockerfeld
            if (Kugelform_Anz > 8)
                Kugelform_Anz = 8;

            // The 840 frame sizes are split evenly over the forms: 8 forms give 105, 3 give 280
            // and 1 gives 840. The count is therefore at least 105, so the divisions by
            // FormBitmapCount - 1 in Kugelform and Rotation never divide by zero.
            FormBitmapCount = 840 / Kugelform_Anz;

            //Neue Felder mit dem angepassten Vektor 1. Dim. bilden:
            FormDiameters = new int[Kugelform_Anz][];

            // Jagged array with one row per form and one diameter per frame size; Kugelform fills
            // it.
            for(int i = 0; i < Kugelform_Anz; i++)
                FormDiameters[i] = new int[FormBitmapCount];


            // Both arrays are indexed by form number, the same index that Kgform and each Ball's
            // Kugelform hold.
            Kugel_d_Decke_Arr = new int[Kugelform_Anz];
            ObjectNumbers = new int[Kugelform_Anz];
        }


        //**********
        //Durchmesser- und Deckenabstandfeld initialisieren:
        //**********
        void Kugelform()
        {
            // For each form this picks a size multiplier k and derives a base diameter, min + min
            // * k / Kugelform_Anz, in integer arithmetic. From the base it derives the room-scaled
            // size for Kugel_d_Decke_Arr and a FormDiameters row that grows linearly. It also
            // gives each form an object number: the first comes from Objektnummer's first-pass
            // rules, each later one from its successor rules.
            int i, j, k, Obj_Nr;

            // Eight slots are enough because Init_Kugelform caps Kugelform_Anz at 8.
            int[] Sh_Dm_Kgmin = new int [8];  //Array für Durchmesser


            //Mindestkugelgröße sicherstellen:
            //=====================================
            PPMGlobals.Kugel_d_min = Math.Max(PPMGlobals.Kugel_d_min, 11);

            // Starting at the raised minimum keeps the maximum at least Kugel_d_min even if every
            // scaled size came out smaller.
            Kugel_d_Decke_max = PPMGlobals.Kugel_d_min;


            //Kugelform erstellen:
            //====================
            Obj_Nr = Objektnummer(PPMGlobals.Objekt_Art, true, 0);

            for(i=0; i<Kugelform_Anz; i++) {

                //Kugelgrößenvariabilität ermitteln
                //=================================
                if (PPMGlobals.KgGrvariabel != 0) {
                    // With variation on, form i normally grows by i / Kugelform_Anz of the
                    // minimum. Modes 2, 3 and 4 instead give the largest factor, k = Kugelform_Anz
                    // (double size), to forms whose object number lies in 0-3, 4-7 or 8 and above.
                    // With variation off every form uses k = 0.
                    k = i;

                    if (PPMGlobals.KgGrvariabel == 2 && Obj_Nr < 4)
                        k = Kugelform_Anz;

                    if (PPMGlobals.KgGrvariabel == 3 && Obj_Nr > 3 && Obj_Nr < 8)
                        k = Kugelform_Anz;

                    if (PPMGlobals.KgGrvariabel == 4 && Obj_Nr > 7)
                        k = Kugelform_Anz;
                }
                else
                    k = 0;

                // Example: Kugel_d_min 20, Kugelform_Anz 4 and k 2 give a base of 20 + 40 / 4 =
                // 30. With Raumfaktor 1 that becomes (int)(30 * 1.6) = 48.
                Kugel_d_Decke_Arr[i] = (int)(((float)(PPMGlobals.Kugel_d_min + PPMGlobals.Kugel_d_min * k / Kugelform_Anz)) * (PPMGlobals.Raumfaktor * 0.6f + 1d));
                Sh_Dm_Kgmin[i] = PPMGlobals.Kugel_d_min + PPMGlobals.Kugel_d_min * k / Kugelform_Anz;
                ObjectNumbers[i] = Obj_Nr;

                if (Kugel_d_Decke_Arr[i] > Kugel_d_Decke_max)
                    Kugel_d_Decke_max = Kugel_d_Decke_Arr[i];


                // Row i runs linearly from the base diameter at j = 0 to base * (1 + 0.6 *
                // Raumfaktor) at the last index. Example: base 30, Raumfaktor 1 and
                // FormBitmapCount 210 give 30 at j = 0 and 30 + 0.6 * 209 * 30 / 209 = 48 at j =
                // 209.
                for(j=0; j<FormBitmapCount; j++)
                    FormDiameters[i][j] = (int)(Sh_Dm_Kgmin[i] + PPMGlobals.Raumfaktor * 0.6f * j * Sh_Dm_Kgmin[i] / (FormBitmapCount - 1));


                // The next form gets the successor of the current number, so the forms step
                // through the sequence that belongs to Objekt_Art.
                Obj_Nr = Objektnummer(PPMGlobals.Objekt_Art, false, Obj_Nr);

            }
        }


        //**********
        //Objektnummer ermittelt:
        //**********
        int Objektnummer(int Objekt_Art, bool Erstes, int Obj_Nr)
        {

            // On the first call this draws a random start number from the range that belongs to
            // Objekt_Art. On later calls the next number follows from the previous one with no
            // randomness. Any Objekt_Art outside 1 to 6 behaves like 7.
            if (Erstes) { //1. Durchlauf
                switch (Objekt_Art)
                {
                    //Zufall (Kugel oder Wand):
                    case 1:
                        Obj_Nr = BGlobals.rand.Next(4);     //0-3
                        break;

                    //Manipuliert (Kugel oder Wand):
                    case 2:
                        Obj_Nr = BGlobals.rand.Next(4) + 4; //4,5,6,7
                        break;

                    //Programmiert (Kugel oder Wand):
                    case 3:
                        Obj_Nr = BGlobals.rand.Next(8);     //0-7
                        break;

                    //Programmiert und manip. (Kugel oder Wand):
                    case 4:
                        Obj_Nr = BGlobals.rand.Next(4) + 8; //8-11
                        break;

                    //Zufall, Programm. oder Manipul. (Hintergrund):
                    case 5:
                        // Values 4-5 are drawn again from 0-3 and 6-7 from 8-11, so the first
                        // number never lies in 4-7; it ends in 0-3 or 8-11.
                        Obj_Nr = BGlobals.rand.Next(12);
                        if (Obj_Nr > 3 && Obj_Nr < 6)
                            Obj_Nr = BGlobals.rand.Next(4);

                        if (Obj_Nr > 5 && Obj_Nr < 8)
                            Obj_Nr = BGlobals.rand.Next(4) + 8;

                        break;

                    //Manipuliert, Programm. oder Zufall (Hintergrund):
                    case 6:
                        Obj_Nr = BGlobals.rand.Next(8) + 4;   //4-11
                        break;

                    //Programm. oder Zufall (Hintergrund):
                    case 7: default:
                        Obj_Nr = BGlobals.rand.Next(12);
                        break;
                }

            } else { //Weitere Durchläufe:
                // Successor rules, traced. Case 1 cycles 0, 1, 2, 3; case 2 cycles 4 to 7; case 4
                // cycles 8 to 11.
                switch (Objekt_Art)
                {
                    //Zufall (Kugel oder Wand):
                    case 1:
                        Obj_Nr = (Obj_Nr + 1) % 4;  //0-3
                        break;

                    //Manipuliert (Kugel oder Wand):
                    case 2:
                        Obj_Nr++;
                        if (Obj_Nr > 7) Obj_Nr = 4; //4-7
                        break;

                    //Programmiert (Kugel oder Wand):
                    case 3:
                        // Alternates between the halves 0-3 and 4-7, with the upper half moving on
                        // one place each visit. Starting at 2 the sequence is 2, 7, 3, 4, 0, 5, 1,
                        // 6, 2.
                        Obj_Nr = (Obj_Nr + 4) % 8;
                        if (Obj_Nr > 3 && Obj_Nr < 8) {
                            Obj_Nr++;
                            if (Obj_Nr > 7) Obj_Nr = 4;  //4-7
                        }
                        break;

                    //Programmiert und manip. (Kugel oder Wand):
                    case 4:
                        Obj_Nr++;
                        if (Obj_Nr > 11) Obj_Nr = 8; //8-11
                        break;

                    //Zufall, Programm. oder Manipul. (Hintergrund):
                    case 5:
                        // Alternates between 0-3 and 8-11 and never yields 4-7. Starting at 0 the
                        // sequence is 0, 9, 1, 10, 2, 11, 3, 8, 0; for example, 0 goes to 4, is
                        // lifted to 8 and then moved on to 9.
                        Obj_Nr = (Obj_Nr + 4) % 12;
                        if (Obj_Nr > 3 && Obj_Nr < 8)
                            Obj_Nr = Obj_Nr + 4;

                        if (Obj_Nr > 7 && Obj_Nr < 12) {
                            Obj_Nr++;
                            if (Obj_Nr > 11) Obj_Nr = 8;
                        }
                        break;

                    //Manipuliert, Programm. oder Zufall (Hintergrund):
                    case 6:
                        // Flips between a value and the one four apart. 4 gives 8, and 8 gives 0,
                        // which is lifted to 4; likewise 7 gives 11, and 11 gives 3, which is
                        // lifted to 7.
                        Obj_Nr = (Obj_Nr + 4) % 12;
                        if (Obj_Nr < 4)
                            Obj_Nr = Obj_Nr + 4;
                        break;

                    //Programm. oder Zufall (Hintergrund):
                    case 7: default:
                        // Steps by four through 0-3, 4-7 and 8-11, moving on one place on each
                        // visit to 8-11. Starting at 0 the sequence is 0, 4, 9, 1, 5, 10, 2, 6,
                        // 11, 3, 7, 8, 0.
                        Obj_Nr = (Obj_Nr + 4) % 12;
                        if (Obj_Nr > 7 && Obj_Nr < 12) {
                            Obj_Nr++;
                            if (Obj_Nr > 11) Obj_Nr = 8;
                        }
                        break;
                }
            }

            return Obj_Nr;
        }


        //#############Ende: Kugelverwaltung
        #endregion //Kugelverwaltung
        //#############################





        //#################################
        #region //Graphikausgabe
        //#################################


        
        //**********
        //Daten der Kugeln holen und Graphikausgabe
        //**********
        public void Ausgabe(bool KgSchritt, int Showraum_neu_zeichnen)
        {
            

            // One frame, in a fixed order. Removal runs first, so later loops see only live balls;
            // then come the data pass, the showroom, per-ball bitmaps and positions, and
            // Sortieren. Sortieren must come before any drawing because it sets Ausgeben, Loeschen
            // and the list. Then come the sounds, the drawing, the wait, and last the creation of
            // new balls, which are drawn from the next frame on. A Showraum_neu_zeichnen above 0
            // forces a showroom redraw, and the value 2 also sets Showraum's second argument.
            try {
                 
                // Sortieren fills this front to back and ends it with a null entry, so it needs
                // one slot more than the ball limit PPMKUGELMAX_ANZ.
                Ball[] KgListe = new Ball [this.PPMGlobals.PPMKUGELMAX_ANZ + 1];
                int LIndex = 0;  //KgListe-Array-Index
                


                //#####################
                //Ausgeschiedene und überzählige Kugeln löschen
                //#####################
                
                Kugel = First;
                
                while (Kugel != null) {
                    
                    // Entfernen works on the cursor Kugel and leaves it on the removed ball's
                    // successor, so the else branch advances only when nothing was removed.
                    // Without the blocker, surplus balls are taken from the front of the list:
                    // with Kugelmax 3 and five balls, the first two go and the rest stay.
                    if (Kugel.Eliminated || (this.PPMGlobals.Mit_Blocker == false && this.Kugel_Anz > this.PPMGlobals.Kugelmax)) {
                        
                        //Die vorhandene Kugel entfernen:
                        Entfernen();
                        
                    } else
                        Kugel = Kugel.Next;
                }



                //#####################
                //Daten der vorhandenen Kugeln holen
                //#####################

                Kugel_an_Blocker = false;
                
                // Ball data is refreshed only when Kugel_v is above 0 or Bbw_BSSensor is set;
                // otherwise the balls keep last frame's data but are still drawn.
                if (this.PPMGlobals.Kugel_v > 0 || this.PPMGlobals.Bbw_BSSensor) {
                    
                    //Von vorne anfangen:
                    Kugel = First;

                    // Steps exactly Kugel_Anz times from First, which relies on Kugel_Anz matching
                    // the list length after the removal pass.
                    for(int i = 0; i < Kugel_Anz; i++) {

                        //Neue Messung der Startzeit wegen Schwerkraft erlauben
                        if (this.PPMGlobals.Mit_Schwerkraft == false || this.PPMobile.Pause_Merker == true)
                            Kugel.Sk_Startzeit_Init = true;

                        Kugel.Daten(KgSchritt);
                        
                        if (Kugel.Block == true)
                            Kugel_an_Blocker = true;

                        Kugel = Kugel.Next;
                    }
                }


                // Pause_Merker has been used in the loop above; both flags are cleared once per
                // frame, even when the data pass was skipped.
                PPMobile.Pause_Merker = false;
                PPMGlobals.neue_Ballbewegung = false;


                //#################
                //Showraum ausgeben und Sound-Ausgabe if Showablauf
                //#################
                
                if (Showraum_neu_zeichnen > 0 || this.PPMGlobals.Grafikausgabemodus == 2 || PPMGlobals.Positionsmodus == 3 || PPMGlobals.Positionsmodus == 4 || PPMGlobals.neuer_Umgebungslichtwert == true) {
                   
                    //Default:
                    //========
                    Showablaufverw(Showraum_neu_zeichnen);

                } else {
                    
                    // Cleared here so that this frame's output methods, and Entfernen in the next
                    // frame, treat the screen as unchanged.
                    neuer_Showraum = false;
                }
                

                //#####################
                //Regelverwaltung der einzelnen Kugeln
                //#####################
                Kugel = First;

                while (Kugel != null) {

                    // Each ball prepares its bitmap and screen position before Sortieren, which
                    // reads GrafikPos and Diameter for its cover test.
                    Kugel.Bitmap();
                    Kugel.GrafikPos_3D();

                    //Nächste Kugel:
                    Kugel = Kugel.Next;
                }



                //#####################
                //Kugeln in Reihenfolge ihrer Entfernung sortieren
                //#####################

                if (Kugel_Anz > 0)
                    Sortieren(KgListe, ref LIndex);
                else
                    LIndex = -1;



                //#####################
                //Klänge abspielen
                //#####################
                Klangausgabe();



                //######################
                //Bitmaps ausgeben
                //######################
                
                if (this.PPMGlobals.Grafikausgabemodus == 2)
                    Basisbitmap_Grafikausgabe(KgListe, LIndex);

                else if (this.PPMGlobals.Grafikausgabemodus == 1)
                    Bildschirm_Grafikausgabe(LIndex, KgListe);

                else
                    Bitmap_Grafikausgabe(KgListe, LIndex);

                Wartezeit(LIndex);




                //Anzahl Sekunden ohne Blockerfeldberührung ermitteln:
                if (PPMobile.PPM_Sekunden != HzSekunden) {

                    // Sek_ohne_Blocker grows by one each time the seconds counter changes to a
                    // positive value and drops to 0 when it reads 0.
                    HzSekunden = PPMobile.PPM_Sekunden;

                    if (PPMobile.PPM_Sekunden > 0)
                        Sek_ohne_Blocker++;
                    else
                        Sek_ohne_Blocker = 0;
                }


                //######################
                //Neue Kugel erstellen:
                //======================
                if (Kugel_an_Blocker == false) {

                    // Example with the blocker: Kugel_v 1 or 2 needs max(1, 4 - 1) = 3 counted
                    // seconds, Kugel_v 3 needs 2, and 5 or more needs 1. Appending resets
                    // Sek_ohne_Blocker, so the blocker branch adds at most one ball per frame. The
                    // first two conditions fill the list to 1 or to Kugelmax at once.
                    while ((Kugel_Anz < 1) ||
                           
                           (Kugel_Anz < PPMGlobals.Kugelmax && PPMGlobals.Mit_Blocker == false) ||
                           
                           (PPMGlobals.Mit_Blocker && (PPMGlobals.Kugel_v != 0) && (Kugel_Anz < PPMGlobals.PPMKUGELMAX_ANZ) &&
                            Sek_ohne_Blocker >= Math.Max(1, 4 - (PPMGlobals.Kugel_v + 1) / 2))) {

                        //Gewünschte Kugelform ermitteln:
                        //===============================
                        if ((Kgform = Kgform + 1) >= Kugelform_Anz)
                            Kgform = 0;


                        //###########################
                        //Die neue Kugelinstanz erzeugen:
                        //===========================
                        Kugel = new Ball(BGlobals, PPMGlobals, this, First, false, Kgform, Kugel_d_Decke_Arr[Kgform], Kugel_d_Decke_max);

                        // The new ball is appended at the tail by walking from First, so the list
                        // keeps creation order with the oldest ball at the front.
                        if (Kugel != null) {

                            if (First != null) {

                                //Ab zur letzten Kugel:
                                var HzKugel = First;
                                while (HzKugel.Next != null)
                                    HzKugel = HzKugel.Next;

                                //Und Kugel verketten:
                                HzKugel.Next = Kugel;

                            } else
                                First = Kugel;  //erste Kugel

                            //Aktuelle Kugelanzahl erhöhen
                            Kugel_Anz++;

                            //ZÄhler Sek_ohne_Blocker rücksetzen:
                            this.Sek_ohne_Blocker = 0;


                        } else
                            //Sound:
                            System.Media.SystemSounds.Question.Play();
                    }
                }


                // These flags are cleared only after every ball has been drawn with them; an
                // exception before this point leaves them set for the next frame.
                this.PPMGlobals.Neue_Drehachse = false;
                this.PPMGlobals.Neue_Rotation = false;
                this.PPMGlobals.neuer_Umgebungslichtwert = false;


            //Fehlerbehandlung:
            //-----------------
            } catch (Exception xc) {
                
                this.Fehler = true;
                
                System.Media.SystemSounds.Exclamation.Play();
                System.Windows.Forms.MessageBox.Show(PPM_TEXTE.MessageBoxTexte2[BGlobals.User_Language - 1, 0], PPM_TEXTE.ProjektTexte[BGlobals.User_Language - 1, 0], MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                BGlobals.BPrj.Ausnahmeprotokollierung(xc, true);
            }
        }


        //**********
        //Ausgabeliste sortieren:
        //**********
        void Sortieren(Ball[] KgListe, ref int LIndex)
        {

            //Vorige ausgegebene Kugeln löschen
            Kugel = First;
            // First turns last frame's visibility into Loeschen (its old image must be erased) and
            // marks every ball visible again. It then hides balls outside the showroom and
            // selection-sorts the balls into KgListe by Pos.Z, smallest first. The output methods
            // walk the list from LIndex down to 0, so the smallest Z is drawn last and appears in
            // front.
            for (; Kugel != null; Kugel = Kugel.Next) {
                Kugel.Triggered = false;
                Kugel.nicht_im_Showraum = false;

                if (Kugel.Ausgeben == true)
                    Kugel.Loeschen = true;
                else
                    Kugel.Loeschen = false;

                Kugel.Ausgeben = true;
            }

            //Wenn Showablauf und nicht Positionsmodus=1:
            //Überprüfung, ob Kugel im Showraum ist:
            if (PPMGlobals.Showablauf && PPMGlobals.Positionsmodus != 1) {

                Kugel = First;
                for (; Kugel != null; Kugel = Kugel.Next) {

                    // A ball counts as outside when its extent leaves the showroom box. In Z that
                    // extent runs from Pos.Z - Kugel_d_Decke to Pos.Z and is checked against
                    // ShowraumTiefe.X as start and .Y as depth; in X and Y it runs from Pos to Pos
                    // + Kugel_d_Decke and is checked against ShowraumRect.
                    if (Kugel.Pos.Z - Kugel.Kugel_d_Decke < PPMGlobals.SrD.ShowraumTiefe.X || Kugel.Pos.Z > (PPMGlobals.SrD.ShowraumTiefe.X + PPMGlobals.SrD.ShowraumTiefe.Y) || Kugel.Pos.Y < PPMGlobals.SrD.ShowraumRect.Top || Kugel.Pos.Y + Kugel.Kugel_d_Decke > PPMGlobals.SrD.ShowraumRect.Bottom || Kugel.Pos.X < PPMGlobals.SrD.ShowraumRect.Left || (Kugel.Pos.X) + Kugel.Kugel_d_Decke > PPMGlobals.SrD.ShowraumRect.Right) {
                        Kugel.nicht_im_Showraum = true;
                    }
                }
            }


            LIndex = 0;

            Ball Nachher;
            int Durchlauf = 1;
            int j;
            // Start value for the minimum search; a ball whose Pos.Z is at or above it is never
            // picked as the minimum.
            int Min_Z = 32000000;
            
            KgListe[0] = null;

            Kugel = Nachher = First;

            // Each pass scans the whole list for the untriggered ball with the smallest Pos.Z.
            // Because the test is strict, ties go to the earlier ball. The sort takes Kugel_Anz
            // passes of Kugel_Anz steps each.
            while (Durchlauf <= Kugel_Anz) {

                if (!Kugel.Triggered && Kugel.Pos.Z < Min_Z) {
                    Min_Z = Kugel.Pos.Z;
                    Nachher = Kugel;
                }

                Kugel = Kugel.Next;


                if (Kugel == null) {

                    //Kugel ist dran:
                    Nachher.Triggered = true;
                    // j walks back over the nearer balls already listed, starting with the most
                    // recent one.
                    j = LIndex - 1;


                    //###################
                    //Noch nicht im Showr.
                    //###################
                    if (Nachher.nicht_im_Showraum == true)
                        Nachher.Ausgeben = false;


                    // A ball is hidden when the square of a nearer visible ball contains its own
                    // square entirely, edges included. Example: a nearer ball at (10, 10) with
                    // diameter 40 hides one at (20, 20) with diameter 20, since 10 ≤ 20 and 50 ≥
                    // 40.
                    while (j >= 0 && Nachher.Ausgeben) {

                        Kugel = KgListe[j];

                        if (Kugel.Ausgeben == true && Kugel.GrafikPos.X <= Nachher.GrafikPos.X && Kugel.GrafikPos.Y <= Nachher.GrafikPos.Y && Kugel.GrafikPos.X + Kugel.Diameter >= Nachher.GrafikPos.X + Nachher.Diameter && Kugel.GrafikPos.Y + Kugel.Diameter >= Nachher.GrafikPos.Y + Nachher.Diameter)
                            Nachher.Ausgeben = false;
                        else
                            j--;
                    }


                    //####################
                    //Zum Ausgabetrupp hinzufügen?
                    //####################
                    if (Nachher.Ausgeben == true || Nachher.Loeschen == true ) {
                        // Hidden balls that were shown last frame stay in the list with Ausgeben
                        // false, so the output methods can erase their old image; balls hidden in
                        // both frames are left out.
                        KgListe[LIndex] = Nachher;
                        LIndex++;
                    }


                    //Wieder von vorne suchen:
                    Kugel = First;
                    Min_Z = 32000000;
                    Durchlauf++;
                }
            }

            // Null end marker. LIndex then becomes the last used index, or -1 when every ball was
            // left out.
            KgListe[LIndex] = null;

            LIndex = LIndex - 1;

        }


        //**********
        //Aktuelle Kugel entfernen:
        //**********
        void Entfernen()
        {
            
            //#####################
            //Neue Nachfolgekugel ermitteln:
            //#####################
            Ball Nachher = Kugel.Next;


            //#####################
            //Die zu entfernende Kugel im Showraum entfernen
            //#####################
            if (neuer_Showraum == false && PPMGlobals.SynchronSignal == false && PPMGlobals.Mit_Blocker == false) {
                
                //Ball im Showraum entfernen:
                //Attribute-Objekt für Bitmap
                ImageAttributes BmAttribut = new ImageAttributes();
                
                //Löschbitmap
                Rectangle g_rect1 = new Rectangle(Kugel.GrafikPos.X, Kugel.GrafikPos.Y, Kugel.Diameter, Kugel.Diameter);

                //Farbschlüssel entfernen:
                BmAttribut.ClearColorKey();
                
                //Originalbild wiederherstellen
                BGlobals.GDIPlus.DrawImage(BGlobals.BasisBitmap, g_rect1, Kugel.GrafikPos.X, Kugel.GrafikPos.Y, Kugel.Diameter, Kugel.Diameter, GraphicsUnit.Pixel, BmAttribut);
            }


            //Entfernung der Kugelbitmaps
            if (Kugel.BmKugelAlt != null)
                Kugel.BmKugelAlt.Dispose();

            // The restore above paints the ball's last square back from BasisBitmap onto the
            // screen. It runs only when neuer_Showraum, SynchronSignal and Mit_Blocker are all
            // false, the same case in which Bildschirm_Grafikausgabe draws patches straight to the
            // screen. Both ball bitmaps are then disposed before the ball is unlinked.
            if (Kugel.BmKugel != null)
                Kugel.BmKugel.Dispose();


            //######################
            //Kugel in Kugelliste auslöschen
            //######################
            Kugel_Anz = Kugel_Anz - 1;

            //Keine Kugel mehr vorhanden:
            if (Kugel_Anz == 0) {

                // With no ball left, both First and the returned cursor are null, which ends
                // Ausgabe's removal loop.
                First = null;
                Nachher = null;

            //Wenn Kugel=Erste, wird Nachfolger zu Erste:
            } else if (Kugel == First) {

                First = First.Next;

            } else {

                //Vorgänger mit dem Nachfolger verketten:
                Ball Vorher = First;

                // Linear search for the predecessor; Kugel must be a member of the list for it to
                // be found.
                while (Vorher.Next != Kugel)
                    Vorher = Vorher.Next;

                Vorher.Next = Kugel.Next;
            }


            // Leaves the cursor on the successor, which Ausgabe's removal loop examines next.
            Kugel = Nachher;
        }





        //**********
        //Wartezeit
        //**********
        void Wartezeit(int LIndex)
        {
            
            // In a show, this sleeps less as more balls are listed and not at all at Kugelmax or
            // more. With SynchronSignal set no sleep is added; the output methods wait for the
            // vertical retrace instead. Example: Kugelmax 4, LIndex 0 (one listed ball) and
            // PPM_Aufruf_Anz 25 give (1 - 1/4) * (1000 / 25) = 0.75 * 40 = 30 ms.
            if (!PPMGlobals.SynchronSignal && PPMGlobals.Showablauf && (LIndex + 1) < PPMGlobals.Kugelmax) {

                int Wartewert = (int)((1f - (float)(LIndex + 1) / PPMGlobals.Kugelmax) * (1000 / PPMobile.PPM_Aufruf_Anz));
                Thread.Sleep(Wartewert);
            }
        }




        //**********
        //Showablauf-Verwaltung: 
        //**********
        void Showablaufverw(int Showraum_neu_zeichnen)
        {
            // HzPos keeps the viewer position from before this call; the 3D sound direction below
            // is the change since then. The direction ZuschauerB_v is reset to (0, 0, 1) on every
            // call, and only position modes 3 and 4 change it.
            Point3D HzPos = PPMGlobals.SrD.ZuschauerPos;

            PPMGlobals.SrD.ZuschauerB_v.X = PPMGlobals.SrD.ZuschauerB_v.Y = 0;
            PPMGlobals.SrD.ZuschauerB_v.Z = 1;


            //######################
            //Zuschauer fährt den Raum ab:
            //######################
            if (PPMGlobals.Positionsmodus == 3) {

                //Die Zuschauerposition im 2 Dimensionalen gleich der Kugelgrafikmitte
                //Vektor = 0 0 1
                PPMGlobals.SrD.ZuschauerPos.X = (PPMGlobals.KugelRect.Right - PPMGlobals.KugelRect.Left) / 2;
                // The viewer sits at the centre of KugelRect, measured from its top-left corner,
                // and sweeps in Z between Raumtiefe.X and Raumtiefe.Y, turning at each end.
                PPMGlobals.SrD.ZuschauerPos.Y = (PPMGlobals.KugelRect.Bottom - PPMGlobals.KugelRect.Top) / 2;
                PPMGlobals.SrD.ZuschauerB_v.X = PPMGlobals.SrD.ZuschauerB_v.Y = 0;


                //Zuschauer wird vom hinteren bis vorderen Raumrand gefahren:

                if (zPos_plus) {

                    // The step per call is at least 1. With Raumtiefe 0 to 1000, PPM_Aufruf_Anz 25
                    // and CursorPos_Diff 0 it is 40, so one sweep takes 25 calls. An overshoot is
                    // clamped to the end value before the direction flips.
                    PPMGlobals.SrD.ZuschauerPos.Z = PPMGlobals.SrD.ZuschauerPos.Z + Math.Max(1, PPMGlobals.CursorPos_Diff + (PPMGlobals.Raumtiefe.Y - PPMGlobals.Raumtiefe.X) / PPMobile.PPM_Aufruf_Anz);

                    if (PPMGlobals.SrD.ZuschauerPos.Z > PPMGlobals.Raumtiefe.Y) {
                        PPMGlobals.SrD.ZuschauerPos.Z = PPMGlobals.Raumtiefe.Y;
                        zPos_plus = false;
                    }

                    PPMGlobals.SrD.ZuschauerB_v.Z = 1;

                } else {
                    
                    PPMGlobals.SrD.ZuschauerPos.Z = PPMGlobals.SrD.ZuschauerPos.Z - Math.Max(1, PPMGlobals.CursorPos_Diff + (PPMGlobals.Raumtiefe.Y - PPMGlobals.Raumtiefe.X) / PPMobile.PPM_Aufruf_Anz);

                    if (PPMGlobals.SrD.ZuschauerPos.Z < PPMGlobals.Raumtiefe.X) {
                        PPMGlobals.SrD.ZuschauerPos.Z = PPMGlobals.Raumtiefe.X;
                        zPos_plus = true;
                    }

                    // The direction follows the sweep and is -1 while moving back.
                    PPMGlobals.SrD.ZuschauerB_v.Z = -1;
                }
            }





            //######################
            //Zuschauer fliegt vor der ersten Kugel
            //######################
            if (PPMGlobals.Positionsmodus == 4 && First != null) {

                // Position mode 4: the viewer takes First's position, moved back in Z by First's
                // Kugel_d_Decke, and takes the vector saved in Rotation as its direction.
                PPMGlobals.SrD.ZuschauerPos = First.Pos;
                PPMGlobals.SrD.ZuschauerPos.Z = PPMGlobals.SrD.ZuschauerPos.Z - First.Kugel_d_Decke;

                PPMGlobals.SrD.ZuschauerB_v = First_World_Vektor;
            }



            //#############
            //Direct3D-Rundumklang
            //#############
            if (PPMGlobals.DSound != null && PPMGlobals.DSound.DS_Ausg && PPMGlobals.Klang3D) {
                
                // In mode 4 the listener direction is the head ball's Movement. Otherwise it is
                // how far the viewer moved during this call, which is zero unless mode 3 moved it.
                Point3D DSVektor, DSSndVektor;

                //Zuschauerrichtung ausrechnen
                if (PPMGlobals.Positionsmodus == 4 && First != null)
                    DSVektor = First.Movement;
                else {
                    DSVektor.X = PPMGlobals.SrD.ZuschauerPos.X - HzPos.X;
                    DSVektor.Y = PPMGlobals.SrD.ZuschauerPos.Y - HzPos.Y;
                    DSVektor.Z = PPMGlobals.SrD.ZuschauerPos.Z - HzPos.Z;
                }

                //Oberkopfvektor (wegen Drehung im Uhrzeigersinn um -90°):
                DSSndVektor.X = PPMGlobals.SrD.ZuschauerB_v.X;
                // The up vector is ZuschauerB_v with Y and Z exchanged and the new Z negated. For
                // example, (0, 0, 1) gives (0, 1, 0); when ZuschauerB_v.Y is 0, Z is taken from -X
                // instead.
                DSSndVektor.Y = PPMGlobals.SrD.ZuschauerB_v.Z;

                if (PPMGlobals.SrD.ZuschauerB_v.Y != 0)
                    DSSndVektor.Z = -PPMGlobals.SrD.ZuschauerB_v.Y;
                else
                    DSSndVektor.Z = -PPMGlobals.SrD.ZuschauerB_v.X;


                PPMGlobals.DSound.Direct3D_Listener(4, PPMGlobals.Raumtiefe, PPMobile.PPM_Aufruf_Anz, PPMGlobals.SrD.ZuschauerPos, DSVektor, PPMGlobals.SrD.ZuschauerB_v, DSSndVektor);
            }



            // In output mode 2 with no requested redraw, the showroom is rebuilt on every call. A
            // requested redraw, a new ambient light value, or a running show with Raumgrafik other
            // than 3 or 4 also rebuilds it, passing true as the second argument only for
            // Showraum_neu_zeichnen 2. A show with Raumgrafik 3 or 4 calls Showraum with
            // neuer_Showraum false. If none of these applies, neuer_Showraum keeps its previous
            // value.
            if (Showraum_neu_zeichnen == 0 && PPMGlobals.Grafikausgabemodus == 2) {
                
                //#####################
                //Im Bitmap-Haltemodus neuen Showraum zeichnen
                //#####################
                neuer_Showraum = true;
                PPMobile.PPMProcs.Showraum(neuer_Showraum, false);



            //#####################
            //Neuer Showraum
            //#####################
            } else if (Showraum_neu_zeichnen > 0 || PPMGlobals.neuer_Umgebungslichtwert || ((PPMGlobals.Showablauf && PPMGlobals.Raumgrafik != 3 && PPMGlobals.Raumgrafik != 4))) {
                
                neuer_Showraum = true;
                
                if (Showraum_neu_zeichnen == 2)
                    PPMobile.PPMProcs.Showraum(neuer_Showraum, true);
                else
                    PPMobile.PPMProcs.Showraum(neuer_Showraum, false);

            } else if (PPMGlobals.Showablauf) {
                
                neuer_Showraum = false;
                PPMobile.PPMProcs.Showraum(neuer_Showraum, false);
            }
        }





        //**********
        //Sound ausgeben:
        //**********
        void Klangausgabe()
        {
            
            // Each ball's sound goes through MM_Klang when Sound_Ausg is set, otherwise through
            // DS_Play when DS_Ausg is set; both read the cursor Kugel, which this loop moves along
            // the list.
            if (PPMGlobals.DSound != null) {    
            
                Kugel = First;

                while (Kugel != null) {

                    // MM_Klang plays at most one non-positional sound per ball. DS_Play can play a
                    // ball sound, one wall sound and a blocker sound together, each placed at the
                    // ball's Pos with its Movement.
                    if (PPMGlobals.DSound.Sound_Ausg == true)
                        MM_Klang();
                    else
                        if (PPMGlobals.DSound.DS_Ausg == true)
                            DS_Play();

                    Kugel = Kugel.Next;
                }

                //####################
                //Wenn keine Kugeln vorhanden:
                //####################
                if (First == null) {

                    // An empty list still plays index 9 from the centre of KugelRect, as the
                    // constructor does for the first ball.
                    Point3D GrundPos, WVektor;
                    GrundPos.X = (PPMGlobals.KugelRect.Right - PPMGlobals.KugelRect.Left) / 2;
                    GrundPos.Y = (PPMGlobals.KugelRect.Bottom - PPMGlobals.KugelRect.Top) / 2;
                    GrundPos.Z = 0;
                    WVektor.X = WVektor.Y = WVektor.Z = 0;

                    PPMGlobals.DSound.Sound_Play(9, false, false, true, GrundPos, WVektor);
                }
            }
        }


        //**********
        //Musik-Midi-Klangwiedergabe
        //**********
        void MM_Klang()
        {
            
            // Position and movement are both passed as the zero vector; only the sound index
            // depends on the ball.
            Point3D WVektor;
            WVektor.X = WVektor.Y = WVektor.Z = 0;

            // Block takes precedence. Otherwise each Wand value from 1 to 6 selects its own index,
            // and the Kugel sound is used only when Wand matches none of them. A ball with Kugel
            // false and a Wand value outside 1 to 6 plays nothing.
            if (Kugel.Block == true) {
                PPMGlobals.DSound.Sound_Play(8, false, false, true, WVektor, WVektor);

            } else if (Kugel.Kugel || Kugel.Wand != 0) {

                if (Kugel.Wand == 6)
                    PPMGlobals.DSound.Sound_Play(3, false, false, true, WVektor, WVektor);
                else
                    if (Kugel.Wand == 5)
                        PPMGlobals.DSound.Sound_Play(6, false, false, true, WVektor, WVektor);
                    else
                        if (Kugel.Wand == 1)
                            PPMGlobals.DSound.Sound_Play(4, false, false, true, WVektor, WVektor);
                        else
                            if (Kugel.Wand == 2)
                                PPMGlobals.DSound.Sound_Play(5, false, false, true, WVektor, WVektor);
                            else
                                if (Kugel.Wand == 3)
                                    PPMGlobals.DSound.Sound_Play(2, false, false, true, WVektor, WVektor);
                                else
                                    if (Kugel.Wand == 4)
                                        PPMGlobals.DSound.Sound_Play(7, false, false, true, WVektor, WVektor);
                                    else
                                        if (Kugel.Kugel)
                                            PPMGlobals.DSound.Sound_Play(1, false, false, true, WVektor, WVektor);
            }
        }


        //**********
        //Sound über Directsound abspielen:
        //**********
        void DS_Play()
        {
            

            //Kugel Ton:
            if (Kugel.Kugel)
                PPMGlobals.DSound.Sound_Play(1, false, false, false, Kugel.Pos, Kugel.Movement);


            //Rückwand Ton:
            if (Kugel.Wand == 6)
                PPMGlobals.DSound.Sound_Play(3, false, false, false, Kugel.Pos, Kugel.Movement);

            //Frontwand Ton:
            else if (Kugel.Wand == 5)
                PPMGlobals.DSound.Sound_Play(6, false, false, false, Kugel.Pos, Kugel.Movement);

            //Linke Wand Ton:
            else if (Kugel.Wand == 1)
                PPMGlobals.DSound.Sound_Play(4, false, false, false, Kugel.Pos, Kugel.Movement);

            //Rechte Wand Ton:
            else if (Kugel.Wand == 2)
                PPMGlobals.DSound.Sound_Play(5, false, false, false, Kugel.Pos, Kugel.Movement);

            //Decke Ton:
            else if (Kugel.Wand == 3)
                PPMGlobals.DSound.Sound_Play(2, false, false, false, Kugel.Pos, Kugel.Movement);

            //Boden Ton:
            else if (Kugel.Wand == 4)
                PPMGlobals.DSound.Sound_Play(7, false, false, false, Kugel.Pos, Kugel.Movement);


            //Ballblocker Ton:
            if (Kugel.Block)
                PPMGlobals.DSound.Sound_Play(8, false, false, false, Kugel.Pos, Kugel.Movement);
        }








//======================
//INNEREN Prozeduren
//======================



        //**********
        //Bitmap-Grafikausgabe:
        //**********
        void Bitmap_Grafikausgabe(Ball[] KgListe, int LIndex)
        {
            // Default output, which redraws only the changed part of the screen. It composes the
            // background, the ball images far to near and the blocker into DD_Ausgabebitmap. It
            // covers the union of this frame's ball area and the previous frame's area, then
            // copies that block to the screen in one call, so old images vanish and new ones
            // appear together.
            Rectangle RectA = new Rectangle();
            Rectangle RectB = new Rectangle();
            Rectangle RectX = new Rectangle();
            Rectangle RectY = new Rectangle();


            try {

                // A rebuilt showroom or an empty list widens the area to the whole KugelRect, so
                // the full background is copied.
                if (neuer_Showraum == true || LIndex < 0)
                    DD_AusgabeRect = PPMGlobals.KugelRect;


                //#######################
                //Altrechteck merken
                //#######################
                RectA = DD_AusgabeRect;


                //#######################
                //Bitmaps vereinigen --> Neurechteck
                //#######################
                for (int i = LIndex; i >= 0; i--) { //Rückwärts

                    Kugel = KgListe[i];

                    // Only balls shown this frame add to the new area; balls kept only for erasing
                    // are covered by last frame's area.
                    if (Kugel.Ausgeben) {
                        RectX.X = Kugel.GrafikPos.X;
                        RectX.Y = Kugel.GrafikPos.Y;
                        RectX.Width = Kugel.Diameter;
                        RectX.Height = Kugel.Diameter;

                        // RectB starts as the empty rectangle at (0, 0) and is widened by
                        // Rectangle.Union with the square of each visible ball.
                        RectB = Rectangle.Union(RectB, RectX);
                    }
                }


                //Bitmaps des Ballblockers einrechnen:
                if (PPMGlobals.Mit_Blocker) {
                    // The blocker field's rectangle is added in every frame the blocker is active,
                    // so it is redrawn each time.
                    RectX.X = PPMGlobals.Blocker_Pos.X;
                    RectX.Y = PPMGlobals.Blocker_Pos.Y;
                    RectX.Width = PPMGlobals.BlGr.X;
                    RectX.Height = PPMGlobals.BlGr.Y;

                    RectB = Rectangle.Union(RectB, RectX);
                }


                DD_AusgabeRect = Rectangle.Union(RectB, DD_AusgabeRect);


                if (DD_Ausgabebitmap != null) {
                    DD_Ausgabebitmap.Dispose();
                    DD_Ausgabebitmap = null;
                }

                if (DD_Ausgabegrafik != null) {
                    DD_Ausgabegrafik.Dispose();
                    DD_Ausgabegrafik = null;
                }


                // Passing BGlobals.BitmapGrafik to the Bitmap constructor gives the new bitmap
                // that surface's resolution.
                DD_Ausgabebitmap = new Bitmap(DD_AusgabeRect.Width, DD_AusgabeRect.Height, BGlobals.BitmapGrafik);
                DD_Ausgabegrafik = Graphics.FromImage(DD_Ausgabebitmap);


                //2D-Bitmap hineinbringen:
                ImageAttributes BmAttribut = new ImageAttributes();

                // Raumgrafik 4 fills the block with Hintergrundfarbe instead of copying from
                // BasisBitmap.
                if (this.PPMGlobals.Raumgrafik == 4)
                    DD_Ausgabegrafik.Clear(PPMGlobals.Hintergrundfarbe);
                else
                    DD_Ausgabegrafik.DrawImage(BGlobals.BasisBitmap, DD_AusgabeRect, 0, 0, DD_AusgabeRect.Width, DD_AusgabeRect.Height, GraphicsUnit.Pixel, BmAttribut);


                //#######################
                //Rotationsbehandlung der Kugeln
                //#######################
                Rotation_MT(PPMGlobals.MT_Ablauf, KgListe, LIndex);


                //Bitmaps ins Ausgabebitmap rüberkopieren:
                //========================================
                for (int i = LIndex; i >= 0; i--) { //Rückwärts

                    Kugel = KgListe[i];

                    if (Kugel.Ausgeben) {

                        // Ball positions are screen coordinates; subtracting the block's top-left
                        // corner maps them into DD_Ausgabebitmap.
                        RectY.X = Kugel.GrafikPos.X - DD_AusgabeRect.Left;
                        RectY.Y = Kugel.GrafikPos.Y - DD_AusgabeRect.Top;
                        RectY.Width = Kugel.Diameter;
                        RectY.Height = Kugel.Diameter;


                        // White is the colour key, so the white pixels Rotation_seriell clears
                        // BmKugel to stay transparent and only the object shows.
                        BmAttribut.SetColorKey(Color.White, Color.White);

                        DD_Ausgabegrafik.DrawImage(Kugel.BmKugel, RectY, 0, 0, Kugel.Diameter, Kugel.Diameter, GraphicsUnit.Pixel, BmAttribut);
                    }
                }

                //Blockerfeld:
                if (PPMGlobals.Mit_Blocker) {
                    RectY.X = PPMGlobals.Blocker_Pos.X - DD_AusgabeRect.Left;
                    RectY.Y = PPMGlobals.Blocker_Pos.Y - DD_AusgabeRect.Top;
                    RectY.Width = PPMGlobals.BlGr.X;
                    RectY.Height = PPMGlobals.BlGr.Y;

                    // Drawn after all balls, so the blocker lies over them.
                    DD_Ausgabegrafik.FillRectangle(PPMGlobals.HatchBrush, RectY);
                }



                //#####################
                //Bild ausgeben
                //#####################


                //VRetrace mitgeben?
                if (PPMGlobals.SynchronSignal) {
                    // With SynchronSignal the single copy to the screen waits for the vertical
                    // retrace.
                    PPMGlobals.DDraw.WfVertRetrace();
                }

                RectY.X = DD_AusgabeRect.Left;
                RectY.Y = DD_AusgabeRect.Top;
                RectY.Width = DD_AusgabeRect.Width;
                RectY.Height = DD_AusgabeRect.Height;

                //Farbschlüssel entfernen
                BmAttribut.ClearColorKey();

                // The colour key is cleared, so the whole block, background included, is copied
                // opaque.
                BGlobals.GDIPlus.DrawImage(DD_Ausgabebitmap, RectY, 0, 0, DD_AusgabeRect.Width, DD_AusgabeRect.Height, GraphicsUnit.Pixel, BmAttribut);


                //Neues Altbitmap-Rechteck des Ausgabebitmaps:
                DD_AusgabeRect = RectB;


                }
                catch (Exception xc) {

                    //Bei Fehler:
                    DD_AusgabeRect = RectA;

                // DD_AusgabeRect has just been set back to its value on entry, so the next frame
                // covers the same old area again.
                BGlobals.BPrj.Ausnahmeprotokollierung(xc, true);
            }
        }



        //**********
        //Rotation:
        //**********
        void Rotation_MT(bool MT_Ablauf, Ball[] KgListe, int LIndex)
        {

            // An empty list (LIndex -1) skips rendering; otherwise Rotation_seriell renders the
            // balls one after another.
            if (LIndex < 0)
                return;

            Rotation_seriell(KgListe, LIndex);
        }


        /// <summary>
        /// Renders every listed ball, far to near, into its own BmKugel. Each bitmap is first
        /// cleared to white, the colour the output methods treat as transparent, and then Rotation
        /// draws the object. Hidden balls kept only for erasing are cleared too; Rotation draws
        /// them only when new bitmaps are due.
        /// </summary>
        void Rotation_seriell(Ball[] KgListe, int LIndex)
        {
            //Rückwärts
            for (; LIndex >= 0; LIndex--) { 

                Kugel = KgListe[LIndex];

                HzGrBitmap = Graphics.FromImage(Kugel.BmKugel);
                HzGrBitmap.Clear(Color.White);
                Rotation(Kugel, HzGrBitmap);
                HzGrBitmap.Dispose();
                HzGrBitmap = null;
            }
        }


        //**********
        //Rotation der Kugel:
        //**********
        void Rotation(Ball Kugel, Graphics KgGrBitmap)
        {

            // Draws one ball at its current angles, then advances the angles for the next call.
            try {


                bool Neue_Bitmaps = false;


                // Bit 0 of Konstruktor marks a ball that has not yet been through Rotation. It is
                // cleared at the end, so only the first successful call counts as Der_Erstaufruf.
                int Der_Erstaufruf = Kugel.Konstruktor & 1;

    
                //Neue Bitmaps in bestimmten Fällen ermöglichen:
                if (Der_Erstaufruf == 1 || PPMGlobals.Neue_Drehachse == true)
                    Neue_Bitmaps = true;

     

                // Drawing is skipped for hidden balls unless this is their first call or the axis
                // changed, both of which force a redraw with Like_init true.
                if (Kugel.Ausgeben || Neue_Bitmaps) {

                    //Kugelbitmap erzeugen:
                    //=====================

                    Point3D First_Vekt;

                    //Der geeigneteste Bitmapobjektindex aus der Vorrat holen
                    int DCIndex = ((PPMGlobals.Raumtiefe.Y) - Kugel.MemDCIndex * (PPMGlobals.Raumtiefe.Y) / (FormBitmapCount-1));


                    // DCIndex maps MemDCIndex, which runs from 0 to FormBitmapCount - 1, inversely
                    // onto Raumtiefe.Y down to 0. With Raumtiefe.Y 1000 and FormBitmapCount 105,
                    // MemDCIndex 0 gives 1000 and 52 gives 1000 - 52000 / 104 = 500.
                    PPMobile.PPMDrawObj_MT.Draw_Objekt(
                                                       PPMGlobals.MT_Ablauf,               //MT_Ablauf
                                                       Kugel,                              //R_Kugel
                                                       PPMGlobals.int_Arithmetik,          //Arithmetik
                                                       KgGrBitmap,                         //Ausgabe_GrF
                                                       null,                               //Ausgabe_Bmp
                                                       ObjectNumbers[Kugel.Kugelform],     //R_Obj_Nr
                                                       new Point(Kugel.Diameter, Kugel.Diameter), //Ausg_Gr
                                                       Der_Erstaufruf==1 || PPMGlobals.Neue_Drehachse, //Like_init
                                                       Kugel.Rotat_Winkel,                 //WinkelVorgabe
                                                       DCIndex,                            //R_DCIndex
                                                       PPMGlobals.KugelRect,               //R_Clientrect
                                                       ref Kugel.Drehrichtung,             //Drehr
                                                       PPMGlobals.Drehachse,               //Dr_ach
                                                       out First_Vekt                      //First_World_Vektor
                                                      );

                    //Erste Kugel Vektordaten retten:
                    if (Kugel == First)
                        First_World_Vektor = First_Vekt;

                }



                //Rotationswerte neu berechnen:
                //=============================

                //Neuberechnung des Rotationsfaktors:
                if (PPMGlobals.Neue_Rotation || Neue_Bitmaps) {
           
                    // The base amount is Rotation times 1.571. It is spread over the axes by
                    // Drehrichtung, which Draw_Objekt receives by ref, and scaled by Rotat_random
                    // when Rotat_Zufall is set. It is recomputed only on a new rotation setting or
                    // when new bitmaps are due.
                    Kugel.RfBasisbetrag = PPMGlobals.Rotation * 1.571f;
                    Kugel.Rotationsfaktor.X = Kugel.RfBasisbetrag * Kugel.Drehrichtung.X;
                    Kugel.Rotationsfaktor.Y = Kugel.RfBasisbetrag * Kugel.Drehrichtung.Y;
                    Kugel.Rotationsfaktor.Z = Kugel.RfBasisbetrag * Kugel.Drehrichtung.Z;

                    if (PPMGlobals.Rotat_Zufall == true) {
                        Kugel.Rotationsfaktor.X = Kugel.Rotationsfaktor.X * Kugel.Rotat_random;
                        Kugel.Rotationsfaktor.Y = Kugel.Rotationsfaktor.Y * Kugel.Rotat_random;
                        Kugel.Rotationsfaktor.Z = Kugel.Rotationsfaktor.Z * Kugel.Rotat_random;
                    }
                }


                //Drehwinkel X renouvieren:
                Kugel.Rotat_Winkel.X = Kugel.Rotat_Winkel.X + (Kugel.Rotationsfaktor.X / PPMobile.PPM_Aufruf_Anz);

                // Each call adds the factor divided by PPM_Aufruf_Anz, so the factor is the angle
                // gained over PPM_Aufruf_Anz calls; Rotation 2 with 25 calls adds 3.142 / 25 ≈
                // 0.126 per call. The loops keep each angle between -6.283 and 6.283: 6.5 becomes
                // 0.217 and -7.0 becomes -0.717.
                if (Kugel.Rotat_Winkel.X > 0) {

                    while (Kugel.Rotat_Winkel.X > 6.283F)
                        Kugel.Rotat_Winkel.X = Kugel.Rotat_Winkel.X - 6.283F;
                }

                if (Kugel.Rotat_Winkel.X < 0) {

                    while (Kugel.Rotat_Winkel.X < -6.283F)
                        Kugel.Rotat_Winkel.X = Kugel.Rotat_Winkel.X + 6.283F;
                }


                //Drehwinkel Y renouvieren:
                Kugel.Rotat_Winkel.Y = Kugel.Rotat_Winkel.Y + (Kugel.Rotationsfaktor.Y / PPMobile.PPM_Aufruf_Anz);

                if (Kugel.Rotat_Winkel.Y > 0) {
                    
                    while (Kugel.Rotat_Winkel.Y > 6.283F)
                        Kugel.Rotat_Winkel.Y = Kugel.Rotat_Winkel.Y - 6.283F;
                }

                if (Kugel.Rotat_Winkel.Y < 0) {
                    while (Kugel.Rotat_Winkel.Y < -6.283F)
                        Kugel.Rotat_Winkel.Y = Kugel.Rotat_Winkel.Y + 6.283F;
                }


                //Drehwinkel Z renouvieren:
                Kugel.Rotat_Winkel.Z = Kugel.Rotat_Winkel.Z + (Kugel.Rotationsfaktor.Z / PPMobile.PPM_Aufruf_Anz);

                if (Kugel.Rotat_Winkel.Z > 0) {

                    while (Kugel.Rotat_Winkel.Z > 6.283F)
                        Kugel.Rotat_Winkel.Z = Kugel.Rotat_Winkel.Z - 6.283F;
                }

                if (Kugel.Rotat_Winkel.Z < 0) {

                    while (Kugel.Rotat_Winkel.Z < -6.283F)
                        Kugel.Rotat_Winkel.Z = Kugel.Rotat_Winkel.Z + 6.283F;
                }


                // Clears bit 0 of Konstruktor, and with it the sign bit.
                Kugel.Konstruktor &= int.MaxValue - 1;


            //Fehlerbehandlung:
            //-----------------
            } catch (Exception xc) {

                // Errors are only logged here. If the failure came before the last step, the
                // Konstruktor bit stays set and the next call is again treated as a first call.
                BGlobals.BPrj.Ausnahmeprotokollierung(xc, true);
            }
        }


        
        //**********
        //Grafikausgabe ins Basisbitmap:
        //**********
        void Basisbitmap_Grafikausgabe(Ball[] KgListe, int LIndex)
        {

            // Output mode 2. Ball images and the blocker are painted straight into BasisBitmap
            // through BGlobals.BitmapGrafik, and then all of BasisBitmap within the client size is
            // copied to the screen. Anything painted into BasisBitmap stays there until it is
            // redrawn.
            Rectangle g_rect = new Rectangle();


            try {


                ImageAttributes BmAttribut = new ImageAttributes();



                //#######################
                //Rotationsbehandlung der Kugeln
                //#######################
                Rotation_MT(PPMGlobals.MT_Ablauf, KgListe, LIndex);


                //#######################
                //Kugeln ins Basisbitmap bringen
                //#######################
                for (int i = LIndex; i >= 0; i--) { //Rückwärts

                    Kugel = KgListe[i];

                    if (Kugel.Ausgeben) {

                        g_rect.X = Kugel.GrafikPos.X;
                        g_rect.Y = Kugel.GrafikPos.Y;
                        g_rect.Width = Kugel.Diameter;
                        g_rect.Height = Kugel.Diameter;

                        BmAttribut.SetColorKey(Color.White, Color.White);

                        BGlobals.BitmapGrafik.DrawImage(Kugel.BmKugel, g_rect, 0, 0, Kugel.Diameter, Kugel.Diameter, GraphicsUnit.Pixel, BmAttribut);
                    }
                }



                //Blockerfeld:
                //=========================================================
                if (PPMGlobals.Mit_Blocker) {

                    g_rect.X = PPMGlobals.Blocker_Pos.X;
                    g_rect.Y = PPMGlobals.Blocker_Pos.Y;
                    g_rect.Width = PPMGlobals.BlGr.X;
                    g_rect.Height = PPMGlobals.BlGr.Y;

                    BGlobals.BitmapGrafik.FillRectangle(PPMGlobals.HatchBrush, g_rect);
                }



                //VRetrace mitgeben?
                if (PPMGlobals.SynchronSignal) {
                    PPMGlobals.DDraw.WfVertRetrace();
                }

                // The full client size is copied, not just the changed area.
                g_rect.X = 0;
                g_rect.Y = 0;
                g_rect.Width = BGlobals.GDIPlusClientSize.Width;
                g_rect.Height = BGlobals.GDIPlusClientSize.Height;


                //Farbschlüssel entfernen:
                BmAttribut.ClearColorKey();

                BGlobals.GDIPlus.DrawImage(BGlobals.BasisBitmap, g_rect, 0, 0, BGlobals.GDIPlusClientSize.Width, BGlobals.GDIPlusClientSize.Height, GraphicsUnit.Pixel, BmAttribut);




            //Fehlerbehandlung:
            //-----------------
            } catch (Exception xc) {

                BGlobals.BPrj.Ausnahmeprotokollierung(xc, true);
            }
        }




        //**********
        //Bildschirm-Grafikausgabe:
        //**********

        void Bildschirm_Grafikausgabe(int LIndex, Ball[] KgListe)
        {

            // Output mode 1 works per ball. For each listed ball, far to near,
            // Bitmap_Ueberlagerung builds a patch covering its old and new squares with whatever
            // overlaps them, and normally each patch goes straight to the screen. With a rebuilt
            // showroom, SynchronSignal or the blocker, the patches are instead collected into one
            // KugelRect-sized image, the blocker is added, and that image is copied once.
            try {


                Rectangle g_rect = new Rectangle();
                ImageAttributes BmAttribut = new ImageAttributes();


                //#######################
                //Rotationsbehandlung der Kugeln
                //#######################
                Rotation_MT(PPMGlobals.MT_Ablauf, KgListe, LIndex);


                for (int i = LIndex; i >= 0; i--) { //Rückwärts

                    // Bitmap_Ueberlagerung reads the cursor Kugel, so Kugel must point at this
                    // ball before the call.
                    Kugel = KgListe[i];


                    //Überlagerung der Bitmaps, wo es geht:
                    //======================
                    Bitmap_Ueberlagerung(LIndex, KgListe);


                    // The attribute object here has no colour key, so each patch replaces its
                    // screen area fully, background included.
                    if (neuer_Showraum == false && PPMGlobals.SynchronSignal == false && PPMGlobals.Mit_Blocker == false && Kugel.BmAusgabe != null)
                        BGlobals.GDIPlus.DrawImage(Kugel.BmAusgabe, Kugel.AusgabeBmRect, 0, 0, Kugel.AusgabeBmRect.Width, Kugel.AusgabeBmRect.Height, GraphicsUnit.Pixel, BmAttribut);
                }


                //Ganzes Bitmap ausgeben:
                if (neuer_Showraum || PPMGlobals.SynchronSignal || PPMGlobals.Mit_Blocker) {

                    if (DD_Ausgabebitmap != null) {
                        DD_Ausgabebitmap.Dispose();
                        DD_Ausgabebitmap = null;
                    }

                    if (DD_Ausgabegrafik != null) {
                        DD_Ausgabegrafik.Dispose();
                        DD_Ausgabegrafik = null;
                    }


                    DD_Ausgabebitmap = new Bitmap(PPMGlobals.KugelRect.Width, PPMGlobals.KugelRect.Height, BGlobals.BitmapGrafik);
                    DD_Ausgabegrafik = Graphics.FromImage(DD_Ausgabebitmap);


                    //2D-Bitmap hineinbringen:
                    if (this.PPMGlobals.Raumgrafik == 4)
                        DD_Ausgabegrafik.Clear(PPMGlobals.Hintergrundfarbe);
                    else
                        DD_Ausgabegrafik.DrawImage(BGlobals.BasisBitmap, PPMGlobals.KugelRect, 0, 0, PPMGlobals.KugelRect.Width, PPMGlobals.KugelRect.Height, GraphicsUnit.Pixel, BmAttribut);



                    // Reuses the patches built in the loop above; LIndex counts down to -1 here.
                    while (LIndex >= 0) {
                        Kugel = KgListe[LIndex];

                        //Bitmap hineinbringen
                        if (Kugel.BmAusgabe != null)
                            DD_Ausgabegrafik.DrawImage(Kugel.BmAusgabe, Kugel.AusgabeBmRect, 0, 0, Kugel.AusgabeBmRect.Width, Kugel.AusgabeBmRect.Height, GraphicsUnit.Pixel, BmAttribut);


                        LIndex--;
                    }


                    //Blockerfeldregelung:
                    if (PPMGlobals.Mit_Blocker) {
                        g_rect.X = PPMGlobals.Blocker_Pos.X;
                        g_rect.Y = PPMGlobals.Blocker_Pos.Y;
                        g_rect.Width = PPMGlobals.BlGr.X;
                        g_rect.Height = PPMGlobals.BlGr.Y;

                        DD_Ausgabegrafik.FillRectangle(PPMGlobals.HatchBrush, g_rect);
                    }


                    //VRetrace mitgeben?
                    if (PPMGlobals.SynchronSignal)
                        PPMGlobals.DDraw.WfVertRetrace();



                    BGlobals.GDIPlus.DrawImage(DD_Ausgabebitmap, PPMGlobals.KugelRect, 0, 0, PPMGlobals.KugelRect.Width, PPMGlobals.KugelRect.Height, GraphicsUnit.Pixel, BmAttribut);
                }

                BmAttribut.Dispose();


            //Fehlerbehandlung:
            //-----------------
            } catch(Exception xc) {

                BGlobals.BPrj.Ausnahmeprotokollierung(xc, true);
            }
        }


        /// <summary>
        /// Builds Kugel.BmAusgabe, a patch over the union of the ball's old square (if it must be
        /// erased) and new square (if shown), starting from background. The list is then walked
        /// from the far end. Farther balls are painted at their current place. Kugel itself is
        /// painted once, just before the first nearer overlapping ball that was shown last frame,
        /// or at the end if there is none. Nearer balls are painted at their old place, so images
        /// still on screen survive until their own patches, built later in the same loop, replace
        /// them.
        /// </summary>
        void Bitmap_Ueberlagerung(int LIndex, Ball[] KgListe)
        {
            Rectangle g_rect = new Rectangle();
            Rectangle g_rect_Alt = new Rectangle();
            Rectangle g_rect_Neu = new Rectangle();
            Rectangle g_rect_h = new Rectangle();
            Rectangle g_rect_D_h = new Rectangle();


            ImageAttributes BmAttribut = new ImageAttributes();
 
            bool AbObjekt = true;
            bool KugelIstDran = false;
            bool KgGmaler = false;


            //Alter Kugel-Graphikausschnitt:
            //=====================================
            if (Kugel.Loeschen) {
                // With DmNeuMerker set the old square uses PreviousDiameter; otherwise it uses the
                // current Diameter.
                if (Kugel.DmNeuMerker) {
                    g_rect_Alt.X = Kugel.GrafikPosAlt.X;
                    g_rect_Alt.Y = Kugel.GrafikPosAlt.Y;
                    g_rect_Alt.Width = Kugel.PreviousDiameter;
                    g_rect_Alt.Height = Kugel.PreviousDiameter;
                } else {
                    g_rect_Alt.X = Kugel.GrafikPosAlt.X;
                    g_rect_Alt.Y = Kugel.GrafikPosAlt.Y;
                    g_rect_Alt.Width = Kugel.Diameter;
                    g_rect_Alt.Height = Kugel.Diameter;
                }

            }

            //Neuer Kugel-Graphikausschnitt:
            //=====================================
            if (Kugel.Ausgeben) {
                // A ball not being erased keeps only its new square, and a hidden ball keeps only
                // its old one. Each list entry has at least one of the two flags, because
                // Sortieren adds no other entries.
                g_rect_Neu.X = Kugel.GrafikPos.X;
                g_rect_Neu.Y = Kugel.GrafikPos.Y;
                g_rect_Neu.Width = Kugel.Diameter;
                g_rect_Neu.Height = Kugel.Diameter;

                if (Kugel.Loeschen == false)
                    g_rect_Alt = g_rect_Neu;

            } else
                g_rect_Neu = g_rect_Alt;


            //Bitmap vereinigen:
            g_rect = Rectangle.Union(g_rect_Neu, g_rect_Alt);


            // AusgabeBmRect is in screen coordinates; Bildschirm_Grafikausgabe draws the patch at
            // exactly this place.
            Kugel.AusgabeBmRect = g_rect;
            // The patch covers the union of old and new square, so one draw erases the old image
            // and shows the new one. Last frame's patch is released first.
            if (Kugel.BmAusgabe != null)
                Kugel.BmAusgabe.Dispose();

            Kugel.BmAusgabe = new Bitmap(g_rect.Width, g_rect.Height, BGlobals.BitmapGrafik);

            HzGrBitmap = Graphics.FromImage(Kugel.BmAusgabe);


            //Hintergrund:
            //============
            if (this.PPMGlobals.Raumgrafik == 4)
                HzGrBitmap.Clear(PPMGlobals.Hintergrundfarbe);
            else {
                g_rect_D_h.X = 0;
                g_rect_D_h.Y = 0;
                g_rect_D_h.Width = g_rect.Width;
                g_rect_D_h.Height = g_rect.Height;


                // Copies the patch's screen area out of BasisBitmap to position (0, 0) of the
                // patch.
                HzGrBitmap.DrawImage(BGlobals.BasisBitmap, g_rect_D_h, g_rect.X, g_rect.Y, g_rect.Width, g_rect.Height, GraphicsUnit.Pixel, BmAttribut);
            }


            //Davorliegende Kugeln:
            //=====================

            while (LIndex >= 0) {
                // LIndex starts at the farthest entry. AbObjekt stays true until Kugel itself is
                // reached and is false for every nearer ball.
                Ball Dm_Kugel = KgListe[LIndex];

                if (Dm_Kugel == Kugel) {
                    AbObjekt = false;
                    KugelIstDran = true;

                    if (Kugel.Ausgeben)
                        KgGmaler = true;
                }


                // The entry for Kugel itself is skipped here; its image is painted through
                // KgGmaler.
                if (KugelIstDran)
                    KugelIstDran = false;

                else {
                    if (AbObjekt) {
                        g_rect_h.X = Dm_Kugel.GrafikPos.X;
                        g_rect_h.Y = Dm_Kugel.GrafikPos.Y;
                        g_rect_h.Width = Dm_Kugel.Diameter;
                        g_rect_h.Height = Dm_Kugel.Diameter;
                    } else if (Dm_Kugel.DmNeuMerker) {
                        g_rect_h.X = Dm_Kugel.GrafikPosAlt.X;
                        g_rect_h.Y = Dm_Kugel.GrafikPosAlt.Y;
                        g_rect_h.Width = Dm_Kugel.PreviousDiameter;
                        g_rect_h.Height = Dm_Kugel.PreviousDiameter;
                    } else {
                        g_rect_h.X = Dm_Kugel.GrafikPosAlt.X;
                        g_rect_h.Y = Dm_Kugel.GrafikPosAlt.Y;
                        g_rect_h.Width = Dm_Kugel.Diameter;
                        g_rect_h.Height = Dm_Kugel.Diameter;
                    }


                    //Übereinander liegende Objekte. ja-->Eintrag ins Bitmap
                    if (g_rect.Left < g_rect_h.Right &&
                        g_rect.Right > g_rect_h.Left &&
                        g_rect.Top < g_rect_h.Bottom &&
                        g_rect.Bottom > g_rect_h.Top) {

                        // The overlap test above is strict, so squares that only touch at an edge
                        // are ignored. Farther balls count only if shown this frame, nearer ones
                        // only if shown last frame.
                        if (AbObjekt && Dm_Kugel.Ausgeben || (AbObjekt == false && Dm_Kugel.Loeschen)) {

                            if (KgGmaler) {
                                // Positions inside the patch are screen coordinates minus the
                                // patch's top-left corner; a patch at (100, 80) and a square at
                                // (120, 90) paint at (20, 10).
                                g_rect_D_h.X = g_rect_Neu.Left - g_rect.Left;
                                g_rect_D_h.Y = g_rect_Neu.Top - g_rect.Top;
                                g_rect_D_h.Width = g_rect_Neu.Width;
                                g_rect_D_h.Height = g_rect_Neu.Height;

                                BmAttribut.SetColorKey(Color.White, Color.White);

                                HzGrBitmap.DrawImage(Kugel.BmKugel, g_rect_D_h, 0, 0, g_rect_Neu.Width, g_rect_Neu.Height, GraphicsUnit.Pixel, BmAttribut);

                                KgGmaler = false;
                            }
                            // A nearer ball is painted with its current BmKugel at its old place,
                            // except when DmNeuMerker is set; then BmKugelAlt with
                            // PreviousDiameter is used.
                            if (AbObjekt || (AbObjekt == false && Dm_Kugel.DmNeuMerker == false)) {
                                g_rect_D_h.X = g_rect_h.Left - g_rect.Left;
                                g_rect_D_h.Y = g_rect_h.Top - g_rect.Top;
                                g_rect_D_h.Width = g_rect_h.Width;
                                g_rect_D_h.Height = g_rect_h.Height;

                                BmAttribut.SetColorKey(Color.White, Color.White);

                                HzGrBitmap.DrawImage(Dm_Kugel.BmKugel, g_rect_D_h, 0, 0, g_rect_h.Width, g_rect_h.Height, GraphicsUnit.Pixel, BmAttribut);

                            } else {
                                //Altbitmap in Neubitmap bringen:
                                g_rect_D_h.X = g_rect_h.Left - g_rect.Left;
                                g_rect_D_h.Y = g_rect_h.Top - g_rect.Top;
                                g_rect_D_h.Width = g_rect_h.Width;
                                g_rect_D_h.Height = g_rect_h.Height;


                                BmAttribut.SetColorKey(Color.White, Color.White);

                                HzGrBitmap.DrawImage(Dm_Kugel.BmKugelAlt, g_rect_D_h, 0, 0, g_rect_h.Width, g_rect_h.Height, GraphicsUnit.Pixel, BmAttribut);
                            }
                        }
                    }
                }

                LIndex--;
            }


            //Wenn Kugel hinten liegt:
            if (KgGmaler) {
                // Kugel is painted here when no nearer overlapping ball triggered it above, so it
                // ends on top of the patch.
                g_rect_D_h.X = g_rect_Neu.Left - g_rect.Left;
                g_rect_D_h.Y = g_rect_Neu.Top - g_rect.Top;
                g_rect_D_h.Width = g_rect_Neu.Width;
                g_rect_D_h.Height = g_rect_Neu.Height;

                BmAttribut.SetColorKey(Color.White, Color.White);

                HzGrBitmap.DrawImage(Kugel.BmKugel, g_rect_D_h, 0, 0, g_rect_Neu.Width, g_rect_Neu.Height, GraphicsUnit.Pixel, BmAttribut);
            }


            HzGrBitmap.Dispose();
            HzGrBitmap = null;
            BmAttribut.Dispose();
        }




        //**********
        //Graphikausgabe-Ende:
        //**********
        void Grafikausgabe_Ende()
        {
            //Ausgabebitmaps wieder löschen (für Device Lost):
            Kugel = First;

            // Releases every ball's BmAusgabe patch and clears the reference, so the next
            // Bitmap_Ueberlagerung call creates a fresh one; BmKugel and BmKugelAlt are left
            // untouched.
            while (Kugel != null) {

                if (Kugel.BmAusgabe != null) {
                    Kugel.BmAusgabe.Dispose();
                    Kugel.BmAusgabe = null;
                }

                //Nächste Kugel:
                Kugel = Kugel.Next;
            }
        }



        //###############
        #endregion //Graphikausgabe
        //#################################




    }
}
