namespace ProjectChat
{
    /// <summary>
    /// 鼠标状态（ControlMover 拖动时使用）
    /// </summary>
    public enum MouseStatus
    {
        MouseUp = 0,
        MouseDown
    }
}
