/*
 * Serves as the canvas of the Weapon view. It paints only the chart background, answers the
 * shared-data query with its WeaponModel, and saves or restores that model under a WeaponModel
 * child element of the layout node. The model is assigned from outside by WeaponControl.Init. Init
 * must run before LoadLayOut, because loading refreshes the main panel that Init fetches. Every
 * mouse, keyboard and message entry point returns false, and table data is neither saved nor
 * loaded.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Display;
using Algorithm;

namespace ViewControl
{
    class WeaponChat : Chat
    {
        private const string XML_WEAPONMODEL = "WeaponModel";
        private MainPanel mp;
        public WeaponModel m_WeaponModel;
        public override void DrawAllLine(Graphics graph)
        {
            // No lines are drawn; the surface is only filled with the chart panel color of the
            // current style.
            graph.Clear(m_CurrentStyle.ClrChartPanel);
        }

        /// <summary>
        /// 与视图有关的系统消息接收入口函数。
        /// 返回false则释放该事件的内存，否则注意释放。
        /// 处理该函数后，不需要再调用基类函数，该基类函数为空。
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public override bool ReceiveOperateID(Command cmd)
        {
            bool bReturn = false;
            int nMsgID = cmd.m_OperateID;

            // No message ID is handled, so the result is always false, which under the contract
            // above lets the caller free the event.
            return bReturn;
        }
        public void Init()
        {
            // Reads the parent's MainPanel; if m_Parent is not a WeaponControl, the as cast gives
            // null and this line throws.
            mp = (m_Parent as WeaponControl).MainPanel;
        }
        /// <summary>
        /// 对两个图做联动或者解除联动操作之后的其中一个图做刷新处理函数，
        /// 构造的新控件需要重载此函数
        /// </summary>
        /// <param name="cmd"></param>
        public override void SyncReceiveOperateID(Command cmd)
        {
        }

        /// <summary>
        /// 一个视图对外提供多个数据接口给外部视图功能调用。
        /// 这些接口在不同的视图功能类中有不同的要求，需要注意！！！
        /// 返回false则释放内存；reture true  注意释放内存。
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public override bool Query(QueryCommand cmd)
        {
            bool bReturn = false;
            int nMsgID = cmd.m_OperateID;
            if (nMsgID == (int)OperateID.ID_QUERY_GETSHAREDATA)
            {
                // Hands out m_WeaponModel, set by WeaponControl.Init, through the command's
                // wParam; the return value stays false whatever the ID.
                cmd.m_wParam = m_WeaponModel;
            }

            return bReturn;
        }

        #region 视图布局存储与加载

        /// <summary>
        /// 释放所有资源
        /// </summary>
        public override void CloseChat()
        {
            base.CloseChat();
        }

        /// <summary>
        /// 存储布局，以便下次直接加载，此时需要在图上存储信号
        /// 的索引信息
        /// </summary>
        /// <param name="node"></param>
        public override void SaveLayOut(XmlElement node,
            ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false,
            bool bWordSave = false)
        {
            //存储WeaponModel XML
            XmlElement m_2t1Node = node.OwnerDocument.CreateElement(XML_WEAPONMODEL);
            // The model writes its own state into the new element, which is appended to node so
            // the load below finds it by the same name.
            m_WeaponModel.SaveLayOut(m_2t1Node);
            node.AppendChild(m_2t1Node);
        }

        /// <summary>
        /// 加载布局
        /// </summary>
        /// <param name="node"></param>

        public override void LoadLayOut(XmlNode node, IFindSignal findsignal = null, ISignalInfoQuery query = null)
        {
            // 加载WeaponModel XML            
            XmlNode xnNode = node.SelectSingleNode(XML_WEAPONMODEL);                

            // SelectSingleNode returns null when the layout has no WeaponModel child, and that
            // null is passed to the model as is.
            m_WeaponModel.LoadLayOut(xnNode);
            // Rebuilds the panel UI from the loaded model; mp is set only by Init, so calling
            // LoadLayOut before Init fails here.
            mp.InitUI();
        }

        /// <summary>
        /// 刷新所有的图
        /// </summary>
        public override void RefreshChat()
        {
        }

        /// <summary>
        /// 重置GRid中所有L_MDFLine的属性，重新刷一边
        /// </summary>
        public override void ReSetStyleParam()
        {
            base.ReSetStyleParam();
        }

        /// <summary>
        /// 存储表格数据，以便快速加载
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public override bool SaveWordData(string strPath)
        {
            // Table data is not persisted: false is returned for any path, and LoadWordData below
            // does the same.
            return false;
        }

        /// <summary>
        /// 加载表格数据
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public override bool LoadWordData(string strPath)
        {
            return false;
        }
        #endregion 

        #region 鼠标键盘消息响应

        /// <summary>
        /// None of the input handlers below act; each returns false for every event.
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
