namespace ParamSetup
{
    /// <summary>
    /// SensorProperty.Type 的取值：0 下拉框(只读)，1 可编辑下拉框，2 文本框
    /// </summary>
    public static class PropertyType
    {
        public const int ReadOnlyCombox = 0;
        public const int Combox = 1;
        public const int TextBox = 2;
    }
}
