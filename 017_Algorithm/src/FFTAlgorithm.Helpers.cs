using System.Runtime.CompilerServices;

namespace Algorithm
{
    public partial class FFTAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// 有结果信号时才计算
        /// </summary>
        private bool IsFFTCalActive
        {
            get { return DesSignals.Count > 0; }
        }

        /// <summary>
        /// 角度域分析时每单位角度（时间）的点数：源信号的采样频率
        /// </summary>
        private float ExtractDataInterval
        {
            get { return GetSampleFreq(); }
        }

        /// <summary>
        /// Zoom FFT 结果的点数（2^n，即分析块长）
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int Get_FramLength()
        {
            return m_FFTSel.m_nAnalysisBlockSize;
        }

        /// <summary>
        /// 平均谱信号与其他结果信号同用算法的数据文件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateOrOpenAveFile(string strDir, bool bCreate)
        {
            CreateOrOpenFile(strDir, bCreate);
        }

        /// <summary>
        /// Zoom FFT 信号建好后建立（打开）数据文件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveAlgParam(string strDir, bool bCreate)
        {
            CreateOrOpenFile(strDir, bCreate);
        }
    }

    internal static class DHHelperFunction
    {
        internal static class HelperFuncs
        {
            /// <summary>
            /// 信号是否保存数据（有数据文件）
            /// </summary>
            public static bool IsExistDataFile(Signal signal)
            {
                return signal != null && signal.IsStoreData();
            }
        }
    }
}
