/*
 * Holds one gear row for WPF binding: an ID, a press value, a duty ratio, a dwell time, a status
 * brush, an enabled flag and a visibility. Each property setter raises PropertyChanged with the
 * property's name through hand-written event accessors, so bound grid cells update when MainPanel
 * recolors or hides a gear. SaveLayOut and LoadLayOut move only Id, DutyRatio and Time to and from
 * child XML elements.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows;
using System.ComponentModel;
using System.Xml;

namespace ViewControl
{
    /// <summary>
    /// 供WPF使用的类
    /// </summary>
    public class WpfGear : INotifyPropertyChanged
    {
        /// <summary>
        /// Shared brushes: MainPanel uses red for an idle gear, green for the current one and
        /// yellow for the gear being left during a switch.
        /// </summary>
        public static Brush RedBrush = Brushes.Red;
        public static Brush GreenBrush = Brushes.Green;
        public static Brush YellowBrush = Brushes.Yellow;

        /// <summary>
        /// These element names also serve as property-change names, since they match the property
        /// names exactly.
        /// </summary>
        private const string XML_Id = "Id";
        private const string XML_DutyRatio = "DutyRatio";
        private const string XML_Time = "Time";

        private int _Id;
        private float _PressGear;     //压档
        private float _DutyRatio;  //占空比
        private float _Time;  //转档时间
        private Brush _CurrentStatus; //当前状态
        private bool _IsEnabled;
        private Visibility _IsShow; //是否显示

        /// <summary>
        /// One-based number for display: Id 0 shows as 1 and Id 8 as 9.
        /// </summary>
        public int Index
        {
            get { return this.Id + 1; }
        }

        public int Id
        {
            get { return _Id; }
            set
            {
                _Id = value; OnPropertyChanged(XML_Id);
            }
        }

        public float PressGear
        {
            get { return _PressGear; }
            set
            {
                _PressGear = value;
                OnPropertyChanged("PressGear");
            }
        }

        public float DutyRatio
        {
            get { return _DutyRatio; }
            set
            {
                _DutyRatio = value;
                OnPropertyChanged(XML_DutyRatio);
            }
        }

        public float Time
        {
            get { return _Time; }
            set
            {
                _Time = value;
                OnPropertyChanged(XML_Time);
            }
        }

        public Brush CurrentStatus
        {
            get { return _CurrentStatus; }
            set
            {
                _CurrentStatus = value;
                OnPropertyChanged("CurrentStatus");
            }
        }

        //是否禁用
        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                _IsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        public Visibility IsShow
        {
            get { return _IsShow; }
            set
            {
                _IsShow = value;
                OnPropertyChanged("IsShow");
            }
        }

        /// <summary>
        /// Defaults are zero duty, a dwell time of 1000 that MainPanel sleeps as milliseconds, red
        /// status, visible and enabled.
        /// </summary>
        public WpfGear()
        {
            _PressGear = 0;
            _DutyRatio = 0;
            _Time = 1000;
            _CurrentStatus = RedBrush;
            _IsShow = Visibility.Visible;
            _IsEnabled = true;
        }
        /// <summary>
        /// Raises the event only when at least one handler is attached.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (eventHander != null)
            {
                eventHander(this,
                    new PropertyChangedEventArgs(propertyName));
            }
        }
        #region INotifyPropertyChanged 成员
        private PropertyChangedEventHandler eventHander;
        /// <summary>
        /// Custom accessors keep subscribers in eventHander, the delegate that OnPropertyChanged
        /// invokes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                eventHander = (PropertyChangedEventHandler)
                Delegate.Combine(eventHander, value);
            }
            remove
            {
                eventHander = (PropertyChangedEventHandler)
                Delegate.Remove(eventHander, value);
            }
        }


        #endregion

        #region 序列化

        /// <summary>
        /// Appends Id, DutyRatio and Time as child elements of node, formatted with the current
        /// culture. PressGear, the status brush, the enabled flag and the visibility are not
        /// written.
        /// </summary>
        public void SaveLayOut(XmlElement node)
        {
            XmlElement portElement = node.OwnerDocument.CreateElement(XML_Id);
            portElement.InnerText = Id.ToString();
            node.AppendChild(portElement);

            portElement = node.OwnerDocument.CreateElement(XML_DutyRatio);
            portElement.InnerText = DutyRatio.ToString();
            node.AppendChild(portElement);

            portElement = node.OwnerDocument.CreateElement(XML_Time);
            portElement.InnerText = Time.ToString();
            node.AppendChild(portElement);
        }

        /// <summary>
        /// Passes each child's name and text to SetValue, so the order of the elements does not
        /// matter and unknown names are ignored.
        /// </summary>
        public void LoadLayOut(XmlNode node)
        {
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                this.SetValue(node.ChildNodes[i].Name, node.ChildNodes[i].InnerText, node.ChildNodes[i]);
            }
        }

        /// <summary>
        /// Writes backing fields directly, so loading raises no PropertyChanged. Text that fails to
        /// parse sets the field to 0, because TryParse sets its output to the default value on
        /// failure.
        /// </summary>
        protected void SetValue(string strName, string strValue, XmlNode node)
        {
            switch (strName)
            {
                case XML_Id:
                    {
                        int.TryParse(strValue, out this._Id);
                        break;
                    }
                case XML_DutyRatio:
                    {
                        float.TryParse(strValue, out this._DutyRatio);
                        break;
                    }
                case XML_Time:
                    {
                        float.TryParse(strValue, out this._Time);
                        break;
                    }
            }
        }

        #endregion
    }
}
