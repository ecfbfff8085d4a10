
/*
 * Builds and fills the valley list for a line. It returns null when the Condition turns valley
 * lists off, or when MiddleData's line-detach flag and the line's active flag are both false.
 */
namespace Display
{
    public class CreateCalValleyList_Common_Builder : ICreateCalValleyList_Type_Builder
    {


        public override CalValleyList CreateModel(BaseLineController singleline)
        {
            Condition pCondition = singleline.GetCondition();
            CalValleyList pBase = null;
            if (pCondition.m_bValleyList)
            {
                if (m_MiddleData.m_bLineDetach || pCondition.m_bActiveLine)
                {
                    pBase = CreateCalValleyList(singleline);
                }
            }
            // Information, coordinate data, count and cursor are all set before CalList so the
            // calculation sees them.
            if (pBase != null)
            {
                pBase.m_Information = singleline.GetInformation();
                pBase.m_LineCoordData = singleline.GetLineCoordData();
                pBase.SetValleyListCount(pCondition.m_nValleyCount);
                pBase.SetCursor(singleline.GetCondition().m_Cursor);
                pBase.CalList();
            }


            return pBase;
        }


        /// <summary>
        /// The line argument is unused; each call returns a new CalValleyList.
        /// </summary>
        private CalValleyList CreateCalValleyList(BaseLineController line)
        {
            CalValleyList pHarmonyList = new CalValleyList();
            return pHarmonyList;
        }
    }
}
