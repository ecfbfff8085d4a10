/*
 * BindBeltTestChat is a Chat subclass in which every override does nothing: drawing, command
 * handling, layout and word-data save/load, and mouse and keyboard input all return false or leave
 * everything unchanged. BindBeltTestControl shows a BindBeltTestMain as its WPF content and links
 * it to a BindBeltTestView through Init. It then keeps both in step with sampling: PrepareSample
 * puts them into a sampling state, EndSample restores them, and CloseChat disposes the main
 * content. Outside analysis mode, call Init before PrepareSample or EndSample, because both use
 * the view field that Init sets.
 */
using System;
using System.Xml;
using System.Windows;
using System.Drawing;
using Display;
using Algorithm;
using ObdeVio;

namespace ViewControl
{
    public class BindBeltTestChat : Chat
    {
        public override void DrawAllLine(System.Drawing.Graphics graph)
        {
        }
        /// <summary>
        /// Reports every command as not handled, so this chat never takes part in command routing.
        /// </summary>
        public override bool ReceiveOperateID(Command cmd) { bool ok = false; return ok; }
        public override void SyncReceiveOperateID(Command cmd) { }
        public override bool Query(QueryCommand querycmd)
        {
            return false;
        }

        public override void SaveLayOut(XmlElement node, Display.ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
        }

        public override void LoadLayOut(XmlNode node, IFindSignal findsignal = null, ISignalInfoQuery query = null)
        {
        }

        public override bool SaveWordData(string strPath) { return false; }
        public override bool LoadWordData(string strPath) { return false; }
        public override bool LButtonDown(System.Drawing.Point point, IntPtr pWnd) { return false; }
        public override bool RButtonDown(System.Drawing.Point point, IntPtr pWnd) { return false; }
        public override bool RButtonUp(System.Drawing.Point point, IntPtr pWnd) { return false; }
        public override bool LButtonDblClk(System.Drawing.Point point, IntPtr pWnd) { return false; }

        public override bool MouseMove(System.Drawing.Point point, IntPtr pWnd) { return false; }

        public override bool MouseWheel(long detal, IntPtr pWnd) { return false; }

        public override bool LButtonUp(System.Drawing.Point point, IntPtr pWnd) { return false; }

        public override bool KeyDown(System.Windows.Forms.Keys key, IntPtr pWnd) { return false; }
        public override bool KeyUp(System.Windows.Forms.Keys key, IntPtr pWnd) { return false; }
    }

    public class BindBeltTestControl : WpfControl
    {
        private BindBeltTestMain m_BindBeltTestMain;
        private BindBeltTestView m_BindBeltTestView;

        private string m_RunSerialNum = "";

        /// <summary>
        /// The main content is created here and set as the WPF content, so it exists before Init or
        /// any sampling call and needs no null check in those paths.
        /// </summary>
        public BindBeltTestControl()
        {
            m_BindBeltTestMain = new BindBeltTestMain();
            base.Content = m_BindBeltTestMain;
        }

        /// <summary>
        /// Picks the signal lookup source from the mode: in analysis mode it uses the project's
        /// active run, otherwise the online signal query. It passes that source to the view
        /// together with the main content, the controller and the mode flag.
        /// </summary>
        public void Init(BindBeltTestView view)
        {
            this.m_BindBeltTestView = view;
            ILookupSignal findsignal;
            if (m_IsAnalysis)
                findsignal = m_Project.GetActiveIRun();
            else
                findsignal = m_OnlineSignalQuery;
            m_BindBeltTestView.SetParam(m_BindBeltTestMain, m_MainController, m_IsAnalysis, findsignal);
        }

        public void SetRunSerialNum(string runNum)
        {
            m_RunSerialNum = runNum;
        }

        /// <summary>
        /// In analysis mode it returns false at once and does not touch the main content or the
        /// view. Otherwise it sets the status from the sample's save flag and enables the view's
        /// buttons only when data is not being saved. It then runs the base preparation and, after
        /// that, resets the data view, returning the base result.
        /// </summary>
        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            if (m_IsAnalysis)
            {
                return false;
            }

            m_BindBeltTestMain.SetCurrentStatus(sampleinfo.m_IsSaveData);
            m_BindBeltTestView.SetBtnEnable(!sampleinfo.m_IsSaveData);
            bool ret= base.PrepareSample(sampleinfo);
            m_BindBeltTestMain.iniDataView();
            return ret;
            
        }

        /// <summary>
        /// Clears the sampling status and re-enables the buttons before the base call, so the UI is
        /// unlocked whatever the base returns.
        /// </summary>
        public override bool EndSample()
        {
            m_BindBeltTestMain.SetCurrentStatus(false);
            m_BindBeltTestView.SetBtnEnable(true);
            return base.EndSample();
        }

        /// <summary>
        /// Closes through the base first, then disposes the main content if it exists.
        /// </summary>
        public override void CloseChat()
        {
            base.CloseChat();
            if (m_BindBeltTestMain != null)
            {
                m_BindBeltTestMain.Dispose();
            }
        }
    }
}
