/*
 * Holds the state a note-mark pixel calculator shares (condition, graph, window handle, axis
 * calculators, line coordinates, note list, area, position) and declares virtual calculation hooks
 * whose base bodies do nothing.
 */
namespace Display
{
    using Algorithm;
    using System;
    using System.Collections.Generic;

    public class CalNoteMarkPels
    {
        public Condition m_Condition;
        public GraphAttribute m_Graph;
        public IntPtr m_hWnd;
        public CalXPels m_CalXPels;
        public CalYPels m_CalYPels;
        public LineCoordData m_LineCoordData;
        public List<NoteMark> m_lstNote;
        public SingleLineArea m_LineArea;
        public Position m_Position;

        public CalNoteMarkPels()
        {
            this.m_CalXPels = null;
            this.m_CalYPels = null;
        }

        public virtual void CalMaxWidthHeight(NoteMark note)
        {
        }

        public virtual void CalNotePelsInfo()
        {
        }

        /// <summary>
        /// The base returns false, so PelsDataOffer treats the command as not handled here.
        /// </summary>
        public virtual bool ReceiveOperate(Command cmd)
        {
            return false;
        }
    }
}
