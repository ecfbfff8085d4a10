using System;
using System.Collections.Generic;
using System.Drawing;
using Display;
using System.Windows.Forms;
using Algorithm;
using System.Xml;

namespace ViewControl
{
    /// <summary>
    /// Chart placeholder for the experiment view: it draws nothing and answers false to every
    /// command, query and input event, so the base chart treats all input as unhandled.
    /// </summary>
    class LoadExperimentChat : Chat
    {
        #region override

        /// <summary>
        /// 画背景和刻度线
        /// </summary>
        /// <param name="graph"></param>
        public override void DrawAllLine(Graphics graph)
        {
        }

        /// <summary>
        /// 重画
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public override bool ReceiveOperateID(Command cmd)
        {
            // Always false, so no command ever triggers a redraw here.
            bool bRet = false;

            return bRet;
        }

        /// <summary>
        /// 阻塞重画
        /// </summary>
        /// <param name="cmd"></param>
        public override void SyncReceiveOperateID(Command cmd)
        {
            
        }

        /// <summary>
        /// 查询命令 可以在chat上来查询数据
        /// </summary>
        /// <returns></returns>
        public override bool Query(QueryCommand querycmd)
        {
            // Queries through this chart never return data.
            return false;

        }

        /// <summary>
        /// 对画板进行布局
        /// </summary>
        /// <param name="node"></param>
        /// <param name="replaceInfo">替换数据源</param>
        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
        }

        /// <summary>
        /// 加载布局文件
        /// </summary>
        /// <param name="node"></param>
        public override void LoadLayOut(XmlNode node, IFindSignal findsignal = null, ISignalInfoQuery query = null)
        {
        }

        /// <summary>
        /// 保存Word数据
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public override bool SaveWordData(string strPath)
        {
            // Word export is not supported here and always reports failure.
            return false;
        }

        /// <summary>
        /// 加载Word数据
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public override bool LoadWordData(string strPath)
        {
             return false;

        }

        #region 鼠标消息响应

        /// <summary>
        /// 单击鼠标左键
        /// </summary>
        public override bool LButtonDown(Point point, System.IntPtr pWnd)
        {
            return false;
           
        }
        /// <summary>
        /// 鼠标右键按下
        /// </summary>
        public override bool RButtonDown(Point point, System.IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// 鼠标右键弹起
        /// </summary>
        public override bool RButtonUp(Point point, System.IntPtr pWnd)
        {
            return false;

        }
        /// <summary>
        /// 鼠标左键双击
        /// </summary>
        /// <returns></returns>
        public override bool LButtonDblClk(Point point, System.IntPtr pWnd)
        {
            return false;

        }
        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <returns></returns>
        public override bool MouseMove(Point point, System.IntPtr pWnd)
        {
            return false;
        }
        /// <summary>
        ///  鼠标中间滚动
        /// </summary>
        /// <param name="detal"></param>
        /// <returns></returns>
        public override bool MouseWheel(long detal, System.IntPtr pWnd)
        {
            return false;

        }

        /// <summary>
        /// 单击鼠标左键弹起
        /// </summary>
        /// <returns></returns>
        public override bool LButtonUp(Point point, System.IntPtr pWnd)
        {
            return false;

        }
        #endregion
        #region 键盘消息响应
        /// <summary>
        /// 键盘输入的消息
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public override bool KeyDown(Keys key, System.IntPtr pWnd)
        {
            return false;

        }
        /// <summary>
        /// 键盘输入是否弹起
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public override bool KeyUp(Keys key, System.IntPtr pWnd)
        {
            return false;

        }
        #endregion

        /// <summary>
        /// 重算完成事件
        /// </summary>
        /// <param name="ListRunNumber">当前完成的RunNumber</param>
        public override void EndReCal(List<string> ListRunNumber)
        {
            // The base handles recalculation first; only then is the parent told calculation has
            // ended.
            base.EndReCal(ListRunNumber);
            // The parent is notified only when it is a LoadExperimentControl; otherwise the as
            // cast gives null and the call throws.
            if (m_Parent != null)
             ((m_Parent as LoadExperimentControl)).CalEnd();
        }

        /// <summary>
        /// 恢复默认
        /// </summary>
        public override void ReSetStyleParam()
        {
            // Restores the base defaults first so m_CurrentStyle holds the reset style before it
            // is passed to the parent.
            base.ReSetStyleParam();
            if(m_Parent!=null)
            ((m_Parent as LoadExperimentControl)).SetSytleParam(m_CurrentStyle);
        }

        /// <summary>
        /// 设置样式参数
        /// </summary>
        /// <param name="param"></param>
        public override void SetStyleParam(Display.StyleParamter param)
        {
            // Applies the style to this chart before passing the same parameters on to the parent.
            base.SetStyleParam(param);
            if (m_Parent != null)
                ((m_Parent as LoadExperimentControl)).SetSytleParam(param);
        }

        #endregion
    }
}
