/*
 * Handles one processing step for the analysis display. When IsDeal returns true, the Y-axis
 * condition is not frozen and it is block serial, this moves the display position to the newest
 * buffer block and asks for a cross-screen redraw; every other case returns NONE_PROCESS.
 */
namespace Display
{
    public class SampleDataProcessor_Analysis : SampleDataProcessor
    {
        public override RSD_PROCESS ProcessSampleData()
        {
            RSD_PROCESS res = RSD_PROCESS.NONE_PROCESS;
            if (IsDeal())
            {
                OriginDataCondition originDataCondition = m_SingleLineController.GetOriginDataCondition();
                AxisDataCondition realAxisDataCondition = originDataCondition.m_YAxisDataCondition;

                if (realAxisDataCondition.m_bFreeze)
                {
                    return RSD_PROCESS.NONE_PROCESS;
                }

                OriginDataCondition originDataCondition1 = m_SingleLineController.GetOriginDataCondition();
                if (realAxisDataCondition.IsBlockSerial())
                {
                    // Pointing BlockIndex at the highest buffered block makes the redraw show the
                    // latest block.
                    originDataCondition1.m_Position.BlockIndex = realAxisDataCondition.GetMaxBufferBlockIndex();
                    return RSD_PROCESS.CROSS_SCREEN_PRC;
                }

                return RSD_PROCESS.NONE_PROCESS;
            }
            return res;
        }

        public SampleDataProcessor_Analysis()
        {

        }

    }
}
