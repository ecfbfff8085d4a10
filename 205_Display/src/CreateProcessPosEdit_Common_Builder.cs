/*
 * Chooses a position-edit processor from the condition's Y data type, then wires it to the line's
 * origin-data condition, its coordinate data, its condition and the builder's m_chat.
 */
namespace Display
{
    public class CreateProcessPosEdit_Common_Builder:ICreateProcessPosEdit_Builder
    {
        public override ProcessPosEdit CreateModel(BaseLineController singleline)
        {
            ProcessPosEdit pTestposEdit = null;
            Condition condition = singleline.GetCondition();
            switch (condition.m_YDataType)//Y轴数据计算类型
            {
                case 0:
                case 2:
                    {
                        pTestposEdit = new ProcessPosEdit_Linear();//线性
                        break;
                    }
                case 1:
                    {
                        pTestposEdit = new ProcessPosEdit_Analysis();
                        break;
                    }
            }
            pTestposEdit.m_OriginDataCondition = singleline.GetOriginDataCondition();
            pTestposEdit.m_LineCoordData = singleline.GetLineCoordData();
            pTestposEdit.m_Condition = singleline.GetCondition();
            pTestposEdit.m_chat = m_chat;
            return pTestposEdit;
        }
    }
}
