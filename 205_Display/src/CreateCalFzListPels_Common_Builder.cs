
/*
 * Builds a CalFzListPels for a line only when the line's condition asks for an Fz list and either
 * this builder's m_MiddleData marks lines as detached or the condition marks the line active. In
 * every other case it returns null. A new model is filled with the controller's pixel position,
 * information, graph attributes, coordinate data and X and Y pixel calculators, and gets a
 * YDefault string-value provider as its X string source.
 */
namespace Display
{
    public class CreateCalFzListPels_Common_Builder : ICreateCalFzListPels_Type_Builder
    {
        public override CalFzListPels CreateModel(BaseLineController singleline)
        {
            CalFzListPels calfzlislpels = null;
            Condition con = singleline.GetCondition();

            bool blinedetach = m_MiddleData.m_bLineDetach;
            bool bactiveline = con.m_bActiveLine;
            bool bfzlist = con.m_bFzList;

            if (bfzlist == true)
            {
                if (blinedetach == true || bactiveline == true)
                {
                    calfzlislpels = new CalFzListPels();
                }
            }

            GetStringValue temp = new GetStringValue_YDefault();
            // Callers must handle this null result when the flags do not allow a list.
            if (calfzlislpels == null)
            {
                return calfzlislpels;
            }
            calfzlislpels.m_PelsPosition = singleline.GetPelsPosition();
            calfzlislpels.m_Information = singleline.GetInformation();
            calfzlislpels.m_GraphAttri = singleline.GetGraphAttribute();
            calfzlislpels.m_LineCoordData = singleline.GetLineCoordData();
            calfzlislpels.m_CalXPels = singleline.GetCalXPels();
            calfzlislpels.m_CalYPels = singleline.GetCalYPels();
            calfzlislpels.m_GetXStringValue = temp;
            calfzlislpels.SetMiddleData(singleline.GetCondition());

            return calfzlislpels;
        }
    }
}
