/*
 * Builds XYZView's 3D plot from rows of Point3D. UpdateView picks or filters the rows and, when
 * the visible row window is empty, only refreshes the Y range. Otherwise it maps each point of
 * rows ViewYStartIndex..ViewYEndIndex into a box MODELWIDTH wide and MODELHEIGHT high, centred on
 * the origin, squeezes Z into 0..10 with TransZtoView, and passes the points to modelData. The X
 * and Y scale methods fill point collections in consecutive pairs for tick and grid lines and
 * place labels through SetNewPos, each label's Tag holding its 3D anchor; the Z method builds grid
 * lines only. IsOrder() places X by value within MinX..MaxX instead of by index, and the XYZ flag
 * puts MaxY at the top instead of the bottom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ObdeVio;
using System.Windows.Media.Media3D;

namespace BRARENIA
{
    public partial class XYZView : UserControl, I3DView
    {
        #region 更新视场

        /// <summary>
        /// 重新绘制X刻度，点数发生变化时，绘制X刻度
        /// </summary>
        public void RerenderXScale()
        {
            // Four intervals give five ticks (indexes 0..4) in value mode.
            const float splitCounts = 4;
            double zOffset;
            Point3DCollection wc = new Point3DCollection();
            Point3DCollection uc = new Point3DCollection();
            Label label;

            if (this.IsOrder())
            {
                // Value step between ticks, e.g. MinX=0, MaxX=200 gives labels 0, 50, 100, 150,
                // 200.
                double showLabeWidthLen = (float)(this.MaxX - this.MinX) / splitCounts;//刻度之间代表的实际距离
                double xSplitLen = MODELWIDTH / splitCounts;//刻度标签显示位置间距

                this.canvasXText.Children.Clear();
                // The loop runs inclusively to 4, so both ends of the axis get a tick.
                for (byte tempValue = 0; tempValue <= (byte)splitCounts; tempValue++)
                {
                    // Tick 0 sits at +MODELWIDTH/2 and tick 4 at -MODELWIDTH/2, so X values grow
                    // toward negative model X, matching tempX in UpdateView.
                    zOffset = MODELWIDTH / 2 - xSplitLen * tempValue;
                    // Each uc pair is a grid line running through the full depth along the upper
                    // edge (side chosen by xSide); each wc pair is a short tick pushed 6
                    // unitLengths out from the opposite edge.
                    uc.Add(new Point3D(zOffset, MODELHEIGHT / 2 * xSide, MODELDEPTH));
                    uc.Add(new Point3D(zOffset, MODELHEIGHT / 2 * xSide, 0));
                    wc.Add(new Point3D(zOffset, -MODELHEIGHT / 2 * xSide, 0));
                    wc.Add(new Point3D(zOffset, -(MODELHEIGHT / 2 + 6 * unitLength) * xSide, 0));
                    Point3D pt3D = new Point3D(zOffset, -(MODELHEIGHT / 2 + 30 * unitLength) * xSide, 0);
                    // The end ticks reuse the tbMinX and tbMaxX labels; inner ticks get new
                    // labels, because the canvas was just cleared.
                    switch (tempValue)
                    {
                        case 0:
                            label = this.tbMinX;
                            break;
                        case (byte)splitCounts:
                            label = this.tbMaxX;
                            break;
                        default:
                            label = new Label();
                            break;
                    }
                    label.Style = this.txtStyle;
                    label.Tag = pt3D;
                    label.Content = (MinX + tempValue * showLabeWidthLen);
                    SetNewPos(label, pt3D, false);
                    this.canvasXText.Children.Add(label);
                }
            }
            else
            {
                // Index mode: spacing per data index across the model width, e.g. 101 points give
                // MODELWIDTH/100.
                double valueSplitLen = MODELWIDTH / (xDataCounts - 1);
                // Maps tick number to data index, e.g. xDataCounts=101 and xCount=5 give 25, so
                // ticks fall on indexes 0, 25, 50, 75, 100.
                double rectUnitDistance = (this.xDataCounts - 1.0) / (this.xCount - 1);//实际点与显示点之间的关系

                this.canvasXText.Children.Clear();
                for (int j = 0; j < this.xCount; j++)
                {
                    // Truncating to int snaps each tick onto an actual data column.
                    zOffset = MODELWIDTH / 2 - valueSplitLen * (int)(j * rectUnitDistance);
                    uc.Add(new Point3D(zOffset, MODELHEIGHT / 2 * xSide, MODELDEPTH));
                    uc.Add(new Point3D(zOffset, MODELHEIGHT / 2 * xSide, 0));
                    wc.Add(new Point3D(zOffset, -MODELHEIGHT / 2 * xSide, 0));
                    wc.Add(new Point3D(zOffset, -(MODELHEIGHT / 2 + 6 * unitLength) * xSide, 0));
                    Point3D pt = new Point3D(zOffset, -(MODELHEIGHT / 2 + 30 * unitLength) * xSide, 0);
                    label = new Label();
                    label.Style = this.txtStyle;
                    label.Tag = pt;
                    // The label holds a reversed index in DataContext, not Content: with 101
                    // points the tick at +MODELWIDTH/2 gets 100, because UpdateView draws each
                    // row's last element there.
                    label.DataContext = (this.xDataCounts - 1 - (int)(rectUnitDistance * j));
                    SetNewPos(label, pt, false);
                    this.canvasXText.Children.Add(label);
                }
            }
            // Both collections are replaced in full, so ticks from an earlier point count do not
            // remain.
            this.xScales.Points = wc;
            this.upZLines.Points = uc;
        }

        /// <summary>
        /// 点数发生变化时，重新绘制Y刻度
        /// </summary>
        private void RerenderYScale()
        {
            // yCount ticks span the full height, e.g. yCount=5 gives spacing MODELHEIGHT/4 and
            // labels MaxY, MaxY-¼range, … MinY.
            double yStep = MODELHEIGHT / (yCount - 1);//刻度间距
            double ySplitLen = (MaxY - MinY) / (yCount - 1);//刻度对应的实际数值
            double yOffset;
            Label lable;
            Point3DCollection d1 = new Point3DCollection();
            Point3DCollection d2 = new Point3DCollection();
            Point3D tempPt;

            this.canvasYText.Children.Clear();
            // In XYZ mode tick 0 (MaxY) is at the top, +MODELHEIGHT/2. In the other branch tick 0
            // is at the bottom, so MaxY is drawn low, matching the flipped tempY in UpdateView.
            if (this._isXYZ)
            {
                for (int i = 0; i < yCount; i++)
                {
                    yOffset = MODELHEIGHT / 2 - i * yStep;
                    d1.Add(new Point3D(-MODELWIDTH / 2 * ySide, yOffset, 10));
                    d1.Add(new Point3D(-MODELWIDTH / 2 * ySide, yOffset, 0));
                    d2.Add(new Point3D(MODELWIDTH / 2 * ySide, yOffset, 0));
                    d2.Add(new Point3D((MODELWIDTH / 2 + 6 * unitLength) * ySide, yOffset, 0));
                    tempPt = new Point3D((MODELWIDTH / 2 + 30 * unitLength) * ySide, yOffset, 0);
                    // The first and last ticks reuse tbMaxY and tbMinY, so those two labels always
                    // show the range ends.
                    if (i == 0)
                    {
                        lable = this.tbMaxY;
                    }
                    else if (i == this.yCount - 1)
                    {
                        lable = this.tbMinY;
                    }
                    else
                    {
                        lable = new Label();
                    }
                    lable.Style = this.txtStyle;
                    SetNewPos(lable, tempPt, false);
                    // The label value falls from MaxY by ySplitLen for each tick, in both
                    // branches.
                    lable.Content = ExtFun.ToStringEx(MaxY - ySplitLen * i, YDigits, "f");
                    lable.Tag = tempPt;
                    this.canvasYText.Children.Add(lable);
                }
            }
            else
            {
                for (int i = 0; i < yCount; i++)
                {
                    // Runs upward from -MODELHEIGHT/2 while the label values still fall from MaxY.
                    yOffset = i * yStep - MODELHEIGHT / 2;
                    tempPt = new Point3D(-MODELWIDTH / 2 * ySide, yOffset, 10);
                    d1.Add(tempPt);
                    tempPt = new Point3D(-MODELWIDTH / 2 * ySide, yOffset, 0);
                    d1.Add(tempPt);
                    tempPt = new Point3D(MODELWIDTH / 2 * ySide, yOffset, 0);
                    d2.Add(tempPt);
                    tempPt = new Point3D((MODELWIDTH / 2 + 6 * unitLength) * ySide, yOffset, 0);
                    d2.Add(tempPt);
                    tempPt = new Point3D((MODELWIDTH / 2 + 30 * unitLength) * ySide, yOffset, 0);
                    if (i == 0)
                    {
                        lable = this.tbMaxY;
                    }
                    else if (i == this.yCount - 1)
                    {
                        lable = this.tbMinY;
                    }
                    else
                    {
                        lable = new Label();
                    }
                    lable.Style = this.txtStyle;
                    SetNewPos(lable, tempPt, false);
                    lable.Content = ExtFun.ToStringEx(MaxY - ySplitLen * i, YDigits, "f");
                    lable.Tag = tempPt;
                    this.canvasYText.Children.Add(lable);
                }
            }
            // d1 pairs are depth lines from z=10 to 0 on the left side (chosen by ySide); d2 pairs
            // are ticks 6 unitLengths outside the other side.
            this.leftZLines.Points = d1;
            yScales.Points = d2;
        }

        /// <summary>
        /// 绘制Z刻度
        /// </summary>
        private void RerenderZScale()
        {
            // Levels start at zStep, not zero, e.g. zCount=4 gives lines at ¼, ½, ¾ and the full
            // MODELDEPTH.
            double zStep = MODELDEPTH / zCount;
            Point3DCollection points = new Point3DCollection();
            for (int i = 1; i <= this.zCount; i++)
            {
                points.Add(new Point3D(-MODELWIDTH / 2 * ySide, -MODELHEIGHT / 2, zStep * i));
                points.Add(new Point3D(-MODELWIDTH / 2 * ySide, MODELHEIGHT / 2, zStep * i));
                // Each level adds two segments: a vertical one on the ySide wall and a horizontal
                // one on the xSide wall.
                points.Add(new Point3D(-MODELWIDTH / 2, MODELHEIGHT / 2 * xSide, zStep * i));
                points.Add(new Point3D(MODELWIDTH / 2, MODELHEIGHT / 2 * xSide, zStep * i));
            }

            this.wZLines.Points = points;
        }
        #endregion

        /// <summary>
        /// 选择视，改变数据单位并显示
        /// </summary>
        /// <param name="data">各行三维点</param>
        public bool UpdateView(List<List<Point3D>> data)
        {
            // A null or empty input leaves dataPoint3Ds and the scales unchanged.
            if (data == null || data.Count == 0)
                return false;
            // Value mode keeps only points strictly inside (MinX, MaxX), so points exactly on MinX
            // or MaxX are dropped, and rows left empty are skipped.
            if (this.IsOrder())
            {
                this.dataPoint3Ds.Clear();
                //按照视场范围摆放数据点
                for (int j = 0; j < data.Count; j++)
                {
                    List<Point3D> tempDataPt = new List<Point3D>();
                    for (int k = 0; k < data[j].Count; k++)
                    {
                        if (data[j][k].X < this.MaxX && data[j][k].X > this.MinX)
                        {
                            tempDataPt.Add(data[j][k]);
                        }
                    }
                    if (tempDataPt.Count > 0)
                    {
                        // Rows are sorted with the Sort comparison before drawing, since the loops
                        // below walk each row from its end.
                        tempDataPt.Sort(Sort);
                        this.dataPoint3Ds.Add(tempDataPt);
                    }
                }
            }
            else
            {
                // Index mode keeps the caller's list itself, so the loops below can read data and
                // dataPoint3Ds as the same rows.
                this.dataPoint3Ds = data;
            }
            if (this.dataPoint3Ds.Count < 1)
                return false;

            // An empty or single-row window (end not past start) only resets the Y range and draws
            // nothing.
            if (ViewYEndIndex <= ViewYStartIndex)
            {
                // The Y values of the first point of the first and last rows bound the data, e.g.
                // 0 and 100.
                var v1 = dataPoint3Ds[0][0].Y;
                var v2 = dataPoint3Ds[dataPoint3Ds.Count - 1][0].Y;
                double newMin;
                double newMax;

                //如果视场范围在区间内
                if (v2 >= MaxY && MaxY > MinY && MinY >= v1)
                {
                    newMin = MinY;
                    newMax = MaxY;
                }
                else
                {
                    newMin = v1;
                    newMax = v2;
                }
                // A current range of 20..80 inside 0..100 is kept; a range outside it, or one with
                // MaxY not above MinY, becomes 0..100.
                this._minY = newMin;
                this.MaxY = newMax;

                return false;
            }

            double xSplitLen;
            double yOffset = -MODELHEIGHT / 2;
            Point3DCollection pc = new Point3DCollection();
            double valueFromZ;

            if (this.IsOrder())
            {
                // RerenderXScale reads xDataCounts, so it must be set first.
                xDataCounts = this.XDataCount;
            }
            else
            {
                xDataCounts = data[0].Count;
            }

            RerenderXScale();

            // Index mode: model units per point index, used with k1 below.
            xSplitLen = MODELWIDTH / (xDataCounts - 1);
            int k1;
            if (this.IsOrder())
            {
                // Value mode: model units per X unit, so X=MinX maps to +MODELWIDTH/2 and X=MaxX
                // maps to -MODELWIDTH/2.
                xSplitLen = MODELWIDTH / (MaxX - MinX);

                if (this.IsXYZ)
                {
                    // The rows are read from dataPoint3Ds, so
                    // ViewYStartIndex..ViewYEndIndex must be valid indexes into dataPoint3Ds.
                    for (int i = ViewYStartIndex; i <= ViewYEndIndex; i++)
                    {
                        int xCount = dataPoint3Ds[i].Count;
                        k1 = 0;

                        List<double> l = new List<double>();
                        // Walks each row from its last point to its first, the same order as the
                        // index-mode loops.
                        for (int j = xCount - 1; j >= 0; j--)
                        {
                            // Only the first point met for each X value in the row is drawn (the
                            // one nearest the row end); later duplicates of that X are skipped.
                            if (!l.Contains(dataPoint3Ds[i][j].X))
                            {
                                l.Add(dataPoint3Ds[i][j].X);
                                valueFromZ = dataPoint3Ds[i][j].Z;
                                TransZtoView(ref valueFromZ);
                                //yOffset不用变
                                double tempY = MODELHEIGHT * (dataPoint3Ds[i][j].Y - MinY) / (MaxY - MinY) + yOffset;
                                double tempX = MODELWIDTH / 2 - xSplitLen * (dataPoint3Ds[i][j].X - MinX);
                                Point3D tempP = new Point3D(tempX, tempY, valueFromZ);
                                pc.Add(tempP);
                            }
                            k1++;
                        }
                    }
                }
                else
                {
                    // Non-XYZ flips Y: MinY lands at +MODELHEIGHT/2 and MaxY at -MODELHEIGHT/2,
                    // matching RerenderYScale's other branch.
                    yOffset = MODELHEIGHT / 2;
                    for (int i = ViewYStartIndex; i <= ViewYEndIndex; i++)
                    {
                        int xCount = dataPoint3Ds[i].Count;
                        k1 = 0;

                        for (int j = xCount - 1; j >= 0; j--)//该行是按顺序来的
                        {
                            valueFromZ = dataPoint3Ds[i][j].Z;
                            TransZtoView(ref valueFromZ);
                            //yOffset不用变
                            double tempY = yOffset - MODELHEIGHT * (dataPoint3Ds[i][j].Y - MinY) / (MaxY - MinY);
                            double tempX = MODELWIDTH / 2 - xSplitLen * (dataPoint3Ds[i][j].X - MinX);
                            Point3D tempP = new Point3D(tempX, tempY, valueFromZ);
                            pc.Add(tempP);
                            k1++;
                        }
                    }
                }
            }
            else
            {
                if (this.IsXYZ)
                {
                    for (int i = ViewYStartIndex; i <= ViewYEndIndex; i++)
                    {
                        // Index mode places points by position: the row's last element sits at
                        // +MODELWIDTH/2 and each earlier one moves one xSplitLen toward negative
                        // X.
                        int xCount = data[i].Count;
                        k1 = 0;

                        for (int j = xCount - 1; j >= 0; j--)
                        {
                            valueFromZ = data[i][j].Z;
                            TransZtoView(ref valueFromZ);
                            //yOffset不用变
                            double tempY = MODELHEIGHT * (data[i][j].Y - MinY) / (MaxY - MinY) + yOffset;
                            double tempX = MODELWIDTH / 2 - xSplitLen * k1;
                            Point3D tempP = new Point3D(tempX, tempY, valueFromZ);
                            pc.Add(tempP);
                            k1++;
                        }
                    }
                }
                else
                {
                    yOffset = MODELHEIGHT / 2;
                    for (int i = ViewYStartIndex; i <= ViewYEndIndex; i++)
                    {
                        int xCount = data[i].Count;
                        k1 = 0;

                        for (int j = xCount - 1; j >= 0; j--)
                        {
                            valueFromZ = data[i][j].Z;
                            TransZtoView(ref valueFromZ);
                            //yOffset不用变
                            double tempY = yOffset - MODELHEIGHT * (data[i][j].Y - MinY) / (MaxY - MinY);
                            double tempX = MODELWIDTH / 2 - xSplitLen * k1;
                            Point3D tempP = new Point3D(tempX, tempY, valueFromZ);
                            pc.Add(tempP);
                            k1++;
                        }
                    }
                }
            }

            // Taken from the unfiltered input, not from the filtered rows.
            viewXCount = data[0].Count;
            // This local yCount shadows the field that RerenderYScale uses, and is capped at 65
            // rows, e.g. a window of 100 rows passes 65.
            int yCount = (ViewYEndIndex - ViewYStartIndex + 1);
            yCount = yCount > 65 ? 65 : yCount;
            // The point list, xDataCounts and the capped row count are passed to modelData to
            // rebuild the surface.
            this.modelData.ReRender(pc, xDataCounts, yCount);

            // These run only after the surface is rebuilt; UpdateXScaleValues follows
            // RerenderXScale, which placed the X labels.
            this.DynamicDataView();
            this.ResetViewsPos();
            this.UpdateXScaleValues();
            return true;
        }

        /// <summary>
        /// 将Z方向数转换到指定高度show
        /// </summary>
        private void TransZtoView(ref double z)
        {
            // Values at or below MinZ become 0 and values at or above MaxZ become 10, so the
            // surface never leaves the 0..10 depth used by the Y grid lines.
            if (z <= MinZ)
            {
                z = 0;
                return;
            }
            if (z >= MaxZ)
            {
                z = 10;
                return;
            }
            // Linear in between, e.g. MinZ=0, MaxZ=50, z=20 gives 10*20/50 = 4.
            z = 10 * (z - MinZ) / (MaxZ - MinZ);
        }
    }
}
