using System.Collections.Generic;
using System.Threading;

namespace Algorithm
{
    /// <summary>
    /// TimeGroup按列并行重采样时交给线程池任务的参数
    /// </summary>
    public class ResampleParam
    {
        public int nIndex;                          //列（通道）序号
        public Dictionary<int, ResampleEx> dic;     //各列的重采样对象
        public byte[] buffer;                       //采集的原始数据
        public int nPerChnCount;                    //每通道点数
        public ManualResetEvent resampleevent;      //任务完成事件
    }
}
