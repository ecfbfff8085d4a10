/*
 * Draws a waterfall chart: a DataSeries holds rows of 3D points, and DrawChart projects each row
 * to screen coordinates and strokes it as a polyline. Drawing works on a deep copy of the rows, so
 * the caller's DataSeries is never modified. The projected rows go back to the caller through the
 * ref list. Value labels are then placed at the row ends, spaced apart so they do not overlap.
 * LineStyle supplies the pen thickness and dash pattern, and the ChartStyle supplies the colours.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ThreeDGraph
{
    [Serializable()]
    public class DataSeries
    {
        private LineStyle m_LineStyle;

        /// <summary>
        /// Each array is one row (one trace) of the waterfall, and rows are drawn in list order.
        /// </summary>
        private List<Point3[]> m_PointArray;

        public DataSeries()
        {
            this.m_LineStyle = new LineStyle();
            this.m_PointArray = new List<Point3[]>();
        }

        public List<Point3[]> PointArray
        {
            get { return m_PointArray; }
            set { m_PointArray = value; }
        }

        public LineStyle LineStyle
        {
            get { return m_LineStyle; }
            set { m_LineStyle = value; }
        }

        /// <summary>
        /// Copies each point with Point3.Clone into new arrays, so changes to the copy's points do
        /// not reach this series. The copy's LineStyle is the fresh default one made by the
        /// constructor, not this series' style.
        /// </summary>
        public DataSeries Clone()
        {
            DataSeries cl = new DataSeries();
            cl.m_PointArray = new List<Point3[]>();
            for (int i = 0; i < this.PointArray.Count; ++i)
            {
                Point3[] arr = new Point3[this.PointArray[i].Length];
                for (int j = 0; j < this.PointArray[i].Length; ++j)
                {
                    arr[j] = this.PointArray[i][j].Clone();
                }

                cl.m_PointArray.Add(arr);
            }

            return cl;

        }

    } // end Data Series

    [Serializable()]
    public class FFTData
    {
        public int LineIndex;
        public int RealIndex;
        public Single[] XData;
        public Single YData;
        public Single[] ZData;
    }

    [Serializable()]
    public class LineStyle
    {
        /// <summary>
        /// With these defaults, an unset style draws solid black lines one unit thick, since the
        /// DashStyle default value is Solid.
        /// </summary>
        private Color m_LineColor = Color.Black;
        private System.Drawing.Drawing2D.DashStyle m_LinePattern;
        private float m_LineThickness = 1.0F;

        public LineStyle()
        {
        }

        public virtual System.Drawing.Drawing2D.DashStyle Pattern
        {
            get { return this.m_LinePattern; }
            set { this.m_LinePattern = value; }
        }

        public float Thickness
        {
            get { return this.m_LineThickness; }
            set { this.m_LineThickness = value; }
        }

        public virtual Color LineColor
        {
            get { return this.m_LineColor; }
            set { this.m_LineColor = value; }
        }
    }

    public enum SPECTRUM_TYPE
    {
        /// <summary>
        /// The values count up from 0, so SPECTRUM_TYPE_EU2 is 8.
        /// </summary>
        SPECTRUM_TYPE_EU = 0,
        SPECTRUM_TYPE_EUrms,
        SPECTRUM_TYPE_EUEU,
        SPECTRUM_TYPE_EUrmsEUrms,
        SPECTRUM_TYPE_EUEUHZ,
        SPECTRUM_TYPE_EUrmsEUrmsHZ,
        SPECTRUM_TYPE_EURootHZ,
        SPECTRUM_TYPE_EUrmsRootHZ,
        SPECTRUM_TYPE_EU2
    };

    public enum AXIS_Z_TYPE
    {
        AXIS_ZTYPE_LIN = 0,
        AXIS_ZTYPE_LOG,
        AXIS_ZTYPE_DB,
    }

    [Serializable()]
    public class DrawChart
    {
        private const int SignalTypeCoherence = 184;
        private const int SignalTypePhase = 39;

        private WaterFallControl m_WaterControl;

        public DrawChart(WaterFallControl control)
        {
            m_WaterControl = control;
        }

        /// <summary>
        /// Needs at least one row in ds, because the first row's length sizes the shared buffer. On
        /// return, xspoints holds a new list with the projected rows.
        /// </summary>
        public void DrawWaterFallChart(Graphics g, DataSeries ds, ChartStyle cs,
            ref List<Point3[]> xspoints)
        {
            Font MyLabelFont = new Font("Arial Narrow", 8, FontStyle.Regular);
            SolidBrush MyLabelBrush = new SolidBrush(cs.LabelColor);
            SizeF sf = g.MeasureString("0", MyLabelFont);

            xspoints = new List<Point3[]>();

            Pen LinePen = new Pen(cs.SignalColor, ds.LineStyle.Thickness);
            LinePen.DashStyle = ds.LineStyle.Pattern;

            List<Point3[]> pointsClone = new List<Point3[]>();
            pointsClone = ds.Clone().PointArray;

            // One slot shorter than a row, so the last point of each row is left out of the
            // polyline and serves only as the label anchor. The buffer is reused for every row, so
            // rows are expected to match the first row's length; a longer row would overrun it.
            System.Drawing.PointF[] pointsLinePen = new System.Drawing.PointF[pointsClone[0].Length - 1];
            for (int i = 0; i < pointsClone.Count; i++)
            {
                Point3[] pNew = new Point3[pointsClone[0].Length];
                // This only aliases the cloned row, so the freshly allocated array above is
                // dropped.
                pNew = pointsClone[i];

                // The log Z axis needs its own matrix and transform, and every other Z type uses
                // the linear pair.
                if (cs.AxisZType != AXIS_Z_TYPE.AXIS_ZTYPE_LOG)
                {
                    Matrix3 m = Matrix3.SetXYAngle(cs.XYAngle);

                    for (int j = 0; j < pNew.Length; j++)
                    {
                        pNew[j].Transform(m, m_WaterControl, cs);
                        pNew[j].Index = pointsClone[i][j].Index;

                        if (j < pNew.Length - 1)
                        {
                            pointsLinePen[j] = new System.Drawing.PointF(pNew[j].X,
                                pNew[j].Y);
                        }
                    }
                }
                else
                {
                    Matrix3 m = Matrix3.LogSetXYAngle(cs.XYAngle);
                    for (int j = 0; j < pNew.Length; j++)
                    {
                        pNew[j].LogTransform(m, m_WaterControl, cs);
                        pNew[j].Index = pointsClone[i][j].Index;
                        if (j < pNew.Length - 1)
                        {
                            pointsLinePen[j] = new System.Drawing.PointF(pNew[j].X,
                                pNew[j].Y);
                        }
                    }
                }
                xspoints.Add(pNew);
                g.DrawLines(LinePen, pointsLinePen);
            }

            // Labels are skipped for coherence and phase signals. For all other types, each label
            // shows the W of a row's second-to-last point, rounded by SetDigital.
            if (cs.SignalType != SignalTypeCoherence
                && cs.SignalType != SignalTypePhase)
            {
                int pvious = 0;
                for (int i = 0; i < xspoints.Count; ++i)
                {
                    // The first row's label is shifted one character right and one text height up
                    // from its end point.
                    if (i == 0)
                    {
                        Single val = (Single)(cs.SetDigital(pointsClone[i][xspoints[0].Length - 2].W,
                            cs.YDigital));
                        g.DrawString(val.ToString(), MyLabelFont, MyLabelBrush,
                            (Single)(xspoints[i][xspoints[0].Length - 1].X + sf.Width),
                            (Single)(xspoints[i][xspoints[0].Length - 1].Y - sf.Height));
                    }

                    // A row gets a label only when its end point lies more than 2.8 label heights
                    // above the last labelled row. For example, with a text height of 12 the gap
                    // must exceed 33.6. At i = 0 the gap is zero, so row 0 is not labelled twice.
                    if ((xspoints[pvious][xspoints[0].Length - 1].Y - xspoints[i][xspoints[0].Length - 1].Y)
                        > 2.8 * sf.Height)
                    {
                        Single val = (Single)(cs.SetDigital(pointsClone[i][xspoints[0].Length - 2].W,
                            cs.YDigital));
                        g.DrawString(val.ToString(), MyLabelFont, MyLabelBrush,
                            xspoints[i][xspoints[0].Length - 1].X,
                            xspoints[i][xspoints[0].Length - 1].Y);
                        pvious = i;
                    }
                }
            }

            LinePen.Dispose();
        }

    }
}
