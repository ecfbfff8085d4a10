/*
 * Holds a flat set of public on/off flags, most named for scale, mark, zoom, move, cursor, chute
 * and page actions, with no logic beyond resetting them. The constructor runs DefaultStat, so a
 * new instance starts in the default state, and callers can run DefaultStat again at any time to
 * return to it. Callers read and write the fields directly, and nothing here checks combinations,
 * so all three scale flags could be true together.
 */
namespace Display
{
  public  class ControlStat
    {
        public bool m_bDefaultScale;
        public bool m_bAutoScale;
        public bool m_bFixeedScale;
        public bool m_bCheckSampleMark;
        public bool m_bShowSampleMark;
        public bool m_bShowAddSampleMark;
        public bool m_bShowNextSampleMark;
        public bool m_bShowPreSampleMark;
        public bool m_bAddBookMark;
        public bool m_bShowNextBookMark;
        public bool m_bShowPreBookMark;
        public bool m_bShowDelAllBookMark;
        public bool m_bShowBookMarkToSample;
        public bool m_bShowXZoomIn;
        public bool m_bShowXZoomOut;
        public bool m_bShowYZoomIn;
        public bool m_bShowYZoomOut;
        public bool m_bShowXYIn;
        public bool m_bShowXYOut;
        public bool m_bReCall;
        public bool m_bRepeat;
        public bool m_bShowAddNote;
        public bool m_bShowDelNote;
        public bool m_bShowAddLabel;
        public bool m_bShowDelLabel;
        public bool m_bShowMoveLeft;
        public bool m_bShowMoveLeftSlow;
        public bool m_bShowMoveRight;
        public bool m_bShowMoveRightSlow;
        public bool m_bShowMovePreBlock;
        public bool m_bShowMoveNextBlock;
        public bool m_bShowMovePreBlockAll;
        public bool m_bShowMoveNextBlockAll;
        public bool m_bShowSetReset;
        public bool m_bShowMoveToBegin;
        public bool m_bShowMoveToEnd;
        public bool m_bShowSingleCursor;
        public bool m_bShowDoubleCursor;
        public bool m_bShowDBLCursor;
        public bool m_bShowFourCursor;
        public bool m_bShowPeakCursor;
        public bool m_bShowPeakNegativeCursor;
        public bool m_bShowPeakList;
        public bool m_bShowCursorSync;
        public bool m_bShowGraphAttributes;
        /// <summary>
        /// DefaultStat does not assign this flag, so a new instance gets false from the field
        /// default, but a later DefaultStat call leaves whatever value it holds.
        /// </summary>
        public bool m_bShowViewAttributes;
        public bool m_bShowDataOrientation;
        public bool m_bShowChute3D;
        public bool m_bShowChuteColor;
        public bool m_bShowFirstPage;
        public bool m_bShowPrePage;
        public bool m_bShowNextPage;
        public bool m_bShowEndPage;

        /// <summary>
        /// Delegates to DefaultStat rather than relying on field defaults, because several flags
        /// must start out true.
        /// </summary>
        public ControlStat()
        {
            this.DefaultStat();
        }

        /// <summary>
        /// Resets the flags it assigns: 15 end up true, namely the four X/Y zoom in/out flags and
        /// the eleven move, block, set-reset, begin and end flags, and every other flag it assigns
        /// ends up false.
        /// </summary>
        public void DefaultStat()
        {
            this.m_bDefaultScale = false;
            this.m_bAutoScale = false;
            this.m_bFixeedScale = false;
            this.m_bCheckSampleMark = false;
            // Chained assignment sets both X zoom flags true in one statement, and the next line
            // does the same for Y.
            this.m_bShowXZoomIn = this.m_bShowXZoomOut = true;
            this.m_bShowYZoomIn = this.m_bShowYZoomOut = true;
            this.m_bShowXYIn = false;
            this.m_bShowXYOut = false;
            this.m_bShowBookMarkToSample = false;
            this.m_bShowSampleMark = false;
            this.m_bShowPreSampleMark = false;
            this.m_bShowAddSampleMark = false;
            this.m_bShowNextSampleMark = false;
            this.m_bAddBookMark = false;
            this.m_bShowPreBookMark = false;
            this.m_bShowNextBookMark = false;
            this.m_bShowDelAllBookMark = false;
            this.m_bReCall = false;
            this.m_bRepeat = false;
            this.m_bShowAddNote = false;
            this.m_bShowDelNote = false;
            this.m_bShowAddLabel = false;
            this.m_bShowDelLabel = false;
            // The navigation flags from here through m_bShowMoveToEnd all default to true, unlike
            // the mark, note, label, cursor and page flags around them.
            this.m_bShowMoveLeft = true;
            this.m_bShowMoveLeftSlow = true;
            this.m_bShowMoveRight = true;
            this.m_bShowMoveRightSlow = true;
            this.m_bShowMovePreBlock = true;
            this.m_bShowMoveNextBlock = true;
            this.m_bShowMovePreBlockAll = true;
            this.m_bShowMoveNextBlockAll = true;
            this.m_bShowSetReset = true;
            this.m_bShowMoveToBegin = true;
            this.m_bShowMoveToEnd = true;
            this.m_bShowSingleCursor = false;
            this.m_bShowDoubleCursor = false;
            this.m_bShowDBLCursor = false;
            this.m_bShowFourCursor = false;
            this.m_bShowPeakCursor = false;
            this.m_bShowPeakNegativeCursor = false;
            this.m_bShowPeakList = false;
            this.m_bShowCursorSync = false;
            this.m_bShowGraphAttributes = false;
            this.m_bShowDataOrientation = false;
            this.m_bShowChute3D = false;
            this.m_bShowChuteColor = false;
            this.m_bShowFirstPage = false;
            this.m_bShowPrePage = false;
            this.m_bShowNextPage = false;
            this.m_bShowEndPage = false;
        }
    }
}
