/*
 * Builds the statistics-pels model for one line only when lines are detached or the line's
 * condition marks it active, and returns null otherwise, so callers must handle null. The model
 * shares the builder's middle data and window handle.
 */
namespace Display
{
    using System.Runtime.CompilerServices ;



    public class CreateCalStatPels_Common_Builder : ICreateCalStatPels_Type_Builder
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override CalStatPels CreateModel( BaseLineController singleline )
        {
            CalStatPels value = null;
            Condition condition = singleline.GetCondition();
            // When lines are detached, each line qualifies; when they are not, only a line flagged
            // active does.
            if( m_MiddleData.m_bLineDetach || condition.m_bActiveLine )
            {
                value = new CalStatPels();
                value.m_LineArea = singleline.GetLineArea() ;
                value.m_hWnd = m_hWnd;
            }
            else
            {
                return null;
            }
            value.m_MiddleData = m_MiddleData;
            value.m_Graph = singleline.GetGraphAttribute();
            value.m_Information = singleline.GetInformation();
            value.m_PelsPosition = singleline.GetPelsPosition();
            value.m_Condition = singleline.GetCondition();

            return value;
        }
   }
}
