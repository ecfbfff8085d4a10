/*
 * Row model for one measurement group: GroupId, PositionExplain, DesignValue, LoadSignal and
 * Result each raise PropertyChanged when they are set. SaveLayOut writes these values as child
 * elements, and it adds the signal's type, machine and channel ids only when a signal is bound.
 * LoadLayOut reads the values back straight into the backing fields, then passes the three ids to
 * LoadDeviationLayOut.FindSignal, using -1 for any id that is missing. WpfSignal wraps an
 * Algorithm.Signal with a display name, and it uses localized text when no signal is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// 界面参数
    /// </summary>
    public class WpfParam : System.ComponentModel.INotifyPropertyChanged
    {
        //绘图数据
        public float m_MaxData;
        /// <summary>
        /// Running absolute extremes of the plotted samples; SetMaxMinData updates them, and
        /// nothing in this class resets them.
        /// </summary>
        public float m_MinData;

        #region 依赖属性
        private int _GroupId;
        private string _PositionExplain;                     //位置说明
        private float _DesignValue;                      // 设计值
        private WpfSignal _LoadSignal;          // 所监控的通道
        #endregion

        /// <summary>
        /// Element names shared by SaveLayOut and LoadLayOut; changing one of them means files
        /// written with the old name no longer read back.
        /// </summary>
        private const string XML_GROUPID = "Groupid";
        private const string XML_POSITIONEXPLAIN = "PositionExplain";
        private const string XML_DesignValue = "DesignValue";
        private const string XML_SignalType = "SignalType";
        private const string XML_MachineID = "MachineId";
        private const string XML_ChnID = "ChnId";
        private const string XML_Result = "Result";

        public WpfParam()
        {
            // LoadSignal starts as a wrapper around no signal, so IsValid and SaveLayOut can read
            // LoadSignal.Signal without first checking LoadSignal for null.
            LoadSignal = new WpfSignal(null);
        }

        public int GroupId
        {
            set { _GroupId = value; OnPropertyChanged("GroupId"); }
            get { return _GroupId; }
        }

        public string PositionExplain
        {
            set
            {
                _PositionExplain = value;
                // The notification name comes from the XML constant, which equals the property
                // name; renaming the constant would break bindings to PositionExplain.
                OnPropertyChanged(XML_POSITIONEXPLAIN);
            }
            get { return _PositionExplain; }
        }

        public float DesignValue
        {
            set
            {
                _DesignValue = value;
                OnPropertyChanged("DesignValue");
            }
            get { return _DesignValue; }
        }

        public WpfSignal LoadSignal
        {
            set
            {
                _LoadSignal = value;
                OnPropertyChanged("LoadSignal");
            }
            get
            {
                return _LoadSignal;
            }
        }

        #region (诊断结果)

        private string _Result;
        public string Result
        {
            set
            {
                _Result = value;
                OnPropertyChanged("Result");
            }
            get { return _Result; }
        }

        #endregion

        #region

        public void ChangePositionExplain(string pe)
        {
            // Goes through the setter, so the change notification is raised.
            PositionExplain = pe;
        }

        #endregion

        /// <summary>
        /// A row is valid only when a real signal is bound; the placeholder set in the constructor,
        /// or the empty drop-down entry, gives false.
        /// </summary>
        public bool IsValid()
        {
            if (LoadSignal.Signal == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Raises m_MaxData to the largest absolute sample seen. For example, with m_MaxData at 2
        /// and samples {-5, 3}, it becomes 5. An empty array changes nothing.
        /// </summary>
        public void SetMaxMinData(float[] tmpdata)
        {
            for (int i = 0; i < tmpdata.Length; i++)
            {
                if (m_MaxData < Math.Abs(tmpdata[i]))
                {
                    m_MaxData = Math.Abs(tmpdata[i]);
                }

                if (m_MinData > Math.Abs(tmpdata[i]))
                {
                    m_MinData = Math.Abs(tmpdata[i]);
                }
            }
        }

        #region 参数保存与加载
        // 保存通道信息
        public void SaveLayOut(System.Xml.XmlElement element)
        {
            ObdeVio.ExtFun.AddChild(element, XML_GROUPID, GroupId);
            ObdeVio.ExtFun.AddChild(element, XML_POSITIONEXPLAIN, PositionExplain);
            ObdeVio.ExtFun.AddChild(element, XML_DesignValue, DesignValue);

            // Result is saved along with the parameters, so a reloaded file carries the last
            // diagnosis text.
            ObdeVio.ExtFun.AddChild(element, XML_Result, Result);

            // With no signal bound, the three id elements are left out, and LoadLayOut then keeps
            // -1 for each of them.
            if (LoadSignal.Signal != null)
            {
                var signal = LoadSignal.Signal;
                int sigtype = signal.GetSignalType();
                int macid = signal.GetMachineID();
                int chnid = signal.GetMacChnID();

                ObdeVio.ExtFun.AddChild(element, XML_SignalType, sigtype);
                ObdeVio.ExtFun.AddChild(element, XML_MachineID, macid);
                ObdeVio.ExtFun.AddChild(element, XML_ChnID, chnid);
            }
        }

        public void LoadLayOut(System.Xml.XmlNode node, List<Algorithm.Signal> lstSignal)
        {
            // Passing the backing fields by ref skips the setters, so these four values change
            // without PropertyChanged and bound cells are not notified.
            ObdeVio.ExtFun.GetValue(node, XML_GROUPID, ref _GroupId);
            ObdeVio.ExtFun.GetValue(node, XML_POSITIONEXPLAIN, ref _PositionExplain);
            ObdeVio.ExtFun.GetValue(node, XML_DesignValue, ref _DesignValue);
            ObdeVio.ExtFun.GetValue(node, XML_Result, ref _Result);

            int sigtype = -1;
            int machine = -1;
            int channel = -1;

            var norSingnal = node.SelectSingleNode(XML_SignalType);
            if (norSingnal != null)
            {
                sigtype = ObdeVio.ExtFun.ToInt(norSingnal.InnerText);
            }
            norSingnal = node.SelectSingleNode(XML_MachineID);
            if (norSingnal != null)
            {
                machine = ObdeVio.ExtFun.ToInt(norSingnal.InnerText);
            }
            norSingnal = node.SelectSingleNode(XML_ChnID);
            if (norSingnal != null)
            {
                channel = ObdeVio.ExtFun.ToInt(norSingnal.InnerText);
            }

            // Signal lookup is left to LoadDeviationLayOut, which receives this row, the candidate
            // signals and the three ids.
            LoadDeviationLayOut.FindSignal(this, lstSignal, sigtype, machine, channel);
        }


        #endregion

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// It is public, so callers can raise a notification after LoadLayOut has filled the fields
        /// without one.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }

    /// <summary>
    /// 信号
    /// </summary>
    public class WpfSignal : System.ComponentModel.INotifyPropertyChanged
    {
        #region 属性变更通知
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region 依赖属性
        private string _SignalName;
        public string SignalName
        {
            get { return _SignalName; }
            set
            {
                _SignalName = value;
                OnPropertyChanged("SignalName");
            }
        }
        /// <summary>
        /// Setting Signal directly does not update SignalName; SetSignal updates both.
        /// </summary>
        public Algorithm.Signal Signal { get; set; }
        #endregion

        public WpfSignal(Algorithm.Signal signal)
        {
            // Runs SetSignal, so even a null signal gets a display name.
            SetSignal(signal);
        }

        /// <summary>
        /// 设置信号
        /// </summary>
        /// <param name="signal"></param>
        public void SetSignal(Algorithm.Signal signal)
        {
            Signal = signal;
            ChangeSignalName();
        }

        protected virtual void ChangeSignalName()
        {
            // A null signal shows localized placeholder text instead of a name.
            var signal = Signal;
            if (signal == null)
            {
                SignalName = ObdeVio.MultiLanguage.GetText(5640);
            }
            else
            {
                SignalName = signal.GetName();
            }
        }

        public static string GetSignalName(Algorithm.Signal signal)
        {
            // Unlike ChangeSignalName, this calls GetName directly, so the signal must not be
            // null.
            return signal.GetName();
        }

        public bool IsRightSignal
        {
            get
            {
                // Same test as WpfParam.IsValid, exposed on the wrapper itself.
                if (Signal == null)
                {
                    return false;
                }
                return true;
            }
        }

    }
}
