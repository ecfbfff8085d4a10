using Channel;

namespace Algorithm
{
    /// <summary>
    /// 视频通道信号：数据保存在视频文件里
    /// </summary>
    public class VideoSignal : HardWareSignal
    {
        public VideoSignal()
        {
            m_SignalAttri = new VideoChnAttri();
            m_Header = new HardwareChnHeader();
            m_DataBuffer = new DataBuffer(0);
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_VIDEO;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = true;
        }

        public VideoChnAttri GetVideoAttri()
        {
            return (VideoChnAttri)m_SignalAttri;
        }

        /// <summary>
        /// 视频特征：宽*高、帧率和压缩方式
        /// </summary>
        public string VideoCharacter
        {
            get
            {
                VideoChnAttri attri = GetVideoAttri();
                return string.Format("{0}*{1} {2}fps {3}", attri.m_nWidth, attri.m_nHeight, attri.m_nFrameRate, attri.m_strCompress).Trim();
            }
        }

        public override string GetXUnit()
        {
            return "s";
        }

        public override void UpdateSignalAttri(HardChannel channel, ChannelGroup group, bool bUpdate = true)
        {
            base.UpdateSignalAttri(channel, group, bUpdate);
            UpdateHardSignalAttri((HardChnAttri)m_SignalAttri, (HardwareChnHeader)m_Header, channel, group, bUpdate, SIGNAL_TYPE.SIGNAL_TYPE_VIDEO, false);
        }
    }
}
