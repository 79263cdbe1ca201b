/*
 * Carries the feature id lists from before and after a license change; both are stored as given,
 * not copied.
 */
using System;
using System.Collections.Generic;

namespace CalvoMex.DRM
{
    public class LicenseChangedEventArgs : EventArgs
    {
        public List<int> OldFeatures;
        public List<int> NewFeatures;

        public LicenseChangedEventArgs(List<int> oldFeatures, List<int> newFeatures)
        {
            OldFeatures = oldFeatures;
            NewFeatures = newFeatures;
        }
    }
}
