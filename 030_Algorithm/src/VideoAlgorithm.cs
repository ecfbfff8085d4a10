using Channel;

namespace Algorithm
{
    /// <summary>
    /// 视频算法：和音频一样按文件序号把视频数据写到文件（后缀.avi）
    /// </summary>
    public class VideoAlgorithm : AudioAlgorithm
    {
        public VideoAlgorithm()
        {
            m_AlgorithmType = 10;   //VideoGroup.CreateDHAlgorithm按类型10重建视频算法
            m_ExistSignalTypes.Clear();
            m_ExistSignalTypes.Add(SIGNAL_TYPE.SIGNAL_TYPE_VIDEO);
            m_FileSuffixMedia = ".avi";
        }

        public override Signal CreateSignal(int _type)
        {
            return _type == SIGNAL_TYPE.SIGNAL_TYPE_VIDEO ? base.CreateSignal(SIGNAL_TYPE.SIGNAL_TYPE_AUDIO) : null;
        }

        protected override HardWareSignal NewSignal()
        {
            return new VideoSignal();
        }

        public new VideoSignal LinkSourceSignal(ChannelGroup groupchannel, HardChannel channel, string strSerialNumber)
        {
            return (VideoSignal)LinkChannelSignal(groupchannel, channel, strSerialNumber);
        }

        public void SaveVideoData(int nFileIndex, long nDataPos, byte[] buffer, int nBytesCount)
        {
            SaveAudioData(nFileIndex, nDataPos, buffer, nBytesCount);
        }
    }
}
