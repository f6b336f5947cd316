namespace Shared
{
    /// <summary>
    /// Kinds of node in a project tree. The project's type is stored by name, so names are not
    /// changed. The emission, scan and short names of one scan kind are the same node, hence
    /// equal values.
    /// </summary>
    public enum EMNodeType
    {
        None,
        Project,
        ProjectProperties,
        Preferences,
        RunScan,
        ScanLicence,
        Separator,
        FixedFrequency,
        SweepFrequency,
        S11,
        AggregateScan,
        ImmunityScan,
        SpatialScan,
        SpectralScan,
        SpectralSpatialScan,
        FixedFrequencyEmissionScan = FixedFrequency,
        FixedFrequencyScan = FixedFrequency,
        SweepFrequencyEmissionScan = SweepFrequency,
        SweepFrequencyScan = SweepFrequency,
        S11Scan = S11,
        AggregateNode = AggregateScan,
        Aggregate = AggregateScan
    }
}
