/*
 * Holds one signal-alarm entry for WPF binding: the chosen signal, its display name, an alarm
 * threshold and a type label, with PropertyChanged raised so bound controls refresh. Setting
 * SelectSignal first passes the new and old signal to the SelectSignalChanged handler, if one is
 * attached. If that handler returns a signal, its first alarm value becomes the threshold. The
 * selection and name are then updated.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Windows;
using System.Xml.Serialization;
using System.Drawing.Imaging;
using System.ComponentModel;
using FuntionLib;

namespace Algorithm.Alarm
{
    #region 报警算法WPF用
    /// <summary>
    ///  用于报警的参数,指定报警信号
    /// </summary>
    class WpfSignal:INotifyPropertyChanged
    {
        public WpfSignal(System.Collections.Generic.List<Signal> lstAll, Signal selectSignal, float alarmValue)
        {
            this.AlarmType = ObdeVio.MultiLanguage.GetText(33909);//"信号报警"
            // The constructor writes the backing fields directly, so no PropertyChanged fires and
            // SelectSignalChanged is not consulted; the threshold comes only from alarmValue.
            _SelectSignal = selectSignal;
            if (selectSignal != null)
                _SelectSignalName = selectSignal.GetName();
            else
                _SelectSignalName = "";
            _AlarmValue = alarmValue;
        }
        private int _Id;
        public int Id
        {
            get { return _Id; }
            set
            {
                _Id = value; OnPropertyChanged("Id");
            }
        }
        /// <summary>
        /// 选中的Signal信号
        /// </summary>
        public Signal _SelectSignal;
        
        public Signal SelectSignal
        {
            get { return _SelectSignal; }
            set
            {
                //由内存Signal获取
                Signal memSig = null;
                if (SelectSignalChanged != null)
                {
                    // The handler gets the new value first and the current one second, before
                    // _SelectSignal is overwritten, so it still sees the old selection; with
                    // several subscribers only the last one's return value is used.
                    memSig = SelectSignalChanged(value, _SelectSignal);
                }
                if (memSig != null)
                {
                    // The threshold is replaced only when a handler returns a non-null signal;
                    // otherwise the previous AlarmValue stays.
                    AlarmValue = memSig.GetAlarmValue1();
                }
                _SelectSignal = value;
                if (_SelectSignal != null)
                    SelectSignalName = _SelectSignal.GetName();
                else
                    SelectSignalName = "";
                OnPropertyChanged("SelectSignal");
            }
        }
        /// <summary>
        /// 信号管理专用事件，实现两个界面的关联
        /// </summary>
        public event Func<Signal, Signal, Signal> SelectSignalChanged;

        public string _SelectSignalName;
        /// <summary>
        /// 选中的信号名字符串
        /// </summary>
        public string SelectSignalName
        {
            get { return _SelectSignalName; }
            set
            {
                _SelectSignalName = value; OnPropertyChanged("SelectSignalName");
            }
        }

        private string _AlarmType;

        public string AlarmType
        {
            get { return _AlarmType; }
            // Unlike the other setters this raises no PropertyChanged, so bound controls will not
            // see later changes to AlarmType.
            set { _AlarmType = value; }
        }

        float _AlarmValue = 0;
        /// <summary>
        /// 报警阈值
        /// </summary>
        public float AlarmValue
        {
            get { return _AlarmValue; }
            set
            {
                _AlarmValue = value; OnPropertyChanged("AlarmValue");
            }
        }

        #region INotifyPropertyChanged 成员
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            // The null check lets the setters run when nothing is bound.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(@propertyName));
            }
        }
        #endregion
    }

    #endregion
}
