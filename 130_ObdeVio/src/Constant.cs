namespace ObdeVio
{
    /// <summary>
    /// 数组下标与长度常量（多值转换器的参数数组）
    /// </summary>
    public static class Constant
    {
        public const int INDEX0 = 0;
        public const int INDEX1 = 1;
        public const int LENGTH2 = 2;
    }
}
