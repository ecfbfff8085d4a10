/*
 * Builds the dynamic yellow-line respond for a line, only on an analysis chart. It is constructed
 * on the chart's parent and given the chart, MiddleData and the line's condition, area, pixel
 * position, coordinate data and origin condition.
 */
using System.Windows.Forms;

namespace Display
{
    //------动态黄线----------------
    public class CreateYellowLineRespond_Common_Builder: ICreateYellowLineRespond_Type_Builder
    {
        public override IRespond CreateModel(BaseLineController singleline)
        {
            // Non-analysis charts get null, so they have no yellow line.
            if (m_Chat.m_isAnalysisChat == false)
                return null;

            YellowLineRespond create = new YellowLineRespond(m_Chat.m_Parent);
            create.SetChart(m_Chat);
            create.SetMiddleData(m_MiddleData);
            create.SetCondtion(singleline.GetCondition());
            create.SetLineArea(singleline.GetLineArea());
            create.SetPelsPosition(singleline.GetPelsPosition());
            create.SetLineCoordData(singleline.GetLineCoordData());
            create.m_Origin= singleline.GetOriginDataCondition();
            return create;
        }
    }
}
