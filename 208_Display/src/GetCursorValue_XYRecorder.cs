/*
 * Fills the caller's list with a header line and then one "X:…Y:…" line per cursor condition, and
 * keeps a parallel colour list in the graph attributes so that each text entry and its colour
 * share an index. X and Y are formatted by separate formatters using their own digit settings. If
 * either formatter is missing, only the header is produced.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.CompilerServices;



namespace Display
{
    /// <summary>
    /// get cursor value by X and Y column
    /// </summary>
    public class GetCursorValue_XYRecorder : GetCursorValue_MoreLine
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void GetValue(ref List<string> vecCursorValue)
        {
            // Both lists are cleared together so the text and colour indexes stay aligned.
            vecCursorValue.Clear();

            this.m_graphAttribute.m_lstClrCursorValue.Clear();
            vecCursorValue.Add(ObdeVio.MultiLanguage.GetText(178));
            this.m_graphAttribute.m_lstClrCursorValue.Add(this.m_graphAttribute.m_clrInfoTitle);

            if (this.m_GetStringX == null)
                return;
            if (this.m_GetStringY == null)
                return;
            if (vecCursorValue.Count == 0)
                return;

            string sResult = string.Empty;
            string sData = string.Empty;
            double dData = 0;
            int nValueCount = 1;
            for (int i = 0; i < m_lstCondition.Count; i++)
            {
                sResult = "X:";

                dData = this.m_lstCondition[i].m_Cursor.GetCoordValue(0).x;
                sData = this.m_GetStringX.GetValue(dData, this.m_Condition.m_nDigitsX, 0);
                sResult += sData;

                // A value longer than four characters gets one tab and a shorter one gets two, so
                // the Y column roughly lines up.
                if (sData.Length > 4)
                    sResult += "\t";
                else
                    sResult += "\t\t";

                sResult += "Y:";
                dData = this.m_lstCondition[i].m_Cursor.GetCoordValue(0).y;
                sData = this.m_GetStringY.GetValue(dData, this.m_Condition.m_nDigitsY, 0);
                sResult += sData;

                vecCursorValue.Add( sResult );

                // The colour uses the same index as the condition, so m_lstGraphAttribute must
                // have at least as many entries as m_lstCondition.
                this.m_graphAttribute.m_lstClrCursorValue.Add(m_lstGraphAttribute[i].GetLineColor());

                ++nValueCount;
            }

        }
    }
}
