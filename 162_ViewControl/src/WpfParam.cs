/*
 * Represents one pair of signals, X and Y, with a group id, a position text, a Rigitidy value and
 * lists of collected X and Y data, and reports property changes to bound views. Whenever either
 * signal is set, a display Signal is built once both sides hold real signals, taking its X unit
 * from the X signal, its Y unit from the Y signal and its name from the position text. SaveLayOut
 * and LoadLayOut store the pair as child elements and resolve saved signals by type, machine and
 * channel through RigitidyLayOut.FindSignal.
 */
using System.Drawing;

namespace ViewControl
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Xml;
    using Algorithm;
    using ObdeVio;

    /// <summary>
    /// wpf参数类
    /// </summary>
    public class WpfParam:INotifyPropertyChanged
    {
        const string XML_GROUPID = "Groupid";
        const string XML_POSITIONEXPLAIN = "PositionExplain";
        const string XML_XSignalType = "XSignalType";
        const string XML_XMachineID = "XMachineId";
        const string XML_XChnID = "XChnId";
        const string XML_YSignalType = "YSignalType";
        const string XML_YMachineID = "YMachineId";
        const string XML_YChnID = "YChnId";
        const string XML_Rigitidy = "Rigitidy";

        public List<float> m_lstXdata;
        public List<float> m_lstYdata;

        private int  _GroupId;
        private string _PositionExplain;
        private WpfSignal _XSignal;
        private WpfSignal _YSignal;
        private float _Rigitidy;

        public WpfParam()
        {
            // XSignal is set while YSignal is still null; the IsValid check in SetShowSignal stops
            // at the null X signal, so the null YSignal is never read.
            this.XSignal = new WpfSignal(null);
            this.YSignal = new WpfSignal(null);

            m_lstXdata = new List<float>();
            m_lstYdata = new List<float>();
        }

        public int GroupId
        {
            get { return _GroupId; }
            set
            {
                // No equality check: every assignment raises GroupId, even with the same value.
                _GroupId = value;
                OnPropertyChanged("GroupId");
            }
        }

        public string PositionExplain
        {
            get { return _PositionExplain; }
            set
            {
                _PositionExplain = value; 
                if (this.ShowSignal != null)
                {
                    // Keeps the display signal's name in step with the position text.
                    this.ShowSignal.ChangeSignalName(_PositionExplain);
                }
                // XML_POSITIONEXPLAIN holds "PositionExplain", so the notification carries the
                // property's own name; the same holds for XML_Rigitidy below.
                OnPropertyChanged(XML_POSITIONEXPLAIN);
            }
        }

        public WpfSignal XSignal
        {
            get { return _XSignal; }
            set
            {
                _XSignal = value;
                // Rebuilds the display signal only when both sides are valid; if this side is
                // emptied, the previous ShowSignal is left in place.
                SetShowSignal();
                OnPropertyChanged("XSignal");
            }
        }

        public WpfSignal YSignal
        {
            get { return _YSignal; }
            set
            {
                _YSignal = value;
                SetShowSignal();
                OnPropertyChanged("YSignal");
            }
        }

        public float Rigitidy
        {
            get { return _Rigitidy; }
            set {
                _Rigitidy = value;
                OnPropertyChanged(XML_Rigitidy);
            }
        }

        public void ChangePositionExplain(string pe)
        {
            PositionExplain = pe;
        }
        public bool IsValid()
        {
            // Valid means both sides wrap a non-null signal; an empty WpfSignal counts as missing.
            if (this.XSignal.Signal != null && this.YSignal.Signal != null)
            {
                return true;
            }
            return false;
        }

        public Signal ShowSignal { get; set; }
        void SetShowSignal()
        {
            if (IsValid() == false)
            {
                return;
            }

            // A fresh signal with a new data buffer and automatic scaling replaces any earlier
            // display signal, so display data starts over.
            Signal sg = new Signal();
            sg.GetAttri().m_StateValid = 0;
            sg.SetColor(Color.Red.ToArgb());
            sg.SetXUnit(this.XSignal.Signal.GetUnit());
            sg.SetUnit(this.YSignal.Signal.GetUnit());
            sg.SetDataBuffer(new DataBuffer(1));
            sg.SetAutoGetScale(true);
            // Uses the backing field, so a position text loaded before the signals is applied
            // here.
            sg.ChangeSignalName(this._PositionExplain);
            sg.Reset();
            this.ShowSignal = sg;
        }

        public void SaveLayOut(XmlElement element)
        {
            element.AddChild(XML_GROUPID,GroupId);
            element.AddChild(XML_POSITIONEXPLAIN,PositionExplain);
            element.AddChild(XML_Rigitidy, Rigitidy);
            if (XSignal.Signal != null)
            {
                Signal sg = XSignal.Signal;
                int signalType = sg.GetSignalType();
                int machinID = sg.GetMachineID();
                int macChnId = sg.GetMacChnID();
                element.AddChild(XML_XSignalType,signalType);
                element.AddChild(XML_XMachineID,machinID);
                element.AddChild(XML_XChnID,macChnId);
            }
            if (YSignal.Signal != null)
            {
                Signal sg = YSignal.Signal;
                int signalType = sg.GetSignalType();
                int machinID = sg.GetMachineID();
                int macChnId = sg.GetMacChnID();
                element.AddChild(XML_YSignalType,signalType);
                element.AddChild(XML_YMachineID,machinID);
                element.AddChild(XML_YChnID,macChnId);
            }
        }

        public void LoadLayOut(XmlNode node,List<Signal> lstSignal)
        {
            // Values are read straight into the backing fields, so no change notifications are
            // raised and an existing ShowSignal is not renamed; the position text is in place
            // before the signals are resolved below.
            node.GetValue(XML_GROUPID,ref _GroupId);
            node.GetValue(XML_POSITIONEXPLAIN,ref _PositionExplain);
            node.GetValue(XML_Rigitidy,ref _Rigitidy);

            int signalType = -1, machineID = -1, macChnID = -1;
            XmlNode nodeTemp = node.SelectSingleNode(XML_XSignalType);
            if (nodeTemp != null)
            {
                signalType = nodeTemp.InnerText.ToInt();
            }
            nodeTemp = node.SelectSingleNode(XML_XMachineID);
            if (nodeTemp != null)
            {
                machineID = nodeTemp.InnerText.ToInt();
            }
            nodeTemp = node.SelectSingleNode(XML_XChnID);
            if (nodeTemp != null)
            {
                macChnID = nodeTemp.InnerText.ToInt();
            }
            // Resolving X first leaves the pair incomplete, so the display signal is built only
            // when the Y side is set, and only if both sides matched.
            RigitidyLayOut.FindSignal(this, lstSignal, signalType, machineID, macChnID,true);
            // Reset so missing Y elements keep -1 instead of the X values.
            signalType = -1; machineID = -1; macChnID = -1;
            nodeTemp = node.SelectSingleNode(XML_YSignalType);
            if (nodeTemp != null)
            {
                signalType = nodeTemp.InnerText.ToInt();
            }
            nodeTemp = node.SelectSingleNode(XML_YMachineID);
            if (nodeTemp != null)
            {
                machineID = nodeTemp.InnerText.ToInt();
            }
            nodeTemp = node.SelectSingleNode(XML_YChnID);
            if (nodeTemp != null)
            {
                macChnID = nodeTemp.InnerText.ToInt();
            }
            RigitidyLayOut.FindSignal(this, lstSignal, signalType, machineID, macChnID,false);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
