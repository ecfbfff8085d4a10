/*
 * A chart panel that holds a FatigueTestModel and a MainPanel but draws nothing itself, only
 * clearing its canvas to the style's panel colour. Query 84 hands out the model. Layout saving and
 * loading store the model's settings in one child XML element. Refreshes and style changes are
 * passed on to the MainPanel. Every keyboard and mouse override returns false, so input is left to
 * other handlers. Both public fields must be assigned before refresh, layout or style calls,
 * because those calls dereference them without checks.
 */
using Algorithm;
using ObdeVio;
using FenbeVel;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Display;

namespace ViewControl
{
    /// <summary>
    /// 疲劳试验曲线图类
    /// </summary>
    class FatigueTestChat : Chat
    {

        #region 常量
        /// <summary>
        /// 布局参数
        /// </summary>
        private const string XML_ChatParam = "FatigueTestModel";
        #endregion


        /// <summary>
        /// Must be set before use: Query, SaveLayOut, LoadLayOut and RefreshChat read it directly.
        /// </summary>
        public FatigueTestModel m_FatigueTestModel;
        /// <summary>
        /// Must be set before use: RefreshChat, LoadLayOut and both style methods call into it.
        /// </summary>
        public MainPanel m_MainPanel;

        #region 重绘画布

        public override void DrawAllLine(System.Drawing.Graphics graph)
        {
            graph.Clear(m_CurrentStyle.ClrChartPanel);
        }

        #endregion

        #region 功能处理

        /// <summary>
        /// The result stays false even for operation 84, because the model goes back to the caller
        /// through querycmd.m_wParam, not through the return value.
        /// </summary>
        public override bool Query(Display.QueryCommand querycmd)
        {
            bool bProcessed = false;
            int operateID = querycmd.m_OperateID;
            switch (operateID)
            {
                case 84:
                    querycmd.m_wParam = m_FatigueTestModel;
                    break;
            }
            return bProcessed;
        }

        public override bool ReceiveOperateID(Display.Command cmd)
        {
            bool bProcessed = false;
            int operateID = cmd.m_OperateID;
            switch (operateID)
            {
                // Operation 0 counts as handled only when its parameter is an int; no state
                // changes either way.
                case 0:
                    if (cmd.m_wParam is int)
                    {
                        bProcessed = true;
                    }
                    break;
            }
            return bProcessed;
        }

        #endregion

        #region 刷新画布
        public override void RefreshChat()
        {
            base.RefreshChat();
            // The base refresh runs first; the result view is refreshed as well only when it
            // exists and the model's IsLast flag is true.
            if (m_MainPanel.resultView != null && m_FatigueTestModel.IsLast)//进入某个试样结果视图
            {
                m_MainPanel.resultView.RefreshChat();
            }
        }

        #endregion

        #region 布局、曲线保存和读取

        public override void SaveLayOut(System.Xml.XmlElement node, Display.ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
            // The model writes its settings into a new child element whose name LoadLayOut later
            // searches for, so the two must use the same constant.
            XmlElement param = node.OwnerDocument.CreateElement(XML_ChatParam);
            m_FatigueTestModel.SaveLayOut(param);
            node.AppendChild(param);
        }

        public override void LoadLayOut(System.Xml.XmlNode chatnode, Algorithm.IFindSignal findSignal = null, Algorithm.ISignalInfoQuery siQuery = null)
        {

            XmlNode subNode = chatnode.SelectSingleNode(XML_ChatParam);
            // Without that child element the model and the main panel's groups are left as they
            // were.
            if (subNode != null)
            {
                m_FatigueTestModel.LoadLayOut(subNode);
                // Runs only after the model has actually loaded, so the main panel's groups follow
                // the loaded settings.
                m_MainPanel.ResetYBHGroup();
            }
        }

        public override bool SaveWordData(string strPath)
        {
            // Word data is neither written nor read here, and false reports that nothing was done.
            return false;
        }

        public override bool LoadWordData(string strPath)
        {
            return false;
        }

        #endregion

        #region 关闭画布
        public override void CloseChat()
        {
            base.CloseChat();
        }

        #endregion

        #region 鼠标键盘消息重载

        /// <summary>
        /// This and the other input overrides below all return false, reporting the input as not
        /// handled by this chart.
        /// </summary>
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

        public override bool RButtonDown(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonUp(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool MouseWheel(long detal, IntPtr pWnd)
        {
            return false;
        }

        #endregion

        #region 试验开始与结束
        /// <summary>
        /// 采样准备
        /// </summary>
        /// <param name="sampleinfo"></param>
        /// <returns></returns>
        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            // Sampling preparation always succeeds, since there is nothing to prepare here.
            return true;
        }

        /// <summary>
        /// 收到运行命令
        /// </summary>
        /// <param name="cmd"></param>
        public override void SyncReceiveOperateID(Display.Command cmd)
        {
        }

        /// <summary>
        /// 结束采样
        /// </summary>
        /// <returns></returns>
        public override bool EndSample()
        {
            return base.EndSample();
        }

        #endregion

        public override void SetStyleParam(StyleParamter param)
        {
            base.SetStyleParam(param);
            // The base stores the style first; the same object is then given to the main panel so
            // both draw with it.
            m_MainPanel.SetStyleParam(param);
        }

        /// <summary>
        /// 重载颜色
        /// </summary>
        public override void ReSetStyleParam()
        {
            base.ReSetStyleParam();
            // m_CurrentStyle is read after the base reset runs, so the panel gets whatever style
            // the base leaves current.
            m_MainPanel.SetStyleParam(m_CurrentStyle);
        }
    }
}
