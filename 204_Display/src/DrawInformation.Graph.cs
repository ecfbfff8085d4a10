/*
 * Draws the chart overlays of a DrawInformation: the zoom buttons, the legend box and the
 * statistics panel, all placed from coordinates in m_PelsPosition and colored from m_Graph. Each
 * drawing method first runs a chain of guard checks and returns silently when a flag is off or an
 * object is missing. DrawStatValue lays out the statistics box inside the curve area, moving its
 * stored offset back in when the box falls outside. It then writes each entry of m_vecStatValue
 * either as a title row or as a "name:value" row. In custom mode it hands off to DrawCustomStat,
 * which draws beside the curve area instead. GetLocalLegend reports the same legend rectangle that
 * DrawLegend fills.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Display
{
    public partial class DrawInformation : IDrawInformation
    {
        /// <summary>
        /// 绘制左下角对应的缩放按钮
        /// </summary>
        private void DrawUpDownRect(Graphics graph)
        {
            // The buttons are drawn only when all four guards pass: the button flag is set,
            // m_Condition exists, the Y signal type equals 40 and the speed status equals 3.
            if (false == m_MiddleData.m_bHaveZoomInOutBtn)
            {
                return;
            }

            if (null == m_Condition)
            {
                return;
            }

            if (40 != m_Condition.m_YSignalType)
            {
                return;
            }

            int onPlayState = m_Condition.m_CycleMachine.m_SpeedStatus;
            if (3 != onPlayState)
            {
                return;
            }

            /*ZOOMOUT*/
            Color clrBorder = m_Graph.GetLineColor();
            // The second button uses the inverse RGB of the line color and keeps its alpha. For
            // example, a line color of (200,100,50) gives (55,155,205).
            Color clrBack = Color.FromArgb(clrBorder.A, 255 - clrBorder.R, 255 - clrBorder.G, 255 - clrBorder.B);

            Font font = new Font("微软雅黑", 8);
            int nBorder = 1;
            // The border is subtracted on both sides, so a 16-pixel button becomes a 14-pixel
            // filled square that starts one pixel below y.
            int wid = m_PelsPosition.m_nZoomInOutWidth - nBorder * 2; //矩形宽度
            int hgt = m_PelsPosition.m_nZoomInOutHeight - nBorder * 2;//矩形高度

            int x = 0;        //左上角横坐标
            // With the Y zoom controls shown, the buttons sit 5 pixels to the right of the Y
            // zoom-out control. Otherwise they take the X of the Y zoom-in control.
            if (true == m_PelsPosition.m_bShowZoomY)
            {
                x = m_PelsPosition.m_ipYZoomOutValue.X + m_PelsPosition.m_nZoomInOutWidth + 5;
            }
            else
            {
                x = m_PelsPosition.m_ipYZoomInValue.X;
            }

            Brush brushBorder = new SolidBrush(clrBorder);
            int y = m_PelsPosition.m_ipYZoomOutValue.Y;        //左上角纵坐标

            graph.FillRectangle(brushBorder, x, y + nBorder, wid, hgt);

            String str1 = ObdeVio.MultiLanguage.GetText(10832);

            SizeF size1 = graph.MeasureString(str1, font);
            // This centers the label vertically in the button height. For a height of 20 and text
            // 14 high, the text starts at y+3.
            float gap1 = (y + (m_PelsPosition.m_nZoomInOutHeight - size1.Height) / 2.0f);
            // The label starts one pixel past the full, unshrunk button width, to the right of the
            // first square.
            PointF pt1 = new PointF(x + m_PelsPosition.m_nZoomInOutWidth + 1, gap1);

            // Each label is drawn with the same brush as its square, so text and square share a
            // color.
            graph.DrawString(str1, font, brushBorder, pt1);

            /*ZOOMIN*/
            float gapX = pt1.X + size1.Width + 2;

            // The second square starts 2 pixels after the first label ends, so its position
            // depends on the measured width of that text.
            Brush pen = new SolidBrush(clrBack);

            /*画矩形*/
            graph.FillRectangle(pen, gapX, y + nBorder, wid, hgt);

            String str = ObdeVio.MultiLanguage.GetText(10833);
            SizeF size = graph.MeasureString(str, font);
            float gap = (y + (m_PelsPosition.m_nZoomInOutHeight - size.Height) / 2.0f);

            PointF pt2 = new PointF(gapX + m_PelsPosition.m_nZoomInOutWidth + 1, gap);

            graph.DrawString(str, font, pen, pt2);

        }

        /// <summary>
        /// 绘制图例
        /// </summary>
        public override void DrawLegend(Graphics graph)
        {
            // Nothing is drawn unless position data and graph attributes exist, the graph and
            // legend are both shown, the legend setting is on and a single-line area exists.
            if (null == m_PelsPosition || null == m_Graph)
            {
                return;
            }

            if (false == m_PelsPosition.m_bShowGraph)
            {
                return;
            }

            if (false == m_MiddleData.m_bLegend)
            {
                return;
            }

            if (null == m_SingleLineArea)
            {
                return;
            }

            if (false == m_PelsPosition.m_bShowLegend)
            {
                return;
            }

            Brush brush = new SolidBrush(m_Graph.GetLineColor());
            Color clr = m_Graph.GetLineColor();
            // The inner fill is the line color at half brightness, for example (200,100,50)
            // becomes (100,50,25). This overload of FromArgb makes the brush fully opaque.
            Brush brushBack = new SolidBrush(Color.FromArgb(clr.R / 2, m_Graph.GetLineColor().G / 2, (m_Graph.GetLineColor()).B / 2));

            int left = 0;
            int right = 0;
            int top = 0;
            int bottom = 0;

            left = m_PelsPosition.m_ipLegendValue.X;
            top = m_PelsPosition.m_ipLegendValue.Y;
            right = left + m_PelsPosition.m_nLegendWidth;
            bottom = top + m_PelsPosition.m_nLegendHeight;

            Rectangle rectBorder = new Rectangle(left, top, (right - left), (bottom - top));

            // The whole legend rectangle is first filled with the line color. The inactive case
            // returns after this step.
            graph.FillRectangle(brush, rectBorder);

            if (false == m_Condition.m_bActiveLine)
            {
                return;
            }

            Brush brushBorder = new SolidBrush(m_Graph.GetLineColor());

            graph.FillRectangle(brushBorder, rectBorder);
            // For the active line, a 2-pixel frame of line color is left around a darker inner
            // fill.
            graph.FillRectangle(brushBack, rectBorder.X + 2, rectBorder.Y + 2, rectBorder.Width - 4, rectBorder.Height - 4);
        }


        /// <summary>
        /// 获取本地图例区域
        /// </summary>
        public override bool GetLocalLegend(out Rectangle rect)
        {
            // The result is true only under the same conditions that let DrawLegend draw, minus
            // its m_Graph check. Every other path returns an empty rectangle with false.
            if (false == m_MiddleData.m_bLegend)
            {
                rect = new Rectangle(0, 0, 0, 0);
                return false;
            }

            if (null == m_PelsPosition)
            {
                rect = new Rectangle(0, 0, 0, 0);
                return false;
            }

            if (null != m_SingleLineArea)
            {
                if (false == m_PelsPosition.m_bShowGraph)
                {
                    rect = new Rectangle(0, 0, 0, 0);
                    return false;
                }

                if (false == m_PelsPosition.m_bShowLegend)
                {
                    rect = new Rectangle(0, 0, 0, 0);
                    return false;
                }

                Point pt = m_PelsPosition.m_ipLegendValue;

                int wid = m_PelsPosition.m_nLegendWidth;
                int hgt = m_PelsPosition.m_nLegendHeight;

                // The rectangle is absolute, taken directly from the stored legend position and
                // size. It is not offset by the curve area.
                rect = new Rectangle(pt.X, pt.Y, wid, hgt);

                return true;
            }

            rect = new Rectangle(0, 0, 0, 0);
            return false;
        }

        /// <summary>
        /// 绘制统计信息
        /// </summary>
        public override void DrawStatValue(Graphics graph)
        {
            // Even when there is nothing to draw, custom mode still draws the signal name before
            // returning.
            if (null == graph || null == m_Graph || null == m_PelsPosition || null == m_SingleLineArea
                || false == m_bDrawState || null == m_PelsPosition.m_vecStatValue || 0 == m_PelsPosition.m_vecStatValue.Count)
            {
                if (true == m_MiddleData.m_bCustomElec)
                {
                    DrawSignalName(graph);
                }
                return;
            }

            if (false == m_PelsPosition.m_bShowGraph)
            {
                // With the graph hidden, the stored statistics rectangle is reset to empty.
                m_RtStatInfo = new Rectangle(0, 0, 0, 0);

                if (true == m_MiddleData.m_bCustomElec)
                {
                    DrawSignalName(graph);
                }
                return;
            }

            if (true == m_MiddleData.m_bCustomElec)
            {
                // Custom mode replaces the whole layout below. DrawCustomStat reads
                // m_RtStatInfo.Top as it was left by earlier calls.
                DrawCustomStat(graph);
                return;
            }
            Brush brushStat = new SolidBrush(m_Graph.m_clrInfoBack);//绘制统计信息的背景颜色

            int left = 0;
            int right = 0;
            int top = 0;
            int bottom = 0;
            int num = m_PelsPosition.m_vecStatValue.Count;

            // m_ipStatDisValue is an offset from the top-left corner of the curve rectangle, so
            // the box moves with the curve area.
            left = m_SingleLineArea.m_SingleRect.Left + m_PelsPosition.m_ipStatDisValue.X;
            top = m_SingleLineArea.m_SingleRect.Top + m_PelsPosition.m_ipStatDisValue.Y;

            right = left + m_PelsPosition.m_nStatWidth;
            bottom = top + m_PelsPosition.m_nStatHeight;

            m_RtStatInfo = new Rectangle(left, top, (right - left), (bottom - top));

            // The stored offset itself is rewritten, so the box keeps its new place on later
            // calls. Its right edge goes to m_FrtPoint.X and its top to m_FrtPoint.Y. For example,
            // with Left=50, FrtPoint.X=400 and width 120, the offset X becomes 230 and the box
            // spans 280 to 400.
            if (false == m_SingleLineArea.m_SingleRect.IntersectsWith(m_RtStatInfo))
            {
                /*统计信息区域移回曲线区域内*/
                m_PelsPosition.m_ipStatDisValue.X = m_SingleLineArea.m_FrtPoint.X - m_SingleLineArea.m_SingleRect.Left - m_PelsPosition.m_nStatWidth;
                m_PelsPosition.m_ipStatDisValue.Y = m_SingleLineArea.m_FrtPoint.Y - m_SingleLineArea.m_SingleRect.Top;

                left = m_SingleLineArea.m_SingleRect.Left + m_PelsPosition.m_ipStatDisValue.X;
                top = m_SingleLineArea.m_SingleRect.Top + m_PelsPosition.m_ipStatDisValue.Y;
                right = left + m_PelsPosition.m_nStatWidth;
                bottom = top + m_PelsPosition.m_nStatHeight;

                m_RtStatInfo = new Rectangle(left, top, (right - left), (bottom - top));
            }

            String strValue;
            // Only entry 0 sets the height of the title band, measured in the title font. The band
            // spans the full box width.
            SizeF size = graph.MeasureString(m_PelsPosition.m_vecStatValue[0], m_Graph.m_lfInfoTitle);

            Size sizef = size.ToSize();

            int aa = m_RtStatInfo.Left;
            int bb = m_RtStatInfo.Top;
            int cc = m_RtStatInfo.Width;
            Rectangle rectTitle = new Rectangle(aa, bb, cc, sizef.Height);

            graph.FillRectangle(new SolidBrush(m_Graph.m_clrInfoTitleBack), rectTitle);//统计信息标题背景
            // The remaining height below the title band gets the statistics background.
            Rectangle rect = new Rectangle(m_RtStatInfo.Left, (m_RtStatInfo.Top + rectTitle.Height), m_RtStatInfo.Width, (m_RtStatInfo.Height - rectTitle.Height));

            /*绘制统计信息背景区域*/
            graph.FillRectangle(brushStat, rect.Left, rect.Top, rect.Width, rect.Height);

            for (int value = 0; value < num; value++)
            {
                string str = null;

                // String does not implement IFormattable, so the "s" specifier has no effect and
                // strValue equals the entry.
                strValue = string.Format("{0:s}", m_PelsPosition.m_vecStatValue[value]);

                int comma = strValue.IndexOf(':');

                // A colon at index 0 or no colon at all makes the entry a title row. "Max:12.5"
                // gives the name "Max:" in info-text color and the value "12.5" in line color,
                // drawn right after the name's measured width.
                if (comma > 0)      //如果有':'
                {
                    str = strValue.Substring(0, (comma + 1)); //第一个参数是起始下标, 第2个参数是取的字符数
                }
                else
                {
                    graph.DrawString(strValue, m_Graph.m_lfInfoTitle, new SolidBrush(m_Graph.m_clrInfoTitle), aa, bb);//统计名称
                    // Title rows advance by their height in the title font. Stat rows advance by
                    // the height of the full string in the stat font.
                    bb += graph.MeasureString(strValue, m_Graph.m_lfInfoTitle).ToSize().Height;
                    continue;
                }

                size = graph.MeasureString(str, m_Graph.m_lfStat);

                /*绘制统计值的信息*/
                float tempLeft = aa + size.Width;  //保证统计信息名称和统计信息数值整齐画出

                graph.DrawString(str, m_Graph.m_lfStat, new SolidBrush(m_Graph.m_clrInfoText), aa, bb);//统计名称

                graph.DrawString(strValue.Substring(comma + 1, strValue.Length - comma - 1), m_Graph.m_lfStat, new SolidBrush(m_Graph.GetLineColor()), tempLeft, bb);

                int tempHeight = bb;  // 统计数据每行的纵坐标位置

                size = graph.MeasureString(strValue, m_Graph.m_lfStat);
                Size sizeValue = size.ToSize();

                tempHeight += sizeValue.Height;
                bb = tempHeight;
            }

            // The extra per-line rows are drawn only when statistics item 16 is enabled and lines
            // are not detached.
            if (false == m_Condition.m_bStatItem[16] || m_MiddleData.m_bLineDetach)
            {
                return;
            }

            for (int i = 0; i < m_lstInformation.Count; i++)
            {
                // The Y digit count builds a fixed-point format. With 2 digits it becomes
                // "{0:f2}", so 3.14159 shows as "3.14" after the localized text.
                string strDigits = string.Format("{0:d}", m_Condition.m_nDigitsY);
                strDigits = "{0:f" + strDigits + "}";

                // The format string is the localized text joined with the digit format. The value
                // shown is half of entry 5 of that line's statistics, drawn in that line's color.
                string strStat = string.Format(ObdeVio.MultiLanguage.GetText(2013) + strDigits, m_lstInformation[i].m_fltStatValue[5] / 2d);
                graph.DrawString(strStat, m_lstGraphAttri[i].m_lfStat, new SolidBrush(m_lstGraphAttri[i].GetLineColor()), aa, bb);

                // The row is drawn in the stat font but advanced by its height in the title font.
                bb += graph.MeasureString(strStat, m_lstGraphAttri[i].m_lfInfoTitle).ToSize().Height;
            }
        }

        /// <summary>
        /// 绘制统计信息
        /// </summary>
        protected void DrawCustomStat(Graphics graph)
        {
            /*自定义填充数据*/
            int left = 0;
            int right = 0;
            int top = 0;
            int num = m_PelsPosition.m_vecStatValue.Count;

            // The custom box starts at the right edge of the curve area. With Left=50 and
            // Width=600 it spans 650 to 650 plus the stat width, and it is as tall as the curve
            // area.
            left = m_SingleLineArea.m_SingleRect.Width + m_SingleLineArea.m_SingleRect.Left;//统计个数的右界
            top = m_RtStatInfo.Top;/*滚动条的高范围*/
            right = left + m_PelsPosition.m_nStatWidth;

            m_RtStatInfo = new Rectangle(left, top, (right - left), m_SingleLineArea.m_SingleRect.Height);

            left = m_RtStatInfo.Left;
            top = m_RtStatInfo.Top;

            // Starting at 1 skips entry 0. Unlike the normal layout, no title band or background
            // is filled here.
            int iterator = 1;
            while (iterator < num)
            {
                String strValue = string.Format("{0:s}", m_PelsPosition.m_vecStatValue[(iterator)]);
                int seperator = strValue.IndexOf(':');//获取分隔符所在的冒号

                // The split rule matches DrawStatValue, but both parts of a "name:value" row are
                // drawn in the title color.
                if (seperator <= 0)
                {
                    graph.DrawString(strValue, m_Graph.m_lfInfoTitle, new SolidBrush(m_Graph.m_clrInfoTitle), left, top);//统计名称
                    top += graph.MeasureString(strValue, m_Graph.m_lfInfoTitle).ToSize().Height;
                }
                else
                {
                    String str = strValue.Substring(0, seperator + 1);

                    SizeF size = graph.MeasureString(str, m_Graph.m_lfStat);//获取"paraName:"的长度

                    graph.DrawString(str, m_Graph.m_lfStat, new SolidBrush(m_Graph.m_clrInfoTitle), left, top);//统计名称

                    graph.DrawString(strValue.Substring(seperator + 1, strValue.Length - seperator - 1), m_Graph.m_lfStat, new SolidBrush(m_Graph.m_clrInfoTitle), left + size.Width, top);

                    size = graph.MeasureString(strValue, m_Graph.m_lfStat);
                    Size sizeValue = size.ToSize();
                    top += sizeValue.Height;
                }
                iterator++;
            }
            // After the list, the signal name is drawn. This matches the fallback paths of
            // DrawStatValue.
            DrawSignalName(graph);
        }
    }
}
