/*
 * Builds and initialises a peak-list calculator for one line, or returns null when peak lists are
 * off or the line is neither active nor detached. CreateModel checks the condition flags first.
 * CreateCalPeakList then picks the calculator class from the Y signal type. CreateModel finally
 * copies the line's information, coordinate data, peak count and cursor into the calculator before
 * running CalList.
 */
using Display;

namespace Display
{
    public class CreateCalPeakList_Common_Builder : ICreateCalPeakList_Type_Builder
    {
        public override CalPeakList CreateModel(BaseLineController singleline)
        {
            Condition condition = singleline.GetCondition();
            bool bPeakList = condition.m_bPeakList;
            bool bZoom = condition.m_bActiveLine;
            bool bDetach = m_MiddleData.m_bLineDetach;

            CalPeakList cal = null;
            if (bPeakList == true)
            {
                // With peak lists on but both flags false, cal stays null and the line's data is
                // never read.
                if (bDetach == true || bZoom == true)
                    cal = CreateCalPeakList(singleline);
            } // end_if

            if (cal != null)
            {
                cal.m_Information = singleline.GetInformation();
                cal.m_LineCoordData = singleline.GetLineCoordData();
                cal.SetPeakListCount(condition.m_nPeakCount);
                cal.SetCursor(condition.m_Cursor);
                // CalList is called last, after every input above has been assigned.
                cal.CalList();
            } // end_if

            return cal;

        } // end_fun

        private CalPeakList CreateCalPeakList(BaseLineController line)
        {
            CalPeakList cal = null;

            int type = line.GetCondition().m_YSignalType;
            switch (type)
            {
                // Types 15, 60 and 61 all get the density calculator. Any other type falls through
                // to the octave check, and the plain calculator is the fallback.
                case 15:
                case 60:
                case 61:
                    cal = new CalPeakList_Density();
                    break;

                default:
                    if (Algorithm.SIGNAL_TYPE.IsOctaveSignal(type))
                        cal = new CalPeakListOct();
                    else
                        cal = new CalPeakList();
                    break;
            } // end_switch

            return cal;

        } // end_fun

    } // end_class

} // end_namespace
