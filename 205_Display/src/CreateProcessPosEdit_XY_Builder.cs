
/*
 * Chooses a ProcessPosEdit from the condition's m_YDataType. A value of 1 gives the analysis
 * variant, while 0 or 2 give the XY variant, which also takes the builder's middle data. The
 * chosen object then gets the chat plus the line's origin condition, condition and coordinate
 * data.
 */
namespace Display
{
    public class CreateProcessPosEdit_XY_Builder: ICreateProcessPosEdit_Builder
    {
        public override ProcessPosEdit CreateModel(BaseLineController singleline)
        {
            ProcessPosEdit g = null;
            Condition nCondition = singleline.GetCondition();
            int yType = nCondition.m_YDataType;
            switch (yType)
            {
                case 1:
                    g = new ProcessPosEdit_Analysis();
                    break;

                case 0:
                case 2:
                    ProcessPosEdit_XY t_Y = new ProcessPosEdit_XY();
                    t_Y.m_MiddleData = m_MiddleData;
                    g = t_Y;
                    break;

                default:
                    break;
            }
            g.m_chat = m_chat;
            g.m_OriginDataCondition = singleline.GetOriginDataCondition();
            g.m_Condition = singleline.GetCondition();
            g.m_LineCoordData = singleline.GetLineCoordData();

            return g;
        }
    }
}
