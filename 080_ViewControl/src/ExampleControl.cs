/*
 * Hosts ExampleChat and answers its queries about the current view. GetTimeArea and
 * GetYellowLinePos read from m_DataPreView and fall back to zeros when there is none. When the
 * preview window changes, SetTimeArea passes it to the base class and then makes the chat re-read
 * the window for every curve. ChatPlugin builds the host control, an ExampleView parameter panel
 * and a live-mode ExampleChat, and hands all three to InitBaseControl.
 */
using System.Collections.Generic;
using Display;
using Algorithm;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ViewControl
{
      public class ExampleControl:BaseControl
    {
          public ExampleControl()
          {
              m_CanExportToWord = true;
          }
            #region 图形处理的事件

            /// <summary>
            /// 添加或删除信号
            /// </summary>
            /// <param name="signalInfo"></param>
            public override void ChangeSelectLine(SignalInfo signalInfo)
            {
                DelOrAndLine(signalInfo);
            }

            #endregion

            #region 黄线


            public double GetYellowLinePos()
            {
                // Without a preview, the yellow line is at time 0, and the chat passes that on to
                // each analysis curve.
                double yellowLinePos = 0;
                if (m_DataPreView != null)
                {
                    yellowLinePos = m_DataPreView.GetYellowLinePos();
                }
                return yellowLinePos;
            }
          public void GetTimeArea(out int instantIndex, out double useBeginTime, out double userEndTime)
            {
                // Out parameters must be assigned on every path, so they are zeroed first; the
                // zeros remain when no preview exists.
                instantIndex = 0;
                useBeginTime = 0;
                userEndTime = 0;
                if (m_DataPreView != null)
                {
                   PreviewInfo previewInfo = m_DataPreView.GetTimeArea();
                   instantIndex = previewInfo.InstantIndex;
                   useBeginTime = previewInfo.StartTime;
                   userEndTime = previewInfo.EndTime;
                }
            }
            /// <summary>
            /// 设置resize后,当前显示区
            /// </summary>
            /// <param name="previewInfo"></param>
            public override void SetTimeArea(PreviewInfo previewInfo)
            {
                // The base class runs first, then the chat reloads. The chat pulls the window back
                // through GetTimeArea rather than receiving previewInfo.
                base.SetTimeArea(previewInfo);

                Chat chat = GetChat();

                if (chat != null)
                {
                    (chat as ExampleChat).SetAllLinesTimeArea();
                }

            }
            #endregion
            protected override void InitPopMenu()
            {
                base.InitPopMenu();
                // In Word or analysis mode, the menu built by the base class is replaced by a
                // fresh ContextMenuStrip. SetMenuForExport then sets it up with ToBmpInWord as its
                // action.
                if (m_IsRunInWord || m_IsAnalysis) // 删除视图显示报告
                {
                    ContextMenuStrip popMenu = new ContextMenuStrip();
                    m_ViewPopMenu = popMenu;
                    // Hooked to MouseDown despite the handler's name, so a press on empty menu
                    // space closes the menu.
                    m_ViewPopMenu.MouseDown += ContextMenus_MouseUp;
                    SetMenuForExport(10005, "10505", ToBmpInWord);
                }

            }
            /// <summary>
            /// 点击菜单空白处(不在菜单项上)时关闭菜单
            /// </summary>
            private void ContextMenus_MouseUp(object sender, MouseEventArgs e)
            {
                ContextMenuStrip menu = sender as ContextMenuStrip;
                // GetItemAt returns null when the point lies on no item; presses on items are left
                // to the items.
                if (menu != null && menu.GetItemAt(e.Location) == null)
                {
                    menu.Close();
                }
            }

    }
    [ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
               public ChatPlugin()
        {
            // 分析报告窗口区分
            ChatNameID = 30201;

            // 窗口的短名称，用于给分析文件的每个窗口追加固定的名称
            ChatShortName = "Example";

            // 窗口对应的插件ID，用于分析报告工程文件的加载，由于有了UNLOAD和LOAD按钮，可以拆成两个项目
            ChatGUID = "042ef801-dcb7-4046-b327-c2d83bc99077";
        }
        /// <summary>
        /// 获取窗口内控件句柄
        /// </summary>
        /// <param name="nWidth">控件初始化宽度</param>
        /// <param name="nHeight">控件初始化高度</param>
        /// <param name="projectParam">工程参数 </param>
        /// <param name="node"></param>
        /// <param name="isProjectChat"></param>
        /// <param name="baseControl"></param>
        /// <param name="paramControl"></param>
        /// <returns></returns>
        public override void GetBaseControl(int nWidth, int nHeight, List<string> projectParam, System.Xml.XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            baseControl = new ExampleControl();
            paramControl = new ExampleView();
            // Passing false selects ExampleChat's live-signal load path rather than the
            // stored-array path.
            InitBaseControl(baseControl, paramControl, new ExampleChat(false), projectParam, node, isProjectChat);
        }
    }
}
