/*
 * WpfParam is one strain-gauge row: group id, position text and chosen load signal, each raising
 * PropertyChanged when set through its property. It writes these values as child XML elements and
 * reads them back, and the signal is restored through FatigueTestLayOut.FindSignal from its type,
 * machine and channel ids. WpfSignal wraps a Signal with a display name and shows localized text
 * when there is no signal, which is how the empty choice appears in lists.
 */
using Algorithm;
using ObdeVio;
using FenbeVel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using System.Xml;

namespace ViewControl
{
    /// <summary>
    /// Wpf的参数
    /// </summary>
    public class WpfParam : INotifyPropertyChanged
    {
        /// <summary>
        /// Element names shared by SaveLayOut and LoadLayOut; changing one stops older saved files
        /// from reading back that value.
        /// </summary>
        private const string XML_GROUPID = "Groupid";
        private const string XML_POSITIONEXPLAIN = "PositionExplain";
        private const string XML_SignalType = "SignalType";
        private const string XML_MachineID = "MachineId";
        private const string XML_ChnID = "ChnId";

        /// <summary>
        /// 应变片组号
        /// </summary>
        private int _GroupId;
        /// <summary>
        /// 文字说明
        /// </summary>
        private string _PositionExplain;
        /// <summary>
        /// 加载通道
        /// </summary>
        private WpfSignal _LoadSignal;

        public int GroupId
        {
            get
            {
                return _GroupId;
            }
            set
            {
                _GroupId = value;
                OnPropertyChanged("GroupId");
            }
        }

        public string PositionExplain
        {
            get
            {
                return _PositionExplain;
            }
            set
            {
                _PositionExplain = value;
                // The constant's text equals the property name, so bindings to PositionExplain are
                // notified.
                OnPropertyChanged(XML_POSITIONEXPLAIN);
            }
        }

        public WpfSignal LoadSignal
        {
            get
            {
                return _LoadSignal;
            }
            set
            {
                _LoadSignal = value;
                OnPropertyChanged("LoadSignal");
            }
        }

        public WpfParam()
        {
            // LoadSignal starts as a wrapper with no signal rather than null, so LoadSignal.Signal
            // can be read right after construction.
            LoadSignal = new WpfSignal(null);
        }

        public void ChangePositionExplain(string pe)
        {
            PositionExplain = pe;
        }

        /// <summary>
        /// 是否有效，加载信号为空时无效
        /// </summary>
        /// <returns></returns>
        public bool IsValid()
        {
            // A row counts as valid only once a real signal has been chosen.
            if (LoadSignal.Signal != null)
                return true;
            return false;
        }

        #region 保存读取

        /// <summary>
        /// 保存布局参数
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public void SaveLayOut(XmlElement element)
        {
            ObdeVio.ExtFun.AddChild(element, XML_GROUPID, GroupId);
            ObdeVio.ExtFun.AddChild(element, XML_POSITIONEXPLAIN, PositionExplain);
            // The signal ids are written only when a signal is set, so a row without one saves
            // just its group id and text.
            if (LoadSignal.Signal != null)
            {
                Signal s = LoadSignal.Signal;
                int signalType = s.GetSignalType();
                int machineID = s.GetMachineID();
                int chnID = s.GetMacChnID();
                ObdeVio.ExtFun.AddChild(element, XML_SignalType, signalType);
                ObdeVio.ExtFun.AddChild(element, XML_MachineID, machineID);
                ObdeVio.ExtFun.AddChild(element, XML_ChnID, chnID);
            }
        }

        /// <summary>
        /// 读取布局参数
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public void LoadLayOut(XmlNode node, List<Signal> lstSignal)
        {
            // Reads straight into the backing fields, so no PropertyChanged is raised for group id
            // or text during loading.
            ObdeVio.ExtFun.GetValue(node, XML_GROUPID, ref _GroupId);
            ObdeVio.ExtFun.GetValue(node, XML_POSITIONEXPLAIN, ref _PositionExplain);
            // Missing elements keep -1. For example, a row saved without a signal passes -1, -1,
            // -1 to FindSignal.
            int signalType = -1;
            int machineID = -1;
            int chnID = -1;
            XmlNode subNode = node.SelectSingleNode(XML_SignalType);
            if (subNode != null)
                signalType = ObdeVio.ExtFun.ToInt(subNode.InnerText);
            subNode = node.SelectSingleNode(XML_MachineID);
            if (subNode != null)
                machineID = ObdeVio.ExtFun.ToInt(subNode.InnerText);
            subNode = node.SelectSingleNode(XML_ChnID);
            if (subNode != null)
                chnID = ObdeVio.ExtFun.ToInt(subNode.InnerText);
            // This row and the three ids go to FatigueTestLayOut.FindSignal together with the
            // candidate signal list.
            FatigueTestLayOut.FindSignal(this, lstSignal, signalType, machineID, chnID);
        }

        #endregion


        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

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
    /// 选择信号
    /// </summary>
    public class WpfSignal : INotifyPropertyChanged
    {
        private string _SignalName;

        public string SignalName 
        {
            get
            {
                return _SignalName;
            }
            set
            {
                _SignalName = value;
                OnPropertyChanged("SignalName");
            }
         }

        /// <summary>
        /// Setting Signal directly does not refresh SignalName; SetSignal updates both.
        /// </summary>
        public Signal Signal { get; set; }

        #region 构造函数

        public WpfSignal(Signal signal)
        {
            SetSignal(signal);
        }

        public void SetSignal(Signal signal)
        {
            Signal = signal;
            ChangeSignalName();
        }

        protected virtual void ChangeSignalName()
        {
            Signal s = Signal;
            if (s == null)
            {
                // A wrapper with no signal shows localized text 5640 as its name.
                SignalName = MultiLanguage.GetText(5640);
                return;
            }
            SignalName = s.GetName();
        }

        #endregion

        /// <summary>
        /// 通道名
        /// </summary>
        public static string GetSignalName(Signal signal)
        {
            // Unlike the instance name, this static helper takes the signal directly and has no
            // fallback text for null.
            return signal.GetName();
        }

        public bool IsRightSignal
        {
            get
            {
                // True only when a real signal is wrapped.
                return Signal != null;
            }
        }

        #region PropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
    
}
