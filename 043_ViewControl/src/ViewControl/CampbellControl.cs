/*
 * Hosts the WPF Campbell chart in a Windows Forms control derived from WpfControl and links the
 * two sides. The constructor sets a new WPFCampleChat as Content and hooks the mouse events of its
 * TableLayoutPanel, so presses, moves and releases on that panel reach this control's own mouse
 * handling. Other methods read inherited state, such as the active run, the preview time range or
 * the playback flag, or pass designer mode and time range changes on to the chart view. CloseChat
 * unhooks the panel events and then disposes the hosted chart.
 */
using System.Windows.Forms;
using Algorithm;
using System.Drawing;
using Display;
using DisplayCommon;

namespace ViewControl
{
    public partial class CampbellControl : WpfControl
    {
        /// <summary>
        /// Created once in the constructor and disposed in CloseChat; every call through
        /// GetCurrentPanel depends on it.
        /// </summary>
        private WPFCampleChat m_WPFCampleChat;
        public CampbellControl()
        {
            m_WPFCampleChat = new WPFCampleChat();
            Content = m_WPFCampleChat;
            // The hooks must come after the chart is created, because AddEvent reaches the panel
            // through m_WPFCampleChat.
            AddEvent();
        }

        public bool IsDesign()
        {
            return m_IsDesigner;
        }

        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            DelOrAndLine(signainfo);
        }

        public override void CloseChat()
        {
            // Events are removed before the hosted chart is disposed, since DelEvent still reads
            // the panel through GetCurrentPanel.
            base.CloseChat();
            DelEvent();
            m_WPFCampleChat.Dispose();
        }

        public override void SetDesigner(bool bDesign)
        {
            base.SetDesigner(bDesign);
            (m_Chat as CampbellChatView).SetDesigner(bDesign);
        }

        public string GetRunSerialNumber()
        {
            return m_Project.GetActiveRunInfo().RunSerialNumber;
        }

        public override void SetTimeArea(PreviewInfo info)
        {
            base.SetTimeArea(info);
            if (m_Chat != null)
            {
                (m_Chat as CampbellChatView).SetPreviewInfo();
            }
        }

        public PreviewInfo GetPreviewInfo()
        {
            PreviewInfo pInfo = null;
            // Returns null when no data preview is attached, so callers must check the result.
            if (m_DataPreView != null)
            {
                pInfo = m_DataPreView.GetTimeArea();
            }
            return pInfo;
        }

        public void RefreshParamPanel()
        {
            FireResetParamter();
        }

        public bool IsPlayback()
        {
            return m_MainController.IsPlayback();
        }

        /// <summary>
        /// 获取具体编辑界面
        /// </summary>
        /// <returns></returns>
        public TableLayoutPanel GetCurrentPanel()
        {
            return m_WPFCampleChat.GetCurrentPanel();
        }

        /// <summary>
        /// 界面颜色更换
        /// </summary>
        /// <param name="color"></param>
        public void SetBackGround(Color color)
        {
            m_WPFCampleChat.SetBackGround(color);
        }

        #region 响应父容器事件
        private void AddEvent()
        {
            // AddEvent and DelEvent must get the same panel instance from GetCurrentPanel, or the
            // later removal will not match these handlers.
            GetCurrentPanel().MouseDown += new MouseEventHandler(m_TableLayoutPanel_MouseDown);
            GetCurrentPanel().MouseMove += new MouseEventHandler(m_TableLayoutPanel_MouseMove);
            GetCurrentPanel().MouseUp += new MouseEventHandler(m_TableLayoutPanel_MouseUp);
        }

        private void DelEvent()
        {
            // A new delegate instance still removes the earlier one, because delegate equality
            // compares target and method.
            GetCurrentPanel().MouseDown -= new MouseEventHandler(m_TableLayoutPanel_MouseDown);
            GetCurrentPanel().MouseMove -= new MouseEventHandler(m_TableLayoutPanel_MouseMove);
            GetCurrentPanel().MouseUp -= new MouseEventHandler(m_TableLayoutPanel_MouseUp);
        }

        void m_TableLayoutPanel_MouseMove(object sender, MouseEventArgs e)
        {
            FireMouseMoveEvent(e);
        }

        void m_TableLayoutPanel_MouseDown(object sender, MouseEventArgs e)
        {
            FireMouseDownEvent(e);
        }

        private void m_TableLayoutPanel_MouseUp(object sender, MouseEventArgs e)
        {
            FireMouseUpEvent(e);
        }

        /// <summary>
        /// 触发控件拖动事件
        /// </summary>
        /// <param name="args"></param>
        public void FireMouseMoveEvent(MouseEventArgs args)
        {
            BaseControl_MouseMove(this, args);
        }
        /// <summary>
        /// 触发控件拖动结束事件
        /// </summary>
        /// <param name="args"></param>
        public void FireMouseUpEvent(MouseEventArgs args)
        {
            BaseControl_MouseUp(this, args);
        }

        /// <summary>
        /// 触发键盘事件
        /// </summary>
        /// <param name="args"></param>
        public void FireKeyDownEvent(KeyEventArgs args)
        {
            // Passes the key data to ProcessDialogKey instead of raising KeyDown on this control.
            ProcessDialogKey(args.KeyData);
        }

        /// <summary>
        /// 触发控件点击事件
        /// </summary>
        /// <param name="args"></param>
        public void FireMouseDownEvent(MouseEventArgs args)
        {
            // OnMouseDown raises this control's own MouseDown event, so subscribers of the outer
            // control see presses made on the inner panel.
            OnMouseDown(args);
        }

        #endregion
    }
}
