/*
 * Defines the integer command codes sent through RS485AutoControl, the per-channel row model bound
 * by RS485View, and the parity codes. The row model's notifying properties raise PropertyChanged
 * only when a value actually changes. SignalBaudrate and ParityCheck also write through to the
 * RS422Param held in m_HardChannel.m_MeasureInfo, so the hardware channel object stays in step
 * with the row.
 */
using System.ComponentModel;
using Algorithm;
using Channel;
using Common;
using ObdeVio;

namespace ParamSetup
{
    #region //枚举量定义
    //命令控制仪器类型
    public enum CMD_AUTO_CONTROL_INSTRUMENT
    {
        /// <summary>
        /// The members take the implicit values 0 to 8 and are sent as plain ints to
        /// RS485AutoControl, so inserting or reordering members changes the codes sent.
        /// </summary>
        CMD_AUTO_CTRL_ALL_START,    //全部开始
        CMD_AUTO_CTRL_ALL_STOP,     //全部结束
        CMD_AUTO_CTRL_SINGLE_STEP_START,    //单步开始
        CMD_AUTO_CTRL_SINGLE_STEP_STOP,     //单步结束
        CMD_AUTO_CTRL_INSTRUMENT_OP,        //仪器操作
        CMD_AUTO_CTRL_PARAM_SET ,            //参数修改
        CMD_AUTO_CTRL_HANDLE_ALL_START,     //手动开始
        CMD_AUTO_CTRL_HANDLE_ALL_STOP,      //手动结束
        CMD_AUTO_CTRL_SET_BAUDRATE,         //设置波特率
    }
    #endregion 枚举量定义 

    #region //RS422参数设置
    //RS422设置
    public class WPFRS485Param : INotifyPropertyChanged
    {
        //硬件层接口
        public IHardWareCtrl m_HardWareUser { get; set; }

        //硬件通道
        public Channel.HardChannel m_HardChannel { get; set; }

        //通道编号
        public string ID { get; set; }

        //设置按钮文本
        public string Setup { get; set; }

        //通道状态
        private int _signalStatus;
        public int SignalStatus
        {
            get { return _signalStatus; }
            set
            {
                if (_signalStatus != value)
                {
                    _signalStatus = value;
                    OnPropertyChanged("SignalStatus");
                }
            }
        }

        private string _signalDetail;
        public string SignalDetail
        {
            get { return _signalDetail; }
            set
            {
                if (_signalDetail != value)
                {
                    _signalDetail = value;
                    OnPropertyChanged("SignalDetail");
                }
            }
        }

        /// <summary>
        /// Rows whose channel has no RS422Param keep 9600, since InitChannel only copies the baud
        /// rate when one exists.
        /// </summary>
        private int _signalBaudrate = 9600;
        public int SignalBaudrate
        {
            get { return _signalBaudrate; }
            set
            {
                if (_signalBaudrate != value)
                {
                    _signalBaudrate = value;
                    // Writes the new value straight into the channel's RS422Param, so the hardware
                    // channel object follows the row; m_HardChannel must already be set before
                    // this property changes.
                    RS422Param rs422param = m_HardChannel.m_MeasureInfo as RS422Param;
                    rs422param.m_BaudRate = _signalBaudrate;
                    OnPropertyChanged("SignalBaudrate");
                }
            }
        }

        //判断类型
        private int m_equiptype;
        /// <summary>
        /// Unlike the other properties, a change here raises no PropertyChanged, so bindings will
        /// not refresh from it.
        /// </summary>
        public int EquipType
        {
            get { return m_equiptype; }
            set
            {
                if(m_equiptype != value)
                {
                    m_equiptype = value;
                }
            }
        }
        private string m_equiptypename = "";
        public string EquipTypeName
        {
            get { return m_equiptypename; }
            set
            {
                if (m_equiptypename != value)
                {
                    m_equiptypename = value;
                    OnPropertyChanged("EquipTypeName");
                }
            }
        }

        //是否允许修改
        private bool m_isCanSetup;
        /// <summary>
        /// In this code only InitChannel and the equipment-type combo set this; it stays false for
        /// rows without an RS422Param.
        /// </summary>
        public bool IsCanSetup
        {
            get { return m_isCanSetup; }
            set
            {
                if (m_isCanSetup != value)
                {
                    m_isCanSetup = value;
                    OnPropertyChanged("IsCanSetup");
                }
            }
        }

        /// <summary>
        /// 校验位
        /// </summary>
        private int m_ParityCheck;
        public int ParityCheck
        {
            get { return m_ParityCheck; }
            set
            {
                if (m_ParityCheck != value)
                {
                    m_ParityCheck = value;
                    // Like SignalBaudrate, the value goes into RS422Param.m_VerfyStatus;
                    // RS485SetupWindow stores it as the parity combo index plus one.
                    RS422Param rs422param = m_HardChannel.m_MeasureInfo as RS422Param;
                    rs422param.m_VerfyStatus = value;
                    OnPropertyChanged("ParityCheck");
                }
            }
        }

        /// <summary>
        /// 属性变化事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 属性变化通知
        /// </summary>
        /// <param name="name">属性名</param>
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
    #endregion

    #region //枚举量定义
    /// <summary>
    /// 校验位
    /// </summary>
    public enum ParityCheckEnum
    {
        /// <summary>
        /// Numbering starts at 1 to match RS485SetupWindow, which stores the parity combo's
        /// SelectedIndex plus one and maps 0 or less back to index 0.
        /// </summary>
        VFY_STATUS_NONE = 1,
        VFY_STATUS_EVEN = 2,
        VFY_STATUS_ODD = 3
    }
    #endregion
}
