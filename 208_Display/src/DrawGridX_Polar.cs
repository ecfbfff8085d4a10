/*
 * Draws the vertical axis of a polar chart: a grid-styled line down the horizontal middle of the
 * plotting area, labelled 90 above its top and 270 below its bottom, plus a plain line along the
 * area's right edge. Both methods read the area bounds from m_SingleLineArea and the colours,
 * widths and font from m_Graph, so those inherited fields must be set before either is called.
 */
namespace Display
{
    using System.Drawing;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// X軸描画クラス
    /// </summary>
    public class DrawGridX_Polar : DrawGridX
    {
        /// <summary>
        /// X軸描画
        /// </summary>
        /// <param name="graph">Graphicterオブジェクト</param>
        public override void DrawX(Graphics graph)
        {
            /********************* 描写エリア計算 *********************/

            // 上表示点
            int iTopY = m_SingleLineArea.GetFGraphTop();

            // 下表示点
            int iBottomY = m_SingleLineArea.GetFGraphBottom();

            // 横軸数値の中心となるX座標算
            int iCenterX = m_SingleLineArea.GetFGraphLeft() + ((m_SingleLineArea.GetFGraphRight() - m_SingleLineArea.GetFGraphLeft()) / 2);

            // The centre above uses integer division, so with left 100 and right 301 it lands at
            // 100 + 201 / 2 = 200; the grid pen takes its width from m_BoldGrid.
            Pen clinegrid = new Pen(m_Graph.m_clrGrid, m_Graph.m_BoldGrid);   // 格子線ペン

            LineStyle linestyle = new LineStyle();   // 線種

            /********************* グリッド&原点の横軸線表示 設定 *********************/
            if (m_Graph.m_LineStyleGrid > 0)
            {
                // A grid style of 0 or below keeps the pen solid; a positive style switches it to
                // the dash pattern LineStyle returns for that number.
                clinegrid.DashStyle = DashStyle.Custom;
                clinegrid.DashPattern = linestyle.GetLineStyle(m_Graph.m_LineStyleGrid);
            }

            /********************* 文字表示設定 *********************/
            // Brush生成
            SolidBrush brsTxtCoodX = new SolidBrush(m_Graph.m_clrCoordX);

            // 文字位置を調整する為に文字サイズを取得
            // 文字列サイズを取得
            SizeF szTxt = graph.MeasureString("90", m_Graph.m_lfCoordX);

            /********************* 上部表示 *********************/
            // 文字
            graph.DrawString("90", m_Graph.m_lfCoordX, brsTxtCoodX, iCenterX - (szTxt.Width / 2.0F), iTopY - szTxt.Height);

            /********************* 下部表示 *********************/
            // 文字
            graph.DrawString("270", m_Graph.m_lfCoordX, brsTxtCoodX, iCenterX - (szTxt.Width / 2.0F), iBottomY);

            /********************* 中央表示 *********************/
            // 数値の表示中心点Xに線を表示
            graph.DrawLine(clinegrid, iCenterX, iTopY, iCenterX, iBottomY);
        }

        /// <summary>
        /// X軸左右線描画
        /// </summary>
        /// <param name="g">Graphicterオブジェクト</param>
        public override void DrawLeftRightLine(Graphics g)
        {
            m_SingleLineArea.GetFGraphLeft();       // 描写左位置取得
            m_SingleLineArea.GetFGraphRight();      // 描写右位置取得
            Pen pen = new Pen(m_Graph.m_clrGrid);   // 線Pen
            int iposx;                              // ペン位置

            // 右線表示
            iposx = m_SingleLineArea.GetFGraphRight();
            // Only the right edge is drawn here, from the area's top to its bottom, with a
            // one-pixel pen in the grid colour.
            g.DrawLine(pen, iposx, m_SingleLineArea.GetFGraphTop(), iposx, m_SingleLineArea.GetFGraphBottom());
        }
    }
}
