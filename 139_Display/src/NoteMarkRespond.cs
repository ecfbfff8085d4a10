/*
 * Lets the user select, drag and edit note marks drawn over a single-line chart area, driven by a
 * host control's mouse events. LButtonDown picks the note under the cursor and starts a drag.
 * MouseMove shifts and clamps that note and recomputes its offset from its pixel anchor, and
 * LButtonUp ends the drag. LButtonDblClk on the selected note opens a lazily created RichTextBox
 * over it. Hiding that box writes its text back to the note and notifies m_Chat; a click
 * elsewhere, SetRichBoxVisible or the Ctrl+Alt key check can each hide it. The note list, line
 * area and m_Chat are dereferenced without checks, so the setters must run before mouse events
 * arrive.
 */
using Algorithm;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Display
{
    /// <summary>
    /// Tracks two notes separately: m_ActiveNote is the one being selected or dragged, and
    /// m_EditNote is the one whose text the RichTextBox holds and receives when the box is hidden.
    /// </summary>
    public class NoteMarkRespond : IRespond
    {
        /// <summary>
        /// 批注对象数组
        /// </summary>
        protected List<NoteMark> m_lstNote;

        /// <summary>
        ///  单行图区数据
        /// </summary>
        protected SingleLineArea m_lineArea;

        /// <summary>
        /// 支持操作
        /// </summary>
        protected Chat m_Chat;

        /// <summary>
        /// 条件信息
        /// </summary>
        protected Condition m_Condition;

        /// <summary>
        /// 选中的批注对象
        /// </summary>
        NoteMark m_ActiveNote;

        /// <summary>
        /// 是否可以拖动批注对象
        /// </summary>
        bool m_CanMove;

        /// <summary>
        /// 是否可以编辑批注
        /// </summary>
        bool m_CanEdit;

        /// <summary>
        /// 批注移动的初始位置
        /// </summary>
        Point m_startPos;

        /// <summary>
        /// 批注移动后的最终位置
        /// </summary>
        Point m_endPos;

        /// <summary>
        /// 批注编辑对话框
        /// </summary>
        RichTextBox m_RichTextbox;

        /// <summary>
        /// 被编辑的批注
        /// </summary>
        NoteMark m_EditNote;

        /// <summary>
        /// Graphics taken from the RichTextBox handle in CreateRickTextbox; used only to measure
        /// text for resizing the box and for WordWrap.
        /// </summary>
        Graphics m_g;

        /// <summary>
        /// Line width limit in pixels for WordWrap, set to the edit box width on each double-click;
        /// -1 until then.
        /// </summary>
        int m_nMaxLineLeng;

        /// <summary>
        /// Font shared by the edit box and by every text measurement, so measured sizes match what
        /// the box draws.
        /// </summary>
        Font m_Font;

        /// <summary>
        /// Handle of the control hosting the edit box, kept so key-up events from the box can be
        /// forwarded to m_Chat.KeyUp.
        /// </summary>
        IntPtr m_Ptr;

        /// <summary>
        /// 构造函数
        /// </summary>
        public NoteMarkRespond()
        {
            //可以编辑标记
            m_CanEdit = true;

            // Zero means no edit has started yet, and m_RichTextbox_KeyUp ignores keys until a
            // double-click stores a real handle.
            m_Ptr = IntPtr.Zero;
            m_startPos = new Point();
            m_endPos = new Point();

            // -1 marks that no edit box width is known yet; WordWrap skips inserting breaks while
            // it holds this value.
            m_nMaxLineLeng = -1;

            m_Font = new Font("微软雅黑", 8.0f, FontStyle.Regular);
            
            m_CanMove = false;
            m_ActiveNote = null;
            m_EditNote = null;
        }

        /// <summary>
        /// 创建批注对话框
        /// </summary>
        protected void CreateRickTextbox()
        {
            // The box is created once and then reused for every later edit; Dispose is the only
            // place that clears it.
            if (m_RichTextbox != null)
            {
                return;
            }

            try
            {
                m_RichTextbox = new RichTextBox();
                // The measuring Graphics needs the box handle, so it can only be made after the
                // box exists.
                m_g = Graphics.FromHwnd(m_RichTextbox.Handle);
                m_RichTextbox.ScrollBars = RichTextBoxScrollBars.None;

                m_RichTextbox.Visible = false;
                m_RichTextbox.TextChanged += new EventHandler(RichTextBox_TextChange);
                m_RichTextbox.Font = m_Font;
                m_RichTextbox.BorderStyle = BorderStyle.None;
                m_RichTextbox.VisibleChanged += new EventHandler(RichTextBox_VisibleChanged);
            }
            catch (System.Exception ex)
            {
                // A failure is only traced, so callers carry on without any exception reaching
                // them.
                Trace.WriteLine(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 释放
        /// </summary>
        public override void Dispose()
        {
            // Graphics and the box are released before the references are dropped, and the box's
            // four handlers are detached so it keeps no reference back to this object.
            if (null != m_g)
            {
                m_g.Dispose();
            }

            if (m_RichTextbox != null)
            {
                if (m_RichTextbox.Parent != null)
                {
                    m_RichTextbox.Parent.Controls.Remove(m_RichTextbox);
                }

                m_RichTextbox.Parent = null;
                m_RichTextbox.VisibleChanged -= new EventHandler(RichTextBox_VisibleChanged);
                m_RichTextbox.TextChanged -= new EventHandler(RichTextBox_TextChange);
                m_RichTextbox.KeyDown -= new KeyEventHandler(m_RichTextbox_KeyDown);
                m_RichTextbox.KeyUp -= new KeyEventHandler(m_RichTextbox_KeyUp);
                m_RichTextbox.Dispose();
            }

            m_lstNote = null;
            m_lineArea = null;
            m_Chat = null;
            m_Condition = null;
            m_ActiveNote = null;
            m_RichTextbox = null;
            m_EditNote = null;

            m_g = null;
            m_Font = null;
        }

        void RichTextBox_VisibleChanged(object sender, EventArgs e)
        {
            // Only reacts while a note is being edited and m_Chat exists to receive the
            // notification.
            if (m_EditNote == null)
            {
                return;
            }

            if (m_Chat == null)
            {
                return;
            }

            if (m_RichTextbox != null)
            {
                if (m_RichTextbox.Visible == false)
                {
                    // On hide the box text is committed to the note; an empty box stores the
                    // literal text "null" rather than an empty string.
                    m_EditNote.m_NoteText = m_RichTextbox.Text == string.Empty ? "null" : m_RichTextbox.Text;
                }
                else
                {
                    // While the box is shown, the note's own text is cleared.
                    m_EditNote.m_NoteText = string.Empty;
                }

                // Each show or hide sends m_Chat a Command built with 146.
                Command temp = new Command(146);
                m_Chat.ReceiveOperateID(temp);
            }
        }

        /// <summary>
        /// 注释内容变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void RichTextBox_TextChange(object sender, EventArgs e)
        {
            if (m_RichTextbox == null)
            {
                return;
            }

            // Grows or shrinks the box to the measured text plus 20 pixels in each direction; for
            // text measuring 80 by 14, the box becomes 100 by 34.
            m_RichTextbox.Height = (int)m_g.MeasureString(m_RichTextbox.Text, m_Font).Height + 20;
            m_RichTextbox.Width = (int)m_g.MeasureString(m_RichTextbox.Text, m_Font).Width + 20;
        }

        /// <summary>
        /// 设置要处理的批注对象
        /// </summary>
        /// <param name="lstnote"></param>
        public void SetNoteMark(List<NoteMark> lstnote)
        {
            m_lstNote = lstnote;
        }

        /// <summary>
        /// 设置要处理的单行图区数据
        /// </summary>
        /// <param name="linearea"></param>
        public void SetLineArea(SingleLineArea linearea)
        {
            m_lineArea = linearea;
        }

        /// <summary>
        /// 设置要处理的支持操作
        /// </summary>
        /// <param name="chat"></param>
        public void SetChat(Chat chat)
        {
            m_Chat = chat;
        }

        /// <summary>
        /// 设置要处理的条件信息
        /// </summary>
        /// <param name="condition"></param>
        public void SetCondition(Condition condition)
        {
            m_Condition = condition;
        }

        /// <summary>
        /// Hides the edit box, which commits its text through RichTextBox_VisibleChanged, clears
        /// the selection and detaches the box from its host control.
        /// </summary>
        public void SetRichBoxVisible()
        {
            if (m_RichTextbox != null )
            {
                m_ActiveNote = null;
                m_RichTextbox.Visible = false;
                if (m_RichTextbox.Parent != null)
                {
                    m_RichTextbox.Parent.Controls.Remove(m_RichTextbox);
                }
            }
        }

        /// <summary>
        /// 设置是否可以编辑标记
        /// </summary>
        public bool SetCanEdit
        {
            get { return m_CanEdit; }
            set { m_CanEdit = value; }
        }

        /// <summary>
        /// 鼠标左键按下事件
        /// </summary>
        /// <param name="point">鼠标按下时的位置</param>
        /// <returns>成功为true</returns>
        public override bool LButtonDown(Point point, IntPtr pWnd)
        {
            Control ctl = null;
            ctl = Control.FromHandle(pWnd);

            if (ctl == null)
            {
                return false;
            }

            // Hiding the box first commits any text being edited before selection changes.
            if (m_RichTextbox != null)
            {
                m_RichTextbox.Visible = false;
                ctl.Controls.Remove(m_RichTextbox);
            }

            m_ActiveNote = null;

            //先把所有批注的激活状态设为false，以防刷新画未处理完成的鼠标按下批注的激活状态
            foreach (NoteMark note in m_lstNote)
            {
                note.m_bActive = false;

                // Every containing note overwrites the previous match, so where notes overlap the
                // last one in the list is selected.
                if (note.m_NoteArea.Contains(point))
                {
                    m_ActiveNote = note;
                }
            }

            if (m_ActiveNote != null)
            {
                m_ActiveNote.m_bActive = true;
                ctl.Invalidate();

                // Starts a drag; m_startPos is the reference point for the first MouseMove delta.
                m_CanMove = true;
                m_startPos = point;

                return true;
            }

            // Still repaints when nothing was hit, so the cleared active flags are drawn.
            ctl.Invalidate();

            return false;
        }

        /// <summary>
        /// 鼠标左键抬起事件
        /// </summary>
        /// <param name="point">鼠标抬起时的位置</param>
        /// <returns>成功为true</returns>
        public override bool LButtonUp(Point point, IntPtr pWnd)
        {
            // Always ends the drag and reports success, whether or not a note was being moved.
            m_CanMove = false;

            return true;
        }

        /// <summary>
        /// 鼠标移动事件
        /// </summary>
        /// <param name="point">鼠标移动时的位置</param>
        /// <returns>成功为true</returns>
        public override bool MouseMove(Point point, IntPtr pWnd)
        {
            if (m_CanMove == false)
            {
                return false;
            }
            Control ctl = null;
            ctl = Control.FromHandle(pWnd);
            
            if (ctl == null)
            {
                return false;
            }

            m_endPos = point;

            // Moves the note by the cursor delta since the last event, since m_startPos is updated
            // at the end of each move.
            m_ActiveNote.m_NoteArea.X += m_endPos.X - m_startPos.X;
            m_ActiveNote.m_NoteArea.Y += m_endPos.Y - m_startPos.Y;
            // Keeps the note inside the control: X is held within 0 to control width minus note
            // width. With a 500 wide control and a 100 wide note, X of 450 becomes 400 and X of
            // -10 becomes 0; Y is limited the same way by height.
            m_ActiveNote.m_NoteArea.X = m_ActiveNote.m_NoteArea.X < 0 ? 0 : m_ActiveNote.m_NoteArea.X > ctl.Width - m_ActiveNote.m_NoteArea.Width ? ctl.Width - m_ActiveNote.m_NoteArea.Width : m_ActiveNote.m_NoteArea.X;
            m_ActiveNote.m_NoteArea.Y = m_ActiveNote.m_NoteArea.Y < 0 ? 0 : m_ActiveNote.m_NoteArea.Y > ctl.Height - m_ActiveNote.m_NoteArea.Height ? ctl.Height - m_ActiveNote.m_NoteArea.Height : m_ActiveNote.m_NoteArea.Y;

            // Stores the note's offset from its anchor pixel m_ipPelsValue as a fraction of the
            // area size; X of 400, anchor 300 and width 1000 give 0.1.
            m_ActiveNote.m_dpRelative.x = (double)(m_ActiveNote.m_NoteArea.X - m_ActiveNote.m_ipPelsValue.X)/ m_lineArea.m_SingleRect.Width;
            m_ActiveNote.m_dpRelative.y = (double)(m_ActiveNote.m_NoteArea.Y - m_ActiveNote.m_ipPelsValue.Y) / m_lineArea.m_SingleRect.Height;

            ctl.Invalidate();

            // Resetting the start point makes each move incremental rather than measured from the
            // button-down point.
            m_startPos = point;

            return true;
        }

        /// <summary>
        /// 鼠标左键双击事件
        /// </summary>
        /// <param name="point">鼠标双击时的位置</param>
        /// <returns>成功为true</returns>
        public override bool LButtonDblClk(Point point, IntPtr pWnd)
        {
            // Needs a note selected by the preceding LButtonDown, editing enabled, and the
            // double-click inside that note.
            if (m_ActiveNote == null)
            {
                return false;
            }

            if (!m_CanEdit)
            {
                return false;
            }

            if (!m_ActiveNote.m_NoteArea.Contains(point))
            {
                return false;
            }

            // Asks m_Chat through a QueryCommand built with 34; only a Position in m_wParam is
            // checked.
            QueryCommand cmd = new QueryCommand(34);
            m_Chat.Query(cmd);

            Position pos = cmd.m_wParam as Position;
            if (pos != null)
            {
                // The note's data position must lie in the inclusive range ScreenStartPos to
                // ScreenStartPos plus ScreenDataCount; with start 100 and count 50, positions 100
                // to 150 pass.
                if (m_ActiveNote.m_NotePos < pos.ScreenStartPos || m_ActiveNote.m_NotePos > pos.ScreenStartPos + pos.ScreenDataCount)
                {
                    return false;
                }
            }

            m_EditNote = m_ActiveNote;

            Control ctl = null;
            ctl = Control.FromHandle(pWnd);
            if (ctl == null)
            {
                return false;
            }
            m_Ptr = pWnd;

            CreateRickTextbox();

            ctl.Controls.Add(m_RichTextbox);

            // m_Chat.GetRect converts the note area into the rectangle used to place the box over
            // the note.
            RectangleF RectAfterChange = m_Chat.GetRect(m_ActiveNote.m_NoteArea);

            m_RichTextbox.Location = new Point((int)RectAfterChange.X, (int)RectAfterChange.Y);
            m_RichTextbox.Size = m_ActiveNote.m_NoteArea.Size.ToSize();
            // The initial box width becomes the line limit WordWrap uses.
            m_nMaxLineLeng = m_RichTextbox.Size.Width;
            m_RichTextbox.Text = m_ActiveNote.m_NoteText;
            // Text is selected before showing, and showing the box triggers
            // RichTextBox_VisibleChanged, which clears the note text and notifies m_Chat.
            m_RichTextbox.SelectAll();
            m_RichTextbox.Visible = true;
            // An edit ended by clicking elsewhere leaves the key handlers attached, so they are
            // detached before being attached again.
            m_RichTextbox.KeyUp -= new KeyEventHandler(m_RichTextbox_KeyUp);
            m_RichTextbox.KeyDown -= new KeyEventHandler(m_RichTextbox_KeyDown);
            m_RichTextbox.KeyUp += new KeyEventHandler(m_RichTextbox_KeyUp);
            m_RichTextbox.KeyDown += new KeyEventHandler(m_RichTextbox_KeyDown);

            return true;
        }

        /// <summary>
        /// 处理按键抬起事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_RichTextbox_KeyUp(object sender, KeyEventArgs e)
        {
            // Key events from the box are passed on to m_Chat together with the stored host
            // handle.
            if (m_Ptr == IntPtr.Zero)
            {
                return;
            }
            m_Chat.KeyUp(e.KeyCode, m_Ptr);
        }

        void m_RichTextbox_KeyDown(object sender, KeyEventArgs e)
        {
            if (m_RichTextbox != null)
            {
                if (m_EditNote == null)
                {
                    return;
                }
                if (m_RichTextbox.Visible == false)
                {                    
                    return;
                }
                if (!m_RichTextbox.Focused)
                {
                    return;
                }
                if (!e.Control)
                {
                    return;
                }
                if (!e.Alt)
                {
                    return;
                }
                // RButton combined with ShiftKey gives the Menu (Alt) key code, so this requires
                // Alt pressed while Ctrl is held, with no Shift.
                if (e.KeyData != (Keys.RButton | Keys.ShiftKey | Keys.Control | Keys.Alt))
                {
                    return;
                }

                // Hiding commits the text through RichTextBox_VisibleChanged; the key handlers are
                // detached and are attached again on the next double-click.
                m_RichTextbox.Visible = false;
                m_RichTextbox.KeyUp -= new KeyEventHandler(m_RichTextbox_KeyUp);
                m_RichTextbox.KeyDown -= new KeyEventHandler(m_RichTextbox_KeyDown);
            }
        }

        /// <summary>
        /// Breaks each line wider than m_nMaxLineLeng by inserting newlines; returns the text
        /// unchanged if the edit box was never created.
        /// </summary>
        protected string WordWrap(string text)
        {
            string[] origStrs = null;

            if (m_RichTextbox != null)
            {
                origStrs = text.Split('\n');
            }
            else
            {
                return text;
            }

            int index = -1;
            int start = 0;
            string resultString = string.Empty;

            for (int j = 0; j < origStrs.Length; j++)
            {
                SizeF width = m_g.MeasureString(origStrs[j], m_Font);

                // Lines at most 1 pixel wider than the limit are left as they are.
                if (!(width.Width - m_nMaxLineLeng > 1f))
                {
                    continue;
                }

                index = -1;
                start = 0;

                for (int i = 0; i < origStrs[j].Length; i++)
                {
                    // Measures the part of the line from the last break up to, but not including,
                    // character i.
                    SizeF len = m_g.MeasureString(origStrs[j].Substring(start, i - start), m_RichTextbox.Font);

                    if (len.Width >= m_nMaxLineLeng)
                    {
                        index = i;

                        // With the limit still -1, no newline is inserted and only start advances.
                        if (m_nMaxLineLeng != -1 && index != -1)
                        {
                            // The newline goes in front of character i, the first character to
                            // reach the limit. Start moves to index + 1, past the inserted
                            // newline, so measuring resumes at that character; the loop bound
                            // grows with each insert.
                            origStrs[j] = origStrs[j].Insert(index, "\n");
                        }

                        start = index + 1;
                    }
                }
            }

            // Joins the lines back with the same newline used by Split, so line breaks in the
            // input are kept and no newline is added after the last line.
            for (int j = 0; j < origStrs.Length; j++)
            {
                if (j < origStrs.Length - 1)
                {
                    resultString += origStrs[j] + "\n";
                }
                else
                {
                    resultString += origStrs[j];
                }
            }
            return resultString;
        }
    }
}
