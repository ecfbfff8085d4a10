/*
 * Turns the line's coordinate data into screen pixel points for a live waveform, using the axis
 * mappers m_CalXPels and m_CalYPels and writing the results into m_PelsPosition. CalLinePelsData
 * first runs the base reference-line calculation. It then either maps every sample to a Point or,
 * when m_PelsPosition.m_bDirection is set, hands off to CalLineDirectionPelsData, which draws
 * min/max jump data as a closed envelope. In that mode gap segments are first clipped to the
 * visible window, which needs m_position to be set. The two sample methods map newly arrived data
 * the same way so it can be appended to what is already drawn.
 */
using System.Collections.Generic;
using System.Drawing;
using Algorithm;

namespace Display
{
    /// <summary>
    /// 绘制实时波形路径
    /// </summary>
    public class CalStatLinePels : CalLinePels
    {
        // 绘制波形数据位置信息
        public Position m_position;

        // 无效信息
        public List<DATAPOS> m_lstNoDataInfo;

        public CalStatLinePels()
        {
        }

        /// <summary>
        /// 获取目标数据中无效段信息
        /// </summary>
        private void GetRelativeNoDataInfoForLineDataCopy()
        {
            // Rebuilds m_lstNoDataInfo from the absolute gap list in m_LineCoordData, keeping only
            // gaps that touch the window beginning at m_position.ScreenStartPos and storing each
            // as an offset and count relative to that start.
            long posStart;
            long posEnd;

            // With no gaps in the source data the previous m_lstNoDataInfo is emptied.
            if (m_LineCoordData.m_lstNoDataInfo == null || m_LineCoordData.m_lstNoDataInfo.Count == 0)
            {
                // A list that was never created stays null here, so readers must check for null as
                // well as for an empty list.
                if (m_lstNoDataInfo != null)
                {
                    m_lstNoDataInfo.Clear();
                }
                return;
            }

            if (m_lstNoDataInfo == null)
            {
                m_lstNoDataInfo = new List<DATAPOS>();
            }
            m_lstNoDataInfo.Clear();
            posStart = m_position.ScreenStartPos;
            posEnd = posStart + m_LineCoordData.Length;

            if (m_PelsPosition.m_bDirection &&
                m_LineCoordData.m_aLineCoordJumpData != null &&
                m_LineCoordData.m_aLineCoordJumpData.Length > 0)
            {
                // In expanded display the window instead ends at the last jump point, whose axis
                // position is divided by m_dbDelta to turn it back into a data step.
                posEnd = (long)(m_LineCoordData
                            .m_aLineCoordJumpData[m_LineCoordData.m_aLineCoordJumpData.Length - 1]
                            .fltPos / m_LineCoordData.m_dbDelta);
            }

            foreach (var d in m_LineCoordData.m_lstNoDataInfo)
            {
                // A gap is skipped when it ends at or before the window start or begins after the
                // window end.
                if (d.nTotalDataPos + d.nPerDataCount <= posStart ||
                    d.nTotalDataPos > posEnd)
                {
                    continue;
                }

                // Example: with posStart 100 and posEnd 200, a gap at 90 of 20 steps starts before
                // the window, so it becomes offset 0 with count 20 - 10 = 10.
                long nPos = d.nTotalDataPos - posStart > 0 ? d.nTotalDataPos - posStart : 0;
                long nCount = d.nTotalDataPos - posStart < 0 ? d.nPerDataCount - (posStart - d.nTotalDataPos)
                                                             : d.nPerDataCount;
                // A gap at 190 of 30 steps gives offset 90; since 90 + 30 exceeds the width of
                // 100, its count becomes 100 + 1 - 90 = 11.
                if (nPos + nCount > posEnd - posStart)
                {
                    nCount = posEnd - posStart + 1 - nPos;
                }

                DATAPOS dataPos = new DATAPOS();
                dataPos.nTotalDataPos = nPos;
                dataPos.nPerDataCount = (int)nCount;
                m_lstNoDataInfo.Add(dataPos);
            }
        }

        /// <summary>
        /// 计算实时波形绘制数据
        /// </summary>
        public override void CalLinePelsData()
        {
            // 计算点的绘制坐标
            CalReferenceLinePels();

            // 按照屏幕坐标展开轴X坐标
            if (m_PelsPosition.m_bDirection)
            {
                // 计算展开线显示方式的绘制位置
                CalLineDirectionPelsData();
                // On this path m_aLinePelsData is not rebuilt; the envelope arrays take its place.
                return;
            }

            // X轴的计算实例
            if (m_CalXPels == null)
            {
                return;
            }

            // Y轴的计算实例
            if (m_CalYPels == null)
            {
                return;
            }

            // 数据有效性
            if (m_PelsPosition == null || m_LineCoordData == null)
            {
                return;
            }

            // 数据的个数
            int nCount = m_LineCoordData.Length;

            // 计算Pels数据
            m_PelsPosition.m_aLinePelsData = new Point[nCount];
            // X and Y are read from parallel arrays with the same index, so both must hold at
            // least Length entries.
            for (long i = 0; i < nCount; i++)
            {
                m_PelsPosition.m_aLinePelsData[i].X = m_CalXPels.GetXAxisScreenPosition(m_LineCoordData.m_aXLineCoordData[i]);
                m_PelsPosition.m_aLinePelsData[i].Y = m_CalYPels.GetYAxisScreenPosition(m_LineCoordData.m_aYLineCoordData[i]);
            }
        }

        /// <summary>
        /// 计算采样绘制数据
        /// </summary>
        /// <param name="nStartPos">采样数据起始位置</param>
        /// <param name="aXData">采样点X坐标数据</param>
        /// <param name="aYData">采样点Y坐标数据</param>
        /// <param name="aSamplePelsData">采样Pels数据</param>
        /// <returns>采样数据绘制成功标识</returns>
        public override bool CalSamplePelsData(int nStartPos, float[] aXData, float[] aYData, out Point[] aSamplePelsData)
        {
            // bFlag reports whether a joining point was prepended, not whether mapping succeeded;
            // it stays false when no earlier line exists.
            bool bFlag = false;
            int nPosStartNoMapData = 0;

            // 数据有效性检查
            if (m_CalXPels == null || m_CalYPels == null)
            {
                aSamplePelsData = null;
                return false;
            }

            // 采样数据Y坐标是否有效
            if (aYData == null || aYData.Length == 0)
            {
                aSamplePelsData = null;
                return false;
            }

            int nTotal = aYData.Length;

            if (m_PelsPosition.m_aLinePelsData == null || m_PelsPosition.m_aLinePelsData.Length == 0)
            {
                aSamplePelsData = new Point[nTotal];
            }
            else
            {
                // The last point already drawn is copied to index 0 so the new samples continue
                // from it without a break; three samples then yield four points, with the samples
                // at indices 1 to 3.
                aSamplePelsData = new Point[nTotal + 1];
                aSamplePelsData[0] = m_PelsPosition.m_aLinePelsData[m_PelsPosition.m_aLinePelsData.Length - 1];
                nPosStartNoMapData++;
                bFlag = true;
            }

            // 计算Pels数据
            for (int i = 0; i < nTotal; i++)
            {
                aSamplePelsData[nPosStartNoMapData + i].X = m_CalXPels.GetXAxisScreenPosition(aXData[i]);
                aSamplePelsData[nPosStartNoMapData + i].Y = m_CalYPels.GetYAxisScreenPosition(aYData[i]);
            }

            return bFlag;
        }

        /// <summary>
        /// 计算线数据组展开显示方式下的绘制坐标
        /// </summary>
        public override void CalLineDirectionPelsData()
        {
            if (m_CalXPels == null || m_CalYPels == null ||
                m_PelsPosition == null || m_LineCoordData == null)
            {
                return;
            }

            if (m_LineCoordData.m_aLineCoordJumpData == null ||
                m_LineCoordData.m_aLineCoordJumpData.Length == 0)
            {
                // With no jump data the outline becomes an empty array and m_aNoDataPelsData is
                // left as it was.
                m_PelsPosition.m_aLineDirectionPelsData = new PointF[0];
                return;
            }

            long count = m_LineCoordData.m_aLineCoordJumpData.Length;
            m_PelsPosition.m_aLineDirectionPelsData = new PointF[count * 2];

            // 计算无效数据区域绘制位置
            int posX;
            int posY = 0;
            double dbDelta = m_LineCoordData.m_dbDelta;

            // 获取目标数据中无效段信息
            GetRelativeNoDataInfoForLineDataCopy();

            // 计算无效数据区域信息
            if (m_lstNoDataInfo != null && m_lstNoDataInfo.Count > 0)
            {
                m_PelsPosition.m_aNoDataPelsData = new Point[m_lstNoDataInfo.Count];

                for (int i = 0; i < m_lstNoDataInfo.Count; i++)
                {
                    // Gap positions are in data steps from the window start; adding the start and
                    // multiplying by dbDelta converts them to axis units, as fltPos is.
                    long lGapStart = m_position.ScreenStartPos + m_lstNoDataInfo[i].nTotalDataPos;
                    posX = m_CalXPels.GetXAxisScreenPosition(lGapStart * dbDelta);
                    // Each gap is stored as a Point whose X is the screen X of its start and whose
                    // Y is the screen X of its end, so both fields come from the X mapper.
                    posY = m_CalXPels.GetXAxisScreenPosition((lGapStart
                                                     + m_lstNoDataInfo[i].nPerDataCount) * dbDelta);
                    m_PelsPosition.m_aNoDataPelsData[i] = new Point(posX, posY);
                }
            }
            else
            {
                m_PelsPosition.m_aNoDataPelsData = new Point[0];
            }

            // 计算Pels数据
            JUMPDATA data;
            for (long i = 0; i < count; i++)
            {
                data = m_LineCoordData.m_aLineCoordJumpData[i];
                // Max values fill the first half left to right and min values fill the second half
                // right to left, so the array traces the top edge and returns along the bottom;
                // with count 3, entry 0 pairs with 5, 1 with 4 and 2 with 3.
                m_PelsPosition.m_aLineDirectionPelsData[i] = new PointF(m_CalXPels.GetXAxisScreenFltPosition(data.fltPos),
                                                                m_CalYPels.GetYAxisScreenPosition(data.fltMax));
                m_PelsPosition.m_aLineDirectionPelsData[count * 2 - 1 - i] = new PointF(m_CalXPels.GetXAxisScreenFltPosition(data.fltPos),
                                                                                m_CalYPels.GetYAxisScreenPosition(data.fltMin));

                // When max and min land on the same pixel row the min point is shifted by one
                // pixel so the band keeps a visible height.
                if (m_PelsPosition.m_aLineDirectionPelsData[i].Y == m_PelsPosition.m_aLineDirectionPelsData[count * 2 - 1 - i].Y)
                {
                    m_PelsPosition.m_aLineDirectionPelsData[count * 2 - 1 - i].Y += 1;
                }
            }
        }

        /// <summary>
        /// 计算采样数据的绘制坐标
        /// </summary>
        /// <param name="nStartPos">数据起始位置</param>
        /// <param name="aData">采样数据</param>
        /// <param name="aSamplePelsData">采样数据绘制对应坐标</param>
        public override void CalDirectionSamplePelsData(int nStartPos, JUMPDATA[] aData, out PointF[] aSamplePelsData)
        {
            //计算Pels数据
            int nCount = aData.Length;
            // Uses the same max-forward, min-reversed layout as CalLineDirectionPelsData but
            // leaves the gap data alone; aData and both mappers are dereferenced without checks,
            // so they must be set.
            double dbDelta = m_LineCoordData.m_dbDelta;
            aSamplePelsData = new PointF[nCount * 2];
            for (long i = 0; i < nCount; i++)
            {
                aSamplePelsData[i] = new PointF(m_CalXPels.GetXAxisScreenFltPosition(aData[i].fltPos),
                                								m_CalYPels.GetYAxisScreenPosition(aData[i].fltMax));
                aSamplePelsData[nCount * 2 - 1 - i] = new PointF(m_CalXPels.GetXAxisScreenFltPosition(aData[i].fltPos),
                                								m_CalYPels.GetYAxisScreenPosition(aData[i].fltMin));
                if (aSamplePelsData[i].Y == aSamplePelsData[nCount * 2 - 1 - i].Y)
                {
                    aSamplePelsData[nCount * 2 - 1 - i].Y += 1;
                }
            }
        }
    }
}
