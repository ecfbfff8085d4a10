namespace ViewControl
{
    /// <summary>
    /// Text IDs the chart reads from the language file: the single cursor's name, the text of
    /// the cursor menu's single-cursor item (10301).
    /// </summary>
    public enum TextID
    {
        ClrCursor1 = 10301,
    }
}
