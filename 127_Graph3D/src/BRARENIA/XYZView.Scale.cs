/*
 * Recomputes where a 3D chart's axis scales, labels and observation markers sit after the camera
 * or trackball changes. ReCalScale projects the corners of meshFrame to the screen and picks the X
 * and Y scale sides from the corner farthest from the camera. It chooses tick counts from the
 * projected axis lengths and stores them in the shared xCount, yCount, zCount, xSide and ySide
 * fields. It then calls the re-render and repositioning methods, which read those fields.
 * SetNewPos turns a label's 3D anchor into canvas coordinates, clamping titles into view and
 * hiding other labels that fall outside it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input.StylusPlugIns;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using ObdeVio;

namespace BRARENIA
{
    public partial class XYZView : UserControl, I3DView
    {
        void ReCalScale()
        {
            //计算单位坐标轴到摄像头屏幕上的距离(越远越小)
            double depth = model.ActualWidth / (camera.Position.Z * 2) / Math.Tan(camera.FieldOfView / 360 * Math.PI);
            unitLength = trackball.Scale.ScaleX / depth;

            var oTrans2D = this.modelData.TransformToAncestor(model);
            // The camera position is moved by the trackball transform so its distances can be
            // compared with the untransformed frame corners.
            Point3D transView = trackball.Transform3D.Transform(camera.Position);
            int newXSide = 1;
            int newYSide = 1;

            double dist0 = (transView - meshFrame.Positions[0]).Length;
            double dist1 = (transView - meshFrame.Positions[1]).Length;
            double dist2 = (transView - meshFrame.Positions[2]).Length;
            double dist3 = (transView - meshFrame.Positions[3]).Length;

            // The corner farthest from the camera picks the sides. Corner 0 wins ties because it
            // tests with >=, but the corner-2 branch uses a strict >, so ties involving corner 2
            // fall through to (-1, -1).
            if (dist0 >= dist1 && dist0 >= dist2)
            {
                newXSide = 1;
                newYSide = 1;
            }
            else if (dist1 >= dist0 && dist1 >= dist3)
            {
                newXSide = 1;
                newYSide = -1;
            }
            else if (dist2 > dist0 && dist2 > dist3)
            {
                newXSide = -1;
                newYSide = 1;
            }
            else
            {
                newXSide = -1;
                newYSide = -1;
            }

            double yAxisLength;
            // These lengths read the xSide and ySide fields, which still hold the values from the
            // previous call, not newXSide or newYSide.
            if (ySide > 0)
                yAxisLength = (oTrans2D.Transform(meshFrame.Positions[3]) - oTrans2D.Transform(meshFrame.Positions[1])).Length;
            else
                yAxisLength = (oTrans2D.Transform(meshFrame.Positions[2]) - oTrans2D.Transform(meshFrame.Positions[0])).Length;

            double xAxisLength;
            if (xSide > 0)
                xAxisLength = (oTrans2D.Transform(meshFrame.Positions[3]) - oTrans2D.Transform(meshFrame.Positions[2])).Length;
            else
                xAxisLength = (oTrans2D.Transform(meshFrame.Positions[1]) - oTrans2D.Transform(meshFrame.Positions[0])).Length;

            // The Z length is the on-screen length of a 10-unit vertical segment raised from
            // corner 0.
            Point3D zTopPt = meshFrame.Positions[0] + new Vector3D(0, 0, 10);
            double zAxisLength = (oTrans2D.Transform(meshFrame.Positions[0]) - oTrans2D.Transform(zTopPt)).Length;

            int newXCount = ShowCount(xAxisLength);
            // The X tick count is capped at the number of data columns, unless XDataCount is 0.
            if (newXCount > XDataCount && XDataCount != 0)
                newXCount = XDataCount;
            int newYCount = ShowCount(yAxisLength);
            // This gives one Z tick per 25 projected pixels, with at least 2; for example, a
            // length of 120 gives 4 and a length of 30 gives 2.
            int newZCount = (int)(zAxisLength / 25);
            newZCount = newZCount < 2 ? 2 : newZCount;

            // The Ember and Post styles replace the distance-based choice with fixed sides.
            if (ViewType == AxisStyle.Ember)
            {
                newXSide = 1;
                newYSide = -1;
            }
            else if (ViewType == AxisStyle.Post)
            {
                newXSide = -1;
                newYSide = -1;
            }

            // X and Y scales are always rebuilt, but the Z scale is rebuilt only when its count or
            // either side changed.
            bool isZChanged = zCount != newZCount || xSide != newXSide || ySide != newYSide;
            xCount = newXCount;
            yCount = newYCount;
            zCount = newZCount;
            xSide = newXSide;
            ySide = newYSide;

            RerenderXScale();
            RerenderYScale();
            if (isZChanged)
                RerenderZScale();
            ReloadTextPos();
            RerenderLines();
            ResetViewsPos();
        }
        /// <summary>
        /// Each tick needs about 45 pixels; for example, a span of 300 reaches 225 (45×5) but not
        /// 405, so it returns 5, and any span under 135 returns 2.
        /// </summary>
        private int ShowCount(double span)
        {
            int cnt = 2;
            if (span >= 45.0 * 9)
                cnt = 9;
            else if (span >= 45.0 * 5)
                cnt = 5;
            else if (span >= 45.0 * 3)
                cnt = 3;
            return cnt;
        }
        void RerenderLines()
        {
            // All scale and grid lines get the same thickness, 1.5 × unitLength, so their width
            // follows the scale computed in ReCalScale.
            double m = 1.5;
            leftZLines.Thickness = m * unitLength;
            yScales.Thickness = m * unitLength;
            wZLines.Thickness = m * unitLength;
            upZLines.Thickness = m * unitLength;
            xScales.Thickness = m * unitLength;
        }

        private void ReloadTextPos()
        {
            Point3D pt3D;
            foreach (var item in this.canvasXText.Children)
            {
                FrameworkElement fe = item as FrameworkElement;
                // Children without a Point3D Tag are skipped, because they have no anchor to
                // project.
                if (fe.Tag is Point3D )
                    pt3D = (Point3D)fe.Tag;
                else
                    continue;
                SetNewPos(fe, pt3D);

            }

            // Titles sit 60 × unitLength beyond the frame edge on the side chosen by xSide or
            // ySide.
            SetNewPos(this.tbXTitle, new Point3D(0, -(MODELHEIGHT / 2 + 60 * unitLength)*xSide, 0),true);


            SetNewPos(this.tbYTitle, new Point3D((MODELWIDTH / 2 + 60 * unitLength)*ySide, 0, 0), true);
            foreach (var item in this.canvasYText.Children)
            {
                FrameworkElement fe = item as FrameworkElement;
                if (fe.Tag is Point3D)
                    pt3D = (Point3D)fe.Tag;
                else
                    continue;
                SetNewPos(fe, pt3D);

            }
        }
        void SetNewPos(FrameworkElement target, Point3D origin,bool isAllowShow=false )
        {
            GeneralTransform3DTo2D trans = modelData.TransformToAncestor(gridParent);
            Point pos = trans.Transform(origin);
            // The element's top-left corner goes 30 pixels up and left of the projected point.
            Canvas.SetLeft(target, pos.X - 30);
            Canvas.SetTop(target, pos.Y - 30);
            // Titles are clamped inside canvasXText, with small fixed margins, and are never
            // hidden.
            if (isAllowShow)
            {
                if (pos.X < 0)
                {
                    Canvas.SetLeft(target, 0);
                }
                else if (pos.X > this.canvasXText.ActualWidth - target.ActualWidth + 12)
                {
                    Canvas.SetLeft(target, this.canvasXText.ActualWidth - target.ActualWidth + 12);
                }
                if (pos.Y < -12)
                {
                    Canvas.SetTop(target, -12);
                }
                else if (pos.Y > this.canvasXText.ActualHeight - 24)
                {
                    Canvas.SetTop(target, this.canvasXText.ActualHeight - 24);
                }
                return;
            }
            // Other labels are collapsed when their projected point lies outside ccView3D, and are
            // made visible again otherwise.
            if (pos.X > ccView3D.ActualWidth)
            {
                target.Visibility = Visibility.Collapsed;
                return;
            }
            else if (pos.X < 0)
            {
                target.Visibility = Visibility.Collapsed;
                return;
            }
            if (pos.Y > ccView3D.ActualHeight)
            {
                target.Visibility = Visibility.Collapsed;
                return;
            }else if(pos.Y<0)
            {
                target.Visibility = Visibility.Collapsed;
                return;
            }
            target.Visibility = Visibility.Visible;
        }
        void ResetRefPos()
        {
            GeneralTransform3DTo2D trans;
            trans = axesRef.TransformToAncestor(bdRef);
            foreach (var item in this.canvsRef.Children)
            {
                var ele = item as FrameworkElement;
                // Here the Tag is read as text and parsed with Point3D.Parse, unlike the Point3D
                // Tags used by ReloadTextPos.
                Point pos = trans.Transform(Point3D.Parse(ele.Tag.ToString()));
                Canvas.SetLeft(ele, pos.X);
                Canvas.SetTop(ele, pos.Y - 10);
            }
        }
        void ResetViewsPos()
        {
            GeneralTransform3DTo2D trans2D;
            trans2D = this.modelData.TransformToAncestor(gridParent);
            foreach (ObservePoint item in observePoints)
            {
                // The data index is shifted by viewXCount - XDataCount; for example, with 100
                // columns and 20 in view, XIndex 85 maps to 5 and XIndex 70 maps to -10, which is
                // skipped.
                int index = item.XIndex + viewXCount-XDataCount;
                if (index < 0)
                    continue;
                var pt3D = dataPoint3Ds[item.YIndex][index];
                double zIndex = pt3D.Z;
                // Only Z is replaced, with the data height converted by TransZtoView, before the
                // point is projected to screen offsets.
                this.TransZtoView(ref zIndex);
                item.Source = new Point3D(item.Source.X, item.Source.Y, zIndex);
                var ptView=trans2D.Transform(item.Source);
                item.TopOffset = ptView.Y;
                item.LeftOffset = ptView.X;
            }
        }
    }


}
