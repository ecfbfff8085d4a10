/*
 * Builds the draw-information model for one line. It first collects origin data, graph attributes
 * and information from every controller in m_listController. It then chooses which parts to draw
 * from the middle-data flags and whether the line is active. Last, it attaches the single line's
 * own settings. Flags change only for attached lines and when m_bCustomElec is set; in every other
 * case the DrawInformation defaults stay.
 */
namespace Display
{
    public class CreateDrawInformation_Common_Builder : ICreateDrawInformation_Builder
    {
        public CreateDrawInformation_Common_Builder()
        {
        }

        public override IDrawInformation CreateModel(BaseLineController singleline)
        {
            DrawInformation drawInformation = new DrawInformation();

            // The three lists get one entry per controller in list order, so index i of each list
            // refers to the same line.
            foreach (BaseLineController baseLine in m_listController)
            {
                drawInformation.m_lstOrigin.Add(baseLine.GetOriginDataCondition());
                drawInformation.m_lstGraphAttri.Add(baseLine.GetGraphAttribute());
                drawInformation.m_lstInformation.Add(baseLine.GetInformation());
            }

            bool bLineDetach;//两条相关联的线是否分离
            bool bSameYCoord;//两条线是否同一坐标轴，如相关联时的跳动，ms，s转换
            bLineDetach = m_MiddleData.m_bLineDetach;
            bSameYCoord = m_MiddleData.m_bSameYCoord;

            if (false == bLineDetach)//两条相关联的线未分离
            {
                // While linked lines are drawn together, an inactive line turns off its cursor
                // value, max/min, X unit, state, peak, valley and Fz output. Only the active line
                // shows them.
                if (false == singleline.GetCondition().m_bActiveLine)
                {
                    drawInformation.m_bDrawcursorValue = false;
                    drawInformation.m_bDrawMaxMin = false;
                    drawInformation.m_bDrawXUnit = false;
                    drawInformation.m_bDrawState = false;
                    drawInformation.m_bDrawPeak = false;
                    drawInformation.m_bDrawValley = false;
                    drawInformation.m_bDrawFz = false;
                }

                // On separate Y axes each line draws its own unit. On a shared axis only the
                // active line draws it, so the label is not drawn twice.
                if (bSameYCoord == false)
                {
                    drawInformation.m_bDrawYUnit = true;
                }
                else
                {
                    drawInformation.m_bDrawYUnit = singleline.GetCondition().m_bActiveLine;
                }
            }

            // This runs after the branch above, so m_bCustomElec hides the Y unit even when that
            // branch turned it on.
            if (true == m_MiddleData.m_bCustomElec)
            {
                drawInformation.m_bDrawYUnit = false;
            }

            drawInformation.m_Information = singleline.GetInformation();
            drawInformation.SetGraphAttribute(singleline.GetGraphAttribute());
            drawInformation.SetPelsPosition(singleline.GetPelsPosition());
            drawInformation.SetLineArea(singleline.GetLineArea());
            drawInformation.SetCondition(singleline.GetCondition());
            drawInformation.SetMiddleData(m_MiddleData);
            return drawInformation;
        }
    }
}
