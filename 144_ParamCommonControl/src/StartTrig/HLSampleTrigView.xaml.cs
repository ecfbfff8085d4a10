/*
 * Parameter view for the sampling trigger that forwards setup, refresh, disposal and add/remove
 * requests to the embedded m_HLSampleTrig control. It is shown only when the store type is OutHard
 * and high sample frequency is enabled.
 */
using System.Windows.Controls;
using System.Windows;
namespace ParamCommonControl.StartTrig
{
    /// <summary>
    /// 高低采样
    /// </summary>
    public partial class HLSampleTrigView : IParamView, IAddRmoveButton
    {
        /// <summary>
        /// 正在获取数据？
        /// </summary>
        private bool m_IsStart = true;
        /// <summary>
        /// 是否正在获取数据？
        /// </summary>
        public bool IsStart
        {
            get
            {
                return m_IsStart;
            }
            set
            {
                // The setter forwards each assignment to the inner control, so the initial value
                // of true is not passed on until IsStart is first set.
                m_IsStart = value;
                m_HLSampleTrig.IsStart = value;
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public HLSampleTrigView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
        }
        /// <summary>
        /// 移除事件
        /// </summary>
        private void RemoveEvent()
        {
        }

        #region IParamView 成员

        public override void SetParam(Common.IMainController mainController)
        {
            // Base setup runs first, then the inner control receives the same controller.
            base.SetParam(mainController);
            m_HLSampleTrig.SetParam(mainController);
        }

        public override void Refresh()
        {
            RemoveEvent();
            m_HLSampleTrig.Refresh();
            AddEvent();
        }

        public override void Dispose()
        {
            RemoveEvent();
            m_HLSampleTrig.Dispose();
        }
        public override bool GetVisibility()
        {
            // Both conditions must hold: the store type is OutHard, and m_IsUseHighSampleFreq is
            // set on the online group's sample parameters. Otherwise the view is hidden.
            if (m_InstrumentManage.GetStoreType() == (int)StoreType.OutHard
                && m_MainController.GetOnLineGroupChannelManage().GetSampleParam().m_IsUseHighSampleFreq==true)
            {
                return true;
            }
            return false;
        }
        #endregion


        #region IAddRmoveButton 成员

        public void Add(FrameworkElement element)
        {
            // Add, Remove and both enable checks pass straight through to m_HLSampleTrig.
            m_HLSampleTrig.Add(element);
        }

        public void Remove(FrameworkElement element)
        {
            m_HLSampleTrig.Remove(element);
        }

        public bool IsAddEnable()
        {
            return m_HLSampleTrig.IsAddEnable();
        }

        public bool IsRemoveEnable()
        {
            return m_HLSampleTrig.IsRemoveEnable();
        }
        #endregion
    }
}
