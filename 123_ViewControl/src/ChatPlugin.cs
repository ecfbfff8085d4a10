/*
 * Plugs a model-parameter view into the host's chart framework. The constructor fixes the plugin's
 * numeric ID, short name and GUID. GetBaseControl builds the WPF parameter control and its view,
 * sizes the control from the given area, and passes both with a ModelChat to InitBaseControl. It
 * then hands the project and the view to the control's main panel. ModelChat is the chart half of
 * the pair: it paints only the background and answers each query, input and layout call with a
 * fixed result, so the visible work is done by the WPF panel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Xml;
using Algorithm;
using Display;
using FenbeVel;

namespace ViewControl
{
    [ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public ChatPlugin()
            : base()
        {
            ChatNameID = 31301;
            ChatShortName = "ModelParam";
            ChatGUID = "EC30985A-CF53-4E91-A3C4-56BF64C173A6";
        }

        /// <summary>
        /// Returns the control pair through out parameters. The base control gets 70% of the width
        /// and 80% of the height, computed in integers with the multiplication first. A 1000 by 600
        /// area gives 700 by 480, and a width of 15 gives 105 / 10 = 10.
        /// </summary>
        public override void GetBaseControl(int width, int height, List<string> projectParam, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            var C = new ModelParamView();
            paramControl = C;

            var param = new ModelParamControl();
            baseControl = param;
            baseControl.Size = new Size(width * 7 / 10, height * 8 / 10);

            ModelChat chat = new ModelChat();

            // 将CommonControl相关内容放在Init
            InitBaseControl(baseControl, paramControl, chat, projectParam, node, isProjectChat);

            // This call is where the panel builds its shape manager and links the view back to
            // itself, so the view has no panel or data context until it runs.
            param.m_MainPanel.SetParam(GetIProject(), C);
        }
    }

    class ModelChat : Chat
    {
        public override void DrawAllLine(System.Drawing.Graphics graph)
        {
            // Fills the whole surface with the style's panel colour; nothing else is drawn on the
            // chart side.
            graph.Clear(m_CurrentStyle.ClrChartPanel);
        }

        public override bool Query(QueryCommand cmd)
        {
            return false;
        }

        public override bool ReceiveOperateID(Command cmd)
        {
            return false;
        }

        public override void RefreshChat()
        {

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
            // Of the mouse and key handlers in this class, only a left-button press returns true;
            // the rest return false.
            return true;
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

        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            return true;
        }

        public override void SyncReceiveOperateID(Command cmd)
        {

        }

        public override void ReSetStyleParam()
        {
            base.ReSetStyleParam();
            // Runs after the base method, so the panel colour is read from m_CurrentStyle as the
            // base call left it.
            ElriTix.GetColorBrush(m_CurrentStyle.ClrChartPanel);
        }

        public override void SetStyleParam(StyleParamter param)
        {
            base.SetStyleParam(param);
            // Same order as ReSetStyleParam: the base call first, then the panel colour.
            ElriTix.GetColorBrush(m_CurrentStyle.ClrChartPanel);
        }

        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
        }

        public override void LoadLayOut(XmlNode node, IFindSignal findsignal = null, ISignalInfoQuery query = null)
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
    }

}
