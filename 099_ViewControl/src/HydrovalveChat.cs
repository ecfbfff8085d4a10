/*
 * Keeps one ExpermentParam for the hydrovalve view and persists it with the layout. The parameter
 * view sends command 560 with new values, which ReceiveOperateID stores, and asks for them back
 * with query 82, which Query answers from the same field. SaveLayOut writes those values, the
 * panel's selected signals and its calculation results under a MiddleData element. LoadLayOut
 * reads them back, pushes them into the panel and makes the view reload. Style changes flow from
 * the host event into HydrovalveDefine and the panel, while the mouse, keyboard and Word handlers
 * report nothing as handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Algorithm;
using System.Drawing;
using ObdeVio;
using System.Xml;
using Display;
using System.Windows.Forms;

namespace ViewControl
{
    public class HydrovalveChat : Chat
    {
        public HydrovalveView HydrovalveView;
        public MainPanel mp;
        /// <summary>
        /// Holds the last parameters received or loaded; while it is null, Query returns null and
        /// SaveLayOut writes no parameter elements.
        /// </summary>
        ExpermentParam experParam;
        public HydrovalveChat()
        {
            // Subscribed here and removed in CloseChat, so each chat must be closed to drop its
            // handler.
            EventSetProjectInfoWindowStyle += new Action<Display.StyleParamter>(this.SetStyleParam);
        }
        public override void ReSetStyleParam()
        {
            base.ReSetStyleParam();
            // The base reset comes first, then the current style is re-applied through
            // SetStyleParam so that HydrovalveDefine and the panel follow it.
            SetStyleParam(GetSytleParam());
        }

        public override void SetStyleParam(Display.StyleParamter param)
        {
            // The shared static style is updated before the base and the panel, and the panel is
            // skipped while mp is still null.
            HydrovalveDefine.StyleParam = param;
            base.SetStyleParam(param);
            if (mp != null)
            {
                mp.ChangeStyle(param);
            }
        }


        public override void DrawAllLine(Graphics graph)
        {
            // Drawing only clears the surface to the chart panel colour of the current style.
            graph.Clear(m_CurrentStyle.ClrChartPanel);
        }
        /// <summary>
        /// 接收用户操作
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public override bool ReceiveOperateID(Command cmd)
        {
            int nID = cmd.m_OperateID;
            switch (nID)
            {
                case 560://参数更改
                    // Payloads of any other type are ignored and the stored value is kept; the
                    // call reports handled either way.
                    ExpermentParam param = cmd.m_wParam as ExpermentParam;
                    if (param != null)
                    {
                        experParam = param;
                    }
                    break;
            }
            return true;
        }
        public override void SyncReceiveOperateID(Command cmd)
        {
        }
        /// <summary>
        /// 处理接收的消息
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public override bool Query(QueryCommand cmd)
        {
            int nID = cmd.m_OperateID;
            switch (nID)
            {
                case 82://参数查询
                    // Hands back the stored object itself, which is null when nothing has been set
                    // or loaded.
                    cmd.m_wParam = experParam;
                    break;
            }
            return true;
        }
        public override void CloseChat()
        {
            base.CloseChat();
            EventSetProjectInfoWindowStyle -= new Action<Display.StyleParamter>(this.SetStyleParam);

        }

        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
            // Everything goes into one MiddleData child of node, which LoadLayOut looks up by that
            // name.
            XmlElement document = node.OwnerDocument.CreateElement("MiddleData");
            if (experParam != null)
            {
                document.AddChild("ExperType", (int)experParam.Type);
                document.AddChild("Bias", experParam.Bias);
                // DeltaI is written under the element name Frequency, and LoadLayOut reads it back
                // from there.
                document.AddChild("Frequency", experParam.DeltaI);
                document.AddChild("RailValue", experParam.RailValue);
                document.AddChild("ExperTypeName", experParam.ExperTypeName);
            }
            var selLst = mp.SelectSignalInfo;
            if (selLst != null)
            {

                StringBuilder signals = new StringBuilder();
                foreach (var value in selLst)
                {
                    // Each signal adds three comma-separated fields; for example, two signals give
                    // "R1,S1,0,R2,S2,1," before the trailing comma is cut.
                    signals.AppendFormat("{0},{1},{2},", value.RunSerialNumber, value.SerialNumber, value.SignalType);
                }
                // Removing the last character drops the trailing comma; an empty list stays empty
                // and writes an empty element.
                signals = signals.Length > 0 ? signals.Remove(signals.Length - 1, 1) : signals;
                document.AddChild("SelectSignalInfo", signals.ToString());
            }
            var calRes = mp.GetCalResult();
            if (calRes != null && calRes.Count > 0)
            {
                StringBuilder str = new StringBuilder();

                foreach (var value in calRes)
                {
                    // Results are joined with '-'; for example, 1.5 and 2 give "1.5-2" once the
                    // final dash is removed. The Count check above keeps Remove away from an empty
                    // builder.
                    str.Append(value + "-");
                }
                str.Remove(str.Length - 1, 1);
                document.AddChild("CalResult", str.ToString());
            }
            node.AppendChild(document);
        }
        /// <summary>
        /// 加载图形
        /// </summary>
        /// <param name="node"></param>
        /// <param name="findsignal"></param>
        /// <param name="query"></param>
        public override void LoadLayOut(XmlNode node, IFindSignal findsignal = null, ISignalInfoQuery query = null)
        {
            // A layout without MiddleData leaves the current parameters, the panel and the view
            // untouched.
            XmlNode document = node.SelectSingleNode("MiddleData");
            if (document == null)
            {
                return;
            }
            //参数
            experParam = new ExpermentParam();
            int type = 0;
            document.GetValue("ExperType", ref type);
            // The stored int is cast straight to ExperimentType, so it must match a member value,
            // such as 8 for Resolution.
            experParam.Type = (ExperimentType)type;
            double bias = 0;
            document.GetValue("Bias", ref bias);
            experParam.Bias = bias;
            double frequency = 0;
            document.GetValue("Frequency", ref frequency);
            experParam.DeltaI = frequency;
            double railValue = 0;
            document.GetValue("RailValue", ref railValue);
            experParam.RailValue = railValue;
            string calRes = null;
            document.GetValue("CalResult", ref calRes);
            string experTypeName = string.Empty;
            document.GetValue("ExperTypeName", ref experTypeName);
            experParam.ExperTypeName = experTypeName;
            string selLstStr = null;
            document.GetValue("SelectSignalInfo", ref selLstStr);

            List<SignalInfo> selLst = new List<SignalInfo>();
            if (!string.IsNullOrEmpty(selLstStr))
            {
                var nameStrLst = selLstStr.Split(',');
                // Fields are consumed three at a time, in the order SaveLayOut wrote them: run
                // serial, serial, then signal type.
                for (int i = 0; i < nameStrLst.Length; i = i + 3)
                {
                    SignalInfo info = new SignalInfo(null);
                    info.RunSerialNumber = nameStrLst[i];
                    info.SerialNumber = nameStrLst[i + 1];
                    info.SignalType = nameStrLst[i + 2].ToInt();
                    selLst.Add(info);
                }
            }
            // The panel is reset, and the selected signals applied, only when a CalResult element
            // was present; IsLoad is true just for that reset.
            if (calRes != null)
            {
                mp.IsLoad = true;
                var calResLst = calRes.Split('-').ToList();
                mp.SelectSignalInfo = selLst;
                mp.ResetParam(experParam, calResLst);
                mp.IsLoad = false;
            }
            if (HydrovalveView != null)
            {
                // The view re-queries the chat with query 82 after the new parameters are in
                // place, so its controls show the loaded values.
                HydrovalveView.ResetParam();
            }
        }
        /// <summary>
        /// 加载Word
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public override bool LoadWordData(string strPath)
        {
            // Word data is not supported; both loading and saving report false.
            return false;
        }
        public override bool SaveWordData(string strPath)
        {
            return false;
        }
        #region 鼠标操作
        /// <summary>
        /// None of the pointer or key handlers consume input; each one returns false.
        /// </summary>
        public override bool LButtonDown(Point point, IntPtr pWnd)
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

        public override bool LButtonDblClk(Point point, IntPtr pWnd)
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

        public override bool LButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool KeyDown(Keys key, IntPtr pWnd)
        {
            return false;
        }

        public override bool KeyUp(Keys key, IntPtr pWnd)
        {
            return false;
        }
        #endregion
    }
}
