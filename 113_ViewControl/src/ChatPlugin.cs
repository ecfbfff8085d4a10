/*
 * Sets up the meter chart in two hosts: a plugin that builds a chart for the main application, and
 * a COM-visible control that builds one from stored XML. ChatPlugin pairs a MeterControl with a
 * MeterView parameter panel, and the query value "IsUseNewMeterChat" chooses between MeterChatView
 * and NewMeterChatView. MeterControlAx creates its view only on load, then forwards painting and
 * resizing to it. Its save-layout menu item writes the view's current meter type back into
 * XmlData.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Display;
using ObdeVio;

namespace ViewControl
{
    public class MeterDefine
    {
        public const int CHAT_NAMEID = 3451;//Meter表
    }

    [ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public ChatPlugin()
        {
            ChatNameID = MeterDefine.CHAT_NAMEID;
            ChatShortName = "Meter";
            ChatGUID = "D3C67B6D-3359-4215-9660-E4F6A760A121";
        }

        public override void GetBaseControl(int nWidth, int nHeight, List<string> projectParam, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            // Only the exact string "0" selects the older view. Any other value, including a
            // missing one, selects NewMeterChatView and a MeterControl built with true.
            if (GetQuery().GetDataValue("IsUseNewMeterChat") == "0") {
                baseControl = new MeterControl(false);
                paramControl = new MeterView();
                // The view is bound to the window handle of the control created just above, with a
                // 300x300 starting size.
                InitBaseControl(baseControl, paramControl, new MeterChatView(baseControl.Handle, 300, 300, false), projectParam, node, isProjectChat);
            } else {
                baseControl = new MeterControl(true);
                paramControl = new MeterView();
                InitBaseControl(baseControl, paramControl, new NewMeterChatView(baseControl.Handle, 300, 300, false), projectParam, node, isProjectChat);
            }
        }
    }

    [Guid("C74E1D19-19CB-4D70-9617-9E823D146DE3")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class MeterControlAx : AxCtrl
    {
        /// <summary>
        /// Stays null until AxCtrl_Load finds nonblank XmlData, so painting and resizing do nothing
        /// until then.
        /// </summary>
        private MeterChatView chat = null;

        public MeterControlAx()
        {
            Size = new Size(300, 300);
        }

        protected override void AxCtrl_Paint(object sender, PaintEventArgs e)
        {
            if (chat != null) {
                chat.DrawAllLine(e.Graphics);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Each resize passes the new client rectangle to the view as a CHAT_RESIZE command.
            if (chat != null) { ExtFun.SendCmd(chat, (int)Display.Def.Cmd.CHAT_RESIZE, ClientRectangle, null); }
        }

        protected override void AxCtrl_Load(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(XmlData)) {
                MeterControl control;
                control = new MeterControl(false);
                // Unlike the plugin path, this view is hosted on this control's own handle and
                // gets true as its last argument.
                chat = new MeterChatView(Handle, 300, 300, true);
                control.Parent = this;
                // The MeterControl is made a child of this control before SetupForWord receives
                // the XML, the data file name and the "//LineSourceDataY" path.
                control.SetupForWord(Width, Height, XmlData, "Meter", chat, DataFileName, IsBigData, "//LineSourceDataY", 0);
                control.AddMenuOfSaveLayout(SaveLayout_Click);
            }
        }

        private void SaveLayout_Click(Object sender, EventArgs e)
        {
            // Compares the view's current meter type with the MeterType element in XmlData. For
            // example, if the view reports 2 and the XML holds 1, then "<MeterType>1</MeterType>"
            // becomes "<MeterType>2</MeterType>".
            QueryCommand qCmd = new QueryCommand((int)Def.QCmd.QUERY_GET_METER_TYPE);
            chat.Query(qCmd);
            string strMeterType = qCmd.m_wParam.ToString();

            string strXmlType = ObdeVio.ExtFun.ToXmlNode(XmlData, "//MeterType").InnerText;
            if (strMeterType != strXmlType) {
                // The swap is a plain text replacement, so the rest of XmlData is left as it was.
                XmlData = XmlData.Replace(string.Format(@"<MeterType>{0}</MeterType>", strXmlType),
                                          string.Format(@"<MeterType>{0}</MeterType>", strMeterType));
            }
        }
    }
}
