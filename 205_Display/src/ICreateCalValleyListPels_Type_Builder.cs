/*
 * Defines a base valley-list builder whose CreateModel returns null, and a common subclass that
 * builds the valley-list pels model. The subclass builds it only when the line's condition
 * requests a valley list and either lines are detached or the line is active. Otherwise it returns
 * null. It then fills the model with the line's position, information, graph attributes,
 * condition, coordinate data and X/Y pels calculators. Last, it passes the condition to
 * SetMiddleData.
 */
namespace Display
{
    using System.Runtime.CompilerServices ;

    /// <summary>
    /// Base builder that returns null unless overridden; the common subclass reads m_MiddleData, so
    /// it must be set before CreateModel runs.
    /// </summary>
    public class ICreateCalValleyListPels_Type_Builder
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual CalValleyListPels CreateModel( BaseLineController singleline )
        {
            return null;
        }

        public MiddleData m_MiddleData;
    }

    public class CreateCalValleyListPels_Common_Builder : ICreateCalValleyListPels_Type_Builder
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override CalValleyListPels CreateModel( BaseLineController singleline )
        {
            // The valley list formats its X strings with the default Y formatter.
            GetStringValue valleyListGetStringValue = new GetStringValue_YDefault();
            CalValleyListPels valleyListModel = null;

            Condition condition = singleline.GetCondition() ;
            bool bMultiLine = m_MiddleData.m_bLineDetach ;
            bool bActiveLine = condition.m_bActiveLine ;
            bool bValley = condition.m_bValleyList;
            
            // For example, with the valley list on, lines not detached and the line inactive, no
            // model is created and null is returned below.
            if( true == bValley )
            {
                if (true == bMultiLine)
                {
                    valleyListModel = new CalValleyListPels();
                }
                else
                {
                    if (true == bActiveLine)
                    {
                        valleyListModel = new CalValleyListPels();
                    }
                }

            }

            if( null == valleyListModel )
            {
                return null;
            }
            
            valleyListModel.m_PelsPosition = singleline.GetPelsPosition();
            valleyListModel.m_Information = singleline.GetInformation();
            valleyListModel.m_GraphAttri = singleline.GetGraphAttribute();
            valleyListModel.m_Condition = singleline.GetCondition();
            valleyListModel.m_LineCoordData = singleline.GetLineCoordData();
            valleyListModel.m_CalXPels = singleline.GetCalXPels();
            valleyListModel.m_CalYPels = singleline.GetCalYPels();
            valleyListModel.m_GetXStringValue = valleyListGetStringValue;
            valleyListModel.SetMiddleData(condition);
            return valleyListModel;
        }
    }

}
