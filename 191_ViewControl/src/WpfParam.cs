/*
 * Holds one bindable load parameter, made of a group id, a position text and a WpfSignal, and
 * saves it to or restores it from XML layout nodes. Saving always writes the group and position,
 * and writes the signal's type, machine and channel ids only when a signal is present. Loading
 * reads those values back and leaves resolving the signal to StressLoadLayOut.FindSignal against
 * the list it is given.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using Algorithm;
using ObdeVio;

namespace ViewControl
{
    public class WpfParam : INotifyPropertyChanged
    {
        /// <summary>
        /// LoadSignal starts as a wrapper around no signal, so IsValid and SaveLayOut can read
        /// LoadSignal.Signal without first checking the wrapper.
        /// </summary>
        public WpfParam()
        {
            LoadSignal = new WpfSignal(null);
        }
        private int _GroupId;
        public int GroupId 
        {
            get { return _GroupId; }
            set 
            {
                _GroupId = value;
                OnPropertyChanged("GroupId");
            }
        }
        private String _PositionExplain;
        public String PositionExplain
        {
            get { return _PositionExplain; }
            set 
            {
                _PositionExplain = value;
                OnPropertyChanged("PositionExplain");
            }
        }
       
        private WpfSignal _LoadSignal;
        public WpfSignal LoadSignal 
        {
            get { return _LoadSignal;}
            set 
            {
                _LoadSignal = value;
                OnPropertyChanged("LoadSignal");
            }
        }

        public void ChangePositionExplain(String pe)
        {
            this.PositionExplain = pe;
        }
        /// <summary>
        /// A parameter counts as valid exactly when its wrapper holds a signal.
        /// </summary>
        public bool IsValid()
        {
            if (LoadSignal.Signal != null)
            {
                return true;
            }
            return false;
        }

        private const string XML_GROUPID = "Groupid";
        private const string XML_POSITIONEXPLAIN = "PositionExplain";
        private const string XML_SignalType = "SignalType";
        private const string XML_MachineID = "MachineId";
        private const string XML_ChnID = "ChnId";
        /// <summary>
        /// A parameter saved without a signal has no signal nodes, so loading it passes -1 for all
        /// three ids.
        /// </summary>
        public void SaveLayOut(XmlElement element)
        {
            ObdeVio.ExtFun.AddChild(element,XML_GROUPID,GroupId);
            ObdeVio.ExtFun.AddChild(element, XML_POSITIONEXPLAIN, PositionExplain);
            if (LoadSignal.Signal != null)
            {
                Algorithm.Signal signal = LoadSignal.Signal;
                int signalType = signal.GetSignalType();
                int machineId = signal.GetMachineID();
                int chanId = signal.GetMacChnID();
                ObdeVio.ExtFun.AddChild(element, XML_SignalType, signalType);
                ObdeVio.ExtFun.AddChild(element, XML_MachineID,machineId);
                ObdeVio.ExtFun.AddChild(element, XML_ChnID, chanId);
            }
        }

        /// <summary>
        /// Group and position are written through their backing fields, so no PropertyChanged is
        /// raised for them. Each id stays -1 when its node is absent; for example, a node that
        /// holds only Groupid and PositionExplain reaches FindSignal with -1, -1, -1.
        /// </summary>
        public void LoadLayOut(XmlNode node, List<Signal> lstSignal)
        {
            ObdeVio.ExtFun.GetValue(node, XML_GROUPID, ref _GroupId);
            ObdeVio.ExtFun.GetValue(node, XML_POSITIONEXPLAIN, ref _PositionExplain);
            var fileType = -1;
            var machineId = -1;
            var chanId = -1;
            XmlNode signalnode = node.SelectSingleNode(XML_SignalType);
            if (signalnode != null)
            {
                fileType = ObdeVio.ExtFun.ToInt(signalnode.InnerText);
            }
            signalnode = node.SelectSingleNode(XML_MachineID);
            if (signalnode != null)
            {
                machineId = ObdeVio.ExtFun.ToInt(signalnode.InnerText);
            }
            signalnode = node.SelectSingleNode(XML_ChnID);
            if (signalnode != null)
            {
                chanId = ObdeVio.ExtFun.ToInt(signalnode.InnerText);
            }
            StressLoadLayOut.FindSignal(this, lstSignal, fileType, machineId,chanId);
        }
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event with this parameter as sender; with no subscribers nothing happens.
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
}
