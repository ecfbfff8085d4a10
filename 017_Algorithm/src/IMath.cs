using FlowDesigner;


namespace Algorithm
{
    /// <summary>
    /// 算法计算结果
    /// </summary>
    public struct YBDATA_RESULT
    {
        /// <summary>
        /// Members map one-to-one onto the names in the trailing comments; their order defines the
        /// struct layout.
        /// </summary>
        public float E1;                  // E10
        public float E2;                  // E20
        public float E3;                  // E30
        public float X;                   // X
        public float XL;                  // XL
        public float F;                   // fdata
        public float F0;                  // f0data
        public float A;                   // A
        public float B;                   // B
    } 

    /// <summary>
    /// 高速跳转相关函数接口
    /// </summary>
    internal interface IMath
    {
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="group"></param>
        /// <param name="ilookupSignal"></param>
        /// <param name="iProject"></param>
        /// <param name="isConsiderLink">是否考虑信号之间的关联</param>
        void Init(Group group, ILookupSignal ilookupSignal, IProject iProject, bool isConsiderLink);

        /// <summary>
        /// 设置输入信号
        /// </summary>
        /// <param name="sourceSignal"></param>
        void SetInputSignal(Signal sourceSignal);

        /// <summary>
        /// 计算获取Group里的数据，包括点数据，成片数据，Equation等。
        /// </summary>
        void SetGroupParam();

        /// <summary>
        /// 是否需要重新计算
        /// </summary>
        /// <returns></returns>
        bool IsNeedSet();
    }
}
