/*
 * Holds row data for adding TPA targets and lets WPF bindings track edits. Each property setter
 * stores the value and raises PropertyChanged with the property's name. The chosen signal comes
 * from a WPFSignal wrapper when one is attached, and the display text reads the cached signal.
 * WPFSignal pairs a signal with a name, and WpfTPATargetViewParam groups a collection of these
 * rows under a view name.
 */
using System;
using System.ComponentModel;

namespace MilaRix
{
    public class WpfAddTPATargetParam : INotifyPropertyChanged
    {
        /// <summary>
        /// 添加TPA数据和工况参数实体类
        /// </summary>
         public HeadLisGongKuangParam m_HeadLisGongKuangParam { get; set; }//添加行的工况
        public int Index { get; set; }
        /// <summary>
        /// 目标ＮＯ．
        /// </summary>
        private int m_targetsnum;
        public int TargetNum
        {
            get
            {
                return m_targetsnum;
            }
            set
            {
                m_targetsnum = value;
                OnPropertyChanged("TargetNum");

            }
        }
        /// <summary>
        /// 目标编号
        /// </summary>
        private int m_targetsno;
        public int TargetNo
        {
            get
            {
                return m_targetsno;
            }
            set
            {
                m_targetsno = value;
                OnPropertyChanged("TargetNo");
            }
        }
        /// <summary>
        /// 目标名
        /// </summary>
        private string m_targetname;
        public string TargetName
        {
            get
            {
                return m_targetname;
            }
            set
            {
                m_targetname = value;
                OnPropertyChanged("TargetName");
            }
        }

        private int m_gongkaungnum = 1;
        public int GongKuangNum
        {
            get
            {
                return m_gongkaungnum;
            }
            set
            {
                m_gongkaungnum = value;
                OnPropertyChanged("GongKuangNum");
            }
        }

        private string m_gongkuangname = "1000";
        public string GongKuangName
        {
            get
            {
                return m_gongkuangname;
            }
            set
            {
                m_gongkuangname = value;
                OnPropertyChanged("GongKuangName");
            }
        }
        /// <summary>
        /// Path选择的Signal属性
        /// </summary>
        private Algorithm.Signal selectedSignal;

        /// <summary>
        /// When a WPFSignal is attached, reading this property copies its signal into the cached
        /// field and returns it. Otherwise it returns whatever was last set directly.
        /// </summary>
        public Algorithm.Signal SelectedSignal
        {
            get
            {
                if (selectWPFSignal != null)
                {
                    selectedSignal = selectWPFSignal.SelectedWPFSignal;
                }
                return selectedSignal;

            }
            set { selectedSignal = value; }
        }

        /// <summary>
        /// Reads the cached field, so it shows the new signal only after SelectedSignal has been
        /// read or set. It returns "Null" when no signal is cached. The setter discards its value
        /// and only raises a change notification so bindings re-read the text.
        /// </summary>
        public string SelectedSignalText
        {
            get
            {
                if (selectedSignal == null)
                    return "Null";
                else
                    return selectedSignal.GetName();
            }
            set { OnPropertyChanged("SelectedSignalText"); }
        }

        private WPFSignal selectWPFSignal;
        public WPFSignal SelectWPFSignal
        {
            get { return selectWPFSignal; }
            set
            {

                selectWPFSignal = value;
                OnPropertyChanged("SelectWPFSignal");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Notifies subscribers only if any are attached. The name must match the property name
        /// exactly for bindings to refresh.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }

    public class WPFSignal
    {
        public Algorithm.Signal SelectedWPFSignal
        {
            get;
            set;
        }
        public string SelectedSignalName
        {
            get;
            set;
        }
    }
    public class WpfTPATargetViewParam
    {
        public string TargetViewName { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<WpfAddTPATargetParam> m_WpfAddTPATargetParam { get; set; }
    }
}
