/*
 * Works out where the X and Y axis caption texts of an XY recorder graph go on screen. Each
 * caption is the axis name plus its unit in brackets. It is measured in the axis font with a
 * Graphics taken from a small scratch bitmap, and the measured size becomes a rectangle anchored
 * to the plot area's corner points. The X caption sits at the bottom right, either horizontal or
 * rotated with width and height swapped. The Y caption is always rotated, centred vertically on
 * the left side, and kept only when the base class check accepts its rectangle.
 */
using System.Drawing;


namespace Display
{
	/// <summary>
	///CalUnitPels_XYRecorder_SingleAxisX 类计算XY记录仪的显示信息
	/// </summary>
	/// <remarks> 具体的计算方法　<see cref="CalXUnitPels"/> and <see cref="CalYUnitPels"/>。派生类都拥有CalXUnitPels方法和CalYUnitPels。方法。</remarks> 
	
	public partial class  CalUnitPels_XYRecorder_SingleAxisX:CalUnitPels
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public  CalUnitPels_XYRecorder_SingleAxisX()
		{
			InitializeUnitPels(this);
		}
		/// <summary>
		/// 计算X轴的各项位置数据
		/// </summary>
		/// <remarks> 计算X轴的各项位置数据
		/// 求出如下数据：X轴文字信息的位置、X轴主数据的位置、X轴刻度值数据的标题位置。</remarks> 
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void CalXUnitPels()
		{	
			// 计算左边文本信息
			string 	nInfoText1 = m_OriginData.m_XAxisDataCondition.m_strName;
			string  nInfoText2 = m_Information.m_strXUnit;

			if(nInfoText2 != null && nInfoText2 != string.Empty)
			{					
				// A non-empty unit is wrapped so the caption reads, for example, "Time [ s ]"; a
				// null unit is turned into an empty string below.
				nInfoText2 = " [ " + m_Information.m_strXUnit + " ] " ;
			}

			if(nInfoText2 == null)
				nInfoText2 = string.Empty;
			m_PelsPosition.m_strXInfo = nInfoText1+nInfoText2;

			Bitmap m = new Bitmap(30,40);
			
			Graphics p	= Graphics.FromImage (m) ;
			SizeF size = p.MeasureString (m_PelsPosition.m_strXInfo,m_Graph.m_lfCoordX);

			// Reset first so an empty caption leaves a zero rectangle instead of an earlier
			// result.
			m_PelsPosition.m_rtXUnit = new Rectangle(0,0,0,0);

			if(m_PelsPosition.m_strXInfo != string.Empty)
			{
				int		x,y,nWidth,nHeight;
				if(m_MiddleData.m_bXUnitUnderside)
				{
					nWidth = (int)size.Width ;
					nHeight = (int)size.Height ;

					// Horizontal text is right-aligned to the plot's bottom-right corner and
					// starts at that corner's Y.
					x = m_LineArea.m_FrbPoint.X - nWidth;

					y = m_LineArea.m_FrbPoint.Y ;
				}
				else
				{
					// The swapped size describes the text rotated to run vertically; it is raised
					// by a further 45 px when the X zoom display is shown.
					nWidth = (int)size.Height ;
					nHeight = (int)size.Width ;

					x = m_LineArea.m_FrbPoint.X  ;

					if(m_PelsPosition.m_bShowZoomX)
						y = m_LineArea.m_FrbPoint.Y - nHeight-45;
					else
						y = m_LineArea.m_FrbPoint.Y - nHeight;
				}

				m_PelsPosition.m_rtXUnit = new Rectangle(x,y,nWidth,nHeight);
			}

			p.Dispose ();
		}
		/// <summary>
		/// 计算Y轴的各项位置数据。
		/// </summary>
		/// <remarks> 计算Y轴的各项位置数据
		/// 求出如下数据：Y轴文字信息的位置、Y轴主数据的位置、Y轴数据的标题位置。
		/// </remarks> 
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void CalYUnitPels()
		{
			int x = 0,y = 0;
			int nWidth,nHeight;

			string  nInfoText2 = m_Information.m_strYUnit;
			if(m_Information.m_strYUnit != null && m_Information.m_strYUnit != string.Empty)
			{
				nInfoText2 = " [ "+m_Information.m_strYUnit +" ] " ;
			}

			string  nInfoText1 = m_OriginData.m_YAxisDataCondition.m_strName;
			// With a null unit this gives the name followed by a space, because concatenating null
			// adds nothing.
			string  strInfo = nInfoText1 + " " + nInfoText2;

			Bitmap m = new Bitmap(30,40);
			
			Graphics p	= Graphics.FromImage (m) ;
			// ToSize truncates the fractional measured size to whole pixels.
			Size size = p.MeasureString (strInfo,m_Graph.m_lfCoordY).ToSize ();

			nWidth = size.Height;
			nHeight = size.Width;

			// Centres the caption between the left-top and left-bottom corners: top 50, bottom 250
			// and height 80 give y = 50 + 100 - 40 = 110.
			y = m_LineArea.m_FltPoint.Y+(m_LineArea.m_FlbPoint.Y - m_LineArea.m_FltPoint.Y)/2-nHeight/2;

			// 中间，左边Y轴信息
			if(m_MiddleData.m_bLineDetach)
			{
				x = m_LineArea.m_FltPoint.X - nWidth - m_PelsPosition.m_nYCoordValueWidth ;
			}
			else if(m_MiddleData.m_bSameYCoord)
			{
				x = m_LineArea.m_FltPoint.X - nWidth - m_PelsPosition.m_nYCoordValueWidth ;
			}
			else
			{
				// Without a shared or detached Y axis, each line has its own value column, so the
				// caption steps left by one maximum unit width for each line up to and including
				// this line's index.
				x = m_LineArea.m_FltPoint.X - (m_LineArea.GetLineIndex ()+1)*m_PelsPosition.m_nYCoordValueUnitMaxWidth ;
			}
			// Leaves a 4 px gap between the caption and the value column.
			x -= 4;

			// CheckYValid may adjust the position and size through its ref arguments; if it
			// rejects them, the caption text and rectangle are cleared instead.
			if(base.CheckYValid (ref x, ref y, ref nWidth, ref nHeight))
			{
				m_PelsPosition.m_strYInfo = strInfo;
				m_PelsPosition.m_rtYUnit = new Rectangle(x,y, nWidth, nHeight);
			}
			else
			{
				// 没有时，初始化为0
				m_PelsPosition.m_strYInfo = "";
				m_PelsPosition.m_rtYUnit = new Rectangle(0,0,0,0);
			}

			p.Dispose ();
		}

	}
}
