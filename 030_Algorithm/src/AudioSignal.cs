using System.Collections.Generic;
using Channel;

namespace Algorithm
{
    /// <summary>
    /// 音频通道信号：数据在录音文件里，信号只提供文件列表（DefaultNames、FilePaths、StartTimes、FileIndexs）
    /// </summary>
    public class AudioSignal : HardWareSignal
    {
        public AudioSignal()
        {
            m_SignalAttri = new HardChnAttri();
            m_Header = new HardwareChnHeader();
            m_DataBuffer = new DataBuffer(0);
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_AUDIO;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = true;
        }

        public override string GetXUnit()
        {
            return "s";
        }

        public override void UpdateSignalAttri(HardChannel channel, ChannelGroup group, bool bUpdate = true)
        {
            base.UpdateSignalAttri(channel, group, bUpdate);
            UpdateHardSignalAttri((HardChnAttri)m_SignalAttri, (HardwareChnHeader)m_Header, channel, group, bUpdate, SIGNAL_TYPE.SIGNAL_TYPE_AUDIO, false);
        }

        public override bool GetParamValue(string paramName, object param, out object value)
        {
            AudioAlgorithm alg = m_ParentAlgo as AudioAlgorithm;
            if (alg != null && alg.GetFileParam(paramName, out value))
            {
                return true;
            }
            return base.GetParamValue(paramName, param, out value);
        }

        /// <summary>
        /// "DefaultNames"：新名称到文件序号的对照，改录音文件的显示名称
        /// </summary>
        public override bool SetParamValue(string paramName, object value)
        {
            AudioAlgorithm alg = m_ParentAlgo as AudioAlgorithm;
            Dictionary<string, int> names = value as Dictionary<string, int>;
            if (paramName == "DefaultNames" && alg != null && names != null)
            {
                foreach (KeyValuePair<string, int> name in names)
                {
                    alg.SetDefaultFileName(name.Key, name.Value);
                }
                return true;
            }
            return base.SetParamValue(paramName, value);
        }
    }
}
