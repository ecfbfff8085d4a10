using System.Collections.Generic;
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

        /// <summary>
        /// 视频图按信号的文件路径（GetFilePath）读录像：保存数据的算法的信号记下该算法的第一个录像文件
        /// </summary>
        public void SaveVideoData(int nFileIndex, long nDataPos, byte[] buffer, int nBytesCount)
        {
            AudioAlgorithm alg = SaveAudioData(nFileIndex, nDataPos, buffer, nBytesCount);
            object paths;
            if (alg != null && alg.DesSignals.Count > 0 && alg.GetFileParam("FilePaths", out paths))
            {
                alg.DesSignals[0].GetAttri().m_Path = ((List<string>)paths)[0];
            }
        }
    }
}
