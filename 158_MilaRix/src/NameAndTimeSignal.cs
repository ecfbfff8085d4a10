/*
 * Bundles a file name, a dictionary mapping each TimeSignal to a HardChannel, and an AnalysisTime;
 * the constructor stores the three arguments unchanged.
 */
using System.Collections.Generic;
using Algorithm;
using Channel;

namespace MilaRix
{
    public class NameAndTimeSignal
    {
        public string FileName;
        public Dictionary<TimeSignal, HardChannel> mDic;
        public AnalysisTime mAnalysisTime;

        public NameAndTimeSignal(string m_Name, Dictionary<TimeSignal, HardChannel> m_Dic, AnalysisTime m_AnalysisTime)
        {
            FileName = m_Name;
            mDic = m_Dic;
            this.mAnalysisTime = m_AnalysisTime;
        }
    }
}
