/*
 * Holds one alarm rule for the settings UI: a signal, an alarm type name, start and end values, a
 * stay time with its unit, and two thresholds. Most setters raise PropertyChanged only when the
 * value really changes, so bound views refresh without extra events. SaveParam flattens the rule
 * into a fixed list of nine strings. LoadParam reads the same positions back, looking up the
 * signal by channel ID and name through ExportAndImportFile. WPFAlarmSetParam builds its
 * collection from these rows and drops rules whose signal lookup fails.
 */
using System.Collections.Generic;
using Algorithm;
using System.ComponentModel;
using Channel;

namespace ViewControl
{
    public class WPFAlarmParam : INotifyPropertyChanged
    {
        Signal m_SelectSignal;
        /// <summary>
        /// 选择的信号
        /// </summary>
        public Signal SelectSignal
        {
            get
            {
                return m_SelectSignal;
            }
            set
            {
                // Signals are compared by reference, so assigning an equal but distinct Signal
                // object still raises a change.
                if (this.m_SelectSignal != value)
                {
                    m_SelectSignal = value;
                    OnPropertyChanged("SelectSignal");
                }

            }
        }


        /// <summary>
        /// Default text shown for a new alarm before a type is chosen or loaded.
        /// </summary>
        string m_AlarmTypeName = "斜率报警";
        /// <summary>
        /// 报警类型
        /// </summary>
        public string AlarmTypeName
        {
            get
            {
                return m_AlarmTypeName;
            }
            set
            {
                if (m_AlarmTypeName != value)
                {
                    m_AlarmTypeName = value;
                    OnPropertyChanged("AlarmTypeName");

                }
            }
        }

        double m_StartValue;
        /// <summary>
        /// 起始值
        /// </summary>
        public double StartValue
        {
            get
            {
                return m_StartValue;
            }
            set
            {
                if (m_StartValue != value)
                {
                    m_StartValue = value;
                    OnPropertyChanged("StartValue");
                }
            }
        }
        double m_EndValue;
        /// <summary>
        /// 终止值
        /// </summary>
        public double EndValue
        {
            get
            {
                return m_EndValue;
            }
            set
            {
                if (m_EndValue != value)
                {
                    m_EndValue = value;
                    OnPropertyChanged("EndValue");
                }
            }
        }

        double m_StayTime;
        /// <summary>
        /// 保持时间
        /// </summary>
        public double StayTime
        {
            get
            {
                return m_StayTime;
            }
            set
            {
                if (m_StayTime != value)
                {
                    m_StayTime = value;
                    OnPropertyChanged("StayTime");
                }
            }
        }

        /// <summary>
        /// New alarms start with "min" as the unit; LoadParam later replaces it with the stored
        /// text, whatever that text is.
        /// </summary>
        string m_TimeUnit = "min";
        /// <summary>
        /// 时间单位
        /// </summary>

        public string TimeUnit
        {
            get
            {
                return m_TimeUnit;
            }
            set
            {
                if (m_TimeUnit != value)
                {
                    m_TimeUnit = value;
                    OnPropertyChanged("TimeUnit");
                }
            }
        }

        double m_AlarmLimen1;
        /// <summary>
        /// 报警阈值1
        /// </summary>

        public double AlarmLimen1
        {
            get
            {
                return m_AlarmLimen1;
            }
            set
            {
                if (m_AlarmLimen1 != value)
                {
                    m_AlarmLimen1 = value;
                    OnPropertyChanged("AlarmLimen1");
                }
            }
        }

        double m_AlarmLimen2;
        /// <summary>
        /// 报警阈值2
        /// </summary>

        public double AlarmLimen2
        {
            get
            {
                return m_AlarmLimen2;
            }
            set
            {
                if (m_AlarmLimen2 != value)
                {
                    m_AlarmLimen2 = value;
                    OnPropertyChanged("AlarmLimen2");
                }
            }
        }

   
    
        bool m_CanModify = true;

        public bool CanModify
        {
            get
            {
                return m_CanModify;
            }
            // Unlike the other setters, this raises CanModify every time it is assigned, even with
            // the same value. WPFAlarmSetParam relies on it when it pushes its own flag down to
            // each item.
            set
            {
                m_CanModify = value;
                OnPropertyChanged("CanModify");
            }
        }

        /// <summary>
        /// A plain auto-property; changing it raises no PropertyChanged, so bindings are not told
        /// about it.
        /// </summary>
        public bool IsReady
        {
            get;
            set;
        }


        #region INotifyPropertyChanged成员


        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string name)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion



        /// <summary>
        /// The order of the nine entries is what LoadParam expects: channel ID, signal name, alarm
        /// type, start, end, stay time, unit, threshold 1, threshold 2. When no signal is selected,
        /// the list is empty and nothing of the rule is written. Numbers use double.ToString with
        /// the current culture, which is the same culture double.TryParse uses when the row is
        /// loaded.
        /// </summary>
        public List<string> SaveParam()
        {
            List<string> lststr = new List<string>();
            if (this.SelectSignal != null)
            {
                lststr.Add(SelectSignal.GetChannelID().ToString());
                lststr.Add(SelectSignal.GetName());
                lststr.Add(this.AlarmTypeName.ToString());
                lststr.Add(this.StartValue.ToString());
                lststr.Add(this.EndValue.ToString());
                lststr.Add(this.StayTime.ToString());
                lststr.Add(this.TimeUnit);
                lststr.Add(this.AlarmLimen1.ToString());
                lststr.Add(this.AlarmLimen2.ToString());
            }
            return lststr;
        }

        /// <summary>
        /// Requires at least nine entries in the order SaveParam writes them. Entries 0 and 1
        /// identify the signal, and the rest are copied into the properties, each raising its
        /// change event if the value differs.
        /// </summary>
        public void LoadParam(List<string> lststr)
        {
            double dv = 0.0;
            // The lookup runs a second time to fetch m_Signal; a failed lookup leaves SelectSignal
            // null, which WPFAlarmSetParam.LoadParam uses to skip the row.
            if (ExportAndImportFile.GetSelectSignalFromParam(lststr[0], lststr[1]) == null)
            {
                this.SelectSignal = null;
            }
            else
            {
                this.SelectSignal = ExportAndImportFile.GetSelectSignalFromParam(lststr[0], lststr[1]).m_Signal;
            }
            this.AlarmTypeName = lststr[2];
            // When parsing fails, TryParse writes 0 into dv, so a bad cell such as "abc" loads as
            // 0.0 rather than keeping the previous value.
            double.TryParse(lststr[3], out dv);
            this.StartValue = dv;
            double.TryParse(lststr[4], out dv);
            this.EndValue = dv;
            double.TryParse(lststr[5], out dv);
            this.StayTime = dv;
            this.TimeUnit = lststr[6];
            double.TryParse(lststr[7], out dv);
            this.AlarmLimen1 = dv;
            double.TryParse(lststr[8], out dv);
            this.AlarmLimen2 = dv;
        }
    }
}
