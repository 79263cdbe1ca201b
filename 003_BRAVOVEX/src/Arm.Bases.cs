namespace BRAVOVEX
{
    public partial class Arm
    {
        public enum Bases
        {
            PrimaryBase,
            SecondaryBase
        }
    }
}
