/*
 * Routes polar-chart display commands through the XY command handler: command 558 resets the
 * screen span of every line controller from a unit string and a count, 502 sets an order index on
 * some lines, and the base class handles all other commands.
 */
using System.Windows.Forms;
using ObdeVio;

namespace Display
{
    public class PolarDealCommand : XYDealCommand
    {
        /// <summary>
        /// Returns true for the two commands handled here; for any other command it returns the
        /// base handler's result.
        /// </summary>
        protected override bool ChangeCommandMessage(Command cmd)
        {
            bool ret = true;
            switch (cmd.m_OperateID)
            {
                case 558: // 坐标轴已发生变化，调整频谱范围
                    {
                        // wParam is cast to a string and lParam to an int, so the cast throws if
                        // the command carries other types.
                        for (int i = 0; i < m_lstSingleLineController.Count; i++)
                            SetLineController(m_lstSingleLineController[i],
                                (string)cmd.m_wParam, (int)cmd.m_lParam);
                    }
                    break;
                case 502: //序列索引修改
                    UpdateOrderParam((int)cmd.m_wParam);
                    break;
                default:
                    ret = base.ChangeCommandMessage(cmd);
                    break;
            }

            return ret;
        }
        private void UpdateOrderParam(int orderIndex)
        {
            // A negative index is ignored and leaves every line unchanged.
            if (orderIndex < 0)
                return;
            for (int i = 0; i < m_lstSingleLineController.Count; i++)
            {
                // Only lines whose Y signal type equals 40 take the new index.
                if (m_lstSingleLineController[i].GetCondition().m_YSignalType == 40)
                {

                    m_lstSingleLineController[i].GetCondition().m_CycleMachine.m_nShowOrderIndex = orderIndex;

                }
            }
        }
        private void SetLineController(BaseLineController line, string unit, int value)
        {
            long iPosCount = 0;
            float fltStartTime = 0f;
            if (unit == ObdeVio.MultiLanguage.GetText(3306))
            {
                // Example: value 2 becomes 7200; with a sample frequency of 100 that gives 720000
                // points and a start time of 7200.
                value *= 3600;
                iPosCount = (long)(value * line.GetOriginDataCondition().m_YAxisDataCondition.m_fltSampleFreq);
                fltStartTime = value;
            } else if (unit == ObdeVio.MultiLanguage.GetText(3303))
            {
                // Here value is used directly as the point count, and the time is fixed at 86400.
                iPosCount = value;
                fltStartTime = 86400f;
            }
            else if (unit == ObdeVio.MultiLanguage.GetText(3304))
            {
                iPosCount = (long)(value * line.GetOriginDataCondition().m_YAxisDataCondition.m_fltSampleFreq);
                fltStartTime = value;
            }
            else if (unit == ObdeVio.MultiLanguage.GetText(3305))
            {
                value *= 60;
                iPosCount = (long)(value * line.GetOriginDataCondition().m_YAxisDataCondition.m_fltSampleFreq);
                fltStartTime = value;
            }
            else
            {
                // An unmatched unit leaves the count and time at zero but still stores value and
                // unit below.
                iPosCount = 0;
            }
            // The stored span is the scaled value in the branches that multiply it.
            line.GetCondition().m_nRefreshSpan = value;
            line.GetCondition().m_sRefreshUnit = unit;
            line.GetOriginDataCondition().m_Position.ScreenDataCount = iPosCount;
            line.GetOriginDataCondition().m_Position.ScreenTime = fltStartTime;

        }
    }
}
