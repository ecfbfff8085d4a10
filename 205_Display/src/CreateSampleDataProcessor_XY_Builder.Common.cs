/*
 * Picks a SampleDataProcessor by the line's Y data type. It then gives the processor the line, the
 * chart and a ChangeMaxMinCoordValue_XY that holds the line's scale and the shared MiddleData.
 */
using System.Windows.Forms;

namespace Display
{
    public class CreateSampleDataProcessor_XY_Builder : ICreateSampleDataProcessor_Builder
    {
        public override SampleDataProcessor CreateModel(BaseLineController singleline)
        {
            SampleDataProcessor create = null;

            Condition condition = singleline.GetCondition();

            // Types 0 and 2 use the XY processors, chosen by the static MiddleData.m_bVATest flag.
            // Type 1 uses the analysis processor.
            switch (condition.m_YDataType)
            {
                case 0:
                case 2:
                    if (MiddleData.m_bVATest)
                    {
                        SampleDataProcess_XY_VA process = new SampleDataProcess_XY_VA();
                        process.m_MiddleData = m_MiddleData;
                        create = process;
                    }
                    else
                    {
                        SampleDataProcess_XY process = new SampleDataProcess_XY();
                        process.m_MiddleData = m_MiddleData;
                        create = process;
                    }
                    break;
                case 1:
                    // Unlike the XY processors, the analysis processor is not given m_MiddleData
                    // here.
                    create = new SampleDataProcessor_Analysis();
                    break;
            }

            ChangeMaxMinCoordValue change =null;
            change =  new ChangeMaxMinCoordValue_XY();
            change.m_Scale = singleline.GetCondition().m_Scale;
            change.m_MiddleData = m_MiddleData;

            // For any Y data type other than 0, 1 or 2, create is still null here and this line
            // throws NullReferenceException.
            create.m_SingleLineController = singleline; 
            create.m_Chat = m_Chat;
            create.m_ChangeMaxMin = change;
            return create;
        }
    }
}
