/*
 * Hosts the table in a document view. On load, when XmlData is set, it creates a TableControl with
 * a Word-mode TableChat and passes the saved data to it. It then turns the chat's rows into
 * tab-separated text for the control's copy menu. Paint goes straight to the chat, and each resize
 * sends it command 0.
 */
using CommonInterface;
using ObdeVio;
using Display;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace ViewControl
{
    /// <summary>
    /// 报表控件
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [Guid("832CC1F0-A841-4ED2-A876-7A89ADD0F8EF")]
    public class TableControlAx : AxCtrl
    {
        /// <summary>
        /// 绘图类
        /// </summary>
        private TableChat m_Chat = null;
        /// <summary>
        /// 报表控件
        /// </summary>
        public TableControlAx()
        {
        }
        /// <summary>
        /// 绘制事件
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">事件</param>
        protected override void AxCtrl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // Nothing is drawn until AxCtrl_Load has created the chat.
            if (m_Chat != null)
                m_Chat.DrawAllLine(e.Graphics);
        }
        /// <summary>
        /// 重置大小改变事件
        /// </summary>
        /// <param name="e">事件</param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Command 0 makes the chat update BaseDraw's sizing and repaint; the client rectangle
            // travels as wParam.
            if (m_Chat != null)
                ExtFun.SendCmd(m_Chat, 0, ClientRectangle, null);
        }
        /// <summary>
        /// 控件加载事件
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">事件</param>
        protected override void AxCtrl_Load(object sender, EventArgs e)
        {
            // Built only when XmlData holds non-blank text; otherwise the control stays empty.
            if (!string.IsNullOrWhiteSpace(this.XmlData))
            {
                TableControl frm = new TableControl();
                m_Chat = new TableChat(true);
                frm.Parent = this;
                frm.SetupForWord(this.Width, this.Height, this.XmlData, "Table", m_Chat, this.DataFileName, this.IsBigData, "TableData", 1);

                List<TableRow> rows = m_Chat.GetContent();

                // Text format: the first cell as is, then each later cell after two tabs,
                // left-aligned and padded to 10 characters. Rows are joined by CRLF, with none
                // after the last. Example: "Time" and "A" give "Time", two tabs, then "A" plus
                // nine spaces.
                StringBuilder sb = new StringBuilder();

                for (int p = 0; p < rows.Count; p++)
                {
                    TableRow row = rows[p];
                    List<TableCell> cells = row.m_lstCell;

                    for (int i = 0; i < cells.Count; i++)
                    {
                        string str = cells[i].m_Content;
                        if (i == 0)
                            sb.Append(str);
                        else
                            sb.AppendFormat("\t\t{0,-10}", str);
                    }

                    if (p != rows.Count -1)
                        sb.Append("\r\n");
                }

                frm.AddMenuOfCopyData(sb.ToString());
            }

        }
    }
}
