using Algorithm;
using System.Windows.Forms;

namespace Algorithm
{
    /// <summary>
    /// 定义
    /// </summary>
    public class RainFlowDefine
    {
        // RainFlow算法
        internal const string ANALYSIS_RAINFLOW = "B8A1B214-FE09-49F5-876D-E9C6FC7ECAD6";
        // RainFlow算法组
        internal const int RainFlow_GROUP = 0;
        // RainFlow算法
        internal const int RainFlow_ALGORITHM = 0;
    }
}
