/*
 * Wraps one recorded Signal for the views and calculations. It exposes the signal name with change
 * notification, and holds the last data chunk read, a read cursor and the final point of the
 * previous chunk. It saves the signal's type, machine and channel identity to XML; LoadLayOut
 * reads those three numbers back, and FindSignal resolves them to a matching signal in a supplied
 * list.
 */
using System.ComponentModel;
using System.Xml;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using Algorithm;
using ObdeVio;

namespace ViewControl
{
    public class WpfSignal : INotifyPropertyChanged
    {
        private const string XML_SignalType = "SignalType";
        private const string XML_MachineID = "MachineId";
        private const string XML_ChnID = "ChnId";

        private string _SignalName;

        /// <summary>
        /// The setter raises PropertyChanged for bindings even when the value is unchanged.
        /// </summary>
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
        /// 信号对象
        /// </summary>
        public Signal m_Signal
        {
            get;
            set;
        }

        /// <summary>
        /// 横坐标数据
        /// </summary>
        public double[] XData;
        /// <summary>
        /// 纵坐标数据
        /// </summary>
        public double[] YData;
        /// <summary>
        /// 数据开始位置
        /// </summary>
        public long dataPos;


        /// <summary>
        /// The last point of the previous chunk, kept by the caller so slopes can span chunk
        /// boundaries.
        /// </summary>
        public double m_lastXdata;
        public double m_lastYdata;

        public WpfSignal()
        { }

        #region "构造函数"

        public WpfSignal(Signal signal)
        {
            SetSignal(signal);
        }

        /// <summary>
        /// signal must be non-null, since GetName is called on it.
        /// </summary>
        public void SetSignal(Signal signal)
        {
            m_Signal = signal;
            SignalName = signal.GetName();
        }

        #endregion
        //释放资源
        public void Dispose()
        {
            m_Signal = null;

            XData  = null;
            YData = null;
        }
        #region XmlTemplateLoad

        /// <summary>
        /// With no signal assigned, nothing is written; LoadLayOut later reads that as -1 and
        /// leaves the signal unset.
        /// </summary>
        public void SaveLayOut(XmlElement element)
        {
            if (m_Signal != null)
            {
                int type = m_Signal.GetSignalType();
                int machinId = m_Signal.GetMachineID();
                int chnId = m_Signal.GetMacChnID();

                element.AddChild(XML_SignalType, type);
                element.AddChild(XML_MachineID, machinId);
                element.AddChild(XML_ChnID, chnId);
            }
        }

        public void LoadLayOut(XmlNode node, List<Signal> lstSignal)
        {
            // -1 marks a missing value, and FindSignal ignores the load if any of the three values
            // stays -1.
            int type = -1;
            int machinId = -1;
            int chnId = -1;

            XmlNode subNode = node.SelectSingleNode(XML_SignalType);
            if (subNode != null)
                type = subNode.InnerText.ToInt();

            subNode = node.SelectSingleNode(XML_MachineID);
            if (subNode != null)
                machinId = subNode.InnerText.ToInt();

            subNode = node.SelectSingleNode(XML_ChnID);
            if (subNode != null)
                chnId = subNode.InnerText.ToInt();

            FindSignal(lstSignal, type, machinId, chnId);
        }
        private void FindSignal(List<Signal> lstSignal, int signalType, int machineId, int chnId)
        {
            if (signalType == -1 || machineId == -1 || chnId == -1)
                return;

            // The first signal matching all three identifiers wins. With no match, m_Signal keeps
            // its previous value rather than becoming null.
            Signal findSignal = null;
            for (int i = 0; i < lstSignal.Count; i++)
            {
                if (lstSignal[i].GetSignalType() == signalType &&
                    lstSignal[i].GetMachineID() == machineId &&
                    lstSignal[i].GetMacChnID() == chnId)
                {
                    findSignal = lstSignal[i];
                    break;
                }
            }

            if (findSignal != null)
            {
                m_Signal = findSignal;
            }
        }

        #endregion

        #region 属性变更事件

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        public void OnPropertyChanged(string propertyName)
        {
            // The null check covers the case where there are no subscribers.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
