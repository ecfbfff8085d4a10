/*
 * Row object for the structure response and load computation query window. RouteName,
 * LoadComputeName and PingXiang raise PropertyChanged when set, so bound columns refresh. The
 * computation result, the fcomplex data, the two signals and the selected target, working
 * condition and direction are plain auto-properties that raise no event.
 */
using AnalysisInterface;
using System.ComponentModel;
using Algorithm;

namespace MilaRix
{
    /// <summary>
    /// 结构响应-载荷计算查询窗口参数
    /// </summary>
    public class WpfAnalysisParam : INotifyPropertyChanged
    {
        #region ==========  属性  ==========
        /// <summary>
        /// 传音通道路名
        /// </summary>
        private string _RouteName;
        public string RouteName
        {
            get { return _RouteName; }
            set { _RouteName = value; OnPropertyChanged("RouteName"); }
        }
        /// <summary>
        /// 激励分析名称
        /// </summary>
        private string _LoadCompute;
        public string LoadComputeName
        {
            get { return _LoadCompute; }
            set { _LoadCompute = value; OnPropertyChanged("LoadComputeName"); }
        }
        /// <summary>
        /// 平响通道路名
        /// </summary>
        private string m_pingxiang;
        public string PingXiang
        {
            get { return m_pingxiang; }
            set { m_pingxiang = value; OnPropertyChanged("PingXiang"); }
        }
        #endregion

        #region ==========  不显示数据  ==========
        public LoadComputeResulst LoadComputeResulst
        {
            get;
            set;
        }

        /// <summary>
        /// Data of the load computation as an fcomplex array. It is not displayed, so setting it
        /// raises no change event.
        /// </summary>
        public fcomplex[] LoadComputeData
        {
            get;
            set;
        }

        public Signal LoadComputeSignal
        {
            get;
            set;
        }

        public Signal PingXiangSignal
        {
            get;
            set;
        }
        /// <summary>
        /// 选择的靶标
        /// </summary>
        public string SelectTarget
        {
            get;set;
        }
        /// <summary>
        /// 选择的工况
        /// </summary>
        public string SelectGongKuang
        {
            get;
            set;
        }
        /// <summary>
        /// 选择的方向
        /// </summary>
        public string SelectFrame
        {
            get;
            set;
        }
        #endregion
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event only when a handler is attached. The name passed must match the
        /// property name for bindings to refresh.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
