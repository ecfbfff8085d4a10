/*
 * Chart that draws a gene versus temperature curve for report images. It uses its own create
 * module and draws a bottom caption built from the graph index and id set through SetDrawInfo.
 */
using Algorithm;
using ObdeVio;
using Display;
using System.Drawing;
using System.Timers;
using ViewControl;

namespace ProjectModel
{
    /// <summary>
    /// 温度与基因图的显示区
    /// </summary>
    public class TemperatureGeneChart : GeneChart
    {
        public const int TemperatureGeneMinCount = 3;           //画温度图时，最少需要3个点

        private int m_GraphIndex = 1;               //用于检测可以显示在图表中的画图下标
        /// <summary>
        /// These defaults hold until SetDrawInfo is called; the view calls it before each export.
        /// </summary>
        private int m_Id = 2;                       //画混合数据的ID

        public TemperatureGeneChart():base()
        {
            
        }

        protected override ICreateModule CreateModule()
        {
            return new TemperatureGenCreateModule();            //为了可以显示在图表界也可以显示在报表，不使用图的createModule
        }

        #region 设置图表下标
        public void SetDrawInfo( int graphIndex, int id)
        {
            m_GraphIndex = graphIndex;
            m_Id = id;
        }
        #endregion


        protected override void DrawOtherInfo(Graphics g)
        {
            string title = MultiLanguage.GetText(33675);
            // Each localized format string receives the stored index or id.
            string graphIndex = string.Format(MultiLanguage.GetText(33676), m_GraphIndex);
            string id = string.Format(MultiLanguage.GetText(33677), m_Id);
            DrawBottomInfo(g, title, graphIndex, id);
        }
    }
}
