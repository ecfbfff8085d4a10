/*
 * Hosts the sound statistic MainPanel as the content of a chart control and passes the chart's
 * life cycle on to it. Init gathers the time area and the signals and hands them to the panel.
 * SetTimeArea, CloseChat, SaveLayOut and LoadLayOut each call the base class first and then
 * forward to the panel. SoundStatChat is the matching chat: it draws nothing, handles no command,
 * query or input, and only relays style changes to its parent SoundStatControl.
 */
using System;
using System.Xml;
using Display;
using Algorithm;

namespace ViewControl
{
    public class SoundStatControl : WpfControl
    {
        private MainPanel m_MainPanel;

        public SoundStatControl()
        {
            m_MainPanel = new MainPanel();
            Content = m_MainPanel;
        }

        /// <summary>
        /// Starts the panel at its first step over the preview's time area, offering the signals of
        /// the chart's input types: from the active run in analysis, else from the online query.
        /// The busy tip of a calculation is shown as the wait cursor.
        /// </summary>
        public void Init()
        {
            // Both times stay 0 when no preview is attached.
            double startTime = 0, endTime = 0;
            if (m_DataPreView != null)
            {
                var area = m_DataPreView.GetTimeArea();
                startTime = area.StartTime;
                endTime = area.EndTime;
            }
            var lstSignal = new System.Collections.Generic.List<Signal>();
            // In analysis mode with a project, the active run is searched. Otherwise the online
            // query is used, and if that is null the list stays empty.
            ILookupSignal querySignal = m_IsAnalysis && m_Project != null ? m_Project.GetActiveIRun() : m_OnlineSignalQuery;
            if (querySignal != null)
            {
                querySignal.FindSignal(GetSupportSignalType(), ref lstSignal, true, false);
            }
            // The first callback ignores its tip and success arguments and only sets the wait
            // cursor. The second restores the default cursor.
            m_MainPanel.Init(lstSignal,
                (tip, isSuccess) => Cursor = System.Windows.Forms.Cursors.WaitCursor,
                () => Cursor = System.Windows.Forms.Cursors.Default, startTime, endTime);
        }

        public override void SetTimeArea(PreviewInfo info)
        {
            // The panel gets the preview's time area after the base has taken the new info, not
            // the values from info directly.
            base.SetTimeArea(info);
            if (m_DataPreView != null)
            {
                var preiew = m_DataPreView.GetTimeArea();
                m_MainPanel.ChangeTimeArea(preiew.StartTime, preiew.EndTime);
            }
        }

        public override void CloseChat()
        {
            base.CloseChat();
            if (m_MainPanel != null)
            {
                // Disposes the panel created in the constructor, after the base has closed.
                m_MainPanel.Dispose();
            }
        }

        public override void SaveLayOut(XmlElement element, int containerHeight, int containerWidth, ReplaceOnlineSignalInfo replaceInfo)
        {
            base.SaveLayOut(element, containerHeight, containerWidth, replaceInfo);
            // The panel writes into the same element as the base layout.
            m_MainPanel.SaveLayOut(element);            
        }

        public override bool LoadLayOut(XmlNode node, int containerHeight, int containerWidth)
        {
            // The result is the base's alone. The panel's load does not change it.
            var ret = base.LoadLayOut(node, containerHeight, containerWidth);
            m_MainPanel.LoadLayOut(node);
            return ret;
        }

        public void SetSytleParam(StyleParamter styleParamter)
        {
            m_MainPanel.SetStyleParam(styleParamter);
        }
    }

    class SoundStatChat : Chat
    {
        public override void DrawAllLine(System.Drawing.Graphics graph)
        {
           
        }

        /// <summary>
        /// Returning false here and in the input handlers below reports every command, query and
        /// mouse or key event as not handled.
        /// </summary>
        public override bool ReceiveOperateID(Command cmd)
        {
            return false;
        }

        public override void SyncReceiveOperateID(Command cmd)
        {
            
        }

        public override bool Query(QueryCommand querycmd)
        {
            return false;
        }

        public override void SaveLayOut(System.Xml.XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
            
        }

        public override void LoadLayOut(System.Xml.XmlNode node, IFindSignal findsignal = null, ISignalInfoQuery query = null)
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

        public override bool LButtonDown(System.Drawing.Point point, IntPtr pWnd)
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

        public override bool LButtonDblClk(System.Drawing.Point point, IntPtr pWnd)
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

        public override bool LButtonUp(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool KeyDown(System.Windows.Forms.Keys key, IntPtr pWnd)
        {
            return false;
        }

        public override bool KeyUp(System.Windows.Forms.Keys key, IntPtr pWnd)
        {
            return false;
        }

        public override void ReSetStyleParam()
        {
            base.ReSetStyleParam();
            // Sends the current style after the reset, so the panel follows both set and reset.
            // The parent must be a SoundStatControl for the cast to yield an object.
            if (m_Parent != null) (m_Parent as SoundStatControl).SetSytleParam(base.m_CurrentStyle);
        }

        public override void SetStyleParam(StyleParamter param)
        {
            base.SetStyleParam(param);
            if (m_Parent != null) (m_Parent as SoundStatControl).SetSytleParam(param);
        }

    }
}
