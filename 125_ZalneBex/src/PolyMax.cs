using System;

namespace ZalneBex
{
    /// <summary>
    /// 模态分析参数
    /// </summary>
    [Serializable]
    public enum ModalMethod
    {
        /// <summary>
        /// 多输入单输出
        /// </summary>
        MISO = 0,
        /// <summary>
        /// 多输出单输入
        /// </summary>
        SIMO,
        /// <summary>
        /// 多输入多输出
        /// </summary>
        MIMO,
        /// <summary>
        /// 环境激励
        /// </summary>
        OMA,
    }
    /// <summary>
    /// PolyMax辨识算法的参数结果
    /// </summary>
    [Serializable]
    public struct PolyMaxResult
    {
        /// <summary>
        /// 结果标志
        /// </summary>
        public int Flag;
        /// <summary>
        /// 稳态排序
        /// </summary>
        public int[] Stable;
        /// <summary>
        /// 固有频率
        /// </summary>
        public double[] Freq;
        /// <summary>
        /// 振型阻尼
        /// </summary>
        public double[] Damp;
        /// <summary>
        /// 部分如留数
        /// </summary>
        public Algorithm.dcomplex[] Part;
        /// <summary>
        /// 极点
        /// </summary>
        public Algorithm.dcomplex[] Pole;
    }
}
