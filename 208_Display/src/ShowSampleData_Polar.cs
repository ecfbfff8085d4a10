/**
@file	ShowSampleData_Polar.h
@brief	sXtP[hf[^\[X
@date	2005/12/20
*/

using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Algorithm;

using ViewControl;

namespace Display
{
	/**
	@brief	sXtP[hf[^\
	@date	2005/12/20
	*/
	public class ShowSampleData_Polar : ShowSampleData
	{
		/// Ìðó¯Órf[^
		public Condition	m_Condition;
		/// Wü_
		private int			radius;

		/**
		@brief	RXgN^
		@date	2005/12/20
		*/
		public ShowSampleData_Polar()
		{
			// Radius in pixels of each data-point dot, so each dot is drawn in a 6 by 6 pixel box
			// centred on the point.
			radius = 3;
		}
				
		/**
		@brief	YÖÖ
		@param	hWnd		[in] E¼nh
		@param	aLinePels	[in] s Of[vÏWf[^
		@date	2005/12/20
		*/
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void ShowData(IntPtr hWnd, Point[] aLinePels)
		{
            // oCgîñÛ¶[NðU·ÖÆÌxÉ±±ÅCÇ¯ou
            CommonControl c = Control.FromHandle(hWnd) as CommonControl;
            // Nothing is drawn unless the handle maps to a CommonControl that already has a
            // back-buffer bitmap.
            if (null == c || null == c.ControlBitmap)
                return;

	        // All drawing goes to the control's off-screen bitmap and is copied to the window only
	        // at the end.
	        Graphics g = Graphics.FromImage(c.ControlBitmap);

            // PolarLineHelper works from these static fields, so they must be set before
            // CalCenterPoint and DrawMark are called below.
            PolarLineHelper.m_Graph = m_GraphAttribute;
            PolarLineHelper.m_SingleLineArea = m_LineArea;
            PolarLineHelper.m_PelsPosition = m_PelsPosition;
	        if (null == g)
                return;

            Pen pen = new Pen(m_GraphAttribute.GetLineColor(), m_GraphAttribute.m_nLineWidth);
	        Pen apen = new Pen(m_GraphAttribute.m_clrAxis);
	        Brush fill = new SolidBrush(m_GraphAttribute.GetLineColor());
            // Alpha 128 makes the note background half transparent so the graph shows through the
            // marks.
            Brush mark = new SolidBrush(Color.FromArgb(128, m_GraphAttribute.m_clrNoteBack));
	        Brush alpen = new SolidBrush(m_GraphAttribute.m_clrNote);

            // Oîñ½¯
            base.ConvertPoints(aLinePels, ref m_SampleDataPels);
	        Point center = new Point();

            int index;
	        // Aligns note marks with the points from the end of the mark list: with 5 marks and 3
	        // points, index is 2, so the loop gives points 1 and 2 marks 3 and 4.
	        index = m_PelsPosition.m_lstNoteMark.Count() - m_SampleDataPels.Length;
            // Returns when there are no points or fewer marks than points, since index + i would
            // then fall outside the mark list.
            if (m_SampleDataPels.Length == 0 || index < 0)
                return;

	        center = PolarLineHelper.CalCenterPoint(m_SampleDataPels);
	        g.FillEllipse(fill,
                m_SampleDataPels[0].X - radius, m_SampleDataPels[0].Y - radius, radius * 2, radius * 2);
            // A lone point gets its mark only when exactly one mark exists; with more points, the
            // first point gets a dot but no mark.
            if (m_SampleDataPels.Length == 1 && index == 0)
            {
                PolarLineHelper.DrawMark(g, m_PelsPosition.m_lstNoteMark[index], 
                    center, apen, mark, alpen);
            }

	        // OÌ`æ
	        for(int i = 1; i < m_SampleDataPels.Length; i++)
	        {
	            // GENERAL skips segments that move left and POINT skips segments that move right;
	            // any other draw type draws every segment. A skipped segment also skips its end
	            // point's dot and mark.
	            if (m_Condition.m_nDrawType == XY_DRAWTYPE.GENERAL)
	            {
		            if(m_SampleDataPels[i-1].X > m_SampleDataPels[i].X)
		                continue;
		        }
		        else if (m_Condition.m_nDrawType == XY_DRAWTYPE.POINT)
	            {
		            if(m_SampleDataPels[i-1].X < m_SampleDataPels[i].X)
		                continue;
		        }

                g.DrawLine(pen, 
                    m_SampleDataPels[i-1].X, m_SampleDataPels[i-1].Y, 
                    m_SampleDataPels[i].X,   m_SampleDataPels[i].Y);
                g.FillEllipse(fill,
                    m_SampleDataPels[i].X - radius, m_SampleDataPels[i].Y - radius, radius * 2, radius * 2);
                PolarLineHelper.DrawMark(g, m_PelsPosition.m_lstNoteMark[index + i], 
                    center, apen, mark, alpen);
	        }

            // The move buttons are drawn last so they sit on top of the data.
            if (null != m_DrawGraph) m_DrawGraph.DrawLineMoveBtn(g);
            pen.Dispose();
            apen.Dispose();
            fill.Dispose();
            mark.Dispose();
            alpen.Dispose();

            // Copies the finished bitmap onto the window surface.
            Graphics wg = Graphics.FromHwnd(hWnd);
	        if (null != wg) c.DrawImage(wg);
	        if (null != wg) wg.Dispose();
	        g.Dispose();
		}
	}

	/**
	@brief	Xõèn_
	@date	2005/12/20
	*/
	public class PickupX_Cyc : PickupX
	{
		/// ªè×ÝÀWàÌbNAbvf[^
		public MiddleData	m_MiddleData;
		/// Ìðó¯Órf[^
		public Condition	m_Condition;
		/// ü¥WÀWf[^
		public LineCoordData m_LineData;
		
		/**
		@brief	Xõèn_
		@date	2005/12/20
		*/
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void PickX()
		{
			// Cleared first so each call rebuilds the X scale from scratch.
			m_PelsPosition.m_aCoordScaleX.Clear();

			// Xñú¬Á
			if(m_MiddleData.m_bShowCycGrid == true)
			{
				int count;		// to±¯
				int rev = 1;
				double width;	// XòÖèù¹
				double pos;

				count	= m_Condition.m_CycleMachine.m_nCyclesNormal;
				// Grid spacing in units of the delta is twice the order value.
				rev		= m_Condition.m_CycleMachine.m_nOrderUp * 2;
				width	= m_LineData.m_dbDelta;

				// OÀW
				m_PelsPosition.m_aCoordScaleX.Add(m_Scale.m_dbSingleMinX);
				for(int i = 0; i < count; i++)
				{
					// With rev 2, width 10 and count 4, the positions are -10, 10, 30 and 50; only
					// those strictly inside the min and max are kept, between the two end values
					// added around this loop.
					pos = rev * i * width - width;
					if(pos > m_Scale.m_dbSingleMinX && pos < m_Scale.m_dbSingleMaxX)
					{
						m_PelsPosition.m_aCoordScaleX.Add(pos);
					}
				}
				m_PelsPosition.m_aCoordScaleX.Add(m_Scale.m_dbSingleMaxX);
			}
			else
			{
				// Without the cycle grid, DisplayCommon fills the scale from the X range and
				// ViewDefine.X_SCALE_COUNT.
				DisplayCommon.GetAutoCoordScale_SameAssign(
                    m_Scale.m_dbSingleMinX,
					m_Scale.m_dbSingleMaxX,
					ViewDefine.X_SCALE_COUNT,
					ref m_PelsPosition.m_aCoordScaleX);
			}
		}
	}

	/**
	@brief	Xõèn_
	@date	2005/12/20
	*/
	public class PickupX_Lin : PickupX
	{
		/**
		@brief	Xõèn_
		@date	2005/12/20
		*/
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void PickX()
		{
			// This class always uses the automatic scale, the same call as the non-grid branch of
			// PickupX_Cyc.
			m_PelsPosition.m_aCoordScaleX.Clear();
			DisplayCommon.GetAutoCoordScale_SameAssign(
                m_Scale.m_dbSingleMinX,
                m_Scale.m_dbSingleMaxX,
                ViewDefine.X_SCALE_COUNT,
				ref m_PelsPosition.m_aCoordScaleX);
		}
	}
}
