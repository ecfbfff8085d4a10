using Algorithm;
using Display;
using System.Threading;

namespace ViewControl
{
    /// <summary>
    /// 频谱图(FFTControl)发给图表的命令号与查询号，取OPERATE_ID、QUERY_ID中同义项的值
    /// </summary>
    internal enum DisplayCommand
    {
        GET_SIGNAL_INFO_BYNAME = QUERY_ID.OPERATE_QUERY_LINE_SOURCE,            //当前线的源信号(SignalInfo)
        GET_MEASURE_DISPLAY_PARAM = QUERY_ID.OPERATE_QUERY_YMAXMIN,              //Y轴最小、最大值
        COMMAND_MEASURE_DISPLAY_CHANGE = OPERATE_ID.OPERATE_COORDINATE_EDIT_Y_MAXMIN,
        GET_AXIS_DELTX = QUERY_ID.OPERATE_QUERY_XMAXMIN,                         //X轴最小、最大值
        COMMAND_AXIS_DELTX_CHANGE = OPERATE_ID.OPERATE_COORDINATE_EDIT_X_MAXMIN,
        GET_AXIS_SCALE_TYPE = QUERY_ID.OPERATE_QUERY_XTYPE,                      //X轴类型(AXIS_X_TYPE)
        DELAY_AFTER_WINDOWTYPE_CHANGE = OPERATE_ID.OPERATE_CHAT_RESET,           //重算后图表复位
        INIT_SPECTRAM_AVERAGE_COUNT = OPERATE_ID.OPERATE_REFRESH_CHAT,           //平均次数清零后刷新
    }

    /// <summary>
    /// 读入布局后发给图表的命令号
    /// </summary>
    internal enum DispCmd
    {
        SET_FFT_ALGPARAM = OPERATE_ID.OPERATE_REFRESH_CHAT,
        SET_RECTCHART = OPERATE_ID.OPERATE_VIEW_RESIZE,
    }

    partial class FFTControl
    {
        public FFTControl()
        {
            // 实时计算线程等待的通知(CalRealData置位，PrepareSample、CloseChat复位、关闭)
            m_Event = new ManualResetEvent(false);
        }

        /// <summary>
        /// 信号所属记录的序列号：实时信号属于在线记录，其余属于项目的当前记录(同191、202的做法)
        /// </summary>
        private string GetRunSerialNumber(Signal signal)
        {
            if (signal.IsRealTime())
                return "OnLineRunSerialNumber";
            if (m_MainController == null || m_MainController.GetIProject() == null)
                return null;
            return m_MainController.GetIProject().GetActiveRunInfo().RunSerialNumber;
        }
    }

    partial class FFTControlAx
    {
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Name = "FFTControlAx";
            this.ResumeLayout(false);
        }
    }
    public partial class FFTView
    {
        /// <summary>
        /// 填写谱值类型(单位 -> SPECTRUM_TYPE)与窗类型的选项
        /// </summary>
        private void Init()
        {
            string[] units = { "EU", "EUrms", "EU²", "EUrms²", "EU²/Hz", "EUrms²/Hz", "EU/√Hz", "EUrms/√Hz" };
            for (int i = 0; i < units.Length; i++)
                m_valueType[units[i]] = (int)SPECTRUM_TYPE.SPECTRUM_TYPE_EU + i;
            this.cmbx_valueType.ItemsSource = m_valueType.Keys;

            string[] windows = { "Rectangle", "Hanning", "Hamming", "Flattop", "Triangle", "Blackman" };
            for (int i = 0; i < windows.Length; i++)
            {
                WIN_TYPE type = WIN_TYPE.WIN_TYPE_RECTANGLE + i;
                m_windowtype[windows[i]] = type;
                m_lstWinTypeItem.Add(new WinTypeItem { ShowIndex = i, ShowWinType = windows[i], RealWinType = type });
            }
            this.cmbx_window.ItemsSource = m_lstWinTypeItem;
        }
    }
}
