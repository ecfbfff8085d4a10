// Stand-in for the MSFlexGrid ActiveX control (MSFLXGRD.OCX) and its Windows Forms wrapper
// AxMSFlexGridLib.AxMSFlexGrid: a grid of text cells with a current cell (Row, Col) whose back colour
// can be set, column widths in twips and merge flags. It keeps the cells and paints them as plain
// text; merging of equal neighbouring cells is recorded but not drawn.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MSFlexGridLib
{
    public enum MergeCellsSettings
    {
        flexMergeNever = 0,
        flexMergeFree = 1,
        flexMergeRestrictRows = 2,
        flexMergeRestrictColumns = 3,
        flexMergeRestrictAll = 4,
    }
}

namespace AxMSFlexGridLib
{
    public class DMSFlexGridEvents_MouseDownEvent
    {
        public short button;
        public short shift;
        public int x;
        public int y;

        public DMSFlexGridEvents_MouseDownEvent(short button, short shift, int x, int y)
        {
            this.button = button; this.shift = shift; this.x = x; this.y = y;
        }
    }

    public class DMSFlexGridEvents_MouseMoveEvent : DMSFlexGridEvents_MouseDownEvent
    {
        public DMSFlexGridEvents_MouseMoveEvent(short button, short shift, int x, int y) : base(button, shift, x, y) { }
    }

    public class DMSFlexGridEvents_MouseUpEvent : DMSFlexGridEvents_MouseDownEvent
    {
        public DMSFlexGridEvents_MouseUpEvent(short button, short shift, int x, int y) : base(button, shift, x, y) { }
    }

    public class DMSFlexGridEvents_KeyDownEvent
    {
        public short keyCode;
        public short shift;

        public DMSFlexGridEvents_KeyDownEvent(short keyCode, short shift)
        {
            this.keyCode = keyCode; this.shift = shift;
        }
    }

    public class DMSFlexGridEvents_KeyUpEvent : DMSFlexGridEvents_KeyDownEvent
    {
        public DMSFlexGridEvents_KeyUpEvent(short keyCode, short shift) : base(keyCode, shift) { }
    }

    public delegate void DMSFlexGridEvents_MouseDownEventHandler(object sender, DMSFlexGridEvents_MouseDownEvent e);
    public delegate void DMSFlexGridEvents_MouseMoveEventHandler(object sender, DMSFlexGridEvents_MouseMoveEvent e);
    public delegate void DMSFlexGridEvents_MouseUpEventHandler(object sender, DMSFlexGridEvents_MouseUpEvent e);
    public delegate void DMSFlexGridEvents_KeyDownEventHandler(object sender, DMSFlexGridEvents_KeyDownEvent e);
    public delegate void DMSFlexGridEvents_KeyUpEventHandler(object sender, DMSFlexGridEvents_KeyUpEvent e);

    public class AxMSFlexGrid : Control, ISupportInitialize
    {
        const int TwipsPerPixel = 15;
        const int DefaultColWidth = 960;
        const int RowHeight = 18;

        readonly Dictionary<Point, string> m_Text = new Dictionary<Point, string>();
        readonly Dictionary<Point, Color> m_BackColor = new Dictionary<Point, Color>();
        readonly Dictionary<int, int> m_ColWidth = new Dictionary<int, int>();
        readonly Dictionary<int, bool> m_MergeCol = new Dictionary<int, bool>();
        int m_nRows = 2;
        int m_nCols = 2;
        int m_nTopRow = 1;
        bool m_bRedraw = true;

        /// <summary>The control's saved design-time state; the stand-in keeps it only.</summary>
        public AxHost.State OcxState { get; set; }

        public MSFlexGridLib.MergeCellsSettings MergeCells { get; set; }

        public event EventHandler ClickEvent;
        public event DMSFlexGridEvents_MouseDownEventHandler MouseDownEvent;
        public event DMSFlexGridEvents_MouseMoveEventHandler MouseMoveEvent;
        public event DMSFlexGridEvents_MouseUpEventHandler MouseUpEvent;
        public event DMSFlexGridEvents_KeyDownEventHandler KeyDownEvent;
        public event DMSFlexGridEvents_KeyUpEventHandler KeyUpEvent;

        /// <summary>Rows at the top that do not scroll.</summary>
        public int FixedRows { get; set; } = 1;

        /// <summary>Columns at the left that do not scroll.</summary>
        public int FixedCols { get; set; } = 1;

        /// <summary>The other corner of the selected range (the current cell when one cell is selected).</summary>
        public int RowSel { get; set; }

        public int ColSel { get; set; }

        /// <summary>Font size in points of the whole grid.</summary>
        public float FontSize
        {
            get { return Font.SizeInPoints; }
            set { Font = new Font(Font.FontFamily, value); }
        }

        public int Row { get; set; }

        public int Col { get; set; }

        public int Rows
        {
            get { return m_nRows; }
            set { m_nRows = value; Repaint(); }
        }

        public int Cols
        {
            get { return m_nCols; }
            set { m_nCols = value; Repaint(); }
        }

        /// <summary>The first non-fixed row shown at the top.</summary>
        public int TopRow
        {
            get { return m_nTopRow; }
            set { m_nTopRow = Math.Max(1, Math.Min(value, m_nRows - 1)); Repaint(); }
        }

        /// <summary>While false, changes are not painted.</summary>
        public bool Redraw
        {
            get { return m_bRedraw; }
            set { m_bRedraw = value; Repaint(); }
        }

        /// <summary>Back colour of the current cell (Row, Col).</summary>
        public Color CellBackColor
        {
            get { Color c; return m_BackColor.TryGetValue(new Point(Col, Row), out c) ? c : BackColor; }
            set { m_BackColor[new Point(Col, Row)] = value; Repaint(); }
        }

        public void set_TextMatrix(int row, int col, string value)
        {
            if (col >= m_nCols) m_nCols = col + 1;
            m_Text[new Point(col, row)] = value;
            Repaint();
        }

        public string get_TextMatrix(int row, int col)
        {
            string s;
            return m_Text.TryGetValue(new Point(col, row), out s) ? s : string.Empty;
        }

        /// <summary>Width of a column in twips.</summary>
        public void set_ColWidth(int col, int width)
        {
            if (col >= m_nCols) m_nCols = col + 1;
            m_ColWidth[col] = width;
            Repaint();
        }

        public int get_ColWidth(int col)
        {
            int w;
            return m_ColWidth.TryGetValue(col, out w) ? w : DefaultColWidth;
        }

        public void set_MergeCol(int col, bool value)
        {
            m_MergeCol[col] = value;
        }

        public bool get_MergeCol(int col)
        {
            bool b;
            return m_MergeCol.TryGetValue(col, out b) && b;
        }

        /// <summary>Empties every cell's text.</summary>
        public void Clear()
        {
            m_Text.Clear();
            Repaint();
        }

        /// <summary>Alignment of a column's text; the stand-in keeps it only.</summary>
        public void set_ColAlignment(int col, short value)
        {
        }

        static short Button(MouseButtons buttons)
        {
            return (short)(buttons == MouseButtons.Left ? 1 : buttons == MouseButtons.Right ? 2 : buttons == MouseButtons.Middle ? 4 : 0);
        }

        static short Shift(Keys modifiers)
        {
            return (short)(((modifiers & Keys.Shift) != 0 ? 1 : 0) | ((modifiers & Keys.Control) != 0 ? 2 : 0) | ((modifiers & Keys.Alt) != 0 ? 4 : 0));
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            ClickEvent?.Invoke(this, e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            MouseDownEvent?.Invoke(this, new DMSFlexGridEvents_MouseDownEvent(Button(e.Button), Shift(ModifierKeys), e.X, e.Y));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            MouseMoveEvent?.Invoke(this, new DMSFlexGridEvents_MouseMoveEvent(Button(e.Button), Shift(ModifierKeys), e.X, e.Y));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            MouseUpEvent?.Invoke(this, new DMSFlexGridEvents_MouseUpEvent(Button(e.Button), Shift(ModifierKeys), e.X, e.Y));
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            KeyDownEvent?.Invoke(this, new DMSFlexGridEvents_KeyDownEvent((short)e.KeyCode, Shift(e.Modifiers)));
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            KeyUpEvent?.Invoke(this, new DMSFlexGridEvents_KeyUpEvent((short)e.KeyCode, Shift(e.Modifiers)));
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        void Repaint()
        {
            if (m_bRedraw)
            {
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int y = 0;
            for (int row = 0; row < m_nRows && y < Height; row++)
            {
                // Row 0 is the fixed header; the rest scroll from TopRow.
                if (row > 0 && row < m_nTopRow) continue;
                int x = 0;
                for (int col = 0; col < m_nCols && x < Width; col++)
                {
                    int w = get_ColWidth(col) / TwipsPerPixel;
                    Rectangle rect = new Rectangle(x, y, w, RowHeight);
                    Color back;
                    if (m_BackColor.TryGetValue(new Point(col, row), out back))
                    {
                        using (Brush brush = new SolidBrush(back))
                        {
                            e.Graphics.FillRectangle(brush, rect);
                        }
                    }
                    e.Graphics.DrawRectangle(Pens.Gray, rect);
                    TextRenderer.DrawText(e.Graphics, get_TextMatrix(row, col), Font, rect, ForeColor);
                    x += w;
                }
                y += RowHeight;
            }
        }
    }
}
