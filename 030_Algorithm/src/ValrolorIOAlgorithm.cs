using Channel;

namespace Algorithm
{
    /// <summary>
    /// 莫格位置IO通道算法，数据在ValrolorIOGroup的文件里
    /// </summary>
    public class ValrolorIOAlgorithm : ChnFileAlgorithm
    {
        public ValrolorIOAlgorithm()
        {
            m_AlgorithmType = AlgorithmType.ValrolorIOAlgo;
            m_ExistSignalTypes.Add((int)SignalType.SIGNAL_IO);
        }

        protected override HardWareSignal NewSignal()
        {
            return new ValrolorIOSignal();
        }

        public ValrolorIOSignal LinkSourceSignal(ChannelGroup groupchannel, HardChannel channel, string strSerialNumber)
        {
            return (ValrolorIOSignal)LinkChannelSignal(groupchannel, channel, strSerialNumber);
        }

        public ValrolorIOSignal GetValrolorIOSignal()
        {
            return GetChnSignal<ValrolorIOSignal>();
        }

        public void CalIOData(SourceDataOperator dataOperator)
        {
            CalChnData(dataOperator);
        }
    }
}
