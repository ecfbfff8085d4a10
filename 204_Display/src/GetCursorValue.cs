/*
 * Base type for building a graph cursor's readout as a list of strings. A caller first injects the
 * condition, graph attribute, position and X/Y string formatters through the setters, then calls
 * GetValue, which does nothing here and is meant to be overridden to fill the list. SetCondition
 * must run before GetCursorName, and SetGraphAttribute before AddGrapColor or GetXLineColor,
 * because those members dereference the stored objects.
 */
using System.Drawing;
using System.Collections.Generic;

namespace Display
{
    public class GetCursorValue
    {
        public GetStringValue m_GetStringX;
        public GetStringValue m_GetStringY;
        protected Condition m_Condition;
        protected GraphAttribute m_graphAttribute;
        protected CURSOR m_Cursor;
        protected Position m_Position;

        public GetCursorValue()
        {
        }

        /// <summary>
        /// Empty in the base class, so calling it on a plain GetCursorValue leaves the list
        /// unchanged.
        /// </summary>
        public virtual void GetValue(ref List<string> vecCursorValue)
        {
        }

        public void SetCondition(Condition condition)
        {
            m_Condition = condition;
            // Dereferences the condition, so a null condition throws here.
            m_Cursor = m_Condition.m_Cursor;

        }

        public void SetGraphAttribute(GraphAttribute ga)
        {
            m_graphAttribute = ga;
        }

        public void SetGetStringValueX(GetStringValue GetStringX)
        {
            m_GetStringX = GetStringX;
        }

        public void SetGetStringValueY(GetStringValue GetStringY)
        {
            m_GetStringY = GetStringY;
        }

        public void AddGrapColor(Color color)
        {
            // Appends to the attribute object's own color list, so the color is visible to every
            // holder of that attribute.
            m_graphAttribute.m_lstClrCursorValue.Add(color);
        }

        public void SetPosition(Position pos)
        {
            m_Position = pos;
        }

        /// <summary>
        /// Adds exactly one localized label for the condition's cursor type; any type not listed
        /// falls to the default text.
        /// </summary>
        protected void GetCursorName(List<string> veCursorValue)
        {
            switch(m_Condition.m_Cursor.GetCursorType())
            {
                case CURSOR_TYPE.CURSOR_TYPE_PEAK_NEGATIVE:
                    veCursorValue.Add(ObdeVio.MultiLanguage.GetText(772));
                    break;
                case CURSOR_TYPE.CURSOR_TYPE_PEAK:
                    veCursorValue.Add(ObdeVio.MultiLanguage.GetText(771));
                    break;
                case CURSOR_TYPE.CURSOR_TYPE_HARMONIC:
                    veCursorValue.Add(ObdeVio.MultiLanguage.GetText(2010));
                    break;
                case CURSOR_TYPE.CURSOR_TYPE_SINGLE:
                    veCursorValue.Add(ObdeVio.MultiLanguage.GetText(769));
                    break;
                default:
                    veCursorValue.Add(ObdeVio.MultiLanguage.GetText(2011));
                    break;

            }
        }

        protected Color GetXLineColor()
        {
            return m_graphAttribute.m_clrInfoText;
        }
    }

}
