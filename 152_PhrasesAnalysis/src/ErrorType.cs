namespace PhrasesAnalysis
{
    /// <summary>
    /// 公式分析的错误类型
    /// </summary>
    public enum ErrorType
    {
        O1 = 1,   //信号缺少结束的单引号
        O2 = 2,   //无法识别的名称
        O7 = 7    //含保留字符@、#，或除以0
    }
}
