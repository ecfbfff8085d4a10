namespace QUANOFEN
{
    /// <summary>
    /// 多语言文本编号，S后为MultiLanguage.GetText使用的文本ID
    /// </summary>
    static class ResourceID
    {
        public const int S0093 = 93;    //取消
        public const int S0307 = 307;   //全部删除
        public const int S0820 = 820;   //删除第{0}个
    }
}
