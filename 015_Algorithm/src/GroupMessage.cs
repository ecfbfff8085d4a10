using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls;

namespace Algorithm
{
    /// <summary>
    /// View model for one group of signals; setters raise PropertyChanged so bound grids refresh,
    /// and several push changes on to the owning Group.
    /// </summary>
    public class GroupMessage : INotifyPropertyChanged
    {
        private ObservableCollection<SignalMessage> m_Signals;//信号的集合
        private ObservableCollection<SignalMessage> m_Signals2;//信号的集合
        private SignalMessage m_SignalMessage;//每次选中的信号

        private int m_SignalStatus;//得到信号的时间状态
        public bool m_Flag;//用来移除信号
        private bool m_isSave;//用来保存信号到本地库
        private bool m_IsShowOFFline;//用来显示OFFline

        private double m_MaxRand;//匹配的随机值最大值
        private double m_MinRand;//匹配的随机值最小值
        private string m_Measure;//匹配的测度公式        

        public event PropertyChangedEventHandler PropertyChanged;//包含帮助程序方法以允许引发具有调用方信息的事件

        /// <summary>
        /// 获取或设置组的实例
        /// </summary>        
        public GroupMessage GroupMsg { get { return this; } }
        /// <summary>
        /// 获取或设置组的实例
        /// </summary>
        public Group Group { get; set; }

        /// <summary>
        /// 所选的组中的信号
        /// </summary>
        public SignalInfo SignalInfo { get; set; }

        /// <summary>
        /// 获取或设置组中信号的集合
        /// </summary>
        public ObservableCollection<SignalMessage> Signals
        {
            get { return m_Signals; }
            set
            {
                m_Signals = value;
                OnPropertyChanged("Signals");
            }
        }

        /// <summary>
        /// 获取或设置浮动组中信号的集合
        /// </summary>
        public ObservableCollection<SignalMessage> Signals2
        {
            get { return m_Signals2; }
            set
            {
                m_Signals2 = value;
                OnPropertyChanged("Signals2");
            }
        }

        /// <summary>
        /// 获取或设置框选的单组中的信号的实例信息
        /// </summary>
        public SignalMessage SignalMessage
        {
            get { return m_SignalMessage; }
            set
            {
                m_SignalMessage = value;
                OnPropertyChanged("SignalMessage");
            }
        }

        /// <summary>
        /// 获取或设置id
        /// </summary>
        public int ID { get; set; }
       
        /// <summary>
        /// 获取或设置当没选中一个组时的状态
        /// </summary>
        public int SignalStatus
        {
            get { return m_SignalStatus; }
            set 
            { 
                //对DataGrid的数据绑定下进行设置
                if (m_SignalStatus != value)
                {
                    m_SignalStatus = value;
                    // Group may be null; the status is then stored and announced locally only.
                    if (this.Group != null)
                    {
                        //this.Group有Group的类型，这里顾系统管理类传过来的值
                        this.Group.ChangeGroupSignalStatus(m_SignalStatus);

                    }
                    OnPropertyChanged("SignalStatus");
                }                
            }
        }

        /// <summary>
        /// 获取或设置将匹配的信号的状态改变为保存
        /// </summary>
        public bool IsSave
        {
            get { return m_isSave; }
            set 
            {
                // Same-value assignments return early, so the signals are not walked again and the
                // Group is not asked to rewrite save status.
                if (m_isSave != value)
                {
                    m_isSave = value;
                    if (this.Signals != null)
                    {
                        // m_Flag stays false while each signal's IsSave is being set and becomes
                        // true once the loop ends; it is left unchanged when Signals is null.
                        m_Flag = false;
                        foreach (SignalMessage sig in Signals)
                        {
                            // Each signal takes the group's value, overwriting any per-signal
                            // choice.
                            sig.IsSave = value;
                        }
                        //根据一个命令去触发这个界面的dataGrid的是否改变
                        m_Flag = true;
                        if (this.Group != null)
                        {
                            //这里改变了值并给了集合下的本地库赋值，这里需要一个通知改变程序用来通知UI界面的改变
                            List<string> SerialNumbers = this.Signals.Select<SignalMessage, string>(s => s.Signal.GetSerialNumber()).ToList<string>();
                            // An empty group sends nothing to the Group, but IsSave still changes
                            // and is announced.
                            if (SerialNumbers.Count > 0)
                            {
                                // m_isSave already equals value at this point, so the Group gets
                                // the new state.
                                this.Group.ChangeSaveFileStatus(SerialNumbers, m_isSave);
                            }
                        }
                    }
                    OnPropertyChanged("IsSave");
                }             
            }
        }
        
        /// <summary>
        /// 获取或设置显示OFFline
        /// </summary>
        public bool IsShowOFFline
        {
            get { return m_IsShowOFFline; }
            set
            {
                if (m_IsShowOFFline != value)
                { 
                    m_IsShowOFFline = value;
                    //和IsSave类似，是用来通知界面的改变
                    OnPropertyChanged("IsShowOFFline");
                }
            }
        }

        /// <summary>
        /// 获取或设置框选的单组中的信号的算法
        /// </summary>
        public ImageSource MathImage { get; set; }
        
        /// <summary>
        /// 获取或设置单组中的信号的监测站名字
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 获取或设置匹配的随机值最大
        /// </summary>
        public double MaxRand
        {
            // MaxRand and MinRand are stored independently; no ordering between them is enforced
            // here.
            get { return m_MaxRand; }
            set
            {
                // Unlike SignalStatus and IsSave, this setter raises PropertyChanged even when the
                // value is unchanged.
                m_MaxRand = value;
                OnPropertyChanged("MaxRand");
            }
        }
        /// <summary>
        /// 获取或设置匹配的随机值最小
        /// </summary>
        public double MinRand
        {
            get { return m_MinRand; }
            set
            {
                m_MinRand = value;
                OnPropertyChanged("MinRand");
            }
        }
        /// <summary>
        /// 获取或设置相关属性的测度公式
        /// </summary>
        public string Measure
        {
            get { return m_Measure; }
            set
            {
                m_Measure = value;
                OnPropertyChanged("Measure");
            }
        }
        /// <summary>
        /// 获取或设置处理模块Module
        /// </summary>
        public string Module { get; set; }
        /// <summary>
        /// 获取或设置算法类型
        /// </summary>
        public string MathType { get; set; }
        /// <summary>
        /// 获取或设置设备数量差值、天线数量差值或者脉冲宽度差值
        /// </summary>
        public string Setup { get; set; }

        /// <summary>
        /// 用于通知组件必要的属性发生了改变
        /// </summary>
        /// <param name="name"></param>
        private void OnPropertyChanged(string name)
        {
            // Copy-free null check; with no subscribers the change is simply not announced.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// 获取或设置组的名称
        /// </summary>
        public string ShowGroupName { get; set; }

        // the row's number, group code, algorithm name, module text and signal count as the math
        // view (AnalysisMath) fills them
        public int id_index { get; set; }
        public int Number { get { return id_index; } }
        public string GroupID { get; set; }
        public string GroupAlgoName { get; set; }
        public string ChModule { get; set; }
        public int SignalCount { get; set; }
        // the group's signal name, taken from its summary row when that is renamed
        public string SignalName { get; set; }

        /// <summary>
        /// A row stands for its group where the view hands it on as one.
        /// </summary>
        public static explicit operator Group(GroupMessage message)
        {
            return message == null ? null : message.Group;
        }

        /// <summary>
        /// The row that adds a signal to this group: a signal message of the group with no signal.
        /// </summary>
        public SignalMessage AddSignalMsg()
        {
            return new SignalMessage() { GroupMessage = this };
        }

        
    }
}
