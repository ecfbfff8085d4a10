/*
 * Lets the user move and resize a WinForms control with the mouse. It works either inside the
 * control's parent or, when the control sits in a WPF window, by moving that window. InitFun picks
 * the mode once and fills CallFun with one resize routine per edge or corner zone; it must run
 * before any resizing MouseMove, since the lookup needs a filled table. A drag then runs
 * MouseDown, MouseMove and MouseUp in that order. MouseDown classifies the press point and
 * snapshots the fixed edges; MouseMove sets the cursor, moves the control or window, or dispatches
 * the resize routine; MouseUp clears the drag flags.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows;

namespace ViewControl
{
    public class OperateControlSize
    {
        /// <summary>
        /// Optional resize hook: a handler returns true when it has applied the change itself, or
        /// false to let this class set the width or height. Hooks are consulted only in the
        /// in-parent mode.
        /// </summary>
        public delegate bool ReSize(Control v, int w, int h, int nMinWidth, int nMinHeight);
        /// <summary>
        /// Move hooks work the same way for Left and Top; the last two arguments pass the current
        /// minimum size.
        /// </summary>
        public delegate bool ReMove(Control v, int x, int y, int nMinWidth, int nMinHeight);
        /// <summary>
        /// Signature of the per-zone resize routines, which receive the mouse point in control
        /// coordinates.
        /// </summary>
        private delegate void CallChange(int X, int Y);

        public OperateControlSize()
        {
            // Default minimum size of 300 by 150 pixels used by every resize check.
            MinHeight = 150;
            MinWidth = 300;
            IsDrawTitle = false;
        }
        public bool IsDrawTitle { get; set; }
        /// <summary>
        /// Depth of the top-edge grab band. It is 4 pixels when a title strip is drawn, so the
        /// strip below stays draggable, and otherwise the same 10 pixels used for the other edges.
        /// </summary>
        private int TopError
        {
            get
            {
                if (IsDrawTitle)
                {
                    return 4;
                }
                return OtherError;
            }
        }
        /// <summary>
        /// Grab tolerance: a point fewer than 10 pixels from an edge counts as on that edge.
        /// </summary>
        private const int OtherError = 10;
        /// <summary>
        /// In-parent geometry: width, height, bottom and right are snapshotted at press, while left
        /// and top are refreshed on every move.
        /// </summary>
        private int m_width;
        private int m_height;
        private int m_left;
        private int m_top;
        private int m_bottom;
        private int m_right;
        /// <summary>
        /// The same geometry for the window mode, held as doubles in WPF units.
        /// </summary>
        private double m_MultiScreenWidth;
        private double m_MultiScreenHeight;
        private double m_MultiScreenLeft;
        private double m_MultiScreenTop;
        private double m_MultiScreenBottom;
        private double m_MultiScreenRight;
        public int MinWidth;
        public int MinHeight;
        /// <summary>
        /// Zone chosen at press, cast from ControlState; it is the key into CallFun.
        /// </summary>
        private byte m_resize;
        /// <summary>
        /// Drag anchor in control coordinates, which the resize routines subtract from the current
        /// point.
        /// </summary>
        private int m_x;
        private int m_y;
        /// <summary>
        /// Set between MouseDown and MouseUp; resizing happens only while it is true.
        /// </summary>
        private bool m_click = false;
        /// <summary>
        /// Set only for a body or title drag; it makes the MouseMove helpers reposition instead of
        /// resize.
        /// </summary>
        private bool m_move = false;
        /// <summary>
        /// Hosting WPF window found by GetChartWindow; null selects the in-parent mode.
        /// </summary>
        private Window m_Window;
        public bool IsMove
        {
            get { return m_move; }
        }

        public void InitFun(Control control)
        {
            // The mode is fixed here: with a hosting window, drags move the window and size the
            // control; without one, only the control's bounds inside its parent change.
            m_Window = GetChartWindow(control);
            if (m_Window == null)
            {
                InitCommonFun(control);
            }
            else
            {
                InitMultiScreenFun(control);
            }
        }

        public void MouseDown(Control control, int X, int Y)
        {
            // Corners are tested before single edges, so a point near two edges picks the corner.
            // For example, on a 200 by 100 control a press at (195, 97) lies 5 and 3 pixels from
            // the right and bottom edges and selects eBottemRight. A press at (100, 97) matches
            // only the bottom test and selects eBottem.
            if (Math.Abs(Y - control.Height) < OtherError &&
                Math.Abs(X - (control.Right - control.Left)) < OtherError)
            {
                m_resize = (byte)ControlState.eBottemRight;
            }
            else if (Math.Abs(Y - control.Height) < OtherError && Math.Abs(X) < OtherError)
            {
                m_resize = (byte)ControlState.eBottemLeft;
            }
            else if (Math.Abs(X) < OtherError && Math.Abs(Y) < OtherError)
            {
                m_resize = (byte)ControlState.eTopLeft;
            }
            else if (Math.Abs(X - (control.Right - control.Left)) < OtherError && Math.Abs(Y) < OtherError)
            {
                m_resize = (byte)ControlState.eTopRight;
            }
            else if (Math.Abs(X - (control.Right - control.Left)) < OtherError)
            {
                m_resize = (byte)ControlState.eRight;
            }
            else if (Math.Abs(Y - control.Height) < OtherError)
            {
                m_resize = (byte)ControlState.eBottem;
            }
            else if (Math.Abs(X) < OtherError)
            {
                m_resize = (byte)ControlState.eLeft;
            }
            else if (Math.Abs(Y) < TopError)
            {
                m_resize = (byte)ControlState.eTop;
            }
            else
            {
                // A point near no edge counts as a move press.
                m_resize = (byte)ControlState.eMove;
                if (!IsDrawTitle)
                {
                    control.Cursor = Cursors.SizeAll;
                }
            }
            // With a title strip, only a press between 4 and 25 pixels from the top starts a move.
            // Elsewhere in the body m_resize is eMove but m_move stays false, so a drag does
            // nothing.
            if (IsDrawTitle)
            {
                if (Y > TopError && Y < 25 && m_resize == (byte)ControlState.eMove)
                {
                    m_move = true;
                }
            }
            else if (m_resize == (byte)ControlState.eMove)
            {
                m_move = true;
            }

            m_click = true;
            m_x = X;
            m_y = Y;
            // Snapshot the edges that must stay fixed during a resize: from the control in the
            // in-parent mode, from the window otherwise.
            if (m_Window == null)
            {
                CommonControlMouseDown(control);
            }
            else
            {
                MultiScreenControlMouseDown(X, Y);
            }
        }
        public bool MouseMove(Control control, int X, int Y)
        {
            // isCursor ends false only when the point lies in the body, not on an edge or corner.
            bool isCursor = true;
            // Uses the same zone order as MouseDown, so the cursor shown matches the zone a press
            // would pick: diagonal arrows at corners, horizontal or vertical arrows at edges.
            if (Math.Abs(Y - control.Height) < OtherError &&
                Math.Abs(X - (control.Right - control.Left)) < OtherError)
            {
                control.Cursor = Cursors.SizeNWSE;
            }
            else if (Math.Abs(Y - control.Height) < OtherError && Math.Abs(X) < OtherError)
            {
                control.Cursor = Cursors.SizeNESW;
            }
            else if (Math.Abs(X) < OtherError && Math.Abs(Y) < OtherError)
            {
                control.Cursor = Cursors.SizeNWSE;
            }
            else if (Math.Abs(X - (control.Right - control.Left)) < OtherError && Math.Abs(Y) < OtherError)
            {
                control.Cursor = Cursors.SizeNESW;
            }
            else if (Math.Abs(X - (control.Right - control.Left)) < OtherError)
            {
                control.Cursor = Cursors.SizeWE;
            }
            else if (Math.Abs(Y - control.Height) < OtherError)
            {
                control.Cursor = Cursors.SizeNS;
            }
            else if (Math.Abs(X) < OtherError)
            {
                control.Cursor = Cursors.SizeWE;
            }
            else if (Math.Abs(Y) < TopError)
            {
                control.Cursor = Cursors.SizeNS;
            }
            else
            {
                if (!IsDrawTitle)
                {
                    control.Cursor = Cursors.SizeAll;
                }
                else
                {
                    control.Cursor = Cursors.Default;
                }
                isCursor = false;
            }
            // The mode helper must run before the resize routine because it reloads the current
            // left and top, which the left and top routines add their step to.
            if (m_Window == null)
            {
                CommonControlMouseMove(control, X, Y);
            }
            else
            {
                MultiScreenControlMouseMove(control, X, Y);
            }
            // A hover without a press, or a move drag already handled by the helper above, stops
            // here and returns false.
            if (!m_click || m_resize == (byte)ControlState.eMove)
            {
                return false;
            }
            // Dispatch to the routine for the zone chosen at press; true tells the caller that an
            // edge cursor is showing.
            CallFun[m_resize](X, Y);
            return isCursor;
        }
        public void MouseUp(Control control, int X, int Y, bool bDesign)
        {
            // Clearing both flags makes later MouseMove calls only update the cursor.
            m_move = false;
            m_click = false;
            control.Cursor = Cursors.Default;
            // With a title strip or in design mode the zone falls back to move. In design mode the
            // move cursor then replaces the default set above.
            if (IsDrawTitle)
            {
                m_resize = (byte)ControlState.eMove;
            }
            else if (bDesign)
            {
                m_resize = (byte)ControlState.eMove;
                control.Cursor = Cursors.SizeAll;
            }
        }
        /// <summary>
        /// Follows the parent panel, then the WindowsFormsHost stored in its Tag, then the host's
        /// parent; any break in that chain returns null.
        /// </summary>
        private Window GetChartWindow(Control control)
        {
            Window viewWindow = null;
            if (control.Parent is Panel)
            {
                Panel panel = control.Parent as Panel;
                if (panel.Tag is WindowsFormsHost)
                {
                    WindowsFormsHost host = panel.Tag as WindowsFormsHost;
                    if (host.Parent is Window)
                    {
                        viewWindow = host.Parent as Window;
                    }
                }
            }
            return viewWindow;
        }
        /// <summary>
        /// Caller-supplied hooks, null by default, used only by the in-parent routines.
        /// </summary>
        public ReSize _sizeX = null;
        public ReSize _sizeY = null;
        public ReMove _moveX = null;
        public ReMove _moveY = null;

        /// <summary>
        /// Filled by InitCommonFun or InitMultiScreenFun with one routine per edge and corner zone.
        /// eMove has no entry, and MouseMove returns before the lookup in that case.
        /// </summary>
        Dictionary<byte, CallChange> CallFun =
            new Dictionary<byte, CallChange>();
        private void InitCommonFun(Control control)
        {
            #region OnChangeSizeX
            // Right edge: the control's origin stays put, so X grows with the drag and m_x must
            // advance after each step. For example, with width 300 and anchor 295, a mouse at 305
            // gives width 310 and anchor 305.
            CallFun[(byte)ControlState.eRight] = (x, y) =>
            {
                m_width += x - m_x;
                m_x = x;
                if (_sizeX != null)
                {
                    if (!_sizeX(control, m_width, m_height, MinWidth, MinHeight))
                    {
                        control.Width = m_width;
                    }
                }
                else
                {
                    control.Width = m_width;
                }
            };
            #endregion
            #region OnChangeSizeY
            // Bottom edge: the same accumulation, applied to the height and m_y.
            CallFun[(byte)ControlState.eBottem] = (x, y) =>
            {
                m_height += y - m_y;
                m_y = y;
                if (_sizeY != null)
                {
                    if (!_sizeY(control, m_width, m_height, MinWidth, MinHeight))
                    {
                        control.Height = m_height;
                    }
                }
                else
                {
                    control.Height = m_height;
                }
            };
            #endregion

            #region OnChangeMoveLeft
            // Left edge: the right edge stays at the m_right snapshotted on press. m_x is not
            // advanced, because moving Left shifts the control's coordinate origin along with the
            // mouse, so X - m_x is already the step since the last change. With m_right 500 and
            // MinWidth 300, a new left of 199 gives width 301 and is applied, while a left of 200
            // is refused.
            CallFun[(byte)ControlState.eLeft] = (x, y) =>
            {
                m_left += x - m_x;
                if (m_right - m_left > MinWidth)
                {
                    if (_moveX != null)
                    {
                        if (!_moveX(control, m_left, m_y, MinWidth, MinHeight))
                        {
                            control.Left = m_left;
                        }
                    }
                    else
                    {
                        control.Left = m_left;
                    }
                    // Width is computed from the Left actually in place, so the right edge stays
                    // fixed even when a hook declines to move the control.
                    control.Width = m_right - control.Left;
                }
            };
            #endregion
            #region OnChangeMoveTop
            CallFun[(byte)ControlState.eTop] = (x, y) =>
            {
                m_top += y - m_y;
                if (m_bottom - m_top > MinHeight)
                {
                    // Without a _moveY hook, Top is set directly. The height is then recomputed
                    // from the actual Top.
                    if (_moveY != null)
                    {
                        if (!_moveY(control, m_x, m_top, MinWidth, MinHeight))
                        {
                            control.Top = m_top;
                        }
                    }
                    else
                    {
                        control.Top = m_top;
                    }
                    control.Height = m_bottom - control.Top;
                }
            };
            #endregion

            #region OnChangeSizeXY
            // Bottom-right corner: the right-edge and bottom-edge steps run in sequence, each
            // advancing its own anchor.
            CallFun[(byte)ControlState.eBottemRight] = (x, y) =>
            {
                m_width += x - m_x;
                m_x = x;
                if (_sizeX != null)
                {
                    if (!_sizeX(control, m_width, m_height, MinWidth, MinHeight))
                    {
                        control.Width = m_width;
                    }
                }
                else
                {
                    control.Width = m_width;
                }

                m_height += y - m_y;
                m_y = y;
                if (_sizeY != null)
                {
                    if (!_sizeY(control, m_width, m_height, MinWidth, MinHeight))
                    {
                        control.Height = m_height;
                    }
                }
                else
                {
                    control.Height = m_height;
                }
            };
            #endregion
            #region OnChangeSizeXMoveLeft
            // Bottom-left corner: the height changes only while it stays above MinHeight, and m_y
            // advances only then; the left side follows the left-edge rule.
            CallFun[(byte)ControlState.eBottemLeft] = (x, y) =>
            {
                if (m_height + y - m_y > MinHeight)
                {
                    m_height += y - m_y;
                    m_y = y;
                    if (_sizeY != null)
                    {
                        if (!_sizeY(control, m_width, m_height, MinWidth, MinHeight))
                        {
                            control.Height = m_height;
                        }
                    }
                    else
                    {
                        control.Height = m_height;
                    }
                }

                m_left += x - m_x;
                if (m_right - m_left > MinWidth)
                {
                    if (_moveX != null)
                    {
                        if (!_moveX(control, m_left, m_y, MinWidth, MinHeight))
                        {
                            control.Left = m_left;
                        }
                    }
                    else
                    {
                        control.Left = m_left;
                    }
                    control.Width = m_right - control.Left;
                }
            };
            #endregion
            #region OnChangeMoveLeftTop
            // Top-left corner: the left-edge and top-edge rules run in turn; neither anchor
            // advances, because both edges move the origin.
            CallFun[(byte)ControlState.eTopLeft] = (x, y) =>
            {
                m_left += x - m_x;
                if (m_right - m_left > MinWidth)
                {
                    if (_moveX != null)
                    {
                        if (!_moveX(control, m_left, m_y, MinWidth, MinHeight))
                        {
                            control.Left = m_left;
                        }
                    }
                    else
                    {
                        control.Left = m_left;
                    }
                    control.Width = m_right - control.Left;
                }
                
                m_top += y - m_y;
                if (m_bottom - m_top > MinHeight)
                {
                    if (_moveY != null)
                    {
                        if (!_moveY(control, m_x, m_top, MinWidth, MinHeight))
                        {
                            control.Top = m_top;
                        }
                    }
                    else
                    {
                        control.Top = m_top;
                    }
                    control.Height = m_bottom - control.Top;
                }
            };
            #endregion
            #region OnChangeMoveTopSizeX
            // Top-right corner: the top follows the top-edge rule, and the width follows the
            // right-edge rule with a minimum check.
            CallFun[(byte)ControlState.eTopRight] = (x, y) =>
            {
                m_top += y - m_y;
                if (m_bottom - m_top > MinHeight)
                {
                    if (_moveY != null)
                    {
                        if (!_moveY(control, m_x, m_top, MinWidth, MinHeight))
                        {
                            control.Top = m_top;
                        }
                    }
                    else
                    {
                        control.Top = m_top;
                    }
                    control.Height = m_bottom - control.Top;
                }

                // m_x advances only while the width stays above MinWidth. Otherwise the next
                // delta is measured from the old anchor.
                if (m_width + x - m_x > MinWidth)
                {
                    m_width += x - m_x;
                    m_x = x;
                    if (_sizeX != null)
                    {
                        if (!_sizeX(control, m_width, m_height, MinWidth, MinHeight))
                        {
                            control.Width = m_width;
                        }
                    }
                    else
                    {
                        control.Width = m_width;
                    }
                }
            };
            #endregion
        }

        #region CommonControlMouse
        /// <summary>
        /// Press snapshot for the in-parent mode. Bottom and right are the fixed edges for top and
        /// left drags; width and height are the base that right and bottom drags add to.
        /// </summary>
        private void CommonControlMouseDown(Control control)
        {
            m_width = control.Width;
            m_height = control.Height;
            m_bottom = control.Bottom;
            m_right = control.Right;
        }
        private void CommonControlMouseMove(Control control, int X, int Y)
        {
            // Left and top are reloaded on every move, so both the move below and the resize
            // routines start from where the control actually is.
            m_left = control.Left;
            m_top = control.Top;
            if (!m_move)
            {
                return;
            }
            if (control.Parent == null)
            {
                return;
            }
            // Body drag: the origin moves with the control, so X - m_x is the step since the last
            // placement.
            m_left += X - m_x;
            m_top += Y - m_y;
            // A control wider than its parent is repositioned, without clamping, only when a move
            // hook exists; otherwise its Left is left unchanged.
            if (control.Width > control.Parent.Width)
            {
                if (_moveX != null)
                {
                    control.Left = m_left;
                }
            }
            else if (_moveX != null && !_moveX(control, m_left, m_top, MinWidth, MinHeight))
            {
                // When the hook declines or is absent, Left is clamped between 0 and the parent
                // width minus the control width. For example, with a parent of 800 and a control
                // of 300, a wanted left of 600 becomes 500 and one of -20 becomes 0.
                control.Left = (((m_left + control.Width) <= control.Parent.Width) ? (m_left <= 0 ? 0 : m_left) : (control.Parent.Width - control.Width));
            }
            else if (_moveX == null)
            {
                control.Left = (((m_left + control.Width) <= control.Parent.Width) ? (m_left <= 0 ? 0 : m_left) : (control.Parent.Width - control.Width));
            }

            // The vertical position follows the same rules against the parent's height.
            if (control.Height > control.Parent.Height)
            {
                if (_moveY != null)
                {
                    control.Top = m_top;
                }
            }
            else if (_moveY != null && !_moveY(control, m_left, m_top, MinWidth, MinHeight))
            {
                control.Top = (((m_top + control.Height) <= control.Parent.Height) ? (m_top <= 0 ? 0 : m_top) : (control.Parent.Height - control.Height));
            }
            else if (_moveY == null)
            {
                control.Top = (((m_top + control.Height) <= control.Parent.Height) ? (m_top <= 0 ? 0 : m_top) : (control.Parent.Height - control.Height));
            }
            // With a title strip, a final clamp keeps the 25-pixel strip inside the parent, even
            // for a control taller than the parent, so it can still be grabbed.
            if (IsDrawTitle)
            {
                if (control.Top < 0)
                {
                    control.Top = 0;
                }
                else if (control.Top + 25 > control.Parent.Height)
                {
                    control.Top = control.Parent.Height - 25;
                }
            }
        }
        #endregion


        /// <summary>
        /// A value equal to the minimum passes, unlike the strict greater-than tests in the
        /// in-parent routines.
        /// </summary>
        private bool IsCanHeight(double height)
        {
            bool isCanHeight = true;
            if (height < MinHeight)
            {
                isCanHeight = false;
            }
            return isCanHeight;
        }
        private bool IsCanWidth(double width)
        {
            bool isCanWidth = true;
            if (width < MinWidth)
            {
                isCanWidth = false;
            }
            return isCanWidth;
        }
        #region MultiScreen
        /// <summary>
        /// Window-mode routines compute each candidate geometry in doubles and apply it only when
        /// the minimum checks pass, truncating to int for the control's size.
        /// </summary>
        private void InitMultiScreenFun(Control control)
        {
            #region OnChangeSizeX
            // m_x advances only when a step is accepted, so a refused step is counted again in the
            // next delta. The width resumes growing once the pointer passes the point where the
            // minimum was reached.
            CallFun[(byte)ControlState.eRight] = (x, y) =>
            {
                if (IsCanWidth(m_MultiScreenWidth + x - m_x))
                {
                    m_MultiScreenWidth += x - m_x;
                    control.Width = (int)m_MultiScreenWidth;
                    m_x = x;
                }
            };
            #endregion
            #region OnChangeSizeY
            CallFun[(byte)ControlState.eBottem] = (x, y) =>
            {
                if (IsCanHeight(m_MultiScreenHeight + y - m_y))
                {
                    m_MultiScreenHeight += y - m_y;
                    control.Height = (int)m_MultiScreenHeight;
                    m_y = y;
                }
            };
            #endregion

            #region OnChangeMoveLeft
            // Left edge: the window's Left moves while the right edge stays at the pressed value.
            // Refused steps do not pile up, because MultiScreenControlMouseMove reloads the left
            // from the window before each call.
            CallFun[(byte)ControlState.eLeft] = (x, y) =>
            {
                m_MultiScreenLeft += x - m_x;
                m_MultiScreenWidth = m_MultiScreenRight - m_MultiScreenLeft;
                if (IsCanWidth(m_MultiScreenWidth))
                {
                    m_Window.Left = m_MultiScreenLeft;
                    control.Width = (int)m_MultiScreenWidth;
                }
            };
            #endregion
            #region OnChangeMoveTop
            CallFun[(byte)ControlState.eTop] = (x, y) =>
            {
                m_MultiScreenTop += y - m_y;
                m_MultiScreenHeight = m_MultiScreenBottom - m_MultiScreenTop;
                if (IsCanHeight(m_MultiScreenHeight))
                {
                    control.Height = (int)m_MultiScreenHeight;
                    m_Window.Top = m_MultiScreenTop;
                }
            };
            #endregion

            #region OnChangeSizeXY
            CallFun[(byte)ControlState.eBottemRight] = (x, y) =>
            {
                double width = m_MultiScreenWidth + x - m_x;
                double height = m_MultiScreenHeight + y - m_y;
                if (IsCanWidth(width) && IsCanHeight(height))
                {
                    m_MultiScreenWidth = width;
                    m_MultiScreenHeight = height;
                    control.Width = (int)m_MultiScreenWidth;
                    control.Height = (int)m_MultiScreenHeight;
                    m_x = x;
                    m_y = y;
                }
            };
            #endregion
            #region OnChangeSizeXMoveLeft
            // Bottom-left corner: width comes from the fixed right edge and height from the
            // accumulated delta; m_y advances only when both pass.
            CallFun[(byte)ControlState.eBottemLeft] = (x, y) =>
            {
                m_MultiScreenLeft += x - m_x;
                double height = m_MultiScreenHeight + y - m_y;
                m_MultiScreenWidth = m_MultiScreenRight - m_MultiScreenLeft;
                if (IsCanWidth(m_MultiScreenWidth) && IsCanHeight(height))
                {
                    m_MultiScreenHeight = height;
                    control.Width = (int)m_MultiScreenWidth;
                    control.Height = (int)m_MultiScreenHeight;
                    m_Window.Left = m_MultiScreenLeft;
                    m_y = y;
                }
            };
            #endregion
            #region OnChangeMoveLeftTop
            // Top-left corner: the window moves on both axes, and the control takes the size
            // between the new origin and the fixed bottom-right.
            CallFun[(byte)ControlState.eTopLeft] = (x, y) =>
            {
                m_MultiScreenLeft += x - m_x;
                m_MultiScreenTop += y - m_y;
                m_MultiScreenWidth = m_MultiScreenRight - m_MultiScreenLeft;
                m_MultiScreenHeight = m_MultiScreenBottom - m_MultiScreenTop;
                if (IsCanWidth(m_MultiScreenWidth) && IsCanHeight(m_MultiScreenHeight))
                {
                    control.Width = (int)m_MultiScreenWidth;
                    control.Height = (int)m_MultiScreenHeight;
                    m_Window.Top = m_MultiScreenTop;
                    m_Window.Left = m_MultiScreenLeft;
                }
            };
            #endregion
            #region OnChangeMoveTopSizeX
            // Top-right corner: the top moves the window against the fixed bottom while the width
            // grows from the right; m_x advances only when both checks pass.
            CallFun[(byte)ControlState.eTopRight] = (x, y) =>
            {
                double width = m_MultiScreenWidth + x - m_x;
                m_MultiScreenTop += y - m_y;
                m_MultiScreenHeight = m_MultiScreenBottom - m_MultiScreenTop;
                if (IsCanWidth(width) && IsCanHeight(m_MultiScreenHeight))
                {
                    m_MultiScreenWidth = width;
                    control.Width = (int)m_MultiScreenWidth;
                    control.Height = (int)m_MultiScreenHeight;
                    m_Window.Top = m_MultiScreenTop;
                    m_x = x;
                }
            };
            #endregion
        }
        /// <summary>
        /// Window-mode snapshot: width and height in WPF units, plus the fixed bottom and right
        /// edges derived from Top and Left.
        /// </summary>
        private void MultiScreenControlMouseDown(int x, int y)
        {
            m_MultiScreenWidth = m_Window.Width;
            m_MultiScreenHeight = m_Window.Height;
            m_MultiScreenBottom = m_Window.Top + m_Window.Height;
            m_MultiScreenRight = m_Window.Left + m_Window.Width;
        }
        private void MultiScreenControlMouseMove(Control control, int X, int Y)
        {
            // Left and top are reloaded on every move, for the same reason as in the in-parent
            // helper.
            m_MultiScreenLeft = m_Window.Left;
            m_MultiScreenTop = m_Window.Top;
            if (!m_move)
            {
                return;
            }
            // A title or body drag moves the window by the step, with no clamping to any bounds.
            m_MultiScreenTop += Y - m_y;
            m_MultiScreenLeft += X - m_x;
            m_Window.Top = m_MultiScreenTop;
            m_Window.Left = m_MultiScreenLeft;
        }
        #endregion
    }
}
