/*
 * Hosts the Hopkinson bar test workflow inside a chart window. HopkinsonBarControl wraps a
 * MainPanel as its content and, on double click, switches it between its own bounds and the whole
 * parent area. HopkinsonBarChatView is the Chat that owns the HopkinsonModel. It creates the model
 * when COMMAND_INIT_CONTROLPARAM arrives or rebuilds it from layout XML, hands it the control's
 * query object and assigns it to the panel, and other views fetch that same model through Query.
 * Style changes and time-range commands reach the panel only through the chat's m_Parent, which
 * the chat treats as a HopkinsonBarControl.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using FenbeVel;
using Algorithm;
using System.IO;
using System.Xml.Serialization;
using PreviewControl;
using ViewControl.Properties;
using ViewControl.Views;
using Display;
using System.Xml;
using System.Drawing;
using System.Windows.Controls;
using System.Windows.Forms;

namespace ViewControl
{
    /// <summary>
    /// 霍普金森试验步骤控件
    /// </summary>
    public class HopkinsonBarControl : WpfControl
    {
        /// <summary>
        /// Set as the control's Content; the chat view reaches it through m_Parent to hand over the
        /// model, styles and time ranges.
        /// </summary>
        public Views.MainPanel MainPanel;
        /// <summary>
        /// False until the first double click; together with the three fields below it holds the
        /// bounds and z-order that a later double click restores.
        /// </summary>
        private bool m_IsEverDoubleClick;
        private Point m_LastLocation;
        private Size m_LastSize;
        private int m_LastChildIndex;

        /// <summary>
        /// The arguments go straight to MainPanel; the double-click handler is attached here and
        /// detached in CloseChat.
        /// </summary>
        public HopkinsonBarControl(IProject project, IQuery iQuery, ChatMaxMinEventArgs area)
        {
            m_IsEverDoubleClick = false;

            this.Content = MainPanel = new Views.MainPanel(project, iQuery, area);
            MainPanel.MouseDoubleClick += MainPanel_MouseDoubleClick;
        }

        void MainPanel_MouseDoubleClick()
        {
            // Without a parent there is no area to fill, so the double click is ignored.
            if (this.Parent == null)
            {
                return;
            }
            // Maximizes on the first double click, or whenever the control no longer exactly
            // matches its parent's size; otherwise restores. Example: at (10,20) sized 300x200 in
            // an 800x600 parent, one double click saves those bounds and fills 800x600, and the
            // next restores (10,20) and 300x200. If the parent is resized in between, the sizes
            // differ and the control maximizes again instead of restoring.
            if (!m_IsEverDoubleClick || this.Size != this.Parent.Size)
            {
                m_IsEverDoubleClick = true;
                m_LastLocation = this.Location;
                m_LastSize = this.Size;
                // The child index is saved before the control moves to index 0, the front of the
                // WinForms z-order, so that restoring puts it back in its old place among its
                // siblings.
                m_LastChildIndex = Parent.Controls.GetChildIndex(this);

                this.Location = new Point(0, 0);
                this.Size = new Size(Parent.Size.Width, Parent.Size.Height);
                Parent.Controls.SetChildIndex(this, 0);
            }
            else
            {
                this.Location = m_LastLocation;
                this.Size = m_LastSize;
                Parent.Controls.SetChildIndex(this, m_LastChildIndex);
            }
        }

        /// <summary>
        /// 关闭图形，清空资源
        /// </summary>
        public override void CloseChat()
        {
            base.CloseChat();
            if(null != MainPanel)
            {
                // Detaching before Dispose removes this control's handler from the panel's event
                // list.
                MainPanel.MouseDoubleClick -= MainPanel_MouseDoubleClick;
                MainPanel.Dispose();
            }
        }

        /// <summary>
        /// Returns m_Query; the chat view passes it to each HopkinsonModel it creates in
        /// ReceiveOperateID or loads in LoadLayOut.
        /// </summary>
        public IQuery GetIQuery()
        {
            return m_Query;
        }
    }

    /// <summary>
    /// 霍普金森的方法提供者，也是处理接受回来的事件
    /// </summary>
    class HopkinsonBarChatView : Chat
    {
        /// <summary>
        /// Null until COMMAND_INIT_CONTROLPARAM or a successful LoadLayOut. Query hands out this
        /// exact instance, and SaveLayOut writes nothing while it is null.
        /// </summary>
        private HopkinsonModel hopkinson = null;
        /// <summary>
        /// 增加了重绘事件
        /// </summary>
        /// <param name="graph"></param>
        public override void DrawAllLine(System.Drawing.Graphics graph)
        {
            // Only fills the whole surface with the current style's panel colour; nothing else is
            // drawn here.
            graph.Clear(m_CurrentStyle.ClrChartPanel);
        }

        public override bool Query(QueryCommand cmd)
        {
            // Answers COMMAND_HOPKINSON_GETPARAMETER by placing the shared model in m_wParam,
            // which is null before initialisation. Every command, known or not, returns true.
            switch((COMMAND_TYPE)cmd.m_OperateID)
            {
                case COMMAND_TYPE.COMMAND_HOPKINSON_GETPARAMETER://获取霍普金森参数
                    {
                        cmd.m_wParam = hopkinson;
                        break;
                    }
                default:
                    break;
            }
            return true;
        }

        public override bool ReceiveOperateID(Display.Command cmd)
        {
            // Commands are mirrored to synchronised views before they are handled here, and only
            // while sync sending is enabled.
            if (this.EventSendSyncViewOperate != null && m_bSendSyncView)
            {
                this.EventSendSyncViewOperate(cmd, this);
            }
            switch ((COMMAND_TYPE)cmd.m_OperateID)
            {
                case COMMAND_TYPE.COMMAND_INIT_CONTROLPARAM:
                    {
                        // Each init replaces any previous model with a fresh one, so settings held
                        // in the old model are not carried over.
                        HopkinsonBarControl hopkinsonbarControl = m_Parent as HopkinsonBarControl;
                        hopkinson = new HopkinsonModel();
                        hopkinson.SetIQuery(hopkinsonbarControl.GetIQuery());
                        hopkinsonbarControl.MainPanel.Hopkinson = hopkinson;
                        break;
                    }
                case COMMAND_TYPE.COMMAND_LOAD_MAXMINCHAT://维持图像整体时间范围
                    {
                        // The time-range arguments pass straight through to the panel.
                        ChatMaxMinEventArgs chatMaxMin = cmd.m_wParam as ChatMaxMinEventArgs;
                        (m_Parent as HopkinsonBarControl).MainPanel.UpdateChatMaxMin(chatMaxMin);
                        break;
                    }
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// 保存布局
        /// </summary>
        /// <param name="node">布局的节点</param>
        /// <param name="replaceInfo">有关于在线数据的描述</param>
        /// <param name="bSaveData">是否保存全部数据</param>
        /// <param name="bWordSave">是否保存</param>
        public override void SaveLayOut(System.Xml.XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
            try
            {
                // With no model the node is left unchanged.
                if (null != hopkinson)
                {
                    System.Xml.Serialization.XmlSerializer serializer = new XmlSerializer(typeof(HopkinsonModel));
                    StringWriter s = new StringWriter(System.Globalization.CultureInfo.InvariantCulture);
                    XmlTextWriter xw = new XmlTextWriter(s);
                    serializer.Serialize(xw, hopkinson);

                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                    // Reparsing the text drops the XML declaration, so only the model's root
                    // element becomes the node's content.
                    doc.LoadXml(s.ToString());
                    node.InnerXml = doc.DocumentElement.OuterXml;
                }
            }
            catch(Exception ex)
            {
                // Any failure while serializing surfaces as an IOException that carries the
                // original message.
                throw new IOException("HopkinsonBar Save Failed :" + ex.Message);
            }
        }

        /// <summary>
        /// 加载布局
        /// </summary>
        /// <param name="chatnode"></param>
        /// <param name="findSignal"></param>
        /// <param name="siQuery"></param>
        public override void LoadLayOut(XmlNode chatnode, IFindSignal findSignal = null, Algorithm.ISignalInfoQuery siQuery = null)
        {
            // Errors anywhere in this block are caught below and not rethrown. The chat then keeps
            // whatever model it had reached when the error occurred.
            try
            {
                System.Xml.Serialization.XmlSerializer serializer = new XmlSerializer(typeof(HopkinsonModel));
                System.IO.StringReader sr = new System.IO.StringReader(chatnode.InnerXml);
                XmlReader xr = XmlReader.Create(sr);
                // CanDeserialize checks that the XML's root element matches HopkinsonModel; when
                // it does not, the current model stays as it was.
                if (serializer.CanDeserialize(xr))
                {
                    hopkinson =  serializer.Deserialize(xr) as HopkinsonModel;
                    // A null result still yields a default model, so the steps below have an
                    // object to configure.
                    if(null == hopkinson)
                    {
                        hopkinson = new HopkinsonModel();
                    }

                    HopkinsonBarControl parentControl = m_Parent as HopkinsonBarControl;
                    hopkinson.SetIQuery(parentControl.GetIQuery());
                    // A loaded layout always restarts the workflow at signal selection, and the
                    // incident and penetrable source signals are looked up again through
                    // findSignal.
                    hopkinson.HopkinsonStep = HopkinsonStep.SignalSelect;
                    hopkinson.IncidentSignal.LoadSourceSignal(findSignal);
                    hopkinson.PenetrableSignal.LoadSourceSignal(findSignal);
                    parentControl.MainPanel.Hopkinson = hopkinson;
                }
            }
            catch
            {

            }
        }
        #region 硬要继承的抽象方法，暂时没啥用处的
        #region 无用抽象方法
        /// <summary>
        /// These overrides do nothing: the bool hooks return false and CloseChat is empty.
        /// </summary>
        public override bool SaveWordData(string strPath)
        {
            return false;
        }

        public override bool LoadWordData(string strPath)
        {
            return false;
        }

        public override void CloseChat()
        {

        }

        public override bool KeyDown(System.Windows.Forms.Keys key, IntPtr pWnd)
        {
            return false;
        }

        public override bool KeyUp(System.Windows.Forms.Keys key, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonDblClk(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonDown(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonUp(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool MouseMove(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool MouseWheel(long detal, IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonDown(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonUp(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }

        #endregion  无用抽象方法

        /// <summary>
        /// 进行该窗口的局部参数初始化
        /// </summary>
        /// <param name="sampleinfo"></param>
        /// <returns></returns>
        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            // Reports success without preparing anything for the sample.
            return true;
        }

        public override void SyncReceiveOperateID(Display.Command cmd)
        {

        }

        public override bool EndSample()
        {
            return base.EndSample();
        }

        /// <summary>
        /// 设置风格并通知UI改变整体风格
        /// </summary>
        /// <param name="param"></param>
        public override void SetStyleParam(Display.StyleParamter param)
        {
            // The base call runs first, so the m_CurrentStyle passed on is the one in effect after
            // it. A chat whose parent is not a HopkinsonBarControl only updates its own style.
            base.SetStyleParam(param);
            HopkinsonBarControl hopkinsonbarControl = m_Parent as HopkinsonBarControl;
            if(null != hopkinsonbarControl)
            {
                hopkinsonbarControl.MainPanel.ResetStyle(m_CurrentStyle);
            }
        }

        /// <summary>
        /// 重置风格并通知UI进行风格改变
        /// </summary>
        public override void ReSetStyleParam()
        {
            // Same order as SetStyleParam: reset the base style, then push m_CurrentStyle to the
            // panel.
            base.ReSetStyleParam();
            HopkinsonBarControl hopkinsonbarControl = m_Parent as HopkinsonBarControl;
            if (null != hopkinsonbarControl)
            {
                hopkinsonbarControl.MainPanel.ResetStyle(m_CurrentStyle);
            }
        }
        #endregion  硬要继承的抽象方法
    }

}
