/*
 * Holds the two settings of the result-modify dialog: the modify mode and the analysis block size.
 * Each has a fixed list of choices built in the constructor and a current value, and the dialog
 * reads both through the getters. The two mode strings are static, so callers compare the current
 * mode to ModifyParam.AutoMode or ModifyParam.HandMode by string equality. The setters store any
 * value they are given without checking it against the lists.
 */
using System.Collections.Generic;
using System;
using ObdeVio;

namespace MilaRix
{
    class ModifyParam
    {
        private string m_Mode;
        private List<string> m_lstMode;

        private List<int> m_lstAnalysisBlockSize;
        private int m_AnalysisBlockSize;

        public static readonly string AutoMode;
        public static readonly string HandMode;
        static ModifyParam()
        {
            AutoMode = ObdeVio.MultiLanguage.GetText(33474);//自动修改
            HandMode = ObdeVio.MultiLanguage.GetText(33475);//手工修改
        }

        public ModifyParam()
        {
            List<string> lstMode = new List<string>();
            lstMode.Add(AutoMode);
            lstMode.Add(HandMode);
            m_lstMode = lstMode;
            // The first entry is AutoMode, so a new instance starts in auto mode.
            m_Mode = lstMode[0];

            List<int> lstBlockSize = new List<int>();
            // n runs from 7 to 15, giving nine powers of two: 128, 256, 512 and so on up to 32768.
            for (int n = 7; n < 16; n++)
            {
                lstBlockSize.Add((int)Math.Pow(2, n));
            }
            m_lstAnalysisBlockSize = lstBlockSize;
            // The default of 1024 is 2^10, which is one of the listed choices.
            m_AnalysisBlockSize = 1024;
        }

        public List<string> GetListMode()
        {
            return m_lstMode;
        }
        public string GetMode()
        {
            return m_Mode;
        }
        public void SetMode(string mode)
        {
            m_Mode = mode;
        }

        public List<int> GetListAnalysisBlockSize()
        {
            return m_lstAnalysisBlockSize;
        }
        public int GetAnalysisBlockSize()
        {
            return m_AnalysisBlockSize;
        }
        public void SetAnalysisBlockSize(int analysisBlockSize)
        {
            m_AnalysisBlockSize = analysisBlockSize;
        }
    }
}
