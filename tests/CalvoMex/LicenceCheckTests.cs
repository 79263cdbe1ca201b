using System.IO;
using CalvoMex.Data;
using CalvoMex.DRM;
using Xunit;

namespace Tests.CalvoMex
{
    /// <summary>
    /// The dongle stand-in always refuses and no licence file is ever made, so the check falls
    /// back to the licence files and finds none.
    /// </summary>
    public class LicenceCheckTests
    {
        [Fact]
        public void NoDongleAndNoLicenceFileGrantsNoFeature()
        {
            Assert.False(File.Exists(Path.Combine(Settings.CalvoMexLicensePath, Settings.SoftwareLicenseFilename)));

            var checker = new ProductChecker(Product.Audit);

            Assert.Equal(EzKey.EzKeyType.Software, checker.KeyType);
            Assert.Equal(EzKey.EzKeyStatus.EmptyKey, checker.CheckProductLicense());
            Assert.Empty(checker.EnabledFeatures);
            Assert.Empty(checker.GetProductFeaturesFor(Product.SealScanCalibration));
        }
    }
}
