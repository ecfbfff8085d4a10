using Channel;

namespace Algorithm
{
    /// <summary>
    /// 输出通道算法，数据在OutDataGroup（及其派生组）的文件里
    /// </summary>
    public class OutDataAlgorithm : ChnFileAlgorithm
    {
        public OutDataAlgorithm()
        {
            m_AlgorithmType = (int)DataConvert.DHAlgorithmType.OutData;
            m_ExistSignalTypes.Add(SIGNALTYPE.SIGNAL_OUT);
        }

        protected override HardWareSignal NewSignal()
        {
            return new OutDataSignal();
        }

        public OutDataSignal LinkSourceSignal(ChannelGroup groupchannel, HardChannel channel, string strSerialNumber)
        {
            return (OutDataSignal)LinkChannelSignal(groupchannel, channel, strSerialNumber);
        }

        public OutDataSignal GetOutDataSignal()
        {
            return GetChnSignal<OutDataSignal>();
        }

        public void CalOutData(SourceDataOperator dataOperator)
        {
            CalChnData(dataOperator);
        }
    }
}
