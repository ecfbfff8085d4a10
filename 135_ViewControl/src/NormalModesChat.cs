/*
 * A Chat subclass that draws only a background cleared to the panel colour and ignores layout,
 * word-data and input handling. Queries and commands always report true; every key and mouse
 * handler returns false, as do SaveWordData and LoadWordData. When its m_Parent is a
 * NormalModesControl, it forwards sample preparation and style changes to that control's
 * MainPanel.
 */
using System.Drawing;
using System.Windows.Forms;
using Algorithm;
using ZalneBex;
using ObdeVio;
using Display;
using PreviewControl;
using System;
using System.Xml;

namespace ViewControl
{
    #region 通用模块分析图表
    class NormalModesChat : Chat
    {
        public override void CloseChat()
        {
        }

        public override void DrawAllLine(Graphics graph)
        {
            // Nothing but the current style's panel colour is drawn.
            graph.Clear(m_CurrentStyle.ClrChartPanel);
        }

        /// <summary>
        /// Every query is reported as handled, whatever its command.
        /// </summary>
        public override bool Query(QueryCommand cmd)
        {
            return true;
        }

        public override bool ReceiveOperateID(Command cmd)
        {
            return true;
        }

        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
        }

        public override void LoadLayOut(System.Xml.XmlNode chatnode, IFindSignal findSignal = null, ISignalInfoQuery siQuery = null)
        {
        }

        public override bool SaveWordData(string strPath)
        {
            return false;
        }

        public override bool LoadWordData(string strPath)
        {
            return false;
        }

        /// <summary>
        /// This and the other key and mouse handlers below all return false for every input.
        /// </summary>
        public override bool KeyDown(Keys key, IntPtr pWnd)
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

        public override bool MouseWheel(long detal, IntPtr pWnd)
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
         
        /// <summary>
        /// The base class is not called; preparation is forwarded to the parent's MainPanel only
        /// for a NormalModesControl parent, and the result is always true.
        /// </summary>
        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            if (m_Parent is NormalModesControl)
            {
                (m_Parent as NormalModesControl).MainPanel.PrepareSampleChart(sampleinfo);
            }

            return true;
        }

        public override void SyncReceiveOperateID(Command cmd)
        {
        }


        public override bool EndSample()
        {
            bool ret = base.EndSample();
            return ret;
        }

        public override void ReSetStyleParam()
        {
            // The base reset runs first, and m_CurrentStyle as it stands after that call is what
            // MainPanel receives.
            base.ReSetStyleParam();
            if (m_Parent is NormalModesControl)
            {
                (m_Parent as NormalModesControl).MainPanel.ResetStyle(m_CurrentStyle);
            }
        }

        public override void SetStyleParam(StyleParamter param)
        {
            // Same order as ReSetStyleParam: base first, then the current style is passed on to
            // the parent's MainPanel.
            base.SetStyleParam(param);
            if (this.m_Parent is NormalModesControl)
            {
                (this.m_Parent as NormalModesControl).MainPanel.ResetStyle(this.m_CurrentStyle);
            }
        }
    }
    #endregion
}
