/*
 * Lays out one chart cell of a multi-chart view. CalSingleLineAllArea cuts the client rectangle
 * into a grid cell. CalLT_RBLegth measures axis text with a Graphics made from the window handle
 * and stores the sizes in the protected fields. CheckShowStatus then switches off low-priority
 * elements when space is short. The margin getters read both the sizes and the updated flags, and
 * SetPoint writes the resulting plot corners into m_LineArea.
 */
using System;
using System.Runtime.CompilerServices;
using System.Drawing;
using ObdeVio;

namespace Display
{
	// 计算一行视图数据区的位置
	public class CalLineArea
	{
		/// <summary>
		/// Window handle used to create a Graphics for text measurement; when it is zero,
		/// CalLT_RBLegth stops before measuring any text.
		/// </summary>
		public IntPtr m_hWnd;

		// 需要计算的数据
		public SingleLineArea m_LineArea;
		public PelsPosition m_PelsPosition;			// 视图各元素的显示状态
		public MiddleData m_MiddleData;				// 显示控制的中间数据
		public Condition m_Condition;				// 显示条件
		public GraphAttribute m_GraphAttribute;		// 显示属性

		// 以下是显示元素的高度或宽度，计算时用到的数据
		protected int m_nXCoordTypeHeight = 0;		// X坐标类型的高度
		/// <summary>
		/// CalLT_RBLegth sets every one of these sizes, and the margin getters only read them, so
		/// it must run first. Cursor, scale and legend sizes are fixed values; the others come from
		/// measured text or pixel rectangles.
		/// </summary>
		protected int m_nCursorHeight = 0;			// 指针曲线图块指针坐标高度
		protected int m_nXUnitHeight = 0;			// X坐标单位的高度
		protected int m_nXCoordScaleHeight = 0;		// X坐标刻度的高度
		protected int m_nXCoordValueHeight = 0;		// X坐标值的高度
		protected int m_nLegendWidth = 0;			// 图例的宽度
		protected int m_nYUnitWidth = 0;			// Y坐标单位的宽度
		protected int m_nYCoordValueWidth = 0;		// Y坐标值的宽度
		protected int m_nYCoordScaleWidth = 0;		// Y坐标刻度的宽度

   		// 计算单行图形显示区域
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void CalArea()
		{
		}

		/// <summary>
		/// Operation 0 returns true even when m_wParam is not a boxed Rectangle, in which case the
		/// client rectangle stays as it was. Any other operation, or a null m_LineArea, returns
		/// false.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool ReceiveOperate(Command cmd)
		{
			bool bOperate = false;

			if(m_LineArea == null)
				return false;

			Rectangle rect = new Rectangle();
			int nOperateID = cmd.m_OperateID;

			switch(nOperateID)
			{
			case 0:		// 设置区域
				bOperate = true;
				if(cmd.m_wParam is Rectangle)
				{
					rect = (Rectangle)cmd.m_wParam;
					m_LineArea.m_rtClientRect = rect;
				}
				break;
			default:
				break;
			}

			return bOperate;
		}

		// 获取图形的底部的高度除坐标刻度值以外的高度
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected int GetGraphBottomHeight()
		{
			// Worked example: cursor 4 plus 2 gives 6, X unit 13 gives 19, X value 12 plus scale 4
			// gives 35, and a move offset of 5 gives 30.
			int nHeight = 0;

			// 指针值
			nHeight = m_nCursorHeight+2;

			// X方向的单位
			if(m_MiddleData.m_bXUnitUnderside)
				nHeight += m_nXUnitHeight;

			// X坐标刻度+坐标值的高度
			if(m_PelsPosition.m_bShowXCoord)
				nHeight += m_nXCoordValueHeight+m_nXCoordScaleHeight;

			// The offset is subtracted here and added in GetGraphTopHeight. Both the top and
			// bottom edges therefore move down by the offset, so the plot shifts rather than
			// resizes.
			nHeight -= m_LineArea.m_nLineMoveOffset;

			if(m_LineArea.m_showBottom)
				return nHeight;

			// With the bottom hidden, only the shift is kept: an offset of 5 returns -5, which
			// pushes the plot bottom 5 pixels further down.
			if(m_LineArea.m_nLineMoveOffset != 0)
				return -m_LineArea.m_nLineMoveOffset;
			return 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected int GetGraphBottomHeight_SameX()
		{
			int nHeight = 0;

			// Used where the X axis is shared, so only tick and value heights count, without the
			// cursor or unit.
			nHeight += m_nXCoordValueHeight+m_nXCoordScaleHeight;
	
			return nHeight;
		}

		// 获取图形的顶部的高度除坐标刻度值以外的高度
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected int GetGraphTopHeight()
		{
			int nInfoheight = 0;

			// A Graphics is created on each call only to measure the title font, and it is
			// disposed before returning.
			Graphics graph = Graphics.FromHwnd(m_hWnd);
			if(graph == null)
				return 10;

			SizeF size = graph.MeasureString(MultiLanguage.GetText(2012),m_GraphAttribute.m_lfChatTitle);
			// The height of the measured text plus 8 pixels, plus the move offset (see
			// GetGraphBottomHeight), gives the top margin.
			nInfoheight = (int)(size.Height) + 8; //8 像素增加一些行高的空间
			nInfoheight += m_LineArea.m_nLineMoveOffset;
			graph.Dispose();

			if(m_LineArea.m_showTop)
				return nInfoheight;

			if(m_LineArea.m_nLineMoveOffset != 0)
				return m_LineArea.m_nLineMoveOffset;
			return 0 ;
		}

		// 获取图形的顶部的高度除坐标刻度值以外的高度
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected int GetGraphTopHeight_SameX()
		{
			int nHeight = 0;

			// X坐标类型的高度
			nHeight += m_nXCoordTypeHeight;
			return nHeight;
		}

		// 获取图形两侧区域的宽度
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected int GetGraphLeftWidth()
		{
			int nWidth = 0;

			// Y方向的单位
			nWidth += m_nYUnitWidth;

			// Y方向的坐标值加坐刻度
			if(m_PelsPosition.m_bShowYCoord)
				nWidth += m_nYCoordValueWidth+m_nYCoordScaleWidth;

			// The 2-pixel minimum applies when the unit width is 0 and Y coordinates are hidden.
			if(nWidth < 2)	// Y轴的宽度至少2个像素
				nWidth = 2;

			return nWidth;
		}

		// 获取图形两侧区域的宽度
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected int GetGraphLeftWidth_YSacle(int nTotalLine)
		{
			// Starts at 5 pixels. Each line gets a column sized to the wider of Y value and Y
			// unit, for example value 12, unit 16, 3 lines, scale 4 gives 5+16*3+4 = 57. With Y
			// coordinates hidden, the result stays 5.
			int nWidth = 5;
			int nWidthTemp = m_nYCoordValueWidth;

			// Y坐标值与Y坐标单位取较宽者
			if(nWidthTemp < m_nYUnitWidth)
			{
				nWidthTemp = m_nYUnitWidth;
			}
			// Y方向的坐标值加坐刻度
			if(m_PelsPosition.m_bShowYCoord)
				nWidth += nWidthTemp * nTotalLine+ m_nYCoordScaleWidth;

			if(nWidth < 2)	// Y轴的宽度至少2个像素
				nWidth = 2;

			return nWidth;
		}

		// 获取图形图块右侧区域的宽度
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected int GetGraphRightWidth()
		{
			// Starts at 2 pixels and adds the legend width and one X-value height when those
			// elements are shown.
			int nWidth = 2;

			if(m_PelsPosition.m_bShowGraph)	// 显示图例
				nWidth += m_nLegendWidth;

			if(m_PelsPosition.m_bShowXUnit && !m_MiddleData.m_bCustomElec)
				nWidth += m_nXCoordValueHeight;

			return nWidth;
		}
	

		// 计算图形在一行中需要的区域宽度和高度
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected bool CalLT_RBLegth()
		{
			Graphics graph;
			string str;
			SizeF size;
			int nXValueHeight;
			Rectangle rt1;

			// 指针值的高度
			m_nCursorHeight = 4;

			// X刻度只显示最小的刻度
			m_nXCoordScaleHeight = 4;

			// Y轴的刻度
			m_nYCoordScaleWidth = 4;

			// The fixed sizes above and this legend width are set before the handle check, so they
			// apply even when measuring fails. Measured sizes keep their earlier values in that
			// case.
			if(m_MiddleData.m_bCustomElec)	// 自定义电平结果框
				m_nLegendWidth = 0;
			else
				m_nLegendWidth = 23;

			if(m_hWnd == IntPtr.Zero)
				return false;

			graph = Graphics.FromHwnd(m_hWnd);
			if(graph == null)
				return false;

			// X方向的单位的高度
			str = m_PelsPosition.m_strXInfo;
			// Empty or null unit text falls back to a sample string, so the margin is still
			// reserved.
			if(str == "")
			{
				str = "t";
			}
			if(str == null)
			{
				str = "t";
			}
			size = graph.MeasureString(str,m_GraphAttribute.m_lfCoordX);
			m_nXUnitHeight = (int)size.Height;

			// X坐标值的高度
			nXValueHeight = 0;
			// The X value height is taken from the first precomputed X coordinate rectangle, or 0
			// when there are none.
			if(m_PelsPosition.m_vecXCoordPels.Count != 0)
			{
				rt1 = m_PelsPosition.m_vecXCoordPels[0];
				nXValueHeight = rt1.Height;
			}
			m_nXCoordValueHeight = nXValueHeight;

			// X坐标类型的高度
			str = MultiLanguage.GetText(2009);
			size = graph.MeasureString(str,m_GraphAttribute.m_lfCoordX);
			m_nXCoordTypeHeight = (int)(size.Height+2);
			// Falls back to 10 pixels if the truncated measurement comes out as 0.
			if(m_nXCoordTypeHeight == 0)
				m_nXCoordTypeHeight = 10;

			// Y方向的坐标值的宽度
			str = "";
			// The sample string depends on the axis type: one for linear, another for logarithmic,
			// each representing a typical label.
			if(m_Condition.m_nYType == AXIS_Y_TYPE.AXIS_YTYPE_LIN)	// 线性
				str = "1e+00";
			else				// 对数
				str = "-100";
			size = graph.MeasureString(str,m_GraphAttribute.m_lfCoordY);
			m_nYCoordValueWidth = (int)size.Height;

			// Y方向的单位的宽度
			str = m_PelsPosition.m_strYInfo;
			if(str == "")
			{
				str = "mv";
			}
			if(str == null)
			{
				str = "mv";
			}
			size = graph.MeasureString(str,m_GraphAttribute.m_lfCoordY);
			m_nYUnitWidth = (int)(size.Height+3);

			// Y方向的单位坐标值的宽度
			m_PelsPosition.m_nYCoordValueWidth = m_nYCoordValueWidth;
			// Also publishes the sizes to m_PelsPosition. The max width is the larger of the value
			// and unit widths.
			m_PelsPosition.m_nYCoordValueUnitMaxWidth = m_nYCoordValueWidth;
			m_PelsPosition.m_nYUnitWidth = m_nYUnitWidth;
			if(m_nYCoordValueWidth < m_nYUnitWidth)
				m_PelsPosition.m_nYCoordValueUnitMaxWidth = m_nYUnitWidth;

			bool bOperate;

			bOperate = true;
			graph.Dispose();

			return bOperate;
		}


		// 按显示要求计算坐标轴区域
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetPoint(int nGraphLeft,int nGraphTop,int nGraphRight,int nGraphBottom)
		{
			int nBottom;

			// The bottom is clamped to the top so the rectangle never inverts. The callers already
			// guarantee at least 1 pixel.
			nBottom = nGraphBottom;
			if(nGraphBottom < nGraphTop)
				nBottom = nGraphTop;

			// Top-Left
			m_LineArea.m_FltPoint.X = nGraphLeft;
			m_LineArea.m_FltPoint.Y = nGraphTop;
			m_LineArea.m_BltPoint.X = nGraphLeft;
			m_LineArea.m_BltPoint.Y = nGraphTop;

			// Bottom-Left
			m_LineArea.m_FlbPoint.X = nGraphLeft;
			m_LineArea.m_FlbPoint.Y = nBottom;
			m_LineArea.m_BlbPoint.X = nGraphLeft;
			m_LineArea.m_BlbPoint.Y = nBottom;

			// Top-Right
			m_LineArea.m_FrtPoint.X = nGraphRight;
			m_LineArea.m_FrtPoint.Y = nGraphTop;
			m_LineArea.m_BrtPoint.X = nGraphRight;
			m_LineArea.m_BrtPoint.Y = nGraphTop;

			// Bottom-Right
			m_LineArea.m_FrbPoint.X = nGraphRight;
			m_LineArea.m_FrbPoint.Y = nBottom;
			m_LineArea.m_BrbPoint.X = nGraphRight;
			m_LineArea.m_BrbPoint.Y = nBottom;

			// Both point sets receive identical corners, and the axis offsets are reset, so any
			// earlier offset is dropped.
			m_LineArea.m_nXAxisOffset = 0;
			m_LineArea.m_nYAxisOffset = 0;
		}




		// 计算坐标轴区域
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void CalGraphArea()
		{
			int nGraphLeft = 0;	// X坐标轴左端位置
			int nGraphTop = 0;	// X坐标轴上端位置
			int nGraphRight = 0;// X坐标轴右端位置
			int nGraphBottom = 0;// X坐标轴下端位置

			// Measuring must precede CheckShowStatus, and CheckShowStatus must precede the margin
			// getters. The margins are then recomputed with the reduced flags, so hidden elements
			// give their space back to the plot.
			CalLT_RBLegth();
			CheckShowStatus();

			int nBottomHeight = GetGraphBottomHeight();
			int nTopHeight = GetGraphTopHeight();
			int nLeftWidth = GetGraphLeftWidth();	// Y方向的单位和坐标值
			int nRightWidth = GetGraphRightWidth();

			nGraphLeft = m_LineArea.m_SingleRect.Left + nLeftWidth;
			nGraphTop = m_LineArea.m_SingleRect.Top + nTopHeight;
			// m_bFixedPeak is read through the type, not the instance. When it is set,
			// m_nPeakWidth is reserved on the right.
			if(MiddleData.m_bFixedPeak)
			{
				nGraphRight = m_LineArea.m_SingleRect.Right - nRightWidth - m_MiddleData.m_nPeakWidth;
			}
			else
			{
				nGraphRight = m_LineArea.m_SingleRect.Right - nRightWidth;
			}
			nGraphBottom = m_LineArea.m_SingleRect.Bottom - nBottomHeight;

			// Keeps at least a 1-pixel plot. For example, a cell with Left 0 and a left margin of
			// 50 but Right 40 with a right margin of 25 gives right = 51.
			if(nGraphRight < nGraphLeft)
				nGraphRight = nGraphLeft + 1;
			if(nGraphBottom < nGraphTop)
				nGraphBottom = nGraphTop + 1;

			SetPoint(nGraphLeft,nGraphTop,nGraphRight,nGraphBottom);
		}

		// 计算坐标轴区域
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void CalGraphArea_YScale(int nTotalLine)
		{
			int nGraphLeft = 0;	// X坐标轴左端位置
			int nGraphTop = 0;	// X坐标轴上端位置
			int nGraphRight = 0;// X坐标轴右端位置
			int nGraphBottom = 0;// X坐标轴下端位置

			CalLT_RBLegth();
			CheckShowStatus();

			int nBottomHeight = GetGraphBottomHeight();
			int nTopHeight = GetGraphTopHeight();
			// Same flow as CalGraphArea, except that the left margin holds one Y value column per
			// line.
			int nLeftWidth = GetGraphLeftWidth_YSacle(nTotalLine);	// Y方向的单位和坐标值
			int nRightWidth = GetGraphRightWidth();

			nGraphLeft = m_LineArea.m_SingleRect.Left + nLeftWidth;
			nGraphTop = m_LineArea.m_SingleRect.Top + nTopHeight;
			if(MiddleData.m_bFixedPeak)
			{
				nGraphRight = m_LineArea.m_SingleRect.Right - nRightWidth - m_MiddleData.m_nPeakWidth;
			}
			else
			{
				nGraphRight = m_LineArea.m_SingleRect.Right - nRightWidth;
			}
			nGraphBottom = m_LineArea.m_SingleRect.Bottom - nBottomHeight;

			if(nGraphRight < nGraphLeft)
				nGraphRight = nGraphLeft + 1;
			if(nGraphBottom < nGraphTop)
				nGraphBottom = nGraphTop + 1;

			SetPoint(nGraphLeft,nGraphTop,nGraphRight,nGraphBottom);
		}

		/// <summary>
		/// Centers the largest square inside the box and always returns true. For a 100x60 box at
		/// (0,0), the residue of 40 gives X = 20 and a 60x60 square. An odd residue is floored, so
		/// the spare pixel ends up on the far side.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected bool GetMaxSquare(int nLeft, int nTop, int nRight, int nBottom, out Rectangle rect)
		{
			int nTemp;
			int nSizeLeft;
			int nSizeTop;

			nSizeLeft = nRight - nLeft;		// 宽
			nSizeTop = nBottom - nTop;		// 高

			rect = new Rectangle();
			rect.X = nLeft;
			rect.Y = nTop;
			rect.Width = nRight - nLeft;
			rect.Height = nBottom - nTop;

			int nResidue = 0;

			if (nSizeTop == nSizeLeft)		// 对称
				return true;

			if (nSizeTop > nSizeLeft)
			{
				nResidue = nSizeTop - nSizeLeft;
				nTemp = nResidue / 2;
				nTop += nTemp;

				rect.X = nLeft;		//左坐标
				rect.Y = nTop;		//上坐标
				rect.Width = nSizeLeft;
				rect.Height = nSizeLeft;
			}
			else
			{
				nResidue = nSizeLeft - nSizeTop;
				nTemp = nResidue / 2;
				nLeft += nTemp;

				rect.X = nLeft;
				rect.Y = nTop;
				rect.Width = nSizeTop;
				rect.Height = nSizeTop;
			}

			return true;
		}

		/// <summary>
		/// Same as CalGraphArea, but with no peak width reserved on the right.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void CalSquareArea()
		{
			int nGraphLeft = 0;	// X坐标轴左端位置
			int nGraphTop = 0;	// X坐标轴上端位置
			int nGraphRight = 0;// X坐标轴右端位置
			int nGraphBottom = 0;// X坐标轴下端位置

			CalLT_RBLegth();
			CheckShowStatus();

			int nBottomHeight = GetGraphBottomHeight();
			int nTopHeight = GetGraphTopHeight();
			int nLeftWidth = GetGraphLeftWidth();	// Y方向的单位和坐标值
			int nRightWidth = GetGraphRightWidth();

			nGraphLeft = m_LineArea.m_SingleRect.Left + nLeftWidth;
			nGraphTop = m_LineArea.m_SingleRect.Top + nTopHeight;
			nGraphRight = m_LineArea.m_SingleRect.Right - nRightWidth;
			nGraphBottom = m_LineArea.m_SingleRect.Bottom - nBottomHeight;

			if(nGraphRight < nGraphLeft)
				nGraphRight = nGraphLeft + 1;
			if(nGraphBottom < nGraphTop)
				nGraphBottom = nGraphTop + 1;
			
			SetPoint(nGraphLeft,nGraphTop,nGraphRight,nGraphBottom);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected bool CheckShowStatus()
		{

			// 显示状态的设定原则：先关闭优先级低的
			bool bScreenChanged = false;

			// Flags are first restored from m_MiddleData, then only switched off, so repeated
			// calls do not accumulate hidden state.
			m_PelsPosition.ResetStatus(m_MiddleData);

			if(m_MiddleData.m_bCustomElec)	// 自定义电平结果框
			{
				m_PelsPosition.m_bShowZoomY = false;
				m_PelsPosition.m_bShowZoomX = false;
			}

			// These margins are measured with all restored flags on, which gives the worst-case
			// space each element needs.
			int nBottomHeight = GetGraphBottomHeight();
			int nTopHeight = GetGraphTopHeight();
			int nLeftAxisNeedWidth = GetGraphLeftWidth();
			int nRightAxisNeedWidth = GetGraphRightWidth();

			int nGraphLeft = m_LineArea.m_SingleRect.Left + nLeftAxisNeedWidth;
			int nGraphTop = m_LineArea.m_SingleRect.Top + nTopHeight;
			int nGraphRight = m_LineArea.m_SingleRect.Right - nRightAxisNeedWidth;
			int nGraphBottom = m_LineArea.m_SingleRect.Bottom - nBottomHeight;

			if(nGraphBottom < nGraphTop)
				nGraphBottom = nGraphTop;
			if(nGraphRight < nGraphLeft)
				nGraphRight = nGraphLeft;

			int nGraphWidth = nGraphRight - nGraphLeft;
			int nGraphHeight = nGraphBottom - nGraphTop;

			// 图例
			if(nGraphHeight < 60)
				m_PelsPosition.m_bShowLegend = false;

			// 缩放按扭
			if(nGraphHeight < 45)
				m_PelsPosition.m_bShowZoomX = false;

			// 100 pixels of width and 50 of height are held back before comparing with the margin
			// totals.
			nGraphWidth -= 100;
			nGraphHeight -= 50;

			// 宽度不足：先关闭外形，再关闭Y坐标与X网格
			int nAxisNeedWidth = nLeftAxisNeedWidth + nRightAxisNeedWidth;
			if(nGraphWidth < nAxisNeedWidth)
			{
				bScreenChanged = true;
				m_PelsPosition.m_bShowGraph = false;

				// Y coordinates and the X grid are dropped only when the shortfall exceeds twice
				// the legend plus Y unit width. For example, width 10, margins 80, legend 23, unit
				// 16: 49 < 2 is false, so only the graph is hidden.
				if(nGraphWidth + m_nLegendWidth + m_nYUnitWidth < nAxisNeedWidth - m_nLegendWidth - m_nYUnitWidth)
				{
					m_PelsPosition.m_bShowYCoord = false;
					m_PelsPosition.m_bShowXGrid = false;
				}
			}

			// 高度不足：先关闭X坐标类型，再关闭X坐标与Y网格
			int nAxisNeedHeight = nBottomHeight + nTopHeight;
			if(nGraphHeight < nAxisNeedHeight)
			{
				bScreenChanged = true;
				m_PelsPosition.m_bShowCalType = false;

				// Both tests must hold. The second also counts the X unit height, so X coordinates
				// and the Y grid go only on a large shortfall.
				if(nGraphHeight + m_nXCoordTypeHeight < nAxisNeedHeight - m_nXCoordTypeHeight
					&& nGraphHeight + m_nXCoordTypeHeight + m_nXUnitHeight < nAxisNeedHeight - m_nXCoordTypeHeight - m_nXUnitHeight)
				{
					m_PelsPosition.m_bShowXCoord = false;
					m_PelsPosition.m_bShowYGrid = false;
				}
			}

			// Returns true when either the width or the height shortage turned something off.
			return bScreenChanged;
		}


		// 当视图大小发生变化时，比例调整
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected Rectangle CalSingleLineAllArea(int nTotalLine,int nVertical,int nLineIndex)
		{
			Rectangle rect = new Rectangle();
			int nColumn;
			int nExtend;
			int nWidth;
			int nHeight;
			int nLine;
			int nColumnCount;
			double dWidth;
			double dHeight;

			// nTotalLine and nVertical must be positive; a zero makes the modulo below throw
			// DivideByZeroException.
			nWidth = m_LineArea.m_rtClientRect.Width;
			nHeight = m_LineArea.m_rtClientRect.Height;
			nColumnCount = nVertical;
			// 总行数少于列数时按总行数分列
			if(nTotalLine < nVertical)
				nColumnCount = nTotalLine;
			// The number of rows is rounded up: 5 lines in 2 columns gives 3 rows.
			if(nTotalLine%nColumnCount == 0)
				nLine = nTotalLine / nColumnCount;	// 完整列数
			else
				nLine = nTotalLine / nColumnCount + 1;	// 多出来1列

			dWidth = nWidth / (double)nColumnCount;
			dHeight = nHeight / (double)nLine;

			// The row and column come from nVertical, not the clamped nColumnCount. For example,
			// 800x600, 5 lines, 2 columns, index 3: row 1, column 1, X 400, Y 199, size 400x201.
			nColumn = nLineIndex/nVertical;
			nExtend = nLineIndex%nVertical;

			// Height gets one extra pixel and Y moves up by one, so each cell overlaps the one
			// above by a pixel.
			rect.Height = (int)dHeight+1;
			rect.Width = (int)dWidth;
			rect.X = (int)(m_LineArea.m_rtClientRect.Left+nExtend*dWidth);
			rect.Y = (int)(m_LineArea.m_rtClientRect.Top+nColumn*dHeight)-1;
			return rect;
		}
	}
}
