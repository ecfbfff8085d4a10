/*
 * Holds a row of TableCell values and its height. Cells are added with content and colour, then
 * get their widths and font from SetWidthHeightFont once the column layout is known. The row saves
 * each cell as a TableCell child element, loads them back in document order, and Dispose releases
 * each cell's brush.
 */
using Algorithm;
using CommonInterface;
using ObdeVio;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace ViewControl
{
    struct TableRow
    {
        public float m_Height;
        public List<TableCell> m_lstCell;

        public const string XML_TABLEROW = "TableRow";

        // 添加一个单元格
        public void AddCell(String content, Color color)
        {
            TableCell tableCell = new TableCell();

            if (content != null)
            {
                tableCell.m_Content = content;
            }
            
            // Each cell gets its own new brush, so disposing the row's cells frees every brush it
            // created.
            tableCell.m_Brush = new SolidBrush(color);

            AddCell(tableCell);
        }

        public void AddCell(List<string> lst, Color color)
        {
            foreach (string content in lst)
            {
                AddCell(content, color);
            }
        }

        /// <summary>
        /// The list is created on the first add, so a default TableRow has a null list until a cell
        /// is added.
        /// </summary>
        private void AddCell(TableCell tableCell)
        {
            if (m_lstCell == null)
            {
                m_lstCell = new List<TableCell>();
            }

            m_lstCell.Add(tableCell);
        }

        // 设置后续数据
        public void SetWidthHeightFont(List<float> lstWidth, float height, Font contentFont)
        {
            m_Height = height;

            // Widths are matched to cells by position. Widths beyond the cell count are ignored,
            // and cells beyond the width list keep their previous width and font.
            for (int i = 0; i < lstWidth.Count; i++)
            {
                if (m_lstCell.Count > i)
                {
                    TableCell tableCell = m_lstCell[i];
                    tableCell.m_Width = lstWidth[i];
                    tableCell.m_Font = contentFont;

                    // TableCell is a struct, so the changed copy must be written back into the
                    // list.
                    m_lstCell[i] = tableCell;
                }
            }
        }

        // 获取平均数据
        public static float GetAverageWidth(float dataAreaWidth, float minWidth, int count)
        {
            // For example, a width of 600 over 8 columns gives 75. With minWidth 100 the result is
            // 100, so the row can be wider than the data area.
            float val = dataAreaWidth / count;

            if (val < minWidth)
            {
                val = minWidth;
            }

            return val;
        }

        // 获取总宽度
        public float GetTotalWidth()
        {
            float val = 0;

            foreach (TableCell tableCell in m_lstCell)
            {
                val += tableCell.m_Width;
            }

            return val;
        }

        public void SaveLayOut(XmlElement element)
        {
            foreach (TableCell tableCell in m_lstCell)
            {
                XmlElement tableCellElement = element.OwnerDocument.CreateElement(TableCell.XML_TABLECELL);
                element.AppendChild(tableCellElement);

                tableCell.SaveLayOut(tableCellElement);
            }
        }

        public static TableRow LoadLayOut(XmlNode node)
        {
            TableRow tableRow = new TableRow();

            // Only direct TableCell children are selected, in document order.
            XmlNodeList tableCellList = node.SelectNodes(TableCell.XML_TABLECELL);

            if (tableCellList != null)
            {
                if (tableCellList.Count > 0)
                {
                    for (int i = 0; i < tableCellList.Count; i++)
                    {
                        XmlNode tableCellNode = tableCellList[i];
                        tableRow.AddCell(TableCell.LoadLayOut(tableCellNode));
                    }
                }
            }

            return tableRow;
        }

        public void Dispose()
        {
            if (m_lstCell == null)
            {
                return;
            }

            foreach (TableCell tableCell in m_lstCell)
            {
                tableCell.Dispose();
            }
        }
    }
}
