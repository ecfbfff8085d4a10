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
        /// <summary>
        /// 正弦扫频激励（实验方法名称取文本 19018）
        /// </summary>
        SineSweep,
        /// <summary>
        /// 随机激励（实验方法名称取文本 19017）
        /// </summary>
        RandomExcitation,
        /// <summary>
        /// 按测试组合的方法：数据键由“输入|部件”组成
        /// </summary>
        TestMethod,
        /// <summary>
        /// 无界面自动分析生成的工作模态（OMA）数据文件所用的方法
        /// </summary>
        PRUP,
        /// <summary>
        /// 复模态方法：PolyLSCF 视图不显示 CMIF 曲线
        /// </summary>
        ComplexMod,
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
