/*
 * Handles display commands for an XY chart that holds several lines, adding, replacing and
 * deleting XYLineController entries in the inherited m_lstSingleLineController list. DealOperate
 * offers each command to the base class first and only handles it here when the base returns
 * false. Added lines take their list position as line index, and the first line in an empty list
 * is marked active. The count is written to m_MiddleData.m_nTotalLine before InitLine runs. When
 * m_XYPairType is 1, the line colour follows the X-axis signal colour on init, parameter update
 * and position update.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Algorithm;


namespace Display
{
	public class XY_ManageMoreLineController : BaseManageMoreLineController
	{
		public XY_ManageMoreLineController()
		{
		}
		public System.Collections.Generic.List<SignalInfo> m_lstSignalInfo;
		public override bool DealOperate(Command cmd)
		{
			// A true result means the base class consumed the command, so the switch below only
			// sees commands the base left unhandled.
			bool bRet = base.DealOperate( cmd );
			if( bRet )
				return true;

			switch( cmd.m_OperateID )
			{
				case ( int )EInterCommandID.en_Add_Signal:
					// Expects m_wParam to carry an AddLineInfo.
					AddLineInfo addInfo = cmd.m_wParam as AddLineInfo;
					bRet = AddLine( addInfo.origin, addInfo.condition, addInfo.m_Custom );
					return bRet;
				case ( int )EInterCommandID.en_Replace_Signal:
					AddLineInfo replaceInfo = cmd.m_wParam as AddLineInfo;
					// The existing lines are copied before the new one is added, so the loop below
					// deletes only the old lines and keeps the replacement.
					List<BaseLineController> lstOld = new List<BaseLineController>();
					for( int i = 0; i < m_lstSingleLineController.Count; ++i )
					{
						lstOld.Add( m_lstSingleLineController[i] );
					}
					AddLine( replaceInfo.origin, replaceInfo.condition, replaceInfo.m_Custom );
					for( int i = 0; i < lstOld.Count; ++i )
					{
						DelLine( lstOld[i] );
					}
					return true;
				case ( int )EInterCommandID.en_Del_All_Signal:
					// The deletion loop runs over a copy, so it walks a fixed set of lines even if
					// DelLine changes the live list.
					List<BaseLineController> lstAll = new List<BaseLineController>();
					for( int i = 0; i < m_lstSingleLineController.Count; ++i )
					{
						lstAll.Add( m_lstSingleLineController[i] );
					}
					for( int i = 0; i < lstAll.Count; ++i )
					{
						DelLine( lstAll[i] );
					}
					return true;
				case ( int)EInterCommandID.en_Del_Target_Signal:
                    // A non-int parameter returns bRet, which is false at this point because the
                    // base declined the command.
                    if (!(cmd.m_wParam is int))
                        return bRet;
                    int nIdx = (int)cmd.m_wParam;
                    bRet = DelLine(nIdx);
					return bRet;
				case ( int )EInterCommandID.en_806_SetDairyOrder:
                    this.UpdateOrderParam((int)cmd.m_wParam);
					return true;
				case ( int )EInterCommandID.en_801_NewOperate:
                    // Each line's position is recalculated, and UpdatePosition also reapplies the
                    // X-axis colour in pair mode.
                    for (int i = 0; i < m_lstSingleLineController.Count; ++i)
                    {
                        UpdatePosition(m_lstSingleLineController[i]);
                    }
					return true;
				case ( int )EInterCommandID.en_Add_Pair_Signal:
					List<AddLineInfo> lstInfo = cmd.m_wParam as List<AddLineInfo>;
					// bRet keeps only the last AddLine result, so an empty list returns the base's
					// false.
					for( int i = 0; i < lstInfo.Count; ++i )
					{
                        bRet = AddLine(lstInfo[i].origin, lstInfo[i].condition, lstInfo[i].m_Custom);
					}
                    return bRet;
				case ( int )EInterCommandID.en_Add_Multi_Signal:
					if( !( cmd.m_wParam is List<AddLineInfo> ) )
						return bRet;
					List<AddLineInfo> lstAddInfo = cmd.m_wParam as List<AddLineInfo>;
					bRet = AddLines( lstAddInfo );
					return bRet;
				case ( int )EInterCommandID.en_Clear_Frequency:
					// A direct cast, so m_wParam must be a List<SignalInfo> or null.
					List<SignalInfo> lstSignalInfo = (List<SignalInfo>)cmd.m_wParam;
					bRet = ClearAllLine( lstSignalInfo );
					return bRet;
				case (int)EInterCommandID.en_Check_New_Pair:
					SignalInfo orgin = cmd.m_wParam as SignalInfo;
					SignalInfo condition = cmd.m_lParam as SignalInfo;

					// Both signals are required; if either is missing, the base result (false) is
					// returned.
					if( orgin == null )
						return bRet;
					if( condition == null )
						return bRet;

					bRet = DelLine( orgin, condition );
					return bRet;

				default:
					return bRet;
			}
		}

        /// <summary>
        /// Sets the display order index on every line whose Y signal type is TIME or FFT and leaves
        /// other lines unchanged; a negative index is ignored.
        /// </summary>
        private void UpdateOrderParam(int orderIndex)
        {
            if (orderIndex < 0)
                return;
            int indexY = 0;
            for (; indexY < m_lstSingleLineController.Count; ++indexY)
            {
                if (m_lstSingleLineController[indexY].GetCondition().m_YSignalType == Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_TIME)
                {
                    m_lstSingleLineController[indexY].GetCondition().m_CycleMachine.m_nShowOrderIndex = orderIndex;
                    continue;
                }
                if (m_lstSingleLineController[indexY].GetCondition().m_YSignalType == Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_FFT)
                {
                    m_lstSingleLineController[indexY].GetCondition().m_CycleMachine.m_nShowOrderIndex = orderIndex;
                }
            }
        }
		/// <summary>
		/// Deletes every line whose X axis matches infoX and whose Y axis matches infoY. On each
		/// axis, either the axis serial number or its source signal serial number may match.
		/// Matches are collected first and then deleted, with DelOutSignal called for each one.
		/// Returns true even when nothing matched.
		/// </summary>
		protected bool DelLine( SignalInfo infoX, SignalInfo infoY )
		{
			List<BaseLineController> lst = new List<BaseLineController>();
			var enumerator = m_lstSingleLineController.GetEnumerator();
			while( enumerator.MoveNext() )
			{
				BaseLineController cur = enumerator.Current;
				OriginDataCondition orig = cur.GetOriginDataCondition();
				AxisDataCondition xCondition = orig.m_XAxisDataCondition;
				AxisDataCondition yCondition = orig.m_YAxisDataCondition;
				if( xCondition.m_strSerialNumber == infoX.SerialNumber || xCondition.m_strSourceSignalSerialNumber == infoX.SerialNumber )
				{
					if( yCondition.m_strSerialNumber == infoY.SerialNumber || yCondition.m_strSourceSignalSerialNumber == infoY.SerialNumber )
						lst.Add( cur );
				}
			}
			for( int i = 0; i < lst.Count; ++i )
			{
				DelLine( lst[i] );
				this.DelOutSignal(lst[i]);
			}
			return true;
		}
		/// <summary>
		/// Adds one XY line. Once the count reaches half of m_nMaxLineCount (integer division),
		/// room is made first. For example, with a maximum of 8 and 4 lines, 4 &gt;= 4, so the list
		/// is scanned from the last line toward the first. The first inactive line found is
		/// unregistered, has its m_OperateRespond disposed and is removed; at most one line goes.
		/// Always returns true.
		/// </summary>
		protected bool AddLine( OriginDataCondition origin, Condition condition, UseLineCustom custom )
		{
			bool bChange = false;
			int lineIndex = m_lstSingleLineController.Count;
            int orgIdx = 0;
			if( m_lstSingleLineController.Count >= m_Chat.m_nMaxLineCount / 2 )
			{
                for (orgIdx = 0; orgIdx < lineIndex; ++orgIdx)
                {
                    if (m_lstSingleLineController[lineIndex - 1 - orgIdx].GetCondition().m_bActiveLine == false)
                    {
                       UnRegisterSignal(m_lstSingleLineController[lineIndex - 1 - orgIdx].GetOriginDataCondition());
                       m_lstSingleLineController[lineIndex - 1 - orgIdx].m_OperateRespond.Dispose();
                       m_lstSingleLineController.RemoveAt(lineIndex - 1 - orgIdx);
                       break;
                    }
                }
				// bChange is set even if no inactive line was found and nothing was removed.
				bChange = true;
			}
			
			// The active line is read before the new line joins the list, so InitLine receives the
			// previously active line.
			BaseLineController activeLine = GetActiveLineController();

            XYLineController xyLineCtrl = new XYLineController();
            BaseLineController lineCtrl = xyLineCtrl;
			xyLineCtrl.m_MiddleData = m_MiddleData;
			{
				lineIndex = m_lstSingleLineController.Count;
				if( lineIndex == 0 )
					lineCtrl.GetCondition().m_bActiveLine = true;
				lineCtrl.SetLineIndex( lineIndex );
				lineIndex ++;
                lineCtrl.SetStyle(m_StyleParam);
				m_lstSingleLineController.Add( lineCtrl );
				// m_nTotalLine becomes the new count, for example 3 after adding to a list of 2.
				m_MiddleData.m_nTotalLine = lineIndex;
				InitLine( lineCtrl, origin, condition, custom, activeLine );
				// After an eviction, every line is renumbered to its current position and its
				// signal is registered again, which closes the index gap left by the removed line.
				if( bChange )
				{
					for ( int i = 0; i < m_lstSingleLineController.Count; ++i )
					{
						m_lstSingleLineController[i].SetLineIndex( i );
						RegisterSignal( m_lstSingleLineController[i].GetOriginDataCondition() );
					}
				}
			}

			return true;
		}

		protected override bool InitLine( BaseLineController singleline, OriginDataCondition origin, Condition condition, UseLineCustom custom, BaseLineController activeline )
		{
			bool bRet = base.InitLine( singleline, origin, condition, custom, activeline );
			if( m_MiddleData.m_XYPairType != 1 )
				return bRet;

			// In pair mode 1 the line takes the X-axis signal's stored colour, read as an ARGB
			// integer.
			singleline.SetLineColor( Color.FromArgb( origin.m_XAxisDataCondition.m_nColor ) );

			return bRet;
		}
		public override bool UpdateParam( BaseLineController singleline )
		{
			bool bRet = base.UpdateParam( singleline );
			if( m_MiddleData.m_XYPairType != 1 )
				return bRet;

			// Reapplies the X-axis colour after the base update, reading it through GetColor
			// instead of the m_nColor field used in InitLine.
			singleline.SetLineColor( Color.FromArgb( singleline.GetOriginDataCondition().m_XAxisDataCondition.GetColor() ) );
			return bRet;
		}
		public override bool UpdatePosition( BaseLineController singleline )
		{
			bool bRet = base.UpdatePosition( singleline );
			if( m_MiddleData.m_XYPairType != 1 )
				return bRet;

            singleline.SetLineColor(Color.FromArgb(singleline.GetOriginDataCondition().m_XAxisDataCondition.GetColor()));
			return bRet;
		}
        /// <summary>
        /// Adds every entry in order without the eviction and re-registration that AddLine
        /// performs. The active line is read once before the loop, so all new lines receive the
        /// same previous active line. Returns true for any list, including an empty one.
        /// </summary>
        protected bool AddLines(List<AddLineInfo> lstParam)
        {
            BaseLineController activeLine = GetActiveLineController();
            for (int i = 0; i < lstParam.Count; ++i)
            {
                XYLineController lineCtrl = new XYLineController();
                lineCtrl.m_MiddleData = m_MiddleData;
                OriginDataCondition origin = lstParam[i].origin;
                Condition condition = lstParam[i].condition;
                {
                    int lineIndex = m_lstSingleLineController.Count;
                    if (lineIndex == 0)
                        lineCtrl.GetCondition().m_bActiveLine = true;
                    lineCtrl.SetLineIndex(lineIndex );
                    lineIndex++;
                    lineCtrl.SetStyle(m_StyleParam);
                    m_lstSingleLineController.Add(lineCtrl);
                    m_MiddleData.m_nTotalLine = lineIndex;
                    InitLine(lineCtrl, origin, condition, lstParam[i].m_Custom, activeLine );
                }
            }
            return true;
        }
        /// <summary>
        /// Deletes every line whose X-axis or Y-axis serial number appears in lstInfo; the X axis
        /// is checked first and a Y match is only looked for otherwise. Unlike the pair deletion,
        /// source serial numbers are not compared and DelOutSignal is not called. An empty line
        /// list returns true at once.
        /// </summary>
        protected bool ClearAllLine(List<SignalInfo> lstInfo)
        {
            if (m_lstSingleLineController.Count == 0)
            {
                return true;
            }
            List<BaseLineController> lst = new List<BaseLineController>();
            for (int i = 0; i < m_lstSingleLineController.Count; ++i)
            {
                BaseLineController cur = m_lstSingleLineController[i];
                OriginDataCondition orig = cur.GetOriginDataCondition();
                SignalInfo xInfo = lstInfo.Find((SignalInfo info) => info.SerialNumber == orig.m_XAxisDataCondition.m_strSerialNumber);
                if (xInfo != null)
                {
                    lst.Add(cur);
                }
                else
                {
                    SignalInfo yInfo = lstInfo.Find((SignalInfo info) => info.SerialNumber == orig.m_YAxisDataCondition.m_strSerialNumber);
                    if (yInfo != null)
                    {
						lst.Add(cur);
                    }
                }
            }
            for ( int i = 0; i < lst.Count; ++i)
            {
                DelLine(lst[i]);
            }
            return true;
        }
	}
}
