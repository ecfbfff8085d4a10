/*
 * Defines the row and value types used by the collection page. Working is one collected row with
 * an id, a name, a list of per-signal values and eight channel values. Only Id and WorkingName
 * raise change notifications, and they do so on every assignment. SignalData pairs a channel id
 * with one float value, and VmInfo pairs a channel id with a Vmno string.
 */
using System.Collections.Generic;
using System.Windows;
using Algorithm;
using ObdeVio;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ViewControl
{
    public class Working : INotifyPropertyChanged
    {
        private string id;

        public string Id
        {
            get { return id; }
            set
            {
                // Notifies even when the same id is assigned again.
                id = value;
                OnPropertyChanged("Id");
            }
        }

        private string workingName;

        public string WorkingName
        {
            get { return workingName; }
            set
            {
                workingName = value;
                OnPropertyChanged("WorkingName");
            }
        }

        private List<SignalData> signalData;

        public List<SignalData> SignalData
        {
            get { return signalData; }
            // This is a plain property, so replacing the list raises no notification.
            set { signalData = value; }
        }

        private float chn1Data;

        /// <summary>
        /// Chn1Data to Chn8Data raise no notifications, so a bound grid shows the values present
        /// when it reads the row. They must therefore be set before the row is added.
        /// </summary>
        public float Chn1Data
        {
            get { return chn1Data; }
            set { chn1Data = value; }
        }

        private float chn2Data;

        public float Chn2Data
        {
            get { return chn2Data; }
            set { chn2Data = value; }
        }

        private float chn3Data;

        public float Chn3Data
        {
            get { return chn3Data; }
            set { chn3Data = value; }
        }

        private float chn4Data;

        public float Chn4Data
        {
            get { return chn4Data; }
            set { chn4Data = value; }
        }

        private float chn5Data;

        public float Chn5Data
        {
            get { return chn5Data; }
            set { chn5Data = value; }
        }

        private float chn6Data;

        public float Chn6Data
        {
            get { return chn6Data; }
            set { chn6Data = value; }
        }

        private float chn7Data;

        public float Chn7Data
        {
            get { return chn7Data; }
            set { chn7Data = value; }
        }

        private float chn8Data;

        public float Chn8Data
        {
            get { return chn8Data; }
            set { chn8Data = value; }
        }

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null and nothing happens.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
    /// <summary>
    /// Holds one reading: a channel id and a float value for it.
    /// </summary>
    public class SignalData
    {
        private int chnId;

        public int ChnId
        {
            get { return chnId; }
            set { chnId = value; }
        }

        private float data;

        public float Data
        {
            get { return data; }
            set { data = value; }
        }
    }
    public class VmInfo
    {
        private int chnId;

        public int ChnId
        {
            get { return chnId; }
            set { chnId = value; }
        }

        private string vmno;

        public string Vmno
        {
            get { return vmno; }
            set { vmno = value; }
        }
    }
}
