namespace ViewControl
{
    /// <summary>
    /// Menu item IDs of the chart's context menu, the numbers the other charts hand to
    /// SetMenuForCursorType and SetMenuForExport.
    /// </summary>
    public enum MenuItemID
    {
        CursorType = 10003,
        FileExport = 10005,
    }
}
