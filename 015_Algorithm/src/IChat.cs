/*
 * Contract for a chat view: refreshes run on the window thread and the caller may block in
 * WaitChatRefresh until they finish. Other members bracket sampling and recalculation for listed
 * serial numbers.
 */
using System.Collections.Generic;

namespace Algorithm
{
    public interface IChat
    {
        /// <summary>
        /// OPenWindow时通知更新窗口，在窗口线程中更新
        /// </summary>
        /// <returns></returns>
        void RefreshChat(); 

        /// <summary>
        /// 为了实现主调函数和被调函数的同步，线程中需要等待被调函数完成。
        /// 在OpenWindow时如果窗口没有打开将异常退出了，所以需要在异常
        /// 处处理一下信号量。
        /// </summary>
        /// <returns></returns>
        void WaitChatRefresh();

        bool PrepareSample(Sample_Info sampleInfo);

        bool EndSample();

        void StartReCal(List<string> runSerialNumbers);

        void EndReCal(List<string> runSerialNumbers);

        void GetMinContinueDataCount(ref int blockSize);
    }
}
