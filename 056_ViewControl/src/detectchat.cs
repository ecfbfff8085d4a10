/*
 * Adapts the generic Chat command protocol to the detection feature. Add, remove and change-signal
 * commands become DetectManage line calls, and each added signal's delete and close events are
 * subscribed, so its line is dropped when the signal goes away. Every change ends by asking the
 * parent control to repaint, and queries report the selected signals' info. Init must supply the
 * manager before commands, queries or close arrive, since those paths dereference it. Layout, word
 * data and mouse or key input are left to no-op overrides, and drawing only clears the panel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Display;
using System.Xml;
using Algorithm;
using System.Linq;
using System.Windows;


namespace ViewControl
{
    /// <summary>
    /// 检测视图
    /// </summary>
   internal class DetectChat:Chat
    {
        /// <summary>
        /// 检测管理
        /// </summary>
       private DetectManage m_DetectManage;

       #region 初始化

       /// <summary>
       /// 构造函数
       /// </summary>
       public DetectChat()
           : base()
       {

       }

       /// <summary>
       /// 初始化
       /// </summary>
       /// <param name="detectManage">检测管理</param>
       public void Init(DetectManage detectManage)
       {
           this.m_DetectManage = detectManage;
       }

       #endregion

       #region 信号操作

       /// <summary>
       /// 接收操作
       /// </summary>
       /// <param name="cmd">命令结构</param>
       /// <returns>处理返回true</returns>
       public override bool ReceiveOperateID(Command cmd)
       {
           // Returns true only for AddLine or RemoveLine commands whose parameters have the
           // expected types, and for ParamChange; every other ID, ChangeSignal included, returns
           // false.
           bool bRet = false;
           switch(cmd.m_OperateID)
           {
               case (int)ObdeVio.DHOperateID.EDHOpID_AddLine:
                   // m_wParam carries the signal and m_lParam its run serial; on a type mismatch
                   // nothing is added, but the parent is still repainted.
                   if (cmd.m_wParam is Signal && cmd.m_lParam is string)
                   {
                       bRet = true;
                       AddLine((Signal)cmd.m_wParam, (string)cmd.m_lParam);
                   }
                   Invalidate();
                   break;
               case (int)ObdeVio.DHOperateID.EDHOpID_RemoveLine:
                   if (cmd.m_wParam is Signal)
                   {
                       bRet = true;
                       RemoveLine((Signal)cmd.m_wParam);
                   }
                   Invalidate();
                   break;
               case (int)ObdeVio.DHOperateID.EDHOpID_ChangeSignal:
                   {//信号变化
                       // Here m_lParam must be a boxed bool that picks add or remove, and m_wParam
                       // maps each signal to its run serial, which only the add branch uses.
                       bool bAdd = (bool)cmd.m_lParam;
                       Dictionary<Algorithm.Signal, string> lstPSignal = cmd.m_wParam as Dictionary<Algorithm.Signal, string>;
                       if (bAdd)
                       {
                           List<Algorithm.Signal> lstAddSignal = lstPSignal.Keys.ToList();
                           foreach (Algorithm.Signal signal in lstAddSignal)
                           {
                               this.AddLine(signal, lstPSignal[signal]);
                           }
                       }
                       else
                       {
                           foreach (Algorithm.Signal signal in lstPSignal.Keys)
                           {
                               this.RemoveLine(signal);
                           }
                       }
                       Invalidate();
                   }
                   break;
               case (int)ObdeVio.DHOperateID.EDHOpID_ParamChange:
                   // Only a repaint is requested; no lines change.
                   bRet = true;
                   Invalidate();
                   break;
               case (int)ObdeVio.DHOperateID.EDHOpID_Draw:
                   break;
               case (int)ObdeVio.DHOperateID.EDHOpID_BeginSampleDbClick:
                   break;
           }
           return bRet;
       }

       /// <summary>
       /// 移除所有线
       /// </summary>
       private void RemoveAllLines()
       {
           // Each selected signal is unsubscribed before the manager empties its list, because
           // afterwards they could no longer be enumerated.
           foreach(DetectSignal signal in this.m_DetectManage.LstSelectedSignal)
           {
               UnRegisterSignalEvent(signal);
           }
           this.m_DetectManage.RemoveAllLines();
       }

       /// <summary>
       /// 添加线
       /// </summary>
       /// <param name="signal">信号</param>
       /// <param name="runSerial">运行序列号</param>
       private void AddLine(Algorithm.Signal signal, string runSerial)
       {
           if (signal == null)
           {
               return;
           }
           //是否包含
           DetectSignal detectSignal = m_DetectManage.LstSelectedSignal.Where(s => s.OSignalInfo.SerialNumber == signal.GetSerialNumber()).FirstOrDefault();
           // Duplicates are found by serial number among the selected signals, so a repeated add
           // returns here without subscribing the signal's events again.
           if (detectSignal != null)
           {
               return;
           }

           // Subscribing before the manager adds the line means a later delete or close event
           // removes the line again through RemoveLine.
           RegisterSignalEvent(signal);
           m_DetectManage.AddLine(signal, runSerial);
       }

       /// <summary>
       /// 移除线
       /// </summary>
       /// <param name="signal"></param>
       private void RemoveLine(Algorithm.Signal signal)
       {
           if (signal == null)
           {
               return;
           }

           // Removing a handler that was never added leaves the event unchanged, so a signal that
           // was never added still reaches the manager's RemoveLine.
           UnRegisterSignalEvent(signal);
           m_DetectManage.RemoveLine(signal);
       }

       /// <summary>
       /// 信号注册事件
       /// </summary>
       /// <param name="signal">信号</param>
       private void RegisterSignalEvent(Algorithm.Signal signal)
       {
           if (signal != null)
           {
               signal.EventDelSignal += new EventHandler<SignalEventArgs>(SignalDeleted);
               signal.EventSignalClosed += new EventHandler<SignalEventArgs>(SignalClosed);
           }
       }

       /// <summary>
       /// 取消信号注册事件
       /// </summary>
       /// <param name="signal">信号</param>
       private void UnRegisterSignalEvent(Algorithm.Signal signal)
       {
           if (signal != null)
           {
               // A new delegate for the same method and target compares equal, so these lines
               // remove the handlers added in RegisterSignalEvent.
               signal.EventDelSignal -= new EventHandler<SignalEventArgs>(SignalDeleted);
               signal.EventSignalClosed -= new EventHandler<SignalEventArgs>(SignalClosed);
           }
       }

       /// <summary>
       /// 信号关闭事件
       /// </summary>
       /// <param name="sender"></param>
       /// <param name="e"></param>
       void SignalClosed(object sender, SignalEventArgs e)
       {
           // A closed or deleted signal removes its own line and its subscriptions, then the
           // parent repaints.
           RemoveLine(e.datachangesignal);
           Invalidate();
       }

       void SignalDeleted(object sender, SignalEventArgs e)
       {
           RemoveLine(e.datachangesignal);
           Invalidate();
       }

       private void LineControl_m_RefreshData()
       {
           Invalidate();
       }
       #endregion

       private void Invalidate()
       {
           // Repaint requests are dropped while the chat has no parent.
           if (m_Parent != null)
           {
               m_Parent.Invalidate();
           }
       }

       public override void DrawAllLine(Graphics graph)
       {
           // Fills the whole surface with the current style's panel colour; this chat draws no
           // curve itself.
           graph.Clear(this.m_CurrentStyle.ClrChartPanel);
       }


       public override void SyncReceiveOperateID(Command cmd)
       {

       }

       /// <summary>
       /// 查询
       /// </summary>
       /// <param name="querycmd"></param>
       /// <returns></returns>
       public override bool Query(QueryCommand querycmd)
       {
           bool bRet = false;
           switch (querycmd.m_OperateID)
           {
               case (int)ObdeVio.DHQueryCmdID.EDHQCmdID_HaveSignalInfo://是否有信号
                   bRet = true;
                   // The list holds the OSignalInfo of each selected signal in LstSelectedSignal
                   // order; with no selection it is empty and the query still returns true.
                   querycmd.m_wParam = this.m_DetectManage.LstSelectedSignal.Select(s=>s.OSignalInfo).ToList();
                   break;
               case (int)ObdeVio.DHQueryCmdID.EDHQCmdID_ViewControlType://视图类型
                   bRet = true;
                   querycmd.m_wParam = true;
                   break;
               default:
                   break;
           }
           // Unknown query IDs leave m_wParam untouched and return false.
           return bRet;
       }

       /// <summary>
       /// 关闭监控表
       /// </summary>
       public override void CloseChat()
       {
           // The base close runs first, then all signal subscriptions and lines are removed.
           base.CloseChat();
           //移除所有线
           RemoveAllLines();
       }

       public override void SaveLayOut(XmlElement node, Display.ReplaceOnlineSignalInfo replaceInfo, bool isSaveData = false, bool bWordSave = false)
       {
       }

       private float[] ConvertToFloat(string v)
       {
           // Each comma-separated piece is parsed on its own, and a piece that fails to parse
           // leaves 0 in its slot, so "1,x,3" gives {1, 0, 3}.
           string[] strv = v.Split(',');
           float[] fv=new float[strv.Length];
           for (int i = 0; i < strv.Length; i++)
           {
               float.TryParse(strv[i], out fv[i]);
           }
           strv = null;
           return fv;
       }

       /// <summary>
       /// 加载布局
       /// </summary>
       /// <param name="node"></param>
       /// <param name="findSignal"></param>
       /// <param name="query"></param>
       public override void LoadLayOut(XmlNode node, IFindSignal findSignal = null, ISignalInfoQuery query = null)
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

       public override bool LButtonDown(System.Drawing.Point point, IntPtr pWnd)
       {
           // This and the other input handlers return false without acting.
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

       public override bool LButtonDblClk(System.Drawing.Point point, IntPtr pWnd)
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

       public override bool LButtonUp(System.Drawing.Point point, IntPtr pWnd)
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
       /// 重设样式参数
       /// </summary>
       public override void ReSetStyleParam()
       {
           // The base style is reset first, then the parent DetectControl resets its own style.
           base.ReSetStyleParam();
           if (m_Parent != null)
           {
               (m_Parent as DetectControl).ReSetStyleParam();
           }
       }

       /// <summary>
       /// 设置样式参数
       /// </summary>
       /// <param name="param">样式参数</param>
       public override void SetStyleParam(Display.StyleParamter param)
       {
           // The base applies param first, then the same object is passed on to the parent
           // DetectControl.
           base.SetStyleParam(param);
           if (m_Parent != null)
           {
               (m_Parent as DetectControl).SetSytleParam(param);
           }
       }
    }
}
