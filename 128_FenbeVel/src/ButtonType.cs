namespace FenbeVel
{
    /// <summary>
    /// CommonButton 的按钮类型
    /// </summary>
    public enum ButtonType
    {
        Tip,
    }
}
