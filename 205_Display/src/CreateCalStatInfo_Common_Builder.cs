/*
 * Decides whether a line gets a statistics model and, if so, builds one and fills it from the line
 * and the shared m_MiddleData. A model is considered only when at least one stat item is set, and
 * then only when lines are detached, stat export is requested, the line is active or item 16 is
 * set.
 */
namespace Display
{
    public class CreateCalStatInfo_Common_Builder : ICreateCalStatInfo_Type_Builder
    {
        public CreateCalStatInfo_Common_Builder()
        {
        }

        public override CalStat CreateModel(BaseLineController singleline)
        {
            Condition m_Condition;
            bool bShouldExportIfSwitchChecked = false;
            bool bEnableControl = false;
            bool bLineDetach;
            bool bIsAbleExport;

            m_Condition = singleline.GetCondition();
            bEnableControl = m_Condition.m_bActiveLine;
            bLineDetach = m_MiddleData.m_bLineDetach;
            bIsAbleExport = false;
            // Stops at the first set stat item. With none set, bIsAbleExport stays false and null
            // is returned whatever the other flags say.
            for (int i = 0; i < m_Condition.m_bStatItem.Length; i++)
            {
                if (true == m_Condition.m_bStatItem[i])
                {
                    bIsAbleExport = true;
                    break;
                }
            }

            // Item 16 works as its own switch, forcing creation even for an inactive, attached
            // line with export off.
            bShouldExportIfSwitchChecked = m_Condition.m_bStatItem[16];

            CalStat calStat = null;
            if (true == bIsAbleExport)
            {
                if (bLineDetach || m_MiddleData.m_bExportStatInfo || bEnableControl || bShouldExportIfSwitchChecked)
                {
                    calStat = CreateCalStatInfo(singleline);
                }
            }

            // calStat stays null when either check above fails, so the fill step is skipped and
            // null goes back to the caller.
            if (null != calStat)
            {
                calStat.m_Information = singleline.GetInformation();
                calStat.m_LineCoordData = singleline.GetLineCoordData();
                calStat.m_Condition = singleline.GetCondition();
                calStat.m_MiddleData = m_MiddleData;
                calStat.m_PelsPosition = singleline.GetPelsPosition();
            }

            return calStat;
        }
    }

}
