/*
 * Holds a shared default radius of curvature, set to 1.0.
 */
namespace Audit
{
    public static class Constants
    {
        public const double DEFAULT_RADIUS_OF_CURVATURE = 1.0;
    }
}
