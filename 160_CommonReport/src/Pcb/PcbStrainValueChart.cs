/*
 * Chart for a strain test that draws its curves plus a red horizontal line at a strain value, and
 * judges pass or fail against that value. The value starts at 500 and can only be changed to a
 * positive number; each change repaints the chart. Painting draws into an off-screen bitmap, which
 * is then copied to the screen.
 */
using System;
using System.Drawing;
using Display;
using System.Windows.Forms;
using ObdeVio;

namespace CommonReport.Pcb
{
    class PcbStrainValueChart : PcbCommonChart
    {
        private float m_StrainValue;
        public PcbStrainValueChart()
        {
            m_StrainValue = 500f;
        }
        //得到应变值
        public float GetStrainValue() { return m_StrainValue; }
        public void SetStrainValue(float strainValue)
        {
            // Zero or negative values are ignored, so the previous value stays and no repaint
            // happens.
            if (strainValue <= 0)
                return;
            this.m_StrainValue = strainValue;

            Refresh();
        }
        //设置图表的Pass/Fail判断条件
        public override string GetPassOrFail()
        {
            if (m_DataCount <= 0)
                return FailString;

            // Builds a reference series of m_DataCount copies of the strain value; for example, 3
            // points at 500 give {500, 500, 500}. The result passes only when both GetIsAllBelow
            // checks against this series succeed.
            float[] strainValues = new float[m_DataCount];
            for (int i = 0; i < strainValues.Length; i++)
                strainValues[i] = m_StrainValue;

            //仪表读数值均不小于应变值
            if (!GetIsAllBelow(lstE1Temp, strainValues))
                return FailString;

            //指针值均不小于应变值
            if (!GetIsAllBelow(lstE2Temp, strainValues))
                return FailString;

            return PassString;
        }
        //绘制曲线及应变值水平线
        protected override void BaseControl_Paint(Object sender, PaintEventArgs e)
        {
            this.CreateBitmap();
            Graphics grapSur = Graphics.FromImage(this.ControlBitmap);
            grapSur.IntersectClip(e.Graphics.Clip);
            if (m_Chat != null)
                m_Chat.DrawAllLine(grapSur);

            // On success the query gives the lowest and highest x value in m_wParam and m_lParam,
            // which become the end points of the level line; if it fails, no line is drawn.
            QueryCommand command = new QueryCommand(47);
            if (GetChat().Query(command))
            {
                double minX = (double)command.m_wParam;
                double maxX = (double)command.m_lParam;
                float[] xDatas = new float[] { (float)minX, (float)maxX };
                float[] yDatas = new float[] { this.m_StrainValue, this.m_StrainValue };

                DrawLevelLine(grapSur, xDatas, yDatas);
            }

            grapSur.Dispose();
            this.DrawImage(e.Graphics);
        }
        private void DrawLevelLine(Graphics g, float[] xDatas, float[] yDatas)
        {
            if (xDatas == null || yDatas == null || xDatas.Length != yDatas.Length || xDatas.Length == 0)
                return;

            QueryCommand command = new QueryCommand(37);
            command.m_wParam = xDatas;
            command.m_lParam = yDatas;

            //将float序列转换为像素
            if (!GetChat().Query(command))
                return;

            Chat chat = GetChat();
            if (chat == null)
                return;

            StyleParamter sPara = chat.GetSytleParam();
            Pen colorPen = new Pen(Color.Red, sPara.BoldGrid);

            // After a successful query, m_wParam holds the converted pixel points in place of the
            // float array.
            Point[] points = (Point[])command.m_wParam;
            if (points == null || points.Length == 0)
                return;

            g.DrawLines(colorPen, points);
        }

    }
}
