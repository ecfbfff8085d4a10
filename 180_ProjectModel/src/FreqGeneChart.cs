/*
 * Draws a frequency-gene chart. It supplies its own create module and adds a bottom caption built
 * from three localized texts, two of them filled with the graph index and temperature stored by
 * SetDrawInfo.
 */
namespace ProjectModel
{
    /// <summary>
    /// 频率-基因值图表
    /// </summary>
    public class FreqGeneChart : GeneChart
    {
        private int m_GraphIndex = 1;
        private float m_Temperature = 25;

        public FreqGeneChart()
        {

        }
        protected override Display.ICreateModule CreateModule()
        {
            return new FreqGeneCreateModule();
        }

        /// <summary>
        /// Call this before the chart draws, or the caption shows the defaults, graph index 1 and
        /// temperature 25.
        /// </summary>
        public void SetDrawInfo(int graphIndex, float temperature)
        {
            m_GraphIndex = graphIndex;
            m_Temperature = temperature;
        }

        protected override void DrawOtherInfo(System.Drawing.Graphics g)
        {
            string strSignal = ObdeVio.MultiLanguage.GetText(33671);
            string strGraphIndex = string.Format(ObdeVio.MultiLanguage.GetText(33672), m_GraphIndex);
            string strTemperature = string.Format(ObdeVio.MultiLanguage.GetText(33673), m_Temperature);
            DrawBottomInfo(g, strSignal, strGraphIndex, strTemperature);
        }
    }
}
