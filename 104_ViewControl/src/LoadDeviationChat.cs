/*
 * Adapts the load-deviation screen to the Chat framework. It clears the background instead of
 * drawing curves, answers query 84 by handing out the shared LoadDeviationModel, and stores that
 * model's parameters under a LoadDeviationModel XML element. The mouse and keyboard overrides all
 * return false. A refresh reaches the panel's result view only when the model is on its last step,
 * and style changes go both to the base chart and to MainPanel. m_LoadDeviationModel and
 * m_MainPanel must be assigned before any refresh, layout or style call, because those paths use
 * them without null checks.
 */
using System;
using Algorithm;
using Display;
using Common;
using ObdeVio;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;

namespace ViewControl
{
    class LoadDeviationChat:Chat
    {
        /// <summary>
        /// Name of the child element that holds the model's parameters. SaveLayOut writes it and
        /// LoadLayOut looks it up, so both must use the same name.
        /// </summary>
        private const string XML_ChatParam = "LoadDeviationModel";
        /// <summary>
        /// Query operation ID answered by returning the model in the query's m_wParam.
        /// </summary>
        private const int CMD_GetFreStyle = 84;
        /// <summary>
        /// Command ID that ReceiveOperateID accepts, but only when its wParam is an int.
        /// </summary>
        private const int CMD_AddOffCurve = 0;
        public LoadDeviationModel m_LoadDeviationModel;
        public MainPanel m_MainPanel;
        /// <summary>
        /// 绘制曲线
        /// </summary>
        /// <param name="graph"></param>
        public override void DrawAllLine( Graphics graph)
        {
            // Only fills the chart panel with the style's background colour; no lines are drawn
            // through this Graphics.
            graph.Clear(m_CurrentStyle.ClrChartPanel);
  
        }


        /// <summary>
        /// 查询命令
        /// </summary>
        /// <param name="querycmd"></param>
        /// <returns></returns>
        public override bool Query(QueryCommand querycmd)
        {
            bool bhandl = false;
            int nop = querycmd.m_OperateID;
            switch (nop)
            {
                case CMD_GetFreStyle:
                    // The caller picks the model up from m_wParam. bhandl is not changed here, so
                    // this case also returns false.
                    querycmd.m_wParam = m_LoadDeviationModel;
                    break;
            }
            return bhandl;
        }

        /// <summary>
        /// 接收命令处理
        /// </summary>
        /// <param name="cmd"></param>
        public override bool ReceiveOperateID(Command cmd)
        {
            bool bhandl = false;
            int nCode = cmd.m_OperateID;
            switch (nCode)
            {
                case CMD_AddOffCurve://切换视图
                    // Only a boxed int counts as handled. No state changes; the return value just
                    // tells the caller the command was taken.
                    if (cmd.m_wParam is int)
                    {
                        bhandl = true;
                    }
                    break;
                default:
                    break;
            }

            return bhandl;
        }

        public override void RefreshChat()
        {
            base.RefreshChat();

            // resultView exists only after the panel has shown the Result step. IsLast is true
            // only on that step, so nothing extra is refreshed while parameters are being set up.
            if (m_MainPanel.resultView != null && m_LoadDeviationModel.IsLast == true)
            {
                m_MainPanel.resultView.RefreshChat();
            }
        }
        


        /// <summary>
        /// 保存视图图形参数
        /// </summary>
        /// <param name="node"></param>
        /// <param name="replaceInfo">是否替换信号，一般为空</param>
        /// <param name="bSaveData">是否保存2维数据或波形数据，如果数据为空，所置为false</param>
        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
            // Created from node's owner document so it can be appended to node. The model fills it
            // before it is attached; replaceInfo, bSaveData and bWordSave are not used.
            XmlElement eChatParam = node.OwnerDocument.CreateElement(XML_ChatParam);
            m_LoadDeviationModel.SaveLayOut(eChatParam);
            node.AppendChild(eChatParam);
        }

        public override void LoadLayOut(XmlNode chatnode, IFindSignal findSignal = null, ISignalInfoQuery siQuery = null)
        {
            // If the element is missing, the model keeps its current parameters untouched.
            XmlNode nodeParam = chatnode.SelectSingleNode(XML_ChatParam);
            if (nodeParam != null)
            {
                m_LoadDeviationModel.LoadLayOut(nodeParam);
            }

        }


        public override bool SaveWordData(string strPath)
        {
            // Returning false tells the caller no Word data was written; LoadWordData below does
            // the same for reading.
            return false;
        }

        public override bool LoadWordData(string strPath)
        {
            return false;
        }

        public override void CloseChat()
        {
            base.CloseChat();

        }

        /*鼠标键盘操作由界面操作直接完成，就无需再响应*/
        #region 鼠标与键盘操作
        public override bool KeyDown(System.Windows.Forms.Keys key, IntPtr pWnd)
        {
            
            return false;
        }

        public override bool KeyUp(Keys key, IntPtr pWnd)
        {
           
            return false;
        }

        public override bool LButtonDblClk(Point point, IntPtr pWnd)
        {
           
            return false;
        }

        public override bool LButtonDown(Point point, IntPtr pWnd)
        {

            return false;
        }

        public override bool LButtonUp(Point point, IntPtr pWnd)
        {
           
            return false;
        }

        public override bool MouseMove(Point point, IntPtr pWnd)
        {
          
            return false;
        }

        public override bool RButtonDown(Point point, IntPtr pWnd)
        {

            return false;
        }
        public override bool RButtonUp(Point point, IntPtr pWnd)
        {

            return false;
        }
        #endregion

        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            // Always reports preparation as successful; the panel's PrepareSampleInfo is not
            // called from here.
            return true;
        }

        public override void SyncReceiveOperateID(Command cmd)
        {

 
        }

        public override bool MouseWheel(long detal, IntPtr pWnd)
        {
            return false;
        }

        public override bool EndSample()
        {
            return base.EndSample();
        }

        public override void SetStyleParam(StyleParamter param)
        {
            base.SetStyleParam(param);
            // The same parameter goes to the panel, which passes it on to its result view if one
            // has been created.
            m_MainPanel.SetStyleParam(param);
        }

        public override void ReSetStyleParam()
        {
            base.ReSetStyleParam();
            // m_CurrentStyle is read after the base call, so the panel receives whatever style the
            // base reset left in place.
            m_MainPanel.SetStyleParam(m_CurrentStyle);
        }
    }
}
