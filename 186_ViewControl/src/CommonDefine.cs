namespace ViewControl
{
    /// <summary>
    /// 公共部分的定义
    /// </summary>
    class CommonDefine
    {
        /// <summary>
        /// 统计表数据小数点默认位数
        /// </summary>
        public const int MingYiValueDigital = 3;
    }
}
