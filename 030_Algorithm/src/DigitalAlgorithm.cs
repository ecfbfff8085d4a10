using Channel;

namespace Algorithm
{
    /// <summary>
    /// 数字通道算法，数据在DigitalGroup的文件里
    /// </summary>
    public class DigitalAlgorithm : ChnFileAlgorithm
    {
        public DigitalAlgorithm()
        {
            m_AlgorithmType = TimeDefine.DIGITAL_ALGORITHM;
            m_ExistSignalTypes.Add((int)SignalType.DigitalSignalType);
        }

        protected override HardWareSignal NewSignal()
        {
            return new DigitalSignal();
        }

        public DigitalSignal LinkSourceSignal(ChannelGroup groupchannel, HardChannel channel, string strSerialNumber)
        {
            return (DigitalSignal)LinkChannelSignal(groupchannel, channel, strSerialNumber);
        }

        public DigitalSignal GetDigitalSignal()
        {
            return GetChnSignal<DigitalSignal>();
        }

        public void CalTimeData(SourceDataOperator dataOperator)
        {
            CalChnData(dataOperator);
        }
    }
}
