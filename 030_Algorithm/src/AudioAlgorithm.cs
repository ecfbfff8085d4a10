using System;
using System.Collections.Generic;
using ObdeVio;
using System.Xml;
using Channel;

namespace Algorithm
{
    /// <summary>
    /// 音频算法：把数采送来的音频数据按文件序号写到录音文件（每个序号一个文件），
    /// 文件列表随算法保存
    /// </summary>
    public class AudioAlgorithm : DHHardwareAlgorithm
    {
        private AudioFileMgr m_FileMgr = new AudioFileMgr();
        protected string m_FileSuffixMedia = ".wav";

        public AudioAlgorithm()
        {
            m_AlgorithmType = (int)DataConvert.DHAlgorithmType.Audio;
            m_ExistSignalTypes.Add(SIGNAL_TYPE.SIGNAL_TYPE_AUDIO);
            m_FileName = Guid.NewGuid().ToString();
        }

        public override Signal CreateSignal(int _type)
        {
            return _type == SIGNAL_TYPE.SIGNAL_TYPE_AUDIO ? CreateAudioSignal() : null;
        }

        protected virtual HardWareSignal NewSignal()
        {
            return new AudioSignal();
        }

        private HardWareSignal CreateAudioSignal()
        {
            HardWareSignal signal = NewSignal();
            InitSignal(signal);
            AddDesSignal(signal);
            return signal;
        }

        /// <summary>
        /// 删除原有信号后按通道新建一个信号；在线用给定序列号，离线用新的GUID
        /// </summary>
        protected HardWareSignal LinkChannelSignal(ChannelGroup groupchannel, HardChannel channel, string strSerialNumber)
        {
            DelAlgorithm();
            m_nInstrumentType = groupchannel.GetInstrumentType();
            m_nInterfaceType = groupchannel.GetInterfaceType();
            HardWareSignal signal = CreateAudioSignal();
            signal.GetAttri().m_IsRealTime = m_IsOnLineStatus;
            signal.SetSerialNumber(m_IsOnLineStatus ? strSerialNumber : Guid.NewGuid().ToString());
            signal.UpdateSignalAttri(channel, groupchannel, false);
            signal.GetAttri().m_IsInside = false;
            return signal;
        }

        public AudioSignal LinkSourceSignal(ChannelGroup groupchannel, HardChannel channel, string strSerialNumber)
        {
            return (AudioSignal)LinkChannelSignal(groupchannel, channel, strSerialNumber);
        }

        /// <summary>
        /// 保存一块数据到保存数据的算法（在线为关联的运行算法）：第一次收到某序号时在该算法目录新建文件，
        /// 开始时间为数据位置换算的秒数；返回该算法，没有则返回null
        /// </summary>
        public AudioAlgorithm SaveAudioData(int nFileIndex, long nDataPos, byte[] buffer, int nBytesCount)
        {
            AudioAlgorithm alg = GetSaveDataAlgorithm(true) as AudioAlgorithm;
            if (alg == null)
                return null;
            if (alg.m_FileMgr.GetFileName(nFileIndex) == "")
            {
                string strName = alg.m_FileName + (nFileIndex == 0 ? "" : "_" + nFileIndex.ToString()) + m_FileSuffixMedia;
                float fltFreq = GetHardSampleFreq();
                alg.m_FileMgr.AddFileParam(nFileIndex, strName, fltFreq > 0 ? nDataPos / fltFreq : 0, alg.m_AlgDir);
                alg.m_FileMgr.CreateFile(nFileIndex);
            }
            alg.m_FileMgr.Write(buffer, nBytesCount, nFileIndex);
            return alg;
        }

        /// <summary>
        /// 录音文件列表：DefaultNames、FilePaths、StartTimes、FileIndexs，各列表同序
        /// </summary>
        public bool GetFileParam(string paramName, out object value)
        {
            switch (paramName)
            {
                case "DefaultNames": value = m_FileMgr.GetDefaultNames(); return true;
                case "FilePaths": value = m_FileMgr.GetFilePaths(); return true;
                case "StartTimes": value = m_FileMgr.GetStartTimes(); return true;
                case "FileIndexs": value = m_FileMgr.GetFileIndexs(); return true;
                default: value = null; return false;
            }
        }

        public void SetDefaultFileName(string defaultName, int nFileIndex)
        {
            m_FileMgr.SetDefaultFileName(defaultName, nFileIndex);
        }

        public override void StopSample()
        {
            m_FileMgr.CloseFile();
            base.StopSample();
        }

        public override void CloseFile()
        {
            m_FileMgr.CloseFile();
            base.CloseFile();
        }

        public override void SaveAlgorithm(XmlElement node)
        {
            base.SaveAlgorithm(node);
            node.AddChild("FileName", m_FileName);
            m_FileMgr.SaveParamNode(node);
        }

        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            node.GetValue("FileName", ref m_FileName);
            m_FileMgr.LoadParamNode(node);
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }
    }
}
