using System;
using Algorithm;
using Channel;

namespace Project
{
    public partial class Run
    {
        /// <summary>
        /// 运行时域分析中的信号数（新建运行后主控按此添加波形）
        /// </summary>
        public int MathChildNum
        {
            get
            {
                AnalysisTime timeAnalysis = GetTimeAnalysis();
                return timeAnalysis == null ? 0 : timeAnalysis.GetAllDesSignals().Count;
            }
        }

        /// <summary>
        /// 回溯结束后按各组仍需补发的通道刷新组的补发标志
        /// </summary>
        public void UpdateRebackStatus()
        {
            foreach (ChannelGroup group in m_InstruementManage.GetAllChannelGroup())
            {
                group.CheckAllNeedRebackDataStatus();
            }
        }

        private static void AddNewHardGroup(AnalysisTime timeAnalysis, ChannelGroup group)
        {
            timeAnalysis.CreateChnAssicateSignal(group);
        }

        private static void RemoveHardGroup(AnalysisTime timeAnalysis, ChannelGroup group)
        {
            timeAnalysis.DelInsideOutGroup(group);
        }

        private static long WriteOutData(AnalysisTime timeAnalysis, int nChannelGroupID, int nBlockIndex, long lPos, int nPerChnCount, byte[] data)
        {
            return timeAnalysis.SaveOutDataSouceData(nChannelGroupID, nBlockIndex, lPos, nPerChnCount, data);
        }

        /// <summary>
        /// 输出信号所在的通道组号
        /// </summary>
        private static int GetDataList(Signal signal)
        {
            return signal.GetChannelGroupID();
        }

        /// <summary>
        /// 平衡锁定的通道不需要归零调整
        /// </summary>
        private static bool CanDoBalance(HardChannel channel)
        {
            return channel.IsBalance();
        }

        /// <summary>
        /// 不小于value的2的整数次幂，如 0.3 为 0.5、3 为 4
        /// </summary>
        private static double Log2RestrictByValue(double value)
        {
            if (value <= 0)
            {
                return 0;
            }
            return Math.Pow(2, Math.Ceiling(Math.Log(value, 2)));
        }
    }
}
