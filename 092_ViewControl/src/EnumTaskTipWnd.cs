namespace ViewControl
{
    /// <summary>
    /// The task tip windows GongliBiaoControl names when it asks before moving the mileage
    /// (handed to DHMsgBox.Show as its last argument; with autoClose false it is not counted down).
    /// </summary>
    public enum EnumTaskTipWnd
    {
        TaskTipWndGongliBiao = 9,
    }
}
