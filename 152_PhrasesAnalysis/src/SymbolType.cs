namespace PhrasesAnalysis
{
    /// <summary>
    /// 词法分析得到的符号类型
    /// </summary>
    public enum SymbolType
    {
        Unknown,
        Signal,       //单引号括起的信号
        SepetateSymbol = Signal,   //the same token: the text between two separators
        Number,
        Comma,
        FunString,    //函数名
        Space,
        Addition,
        Subtration,
        Multiplication,
        Division,
        LeftBracket,
        RightBrachket,
        Exp,
        Sharp
    }
}
