/*
 * Answers polar-plot queries that read settings from the first single-line controller, and passes
 * every other query ID to the XY query handling it extends. Each answer goes into the command's
 * m_wParam, and the return value says whether one was found.
 */
using Algorithm;

namespace Display
{
	public partial class PolarQueryController : XYQueryController
	{
		public override bool Query(QueryCommand querycmd)
		{
			bool bResult = false;
			switch (querycmd.m_OperateID)
			{
				case QUERY_ID.OPERATE_QUERY_VISIBLECANSPEED:
					{
						// The availability flag is both returned and stored in m_wParam, so
						// callers can read either.
						bResult = GetLineZAvailability();
						querycmd.m_wParam = bResult;
					}
					break;
				case QUERY_ID.OPERATE_QUERY_ORDERUPLIMIT:
					// With no line controllers, the result stays false and m_wParam is left
					// untouched.
					if (m_lstSingleLineController.Count > 0)
					{
						// m_wParam receives the parameter through the out argument, and the result
						// is whatever the lookup reports.
						bResult = m_lstSingleLineController[0].GetOriginDataCondition().m_YAxisDataCondition.GetParamValue("ORDER_UPLIMIT", out querycmd.m_wParam);
					}
					break;
				case QUERY_ID.OPERATE_QUERY_ORDERCYCLECOUNT:
					if (m_lstSingleLineController.Count > 0)
					{
						bResult = m_lstSingleLineController[0].GetOriginDataCondition().m_YAxisDataCondition.GetParamValue("ORDER_RESOLUTION", out querycmd.m_wParam);
					}
					break;
				case QUERY_ID.OPERATE_QUERY_REFRESHUNIT:
					if (m_lstSingleLineController.Count > 0)
					{
						bResult = true;
						querycmd.m_wParam = m_lstSingleLineController[0].GetCondition().m_sRefreshUnit;
					}
					break;
				case QUERY_ID.OPERATE_QUERY_REFRESHSPAN:
					if (m_lstSingleLineController.Count > 0)
					{
						bResult = true;
						querycmd.m_wParam = m_lstSingleLineController[0].GetCondition().m_nRefreshSpan;
					}
					break;
				default:
					bResult = base.Query(querycmd);
					break;
			}
			return bResult;
		}
		private bool GetLineZAvailability()
		{
			if (m_lstSingleLineController == null || m_lstSingleLineController.Count == 0)
			{
				return false;
			}
			else
			{
				return m_lstSingleLineController[0].GetPelsPosition().m_bZAvailability;
			}
		}
	}
}
