/*
 * Draws annotation marks for points on a graph and works out where their label boxes go.
 * CalCenterPoint finds the bounding-box centre of a point set. CalRelativePoints and
 * CalRelativePel push each point outward from that centre by span pixels, then nudge it back
 * toward the graph bounds. CalRectange sizes a label box from the measured text and places it
 * beside a target point. DrawMark paints a point, its crosshair, a leader line and the label box.
 * Every method except CalCenterPoint reads the static fields, so those fields must be assigned
 * before use.
 */
using System.Drawing;
using Algorithm;
using System.Runtime.CompilerServices;

namespace Display
{
    class PolarLineHelper
    {
        /// <summary>
        /// Pixel distance that CalRelativePel moves a point away from the centre, and also the
        /// single correction it applies when a point leaves the graph bounds.
        /// </summary>
        static int span = 10;
        public static SingleLineArea m_SingleLineArea;
        public static GraphAttribute m_Graph;
        /// <summary>
        /// Read only by DrawMark, which draws nothing while m_bZAvailability is false.
        /// </summary>
        public static PelsPosition m_PelsPosition;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DrawMark(Graphics g, NoteMark noteMark, Point centerPel, Pen pen,Brush brush,Brush brushnote)
        {
            RectangleF noteRect;
            if (!m_PelsPosition.m_bZAvailability)
            {
                return;
            }
            noteRect = noteMark.m_NoteArea;
            // An active mark gets a translucent fill (alpha 64) in the graph line colour instead
            // of the caller's brush; this local brush is disposed after the fill, while the
            // caller's brush is left alone.
            if (noteMark.m_bActive)
            {
                brush = new SolidBrush(Color.FromArgb(64, m_Graph.GetLineColor()));
            }
            //绘制坐标点
            g.DrawEllipse(pen, noteMark.m_ipPelsValue.X - 4, noteMark.m_ipPelsValue.Y - 4, 8, 8);

            //绘制路径坐标中线
            g.DrawLine(pen, noteMark.m_ipPelsValue.X, noteMark.m_ipPelsValue.Y - 6, noteMark.m_ipPelsValue.X, noteMark.m_ipPelsValue.Y + 6);
            g.DrawLine(pen, noteMark.m_ipPelsValue.X - 6, noteMark.m_ipPelsValue.Y, noteMark.m_ipPelsValue.X + 6, noteMark.m_ipPelsValue.Y);

            // The leader line runs from the point to the label rectangle's top-left corner, not to
            // its nearest edge.
            g.DrawLine(pen, noteMark.m_ipPelsValue.X, noteMark.m_ipPelsValue.Y, noteRect.X, noteRect.Y);
            g.FillRectangle(brush, noteRect);
            if (noteMark.m_bActive)
                brush.Dispose();

            //绘制路径坐标注记信息
            g.DrawRectangle(pen, noteRect.X, noteRect.Y, noteRect.Width, noteRect.Height);
            // The text starts at the rectangle origin; CalRectange adds 2 pixels to the measured
            // size so the text fits inside the outline.
            g.DrawString(noteMark.m_NoteText, m_Graph.m_lfNote,brushnote, noteRect.X, noteRect.Y);
        }

        /// <summary>
        /// 计算中心坐标
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Point CalCenterPoint(Point[] origPos)
        {
            Point centerPos = new Point();
            // Null or empty input returns Point.Empty, i.e. (0,0).
            if (origPos != null && origPos.Length > 0)
            {
                int XL = origPos[0].X;
                int XR = origPos[0].X;
                int YU = origPos[0].Y;
                int YD = origPos[0].Y;
                for (int i = 1; i < origPos.Length; i++)
                {
                    if (origPos[i].X < XL)
                        XL = origPos[i].X;
                    if (origPos[i].X > XR)
                        XR = origPos[i].X;
                    // YD tracks the minimum Y and YU the maximum, despite the names.
                    if (origPos[i].Y < YD)
                        YD = origPos[i].Y;
                    if (origPos[i].Y > YU)
                        YU = origPos[i].Y;
                }

                // Integer division truncates toward zero; for the points (0,0) and (11,5) the
                // centre is (5,2).
                centerPos.X = (XL + XR) / 2;
                centerPos.Y = (YD + YU) / 2;
            }
            return centerPos;
        }

        /// <summary>
        /// origPos中各点在centerPos下的相对坐标
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Point[] CalRelativePoints(Point[] origPos, Point centerPos)
        {
            // There is no null check here, so a null array throws when its Length is read.
            Point[] relativePos = new Point[origPos.Length];
            for (int i = 0; i < origPos.Length; i++)
            {
                relativePos[i] = CalRelativePel(centerPos, origPos[i]);
            }
            return relativePos;

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Point CalRelativePel(Point cneterPos,Point origPos)
        {
            Point relativePel = Point.Empty;
            //在X轴正方向,绘图坐标要进行调整
            if (cneterPos.X < origPos.X)
            {
                relativePel.X = origPos.X + span;
            }
            else if (cneterPos.X > origPos.X)
            {
                relativePel.X = origPos.X - span;
            }
            else
            {
                relativePel.X = origPos.X;
            }

            if (cneterPos.Y > origPos.Y)
            {
                relativePel.Y = origPos.Y - span;
            }
            else if (cneterPos.Y < origPos.Y)
            {
                relativePel.Y = origPos.Y + span;
            }
            else
            {
                relativePel.Y = origPos.Y;
            }

            // Only one span correction is applied per axis, so a point more than span pixels
            // outside the bounds stays outside. The bottom limit comes from GetFGraphBottom, while
            // the other limits use the BGraph getters.
            if (relativePel.X < m_SingleLineArea.GetBGraphLeft())
            {
                relativePel.X += span;
            }
            else if (relativePel.X > m_SingleLineArea.GetBGraphRight())
            {
                relativePel.X -= span;
            }

            if (relativePel.Y < m_SingleLineArea.GetBGraphTop())
            {
                relativePel.Y += span;
            }
            else if (relativePel.Y > m_SingleLineArea.GetFGraphBottom())
            {
                relativePel.Y -= span;
            }
            return relativePel;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private static RectangleF CalRectange(Graphics g,Point origPos, ref Point aimPos,string displayInfo)
        {
            RectangleF rect;//绘图区域
            SizeF descSize;//尺寸
            // The text is measured in the note font that DrawMark also uses, so the box matches
            // the drawn string.
            descSize = g.MeasureString(displayInfo,m_Graph.m_lfNote);
            PointF descOrigin = new PointF();//原点

            //尺寸加大2较妥当
            descSize.Height += 2;
            descSize.Width += 2;

            //判断是否越界
            if (aimPos.X < origPos.X)
            {
                if ((aimPos.X - descSize.Width) < m_SingleLineArea.GetBGraphLeft())
                {
                    descOrigin.X = m_SingleLineArea.GetBGraphLeft() + 1;
                    aimPos.X = (int)(descOrigin.X + descSize.Width);
                }
                else
                {
                    descOrigin.X = aimPos.X - descSize.Width;
                }
            }
            else if (aimPos.X > origPos.X)
            {
                if ((aimPos.X + descSize.Width) > m_SingleLineArea.GetBGraphRight())
                {
                    descOrigin.X = m_SingleLineArea.GetBGraphRight() - descSize.Width - 1;
                    aimPos.X = (int)(descOrigin.X - descSize.Width);
                }
                else
                {
                    descOrigin.X = aimPos.X;
                }
            }
            else
            {
                descOrigin.X = aimPos.X;
            }

            //竖直方向越界判断
            if (aimPos.Y < origPos.Y)
            {
                if ((aimPos.Y - descSize.Height) < m_SingleLineArea.GetBGraphTop())
                {
                    descOrigin.Y = m_SingleLineArea.GetBGraphTop() + 1;
                    aimPos.Y = (int)(descOrigin.Y + descSize.Height);
                }
                else
                {
                    descOrigin.Y = aimPos.Y - descSize.Height;
                }
            }
            else if (aimPos.Y > origPos.Y)
            {
                if ((aimPos.Y + descSize.Height) > m_SingleLineArea.GetFGraphBottom())
                {
                    // When the box would cross the bottom bound, it is pinned one pixel above that
                    // bound and aimPos.Y moves to the box's top edge.
                    descOrigin.Y = m_SingleLineArea.GetFGraphBottom() - descSize.Height - 1;
                    aimPos.Y = (int)descOrigin.Y;
                }
                else
                {
                    descOrigin.Y = aimPos.Y;
                }
            }
            else
            {
                descOrigin.Y = aimPos.Y;
            }
            rect = new RectangleF(descOrigin, descSize);
            return rect;
        }
    }
}
