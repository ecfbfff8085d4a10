/*
 * Row selection for a grid with plain, Ctrl and Shift clicks. It tracks the chosen row indexes in
 * SelectIndex and repaints them through the SetSelectBackGround callback, which must be set before
 * the first Click. The caller reports key state with KeyDown and KeyUp and calls Click for each
 * clicked row; KeyUp clears both the held key and the Shift anchor. In each branch of Click, rows
 * that leave the selection are painted CommonColor, and at the end the whole selection is painted
 * SelectColor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ViewControl
{
    class SelectHelper
    {
        private const int NoLimit = -1;
        private const short InVaideCode = -1;
        /// <summary>
        /// Compared with the raw code passed to KeyDown; 16 and 17 are the Windows virtual-key
        /// codes for Shift and Control.
        /// </summary>
        private const short ShiftCode = 16;
        private const short CtrlCode = 17;
        private const int InvalidIndex = -1;

        /// <summary>
        /// Upper limit on selected rows; NoLimit (-1) turns the limit off.
        /// </summary>
        public int MaxLineCount { get; set; }

        public static readonly System.Drawing.Color CommonColor;
        public static readonly System.Drawing.Color SelectColor;

        public Action<System.Collections.Generic.List<int>, System.Drawing.Color> SetSelectBackGround;
        public System.Collections.Generic.List<int> SelectIndex;

        private short m_KeyDownCode;

        private int m_StartIndex;
        private int m_EndIndex;

        static SelectHelper()
        {
            CommonColor = System.Drawing.Color.FromArgb(240, 240, 240);
            SelectColor = System.Drawing.Color.Yellow;
        }

        public SelectHelper()
        {
            SelectIndex = new List<int>();
            MaxLineCount = NoLimit;
            ResetSelectStatus();
        }

        private void ResetSelectStatus()
        {
            m_KeyDownCode = InVaideCode;
            m_StartIndex = InvalidIndex;
            m_EndIndex = InvalidIndex;
        }

        public void KeyUp()
        {
            ResetSelectStatus();
        }

        public void KeyDown(short keyDownCode)
        {
            m_KeyDownCode = keyDownCode;
        }

        public void Click(int selectRow)
        {
            // Shift with an anchor selects the whole range between the anchor and the clicked row,
            // both ends included. Anchor 2 and a click on 5 select 2, 3, 4, 5, and with
            // MaxLineCount 3 the oldest indexes are dropped, leaving 3, 4, 5. Without an anchor
            // the click selects one row and becomes the anchor.
            if (m_KeyDownCode == ShiftCode)
            {
                if (m_StartIndex != InvalidIndex)
                {
                    m_EndIndex = selectRow;

                    int min = Math.Min(m_StartIndex, m_EndIndex);
                    int max = Math.Max(m_StartIndex, m_EndIndex);

                    SetSelectBackGround(SelectIndex, CommonColor);
                    SelectIndex.Clear();

                    for (int index = min; index <= max; index++)
                    {
                        if(MaxLineCount != NoLimit)
                        {
                            if(SelectIndex.Count >= MaxLineCount)
                            {
                                SelectIndex.RemoveAt(0);
                            }
                        }

                        SelectIndex.Add(index);
                    }
                }
                else
                {
                    m_StartIndex = selectRow;

                    SetSelectBackGround(SelectIndex, CommonColor);
                    SelectIndex.Clear();

                    SelectIndex.Add(selectRow);
                }
            }
            else if (m_KeyDownCode == CtrlCode)
            {
                // Ctrl adds a row not yet selected, and clicking a row already selected leaves it
                // selected. At the limit the oldest index is dropped after the whole list has been
                // painted CommonColor, and the final repaint then marks the rest again.
                if (!SelectIndex.Contains(selectRow))
                {
                    if (MaxLineCount != NoLimit)
                    {
                        if (SelectIndex.Count >= MaxLineCount)
                        {
                            SetSelectBackGround(SelectIndex, CommonColor);
                            SelectIndex.RemoveAt(0);
                        }
                    }

                    SelectIndex.Add(selectRow);
                }
            }
            else
            {
                // A plain click resets the selection to this one row and makes it the Shift
                // anchor; Ctrl clicks never move the anchor.
                m_StartIndex = selectRow;

                SetSelectBackGround(SelectIndex, CommonColor);
                SelectIndex.Clear();

                SelectIndex.Add(selectRow);
            }

            SetSelectBackGround(SelectIndex, SelectColor);
        }
    }
}
