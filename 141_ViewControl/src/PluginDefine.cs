namespace ViewControl
{
    /// <summary>
    /// Text id of the order chart's name (ChatNameID, read by MultiLanguage.GetText). No file records
    /// it, so the number is chosen (67101).
    /// </summary>
    public enum PluginDefine
    {
        Order = 67101,
    }
}
