using System;
using System.Drawing;
using System.Drawing.Imaging;
using zenraTra;

namespace PPM
{
    /// <summary>
    /// Pos.X and Pos.Y are the top-left corner of the ball's square footprint of side
    /// Kugel_d_Decke. Pos.Z is its front face, so the ball occupies depth Pos.Z − Kugel_d_Decke up
    /// to Pos.Z. Raumtiefe.X is the back plane and Raumtiefe.Y the front plane of the box.
    /// </summary>
    [CLSCompliant(true)]
    public class Ball
    {

        //                  Globale Deklarationen
        //In dieser Klasse besondere und wichtige Attribute
        //
        //BallVelocity = Ball and Beweger v(x,y,z) definiert die Bewegung einer Kugel im Raum

        private BASIS_GLOBALS BGlobals;
        /// <summary>
        /// Holds the settings read on every step. It also holds the grid cursor (BaoPos,
        /// StartBaoPos, BaoWeise, Bao_Reihe_Nr), which the placement methods write and which every
        /// ball shares.
        /// </summary>
        private PPMOBILE_GLOBALS PPMGlobals;

        /// <summary>
        /// Supplies the list head that Kugel_Test searches and the bitmap count and per-form
        /// diameter tables used by Bitmap. It also provides ShowState.Getroffen for collision
        /// response and the PPMobile speed and gravity bases.
        /// </summary>
        private SphereManager PPMKgVw;

        /// <summary>
        /// List head walked by the placement overlap checks. Collision search in Kugel_Test starts
        /// from PPMKgVw.First instead.
        /// </summary>
        private Ball First;


        /// <summary>
        /// Gravity accumulator of Schwerkraft; between calls it keeps only the fraction left after
        /// the integer part moved into Sk_Ry.
        /// </summary>
        private float Sk_Ryfloat;
        /// <summary>
        /// Integer gravity displacement that Position adds this step.
        /// </summary>
        private int Sk_Ry;
        /// <summary>
        /// Environment.TickCount at the start of the current fall; taken again whenever
        /// Sk_Startzeit_Init is true.
        /// </summary>
        private int SkPhysikStartzeit;
        /// <summary>
        /// Per-axis flags where non-zero means the axis changed direction since the last Position
        /// call. Position then drops the carried fraction on that axis and, when no ball was hit,
        /// moves it at least one unit.
        /// </summary>
        private BASIS_GLOBALS.Point3D neue_Gradz;
        /// <summary>
        /// Candidate grid cell while stepping through a grid placement; it is copied to Pos and
        /// PPMGlobals.BaoPos only when accepted.
        /// </summary>
        private BASIS_GLOBALS.Point3D HzBaoPos;
        /// <summary>
        /// Sub-unit part of the displacement per axis, carried between steps so that speeds below
        /// one unit per step still add up to whole moves.
        /// </summary>
        private BASIS_GLOBALS.PointF3D Rest;
        /// <summary>
        /// Ball this one is in contact with. Urteil sets it on both sides, and Kugel_Test clears it
        /// when the partner is no longer among the hits. While it is set, Position uses Rest as the
        /// new velocity.
        /// </summary>
        private Ball KgZsst_vorher;
        public int Konstruktor;
        /// <summary>
        /// Index into the per-form diameter table. The constructor sets −1, so the first Bitmap
        /// call always sees a change and allocates a surface.
        /// </summary>
        public int MemDCIndex;
        public float Rotat_random;
        public int Kugelform;
        public BASIS_GLOBALS.PointF3D Rotat_Winkel;
        public BASIS_GLOBALS.Point3D Drehrichtung;
        public BASIS_GLOBALS.PointF3D Rotationsfaktor;
        public float RfBasisbetrag;
        /// <summary>
        /// Diameter before the last index change; it is 0 only before the first one.
        /// </summary>
        public int PreviousDiameter;
        public Point GrafikPosAlt;
        public Bitmap BmAusgabe;
        public Rectangle AusgabeBmRect;
        /// <summary>
        /// True only after a Bitmap call that changed a diameter which had already been set once.
        /// </summary>
        public bool DmNeuMerker;
        /// <summary>
        /// Current drawing surface. BmKugelAlt holds the one it replaced, and Bitmap disposes that
        /// older one on the next change, so at most two are held.
        /// </summary>
        public Bitmap BmKugel;
        public Bitmap BmKugelAlt;
        public bool Sk_Startzeit_Init;
        /// <summary>
        /// Link to the next ball; null ends every list walk in RectTest.
        /// </summary>
        public Ball Next;
        /// <summary>
        /// Set only in blocker mode, when the full wall test finds the back face at the back plane
        /// and no blocker hit. Each Wand_Test call clears it first.
        /// </summary>
        public bool Eliminated;
        /// <summary>
        /// Blocker hit in this step. Blocker_Test also reads it once at its start to shift its
        /// depth test by one unit.
        /// </summary>
        public bool Block;
        /// <summary>
        /// 0 = no wall, 1 left, 2 right, 3 top, 4 bottom, 5 front, 6 back. When walls on several
        /// axes are hit, the Z, then Y, then X result is kept, in that order of priority.
        /// </summary>
        public int Wand;
        /// <summary>
        /// True when the collision check still leaves a hit after Getroffen has run.
        /// </summary>
        public bool Kugel;
        public bool nicht_im_Showraum;
        public bool Triggered;
        public bool Ausgeben;
        public bool Loeschen;
        public Point GrafikPos;
        /// <summary>
        /// Integer displacement of the current step; the end of Daten adds it to Pos.
        /// </summary>
        public BASIS_GLOBALS.Point3D Movement;
        /// <summary>
        /// Drawn diameter taken from the table by depth, whereas Kugel_d_Decke is the size used by
        /// every box test.
        /// </summary>
        public int Diameter;
        public BASIS_GLOBALS.Point3D Pos;
        public int Kugel_d_Decke;
        /// <summary>
        /// Direction of motion; it is a unit vector after construction and after Blocker_Winkel,
        /// and Bb_v_Betrag holds its current length.
        /// </summary>
        public BASIS_GLOBALS.PointF3D BallVelocity;
        public float Bb_v_Betrag;
        /// <summary>
        /// Per-ball speed factor that multiplies the step length when Kv_impulsiv is on; −1 means
        /// it is not applied.
        /// </summary>
        public float KgZsImpulsiv;

        // jede Kugel hat ein Objekt des Structs sbobject
        public sbobject Objektdaten = new sbobject();



        public Ball(BASIS_GLOBALS BasisGlobals, PPMOBILE_GLOBALS PPMobileGlobals, SphereManager PPM_KVW, Ball First, bool Erstes, int Kgform, int Kg_d_Decke, int Kg_d_Decke_max)
        {
            BGlobals = BasisGlobals;
            PPMGlobals = PPMobileGlobals;
            PPMKgVw = PPM_KVW;
             // Erste Kugel des Kugelobjektes. Das ist die letzte Kugel in der Kette
             // Suche beginnt immer mit dieser Kugel
            this.First = First;
            Eliminated = false;
            Konstruktor = -1;
            // Next(10) yields 0..9, so the factor lies in 0.1..1.0 in steps of 0.1.
            KgZsImpulsiv = (BGlobals.rand.Next(10) + 1) / 10.0f;
            Movement.X = Movement.Y = Movement.Z = 0;
            Rest.X = Rest.Y = Rest.Z = 0.0f;
            Wand = 0;
            Block = Kugel = false;
            // Next(8) yields 0..7, so this lies in 0.125..1.0 in steps of 1/8.
            Rotat_random = (BGlobals.rand.Next(8) + 1) / 8.0f;
            Rotat_Winkel.X = Rotat_Winkel.Y = Rotat_Winkel.Z = 0;
            Rotationsfaktor.X = Rotationsfaktor.Y = Rotationsfaktor.Z = 0;
            RfBasisbetrag = 0;
            Drehrichtung.X = Drehrichtung.Y = Drehrichtung.Z = 0;
            Next = null;
            KgZsst_vorher = null;
            BmAusgabe = null;
            Ausgeben = Loeschen = false;
            Kugel_d_Decke = Kg_d_Decke;
            Kugelform = Kgform;
            // −1 matches no table index, so the first Bitmap call allocates. Diameter 0 below
            // keeps DmNeuMerker false on that first change.
            MemDCIndex = -1;
            BmKugel = BmKugelAlt = null;
            Diameter = 0;
            // Must follow the assignments above, because placement reads First, Kugel_d_Decke,
            // Kugelform and the globals.
            Ballanimation(Erstes, Kg_d_Decke_max);
            // Marks every axis as changed, so the first Position call starts each carried fraction
            // from zero.
            neue_Gradz.X = neue_Gradz.Y = neue_Gradz.Z = 1;
            // GrafikPos_3D copies the previous GrafikPos (still empty) into GrafikPosAlt, so the
            // next line makes both equal to the projected start point.
            GrafikPos_3D();
            GrafikPosAlt = GrafikPos;
            Sk_Ryfloat = 0;
            Sk_Ry = 0;
            // Makes the first Schwerkraft call record its start time.
            Sk_Startzeit_Init = true;
        }


        /// <summary>
        /// Places the ball with the configured arrangement, then falls back to one random placement
        /// if the result lies outside the box or, for later balls, overlaps another ball. It
        /// finally sets a unit direction, either random or taken from the global movement.
        /// </summary>
        private void Ballanimation(bool Start, int Kg_d_Decke_max)
        {
            bool Wiederholung = false;

            // Blocker mode forces random placement, and any Ballanordnung value other than 2, 3 or
            // 4 also ends up here.
            if (PPMGlobals.Ballanordnung == 1 || PPMGlobals.Mit_Blocker)
            {
                Ballanordnung_zufaellig(Start);
            }
            else if (PPMGlobals.Ballanordnung == 2)
            {
                Ballanordnung_waagerecht(Start, Kg_d_Decke_max);
            }
            else if (PPMGlobals.Ballanordnung == 3)
            {
                Ballanordnung_senkrecht(Start, Kg_d_Decke_max);
            }
            else if (PPMGlobals.Ballanordnung == 4) 
            {
                Ballanordnung_diagonal(Start, Kg_d_Decke_max);
            }
            else
            {
                Ballanordnung_zufaellig(Start);
            }

            // Uses the same planes as Wand_Test. It also catches the (−1,−1,−1) result of the grid
            // methods whenever −1 lies outside the box.
            if (Pos.Z <= PPMGlobals.Raumtiefe.X + Kugel_d_Decke ||
                Pos.Z >= PPMGlobals.Raumtiefe.Y ||
                Pos.X <= PPMGlobals.KugelRect.Left ||   //* Kollisionstest mit linker Wand  */
                Pos.X >= PPMGlobals.KugelRect.Right - Kugel_d_Decke || //* Kollisionstest mit rechter Wand  */
                Pos.Y <= PPMGlobals.KugelRect.Top ||  //* Kollisionstest mit oberer Wand  */
                Pos.Y >= PPMGlobals.KugelRect.Bottom - Kugel_d_Decke) //* Kollisionstest mit unterer Wand  */
            {
                Wiederholung = true;
            }

            // Depth interval and footprint of this ball, in the form RectTest expects.
            Point P_Z = new Point(Pos.Z - Kugel_d_Decke, Pos.Z);
            Rectangle GR = new Rectangle(Pos.X, Pos.Y, Kugel_d_Decke, Kugel_d_Decke);
            Ball[] KgGetroffen = new Ball[2];
            // The first ball skips the overlap check because no other ball exists yet; this ball
            // itself is excluded by passing it as Kugel_Objekt.
            if (!Start)
            {
                if (RectTest(GR, P_Z, false, First, KgGetroffen, this))
                {
                    Wiederholung = true;
                }
            }

            // The fallback runs once and its result is not tested again.
            if (Wiederholung)
            {
                Ballanordnung_zufaellig(Start);
            }
            
        
            
        //* Ballbewegung */
           if (PPMGlobals.Bbw_zufaellig || PPMGlobals.Mit_Blocker)  // Ballbewegung wird zufällig
             {
                // Each component lies in -16..16. All three can be zero (about 1 in 36000 draws);
                // that draw becomes (1,0,0) as in the set movement below.
                BallVelocity.X = BGlobals.rand.Next(33) - 16;
                BallVelocity.Y = BGlobals.rand.Next(33) - 16;
                BallVelocity.Z = BGlobals.rand.Next(33) - 16;
                if (BallVelocity.X == 0 && BallVelocity.Y == 0 && BallVelocity.Z == 0)
                {
                    BallVelocity.X = 1;
                }
                Bb_v_Betrag = (float)Math.Sqrt(BallVelocity.X * BallVelocity.X + BallVelocity.Y * BallVelocity.Y + BallVelocity.Z * BallVelocity.Z);
              }//if (PPMGlobals.Bbw_zufaellig)  // Ballbewegung wird zufällig
            else
            {
                // Taken from the shared global movement, so every ball placed in this mode starts
                // with the same direction.
                BallVelocity.X = PPMGlobals.Ballbewegung.X;
                BallVelocity.Y = PPMGlobals.Ballbewegung.Y;
                BallVelocity.Z = PPMGlobals.Ballbewegung.Z;
                if (BallVelocity.X == 0 && BallVelocity.Y == 0 && BallVelocity.Z == 0)
                {
                    BallVelocity.X = 1;
                }
                Bb_v_Betrag = (float)Math.Sqrt(BallVelocity.X * BallVelocity.X + BallVelocity.Y * BallVelocity.Y + BallVelocity.Z * BallVelocity.Z);
            }
            // Direction is normalised to length 1; speed is applied later in Position. The
            // zero-vector guards above prevent a division by zero here. Example: (3,0,4) has
            // length 5 and becomes (0.6,0,0.8).
            BallVelocity.X /= Bb_v_Betrag;
            BallVelocity.Y /= Bb_v_Betrag;
            BallVelocity.Z /= Bb_v_Betrag;
            Bb_v_Betrag = 1.0f;
        }// void Ball::Ballanimation(bool Start)


        // *Ballanordnung *
        private void Ballanordnung_zufaellig(bool Start)
        {
            // Draws up to ten random footprints at one depth, testing each against all listed
            // balls. If all ten draws are used, the layer moves back half a diameter and the draws
            // repeat.
            int Gr_Test;
            Ball[] KgGetroffen = new Ball[2];
            Rectangle GR = new Rectangle();
            Point P_Z = new Point();
            // The first depth tried has its front face one unit behind the front plane.
            Pos.Z = PPMGlobals.Raumtiefe.Y - 1;
            P_Z.X = Pos.Z - Kugel_d_Decke;
            P_Z.Y = Pos.Z;

            // The first ball is centred in the rectangle's width and height and keeps the front
            // depth; no overlap check is needed.
            if (Start)
            {
                Pos.X = (PPMGlobals.KugelRect.Width - Kugel_d_Decke) / 2;
                Pos.Y = (PPMGlobals.KugelRect.Height - Kugel_d_Decke) / 2;
                return;
            }
            do
            {
                Gr_Test = 0;
                do
                {
                    // Next(W − d − 2) returns 0..W − d − 3, so Pos.X lies in 1..W − d − 2 and the
                    // footprint stays at least one unit from both sides. Example: W = 800, d = 40
                    // gives 1..758, with the right edge at most 798. Random.Next throws for a
                    // negative argument, so the rectangle must be at least d + 2 wide and high.
                    Pos.X = BGlobals.rand.Next(PPMGlobals.KugelRect.Width - Kugel_d_Decke - 2) + 1;
                    Pos.Y = BGlobals.rand.Next(PPMGlobals.KugelRect.Height - Kugel_d_Decke - 2) + 1;
                    Gr_Test++;
                    GR.X = Pos.X; GR.Y = Pos.Y;
                    GR.Width = GR.Height = Kugel_d_Decke;
                }
                while (RectTest(GR, P_Z, false, First, KgGetroffen, null) && Gr_Test < 10);

                // Example with d = 40: the front face steps 499, 479, 459 and so on. The outer
                // loop stops once Pos.Z ≤ d, keeping the last draw.
                if (Gr_Test >= 10)
                {
                    Pos.Z -= Kugel_d_Decke / 2;
                    P_Z.X = Pos.Z - Kugel_d_Decke; P_Z.Y = Pos.Z;
                }
            }

            while (Gr_Test >= 10 && Pos.Z > Kugel_d_Decke);
        }//void Ball::Ballanordnung_zufaellig(bool Start)



        //************* Ballanordnung_waagerecht **************
        private void Ballanordnung_waagerecht(bool Start, int Kg_d_Decke_max)
        {
            int Restart = 0;
            bool BaoPosTest = true;
            // Grid cells are sized for the largest ball, and a smaller ball is centred in its
            // cell. Example: max 40, own 30 gives 5, so X and Y gain 5 and the front face Z loses
            // 5.
            int Differenz_S = (Kg_d_Decke_max - Kugel_d_Decke) / 2;
            if (Start)
            {
                Pos.X = (PPMGlobals.KugelRect.Width - Kg_d_Decke_max) / 2;
                Pos.Y = (PPMGlobals.KugelRect.Height - Kg_d_Decke_max) / 2;
                // The first cell's front face sits at max + 3, so the cell's back face is at depth
                // 3.
                Pos.Z = Kg_d_Decke_max + 3;
                // Seeds the shared cursor. Each later ball steps on from BaoPos, and StartBaoPos
                // is the anchor that rows restart from.
                PPMGlobals.BaoPos = PPMGlobals.StartBaoPos = Pos;

                Pos.X += Differenz_S;
                Pos.Y += Differenz_S;
                Pos.Z -= Differenz_S;
                return;
            }
            // Every call starts by stepping one cell forward along +Z from the previous ball's
            // cell.
            PPMGlobals.BaoWeise.X = PPMGlobals.BaoWeise.Y = 0;
            PPMGlobals.BaoWeise.Z = 1;
            HzBaoPos = PPMGlobals.BaoPos;
            // Each pass moves one pitch in BaoWeise and resets the direction to +Z. An edge moves
            // the cursor and sets a new direction for the next pass. At most ten passes run.
            do
            {
                // Pitch is the largest diameter plus 3, for example 43 for a 40-unit ball.
                HzBaoPos.X += (Kg_d_Decke_max + 3) * PPMGlobals.BaoWeise.X;
                HzBaoPos.Y += (Kg_d_Decke_max + 3) * PPMGlobals.BaoWeise.Y;
                HzBaoPos.Z += (Kg_d_Decke_max + 3) * PPMGlobals.BaoWeise.Z;
                PPMGlobals.BaoWeise.X = PPMGlobals.BaoWeise.Y = 0;
                PPMGlobals.BaoWeise.Z = 1;
                BaoPosTest = false;
                // A full Z column makes the next pass step sideways and restart Z at the anchor.
                // The side is +X when the column is at or right of the anchor and −X when left of
                // it, so filling keeps to the side it is on. Example: anchor X = 380, pitch 43:
                // the columns go 380, 423, 466 and so on.
                if (HzBaoPos.Z >= PPMGlobals.Raumtiefe.Y)
                {
                    if (HzBaoPos.X >= PPMGlobals.StartBaoPos.X)
                        PPMGlobals.BaoWeise.X = 1;
                    else
                        PPMGlobals.BaoWeise.X = -1;
                    HzBaoPos.Z = PPMGlobals.StartBaoPos.Z;
                    PPMGlobals.BaoWeise.Z = 0;
                    BaoPosTest = true;
                }

                // The right edge sends filling to the columns left of the anchor, starting one
                // pitch left of StartBaoPos.X.
                if (HzBaoPos.X + Kg_d_Decke_max >= PPMGlobals.KugelRect.Right)
                {
                    PPMGlobals.BaoWeise.X = -1;
                    HzBaoPos.X = PPMGlobals.StartBaoPos.X;
                    HzBaoPos.Z = PPMGlobals.StartBaoPos.Z;
                    PPMGlobals.BaoWeise.Z = 0;
                    BaoPosTest = true;
                }

                // The left edge ends the horizontal layer, and the next pass moves one pitch down
                // in Y with X and Z back at the anchor.
                if (HzBaoPos.X <= PPMGlobals.KugelRect.Left)
                {
                    PPMGlobals.BaoWeise.Y = 1;
                    HzBaoPos.X = PPMGlobals.StartBaoPos.X;
                    HzBaoPos.Z = PPMGlobals.StartBaoPos.Z;
                    PPMGlobals.BaoWeise.Z = 0;
                    BaoPosTest = true;
                }
                // The bottom edge resets the whole cursor to the anchor and makes the next pass
                // move up in Y.
                if (HzBaoPos.Y + Kg_d_Decke_max >= PPMGlobals.KugelRect.Bottom)
                {
                    PPMGlobals.BaoWeise.Y = -1;
                    HzBaoPos = PPMGlobals.StartBaoPos;
                    PPMGlobals.BaoWeise.Z = 0;
                    BaoPosTest = true;
                }
                // Reaching the top only forces another pass; the direction chosen above is kept.
                if (HzBaoPos.Y <= PPMGlobals.KugelRect.Top)
                {
                    BaoPosTest = true;
                }
                Restart++;
            }
            while (BaoPosTest && Restart < 10);
            // Accepted cells become the new shared cursor, and Pos is shifted into the cell centre
            // as at the start.
            if (!BaoPosTest)
            {
                Pos = PPMGlobals.BaoPos = HzBaoPos;
                Pos.X += Differenz_S;
                Pos.Y += Differenz_S;
                Pos.Z -= Differenz_S;
                return;
            }
            // All ten passes hit an edge; Ballanimation's bounds test handles this (−1,−1,−1)
            // result.
            Pos.X = Pos.Y = Pos.Z = -1;
        }//void Ball::Ballanordnung_waagerecht(bool Start)



        //************* Ballanordnung_senkrecht **************
        private void Ballanordnung_senkrecht(bool Start, int Kg_d_Decke_max)
        {
            int Restart = 0;
            bool BaoPosTest = true;
            // Same cell centring as in the horizontal grid: half the difference between the
            // largest and the own diameter.
            int Differenz_S = (Kg_d_Decke_max - Kugel_d_Decke) / 2;
            if (Start)
            {
                Pos.X = (PPMGlobals.KugelRect.Width - Kg_d_Decke_max) / 2;
                // Columns fill from the top, with the first cell 3 units below the rectangle's
                // top.
                Pos.Y = PPMGlobals.KugelRect.Top + 3;
                Pos.Z = Kg_d_Decke_max + 3;
                PPMGlobals.BaoPos = PPMGlobals.StartBaoPos = Pos;
                Pos.X += Differenz_S;
                Pos.Y += Differenz_S;
                Pos.Z -= Differenz_S;
                return;
            }
            // Each call first steps one pitch down along +Y from the previous ball's cell.
            PPMGlobals.BaoWeise.X = PPMGlobals.BaoWeise.Z = 0;
            PPMGlobals.BaoWeise.Y = 1;
            HzBaoPos = PPMGlobals.BaoPos;
            do
            {
                HzBaoPos.X += (Kg_d_Decke_max + 3) * PPMGlobals.BaoWeise.X;
                HzBaoPos.Y += (Kg_d_Decke_max + 3) * PPMGlobals.BaoWeise.Y;
                HzBaoPos.Z += (Kg_d_Decke_max + 3) * PPMGlobals.BaoWeise.Z;
                PPMGlobals.BaoWeise.X = PPMGlobals.BaoWeise.Y = 1;
                PPMGlobals.BaoWeise.Z = 0;
                BaoPosTest = false;
                // A full column restarts Y at the anchor and makes the next pass step sideways:
                // right of or at the anchor goes +X, left of it goes −X.
                if (HzBaoPos.Y + Kg_d_Decke_max >= PPMGlobals.KugelRect.Bottom)
                {
                    if (HzBaoPos.X >= PPMGlobals.StartBaoPos.X)
                        PPMGlobals.BaoWeise.X = 1;
                    else
                        PPMGlobals.BaoWeise.X = -1;
                    HzBaoPos.Y = PPMGlobals.StartBaoPos.Y;
                    PPMGlobals.BaoWeise.Y = 0;
                    BaoPosTest = true;
                }
                // The right edge restarts at the anchor and fills the columns left of it.
                if (HzBaoPos.X + Kg_d_Decke_max >= PPMGlobals.KugelRect.Right)
                {
                    PPMGlobals.BaoWeise.X = -1;
                    HzBaoPos.X = PPMGlobals.StartBaoPos.X;
                    HzBaoPos.Y = PPMGlobals.StartBaoPos.Y;
                    PPMGlobals.BaoWeise.Y = 0;
                    BaoPosTest = true;
                }
                // The left edge ends this depth layer, and the next pass moves one pitch towards
                // the front along Z with X and Y at the anchor.
                if (HzBaoPos.X <= PPMGlobals.KugelRect.Left)
                {
                    PPMGlobals.BaoWeise.Z = 1;
                    HzBaoPos.X = PPMGlobals.StartBaoPos.X;
                    HzBaoPos.Y = PPMGlobals.StartBaoPos.Y;
                    PPMGlobals.BaoWeise.X = PPMGlobals.BaoWeise.Y = 0;
                    BaoPosTest = true;
                }
                // Reaching the front plane only forces another pass.
                if (HzBaoPos.Z >= PPMGlobals.Raumtiefe.Y)
                {
                    BaoPosTest = true;
                }
                Restart++;
            }
            while (BaoPosTest && Restart < 10);

            if (!BaoPosTest)
            {
                Pos = PPMGlobals.BaoPos = HzBaoPos;
                Pos.X += Differenz_S;
                Pos.Y += Differenz_S;
                Pos.Z -= Differenz_S;
                return;
            }
            // (−1,−1,−1) after ten failed passes, for Ballanimation's bounds test.
            Pos.X = Pos.Y = Pos.Z = -1;
        }//void Ball::Ballanordnung_senkrecht(bool Start)



        //*************** Ballanordnung_diagonal **************
        private void Ballanordnung_diagonal(bool Start, int Kg_d_Decke_max)
        {
            int Restart = 0;
            bool BaoPosTest = true;
            // Same cell centring as in the other grids.
            int Differenz_S = (Kg_d_Decke_max - Kugel_d_Decke) / 2;
            if (Start)
            {
                Pos.X = (PPMGlobals.KugelRect.Width - Kg_d_Decke_max) / 2;
                Pos.Y = (PPMGlobals.KugelRect.Height - Kg_d_Decke_max) / 2;
                // The anchor's front face is one share of the free depth. Example: Raumtiefe (0,
                // 500), max 40, Raumfaktor 2 gives (500 − 0 − 40) / 3 = 153.
                Pos.Z = (PPMGlobals.Raumtiefe.Y - PPMGlobals.Raumtiefe.X - Kg_d_Decke_max) / (PPMGlobals.Raumfaktor + 1);
                PPMGlobals.BaoPos = PPMGlobals.StartBaoPos = Pos;
                PPMGlobals.Bao_Reihe_Nr = 1;
                // Row 1 runs from the anchor towards +X, −Y and −Z.
                PPMGlobals.BaoWeise.X = 1;
                PPMGlobals.BaoWeise.Y = -1;
                PPMGlobals.BaoWeise.Z = -1;

                 Pos.X += Differenz_S;
                 Pos.Y += Differenz_S;
                 Pos.Z -= Differenz_S;
                return;
            }
            // Continues the current ray from the previous ball's cell.
            HzBaoPos = PPMGlobals.BaoPos;
            do
            {
                HzBaoPos.X += (Kg_d_Decke_max + 3) * PPMGlobals.BaoWeise.X;
                HzBaoPos.Y += (Kg_d_Decke_max + 3) * PPMGlobals.BaoWeise.Y;
                HzBaoPos.Z += (Kg_d_Decke_max + 3) * PPMGlobals.BaoWeise.Z;
                BaoPosTest = false;
                // The same box test as in Ballanimation, but with the largest diameter, so a cell
                // that fits here fits any ball.
                if (HzBaoPos.Z <= PPMGlobals.Raumtiefe.X + Kg_d_Decke_max ||
                    HzBaoPos.Z >= PPMGlobals.Raumtiefe.Y ||
                    HzBaoPos.X <= PPMGlobals.KugelRect.Left ||
                    HzBaoPos.X >= PPMGlobals.KugelRect.Right - Kg_d_Decke_max ||
                    HzBaoPos.Y <= PPMGlobals.KugelRect.Top ||
                    HzBaoPos.Y >= PPMGlobals.KugelRect.Bottom - Kg_d_Decke_max)
                {
                    // Bao_Reihe_Nr names the ray just finished; its case sets the next ray from
                    // the anchor. Rows 2 to 8 run (−1,1,1), (−1,−1,−1), (1,1,1), (0,1,−1),
                    // (0,−1,1), (1,1,0) and (−1,−1,0), and case 8 restores row 1's (1,−1,−1) for
                    // the next layer.
                    switch (PPMGlobals.Bao_Reihe_Nr)
                    {
                        case 1:
                            PPMGlobals.BaoWeise.X = -1;
                            PPMGlobals.BaoWeise.Y = 1;
                            PPMGlobals.BaoWeise.Z = 1;
                            break;
                        case 2:
                            PPMGlobals.BaoWeise.X = -1;
                            PPMGlobals.BaoWeise.Y = -1;
                            PPMGlobals.BaoWeise.Z = -1;
                            break;

                        case 3:
                            PPMGlobals.BaoWeise.X = 1;
                            PPMGlobals.BaoWeise.Y = 1;
                            PPMGlobals.BaoWeise.Z = 1;
                            break;

                        case 4:
                            PPMGlobals.BaoWeise.X = 0;
                            PPMGlobals.BaoWeise.Y = 1;
                            PPMGlobals.BaoWeise.Z = -1;
                            break;

                        case 5:
                            PPMGlobals.BaoWeise.X = 0;
                            PPMGlobals.BaoWeise.Y = -1;
                            PPMGlobals.BaoWeise.Z = 1;
                            break;

                        case 6:
                            PPMGlobals.BaoWeise.X = 1;
                            PPMGlobals.BaoWeise.Y = 1;
                            PPMGlobals.BaoWeise.Z = 0;
                            break;

                        case 7:
                            PPMGlobals.BaoWeise.X = -1;
                            PPMGlobals.BaoWeise.Y = -1;
                            PPMGlobals.BaoWeise.Z = 0;
                            break;

                        case 8:
                            PPMGlobals.BaoWeise.X = 1;
                            PPMGlobals.BaoWeise.Y = -1;
                            PPMGlobals.BaoWeise.Z = -1;
                            break;
                    }

                    // After the eighth ray the anchor moves forward by one share plus the largest
                    // diameter. In the example above 153 becomes 346. This new anchor cell is
                    // accepted directly, whereas rows 2 to 8 step away from the already filled
                    // anchor first.
                    if (++PPMGlobals.Bao_Reihe_Nr > 8)
                    {
                        PPMGlobals.StartBaoPos.Z += ((PPMGlobals.Raumtiefe.Y - PPMGlobals.Raumtiefe.X - Kg_d_Decke_max) / (PPMGlobals.Raumfaktor + 1) + Kg_d_Decke_max);
                        PPMGlobals.Bao_Reihe_Nr = 1;
                        BaoPosTest = false;
                    }
                    else
                        BaoPosTest = true;
                    // Every ray starts from the anchor.
                    HzBaoPos = PPMGlobals.StartBaoPos;
                }
                Restart++;
            }
            while (BaoPosTest && Restart < 10);

            if (!BaoPosTest)
            {
                Pos = PPMGlobals.BaoPos = HzBaoPos;
                Pos.X += Differenz_S;
                Pos.Y += Differenz_S;
                Pos.Z -= Differenz_S;
                return;
            }
            Pos.X = Pos.Y = Pos.Z = -1;
        }//void Ball::Ballanordnung_diagonal(bool Start)


        /************* RectTest *************/
        public bool RectTest(Rectangle TestRect, Point Testz, bool Ptr_Array, Ball First, Ball[] KgGetroffen, Ball Kugel_Objekt)
        {
            // Walks the list from First and collects each ball whose footprint and depth interval
            // touch the test box, skipping Kugel_Objekt. With Ptr_Array false it stops at the
            // first hit. KgGetroffen always ends with a null, so it needs room for every hit plus
            // one: two slots for a single-hit search.
            int Kugelptr_Array = 0;
            Ball Kg_First = First;
            while (Kg_First != null)
            {
                // Touching counts as a hit because the comparisons are strict. Example: a ball
                // with Pos.X 100 and d 20 spans 100..120 and is found by a box whose Left is 120,
                // but not by one whose Left is 121.
                if (Kg_First.Pos.Z < Testz.X ||
                   (Kg_First.Pos.Z - Kg_First.Kugel_d_Decke) > Testz.Y ||
                    Kg_First == Kugel_Objekt ||
                    (Kg_First.Pos.Y + Kg_First.Kugel_d_Decke) < TestRect.Top ||
                    Kg_First.Pos.Y > TestRect.Bottom ||
                    (Kg_First.Pos.X + Kg_First.Kugel_d_Decke) < TestRect.Left ||
                    Kg_First.Pos.X > TestRect.Right)
                {
                    Kg_First = Kg_First.Next;
                    continue;
                }
                // Each hit fills the next slot; with Ptr_Array true, the number of hits is not
                // limited by anything but the array.
                KgGetroffen[Kugelptr_Array] = Kg_First;
                Kugelptr_Array++;
                if (!Ptr_Array) break;
                Kg_First = Kg_First.Next;
            }
            // Terminator that Kugel_Test and Urteil scan for; the result reports whether any slot
            // was filled.
            KgGetroffen[Kugelptr_Array] = null;
            if (Kugelptr_Array > 0) return true;
            return false;
        }


        /*************** Bitmap ***************/
        public void Bitmap()
        {
            int KgDm_neu = 0;
            // The index grows with depth into the box. Example: Raumtiefe.Y 500, d 40, 21 bitmaps:
            // a front face at 500 gives 0, at 270 gives 230·20/460 = 10, and at 40 gives 20.
            // Raumtiefe.Y must differ from d.
            int MemDCIndex_neu =
            (PPMGlobals.Raumtiefe.Y - Pos.Z) * (PPMKgVw.FormBitmapCount - 1) /
              (PPMGlobals.Raumtiefe.Y - Kugel_d_Decke);
            // Here the back face is at or beyond ShowraumTiefe.X, so the difference below is zero
            // or negative and KgDm_neu becomes ShowraumTiefe.X. With ShowraumTiefe.X 100 the index
            // grows by 100·20/460 = 4.
            if (PPMGlobals.SrD.ShowraumTiefe.X > 0 && Pos.Z - Kugel_d_Decke >= PPMGlobals.SrD.ShowraumTiefe.X)
            {
                KgDm_neu = PPMGlobals.SrD.ShowraumTiefe.X - (Pos.Z - Kugel_d_Decke);
                if (KgDm_neu <= 0)
                    KgDm_neu = PPMGlobals.SrD.ShowraumTiefe.X;
                else
                    KgDm_neu = PPMGlobals.SrD.ShowraumTiefe.X - KgDm_neu;

                MemDCIndex_neu +=
                   KgDm_neu *
                   (PPMKgVw.FormBitmapCount - 1) /
                   (PPMGlobals.Raumtiefe.Y - Kugel_d_Decke);
            }


            DmNeuMerker = false;
            // Clamps the index into the table range, so depths outside the box still pick the
            // first or last entry.
            if (MemDCIndex_neu < 0)
            {
                MemDCIndex_neu = 0;
            }
            else if (MemDCIndex_neu >= PPMKgVw.FormBitmapCount)
            {
                MemDCIndex_neu = PPMKgVw.FormBitmapCount - 1;
            }
            // Surfaces are replaced only when the index changes, so a ball that stays in one depth
            // band keeps its bitmap.
            if (MemDCIndex_neu != MemDCIndex)
            {
                MemDCIndex = MemDCIndex_neu;
                PreviousDiameter = Diameter;
                Diameter = PPMKgVw.FormDiameters[Kugelform][MemDCIndex];
                if (PreviousDiameter != 0)
                    DmNeuMerker = true;

                // This ball owns both bitmaps: the older one is disposed and the current one moves
                // to BmKugelAlt.
                if (BmKugelAlt != null)
                    BmKugelAlt.Dispose();
                BmKugelAlt = BmKugel;// neue zuweisung

                // The new surface is square, sized by this form's diameter at the new index, in
                // the pixel format from BGlobals.
                BmKugel = new Bitmap(PPMKgVw.FormDiameters[Kugelform][MemDCIndex], PPMKgVw.FormDiameters[Kugelform][MemDCIndex], BGlobals.BitmapGrafik);
            }
        }//Ball::Bitmap()


        /**************** GrafikPos_3D **************/
        //*
        //*           GrafikPos ist für die 2D Bild Position
        //*
        public void GrafikPos_3D()
        {
            // Interpolates a screen rectangle between ShowraumRect and ShowraumBodenRect by depth,
            // then maps Pos.X and Pos.Y proportionally into it. Example: ShowraumRect 0,0,800,600,
            // ShowraumBodenRect from (200,150) to (600,450), ShowraumTiefe.Y 1000, Tiefe 500. That
            // gives a rectangle at (100,75) of size 600×450, so Pos.X 400 maps to 100 +
            // 400·600/800 = 400.
            Rectangle Gr_Showraum = new Rectangle();
            int Tiefe = -100000;
            int TiefeUnten = -100000;

            GrafikPosAlt = GrafikPos;
            // Behind ShowraumTiefe.X the fraction runs over ShowraumTiefe.Y; in front of it, over
            // the whole Raumtiefe.Y. Both divisors, and the ShowraumRect width and height, must be
            // non-zero.
            if (Pos.Z - Kugel_d_Decke >= PPMGlobals.SrD.ShowraumTiefe.X)
            {
                Tiefe = Pos.Z - Kugel_d_Decke - PPMGlobals.SrD.ShowraumTiefe.X;
                Gr_Showraum.Y = PPMGlobals.SrD.ShowraumRect.Top + Tiefe * (PPMGlobals.SrD.ShowraumBodenRect.Top - PPMGlobals.SrD.ShowraumRect.Top) / PPMGlobals.SrD.ShowraumTiefe.Y;
                Gr_Showraum.X = PPMGlobals.SrD.ShowraumRect.Left + Tiefe * (PPMGlobals.SrD.ShowraumBodenRect.Left - PPMGlobals.SrD.ShowraumRect.Left) / PPMGlobals.SrD.ShowraumTiefe.Y;
                // Height is the interpolated bottom minus the interpolated top; Width is built the
                // same way from right and left.
                Gr_Showraum.Height = PPMGlobals.SrD.ShowraumRect.Bottom - Gr_Showraum.Y + Tiefe * (PPMGlobals.SrD.ShowraumBodenRect.Bottom - PPMGlobals.SrD.ShowraumRect.Bottom) / PPMGlobals.SrD.ShowraumTiefe.Y;
                Gr_Showraum.Width = PPMGlobals.SrD.ShowraumRect.Right - Gr_Showraum.X + Tiefe * (PPMGlobals.SrD.ShowraumBodenRect.Right - PPMGlobals.SrD.ShowraumRect.Right) / PPMGlobals.SrD.ShowraumTiefe.Y;
            }
            else
            {
                TiefeUnten = Pos.Z - Kugel_d_Decke;
                Gr_Showraum.Y = PPMGlobals.SrD.ShowraumRect.Top + TiefeUnten * (PPMGlobals.SrD.ShowraumBodenRect.Top - PPMGlobals.SrD.ShowraumRect.Top) / PPMGlobals.Raumtiefe.Y;
                Gr_Showraum.X = PPMGlobals.SrD.ShowraumRect.Left + TiefeUnten * (PPMGlobals.SrD.ShowraumBodenRect.Left - PPMGlobals.SrD.ShowraumRect.Left) / PPMGlobals.Raumtiefe.Y;
                Gr_Showraum.Height = PPMGlobals.SrD.ShowraumRect.Bottom - Gr_Showraum.Y + TiefeUnten * (PPMGlobals.SrD.ShowraumBodenRect.Bottom - PPMGlobals.SrD.ShowraumRect.Bottom) / PPMGlobals.Raumtiefe.Y;
                Gr_Showraum.Width = PPMGlobals.SrD.ShowraumRect.Right - Gr_Showraum.X + TiefeUnten * (PPMGlobals.SrD.ShowraumBodenRect.Right - PPMGlobals.SrD.ShowraumRect.Right) / PPMGlobals.Raumtiefe.Y;
            }
            // Integer arithmetic truncates, so the point can be up to one pixel short.
            GrafikPos.X = Gr_Showraum.Left + (Pos.X - PPMGlobals.SrD.ShowraumRect.Left) * Gr_Showraum.Width / PPMGlobals.SrD.ShowraumRect.Width;
            GrafikPos.Y = Gr_Showraum.Top + (Pos.Y - PPMGlobals.SrD.ShowraumRect.Top) * Gr_Showraum.Height / PPMGlobals.SrD.ShowraumRect.Height;
        }// void Ball::GrafikPos_3D()


        /************* Daten *************/
        public void Daten(bool KgSchritt)
        {
            // A fresh hit list for each step; Getroffen receives it, so its size bounds how many
            // balls one step can report.
            Ball[] KgGetroffen = new Ball[PPMGlobals.PPMKGGETROFFENMAX];
            if (KgSchritt)
            {
                // Position consumes the direction-change flags set since the last call, including
                // those set by other balls' Urteil.
                Position();
            }
            else
            {
                // Without a step the ball still runs the wall and contact tests with zero
                // Movement.
                Movement.X = Movement.Y = Movement.Z = 0;
            }
            
            // Trims Movement to the walls before the collision sweep, without reflecting, so the
            // swept box stays inside the room.
            Wand_Test(false);
            Kugel_Test(KgGetroffen);
            
            if (PPMGlobals.Mit_Blocker)
                Blocker_Test();
            else
                Block = false;
            
            // Cleared after Position has read them; from here on, Urteil and the full wall test
            // set the flags for the next step.
            neue_Gradz.X = neue_Gradz.Y = neue_Gradz.Z = 0;
            Urteil(KgGetroffen);
            // Runs last because Getroffen and Blocker_Test can change Movement, and only now are
            // reflection, the wall code and Eliminated set.
            Wand_Test(true);

            // The only place where Pos moves during a step.
            Pos.X += Movement.X;
            Pos.Y += Movement.Y;
            Pos.Z += Movement.Z;

        }//void Ball::Daten(bool KgSchritt)



        /************* Position *************/
        private void Position()
        {
            float BV, RL;
            // A changed global movement replaces the direction with the raw global vector, and
            // every axis is flagged so the carried fractions restart. Under sensor control a zero
            // vector stays zero, which makes the length 0.
            if (PPMGlobals.neue_Ballbewegung)
            {
                BallVelocity.X = PPMGlobals.Ballbewegung.X;
                BallVelocity.Y = PPMGlobals.Ballbewegung.Y;
                BallVelocity.Z = PPMGlobals.Ballbewegung.Z;
                if (BallVelocity.X == 0 && BallVelocity.Y == 0 && BallVelocity.Z == 0 && !PPMGlobals.Bbw_BSSensor)
                {
                    BallVelocity.X = 1;
                }
                Bb_v_Betrag = (float)Math.Sqrt(BallVelocity.X * BallVelocity.X + BallVelocity.Y * BallVelocity.Y + BallVelocity.Z * BallVelocity.Z);
                neue_Gradz.X = neue_Gradz.Y = neue_Gradz.Z = 1;
            }
            // Sensor mode adds the sensor vector to the direction and takes speed from its length.
            // Example: sensor (3,4,0) with Kugel_v 6 gives RL 5 and BV = 5·6/12 = 2.5.
            if (PPMGlobals.Bbw_BSSensor)
            {
                BallVelocity.X += PPMGlobals.Ballbewegung.X;
                BallVelocity.Y += PPMGlobals.Ballbewegung.Y;
                BallVelocity.Z += PPMGlobals.Ballbewegung.Z;
                RL = (float)Math.Sqrt(PPMGlobals.Ballbewegung.X * PPMGlobals.Ballbewegung.X +
                               PPMGlobals.Ballbewegung.Y * PPMGlobals.Ballbewegung.Y +
                               PPMGlobals.Ballbewegung.Z * PPMGlobals.Ballbewegung.Z);
                BV = RL * PPMGlobals.Kugel_v / 12f;
            }
            else
                BV = PPMKgVw.PPMobile.Kugelweg * PPMGlobals.Kugel_v;

            // Once Kv_impulsiv is off, the factor becomes −1 and is no longer applied. Getroffen
            // also receives it by ref.
            if (!PPMGlobals.Kv_impulsiv)
            {
                KgZsImpulsiv = -1;
            }
            else if (KgZsImpulsiv != -1)
            {
                BV = BV * KgZsImpulsiv;
            }

            // Caps the step length at 2500 units.
            if (BV > 2500)
            {
                BV = 2500;
            }

            // Only the direction of BallVelocity affects the step, because it is divided by
            // Bb_v_Betrag.
            if (BV > 0 && Bb_v_Betrag > 0)
            {
                // An axis that changed direction drops its old fraction, which would otherwise
                // still point the old way.
                if (neue_Gradz.X != 0)
                {
                    Rest.X = 0;
                }
                if (neue_Gradz.Y != 0)
                {
                    Rest.Y = 0;
                }
                if (neue_Gradz.Z != 0)
                {
                    Rest.Z = 0;
                }
                Rest.X += BV * BallVelocity.X / Bb_v_Betrag;
                Rest.Y += BV * BallVelocity.Y / Bb_v_Betrag;
                Rest.Z += BV * BallVelocity.Z / Bb_v_Betrag;
                // With random motion, a ball contact or a contact partner, the velocity becomes
                // this step's displacement including the carried fraction. Otherwise the vector
                // keeps its direction and its length grows by BV; for example, length 1 with BV 3
                // becomes 4.
                if (PPMGlobals.Bbw_zufaellig || Kugel || KgZsst_vorher != null)
                {
                    BallVelocity = Rest;
                }
                else
                {
                    BallVelocity.X += BV * BallVelocity.X / Bb_v_Betrag;
                    BallVelocity.Y += BV * BallVelocity.Y / Bb_v_Betrag;
                    BallVelocity.Z += BV * BallVelocity.Z / Bb_v_Betrag;
                }
            }
            else if (Bb_v_Betrag > 0)
            {
                // With no speed, only the direction is normalised to length 1.
                BallVelocity.X /= Bb_v_Betrag;
                BallVelocity.Y /= Bb_v_Betrag;
                BallVelocity.Z /= Bb_v_Betrag;
                Bb_v_Betrag = 1;
            }
            // The cast truncates toward zero: Rest 2.7 gives Movement 2 and keeps 0.7, and Rest
            // −2.7 gives −2 and keeps −0.7.
            Movement.X = (int)Rest.X;
            Rest.X -= Movement.X;
            Movement.Y = (int)Rest.Y;
            Rest.Y -= Movement.Y;
            Movement.Z = (int)Rest.Z;
            Rest.Z -= Movement.Z;
            // Gravity adds whole units only. Without the sensor it acts downward along +Y; with
            // the sensor it acts along Z, following the sign of the sensor's Z.
            if (PPMGlobals.Mit_Schwerkraft)
            {
                Schwerkraft();
                if (!PPMGlobals.Bbw_BSSensor)
                {
                    Movement.Y += Sk_Ry;
                    BallVelocity.Y += Sk_Ry;
                }
                else if (PPMGlobals.Ballbewegung.Z > 0)
                {
                    Movement.Z += Sk_Ry;
                    BallVelocity.Z += Sk_Ry;
                }
                else if (PPMGlobals.Ballbewegung.Z < 0)
                {
                    Movement.Z -= Sk_Ry;
                    BallVelocity.Z -= Sk_Ry;
                }
            }

            // Recomputed because the steps above may have changed the vector's length.
            Bb_v_Betrag = (float)Math.Sqrt(BallVelocity.X * BallVelocity.X + BallVelocity.Y * BallVelocity.Y + BallVelocity.Z * BallVelocity.Z);

            // A slow axis that just changed direction moves one unit with the sign of its
            // fraction, instead of standing still for several steps. Example: Rest.X 0.4 after a
            // bounce gives Movement.X 1 and Rest.X 0.
            if (!Kugel)
            {
                if (Movement.X == 0 && neue_Gradz.X != 0 && Rest.X != 0)
                {
                    if (Rest.X > 0)
                    {
                        Movement.X = 1;
                        Rest.X = 0;
                    }
                    else
                    {
                        Movement.X = -1;
                        Rest.X = 0;
                    }
                }
                if (Movement.Y == 0 && neue_Gradz.Y != 0 && Rest.Y != 0)
                {
                    if (Rest.Y > 0)
                    {
                        Movement.Y = 1;
                        Rest.Y = 0;
                    }
                    else
                    {
                        Movement.Y = -1;
                        Rest.Y = 0;
                    }
                }
                if (Movement.Z == 0 && neue_Gradz.Z != 0 && Rest.Z != 0)
                {
                    if (Rest.Z > 0)
                    {
                        Movement.Z = 1;
                        Rest.Z = 0;
                    }
                    else
                    {
                        Movement.Z = -1;
                        Rest.Z = 0;
                    }
                }
            }
        }//Ball::Position()



        /************* Schwerkraft *************/
        private void Schwerkraft()
        {
            // Gravity grows with the time since the fall started; a bounce on the bottom wall
            // restarts the clock.
            Int32 AkZeit = Environment.TickCount;
            if (Sk_Startzeit_Init)
            {
                SkPhysikStartzeit = AkZeit;
                Sk_Startzeit_Init = false;
            }
            // Elapsed seconds are added to the carried fraction, squared and scaled. Example: 1500
            // ms with nothing carried and base 2 gives 1.5, then 2.25, then 4.5, so Sk_Ry is 4 and
            // 0.5 is carried.
            Sk_Ryfloat += (AkZeit - SkPhysikStartzeit) / 1000.0f;
            Sk_Ryfloat *= Sk_Ryfloat;
            Sk_Ryfloat *= (float)(PPMKgVw.PPMobile.Schwerkraftbasis);
            // Caps the pull per step at 100 units.
            if (Sk_Ryfloat > 100)
            {
                Sk_Ryfloat = 100;
            }
            Sk_Ry = (int)Sk_Ryfloat;
            Sk_Ryfloat -= Sk_Ry;
        }//Ball::Schwerkraft()



        /************* Wand_Test *************/
        private void Wand_Test(bool Volltest)
        {
            // BRS keeps the untrimmed movement, so the other axes can be scaled by its ratios.
            // Wand and Eliminated describe only the current call.
            BASIS_GLOBALS.Point3D BRS = Movement;
            Wand = 0;
            Eliminated = false; 

            // Shortens the move so the ball just reaches the wall, and scales the other axes to
            // keep the direction. Example: Pos.X 5, Left 0, Movement (−10,4,6) becomes (−5,2,3);
            // integer division truncates. In sensor mode only the blocked axis is trimmed.
            if (Pos.X + Movement.X <= PPMGlobals.KugelRect.Left)// linker Rand
            {
                Movement.X = PPMGlobals.KugelRect.Left - Pos.X;

                if (BRS.X != 0 && !PPMGlobals.Bbw_BSSensor)
                {
                    Movement.Y = Movement.X * BRS.Y / BRS.X;
                    Movement.Z = Movement.X * BRS.Z / BRS.X;
                }
                // Only the full test reflects, records the wall and flags the axis. The trimming
                // pass before the collision check leaves the direction alone.
                if (Volltest)
                {
                    Wand = 1;
                    BallVelocity.X = -BallVelocity.X;
                    neue_Gradz.X = 1;
                }
            }
            else if (Pos.X + Movement.X + Kugel_d_Decke >= PPMGlobals.KugelRect.Right) // Rechter Rand
            {
                Movement.X = PPMGlobals.KugelRect.Right - Pos.X - Kugel_d_Decke;

                if (BRS.X != 0 && !PPMGlobals.Bbw_BSSensor)
                {
                    Movement.Y = Movement.X * BRS.Y / BRS.X;
                    Movement.Z = Movement.X * BRS.Z / BRS.X;
                }
                if (Volltest)
                {
                    Wand = 2;
                    BallVelocity.X = -BallVelocity.X;
                    neue_Gradz.X = 1;
                }
            }



            // The Y test sees Movement as the X test left it; its scaling again uses BRS and
            // overwrites X and Z.
            if (Pos.Y + Movement.Y <= PPMGlobals.KugelRect.Top)// oberer Rand
            {
                Movement.Y = PPMGlobals.KugelRect.Top - Pos.Y;

                if (BRS.Y != 0 && !PPMGlobals.Bbw_BSSensor)
                {
                    Movement.X = Movement.Y * BRS.X / BRS.Y;
                    Movement.Z = Movement.Y * BRS.Z / BRS.Y;
                }
                if (Volltest)
                {
                    Wand = 3;
                    BallVelocity.Y = -BallVelocity.Y;
                    neue_Gradz.Y = 1;
                }
            }
            else if (Pos.Y + Movement.Y + Kugel_d_Decke >= PPMGlobals.KugelRect.Bottom) // unterer Rand
            {
                Movement.Y = PPMGlobals.KugelRect.Bottom - Pos.Y - Kugel_d_Decke;

                if (BRS.Y != 0 && !PPMGlobals.Bbw_BSSensor)
                {
                    Movement.X = Movement.Y * BRS.X / BRS.Y;
                    Movement.Z = Movement.Y * BRS.Z / BRS.Y;
                }
                if (Volltest)
                {
                    Wand = 4;
                    BallVelocity.Y = -BallVelocity.Y;
                    neue_Gradz.Y = 1;
                    // A bounce on the bottom restarts the gravity clock, so the fall speeds up
                    // from zero again.
                    Sk_Startzeit_Init = true;
                }
            }



            // The front face may reach exactly Raumtiefe.Y.
            if (Pos.Z + Movement.Z >= PPMGlobals.Raumtiefe.Y) //Frontrand
            {
                Movement.Z = PPMGlobals.Raumtiefe.Y - Pos.Z;

                if (BRS.Z != 0 && !PPMGlobals.Bbw_BSSensor)
                {
                    Movement.X = Movement.Z * BRS.X / BRS.Z;
                    Movement.Y = Movement.Z * BRS.Y / BRS.Z;
                }
                if (Volltest)
                {
                    Wand = 5;
                    BallVelocity.Z = -BallVelocity.Z;
                    neue_Gradz.Z = 1;
                }
            }

            // The back face is Pos.Z − Kugel_d_Decke. It is clamped so that it lands exactly on
            // Raumtiefe.X.
            if (Pos.Z + Movement.Z - Kugel_d_Decke <= PPMGlobals.Raumtiefe.X) //Rückrand
            {
                Movement.Z = PPMGlobals.Raumtiefe.X + Kugel_d_Decke - Pos.Z;

                if (BRS.Z != 0 && !PPMGlobals.Bbw_BSSensor)
                {
                    Movement.X = Movement.Z * BRS.X / BRS.Z;
                    Movement.Y = Movement.Z * BRS.Y / BRS.Z;
                }
                if (Volltest)
                {

                    // In blocker mode the back wall does not reflect: a ball that Blocker_Test did
                    // not catch is eliminated instead.
                    if (PPMGlobals.Mit_Blocker)
                    {
                        if (!Block)
                            Eliminated = true;
                    }
                    else
                    {
                        Wand = 6;
                        BallVelocity.Z = -BallVelocity.Z;
                        neue_Gradz.Z = 1;
                    }
                }
            }
            // When the ball already rests against a wall and moves into it, trimming zeroes every
            // axis. The collision sweep then uses the original movement, and the full test at the
            // end of Daten trims again.
            if (!Volltest && Movement.X == 0 && Movement.Y == 0 && Movement.Z == 0) Movement = BRS;
        }//void Ball::Wand_Test(bool Volltest)


        /*************** Kugel_Test **************/
        private void Kugel_Test(Ball[] KgGetroffen)
        {
            // Sweeps the footprint and depth interval along this step's movement. Example: Pos
            // (100,50,300), d 20, Movement (5,−3,−4) gives a box at X 100 width 25, Y 47 height 23
            // and depth 276..300.
            Point P_Z = new Point(Pos.Z - Kugel_d_Decke, Pos.Z);
            Rectangle RGKugel = new Rectangle(Pos.X, Pos.Y, Kugel_d_Decke, Kugel_d_Decke);


            if (Movement.X > 0) RGKugel.Width += Movement.X; else RGKugel.X += Movement.X;
            if (Movement.Y > 0) RGKugel.Height += Movement.Y; else RGKugel.Y += Movement.Y;
            if (Movement.Z > 0) P_Z.Y += Movement.Z; else P_Z.X += Movement.Z;

            Kugel = false;
            // Searches from the manager's list head and collects every hit, excluding this ball.
            if (RectTest(RGKugel, P_Z, true, PPMKgVw.First, KgGetroffen, this))
            {
                // The contact partner is kept only if it is among the new hits; the scan stops at
                // the null terminator.
                if (KgZsst_vorher != null)
                {
                    int j = 0;
                    while ((KgGetroffen[j] != null) && (KgGetroffen[j] != KgZsst_vorher)) j++;
                    if (KgGetroffen[j] == null) KgZsst_vorher = null;
                }
                // Getroffen receives this ball's position, movement, direction, its length, the
                // speed factor and the contact partner by ref, so any of them can differ
                // afterwards.
                PPMKgVw.ShowState.Getroffen(KgGetroffen, Kugel_d_Decke, ref Pos, ref Movement, ref BallVelocity, ref Bb_v_Betrag, ref KgZsImpulsiv, 10, ref KgZsst_vorher);

                // Kugel depends on the first slot after Getroffen returns, not on the RectTest
                // result alone.
                if (KgGetroffen[0] != null)
                {
                    Kugel = true;
                }
            }
            else
            {
                // No ball in the sweep means no contact, so the pairing ends.
                KgZsst_vorher = null;
            }
        }// void Ball::Kugel_Test(Ball[] KgGetroffen)


        /*********** Blocker_Test ***********/
        private void Blocker_Test()
        {
            // Sweeps the footprint in X and Y and moves the back face by Movement.Z, then tests
            // against the blocker rectangle at the back plane.
            Rectangle RGKugel = new Rectangle(Pos.X, Pos.Y, Kugel_d_Decke, Kugel_d_Decke);
            Point KP = Point.Empty;
            int Akt_Tiefe = Pos.Z - Kugel_d_Decke;


            if (Movement.X > 0) RGKugel.Width += Movement.X;
            else RGKugel.X += Movement.X;

            if (Movement.Y > 0) RGKugel.Height += Movement.Y;
            else RGKugel.Y += Movement.Y;

            Akt_Tiefe += Movement.Z;

            // Block is cleared on every call, since the assignment is outside the if. For a ball
            // blocked in the last step, the back face counts one unit further forward. Example: a
            // back face exactly on Raumtiefe.X then gives Raumtiefe.X + 1 and does not register
            // again.
            if (Block) Akt_Tiefe += 1; Block = false;

            // Edges that only touch count, so the blocker spans Blocker_Pos to Blocker_Pos + BlGr
            // inclusive.
            if (Akt_Tiefe <= PPMGlobals.Raumtiefe.X &&
                RGKugel.Bottom >= PPMGlobals.Blocker_Pos.Y &&
                RGKugel.Top <= PPMGlobals.Blocker_Pos.Y + PPMGlobals.BlGr.Y &&
                RGKugel.Right >= PPMGlobals.Blocker_Pos.X &&
                RGKugel.Left <= PPMGlobals.Blocker_Pos.X + PPMGlobals.BlGr.X)
            {
                int Rz = Movement.Z;
                // Without depth motion the ball is held in place this step.
                if (Movement.Z == 0)
                {
                    Movement.X = 0;
                    Movement.Y = 0;
                }
                else
                {
                    // Shortens the move so the back face lands on the back plane and scales X and
                    // Y by the same ratio. Example: Pos.Z 130, d 20, back plane 100, Movement
                    // (6,−4,−15) becomes (4,−2,−10), with truncated division.
                    Movement.Z = PPMGlobals.Raumtiefe.X - Pos.Z + Kugel_d_Decke;
                    Movement.X = Movement.Z * Movement.X / Rz;
                    Movement.Y = Movement.Z * Movement.Y / Rz;
                }
                RGKugel.X = Pos.X + Movement.X;
                RGKugel.Width = Kugel_d_Decke;
                RGKugel.Y = Pos.Y + Movement.Y;
                RGKugel.Height = Kugel_d_Decke;

                // Checks the footprint again at the landing point; the sweep alone may cross the
                // blocker only partly.
                if (RGKugel.Bottom >= PPMGlobals.Blocker_Pos.Y &&
                    RGKugel.Top <= PPMGlobals.Blocker_Pos.Y + PPMGlobals.BlGr.Y &&
                    RGKugel.Right >= PPMGlobals.Blocker_Pos.X &&
                    RGKugel.Left <= PPMGlobals.Blocker_Pos.X + PPMGlobals.BlGr.X)
                {
                    Block = true;
                    // KP is the footprint's right and bottom edge relative to the blocker origin.
                    // The overlap test keeps it within 0..BlGr + d on each axis.
                    KP.X = Pos.X + Movement.X + Kugel_d_Decke - PPMGlobals.Blocker_Pos.X;
                    KP.Y = Pos.Y + Movement.Y + Kugel_d_Decke - PPMGlobals.Blocker_Pos.Y;
                    Blocker_Winkel(KP);
                }
            }
        }//void Ball::Blocker_Test()


        /************** Blocker_Winkel **************/
        private void Blocker_Winkel(Point KBPos)
        {
            // The sideways components are the offset from the hit-area centre, so off-centre hits
            // bend the rebound. Example: BlGr (60,20), d 20 gives centre (40,20). KP (40,20)
            // yields (0,0,20), straight forward; KP (70,10) yields (30,−10,10), about
            // (0.90,−0.30,0.30) after normalising.
            BallVelocity.X = KBPos.X - (PPMGlobals.BlGr.X + Kugel_d_Decke) / 2;
            BallVelocity.Y = KBPos.Y - (PPMGlobals.BlGr.Y + Kugel_d_Decke) / 2;
            BallVelocity.Z = KBPos.Y;
            // The forward part is KP.Y, limited to half the hit height, so it never goes negative
            // and the rebound always has a non-negative Z.
            if (BallVelocity.Z > (PPMGlobals.BlGr.Y + Kugel_d_Decke) / 2)
            {
                BallVelocity.Z -= KBPos.Y - (PPMGlobals.BlGr.Y + Kugel_d_Decke) / 2;
            }
            Bb_v_Betrag = (float)Math.Sqrt(BallVelocity.X * BallVelocity.X + BallVelocity.Y * BallVelocity.Y + BallVelocity.Z * BallVelocity.Z);
            BallVelocity.X /= Bb_v_Betrag;
            BallVelocity.Y /= Bb_v_Betrag;
            BallVelocity.Z /= Bb_v_Betrag;
            Bb_v_Betrag = 1;
        }

        /********** Urteil *********/
        private void Urteil(Ball[] KgGetroffen)
        {
            int alpha = 0;
            BASIS_GLOBALS.PointF3D Tobj = new BASIS_GLOBALS.PointF3D();

            // Both a blocker hit and a ball hit mark every axis as changed for the next Position
            // call.
            if (Block)
            {
                neue_Gradz.X = neue_Gradz.Y = neue_Gradz.Z = 1;
            }
            if (Kugel)
            {
                neue_Gradz.X = neue_Gradz.Y = neue_Gradz.Z = 1;
                // Every ball hit also has all its axes marked. It then drops its old fractions on
                // its own next step, even if its Daten already ran this frame.
                while (KgGetroffen[alpha] != null)
                {
                    KgGetroffen[alpha].neue_Gradz.X = KgGetroffen[alpha].neue_Gradz.Y = KgGetroffen[alpha].neue_Gradz.Z = 1;
                    if (PPMGlobals.Kv_impulsiv)
                    {
                        // The hit ball's rotation gains this ball's rotation, clamped per axis to
                        // ±its RfBasisbetrag. Example: base 3, 2.5 plus 1.0 gives 3. Tobj ends up
                        // set from the last hit ball.
                        Tobj = KgGetroffen[alpha].Rotationsfaktor;
                        KgGetroffen[alpha].Rotationsfaktor.X += Rotationsfaktor.X;
                        if (KgGetroffen[alpha].Rotationsfaktor.X > KgGetroffen[alpha].RfBasisbetrag)
                        {
                            KgGetroffen[alpha].Rotationsfaktor.X = KgGetroffen[alpha].RfBasisbetrag;
                        }
                        else if (KgGetroffen[alpha].Rotationsfaktor.X < -KgGetroffen[alpha].RfBasisbetrag)
                        {
                            KgGetroffen[alpha].Rotationsfaktor.X = -KgGetroffen[alpha].RfBasisbetrag;
                        }
                        KgGetroffen[alpha].Rotationsfaktor.Y += Rotationsfaktor.Y;
                        if (KgGetroffen[alpha].Rotationsfaktor.Y > KgGetroffen[alpha].RfBasisbetrag)
                        {
                            KgGetroffen[alpha].Rotationsfaktor.Y = KgGetroffen[alpha].RfBasisbetrag;
                        }
                        else if (KgGetroffen[alpha].Rotationsfaktor.Y < -KgGetroffen[alpha].RfBasisbetrag)
                        {
                            KgGetroffen[alpha].Rotationsfaktor.Y = -KgGetroffen[alpha].RfBasisbetrag;
                        }
                        KgGetroffen[alpha].Rotationsfaktor.Z += Rotationsfaktor.Z;
                        if (KgGetroffen[alpha].Rotationsfaktor.Z > KgGetroffen[alpha].RfBasisbetrag)
                        {
                            KgGetroffen[alpha].Rotationsfaktor.Z = KgGetroffen[alpha].RfBasisbetrag;
                        }
                        else if (KgGetroffen[alpha].Rotationsfaktor.Z < -KgGetroffen[alpha].RfBasisbetrag)
                        {
                            KgGetroffen[alpha].Rotationsfaktor.Z = -KgGetroffen[alpha].RfBasisbetrag;
                        }
                    }
                    alpha++;
                }

                // The factor taken from the last hit ball is added to this ball's own rotation,
                // with the same clamp against this ball's base.
                if (PPMGlobals.Kv_impulsiv)
                {
                    Rotationsfaktor.X += Tobj.X;
                    if (Rotationsfaktor.X > RfBasisbetrag)
                    {
                        Rotationsfaktor.X = RfBasisbetrag;
                    }
                    else if (Rotationsfaktor.X < -RfBasisbetrag)
                    {
                        Rotationsfaktor.X = -RfBasisbetrag;
                    }

                    Rotationsfaktor.Y += Tobj.Y;
                    if (Rotationsfaktor.Y > RfBasisbetrag)
                    {
                        Rotationsfaktor.Y = RfBasisbetrag;
                    }
                    else if (Rotationsfaktor.Y < -RfBasisbetrag)
                    {
                        Rotationsfaktor.Y = -RfBasisbetrag;
                    }
                    Rotationsfaktor.Z += Tobj.Z;
                    if (Rotationsfaktor.Z > RfBasisbetrag)
                    {
                        Rotationsfaktor.Z = RfBasisbetrag;
                    }
                    else if (Rotationsfaktor.Z < -RfBasisbetrag)
                    {
                        Rotationsfaktor.Z = -RfBasisbetrag;
                    }
                }
                // A new contact pairs both ways: this ball records the last hit, and every hit
                // ball records this one. A ball that already has a partner keeps it.
                if (KgZsst_vorher == null && alpha > 0)
                {
                    KgZsst_vorher = KgGetroffen[alpha - 1];
                    alpha = 0;
                    while (KgGetroffen[alpha] != null)
                    {
                        KgGetroffen[alpha].KgZsst_vorher = this;
                        alpha++;
                    }
                }
            }// Ende IF Urteil des if(Kugel)
        }//Urteil(Ball[] KgGetroffen)

    }// class Ball

}//Namespace PPM

/**************** Ende ******************************************************************************************/
