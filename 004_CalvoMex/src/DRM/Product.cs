namespace CalvoMex.DRM
{
    /// <summary>
    /// The programs a licence names; each holds its own list of feature numbers.
    /// </summary>
    public enum Product
    {
        EZAnything,
        Audit,
        SealScan,
        SealScanCalibration
    }

    public enum LicenseType
    {
        Default,
        Permanent,
        Time,
        Use
    }
}
