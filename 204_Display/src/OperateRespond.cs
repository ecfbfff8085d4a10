/*
 * Routes mouse and keyboard events for a display view to a fixed set of optional handlers that
 * share the IRespond interface. Each entry point tries its handlers in a set order, and the
 * returned bool tells the caller whether some handler claimed the event. Most entry points stop
 * asking further handlers once one returns true, so the earlier handler takes the event. The
 * button-up and key-up paths instead forward to every present handler, and their result comes from
 * the last handler whose answer is kept. Dispose forwards to the handlers it lists.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Display
{
    /// <summary>
    /// Has no state besides the public handler references, which the owner assigns; callers pass in
    /// each point and window handle.
    /// </summary>
    public class OperateRespond
    {      
        /// <summary>
        /// Every slot may stay null, because each dispatcher checks a slot for null before calling
        /// it, so a view can enable just the behaviors it needs.
        /// </summary>
        public IRespond m_ZoomEdit = null;
        public IRespond m_LineAreaMove = null;
        public IRespond m_ControlMove = null;
        public IRespond m_CursorMove = null;
        public IRespond m_MouseMove = null;
        public IRespond m_MenuRespond = null;        
        public IRespond m_CoordEdit = null;
        public IRespond m_CoordZoomInOut = null;
        public IRespond m_FitChangeRespond = null;
        public IRespond m_CommonRespond = null;//视图通用右键
        public IRespond m_NoteMarkMove = null;
        public IRespond m_YellowLineMove = null;
        public IRespond m_ControlMaxSize = null;//控件最大化用

        /// <summary>
        /// Calls Dispose on each listed handler that is non-null. The fields keep their references
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            if (m_ZoomEdit != null)
            {
                m_ZoomEdit.Dispose();
            }
            if (m_LineAreaMove != null)
            {
                m_LineAreaMove.Dispose();
            }
            if (m_ControlMove != null)
            {
                m_ControlMove.Dispose();
            }
            if (m_CursorMove != null)
            {
                m_CursorMove.Dispose();
            }
            if (m_MouseMove != null)
            {
                m_MouseMove.Dispose();
            }
            if (m_MenuRespond != null)
            {
                m_MenuRespond.Dispose();
            }
            if (m_CoordEdit != null)
            {
                m_CoordEdit.Dispose();
            }
            if (m_NoteMarkMove != null)
            {
                m_NoteMarkMove.Dispose();
            }
            if (m_CoordZoomInOut != null)
            {
                m_CoordZoomInOut.Dispose();
            }
            if (m_CommonRespond != null)
            {
                m_CommonRespond.Dispose();
            }
            if (m_NoteMarkMove != null)
            {
                m_NoteMarkMove.Dispose();
            }
            if (m_ControlMaxSize != null)
            {
                m_ControlMaxSize.Dispose();
            }
            if (m_YellowLineMove != null)
            {
                m_YellowLineMove.Dispose();
            }
        }

        /// <summary>
        /// A press goes down the chain zoom, note mark, control, y line, line area, coordinate
        /// edit, coordinate zoom, fit change, menu. Each handler is asked only while none before it
        /// returned true. For example, if the zoom handler returns true, no other handler sees the
        /// press. Reordering these blocks changes which handler wins where their areas overlap.
        /// </summary>
        public bool LButtonDown(System.Drawing.Point point, IntPtr pWnd)
        {
           
            bool yesorno = false;

            //缩放线处理
            if (m_ZoomEdit != null)
            {
                yesorno = m_ZoomEdit.LButtonDown(point, pWnd);
            } 
            //记事抬移动处理
            if ((m_NoteMarkMove != null) && (!yesorno))
            {
                yesorno = m_NoteMarkMove.LButtonDown(point, pWnd);
            }
            //拖动控件用    （控件区域和视图区域）
            if (!yesorno)
            {
                if (m_ControlMove != null)
                    yesorno = m_ControlMove.LButtonDown(point, pWnd);
            }
            //y轴相关处理
            if ((m_YellowLineMove != null) && (!yesorno))
            {
                yesorno = m_YellowLineMove.LButtonDown(point, pWnd);
            }
            //拖动左右指示线
            if (!yesorno)
            {
                if (m_LineAreaMove != null)
                    yesorno = m_LineAreaMove.LButtonDown(point, pWnd);
            }
            //垂直坐标轴相关处理
            if ((m_CoordEdit != null) && (!yesorno))
            {
                yesorno = m_CoordEdit.LButtonDown(point, pWnd);
            }
            //垂直坐标轴缩放有关处理
            if ((m_CoordZoomInOut != null)&&(!yesorno))
            {
                yesorno = m_CoordZoomInOut.LButtonDown(point, pWnd);
            }
            //适合 改变有关处理
            if ((m_FitChangeRespond != null) && (!yesorno))
            {
                yesorno = m_FitChangeRespond.LButtonDown(point, pWnd);
            }
            //右键菜单
            if (!yesorno)
            {
                if (m_MenuRespond != null)
                    yesorno = m_MenuRespond.LButtonDown(point, pWnd);
            }

            return yesorno;
        }

        /// <summary>
        /// Forwards to the zoom handler alone, and returns false when it is absent.
        /// </summary>
        public bool RButtonUp(System.Drawing.Point point, IntPtr pWnd)
        {
            bool yesorno = false;
            if (m_ZoomEdit != null)
            {
                yesorno = m_ZoomEdit.RButtonUp(point, pWnd);
            }

            return yesorno;
        }

        /// <summary>
        /// The common menu is asked first and the control-bar menu only if it declined. The zoom
        /// handler is then called whenever present, regardless of the earlier outcome, and its
        /// answer replaces theirs. For example, common returns true and zoom returns false, so the
        /// method returns false.
        /// </summary>
        public bool RButtonDown(System.Drawing.Point point, IntPtr pWnd)
        {
            bool yesorno = false;
            //视图通用右键菜单
            if (!yesorno)
            {
                if (m_CommonRespond != null)
                    yesorno = m_CommonRespond.RButtonDown(point, pWnd);
            }
            //控制条右键菜单
            if (!yesorno)
            {
                if (m_MenuRespond != null)
                    yesorno = m_MenuRespond.RButtonDown(point, pWnd);
            }
            if (m_ZoomEdit != null)
            {
                yesorno = m_ZoomEdit.RButtonDown(point, pWnd);
            }
        
            return yesorno;
        }

        /// <summary>
        /// 左键处理游标三角有关操作
        /// </summary>
        /// <param name="point"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public bool LButtonDown_CurosorDeal(System.Drawing.Point point, IntPtr pWnd)
        {
            // Separate from LButtonDown and limited to cursor handling. The cursor triangle gets
            // first chance, and the line area is asked only when the cursor handler did not claim
            // the press.
            bool yesorno = false;
            //处理游标移动三角拖动
            if (m_CursorMove != null)
            {
                yesorno = m_CursorMove.LButtonDown(point, pWnd);                
            }
            //处理线区域游标移动  放最后有原因 ---当前视图 线区域选中游标
            if ((m_LineAreaMove != null) && (!yesorno))
            {
                yesorno = m_LineAreaMove.LButtonDown(point, pWnd);
            }
            return yesorno;            
        }

        /// <summary>
        /// Has no short-circuit, so every present handler receives the release whatever the others
        /// returned. Each assignment overwrites the last one, so the result is that of the last
        /// present handler among zoom, cursor, note mark, y line and line area. For example, zoom
        /// true and line area false returns false. The control handler's return value is discarded.
        /// </summary>
        public bool LButtonUp(System.Drawing.Point point, IntPtr pWnd)
        {
            bool yesorno = false;
            //处理缩放线有关操作
            if (m_ZoomEdit != null)
            {
                yesorno = m_ZoomEdit.LButtonUp(point, pWnd);
            }
            //控制条移动设置视图
            if (m_ControlMove != null)
            {
                m_ControlMove.LButtonUp(point, pWnd);
            }
            //处理游标三角移动
            if (m_CursorMove != null)
            {
                yesorno = m_CursorMove.LButtonUp(point, pWnd);
            }
            //记事抬移动处理
            if (m_NoteMarkMove != null)
            {
                yesorno = m_NoteMarkMove.LButtonUp(point, pWnd);
            }
            //处理Y轴
            if (m_YellowLineMove != null)
            {
                yesorno = m_YellowLineMove.LButtonUp(point, pWnd); 
            }
            //处理两个指示线移动设置
            if (m_LineAreaMove != null)
            {
                yesorno = m_LineAreaMove.LButtonUp(point, pWnd);
            }
          
            return yesorno;
        }

        /// <summary>
        /// The tooltip handler and the zoom handler both run whenever present. After that, control,
        /// cursor, note mark, y line and line area form a chain that stops at the first handler
        /// returning true.
        /// </summary>
        public bool MouseMove(System.Drawing.Point point, IntPtr pWnd)
        {
            bool yesorno = false;        
            //处理拖动Tooltip信息
            if ((m_MouseMove != null) && (!yesorno))
            {
                // Its return value is not stored, so tooltip tracking never blocks the handlers
                // after it.
                m_MouseMove.MouseMove(point, pWnd);
            }
            //显示当前位置的值
            if (m_ZoomEdit != null)
            {
                // This assignment is the first that can set the flag, so only the zoom handler
                // decides whether the chain below runs.
                yesorno = m_ZoomEdit.MouseMove(point, pWnd);
            }
            //显示当前位置的时间  X轴有效（和坐标）
            if (!yesorno)
            {
                if (m_ControlMove != null)
                    yesorno = m_ControlMove.MouseMove(point, pWnd);
            }
            if (!yesorno)
            {
                if (m_CursorMove != null)
                    yesorno = m_CursorMove.MouseMove(point, pWnd);
            }
            //记事抬移动处理--在子视图范围内---数据和虚线显示
            if (!yesorno)
            {
                if (m_NoteMarkMove != null)
                    yesorno = m_NoteMarkMove.MouseMove(point, pWnd);
            }            
            //显示y轴的线--拖动y轴范围
            if ((m_YellowLineMove != null) && (!yesorno))
            {
                yesorno = m_YellowLineMove.MouseMove(point, pWnd);
            }
            if (!yesorno)
            {
                if (m_LineAreaMove != null)
                    yesorno = m_LineAreaMove.MouseMove(point, pWnd);
            }
            return yesorno;
        }

        /// <summary>
        /// A double click goes to the menu, then the note mark, then the maximize handler. Each is
        /// asked only while no earlier one returned true.
        /// </summary>
        public bool LButtonDblClk(System.Drawing.Point point, IntPtr pWnd)
        {
            bool yesorno = false;
            //右键菜单
            if (!yesorno)
            {
                if (m_MenuRespond != null)
                    yesorno = m_MenuRespond.LButtonDblClk(point, pWnd);
            }
            //记事抬移动处理
            if ((m_NoteMarkMove != null) && (!yesorno))
            {
                yesorno = m_NoteMarkMove.LButtonDblClk(point, pWnd);
            }
            //控件最大化
            if (!yesorno)
            {
                if (m_ControlMaxSize != null)
                    yesorno = m_ControlMaxSize.LButtonDblClk(point, pWnd);
            }
            return yesorno;
        }
        /// <summary>
        /// The zoom handler gets the key first, and the cursor handler is asked only if zoom is
        /// absent or returned false.
        /// </summary>
        public bool KeyDown(Keys key, IntPtr pWnd)
        {
           
            bool yesorno = false;

            if ((m_ZoomEdit != null) && (!yesorno))
            {                
                    yesorno = m_ZoomEdit.KeyDown(key, pWnd);                
            }
            if (!yesorno)
            {
                if (m_CursorMove != null)         
                    yesorno = m_CursorMove.KeyDown(key, pWnd);                
            }
            
            return yesorno;
        }

        /// <summary>
        /// Both handlers receive the release, but only the zoom handler's answer is returned. With
        /// zoom absent the result is false even if the cursor handler acted.
        /// </summary>
        public bool KeyUp(Keys key, IntPtr pWnd)
        {
            bool yesorno = false;
            if (m_ZoomEdit != null)
            {
                yesorno = m_ZoomEdit.KeyUp(key, pWnd);
            }
            if (m_CursorMove != null)
                m_CursorMove.KeyUp(key, pWnd);
            
            return yesorno;
        }

    }
}
