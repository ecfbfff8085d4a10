/*
 * Adds frequency picking to a preview chart: the user presses Enter on a cursor position and the
 * matching x value is added to a selection list. Each selected value is then drawn as a vertical
 * line. ChangeSignal must run before selection, drawing or removal, because it loads m_XData, the
 * x axis that maps a cursor index to a frequency and back. Adding, removing and clearing raise
 * SelectFreqAction or RemoveFreqAction with that index. Each paint first refreshes the pixel rows
 * CurrentTop and CurrentBottom through chart queries, then draws the chart lines and the selection
 * lines into the control bitmap.
 */
using Algorithm;
using Display;
using PreviewControl;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PelviFen
{
    public class AcsSelectionControl : CommonPreview
    {
        public AcsSelectionControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised with the m_XData index of a frequency just added by the Enter key; while no
        /// handler is attached, Enter adds nothing.
        /// </summary>
        public event Action<int> SelectFreqAction;
        /// <summary>
        /// Raised with the m_XData index of each frequency taken out by RemoveSelect or ClearFreq.
        /// </summary>
        public event Action<int> RemoveFreqAction;
        public void GetControlTopBottom() //Top有隔条 分析曲线区域高度的上界
        {
            // If the query fails, CurrentTop and CurrentBottom keep the values from the previous
            // paint. Otherwise the two returned values are used as y values at x = 0 and turned
            // into pixel rows, so only the Y of each point is used.
            QueryCommand qc = new QueryCommand(46);
            if (!GetChat().Query(qc))
            {
                return;
            }
            double right = (double)qc.m_wParam;
            double left = (double)qc.m_lParam;

            float[] xPixel = new float[2];
            float[] yPixel = new float[2];
            xPixel[0] = 0;
            xPixel[1] = 0;
            yPixel[0] = (float)left; //底部
            yPixel[1] = (float)right; //隔条的位置
            Point[] p = GetPointByValue(xPixel, yPixel);
            CurrentTop = p[0].Y;
            CurrentBottom = p[1].Y;
        }

        /// <summary>
        /// Selected x values, matched to m_XData by exact float equality. SetSelectFreq can swap in
        /// a list owned by the caller.
        /// </summary>
        private List<float> m_SelectFreq = new List<float>();

        private List<Signal> m_SourceSignals;

        /// <summary>
        /// X axis of the first signal's first block; an index into it is the same index the cursor
        /// and the two events use.
        /// </summary>
        private float[] m_XData;

        public void ChangeSignal()
        {
            // Only the first signal in the returned list is read. On an empty list, a failed read
            // or a length mismatch, the earlier m_XData is kept.
            QueryCommand qSignalInfo = new QueryCommand(0);
            qSignalInfo.m_OperateID = 109; //SIGNAL_INFO_QUERY
            m_Chat.Query(qSignalInfo);
            //获取全部的信号
            m_SourceSignals = qSignalInfo.m_wParam as List<Algorithm.Signal>;
            if (m_SourceSignals == null || m_SourceSignals.Count == 0)
            {
                return;
            }
            float[] x = new float[m_SourceSignals[0].GetBlockBufferBlockSize()];
            float[] y = new float[m_SourceSignals[0].GetBlockBufferBlockSize()];

            // Both arrays are filled by ref; only x is kept, and y serves only for the length
            // check.
            m_SourceSignals[0].ReadBlockDataFromBuffer(0, 0, m_SourceSignals[0].GetBlockBufferBlockSize(), ref y, ref x);
            if (x == null || y == null || x.Length != y.Length)
            {
                return;
            }

            this.m_XData = x;
        }

        public void SetSelectFreq(List<float> _lstFreq)
        {
            // Stores the reference without copying, so later Add or Remove calls here also change
            // the caller's list.
            this.m_SelectFreq = _lstFreq;
        }

        private Point[] GetPointByValue(float[] xValue, float[] yValue)
        {  //transform local coordinate to bitmap coordinate
            // Sends the two value arrays to the chart and reads the converted pixel points back
            // from the same wParam slot; returns null when the query fails.
            QueryCommand qc = new QueryCommand(37);
            qc.m_wParam = xValue;
            qc.m_lParam = yValue;
            if (m_Chat.Query(qc))
            {
                return (Point[])qc.m_wParam;
            }

            return null;
        }

        /// <summary>
        /// 绘图事件
        /// </summary>
        protected override void BaseControl_Paint(object sender, PaintEventArgs e)
        {
            this.CreateBitmap();
            // Runs before DrawSelectFreq so the selection lines span the bounds of the current
            // layout.
            this.GetControlTopBottom();//得到控件的Top Bottom坐标
            Graphics g = Graphics.FromImage(this.ControlBitmap);

            //被遮盖部分不需要重绘
            g.IntersectClip(e.Graphics.Clip);
            if (m_Chat != null)
            {
                m_Chat.DrawAllLine(g);
            }

            this.DrawSelectFreq(g);
            g.Dispose();
            this.DrawImage(e.Graphics);
        }

        private void DrawSelectFreq(Graphics g)
        {
            // Lines take the chart style's first cursor colour; nothing is drawn without a chart
            // or style.
            if (m_Chat == null || m_Chat.GetSytleParam() == null)
            {
                return;
            }
            Pen pen = new Pen(m_Chat.GetSytleParam().ClrCursor1);
            if (m_SelectFreq != null && m_SelectFreq.Count > 0 && this.m_XData != null)
            {
                // Every x value is checked against every selection, so the work grows with both
                // counts. A value present twice in m_XData gets two lines.
                foreach (float x in this.m_XData)
                {
                    float _x = (float)x;
                    foreach (float f in m_SelectFreq)
                    {
                        float _f = (float)f;
                        //应该得到点的像素坐标再上面画线
                        if (_x == _f)
                        {
                            float[] xValue = new float[2];
                            float[] yValue = new float[2];
                            xValue[0] = _f;
                            xValue[1] = _f;
                            // The y values are placeholders; only the converted X is used, and the
                            // line runs from CurrentTop to CurrentBottom.
                            yValue[0] = 0;
                            yValue[1] = 0;
                            Point[] p = GetPointByValue(xValue, yValue);
                            g.DrawLine(pen, p[0].X, CurrentTop, p[1].X, CurrentBottom);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pixel rows refreshed by GetControlTopBottom on each paint.
        /// </summary>
        private int CurrentTop = 0;

        private int CurrentBottom = 0;

        public override void BaseControlKeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            base.BaseControlKeyUp(sender, e);
            //获取当前游标的 频率点 

            if (e.KeyCode == Keys.Return)
            {
                if (m_SourceSignals == null || m_SourceSignals.Count == 0)
                {
                    return;
                }
                // Example: nSelectLeft1 = 12 and m_XData[12] = 25.0 gives SelectFreqAction(12),
                // and then 25.0 is appended, unless 25.0 is already selected.
                CursorInfo cursorInfo = default(CursorInfo);
                GetCursorData(out cursorInfo);
                int nIndex = (int)cursorInfo.nSelectLeft1;
                if (this.m_XData == null)
                {
                    return;
                }
                if (this.m_XData.Length == 0 || this.m_XData.Length <= nIndex)
                {
                    return;
                }
                float x = this.m_XData[nIndex];
                if (!m_SelectFreq.Contains(x))
                {
                    if (this.SelectFreqAction != null)
                    {
                        this.SelectFreqAction(nIndex);
                        m_SelectFreq.Add(x);
                    }
                }

                // Repaints after Enter even when nothing was added.
                this.Invalidate();
            }
        }

        public void RemoveSelect(int removeIndex)
        {
            if (this.m_XData == null)
            {
                return;
            }
            if (this.m_XData.Length == 0 || this.m_XData.Length <= removeIndex)
            {
                return;
            }
            float value = this.m_XData[removeIndex];
            if (this.m_SelectFreq.Contains(value))
            {
                this.m_SelectFreq.Remove(value);
                if (this.RemoveFreqAction != null)
                {
                    this.RemoveFreqAction(removeIndex);
                }
            }
        }

        /// <summary>
        /// Builds no menu; the context menu exists only once AddMenu creates it.
        /// </summary>
        protected override void InitPopMenu()
        {
        }

        /// <summary>
        /// 添加右键菜单
        /// </summary>
        /// <param name="displayName">菜单显示名称</param>
        /// <param name="handler">菜单项点击处理函数</param>
        /// <param name="isAddDefaultDeal">是否添加菜单项默认处理</param>
        /// <param name="tag">菜单项Tag</param>
        public ToolStripMenuItem AddMenu(string displayName, EventHandler handler, bool isAddDefaultDeal = true, string tag = "")
        {
            // The default click handler passes every other checked item to
            // ControlHelper.SetSelectPoint, then the clicked item. The foreach casts every menu
            // entry to ToolStripMenuItem.
            EventHandler selectMenuItemClick = (s, e) =>
            {
                ToolStripMenuItem menuItem = s as ToolStripMenuItem;
                foreach (ToolStripMenuItem menu in m_ViewPopMenu.Items)
                {
                    if (menu != menuItem && menu.Checked)
                    {
                        ControlHelper.SetSelectPoint(menu);
                    }
                }

                ControlHelper.SetSelectPoint(menuItem);
            };

            // The menu is created on the first AddMenu call and attached as this control's context
            // menu.
            if (m_ViewPopMenu == null)
            {
                m_ViewPopMenu = new ContextMenuStrip();
                this.ContextMenuStrip = m_ViewPopMenu;
            }

            ToolStripMenuItem item = ControlHelper.BuildMenuItem(displayName, handler);
            item.Tag = tag;
            if (isAddDefaultDeal)
            {
                item.Click += selectMenuItemClick;
            }
            m_ViewPopMenu.Items.Add(item);
            return item;
        }

        public void ClearFreq()
        {
            // Walks m_XData in index order and raises RemoveFreqAction with each index whose value
            // was selected. Example: with m_XData = {10, 20, 30} and selection {20, 40}, index 1
            // is reported and 40 stays in the list.
            if (this.m_XData == null ||
                this.m_XData.Length == 0 ||
                m_SelectFreq == null ||
                m_SelectFreq.Count == 0)
            {
                return;
            }
            for (int i = 0; i < this.m_XData.Length; i++)
            {
                if (this.m_SelectFreq.Contains(m_XData[i]))
                {
                    this.m_SelectFreq.Remove(m_XData[i]);
                    if (this.RemoveFreqAction != null)
                    {
                        this.RemoveFreqAction(i);
                    }
                }
            }
            this.Invalidate();
        }

        public override void CloseChat()
        {
            base.CloseChat();
            // Drops all event subscribers and empties both lists in place, so a list given to
            // SetSelectFreq is emptied for its owner too.
            this.SelectFreqAction = null;
            this.RemoveFreqAction = null;
            if (this.m_SourceSignals != null)
            {
                this.m_SourceSignals.Clear();
            }
            this.m_SelectFreq.Clear();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        private System.ComponentModel.IContainer components;
        #endregion
    }
}
