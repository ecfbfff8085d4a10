/*
 * Multi-line cursor readout that keeps parallel per-line lists. AddCondition appends one entry to
 * each of the four lists at once, so index i refers to the same line in every list.
 */
using System.Collections.Generic;
using System.Drawing;


namespace Display
{
    public class GetCursorValue_MoreLine : GetCursorValue
    {
        protected List<Condition> m_lstCondition = new List<Condition>();
        protected List<Position> m_lstPosition = new List<Position>();
        protected List<Color> m_lstLineClr = new List<Color>();
        protected List<GraphAttribute> m_lstGraphAttribute = new List<GraphAttribute>();
        protected List<GetStringValue> m_lstGetYValue = new List<GetStringValue>();

        public void AddCondition(GraphAttribute attribute, Condition condition, Position pos, GetStringValue yGetString)
        {
            m_lstGraphAttribute.Add(attribute);
            m_lstCondition.Add(condition);
            m_lstPosition.Add(pos);
            m_lstGetYValue.Add(yGetString);
        }

        /// <summary>
        /// Empties the same four lists together so they stay index-aligned.
        /// </summary>
        public  void Clear()
        {
            m_lstCondition.Clear();
            m_lstGraphAttribute.Clear();
            m_lstPosition.Clear();
            m_lstGetYValue.Clear();
        }
    }
}
