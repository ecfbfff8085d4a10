/*
 * Computes where each note label is drawn on the plot and how large it is. The X pixel comes from
 * the note's sample position or its X coordinate, depending on the Y signal type, and the Y pixel
 * comes from its Y coordinate. A note that already has a location is placed by its stored relative
 * offset and clamped inside the line area. A new note is put just below-right of its point, moved
 * down past any located note at the same spot, and its offset is saved as fractions of the area.
 * CalMaxWidthHeight measures the label text, and ReceiveOperate uses it to resize labels without
 * moving them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Drawing;
using Algorithm;

namespace Display
{
    /// <summary>
    /// 通用图形音符附标信息类
    /// </summary>
    public class CalNoteMarkPels_General : CalNoteMarkPels
    {
        /// <summary>
        /// 计算音符附标信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CalNotePelsInfo()
        {
            // Nothing is computed unless there are notes, line data and both axis converters; a
            // missing one leaves every note unchanged.
            if (null == m_lstNote || m_lstNote.Count < 1)
            {
                return;
            }
            if (null == m_LineCoordData)
            {
                return;
            }
            if (null == m_CalYPels || null == m_CalXPels)
            {
                return;
            }            
            double dDt = 0;
            int iCount;
            iCount = 0;
            int iSignalType = 0; 
            
            using(IEnumerator<NoteMark> iter = m_lstNote.GetEnumerator())
            {
                while(iter.MoveNext())
                {
                    NoteMark note = iter.Current;
                    // The Y signal type is read once per note, so all notes in one pass take the
                    // same branch.
                    iSignalType = m_Condition.m_YSignalType;
                    // For signal type 15 the X pixel is taken from the offset of the note from the
                    // screen start, then moved right by half the pixel width of one sample step;
                    // if one step spans 8 pixels, the label sits 4 pixels right of the sample's
                    // edge.
                    if (15 == iSignalType)
                    {
                        dDt = note.m_NotePos - m_Position.ScreenStartPos;
                        note.m_ipPelsValue.X = m_CalXPels.GetXAxisScreenPosition(dDt)
                            + (m_CalXPels.GetXAxisScreenPosition(m_Position.ScreenStartPos + 1)
                            - m_CalXPels.GetXAxisScreenPosition(m_Position.ScreenStartPos)) / 2;
                    }
                    else if (40 == iSignalType)
                    {
                        note.m_ipPelsValue.X = m_CalXPels.GetXAxisScreenPosition(note.m_dpCoordValue.x);
                    }
                    else if (Algorithm.SIGNAL_TYPE.IsOctaveSignal(m_Condition.m_YSignalType))
                    {
                        dDt = note.m_NotePos - m_Position.ScreenStartPos;
                        note.m_ipPelsValue.X = m_CalXPels.GetXAxisScreenPosition(dDt)
                            + (m_CalXPels.GetXAxisScreenPosition(m_Position.ScreenStartPos + 1)
                            - m_CalXPels.GetXAxisScreenPosition(m_Position.ScreenStartPos)) / 2;
                    }
                    else
                    {
                        // Every other type, like type 40, maps the note's stored X coordinate
                        // straight to a pixel.
                        note.m_ipPelsValue.X = m_CalXPels.GetXAxisScreenPosition(note.m_dpCoordValue.x);
                    }
                    
                    note.m_ipPelsValue.Y = m_CalYPels.GetYAxisScreenPosition(note.m_dpCoordValue.y);
                    // The text size must be measured before the area is built, because both
                    // branches below use m_bSize for the rectangle.
                    CalMaxWidthHeight(note);
                    // A located note keeps its place relative to its data point, stored as
                    // fractions of the line area's width and height, so it follows the point when
                    // the view is scaled.
                    if (note.m_bLocation)
                    {
                        note.m_NoteArea = new RectangleF((float)(note.m_dpRelative.x 
                            * m_LineArea.m_SingleRect.Width + note.m_ipPelsValue.X), 
                            (float)(note.m_dpRelative.y * m_LineArea.m_SingleRect.Height
                            + note.m_ipPelsValue.Y), note.m_bSize.Width, note.m_bSize.Height);
                        // Each edge is clamped into the line area; with the area spanning X 100 to
                        // 500 and a 50-pixel-wide label at X 480, the right edge 530 is too far,
                        // so X becomes 450.
                        if (note.m_NoteArea.X < m_LineArea.m_SingleRect.X)
                        {
                            note.m_NoteArea.X = m_LineArea.m_SingleRect.X;
                        }
                        if (note.m_NoteArea.X + note.m_NoteArea.Width > m_LineArea.m_SingleRect.X 
                            + m_LineArea.m_SingleRect.Width)
                        {
                            note.m_NoteArea.X = m_LineArea.m_SingleRect.X + m_LineArea.m_SingleRect.Width 
                                - note.m_NoteArea.Width;
                        }
                        if (note.m_NoteArea.Y < m_LineArea.m_SingleRect.Y)
                        {
                            note.m_NoteArea.Y = m_LineArea.m_SingleRect.Y;
                        }
                        if (note.m_NoteArea.Y + note.m_NoteArea.Height > m_LineArea.m_SingleRect.Y 
                            + m_LineArea.m_SingleRect.Height)
                        {
                            note.m_NoteArea.Y = m_LineArea.m_SingleRect.Y + m_LineArea.m_SingleRect.Height
                                - note.m_NoteArea.Height;
                        }
                    }
                    else
                    {
                        // A new note starts 5 pixels right of and below its point.
                        note.m_NoteArea = new RectangleF(note.m_ipPelsValue.X + 5,
                            note.m_ipPelsValue.Y + 5, note.m_bSize.Width, note.m_bSize.Height);
                        // When the label lands exactly on a located label's corner it moves down
                        // one label height, and the scan restarts from the first note (iCount
                        // becomes 0 after the increment). Only located notes are compared, so the
                        // note never matches itself.
                        for (iCount = 0; iCount < m_lstNote.Count; iCount++)
                        {
                            if (!m_lstNote[iCount].m_bLocation)
                            {
                                continue;
                            }
                            if (note.m_NoteArea.Location == m_lstNote[iCount].m_NoteArea.Location)
                            {
                                note.m_NoteArea.Y += note.m_bSize.Height;
                                iCount = -1;
                            }
                        }
                        // The final offset is saved as fractions of the area, so later passes
                        // treat the note as located and use the branch above.
                        note.m_dpRelative.x = (double)(note.m_NoteArea.X - note.m_ipPelsValue.X)
                            / m_LineArea.m_SingleRect.Width;
                        note.m_dpRelative.y = (double)(note.m_NoteArea.Y - note.m_ipPelsValue.Y) 
                            / m_LineArea.m_SingleRect.Height;
                        note.m_bLocation = true;
                    }
                }
            }
        }

        /// <summary>
        /// 接受操作指令
        /// </summary>
        /// <param name="cmd">操作指令</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ReceiveOperate(Command cmd)
        {
            // Only operation 146 is handled; any other command returns false and changes nothing.
            int iReOpID = cmd.m_OperateID;
            if(iReOpID != 146)
            {
                return(false);
            }
            bool bReValue = false;
            using(IEnumerator<NoteMark> iter = m_lstNote.GetEnumerator())
            {
                while(iter.MoveNext())
                {
                    NoteMark note = iter.Current;
                    // The text is measured again and the corner is kept, so only the label's width
                    // and height change.
                    CalMaxWidthHeight(note);
                    RectangleF szF = new RectangleF(note.m_NoteArea.X, note.m_NoteArea.Y, 
                        note.m_bSize.Width, note.m_bSize.Height);
                    note.m_NoteArea = szF;
                    bReValue = true;
                }
            }
            // True if at least one note was resized; an empty list gives false.
            return(bReValue);
        }

        /// <summary>
        /// 计算文本字符最大宽度和高度
        /// </summary>
        /// <param name="note">标记数据结构</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CalMaxWidthHeight(NoteMark note)
        {
            // A Graphics object for the window handle is used to measure text in the note font.
            IntPtr hWnd = m_hWnd;
            Graphics gh = Graphics.FromHwnd(hWnd);
            if (null == gh)
            {
                return;
            }
            // Each line of the text is measured on its own.
            var szArr = note.m_NoteText.Split('\n').ToArray();
            float fltWidth = 0.0f;
            float fltHeight = 0.0f;
            bool bReversal = true;
            for (int i = 0; i < szArr.Length; i++)
            {
                var str = szArr[i];
                SizeF sz = gh.MeasureString(str, m_Graph.m_lfNote);
                // The first line seeds the width and height, and later lines only make them
                // larger.
                if (bReversal)
                {
                    fltWidth = sz.Width;
                    fltHeight = sz.Height;
                    bReversal = false;
                }
                if (sz.Width > fltWidth)
                {
                    fltWidth = sz.Width;
                }
                if (sz.Height > fltHeight)
                {
                    fltHeight = sz.Height;
                }
            }
            note.m_bSize = new SizeF(fltWidth, (float)(fltHeight * szArr.Length));
            gh.Dispose();
        }
    }
}
