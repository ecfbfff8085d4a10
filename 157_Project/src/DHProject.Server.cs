using System.Collections.Generic;
using Algorithm;

namespace Project
{
    /// <summary>
    /// IProject / ITrig / IFindSignal 中由硬件（服务器通知）调用的成员
    /// </summary>
    public partial class DHProject
    {
        /// <summary>
        /// 设置当前活动运行的采样开始时间（DateTime.ToBinary）
        /// </summary>
        public void SetStartTime(long lStartTime)
        {
            Run run = GetActiveRun();
            if (run == null)
            {
                return;
            }
            run.SetSampleTime(run.m_SampleDataCollect.m_RebackID, lStartTime);
        }

        /// <summary>
        /// 服务器通知自动开始采样：开始存盘采样，不弹出提示
        /// </summary>
        public void AutoStartSample()
        {
            m_MainController.SampleStore(false);
        }

        /// <summary>
        /// 快速存储的数据文件作为高速采样运行加入工程
        /// </summary>
        public void AddFastStoreData(string strFileName, long lFileTime)
        {
            CreateHighSampleRun(strFileName, lFileTime);
        }

        /// <summary>
        /// 采样开始（瞬态开始）时重置自动切Run的截止位置
        /// </summary>
        public void Initialize()
        {
            m_AutoNewRunController.PrePare();
        }

        public void FindTermSignal(string runSerialNumber, List<int> lstSignalID, ref List<Signal> lstSignal, bool isIncludePrjSignal = true, bool isFindInside = false)
        {
            FindRunSignal(runSerialNumber, lstSignalID, ref lstSignal, isIncludePrjSignal, isFindInside);
        }
    }
}
