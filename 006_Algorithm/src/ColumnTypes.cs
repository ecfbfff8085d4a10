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
        Noise,
        // The first column of the multi-face views (their proxies read each row's Surface as the face
        // number), where the other views pass default(ColumnTypes)
        Empty = Surface,
        WorkingCondition = Surface,
    }
}
