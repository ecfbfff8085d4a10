/*
 * Handles one display line. It changes the Y zoom factor itself and hands local zoom, X range
 * edits, yellow-line position edits and X zoom in/out to helper objects held in public fields. Y
 * blow-up and compress check the current scale range against limits before doubling or halving the
 * zoom factor. LocalZoom, GetXZoomMinMax and the two-value EditXCoordMaxMin return false or null
 * when their helper is unset, while the other helper methods call theirs directly.
 */
using System;

namespace Display
{
    public class SingleLineDP_Impl : SingleLineDP
    {
		
		public ProcessZoom m_ProcessZoom;			//Local Zoom Object
		public ProcessCoordEdit m_ProcessCoordEdit;	//Coord Edit Object
		public ProcessPosEdit m_ProcessPosEdit;
		public ProcessZoomInOut m_ProcessZoomInOut;	//ZoomInOut Extension
		//Resource Object
		//This is Single Line
		public Scale m_Scale;						//Current Scale Obj
		public OriginDataCondition m_OriginDataCondition;
		public LineCoordData m_LineCoordData;		//Line Coord Data
		public SingleLineDP_Impl()					//CTor
		{
		}


		#region Y
		public virtual bool YCoordBlowUp()				//BlowUp Ordinate
		{
			double dbPeak = m_Scale.m_dbSingleMaxY - m_Scale.m_dbSingleMinY;		//Peak
			double dbTop = m_Scale.m_dbSingleMaxY - dbPeak / 4;
			double dbBottom = m_Scale.m_dbSingleMinY + dbPeak / 4;
			double dbMax = 0 - Math.Pow(10, 15);
			double dbMin = Math.Pow(10, -15);
			// The test uses the middle half of the range: with min 0 and max 8, top is 6 and
			// bottom is 2, so the zoom doubles. Only the zoom factor changes, not min or max.
			if (dbBottom >= dbMax && (Math.Abs(dbTop) >= dbMin || Math.Abs(dbBottom) >= dbMin))
			{
				m_Scale.m_fltSingleZoomY *= 2;
				return true;
			}
			return false;
		}
		public virtual bool YCoordCompress()			//Compress
		{
			double dbPeak = m_Scale.m_dbSingleMaxY - m_Scale.m_dbSingleMinY;		//Peak
			double dbTop = m_Scale.m_dbSingleMaxY + dbPeak / 4;
			double dbBottom = m_Scale.m_dbSingleMinY - dbPeak / 4;
			double dbMax = Math.Pow(10, 15);
			double dbMin = Math.Pow(10, -15);
			// The range is widened by a quarter on each side: min 0 and max 8 give top 10 and
			// bottom -2, and 10 ≤ 1e15, so the zoom halves.
			if (dbTop <= dbMax && (Math.Abs(dbTop) >= dbMin || Math.Abs(dbBottom) >= dbMin))
			{
				m_Scale.m_fltSingleZoomY /= 2;
				return true;
			}
			return false;
		}
		#endregion

		#region Local Zoom
		public bool LocalZoom(int nBeginPos, int nEndPos)
		{
			if (m_ProcessZoom != null)
			{
				return m_ProcessZoom.LocalZoom(nBeginPos, nEndPos);
			}
			return false;
		}
		public ChatMaxMinEventArgs GetXZoomMinMax(int nBeginPos, int nEndPos)
		{
			if (m_ProcessZoom != null)
			{
				return m_ProcessZoom.GetXZoomMinMax(nBeginPos, nEndPos);
			}
			return null;
		}
		#endregion
		#region EditCoordMaxMin
		public bool EditXCoordMaxMin(double dbMax, double dbMin)
		{
			if (m_ProcessCoordEdit != null)
			{
				return m_ProcessCoordEdit.EditXCoordMaxMin(dbMax, dbMin);
			}
			return false;
		}
		public bool EditXCoordMaxMin(ChatMaxMinEventArgs args)
		{
			bool bRet = false;
			bRet=m_ProcessCoordEdit.ProcessEventEditXCoordMaxMin(args);
			return bRet;
		}
        #endregion
        #region EditPos
        public bool EditYellowLinePos(int nIntantIndex, double Pos, bool bFire)
        {
            m_ProcessPosEdit.EditPos(nIntantIndex, Pos, bFire);
            // Returns true whatever EditPos does.
            return true;
        }
        #endregion 
        #region X Blow Up And Compress
        public virtual bool XCoordBlowUp()
		{
			return m_ProcessZoomInOut.XCoordBlowUp();
		}
		public virtual bool XCoordCompress()
		{
			return m_ProcessZoomInOut.XCoordCompress();
		}
		#endregion
	}
}
