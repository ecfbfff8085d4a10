using System;
using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// 音频测量组（类型8），每个音频通道一个音频算法
    /// </summary>
    public class AudioGroup : HardWareGroup
    {
        public AudioGroup()
        {
            m_GroupType = (int)DataConvert.DHAlgorithmType.Audio;
        }

        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            if (new AudioAlgorithm().GetAlgorithmType() == t)
            {
                return CreateAudioAlgorithm(0, 0);
            }
            return null;
        }

        public AudioAlgorithm CreateAudioAlgorithm(int nMachineID, int nChannelID)
        {
            AudioAlgorithm alg = new AudioAlgorithm();
            alg.SetChannelGroupID(m_nChannelGroupID, nMachineID, m_strMachineIP, nChannelID, m_bAssicateInstr);
            InitialAlgorithm(alg);
            AddAlgorithm(alg);
            return alg;
        }

        public AudioAlgorithm FindAudioAlgorithm(int nChannelID)
        {
            foreach (DHAlgorithm alg in m_Algorithms)
            {
                AudioAlgorithm audio = alg as AudioAlgorithm;
                if (audio != null && audio.GetChannelID() == nChannelID)
                {
                    return audio;
                }
            }
            return null;
        }

        /// <summary>
        /// 保存相应通道的音频数据，没有该通道的算法时丢弃
        /// </summary>
        public void SaveAudioData(int nChannelID, int nFileIndex, long nDataPos, byte[] buffer, int nBytesCount)
        {
            AudioAlgorithm alg = FindAudioAlgorithm(nChannelID);
            if (alg != null)
            {
                alg.SaveAudioData(nFileIndex, nDataPos, buffer, nBytesCount);
            }
        }
    }
}
