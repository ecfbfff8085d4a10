namespace ViewControl
{
    #region 引用命名空间
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Xml;
    using Algorithm;
    using Common;
    using Display;
    #endregion

    /// <summary>
    /// Chat for the output-switch view. Every input, query and layout override is a no-op: the view
    /// keeps no layout or document data of its own, and all its behaviour lives in
    /// SwitchCliqueControl and MainPanel.
    /// </summary>
    internal class SwitchCliqueChat : Chat
    {
        #region 公共方法

        /// <summary>
        /// Nothing is drawn here; the visible content is the WPF panel hosted by
        /// SwitchCliqueControl.
        /// </summary>
        public override void DrawAllLine(Graphics graph)
        {
        }

        #region 输入命令处理函数
        public override bool ReceiveOperateID(Command cmd)
        {
            // Returning false reports the command as not handled by this chat.
            return false;
        }
        
        #endregion

        #region 同步函数指令
        public override void SyncReceiveOperateID(Command cmd)
        {
        }

        /// <summary>
        /// 接收查询
        /// </summary>
        /// <param name="querycmd"></param>
        /// <returns></returns>
        public override bool Query(QueryCommand querycmd)
        {
            // No query is answered by this view.
            return false;
        }
        #endregion

        #region 界面布局
        /// <summary>
        /// 保存布局
        /// </summary>
        /// <param name="node"></param>
        /// <param name="replaceInfo"></param>
        /// <param name="bSaveData"></param>
        /// <param name="bWordSave"></param>
        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
        }

        /// <summary>
        /// 加载布局
        /// </summary>
        /// <param name="node"></param>
        /// <param name="findsignal"></param>
        /// <param name="query"></param>
        public override void LoadLayOut(XmlNode node, Algorithm.IFindSignal findsignal = null, Algorithm.ISignalInfoQuery query = null)
        {
        }

        /// <summary>
        /// 保存文档数据信息
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public override bool SaveWordData(string strPath)
        {
            // Nothing is written, so the caller is told the save did not happen.
            return false;
        }

        /// <summary>
        /// 加载数据信息
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public override bool LoadWordData(string strPath)
        {
            // Nothing is read, so the caller is told the load did not happen.
            return false;
        }

        #endregion

        #region 响应鼠标键盘事件
        /// <summary>
        /// 鼠标左键按钮响应事件
        /// </summary>
        /// <param name="point"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public override bool LButtonDown(Point point, IntPtr pWnd)
        {
            // Mouse and keyboard overrides all return false, leaving the events unhandled here;
            // interaction goes through the WPF controls instead.
            return false;
        }
     
       

        /// <summary>
        /// 鼠标右键按钮响应事件
        /// </summary>
        /// <param name="point"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public override bool RButtonDown(Point point, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// 鼠标双击事件响应函数
        /// </summary>
        /// <param name="point"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public override bool LButtonDblClk(Point point, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// 鼠标移动事件响应
        /// </summary>
        /// <param name="point">鼠标位置</param>
        /// <param name="pWnd">鼠标所属窗口</param>
        /// <returns>鼠标移动是否响应成功</returns>
        public override bool MouseMove(Point point, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// 鼠标滚轮事件
        /// </summary>
        /// <param name="detal">滚轮增加与减少</param>
        /// <param name="pWnd">所在窗口的指针</param>
        /// <returns></returns>
        public override bool MouseWheel(long detal, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// 鼠标左键弹起事件响应
        /// </summary>
        /// <param name="point"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public override bool LButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// 键盘按键响应事件
        /// </summary>
        /// <param name="key"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public override bool KeyDown(Keys key, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// Same as KeyDown: the key is not handled by this chat.
        /// </summary>
        public override bool KeyUp(Keys key, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// 鼠标右键弹起事件响应
        /// </summary>
        /// <param name="point"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public override bool RButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }
        #endregion
        #endregion
    }
}
