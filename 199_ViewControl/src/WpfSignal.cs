/*
 * Bindable wrapper around a Signal that supplies its value to a top and a bottom table. The
 * constructor picks OnlineDealData for real-time signals and AnalysisDealData otherwise, and
 * GetCurrentPosValue reads through that helper. Each read stores the raw value and position,
 * updates TopTableData (which notifies bindings) and sets IsGetValue; ResetGetValueStatus clears
 * the flag again. The bottom-table text is made on demand, and subclasses can change both formats
 * and whether the signal is shown in the top table.
 */
using System.ComponentModel;
using CommonInterface;


using ObdeVio;
using Algorithm;
using System.Windows.Ink;
using Channel;
namespace ViewControl
{
    public class WpfSignal : INotifyPropertyChanged
    {
        #region 主体参数类


        /// <summary>
        /// 当前通道对应的硬件通道
        /// </summary>
        private Channel.HardChannel m_HardChannel;

        /// <summary>
        /// 通道参数对象，在文件加载后会替换为实施数据采集的通道对象
        /// </summary>
        public Algorithm.Signal m_Signal;
        #endregion

        #region 属性

        /// <summary>
        /// 获取信号通道
        /// </summary>
        public Algorithm.Signal Signal
        {
            get { return m_Signal; }
        }

        /// <summary>
        /// 信号名称
        /// </summary>
        private string m_SignalName = "";
        public string SignalName
        {
            get { return m_SignalName; }
            set
            {
                if (m_SignalName != value)
                {
                    m_SignalName = value;
                    OnPropertyChanged("SignalName");
                }
            }
        }

        /// <summary>
        /// 下面导出的数据点位置
        /// </summary>
        private long m_Pos;
        public long Pos
        {
            get { return m_Pos; }
        }

        /// <summary>
        ///存储的是原始值（没有四舍五入的值）
        /// </summary>
        protected float m_SignalVal;
        public float SignalVal
        {
            get { return m_SignalVal; }
        }

        /// <summary>
        /// 按精度四舍五入之后的值（下面表格）
        /// </summary>
        /// <returns></returns>
        public virtual string GetBottomTableData()
        {
            // Uses the current m_Dot on each call, so a Dot change takes effect at the next call.
            return m_SignalVal.Round(m_Dot).ToString();
        }

        /// <summary>
        /// 获取上面表格数据
        /// </summary>
        private string m_TopTableData = "";
        public string TopTableData
        {
            get { return m_TopTableData; }
            set
            {
                m_TopTableData = value;
                OnPropertyChanged("TopTableData");
            }
        }

        /// <summary>
        /// 保留小数位数
        /// </summary>
        protected int m_Dot = 3;
        public int Dot
        {
            get { return m_Dot; }
            // Changing Dot raises no notification; TopTableData keeps its old text until the next
            // GetCurrentPosValue.
            set { m_Dot = value; }
        }

        #region 显示控制

        public virtual bool IsDisplayInTopTable
        {
            // True for every base signal; WpfStableTimeSignal returns false.
            get { return true; }
        }
        #endregion

        #endregion
        #region 数据处理及刷新 



        private DealData m_DealData;

        /// <summary>
        /// 设置或获取由管理器刷新该通道的绘图参数的标志
        /// </summary>
        private bool m_IsGetValue;
        /// <summary>
        /// True after GetCurrentPosValue and false after ResetGetValueStatus.
        /// </summary>
        public bool IsGetValue
        {
            get { return m_IsGetValue; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>      
        public WpfSignal(Channel.HardChannel hardChannel, Algorithm.Signal signal)
        {
            m_Signal = signal;
            m_HardChannel = hardChannel;

            // The signal is used right away here, so it must not be null.
            SignalName = signal.GetName();

            if (signal.IsRealTime())
            {
                m_DealData = new OnlineDealData(signal);
            }
            else
            {
                m_DealData = new AnalysisDealData(signal);
            }

        }

        public DealData GetDealData()
        {
            return m_DealData;
        }

        /// <summary>
        /// 刷新所有控件时重置
        /// </summary>
        public void ResetGetValueStatus()
        {
            m_IsGetValue = false;
        }

        /// <summary>
        /// 当前点的值,并刷新上面表格的绘制值
        /// </summary>
        public void GetCurrentPosValue()       
        {
            float val = 0;
            long pos=0;
            if (m_DealData != null)
            {
                // Fills value and position through the helper chosen in the constructor.
                m_DealData.GetCurrentPosValue(out val, out pos);
            }            

            // When nothing was read, both stored values are 0.
            m_SignalVal = val;
            m_Pos = pos;
            // The setter raises PropertyChanged on every call, so the top table refreshes after
            // each read.
            TopTableData = GetTopTableData();

            m_IsGetValue = true;
        }

        /// <summary>
        /// 按精度四舍五入之后的值（上面表格）
        /// </summary>
        /// <returns></returns>
        protected virtual string GetTopTableData()
        {
            string str = m_SignalVal.Round(m_Dot).ToString();
            return str;
        }


        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        public void Dispose()
        {

        }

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
