/*
 * Handles mouse interaction with the 3D surface chart. Hovering shows a floating readout of the
 * nearest data point, double-clicking pins an observe marker there, and a mouse down clears every
 * pinned marker. Mouse move and double-click run the same WPF hit test, and the shared isSelect
 * flag tells HitTestCalback whether to update the hover point mvPoint or append to observePoints.
 * The callback maps the hit from model space to data indices, snaps to that data point, and
 * projects it into 2D to place the marker. DynamicDataView later re-reads the stored indices, so
 * the readouts follow the data as it shifts.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using DisplayCommon;
using Graph3D;

namespace BRARENIA
{
    public partial class XYZView : UserControl, I3DView
    {
        #region 实现接口
        /// <summary>
        /// 动态更新数据
        /// </summary>
        private void DynamicDataView()
        {
            int index = 0;
            if (mvPoint != null)
            {
                // Shifts the stored view column by viewXCount - XDataCount to get the data column,
                // e.g. XIndex 10, viewXCount 100, XDataCount 105 gives 5. A negative result means
                // the point has left the data and is skipped.
                index = mvPoint.XIndex + viewXCount - XDataCount;
                if (index >= 0)
                {
                    Point3D mvPoint3D = dataPoint3Ds[mvPoint.YIndex][index];
                    //更新浮动数据
                    txtInfo.Text = string.Format(InfoFormat, ObdeVio.ExtFun.ToStringEx(mvPoint3D.Y, YDigits, "f"), ObdeVio.ExtFun.ToStringEx(mvPoint3D.X, XDigits, "f"), ObdeVio.ExtFun.ToStringEx(mvPoint3D.Z, ZDigits, "f"));
                    // Colours the text by Z's fraction of the MinZ..MaxZ range, e.g. Z 5 with
                    // range 0..10 gives 0.5 on the fill gradient.
                    txtInfo.Foreground = new SolidColorBrush(modelData.Fill.GetColor((float)((mvPoint3D.Z - MinZ) / (MaxZ - MinZ))));
                }
            }
            // Refreshes each pinned marker's values, text and colour from its stored row and
            // column, using the same column shift as above.
            foreach (ObservePoint ops in observePoints)
            {
                index = ops.XIndex + viewXCount - XDataCount;
                if (index < 0)
                {
                    continue;
                }
                Point3D ps3 = dataPoint3Ds[ops.YIndex][index];
                ops.XValue = ps3.X;
                ops.YValue = ps3.Y;
                ops.ZValue = ps3.Z;
                // Format arguments go in Y, X, Z order to match InfoFormat.
                ops.Info = txtInfo.Text = string.Format(InfoFormat, ObdeVio.ExtFun.ToStringEx(ps3.Y, YDigits, "f"), ObdeVio.ExtFun.ToStringEx(ps3.X, XDigits, "f"), ObdeVio.ExtFun.ToStringEx(ps3.Z, ZDigits, "f"));
                ops.ForeBrush = new SolidColorBrush(modelData.Fill.GetColor((float)((ops.ZValue - MinZ) / (MaxZ - MinZ))));
            }
        }

        /// <summary>
        /// 计算X刻度的显示值
        /// </summary>
        private void UpdateXScaleValues()
        {
            // In ordered mode the labels keep their own content. Otherwise each label's
            // DataContext holds an int view column, which is shifted like the data indices and
            // shown as the X value of row 0.
            if (IsOrder())
            {
                foreach (Label label in canvasXText.Children)
                {
                    if (label.Content != null)
                    {
                        label.Content = label.Content.ToString();
                    }
                }
            }
            else
            {
                foreach (Label label in canvasXText.Children)
                {
                    int index = (int)label.DataContext + viewXCount - xDataCounts;
                    if (index < 0)
                    {
                        continue;
                    }
                    label.Content = ObdeVio.ExtFun.ToStringEx(dataPoint3Ds[0][index].X, XDigits, "f");
                }
            }
        }
        #endregion 

        #region 模型3D点击、鼠标移动
        private void model_MouseMove(object sender, MouseEventArgs e)
        {
            // Marks this hit test as hover, so the callback moves the floating readout and adds no
            // marker.
            isSelect = false;

            Point p = e.GetPosition(model);

            PointHitTestParameters pointParams = new PointHitTestParameters(p);
            HitTestResultCallback resultCallback = new HitTestResultCallback(HitTestCalback);
            // The callback returns Stop on every path, so only the first hit is processed.
            VisualTreeHelper.HitTest(model, null, resultCallback, pointParams);
        }

        private void model_MouseLeave(object sender, MouseEventArgs e)
        {
            txtInfo.Visibility = System.Windows.Visibility.Collapsed;
            pathPost.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void ccView3D_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Marks this hit test as a selection, so the callback pins an observe point.
            isSelect = true;

            Point p = e.GetPosition(model);

            PointHitTestParameters pointParams = new PointHitTestParameters(p);
            HitTestResultCallback resultCallback = new HitTestResultCallback(HitTestCalback);
            VisualTreeHelper.HitTest(model, null, resultCallback, pointParams);
        }

        private void ccView3D_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any mouse down detaches the marker list and empties it, removing all pinned markers.
            icObserve.ItemsSource = null;
            observePoints.Clear();
        }

        private HitTestResultBehavior HitTestCalback(HitTestResult result)
        {
            // With no data there is nothing to snap to.
            if (dataPoint3Ds == null || dataPoint3Ds.Count == 0)
            {
                return HitTestResultBehavior.Stop;
            }

            RayHitTestResult rayResult = result as RayHitTestResult;
            if (rayResult == null)
            {
                return HitTestResultBehavior.Stop;
            }

            RayMeshGeometry3DHitTestResult rayMeshResult = rayResult as RayMeshGeometry3DHitTestResult;
            if (rayMeshResult == null)
            {
                return HitTestResultBehavior.Stop;
            }

            Point3D hitPoint = rayMeshResult.PointHit;

            // A hit on anything other than the Surface, such as an axis, hides the readout.
            if (!(result.VisualHit is Surface))
            {
                txtInfo.Visibility = System.Windows.Visibility.Collapsed;
                pathPost.Visibility = System.Windows.Visibility.Collapsed;
                return HitTestResultBehavior.Stop;
            }

            double px = 0;

            int viewXIndex = 0;
            int viewYIndex = 0;

            Point3D xy = default(Point3D);
            int sDataIndex;

            if (IsOrder())
            {
                // Converts the model X (a MODELWIDTH span centred on 0) into an offset along the
                // MaxX - MinX range. With width 2, range 100 and hit X 0, px is 50. The loop then
                // finds a neighbouring pair of data X values that brackets px. The last such pair
                // wins, and its right index is used. With two or fewer points the index stays 0.
                px = (hitPoint.X + MODELWIDTH / 2) / (MODELWIDTH / (MaxX - MinX));
                if (dataPoint3Ds[0].Count > 2)
                {
                    for (int i = 1; i < dataPoint3Ds[0].Count; i++)
                    {
                        if ((px >= dataPoint3Ds[0][i - 1].X && px <= dataPoint3Ds[0][i].X) || (px >= dataPoint3Ds[0][i].X && px <= dataPoint3Ds[0][i - 1].X))
                        {
                            viewXIndex = i;
                        }
                    }
                }
            }
            else
            {
                // Evenly spaced columns: with width 2, hit X 0 and XDataCount 11, px is 5, and
                // rounding gives column 5.
                px = (hitPoint.X + MODELWIDTH / 2) / (MODELWIDTH / (XDataCount - 1));
                viewXIndex = (int)(px + 0.5);
            }

            // Maps the hit Y onto the visible row span and rounds to the nearest row.
            double py = (ViewYEndIndex - ViewYStartIndex) * (hitPoint.Y + MODELHEIGHT / 2) / MODELHEIGHT;
            viewYIndex = (int)(py + 0.5);

            // Clamps negative indices from hits at the model's lower or left edge.
            if (viewXIndex < 0)
            {
                viewXIndex = 0;
            }
            if (viewYIndex < 0)
            {
                viewYIndex = 0;
            }

            // In XYZ layout rows count upward from ViewYStartIndex; otherwise they count down from
            // ViewYEndIndex. With start 2, end 12 and offset 3, this gives row 5 or row 9.
            if (IsXYZ)
            {
                viewYIndex += ViewYStartIndex;
            }
            else
            {
                viewYIndex = ViewYEndIndex - viewYIndex;
            }

            txtInfo.Visibility = System.Windows.Visibility.Visible;

            // Ordered mode already holds a data index. Otherwise the view column is shifted into
            // the data like DynamicDataView does.
            if (IsOrder())
            {
                sDataIndex = viewXIndex;
            }
            else
            {
                sDataIndex = viewXIndex + viewXCount - XDataCount;
            }

            // Discards hits that map outside the data columns.
            if (sDataIndex < 0 || sDataIndex >= dataPoint3Ds[0].Count)
            {
                return HitTestResultBehavior.Stop;
            }

            xy = dataPoint3Ds[viewYIndex][sDataIndex];

            #region 计算数据点的X、Y、Z
            // Rebuilds the hit point from the snapped data point by inverting the mappings above,
            // so the marker sits on the data rather than under the cursor.
            if (IsOrder())
            {
                hitPoint.X = -MODELWIDTH / 2 + xy.X * MODELWIDTH / (MaxX - MinX);
            }
            else
            {
                hitPoint.X = -MODELWIDTH / 2 + MODELWIDTH * viewXIndex / (XDataCount - 1);
            }

            if (IsXYZ)
            {
                hitPoint.Y = -MODELHEIGHT / 2 + MODELHEIGHT * viewYIndex / (ViewYEndIndex - ViewYStartIndex);
            }
            else
            {
                hitPoint.Y = MODELHEIGHT / 2 - MODELHEIGHT * viewYIndex / (ViewYEndIndex - ViewYStartIndex);
            }
            double realPz = xy.Z;
            // TransZtoView converts the data Z in place to the model's Z scale.
            TransZtoView(ref realPz);
            hitPoint.Z = realPz;
            #endregion

            //在2D中显示鼠标位置坐标
            GeneralTransform3DTo2D transform3DTo2D = modelData.TransformToAncestor(ccView3D);
            Point view2DPoint = transform3DTo2D.Transform(hitPoint);

            #region 添加光标
            if (isSelect)
            {
                // Clearing ItemsSource and reassigning it after the Add makes the ItemsControl
                // rebuild and show the new marker.
                icObserve.ItemsSource = null;

                observePoints.Add(new ObservePoint
                {
                    ForeBrush = new SolidColorBrush(modelData.Fill.GetColor((float)((realPz - MinZ) / (MaxZ - MinZ)))),
                    LeftOffset = view2DPoint.X,
                    TopOffset = view2DPoint.Y,
                    XValue = xy.X,
                    YValue = xy.Y,
                    ZValue = xy.Z,
                    Source = hitPoint,
                    YIndex = viewYIndex,
                    XIndex = viewXIndex
                });

                icObserve.ItemsSource = observePoints;
            }
            #endregion
            else
            {
                // Hover makes a fresh mvPoint on every move. Its indices let DynamicDataView
                // refresh the readout when data changes.
                ObservePoint ops = new ObservePoint();
                ops.LeftOffset = view2DPoint.X;
                ops.TopOffset = view2DPoint.Y;
                mvPoint = ops;

                mvPoint.XIndex = viewXIndex;
                mvPoint.YIndex = viewYIndex;
                txtInfo.Text = string.Format(InfoFormat, ObdeVio.ExtFun.ToStringEx(xy.Y, YDigits, "f"), ObdeVio.ExtFun.ToStringEx(xy.X, XDigits, "f"), ObdeVio.ExtFun.ToStringEx(xy.Z, ZDigits, "f"));
                // The hover path element binds to mvPoint for its position.
                pathPost.DataContext = mvPoint;
                pathPost.Visibility = System.Windows.Visibility.Visible;
            }

            return HitTestResultBehavior.Stop;
        }

        private void EditYArea(Point3D hitPoint3D, string value)
        {
            // Positions the edit box at the projected point. A hit above the model centre edits
            // MaxY; otherwise it edits MinY, and the box is raised 30 pixels.
            GeneralTransform3DTo2D transform3DTo2D = modelData.TransformToAncestor(ccView3D);
            Point editP = transform3DTo2D.Transform(hitPoint3D);

            if (hitPoint3D.Y > 0)
            {
                _editType = EditType.MaxY;
                bdEdit.SetValue(Canvas.TopProperty, editP.Y);
            }
            else
            {
                _editType = EditType.MinY;
                bdEdit.SetValue(Canvas.TopProperty, editP.Y - 30);
            }

            bdEdit.SetValue(Canvas.LeftProperty, editP.X);
            txtEdit.Text = value;
            canvasEdit.Visibility = System.Windows.Visibility.Visible;
        }
        #endregion

        #region 设置坐标面悬浮范围
        private void btnEditSure_Click(object sender, RoutedEventArgs e)
        {
            double v;
            // Unparsable or negative input changes nothing and leaves the edit box open.
            if (double.TryParse(txtEdit.Text.Trim(), out v))
            {
                if (v >= 0)
                {
                    // Writes the value to whichever bound _editType selects, then closes the box.
                    switch (_editType)
                    {
                        case EditType.MaxX:
                            MaxX = v;
                            break;
                        case EditType.MinX:
                            MinX = v;
                            break;
                        case EditType.MaxY:
                            MaxY = v;
                            break;
                        case EditType.MinY:
                            MinY = v;
                            break;
                        case EditType.MaxZ:
                            MaxZ = v;
                            break;
                        case EditType.MinZ:
                            MinZ = v;
                            break;
                        default: break;
                    }
                    canvasEdit.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        private void btnEditCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes the edit box without changing any bound.
            canvasEdit.Visibility = System.Windows.Visibility.Collapsed;
        }
        #endregion
    }
}
