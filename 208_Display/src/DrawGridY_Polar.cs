/*
 * Draws the horizontal axis of a polar chart: a grid-styled line across the vertical middle of the
 * plotting area, labelled 180 left of its left end and 0 right of its right end, plus a plain line
 * along the area's top edge. Both methods take the bounds from m_SingleLineArea and the colours,
 * widths and font from m_Graph.
 */
namespace Display
{
    using System.Drawing;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// Y軸描画クラス
    /// </summary>
    public class DrawGridY_Polar : DrawGridY
    {
        /// <summary>
        /// Y軸描画
        /// </summary>
        /// <param name="graph">Graphicterオブジェクト</param>
        public override void DrawY(Graphics graph)
        {
            /********************* 描写エリア計算 *********************/

            // 左表示点
            int iLeftX = m_SingleLineArea.GetFGraphLeft();

            // 右表示点
            int iRightX = m_SingleLineArea.GetFGraphRight();

            // 横軸数値の中心となるY座標算
            int iCenterY = m_SingleLineArea.GetFGraphTop() + ((m_SingleLineArea.GetFGraphBottom() - m_SingleLineArea.GetFGraphTop()) / 2);

            // With top 50 and bottom 151 the centre is 50 + 101 / 2 = 100, since integer division
            // drops the remainder.
            Pen clinegrid = new Pen(m_Graph.m_clrGrid, m_Graph.m_BoldGrid);   // 格子線ペン

            LineStyle linestyle = new LineStyle();  // 線種

            /********************* グリッド&原点の横軸線表示 設定 *********************/
            if (m_Graph.m_LineStyleGrid > 0)
            {
                // グリッド表示
                clinegrid.DashStyle = DashStyle.Custom;
                // Only a positive grid style replaces the solid line with the custom dash pattern
                // for that style.
                clinegrid.DashPattern = linestyle.GetLineStyle(m_Graph.m_LineStyleGrid);
            }

            /********************* 文字表示設定 *********************/
            // Brush生成
            SolidBrush brsTxtCoodY = new SolidBrush(m_Graph.m_clrCoordX);

            // 文字位置を調整する為に文字サイズを取得
            StringFormat sftxt = new StringFormat();
            // Vertical text runs down the page, so the measured Width becomes the label's
            // on-screen height: each label is centred by subtracting half of it from iCenterY, and
            // the left label is moved left by the measured Height so that it ends at the left
            // edge.
            sftxt.FormatFlags = StringFormatFlags.DirectionVertical;

            // 文字列サイズを取得
            SizeF szTxt = graph.MeasureString("180", m_Graph.m_lfCoordX);

            /********************* 左部表示 *********************/
            // 文字
            graph.DrawString("180", m_Graph.m_lfCoordX, brsTxtCoodY, iLeftX - szTxt.Height, iCenterY - szTxt.Width / 2, sftxt);

            /********************* 右部表示 *********************/
            // 文字
            graph.DrawString("0", m_Graph.m_lfCoordX, brsTxtCoodY, iRightX, iCenterY - szTxt.Width / 2, sftxt);

            /********************* 中央表示 *********************/
            // 数値の表示中心点Yに線を表示する
            graph.DrawLine(clinegrid, iLeftX, iCenterY, iRightX, iCenterY);
        }

        /// <summary>
        /// Y軸線描画
        /// </summary>
        /// <param name="g">Graphicsオブジェクト</param>
        public override void DrawTopBottomLine(Graphics g)
        {
            m_SingleLineArea.GetFGraphBottom();     // 一本グラフ描写下
            Pen pen = null;                         // 線Pen
            int iposy;                              // ペン

            pen = new Pen(m_Graph.m_clrGrid);

            // 上線を表示
            iposy = m_SingleLineArea.GetFGraphTop();
            // Only the top edge is drawn, from left to right, with a one-pixel pen in the grid
            // colour.
            g.DrawLine(pen, m_SingleLineArea.GetFGraphLeft(), iposy, m_SingleLineArea.GetFGraphRight(), iposy);
        }
    }
}
