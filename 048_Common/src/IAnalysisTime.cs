using System.Collections.Generic;
using Algorithm;
using Channel;

namespace Common
{
    /// <summary>
    /// 时间分析：由硬件通道查找其信号
    /// </summary>
    public interface IAnalysisTime
    {
        Signal GetSignalBaseHardChannel(HardChannel hardchannel);
        List<Signal> GetSignalsBaseHardChannel(HardChannel hardchannel);
    }
}
