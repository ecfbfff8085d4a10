/*
 * Gathers fixed values the shake analysis model shares: an identifier string, a group index and an
 * in-group index that are both zero, and four suffix strings used to name its saved results.
 */
using System.Xaml;
using System.Windows;
using System.Windows.Controls;

namespace Algorithm
{
    public class ShakeDefine
    {
        //分析模型标识
        internal const string ANALYSIS_SHAKE = @"B9838987-3C05-4283-B9F6-86BD7F4E8DE6";

        //分析模型分组
        internal const int Shake_GROUP = 0;

        //组内分析模型
        internal const int Shake_ALGORITHM = 0;

        //保存倍频程谱的后缀名
        internal const string OctaveValue = "_OctaveValue";

        //保存总值的后缀名
        internal const string TotalValue = "_TotalValue";

        //保存暴露值的后缀名
        internal const string ComprehensiveValue = "_ComprehensiveValue";

        //保存适度减少界的后缀名
        internal const string Feeling = "_Feeling";
    }
}
