/*
 * Registers the speed and mileage chart as a plugin and builds its parts: a SpeedMileControl
 * hosting a recorder chart, a SpeedMileView panel holding the recorder's own parameter view, and a
 * SpeedMileChat. SpeedMileChat paints only its background and passes refresh, commands, queries,
 * closing and layout saving and loading to the recorder chart's chat. Mouse and key input is not
 * handled and returns false.
 */
using System;
using System.Collections.Generic;
using Display;
using System.Xml;
using ObdeVio;
using Algorithm;
using Common;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using Channel;
using System.Xml.Serialization;
using System.Windows.Threading;

namespace ViewControl
{
    [ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public ChatPlugin()
        {
            // The name ID is also the text ID SpeedMileControl uses for the recorder chart's
            // title.
            ChatNameID = 51701;
            ChatShortName = "SpeedMile";
            ChatGUID = "D8578AE7-33A4-40F2-9375-E8E0DF76ABB4";
        }

        public override void GetBaseControl(int width, int height, List<string> projectParam, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            SpeedMileControl baseElement = new SpeedMileControl(m_MainController);
            // The control starts at 70% of the width and 80% of the height using integer division;
            // for example, 1000 by 600 gives 700 by 480.
            baseElement.Size = new System.Drawing.Size(width * 7 / 10, height * 8 / 10);
            baseControl = baseElement;
            paramControl = new SpeedMileView();
            (paramControl as SpeedMileView).AddRecorderView(baseElement.m_RecorderView);
            SpeedMileChat chat = new SpeedMileChat();
            // SetRecorderChat must run before any forwarded call, since those methods use
            // m_RecorderChat directly.
            chat.SetRecorderChat(baseElement.m_RecorderChart.GetChat());
            InitBaseControl(baseControl, paramControl, chat, projectParam, node, isProjectChat);
            // Init runs last and passes the control's analysis flag, preview and project to the
            // recorder chart and MainPanel.
            baseElement.Init();
        }
    }

    /// <summary>
    /// 速度里程统计视图图
    /// </summary>
    class SpeedMileChat : Chat
    {

        /// <summary>
        /// 记录仪统计Chat
        /// </summary>
        private Chat m_RecorderChat;

        public void SetRecorderChat(Chat chat)
        {
            m_RecorderChat = chat;
        }


        public override void RefreshChat()
        {
            base.RefreshChat();
            // Refreshes this chat first and then the recorder chat it contains.
            m_RecorderChat.RefreshChat();
        }

        public override void DrawAllLine(Graphics graph)
        {
            // Only the panel background is painted; all plotting is left to the recorder chart.
            graph.Clear(m_CurrentStyle.ClrChartPanel);
        }


        public override bool ReceiveOperateID(Command cmd)
        {
            // Commands and queries are answered by the recorder chat, and its result is returned
            // unchanged.
            bool bRet = m_RecorderChat.ReceiveOperateID(cmd);
            return bRet;
        }

        /// <summary>
        /// Synchronized commands are ignored.
        /// </summary>
        public override void SyncReceiveOperateID(Command cmd)
        { }

        public override bool Query(QueryCommand querycmd)
        {
            bool bRet = m_RecorderChat.Query(querycmd);
            return bRet;
        }

        public override void CloseChat()
        {
            base.CloseChat();
            // Closing this chat also closes the recorder chat.
            m_RecorderChat.CloseChat();
        }

        public override void ReSetStyleParam()
        {
            base.ReSetStyleParam();
        }

        /// <summary>
        /// 保存布局用来存储图当前情景
        /// </summary>
        /// <param name="node"></param>
        /// <param name="replaceInfo"></param>
        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
            // Layout is saved and restored entirely by the recorder chat; this chat adds nothing
            // of its own to the node.
            m_RecorderChat.SaveLayOut(node, replaceInfo, bSaveData, bWordSave);
        }

        /// <summary>
        /// 加载布局用来加载图当前情景
        /// </summary>
        /// <param name="node"></param>
        public override void LoadLayOut(XmlNode node, IFindSignal findsignal = null, ISignalInfoQuery query = null)
        {
            m_RecorderChat.LoadLayOut(node, findsignal, query);
        }

        public override bool SaveWordData(string strPath)
        {
            // Saving and loading report data is not done here and reports false.
            return false;
        }

        public override bool LoadWordData(string strPath)
        {
            return false;
        }

        public override bool LButtonDown(System.Drawing.Point point, IntPtr pWnd)
        {
            // All input overrides return false, leaving mouse and key events unhandled by this
            // chat.
            return false;
        }

        public override bool RButtonDown(System.Drawing.Point point, System.IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonUp(System.Drawing.Point point, System.IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonDblClk(System.Drawing.Point point, System.IntPtr pWnd)
        {
            return false;
        }

        public override bool MouseMove(System.Drawing.Point point, System.IntPtr pWnd)
        {
            return false;
        }

        public override bool MouseWheel(long detal, System.IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonUp(System.Drawing.Point point, System.IntPtr pWnd)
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
    }
}
