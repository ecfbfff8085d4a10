/*
 * Builds the peak-list pixel calculator for a line and chooses how its X value text is formatted
 * from the Y signal type. The calculator is created only when the condition enables the peak list
 * and either the middle data marks lines as detached or the line is active; otherwise null is
 * returned. When it is created, it receives the line's pixel position, information, graph
 * attribute, condition, coordinate data and X/Y pixel calculators from the controller, and then
 * its middle data is set from the condition.
 */
using System.Windows.Forms;

namespace Display
{
    public class CreateCalPeakListPels_Common_Builder:ICreateCalPeakListPels_Type_Builder
    {
        //建立実体
        public override CalPeakListPels CreateModel(BaseLineController singleline)
        {
            Condition condition = singleline.GetCondition();
            CalPeakListPels cspl_pels = null;
            GetStringValue_Density x_value = null;//null
            GetStringValue x_value1 = null;
            if (condition.m_bPeakList)
            {
                if (m_MiddleData.m_bLineDetach || condition.m_bActiveLine)
                {
                    cspl_pels = new CalPeakListPels();
                }
            }
            int wtyp = condition.m_YSignalType;
            // Density, density statistics and rainflow range signals get a density formatter bound
            // to the line's coordinate data and scale. Every other signal type gets the default Y
            // formatter. The formatter is built even when no calculator was created, and in that
            // case it is discarded.
            switch (wtyp)
            {
                case Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_DENSITY:
                case Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_DENSITY_STAT:
                case Algorithm.SIGNAL_TYPE.SIGNAL_RAINFLOWRANGE:
                    x_value = new GetStringValue_Density();
                    x_value.m_LineCoordData = singleline.GetLineCoordData();
                    x_value.m_Scale = singleline.GetCondition().m_Scale;
                    x_value1 = x_value;                    
                    break;
                default:
                    x_value1 = new GetStringValue_YDefault();
                    break;
            }
            if (cspl_pels != null)
            {
                //PELS Positionを設定
                cspl_pels.m_PelsPosition = singleline.GetPelsPosition();//Position
                cspl_pels.m_Information = singleline.GetInformation();
                cspl_pels.m_GraphAttri = singleline.GetGraphAttribute();//GraphAttribute
                cspl_pels.m_Condition = singleline.GetCondition();
                //ViewLoc左下取得
                cspl_pels.m_LineCoordData = singleline.GetLineCoordData();//LineCoord not null
                //データ計算方式
                cspl_pels.m_CalXPels = singleline.GetCalXPels();
                cspl_pels.m_CalYPels = singleline.GetCalYPels();
                cspl_pels.m_GetXStringValue = x_value1;
                cspl_pels.SetMiddleData(singleline.GetCondition());
            }
            return cspl_pels;
        }
    }
}
