namespace ViewControl
{
    /// <summary>
    /// Command IDs the overload chart takes in SetDisplayParam and Query; OverloadView sends them
    /// as numbers (2 for the column count, 75 for automatic layout).
    /// </summary>
    public enum IDFunctions
    {
        CMD_ID_OVERLOAD_COL = 2,
        CMD_ID_OVERLOAD_AUTO = 75
    }
}
