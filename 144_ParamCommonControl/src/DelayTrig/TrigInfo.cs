/*
 * Holds one row of cyclic delayed-trigger settings bound to a CycleSampleTask, with edits passed
 * through the channel manager's soft sample parameters. Duration and RelativeTime are linked:
 * setting either one asks the manager to recompute the task, then reads both values back from it.
 * While IsInit is true, edits do not change the task, so the row can be filled without pushing
 * values.
 */
using System;
using ObdeVio;
using Channel;

namespace ParamCommonControl.DelayTrig
{
    class TrigInfo : NotifyPropertyChanged
    {
        /// <summary>
        /// When true, setters only store or read values and leave m_CycleSampleTask unchanged.
        /// </summary>
        public bool IsInit { get; set; }

        public GroupChannelManage m_GroupChannelManage; //3.0保存时保存配置的

        private int _Index;
        public int Index
        {
            get { return _Index; }
            set
            {
                _Index = value;
                OnPropertyChanged("Index");
            }
        }

        public CycleSampleTask m_CycleSampleTask { get; set; }

        float _Duration;
        public float Duration
        {
            get { return _Duration; }
            set
            {
                // Values must lie strictly between 0 and int.MaxValue / 2 (1073741823); anything
                // else, including NaN, is ignored.
                if (!(value > 0) || !(value < int.MaxValue / 2))
                    return;
                if (!IsInit && m_CycleSampleTask != null 
                    && m_GroupChannelManage != null)
                {
                    // The recalculation uses the manager's sample frequency and the start trigger
                    // type at index 0.
                    float smprate = m_GroupChannelManage.GetSampleFreq();
                    int cyctype = m_GroupChannelManage.m_SoftSampleParam.GetStartTrigType(0);
                    m_GroupChannelManage.m_SoftSampleParam.ChangeCycleSampleTaskInfoCyc(cyctype,
                        m_CycleSampleTask, smprate, value);
                }
                //不可能得到返回值都是反映真实的
                _RelativeTime = m_CycleSampleTask.m_fltTime;
                _Duration = m_CycleSampleTask.m_fltCycValue;
                OnPropertyChanged("RelativeTime");
                OnPropertyChanged("Duration");
            }
        }

        float _RelativeTime;
        public float RelativeTime
        {
            get { return _RelativeTime; }
            set 
            {
                if (!(value > 0) || !(value < int.MaxValue / 2))
                    return;
                if (!IsInit && m_CycleSampleTask != null 
                    && m_GroupChannelManage != null)
                {
                    float smprate = m_GroupChannelManage.GetSampleFreq();
                    int cyctype = m_GroupChannelManage.m_SoftSampleParam.GetStartTrigType(0);
                    // Same path as Duration, but it passes a new time to the manager instead of a
                    // new cycle value.
                    m_GroupChannelManage.m_SoftSampleParam.ChangeCycSampleTaskInfoTime(cyctype, 
                        m_CycleSampleTask, smprate, value);
                }
                //不可能得到返回值都是反映真实的
                _RelativeTime = m_CycleSampleTask.m_fltTime;
                _Duration = m_CycleSampleTask.m_fltCycValue;
                OnPropertyChanged("RelativeTime");
                OnPropertyChanged("Duration");
            }
        }

        int _TrigCount;
        public int TrigCount
        {
            get { return _TrigCount; }
            set 
            {
                // Accepts 0 up to int.MaxValue - 1; the count is stored even while IsInit, but it
                // is copied into the task only after initialisation.
                if (value < 0 ||value >= int.MaxValue)
                    return;
                _TrigCount = value;
                if (!IsInit && m_CycleSampleTask != null)
                {
                    m_CycleSampleTask.m_nTrigCount = _TrigCount;
                }
                OnPropertyChanged("TrigCount");
            }
        }
    }
}
