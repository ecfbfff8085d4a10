using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// One condition of a step's switch judgement: the step may end when the signal's latest value
    /// lies within WPFError of WPFValue.
    /// </summary>
    public class WPFActParam : INotifyPropertyChanged
    {
        private Signal m_SelectSignal;
        private float m_Value;
        private string m_Unit = "";
        private float m_Error;

        public Signal WPFSelectSignal { get { return m_SelectSignal; } set { m_SelectSignal = value; OnPropertyChanged("WPFSelectSignal"); } }
        public float WPFValue { get { return m_Value; } set { m_Value = value; OnPropertyChanged("WPFValue"); } }
        public string WPFUnit { get { return m_Unit; } set { m_Unit = value; OnPropertyChanged("WPFUnit"); } }
        public float WPFError { get { return m_Error; } set { m_Error = value; OnPropertyChanged("WPFError"); } }

        /// <summary>
        /// A condition is set when a signal other than the window's "None" entry is chosen.
        /// </summary>
        public bool IsSet
        {
            get { return m_SelectSignal != null && m_SelectSignal.GetName() != "None" && m_SelectSignal.GetName() != ""; }
        }

        public WPFActParam Clone()
        {
            return (WPFActParam)MemberwiseClone();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }

    /// <summary>
    /// A step's switch judgement: two conditions and their relation as the window offers it
    /// ("1&amp;2", "1", "2", "1|2"). Saved as the header's action columns (GetHearInfo.m_ListAct).
    /// </summary>
    public class WPFActJudgementParam : INotifyPropertyChanged
    {
        public ObservableCollection<WPFActParam> m_ObsWPFActParam;
        private string m_ActRelation = "1&2";
        private bool m_CanModify = true;

        public WPFActJudgementParam()
        {
            m_ObsWPFActParam = new ObservableCollection<WPFActParam>() { new WPFActParam(), new WPFActParam() };
        }

        public string ActRelation
        {
            get { return m_ActRelation; }
            set { m_ActRelation = value; OnPropertyChanged("ActRelation"); }
        }

        public bool CanModify
        {
            get { return m_CanModify; }
            set { m_CanModify = value; OnPropertyChanged("CanModify"); }
        }

        /// <summary>
        /// Per condition: channel, signal name, value, unit, error; then the relation.
        /// </summary>
        public List<string> SaveParam()
        {
            List<string> lststr = new List<string>();
            foreach (WPFActParam param in m_ObsWPFActParam)
            {
                bool isSet = param.IsSet;
                lststr.Add(isSet ? param.WPFSelectSignal.GetChannelID().ToString() : "");
                lststr.Add(isSet ? param.WPFSelectSignal.GetName() : "");
                lststr.Add(param.WPFValue.ToString());
                lststr.Add(param.WPFUnit);
                lststr.Add(param.WPFError.ToString());
            }
            lststr.Add(ActRelation);
            return lststr;
        }

        public void LoadParam(List<string> lststr)
        {
            for (int i = 0; i < m_ObsWPFActParam.Count && i * 5 + 4 < lststr.Count; i++)
            {
                WPFActParam param = m_ObsWPFActParam[i];
                HardChannelAndSignal found = string.IsNullOrEmpty(lststr[i * 5 + 1]) ? null
                    : ExportAndImportFile.GetSelectSignalFromParam(lststr[i * 5], lststr[i * 5 + 1]);
                param.WPFSelectSignal = found == null ? null : found.m_Signal;
                float f;
                float.TryParse(lststr[i * 5 + 2], out f);
                param.WPFValue = f;
                param.WPFUnit = lststr[i * 5 + 3];
                float.TryParse(lststr[i * 5 + 4], out f);
                param.WPFError = f;
            }
            int relation = m_ObsWPFActParam.Count * 5;
            if (relation < lststr.Count && !string.IsNullOrEmpty(lststr[relation]))
            {
                ActRelation = lststr[relation];
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }

    /// <summary>
    /// Decides at the end of a step whether the flow may go on to the next step
    /// (OneOperateWorkFlow polls ActJudgeToNext every 100 ms until it is true).
    /// </summary>
    public class ActJudgementOperate
    {
        private WPFActJudgementParam m_Param;

        public void SetParam(WPFActJudgementParam param)
        {
            m_Param = param;
        }

        /// <summary>
        /// True when the conditions hold under the relation; a condition that is not set does not
        /// hold the step, and a step with none goes on at once.
        /// </summary>
        public bool ActJudgeToNext()
        {
            if (m_Param == null || m_Param.m_ObsWPFActParam.Count < 2)
            {
                return true;
            }
            WPFActParam first = m_Param.m_ObsWPFActParam[0];
            WPFActParam second = m_Param.m_ObsWPFActParam[1];
            if (!first.IsSet && !second.IsSet)
            {
                return true;
            }
            bool met1 = !first.IsSet || IsMet(first);
            bool met2 = !second.IsSet || IsMet(second);
            switch (m_Param.ActRelation)
            {
                case "1":
                    return met1;
                case "2":
                    return met2;
                case "1|2":
                    return (first.IsSet && met1) || (second.IsSet && met2);
                default:
                    return met1 && met2;
            }
        }

        private static bool IsMet(WPFActParam param)
        {
            float value = BaseParamOperate.GetLastData(param.WPFSelectSignal);
            return Math.Abs(value - param.WPFValue) <= param.WPFError;
        }
    }
}
