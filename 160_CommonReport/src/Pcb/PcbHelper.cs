/*
 * Reads two display switches once from the hardware config file and pairs each analysis rule with
 * its chart and view. The static constructor runs before any static member is first used, so the
 * flags are fixed for the whole process.
 */
using Algorithm;
using ObdeVio;
namespace CommonReport.Pcb
{
    internal class PcbHelper
    {
        public static readonly bool m_DrawPercentLine;
        public static readonly bool m_IsSupportMultiStandard;

        static PcbHelper()
        {
            var iniFile = new CommonIniFile(ValteRio.HardWareCfgPath);
            // Only a stored value of exactly 1 turns a flag on. Any other number leaves it false.
            m_DrawPercentLine = iniFile.ReadInt("SystemParameter", "DrawPercentLine", 0) == 1;
            m_IsSupportMultiStandard = iniFile.ReadInt("SystemParameter", "IsSupportMultiStandard", 0) == 1;
            iniFile = null;
        }

        public static void CreatePcbCommonChart(AnalysisRule analysisRule, out PcbCommonChart pcbCommonChart,
                                                out IPcbView iPcbView)
        {
            // Only SelfDefine gets the strain-value chart and view. Every other AnalysisRule value
            // falls through to the thickness pair.
            if (analysisRule == AnalysisRule.SelfDefine)
            {
                pcbCommonChart = new PcbStrainValueChart();
                iPcbView = new StrainValueView();
            }
            else
            {
                pcbCommonChart = new PcbThicknessChart();
                iPcbView = new ThicknessView();
            }
        }
    }
}
