/*
 * A chart that stands in the experiment view without drawing, input handling, layout saving or
 * loading of its own: those overrides do nothing and return false, except MouseMove, which returns
 * true. It only passes the end of a recalculation and style changes on to its parent, which it
 * treats as an ExperimentControl.
 */
using System;
using Display;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Algorithm;
using System.Collections.Generic;
namespace ViewControl
{
    class ExperimentChat : Display.Chat
    {
        public override void DrawAllLine(Graphics graph)
        {

        }

        public override bool ReceiveOperateID(Display.Command cmd)
        {

            bool bres = false;
            return bres;
        }

        public override void SyncReceiveOperateID(Display.Command cmd)
        {


        }

        public override bool Query(Display.QueryCommand querycmd)
        {

            return false;
        }


        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)//保存视图中容器信息
        {

        }

        public override void LoadLayOut(XmlNode node, IFindSignal findsignal = null, ISignalInfoQuery query = null)//读取xml文件布局，加载容器信息
        {

        }

        public override bool SaveWordData(string strPath)//保存图元
        {

            return false;
        }

        public override bool LoadWordData(string strPath)//加载图元
        {

            return false;
        }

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

            // The one input handler that reports the event as handled.
            return true;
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


        /// <summary>
        /// The base recalculation end runs first, then the parent is told; the parent must be an
        /// ExperimentControl, since the as cast yields null for any other parent.
        /// </summary>
        public override void EndReCal(List<string> ListRunNumber)
        {
            base.EndReCal(ListRunNumber);
            if (m_Parent != null)
            {
                (m_Parent as ExperimentControl).CalEnd();
            }
        }


        /// <summary>
        /// After the base reset, the parent gets m_CurrentStyle rather than a passed value.
        /// </summary>
        public override void ReSetStyleParam()
        {
            base.ReSetStyleParam();
            if (m_Parent != null)
                (m_Parent as ExperimentControl).SetSytleParam(m_CurrentStyle);
        }

        /// <summary>
        /// The base class takes the style first, then the same object goes to the parent so the
        /// parent applies it as well.
        /// </summary>
        public override void SetStyleParam(StyleParamter param)
        {
            base.SetStyleParam(param);
            if (m_Parent != null)
            {
                (m_Parent as ExperimentControl).SetSytleParam(param);
            }
        }

        public override void RefreshChat()
        {

        }
    }
}
