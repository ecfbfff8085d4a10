using Algorithm;

namespace Display
{
    /// <summary>
    /// 替代信号管理组件
    /// </summary>
    public class ReplaceOnlineSignalInfo
    {
        //替代信号信息管理组件
        /// <summary>
        /// 是否保存替代信号关联过的信号信息
        /// </summary>
        private bool m_bNeedSaveAssicateSignalInfo;//private成员m_bNeedSaveAssicateSignalInfo:是否需要保存替代信号相关联的信号信息
        
        /// <summary>
        /// 当前运行的序列号
        /// </summary>
        private string m_strNumber;

        /// <summary>
        /// 信号关联的算法
        /// </summary>
        private IFindSignal m_SignalQuery = null;


        /// <summary>
        /// 构造函数
        /// </summary>
        public ReplaceOnlineSignalInfo()
        {
            // Not saved by default; the serial number starts out empty rather than null.
            this.NeedSaveAssicateSignalInfo = false;//初始化不需要保存关联的信号信息
            this.ActiveRunSerialNumber = "";        //初始化运行序列号为空
        }

        /// <summary>
        /// 保存替代信号相关的信号信息
        /// </summary>
        public bool NeedSaveAssicateSignalInfo 
        {
            get { return m_bNeedSaveAssicateSignalInfo; }
            set { m_bNeedSaveAssicateSignalInfo = value; }
        }

        /// <summary>
        /// 信号运行的序列号
        /// </summary>
        public string ActiveRunSerialNumber
        {
            get { return m_strNumber; }
            set { m_strNumber = value; }
        }

        /// <summary>
        /// 系统定义的算法
        /// </summary>
        public IFindSignal SignalQuery
        {
            // Stays null until a caller sets it, so readers must allow for null.
            get { return m_SignalQuery; }
            set { m_SignalQuery = value; }
        }
    }
}
