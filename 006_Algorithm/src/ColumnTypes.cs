namespace Algorithm
{
    /// <summary>
    /// Identifies a column of the input table.
    /// </summary>
    public enum ColumnTypes
    {
        Surface,
        TunnelNo,
        TestNo,
        TestInfo,
        TestArea,
        SensorA,
        SensorB,
        Path,
        PathInfo,
        Noise
    }
}
