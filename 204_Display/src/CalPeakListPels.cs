/*
 * Builds the peak list shown in the information window. It turns the peak indexes held by
 * Information into data coordinates, screen pixel positions and padded text rows, and stores them
 * in the shared PelsPosition along with the list's pixel size. The setters must supply their
 * objects before CalPeakPels runs. CalPeakPels returns early when PelsPosition, either axis
 * calculator, the line data or Information is null; m_hWnd and m_GetXStringValue are read straight
 * from their public fields. CalPeakPels drives the work: it calls the time-signal X table builder,
 * then the string formatter and the length helper, and finally measures the rows on the window's
 * Graphics.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Display
{
    //인포메이션윈도에 Peak를 list로 만들기위해서 계산을 수행한다.
	public class CalPeakListPels
	{
		//현재 display의 Window Handle
		public IntPtr			m_hWnd				= IntPtr.Zero;

		//계산에 필요한 각종 data
		public CalXPels			m_CalXPels			= null;
		public CalYPels			m_CalYPels			= null;
		public LineCoordData	m_LineCoordData		= null;
		public PelsPosition		m_PelsPosition		= null;
		public Condition        m_Condition			= null;
		public GraphAttribute	m_GraphAttri		= null;
		public Information		m_Information		= null;
        public GetStringValue m_GetXStringValue = null;
		public bool				m_IsTimeSignal		= false;  
        /// <summary>
        /// Holds one X value per Y point and is built only for time signals; it stays null until
        /// CreateTimeSignalXLineCoord runs.
        /// </summary>
        public float[]          m_XLineCoordData    = null;

		public void SetPelsPosition(PelsPosition PelsPosition)
		{
			m_PelsPosition = PelsPosition;
		}

		public void SetCalXPels(CalXPels CalXPels)
		{
			m_CalXPels = CalXPels;
		}

		public void SetCalYPels(CalYPels CalYPels)
		{
			m_CalYPels = CalYPels;
		}

		public void SetLineCoordData(LineCoordData Data)
		{
			m_LineCoordData = Data;
		}

		public void SetMiddleData(Condition Condition)
		{
			m_Condition = Condition;
			// A Y signal type of 1 sets the time-signal flag, which makes CalPeakPels take X from
			// its own table instead of LineCoordData.GetXData.
			m_IsTimeSignal = Condition.m_YSignalType == 1;
		}

        
		public void SetGraphAttribute(GraphAttribute Graph)
		{
			m_GraphAttri = Graph;
		}

		public void SetInformation(Information Information)
		{
			m_Information = Information;
		}

		/// <summary>
		/// Formats each peak coordinate into parallel X and Y string lists, one entry per peak in
		/// the same order, and also formats the Wm total. Y uses fixed-point with m_nDigitsY
		/// digits, e.g. 2 digits gives "{0:f2}" and 3.14159 becomes "3.14".
		/// </summary>
		protected void GetPeakListStringValue(ref List<string> vecValueX, ref List<string> vecValueY)
		{
			List<DbPOS> aPeakCoordValue = m_PelsPosition.m_aPeakCoordValue;
			int nPeakCount = aPeakCoordValue.Count;
			string strFormatX = "";


			strFormatX = m_Condition.m_nDigitsX.ToString("d");
			strFormatX = ("{0:f" + strFormatX + "}");

			string strFormatY = "";
			string StrFormatYExponent = "";

			strFormatY = m_Condition.m_nDigitsY.ToString("d");
			strFormatY = ("{0:f" + strFormatY + "}");
			StrFormatYExponent = "{0:e" + m_Condition.m_nDigitsY + "}";

			vecValueX = new List<string>();
			vecValueY = new List<string>();

			for(int nPeak = 0; nPeak < nPeakCount ;nPeak ++)
			{
				string strXValue = m_GetXStringValue.GetValue(aPeakCoordValue[nPeak].x,
                                                        m_Condition.m_nDigitsX, 0);
				vecValueX.Add(strXValue);

				// Magnitudes above 100000 or below 0.00001 (zero included) switch the Y format to
				// exponent form. The switch is kept for the rest of the loop, so later peaks and
				// the total are also written in exponent form.
				if(Math.Abs(aPeakCoordValue[nPeak].y) > 100000)
				{
					strFormatY = StrFormatYExponent;
				}
				else if(Math.Abs(aPeakCoordValue[nPeak].y) < 0.00001)
				{
					strFormatY = StrFormatYExponent;
				}
				vecValueY.Add(String.Format(strFormatY , aPeakCoordValue[nPeak].y));
			
			}

			m_StrOctTotalValue = String.Format(strFormatY, m_LineCoordData.m_OctTotalValue);
		}

		/// <summary>
		/// Returns the length of the longest string, or 0 for an empty list; the result sets the
		/// column padding.
		/// </summary>
		protected int GetStringMaxLength(ref List<string> vecValue)
		{
			int nCount = vecValue.Count;

			if(nCount == 0)
				return 0;

			string strValue = vecValue[0];
			int nMaxLength = strValue.Length;

			foreach(string strTemp in vecValue)
			{
				if(strTemp.Length > nMaxLength)
					nMaxLength = strTemp.Length;
			}
			
			return nMaxLength;
		}


		/// <summary>
		/// Keeps its previous text when CalPeakPels returns before formatting.
		/// </summary>
		public string m_StrOctTotalValue = ("0");

		public void CalPeakPels()
		{
			if(m_PelsPosition == null)
				return;
			if(m_CalXPels == null || m_CalYPels == null)
				return;
			if(m_Information == null)
				return;
            if (m_LineCoordData == null)
            {
                return;
            }

			// Old results are cleared first, so an early return below leaves an empty list and a
			// zero size rather than stale peaks.
			m_PelsPosition.m_aPeakCoordValue.Clear();
			m_PelsPosition.m_aPeakPelsValue.Clear();
            m_PelsPosition.m_vecPeakValue.Clear();
			m_PelsPosition.m_nPeakWidth = 0;
			m_PelsPosition.m_nPeakHeigth = 0;

			int nSize = m_Information.m_aPeakList.Length;
			if(nSize <= 0)
				return;

			// A fresh list replaces the cleared one, so any reference taken to the old list stays
			// empty.
			m_PelsPosition.m_aPeakCoordValue = new List<DbPOS>();
			m_PelsPosition.m_aPeakCoordValue.Capacity = nSize;

			int nLength = m_LineCoordData.Length;
			long[] aIndex = m_Information.m_aPeakList;

			List<long> vecPeakList = new List<long>();

			if(m_IsTimeSignal)
				CreateTimeSignalXLineCoord();

			List<DbPOS> aPeakCoordValue = m_PelsPosition.m_aPeakCoordValue;
			int nPeakCount = 0;
			// Indexes outside the line data are skipped, so nPeakCount can end below nSize. The
			// skipped slots become No Peak rows at the end; e.g. 5 indexes with one out of range
			// give rows 01 to 04 with values and 05 No Peak.
			for(int i=0; i<nSize; i++)
			{
				long nIndex = aIndex[i];
				if(nIndex < 0)
					continue;
				if(nIndex >= nLength)
					continue;

				var coord = new DbPOS();
				// 시간신호인 경우 
				if(m_IsTimeSignal)
				{
					coord.x = GetXData(nIndex);
				}
				else
				{
					coord.x = m_LineCoordData.GetXData(nIndex);
				}
				coord.y = m_LineCoordData.m_aYLineCoordData[nIndex];
				aPeakCoordValue.Add(coord);

				nPeakCount++;
				vecPeakList.Add(nIndex);
			}

			m_PelsPosition.m_aPeakPelsValue = new List<Point>();
			m_PelsPosition.m_aPeakPelsValue.Capacity = nPeakCount;
			List<Point> aPeakPelsValue = m_PelsPosition.m_aPeakPelsValue;

			Point TempPeakPels = Point.Empty;
			// Octave signals and type 15 put the marker at the middle of the bar by averaging the
			// X of the peak point and the next point, e.g. 100 and 120 give 110. The last bar has
			// no next point, so half the width of the first bar is added instead.
			if(Algorithm.SIGNAL_TYPE.IsOctaveSignal(m_Condition.m_YSignalType) || m_Condition.m_YSignalType == 15)
			{
				for(int nPeak=0; nPeak<nPeakCount; nPeak++)
				{
					// Fewer than two line points give no bar width, so no pixel is added and the
					// pixel list ends shorter than the peak list.
					if(m_PelsPosition.m_aLinePelsData.Length < 2)
						continue;

					long nLineIndex = vecPeakList[nPeak];
					if((int)nLineIndex + 1 >= m_PelsPosition.m_aLinePelsData.Length)
					{
						int nBarWidth = m_PelsPosition.m_aLinePelsData[1].X - m_PelsPosition.m_aLinePelsData[0].X;
						TempPeakPels.X = m_PelsPosition.m_aLinePelsData[nLineIndex].X + nBarWidth/2 ;
					}
					else
					{
						TempPeakPels.X = (m_PelsPosition.m_aLinePelsData[nLineIndex].X+m_PelsPosition.m_aLinePelsData[nLineIndex + 1].X)/2 ;
					}

					TempPeakPels.Y = m_PelsPosition.m_aLinePelsData[nLineIndex].Y;
					aPeakPelsValue.Add(TempPeakPels);
				}
			}
			else
			{
				// For other signals, the data coordinates are mapped straight through the axis
				// calculators.
				for(int nPeak=0; nPeak<nPeakCount; nPeak++)
				{
					TempPeakPels.X = m_CalXPels.GetXAxisScreenPosition(aPeakCoordValue[nPeak].x);
					TempPeakPels.Y = m_CalYPels.GetYAxisScreenPosition(aPeakCoordValue[nPeak].y);
					aPeakPelsValue.Add(TempPeakPels);
				}
			}

			List<string> vecPeakValueX = null;
			List<string> vecPeakValueY = null;
			GetPeakListStringValue(ref vecPeakValueX, ref vecPeakValueY);

			int nMaxLengthX = GetStringMaxLength(ref vecPeakValueX);
			int nMaxLengthY = GetStringMaxLength(ref vecPeakValueY);
			// The X column gets four extra spaces and the Y column three, which form the gaps
			// between the padded fields.
			int nMaxX = nMaxLengthX + 4;
			int nMaxY = nMaxLengthY + 3;
			
			// The header row is "Peak#X", then nMaxX spaces, then four more, then Y. For example,
			// X strings of 6 characters give nMaxX 10 and 14 spaces before Y.
			string strTemp = "Peak#X";
			for(int i=0; i<nMaxX; i++)
				strTemp = strTemp + " ";
			strTemp = strTemp + "    ";
			strTemp = strTemp + "Y";
			m_PelsPosition.m_vecPeakValue.Add(strTemp);

			// Whether the Wm total row is shown is read from MiddleData rather than from
			// m_Condition.
			if( MiddleData.m_IsShowTotalValue)
			{
				string strTotalValue = "   Wm";
				for(int i=0; i<nMaxX; i++)
					strTotalValue = strTotalValue + " ";
				strTotalValue = strTotalValue + m_StrOctTotalValue;
				m_PelsPosition.m_vecPeakValue.Add(strTotalValue);
			}

			for(int nPeak=0; nPeak<nPeakCount; nPeak ++)
			{
				// Each row is the two-digit peak number, three spaces, X padded to nMaxX
				// characters, then Y padded to nMaxY.
				String strRealPelsValue = String.Format("{0:d2}", nPeak+1);
				strRealPelsValue = strRealPelsValue + "   ";
				strRealPelsValue = strRealPelsValue + vecPeakValueX[nPeak];

				for(int i=vecPeakValueX[nPeak].Length; i<nMaxX; i++)
					strRealPelsValue = strRealPelsValue + " ";

				strRealPelsValue = strRealPelsValue + vecPeakValueY[nPeak];

				for(int i=vecPeakValueY[nPeak].Length; i<nMaxY; i++)
					strRealPelsValue = strRealPelsValue + " ";

				m_PelsPosition.m_vecPeakValue.Add(strRealPelsValue);
			}

			for(int nPeak=nPeakCount; nPeak<nSize; nPeak ++)
			{
				String strNoPeakValue = String.Format("{0:d2}", nPeak+1);
				strNoPeakValue = strNoPeakValue + "   ";
				strNoPeakValue = strNoPeakValue + "No Peak";
				m_PelsPosition.m_vecPeakValue.Add(strNoPeakValue);
			}

			// The text is measured on the display window's Graphics to size the list.
			Graphics graphics = Graphics.FromHwnd(m_hWnd);
			if(graphics == null)
				return;

			int nWidth = 0;
			int nRealHeight = 0;
			// Row 0 is measured in the title font, and the remaining rows in the stat font.
			Size TitleSize = graphics.MeasureString(m_PelsPosition.m_vecPeakValue[0], m_GraphAttri.m_lfInfoTitle).ToSize();
			int nTitleWidth = TitleSize.Width;
			int nHeight = TitleSize.Height;
			for(int i=1; i<m_PelsPosition.m_vecPeakValue.Count; i++)
			{
				SizeF tempSize = graphics.MeasureString(m_PelsPosition.m_vecPeakValue[i], m_GraphAttri.m_lfStat);
				Size TextSize = tempSize.ToSize();
				nRealHeight =  TextSize.Height;
				if(nWidth<TextSize.Width)
				{
					nWidth = TextSize.Width; 
				}
			}

			m_PelsPosition.m_nPeakWidth = Math.Max(nWidth, nTitleWidth) + 5;
			// The height assumes every non-title row is as tall as the last one measured: the
			// title height plus that height times the row count less one. The width takes the
			// widest row plus 5.
			m_PelsPosition.m_nPeakHeigth = nHeight + nRealHeight*(m_PelsPosition.m_vecPeakValue.Count - 1) ;

			graphics.Dispose();
		}


		/// <summary>
		/// Fills m_XLineCoordData with the first X plus delta times the index, one value per Y
		/// point; e.g. a first X of 0.5 and a delta of 0.01 give 0.53 at index 3.
		/// </summary>
		private void CreateTimeSignalXLineCoord()
		{
			m_XLineCoordData = new float[m_LineCoordData.m_aYLineCoordData.Length];
            for (int i = 0; i < m_XLineCoordData.Length; i++)
            {
                m_XLineCoordData[i] = (float)(m_LineCoordData.m_dbDelta * i + m_LineCoordData.m_dbXFirstData);
            }
		}

		/// <summary>
		/// Looks up a time-signal X value. It returns 0 when the table is missing or empty or the
		/// index is past its end, and the first value for a negative index.
		/// </summary>
		public float GetXData(long nIndex)
		{
			if(m_XLineCoordData == null)
				return 0;

			if(m_XLineCoordData.Length == 0)
				return 0;
			
			if(nIndex < 0)
				return m_XLineCoordData[0]; 
			
			if(nIndex >= m_XLineCoordData.Length)
				return 0;

			return m_XLineCoordData[nIndex]; 
		}

	}
}
