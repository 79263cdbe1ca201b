namespace BRAVOVEX
{
    /// <summary>
    /// Plain holder of one arm pose: the input attributes, joint positions from OX,OY out to
    /// E3X,E3Y, the laser segment and the object intersection. All fields are public and mutable,
    /// so a copy handed on by an event can still be changed by its receiver.
    /// </summary>
    public class DrawArm
    {
        public double E1;                //an Enter Belnd Input attribute
        public double E2;                //an Retract Belnd Input attribute
        public double E3;                //an User-defined 1 Input attribute
        public double Laser;             //an Laser Distance Input attribute
        public double OX;
        public double OY;
        public double E1X;
        public double E1Y;
        public double E2X;
        public double E2Y;
        public double E3X;
        public double E3Y;
        public double LasBeginX;          //Laser Begin Point X
        public double LasBeginY;          //Laser Begin Point Y
        public double LasEndX;            //Laser End Point X
        public double LasEndY;            //Laser End Point Y
        public double ObjectX;             //object intersection x
        public double ObjectY;             //object intersection y

        /// <summary>
        /// Arguments are stored in declaration order; the positional list is long, so swapping two
        /// doubles compiles but silently exchanges coordinates.
        /// </summary>
        public DrawArm(double e1, double e2, double e3, double laser, double oX, double oY, 
            double e1X, double e1Y, double e2X, double e2Y, double e3X, double e3Y,
             double lasBeginX, double lasBeginY, double lasEndX, double lasEndY, double objectX, double objectY)
        {
            this.E1 = e1;
            this.E2 = e2;
            this.E3 = e3;
            this.Laser = laser;
            this.OX = oX;
            this.OY = oY;
            this.E1X = e1X;
            this.E1Y = e1Y;
            this.E2X = e2X;
            this.E2Y = e2Y;
            this.E3X = e3X;
            this.E3Y = e3Y;
            this.LasBeginX = lasBeginX;
            this.LasBeginY = lasBeginY;
            this.LasEndX = lasEndX;
            this.LasEndY = lasEndY;
            this.ObjectX = objectX;
            this.ObjectY = objectY;
        }
    }

}
