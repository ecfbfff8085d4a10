/*
 * Holds one display's measurement cursors: a list of per-cursor values, a backup copy of that list
 * and a list of marked cursors. The cursor type sets the length of the cursor list, and
 * ChangeCursorType rebuilds the list to that length. Any positioning call should come after
 * ChangeCursorType, because every indexed setter silently ignores indices beyond the current
 * count. Each cursor keeps its position twice: as data indices and as pixel points. Callers write
 * the pixel points through the coordinate setters, and the hit-test methods read them to map a
 * mouse X position to a cursor or a cursor pair. The type and each cursor value round-trip through
 * XML, and a static helper lists which cursor types a signal or data type may use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using Algorithm;
using ObdeVio;

namespace Display
{/*
  * Define the cursors of the display
   */
    public class CURSOR
    {
        // Configuration file tag
        protected const string XML_CURSORTYPE = "CursorType";

        public double m_dbDistortion;
        public bool m_bUserSelect;
        // Determine the number of cursors based on this value
        private CURSOR_TYPE m_CursorType;
        // Cursor value of the current screen
        private List<CursorValue> m_lstCursorValue;
        // Cursor value before the cursor moves
        public List<CursorValue> m_lstBackCursorValue;

        // Marked cursor values
        private List<CursorValue> m_lstMarkedCursorValue;

        /*  Cursor的构造函数
        */
        /// <summary>
        /// Cursor Constructor
        /// </summary>
        public CURSOR()
        {
            m_CursorType = CURSOR_TYPE.CURSOR_TYPE_NONE;
            m_lstCursorValue = new List<CursorValue>();
            m_lstBackCursorValue = new List<CursorValue>();
            m_lstMarkedCursorValue = new List<CursorValue>();
            m_bUserSelect = false;

            // ChangeCursorType copies and then clears m_lstCursorValue, so the lists must exist
            // before this call. With the NONE type it builds zero cursors, so a new instance has
            // no cursors until another type is set.
            ChangeCursorType(m_CursorType);
        }

        // 保存 Cursor位置
        /// <summary>
        /// Save Cursor position
        /// </summary>
        public void BackupCursorPos()
        {
            int i;
            // The backup is rebuilt from scratch: old entries are dropped, and the Clone result of
            // each current cursor is stored in the same order. Index i of the backup therefore
            // matches index i of the live list.
            m_lstBackCursorValue.Clear();

            for (i = 0; i < m_lstCursorValue.Count; i++)
            {
                m_lstBackCursorValue.Add(m_lstCursorValue[i].Clone());
            }
        }
        /*  获取Cursor Type
        */
        /// <summary>
        /// Get Cursor type
        /// </summary>
        public CURSOR_TYPE GetCursorType()
        {
            return m_CursorType;
        }

        /*  Clone Cursor实例 (新)Cursor实例
        */

        /// <summary>
        /// Clone Cursor instance (new) Cursor instance
        /// </summary>
        public CURSOR Clone()
        {
            // MemberwiseClone copies field references, so the new instance shares the same backup
            // list and marked list objects with the original, and a change through either instance
            // shows in the other. Only the cursor list is replaced by a new list below.
            CURSOR NewCursor = (CURSOR)this.MemberwiseClone();

            CursorValue cursor;
            NewCursor.m_lstCursorValue = new List<CursorValue>();

            for (int i = 0; i < this.m_lstCursorValue.Count; i++)
            {
                // Each cursor value goes through its own Clone. A null result is skipped, which
                // shortens the new list and shifts later indices down by one.
                cursor = this.m_lstCursorValue[i].Clone();

                if (cursor != null)
                {
                    NewCursor.m_lstCursorValue.Add(cursor);
                }
            }

            return NewCursor;
        }


        /*  获取Cursor的个数
        */
        /// <summary>
        /// Get the number of Cursors
        /// </summary>
        public int GetCursorCount()
        {
            return m_lstCursorValue.Count;
        }

        /*  重置Cursor的位置

            改变Cursor的类型后, 需要重置Cursor的位置
        */
        /// <summary>
        /// Reset the position of the Cursor
        /// </summary>
        /// <remarks>
        /// After changing the type of the Cursor, you need to reset the position of the Cursor
        /// </remarks>
        public void ResetCursorPos()
        {
            // Only the data position of each cursor is set to 0. The select data position, pixel
            // points, coordinate values and active flag keep their values, so the pixel points
            // stay stale until a caller recomputes them.
            for (int i = 0; i < m_lstCursorValue.Count; i++)
            {
                // Cursor的位置
                m_lstCursorValue[i].m_nCursorDataPosX = 0;
            }
        }

        /*  清除标记
        */
        /// <summary>
        /// Clear mark
        /// </summary>
        public void ClearMark()
        {
            // Only the marks are dropped; the cursors and the backup list are unaffected. Because
            // Clone shares this list object, an instance cloned from this one loses its marks as
            // well.
            this.m_lstMarkedCursorValue.Clear();
        }

        /*  获取Active Cursor

            @return 有效的Cursor的指针
        */
        /// <summary>
        /// Get the Active Cursor
        /// </summary>
        /// <returns>Pointer to the valid Cursor</returns>
        private bool GetActiveCursor(out CursorValue cursor)
        {
            int i;
            // Returns false only for a missing or empty list. Callers such as GetActiveCursorPos
            // then fall back to 0 or a default value.
            if (m_lstCursorValue == null || m_lstCursorValue.Count == 0)
            {
                cursor = null;
                return false;
            }

            for (i = 0; i < m_lstCursorValue.Count; i++)
            {
                // If more than one cursor carries the active flag, the first one in list order is
                // used.
                if (m_lstCursorValue[i].m_bActiveCursor == true)
                {
                    cursor = m_lstCursorValue[i];
                    return true;
                }
            }

            // When no flag is set, the first cursor is treated as active and the method still
            // reports success. GetActiveCursorIndex behaves the same way and also answers 0 in
            // that case.
            cursor = m_lstCursorValue[0];
            // 一般不可能出现这个情况
            return true;
        }

        /*  按指定位置获取Cursor索引，并返回
        */
        /// <summary>
        /// Get the Cursor index by the specified position and return, -1 if there is none
        /// </summary>
        public int GetNearestCursorIndex(int nPelsX)
        {
            int nCursorIndex;
            int i, x;

            // A cursor counts as hit when its pixel X lies within 3 pixels on either side of
            // nPelsX. The scan stops at the first hit in list order, not at the closest cursor.
            // For example, with cursors at 100 and 102 and nPelsX 101, index 0 is returned
            // although both cursors are 1 pixel away.
            if (m_lstCursorValue.Count <= 0)
            {
                return -1;
            }
            else
            {
                nCursorIndex = -1;

                for (i = 0; i < m_lstCursorValue.Count; i++)
                {
                    x = m_lstCursorValue[i].m_ipCursorPelsPosX.X;

                    if (Math.Abs(x - nPelsX) <= 3)
                    {
                        nCursorIndex = i;
                        break;
                    }
                }
            }
            return nCursorIndex;
        }

        /*  判断给定的显示坐标是否在 Cursor中间
        */
        /// <summary>
        /// Determine if the given display coordinates are in the middle of the Cursor
        /// </summary>
        public bool IsInCursorMiddle(int nPelsX)
        {
            // This test reads the select pixel points set by SetSelectCoordValue, not the cursor
            // pixel points that GetNearestCursorIndex and GetCursorPairIndex use. Both sets of
            // points must therefore be kept current.
            CURSOR_TYPE cursor = m_CursorType;

            int nSelLeft, nSelRight;
            int nSelLeft2, nSelRight2;
            int nTemp;

            switch (cursor)
            {
                case CURSOR_TYPE.CURSOR_TYPE_DOUBLE:
                    // A count other than 2 means the list was not built for this type, so the
                    // method answers false rather than reading an index that does not exist.
                    if (m_lstCursorValue.Count != 2)
                    {
                        return false;
                    }

                    nSelLeft = m_lstCursorValue[0].m_ipSelectPelsPosX.X;
                    nSelRight = m_lstCursorValue[1].m_ipSelectPelsPosX.X;

                    // The two points may arrive in either order; sorting them lets a single range
                    // test serve both orders.
                    if (nSelLeft > nSelRight)
                    {
                        nTemp = nSelLeft;
                        nSelLeft = nSelRight;
                        nSelRight = nTemp;
                    }

                    break;
                case CURSOR_TYPE.CURSOR_TYPE_DBL:
                    return false;
                case CURSOR_TYPE.CURSOR_TYPE_FOUR:
                    if (m_lstCursorValue.Count != 4)
                    {
                        return false;
                    }

                    // In four-cursor mode, cursors 0 and 1 bound the first region and cursors 2
                    // and 3 bound the second, and each pair is sorted on its own.
                    nSelLeft = m_lstCursorValue[0].m_ipSelectPelsPosX.X;
                    nSelRight = m_lstCursorValue[1].m_ipSelectPelsPosX.X;
                    nSelLeft2 = m_lstCursorValue[2].m_ipSelectPelsPosX.X;
                    nSelRight2 = m_lstCursorValue[3].m_ipSelectPelsPosX.X;

                    if (nSelLeft > nSelRight)
                    {
                        nTemp = nSelLeft;
                        nSelLeft = nSelRight;
                        nSelRight = nTemp;
                    }

                    if (nSelLeft2 > nSelRight2)
                    {
                        nTemp = nSelLeft2;
                        nSelLeft2 = nSelRight2;
                        nSelRight2 = nTemp;
                    }

                    // Each region excludes its left edge and includes its right edge, as in the
                    // double-cursor test at the end of the method.
                    if ((nPelsX > nSelLeft)
                        && (nPelsX <= nSelRight))
                    {
                        return true;
                    }

                    if ((nPelsX <= nSelLeft2)
                        || (nPelsX > nSelRight2))
                    {
                        return false;
                    }

                    return true;

                default:
                    return false;
            }

            // Double-cursor test on the sorted pair. With points at 50 and 20, sorted to 20 and
            // 50: nPelsX 20 gives false, 21 through 50 give true, and 51 gives false.
            if ((nPelsX <= nSelLeft)
                || (nPelsX > nSelRight))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Get the index of the Cursor pair whose region contains the pixel position, -1 if there is none
        /// </summary>
        public int GetCursorPairIndex(int nPelsX)
        {
            int i;
            int nPelsCursorLeft;
            int nPelsCursorRight;

            int nPelsCursorMidleftMid;
            int nPelsCursorMidRightMid;

            // Fewer than two cursors means no pair exists, whatever the type.
            if (m_lstCursorValue.Count < 2)
            {
                return -1;
            }

            nPelsCursorLeft = m_lstCursorValue[0].m_ipCursorPelsPosX.X;

            switch (m_CursorType)
            {
                case CURSOR_TYPE.CURSOR_TYPE_DOUBLE:
                    nPelsCursorRight = m_lstCursorValue[1].m_ipCursorPelsPosX.X;

                    // A pixel is inside the pair when it lies strictly between the two cursors,
                    // with a 3-pixel margin at each end that matches the hit zone of
                    // GetNearestCursorIndex. The second clause covers cursors in reversed order.
                    // For example, cursors at 100 and 200 give 0 for nPelsX 104 through 196, and
                    // -1 for 103 or 197.
                    if ((nPelsX > nPelsCursorLeft + 3 && nPelsX < nPelsCursorRight - 3)
                        || (nPelsX > nPelsCursorRight + 3 && nPelsX < nPelsCursorLeft - 3))
                    {
                        return 0;
                    }

                    return -1;
                case CURSOR_TYPE.CURSOR_TYPE_FOUR:
                    // The FOUR case reads indices 1 to 3, matching the four entries
                    // ChangeCursorType builds for this type. Cursors 0 and 1 form pair 0, and
                    // cursors 2 and 3 form pair 1.
                    nPelsCursorMidleftMid = m_lstCursorValue[1].m_ipCursorPelsPosX.X;
                    nPelsCursorMidRightMid = m_lstCursorValue[2].m_ipCursorPelsPosX.X;
                    nPelsCursorRight = m_lstCursorValue[3].m_ipCursorPelsPosX.X;

                    i = -1;

                    if ((nPelsX > nPelsCursorLeft + 3 && nPelsX < nPelsCursorMidleftMid - 3)
                        || (nPelsX > nPelsCursorMidleftMid + 3 && nPelsX < nPelsCursorLeft - 3))
                    {
                        i = 0;
                    }

                    // The second pair is tested after the first, so if both tests pass the result
                    // is 1.
                    if ((nPelsX > nPelsCursorMidRightMid + 3 && nPelsX < nPelsCursorRight - 3)
                        || (nPelsX > nPelsCursorRight + 3 && nPelsX < nPelsCursorMidRightMid - 3))
                    {
                        i = 1;
                    }

                    return i;
                default:

                    return -1;
            }
        }
        public long GetCursorPos(int nIndex)
        {
            // An index outside the list returns 0, which a caller cannot tell apart from a cursor
            // really at data position 0. Because of this, UseCursorPos copies 0 for any index the
            // source CURSOR lacks.
            if (nIndex < 0 || nIndex >= m_lstCursorValue.Count)
            {
                return 0;
            }

            return m_lstCursorValue[nIndex].m_nCursorDataPosX;
        }
        public long GetSelectPos(int nIndex)
        {
            // Same bounds rule as GetCursorPos: an index outside the list yields 0.
            if (nIndex < 0 || nIndex >= m_lstCursorValue.Count)
            {
                return 0;
            }

            return m_lstCursorValue[nIndex].m_nSelectDataPosX;
        }

        /*  Cursor数据的位置, Data的位置
        */

        /// <summary>
        /// Cursor data location, Data location
        /// </summary>
        public void SetCursorPos(int nIndex, long nDataPosX)
        {
            // Indices outside the list are ignored without error. Positioning calls made before
            // ChangeCursorType has built enough cursors therefore have no effect.
            if (nIndex < 0 || nIndex >= m_lstCursorValue.Count)
            {
                return;
            }

            m_lstCursorValue[nIndex].m_nCursorDataPosX = nDataPosX;
        }

        public void SetSelectDataPos(int nIndex, long nPos)
        {
            if (nIndex < 0 || nIndex >= m_lstCursorValue.Count)
            {
                return;
            }

            m_lstCursorValue[nIndex].m_nSelectDataPosX = nPos;
        }

        /*  获得得有效Cursor的位置
        */
        /// <summary>
        /// Get the valid Cursor position
        /// </summary>
        public long GetActiveCursorPos()
        {
            CursorValue val;
            // Goes through GetActiveCursor, so with no flagged cursor this returns the position of
            // cursor 0. With no cursors at all it returns 0.
            if (!GetActiveCursor(out val))
            {
                return 0;
            }

            return val.m_nCursorDataPosX;
        }

        /*  设置有效Cursor的位置
        */
        /// <summary>
        /// Set the valid Cursor position
        /// </summary>
        public void SetActiveCursorPos(long nPos)
        {
            CursorValue cursor;
            if (!GetActiveCursor(out cursor))
            {
                return;
            }

            // Writes straight into the list entry that GetActiveCursor found, so with no flagged
            // cursor it is cursor 0 that moves. With an empty list nothing changes.
            cursor.m_nCursorDataPosX = nPos;
        }

        /*  获取像素点
        */
        /// <summary>
        /// Get the pixel
        /// </summary>
        public Point GetCursorPels(int nIndex)
        {
            // Indices outside the list give an empty Point at (0, 0), which is also a valid screen
            // position. Check the index against GetCursorCount when that difference matters.
            if (nIndex < 0)
            {
                return new Point();
            }

            if (nIndex >= m_lstCursorValue.Count)
            {
                return new Point();
            }

            // Point is a value type, so the caller receives a copy and changing it does not move
            // the cursor. SetCursorCoordValue is the way to update the stored point.
            return m_lstCursorValue[nIndex].m_ipCursorPelsPosX;
        }
        public Point GetActiveCursorPels()
        {
            CursorValue val;
            if (!GetActiveCursor(out val))
            {
                return new Point();
            }

            return val.m_ipCursorPelsPosX;
        }
        public DPOS GetCoordValue(int nIndex)
        {
            // Same bounds rule as GetCursorPels, returning a default DPOS for indices outside the
            // list.
            if (nIndex < 0)
            {
                return new DPOS();
            }

            if (nIndex >= m_lstCursorValue.Count)
            {
                return new DPOS();
            }

            return m_lstCursorValue[nIndex].m_dpCursorCoordValue;
        }
        /*  无指定的激活Cursor时的测量时激活的Cursor

            有问题，如果都是激活标志都是 false 的话，则这个函数就有问题
        */

        /// <summary>
        /// Active Cursor when activated when no specified activation Cursor is activated
        /// </summary>
        /// <remarks>
        /// Problem, if all the activation flags are false, then this function has a problem
        /// </remarks>
        public int GetActiveCursorIndex()
        {
            int i;
            // An empty list and a list with no flagged cursor both give 0. Index 0 is therefore
            // returned even when no cursor exists, so check GetCursorCount before indexing with
            // the result.
            if (m_lstCursorValue.Count == 0)
            {
                return 0;
            }

            for (i = 0; i < m_lstCursorValue.Count; i++)
            {
                if (m_lstCursorValue[i].m_bActiveCursor == true)
                {
                    return i;
                }
            }

            return 0;
        }

        /*  获取激活的Cursor值
        */
        /// <summary>
        /// Get the activated Cursor value
        /// </summary>
        public DPOS GetActiveCoordValue()
        {
            // Same fallback as GetActiveCursorPos: cursor 0 when none is flagged, and a default
            // DPOS when the list is empty.
            CursorValue val;
            if (!GetActiveCursor(out val))
            {
                return new DPOS();
            }

            return val.m_dpCursorCoordValue;
        }

        /*  获取激活的箭头值
        */
        /// <summary>
        /// Get the activated arrow value
        /// </summary>
        public double GetActiveArrowValue()
        {
            // Returns 0 only for an empty list. Otherwise it returns the arrow value of the
            // flagged cursor, or of cursor 0 when none is flagged.
            CursorValue val;
            if (!GetActiveCursor(out val))
            {
                return 0;
            }

            return val.m_dbCursorArrow;
        }

        /*  设置Cursor的坐标点
        */
        /// <summary>
        /// Set the coordinates of the Cursor
        /// </summary>
        public void SetCursorCoordValue(int nIndex, DPOS dp, Point pos)
        {
            // The coordinate value and its pixel point are stored together so they describe the
            // same place. The pixel point is what GetNearestCursorIndex, GetCursorPairIndex and
            // IsPelsLeftCursorX test against.
            if (nIndex >= 0
                && nIndex < m_lstCursorValue.Count)
            {
                m_lstCursorValue[nIndex].m_dpCursorCoordValue = dp;
                m_lstCursorValue[nIndex].m_ipCursorPelsPosX = pos;
            }
        }
        public void SetCursorArrowValue(int nIndex, double dbArrow)
        {
            if (nIndex >= 0
                && nIndex < m_lstCursorValue.Count)
            {
                m_lstCursorValue[nIndex].m_dbCursorArrow = dbArrow;
            }
        }

        /* 设置选择的Cursor值和坐标
        */
        /// <summary>
        /// Set the selected Cursor value and coordinates
        /// </summary>
        public void SetSelectCoordValue(int nIndex, DPOS dp, Point pos)
        {
            // These select pixel points are what IsInCursorMiddle tests. An index outside the list
            // is ignored.
            if (nIndex >= 0
                && nIndex < m_lstCursorValue.Count)
            {
                m_lstCursorValue[nIndex].m_dpSelectCoordValue = dp;
                m_lstCursorValue[nIndex].m_ipSelectPelsPosX = pos;//设置Cursor的X位置的Pels坐标
            }
        }

        /*  判断某Cursor是否为激活的Cursor
        */
        /// <summary>
        /// Determine if a Cursor is an activated Cursor
        /// </summary>
        public bool IsActiveCursor(int nIndex)
        {
            if (nIndex < 0 || nIndex >= m_lstCursorValue.Count)
            {
                return false;
            }

            return m_lstCursorValue[nIndex].m_bActiveCursor;
        }


        /// <summary>
        /// Determine if the pixel position is at or to the left of any Cursor
        /// </summary>
        public bool IsPelsLeftCursorX(int pels)
        {
            // Returns true as soon as any cursor has a pixel X at or to the right of pels, so the
            // answer does not depend on list order. For example, cursors at 50 and 300 give true
            // for pels 200 because of the second cursor, and false for pels 301.
            if (m_lstCursorValue.Count == 0)
            {
                return false;
            }

            bool isLeft = false;

            for (int i = 0; i < m_lstCursorValue.Count; i++)
            {
                if (m_lstCursorValue[i].m_ipCursorPelsPosX.X >= pels)
                {
                    isLeft = true;
                    break;
                }
            }

            return isLeft;
        }

        /*  修改激活Cursor
        */
        /// <summary>
        /// Modify activation Cursor
        /// </summary>
        public void ChangeActiveCursor(int nIndex)
        {
            int i;

            // An index outside the list returns before any flag is touched, so the previously
            // active cursor stays active.
            if (nIndex < 0)
            {
                return;
            }

            if (nIndex >= m_lstCursorValue.Count)
            {
                return;
            }

            // Every flag is cleared before one is set, so after a valid call exactly one cursor is
            // active.
            for (i = 0; i < m_lstCursorValue.Count; i++)
            {
                m_lstCursorValue[i].m_bActiveCursor = false;
            }

            m_lstCursorValue[nIndex].m_bActiveCursor = true;
        }

        // Mark Arrow 关联函数
        #region Mark Arrow 关联函数

        /*  获取标记个数
        */
        /// <summary>
        /// Get the number of tags
        /// </summary>
        public int GetMarkedCursorCount()
        {
            return m_lstMarkedCursorValue.Count;
        }

        /*  标记Cursor
        */
        /// <summary>
        /// Mark Cursor
        /// </summary>
        public void MarkCursor()
        {
            int i;
            CursorValue cursor;
            // Marking always uses cursor 0, not the active cursor, and does nothing when there are
            // no cursors.
            if (m_lstCursorValue.Count == 0)
            {
                return;
            }

            cursor = m_lstCursorValue[0];

            // 判断 标记中是否有该值，有的话，删除该
            foreach (CursorValue marker in m_lstMarkedCursorValue)
            {
                // An existing mark with the same x coordinate value as cursor 0 is removed, so
                // calling MarkCursor twice at one place toggles the mark off. The return right
                // after Remove ends the foreach before the changed list is enumerated again, which
                // would otherwise throw.
                if (marker.m_dpCursorCoordValue.x == cursor.m_dpCursorCoordValue.x)
                {
                    m_lstMarkedCursorValue.Remove(marker);
                    return;
                }
            }

            // Clone CursorValue的实例
            m_lstMarkedCursorValue.Add(cursor.Clone());
        }

        /*  获取指定标记的像素位置
        */
        /// <summary>
        /// Get the pixel position of the specified tag
        /// </summary>
        public Point GetMarkedCursorPels(int nIndex)
        {
            // Indices outside the marked list give an empty Point. Marks are indexed in the order
            // MarkCursor or CopyCursor added them.
            if (nIndex < 0)
            {
                return new Point();
            }

            if (nIndex >= m_lstMarkedCursorValue.Count)
            {
                return new Point();
            }

            return m_lstMarkedCursorValue[nIndex].m_ipCursorPelsPosX;
        }

        /*  获取指定的标记的值
        */
        /// <summary>
        /// Get the value of the specified flag
        /// </summary>
        public DPOS GetMarkedCursorValue(int nIndex)
        {
            // Same bounds rule as GetMarkedCursorPels, returning a default DPOS.
            if (nIndex < 0)
            {
                return new DPOS();
            }

            if (nIndex >= m_lstMarkedCursorValue.Count)
            {
                return new DPOS();
            }

            return m_lstMarkedCursorValue[nIndex].m_dpCursorCoordValue;
        }

        /*  设置Marked Cursor值

            @param nIndex 索引

            @param dpCoordValue 点

            @param pos 点
        */
        /// <summary>
        /// Set Marked Cursor value
        /// </summary>
        public void SetMarkedCursorCoordValue(int nIndex, DPOS dp, Point pos)
        {
            // Updates a mark's coordinate and pixel point together, so GetMarkedCursorPels and
            // GetMarkedCursorValue keep describing the same place. An index outside the marked
            // list is ignored.
            if (nIndex >= 0
                && nIndex < m_lstMarkedCursorValue.Count)
            {
                m_lstMarkedCursorValue[nIndex].m_dpCursorCoordValue = dp;
                m_lstMarkedCursorValue[nIndex].m_ipCursorPelsPosX = pos;
            }
        }
        #endregion Mark Arrow 关联函数

        public void SetDefaultCursorPos(int nLeft1,int nRight1,int nLeft2,int nRight2)
        {
            // Assigns the given data positions by cursor type. SINGLE uses nLeft1 only, DOUBLE
            // uses nLeft1 and nRight1, THREE adds nLeft2 as its third cursor, and FOUR uses all
            // four arguments. The one-cursor and no-cursor types listed first, such as PEAK and
            // DBL, are left unpositioned. The int arguments widen to long for SetCursorPos.
            switch (m_CursorType)
            {
                case CURSOR_TYPE.CURSOR_TYPE_NONE:
                case CURSOR_TYPE.CURSOR_TYPE_DBL:
                case CURSOR_TYPE.CURSOR_TYPE_PEAK:
                case CURSOR_TYPE.CURSOR_TYPE_PEAK_NEGATIVE:
                case CURSOR_TYPE.CURSOR_TYPE_SIDEFREQ:
                case CURSOR_TYPE.CURSOR_TYPE_BANDWIDTH:
                {
                    break;
                }
                case CURSOR_TYPE.CURSOR_TYPE_DOUBLE:
                {
                    SetCursorPos(0, nLeft1);
                    SetCursorPos(1, nRight1);
                    break;
                }
                case CURSOR_TYPE.CURSOR_TYPE_FOUR:
                {
                    SetCursorPos(0, nLeft1);
                    SetCursorPos(1, nRight1);
                    SetCursorPos(2, nLeft2);
                    SetCursorPos(3, nRight2);
                    break;
                }
                case CURSOR_TYPE.CURSOR_TYPE_SINGLE:
                {
                    SetCursorPos(0, nLeft1);
                    break;
                }
                case CURSOR_TYPE.CURSOR_TYPE_THREE:
                {
                    SetCursorPos(0, nLeft1);
                    SetCursorPos(1, nRight1);
                    SetCursorPos(2, nLeft2);
                    break;
                }
            }


        }
        public void SetSelectCursorPos(int nLeft1, int nRight1, int nLeft2, int nRight2)
        {
            // Uses the same argument mapping per type as the int overload of SetDefaultCursorPos,
            // but writes select data positions instead of cursor data positions.
            switch (m_CursorType)
            {
                case CURSOR_TYPE.CURSOR_TYPE_NONE:
                case CURSOR_TYPE.CURSOR_TYPE_DBL:
                case CURSOR_TYPE.CURSOR_TYPE_PEAK:
                case CURSOR_TYPE.CURSOR_TYPE_PEAK_NEGATIVE:
                case CURSOR_TYPE.CURSOR_TYPE_SIDEFREQ:
                case CURSOR_TYPE.CURSOR_TYPE_BANDWIDTH:
                    {
                        break;
                    }
                case CURSOR_TYPE.CURSOR_TYPE_DOUBLE:
                    {
                        SetSelectDataPos(0, nLeft1);
                        SetSelectDataPos(1, nRight1);
                        break;
                    }
                case CURSOR_TYPE.CURSOR_TYPE_FOUR:
                    {
                        SetSelectDataPos(0, nLeft1);
                        SetSelectDataPos(1, nRight1);
                        SetSelectDataPos(2, nLeft2);
                        SetSelectDataPos(3, nRight2);
                        break;
                    }
                case CURSOR_TYPE.CURSOR_TYPE_SINGLE:
                    {
                        SetSelectDataPos(0, nLeft1);
                        break;
                    }
                case CURSOR_TYPE.CURSOR_TYPE_THREE:
                    {
                        SetSelectDataPos(0, nLeft1);
                        SetSelectDataPos(1, nRight1);
                        SetSelectDataPos(2, nLeft2);
                        break;
                    }
            }
        }

        public void UseSelectPos(CURSOR cursor)
        {
            // Copies select data positions from another CURSOR for the indices that this
            // instance's type uses. The other instance's type is not checked, and GetSelectPos
            // supplies 0 for any index the other instance lacks.
            switch (m_CursorType)
            {
                case CURSOR_TYPE.CURSOR_TYPE_NONE:
                case CURSOR_TYPE.CURSOR_TYPE_DBL:
                case CURSOR_TYPE.CURSOR_TYPE_PEAK:
                case CURSOR_TYPE.CURSOR_TYPE_PEAK_NEGATIVE:
                case CURSOR_TYPE.CURSOR_TYPE_SIDEFREQ:
                case CURSOR_TYPE.CURSOR_TYPE_BANDWIDTH:
                    {
                        break;
                    }
                case CURSOR_TYPE.CURSOR_TYPE_DOUBLE:
                    {
                        SetSelectDataPos(0, cursor.GetSelectPos(0));
                        SetSelectDataPos(1, cursor.GetSelectPos(1));
                        break;
                    }
                case CURSOR_TYPE.CURSOR_TYPE_FOUR:
                    {
                        SetSelectDataPos(0, cursor.GetSelectPos(0));
                        SetSelectDataPos(1, cursor.GetSelectPos(1));
                        SetSelectDataPos(2, cursor.GetSelectPos(2));
                        SetSelectDataPos(3, cursor.GetSelectPos(3));
                        break;
                    }
                case CURSOR_TYPE.CURSOR_TYPE_SINGLE:
                    {
                        SetSelectDataPos(0, cursor.GetSelectPos(0));
                        break;
                    }
                case CURSOR_TYPE.CURSOR_TYPE_THREE:
                    {
                        SetSelectDataPos(0, cursor.GetSelectPos(0));
                        SetSelectDataPos(1, cursor.GetSelectPos(1));
                        SetSelectDataPos(2, cursor.GetSelectPos(2));
                        break;
                    }
            }
        }

        public void UseCursorPos(CURSOR cursor)
        {
            // Copies both cursor and select data positions, index by index, for the number of
            // cursors this instance's type uses. Pixel points, coordinate values and active flags
            // are not copied, so the hit-tests see the old pixel points until they are recomputed.
            switch (m_CursorType)
            {
                case CURSOR_TYPE.CURSOR_TYPE_NONE:
                case CURSOR_TYPE.CURSOR_TYPE_DBL:
                case CURSOR_TYPE.CURSOR_TYPE_PEAK:
                case CURSOR_TYPE.CURSOR_TYPE_PEAK_NEGATIVE:
                case CURSOR_TYPE.CURSOR_TYPE_SIDEFREQ:
                case CURSOR_TYPE.CURSOR_TYPE_BANDWIDTH:
                    {
                        break;
                    }
                case CURSOR_TYPE.CURSOR_TYPE_DOUBLE:
                    {
                        SetCursorPos(0, cursor.GetCursorPos(0));
                        SetSelectDataPos(0, cursor.GetSelectPos(0));
                        SetCursorPos(1, cursor.GetCursorPos(1));
                        SetSelectDataPos(1, cursor.GetSelectPos(1));
                        break;
                    }
                case CURSOR_TYPE.CURSOR_TYPE_FOUR:
                    {
                        SetCursorPos(0, cursor.GetCursorPos(0));
                        SetSelectDataPos(0, cursor.GetSelectPos(0));
                        SetCursorPos(1, cursor.GetCursorPos(1));
                        SetSelectDataPos(1, cursor.GetSelectPos(1));
                        SetCursorPos(2, cursor.GetCursorPos(2));
                        SetSelectDataPos(2, cursor.GetSelectPos(2));
                        SetCursorPos(3, cursor.GetCursorPos(3));
                        SetSelectDataPos(3, cursor.GetSelectPos(3));
                        break;
                    }
                case CURSOR_TYPE.CURSOR_TYPE_SINGLE:
                    {
                        SetCursorPos(0, cursor.GetCursorPos(0));
                        SetSelectDataPos(0, cursor.GetSelectPos(0));
                        break;
                    }
                case CURSOR_TYPE.CURSOR_TYPE_THREE:
                    {
                        SetCursorPos(0, cursor.GetCursorPos(0));
                        SetSelectDataPos(0, cursor.GetSelectPos(0));
                        SetCursorPos(1, cursor.GetCursorPos(1));
                        SetSelectDataPos(1, cursor.GetSelectPos(1));
                        SetCursorPos(2, cursor.GetCursorPos(2));
                        SetSelectDataPos(2, cursor.GetSelectPos(2));
                        break;
                    }
            }
        }

        /*  设置默认的 Cursor的位置
        */
        /// <summary>
        /// Set the default Cursor position
        /// </summary>
        public void SetDefaultCursorPos(long nTotalDataCount)
        {
            // Spreads the cursors across the data: THREE at the quarters, DOUBLE at the first and
            // third quarter, FOUR at the sixths. Multiplying before dividing keeps each result at
            // the exact integer floor. With 1000 data points, FOUR gets 166, 333, 666 and 833, and
            // THREE gets 250, 500 and 750. Unlike the int overload, this overload leaves SINGLE
            // unpositioned.
            switch (m_CursorType)
            {
                case CURSOR_TYPE.CURSOR_TYPE_NONE:
                case CURSOR_TYPE.CURSOR_TYPE_DBL:
                case CURSOR_TYPE.CURSOR_TYPE_PEAK:
                case CURSOR_TYPE.CURSOR_TYPE_PEAK_NEGATIVE:
                case CURSOR_TYPE.CURSOR_TYPE_SIDEFREQ:
                case CURSOR_TYPE.CURSOR_TYPE_BANDWIDTH:
                case CURSOR_TYPE.CURSOR_TYPE_SINGLE:
                    {
                        break;
                    }
                case CURSOR_TYPE.CURSOR_TYPE_THREE:
                    {
                        SetCursorPos(0, nTotalDataCount / 4);
                        SetCursorPos(1, nTotalDataCount / 2);
                        SetCursorPos(2, nTotalDataCount * 3 / 4);
                        break;
                    }
                case CURSOR_TYPE.CURSOR_TYPE_DOUBLE:
                    {
                        SetCursorPos(0, nTotalDataCount / 4);
                        SetCursorPos(1, nTotalDataCount * 3 / 4);
                        break;
                    }
                case CURSOR_TYPE.CURSOR_TYPE_FOUR:
                    {
                        SetCursorPos(0, nTotalDataCount / 6);
                        SetCursorPos(1, nTotalDataCount / 3);
                        SetCursorPos(2, nTotalDataCount * 2 / 3);
                        SetCursorPos(3, nTotalDataCount * 5 / 6);
                        break;
                    }
            }
        }

        /*  转化Cursor Type
        */
        /// <summary>
        /// Transforming the Cursor Type
        /// </summary>
        public void ChangeCursorType(CURSOR_TYPE CursorType)
        {
            int nNum;
            int i;
            List<CursorValue> cursors = new List<CursorValue>();
            CursorValue cursor;
            // The old entries are kept in a separate list before the cursor list is cleared, so
            // their select data positions can be carried over by index. The rebuild also runs when
            // the new type equals the current one.
            cursors.AddRange(m_lstCursorValue);
            m_CursorType = CursorType;
            m_lstCursorValue.Clear();
            // Cursor counts per type: NONE and BANDWIDTH get 0; SINGLE, DBL, PEAK, PEAK_NEGATIVE
            // and SIDEFREQ get 1; DOUBLE gets 2, THREE gets 3 and FOUR gets 4. Any value outside
            // these cases gets 0.
            switch (CursorType)
            {
                case CURSOR_TYPE.CURSOR_TYPE_NONE:
                case CURSOR_TYPE.CURSOR_TYPE_BANDWIDTH:
                    {
                        nNum = 0;
                        break;
                    }
                case CURSOR_TYPE.CURSOR_TYPE_SINGLE:
                case CURSOR_TYPE.CURSOR_TYPE_DBL:
                case CURSOR_TYPE.CURSOR_TYPE_PEAK:
                case CURSOR_TYPE.CURSOR_TYPE_PEAK_NEGATIVE:
                case CURSOR_TYPE.CURSOR_TYPE_SIDEFREQ:
                    {
                        nNum = 1;
                        break;
                    }
                case CURSOR_TYPE.CURSOR_TYPE_DOUBLE:
                    {
                        nNum = 2;
                        break;
                    }
                case CURSOR_TYPE.CURSOR_TYPE_THREE:
                    {
                        nNum = 3;
                        break;
                    }
                case CURSOR_TYPE.CURSOR_TYPE_FOUR:
                    {
                        nNum = 4;
                        break;
                    }
                default:
                    {
                        nNum = 0;
                        break;
                    }
            }

            // Every cursor is a fresh CursorValue, so data positions, pixel points and coordinates
            // are not carried over and must be set again after a type change. Only cursor 0 is
            // flagged active. For example, going from DOUBLE to FOUR keeps the select positions of
            // cursors 0 and 1, while cursors 2 and 3 hold whatever a new CursorValue holds.
            for (i = 0; i < nNum; i++)
            {
                cursor = new CursorValue();

                if (i == 0)
                {
                    cursor.m_bActiveCursor = true;
                }

                if (cursors.Count > i)
                {
                    cursor.m_nSelectDataPosX = cursors[i].m_nSelectDataPosX;
                }

                m_lstCursorValue.Add(cursor);
            }
        }

        /*  Copy CURSOR实例

            @param cursor Cursor
        */
        /// <summary>
        /// Copy CURSOR instance
        /// </summary>
        /// <param name="cursor">Cursor</param>
        public void CopyCursor(CURSOR cursor)
        {
            int i;
            List<CursorValue> cursors;
            CursorValue cur;

            // The current entries are kept aside so their select data positions survive the copy
            // by index. From the source, only the type, the active flags and the cursor data
            // positions are taken.
            if (m_lstCursorValue != null)
            {
                cursors = new List<CursorValue>();
                cursors.AddRange(m_lstCursorValue);
            }
            else
            {
                cursors = null;
            }

            m_CursorType = cursor.m_CursorType;

            m_lstCursorValue.Clear();

            for (i = 0; i < cursor.m_lstCursorValue.Count; i++)
            {
                cur = new CursorValue();
                cur.m_bActiveCursor = cursor.m_lstCursorValue[i].m_bActiveCursor;
                cur.m_nCursorDataPosX = cursor.m_lstCursorValue[i].m_nCursorDataPosX;

                // For example, copying a three-cursor source into an instance holding two cursors
                // keeps this instance's select positions for cursors 0 and 1 and sets 0 for cursor
                // 2.
                if (cursors != null && cursors.Count > i)
                {
                    cur.m_nSelectDataPosX = cursors[i].m_nSelectDataPosX;
                }
                else
                {
                    cur.m_nSelectDataPosX = 0; // 未指定
                }

                m_lstCursorValue.Add(cur);
            }

            // Mark
            m_lstMarkedCursorValue.Clear();

            // The marks are replaced by the Clone results of the source's marks, while the mark
            // list object itself stays this instance's own. m_dbDistortion and m_bUserSelect are
            // not copied.
            for (i = 0; i < cursor.m_lstMarkedCursorValue.Count; i++)
            {
                cur = cursor.m_lstMarkedCursorValue[i].Clone();
                m_lstMarkedCursorValue.Add(cur);
            }

        }
        #region 保存、加载 配置文件

        /*  加载XML格式的配置信息

            @param node XML结点
        */
        /// <summary>
        /// Load configuration information in XML format
        /// </summary>
        /// <param name="node">XML node</param>
        public void Load(XmlNode node)
        {
            int type = 0;
            int i;
            XmlNodeList nodes;
            int nValueSize;

            // The type is read first, and ChangeCursorType rebuilds the cursor list, so the number
            // of cursors comes from the type and not from the count of CursorValue nodes.
            ExtFun.GetValue(node, XML_CURSORTYPE, ref type);
            // An integer that names no known type falls into the default case of ChangeCursorType
            // and leaves zero cursors.
            ChangeCursorType((CURSOR_TYPE)type);

            nodes = node.SelectNodes("CursorValue");
            nValueSize = nodes.Count;

            // CursorValue nodes beyond the cursor count are ignored, and with fewer nodes the
            // remaining cursors keep what ChangeCursorType gave them. Nodes are paired with
            // cursors in document order, the same order in which Save writes them.
            if (nValueSize > m_lstCursorValue.Count)
            {
                nValueSize = m_lstCursorValue.Count;
            }

            for (i = 0; i < nValueSize; i++)
            {
                m_lstCursorValue[i].Load(nodes[i]);
            }
        }

        /*  保存XML格式的配置信息

            @param node XML结点
        */
        /// <summary>
        /// Save configuration information in XML format
        /// </summary>
        /// <param name="node">XML node</param>
        public void Save(XmlElement node)
        {
            int i;
            XmlElement subNode;

            // Writes the type first, then one CursorValue element per cursor in list order. The
            // marks, the backup list, m_dbDistortion and m_bUserSelect are not saved.
            ExtFun.AddChild(node, XML_CURSORTYPE, (int)m_CursorType);

            for (i = 0; i < m_lstCursorValue.Count; i++)
            {
                // The element is created through the node's owner document, because
                // XmlNode.AppendChild rejects nodes that belong to a different document.
                subNode = node.OwnerDocument.CreateElement("CursorValue");
                m_lstCursorValue[i].Save(subNode);
                node.AppendChild(subNode);
            }
        }
        #endregion 保存、加载 配置文件

        /// <summary>
        /// Get the Cursor types supported by the signal type and data type
        /// </summary>
        public static List<CURSOR_TYPE> GetSignalSupportCursorType(int nSignalType, int nDataType)
        {
            List<CURSOR_TYPE> cursorTypeList = new List<CURSOR_TYPE>();

            // Octave signals are checked before the switch and get only NONE and SINGLE, whatever
            // their numeric code.
            if(SIGNAL_TYPE.IsOctaveSignal(nSignalType))
            {
                cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_NONE);
                cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_SINGLE);

                return cursorTypeList;
            }

            // The case labels are numeric signal type codes, grouped by the cursor types they
            // allow, and every list begins with NONE and SINGLE. THREE and FOUR are offered only
            // for the wander data type in the default branch, and BANDWIDTH is never offered by
            // this method.
            switch (nSignalType)
            {
                case 11:
                case 12:
                {
                    cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_NONE);
                    cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_SINGLE);
                    cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_DOUBLE);
                    cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_PEAK);
                    cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_DBL);
                    cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_SIDEFREQ);

                    break;
                }
                case 168:
                case 169:
                {
                    cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_NONE);
                    cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_SINGLE);
                    cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_DOUBLE);
                    cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_PEAK);
                    cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_PEAK_NEGATIVE);
                    cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_DBL);

                    break;
                }
                case 20:
                case 21:
                case 22:
                case 23:
                case 24:
                case 25:
                case 28:
                case 38:
                case 135:
                case 173:
                case 193:
                {
                    cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_NONE);
                    cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_SINGLE);
                    cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_DOUBLE);
                    cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_PEAK);
                    cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_PEAK_NEGATIVE);
                    
                    break;
                }
                case 26:
                case 27:
                case 34:
                case 51:
                case 62:
                case 75:
                case 76:
                case 156:
                {
                    cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_NONE);
                    cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_SINGLE);
                    cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_DOUBLE);
                    cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_PEAK);
                    
                    break;
                }
                case 13:
                case 15:
                case 39:
                case 40:
                case 45:
                case 46:
                case 47:
                case 48:
                case 49:
                {
                    cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_NONE);
                    cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_SINGLE);
                    
                    break;
                }
                default:
                {
                    // Signal types not listed above fall back to the data type to choose their
                    // list.
                    switch (nDataType)
                    {
                        case (int) SignalShowData.DATA_TYPE_AMPL:
                        {
                            cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_NONE);
                            cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_SINGLE);
                            cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_PEAK);
                            break;
                        }
                        case (int) SignalShowData.DATA_TYPE_PHASE:
                        {
                            cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_NONE);
                            cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_SINGLE);
                            cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_DOUBLE);
                            cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_PEAK);
                            cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_PEAK_NEGATIVE);
                            break;
                        }
                        case (int) SignalShowData.DATA_TYPE_WANDER:
                        {
                            cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_NONE);
                            cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_SINGLE);
                            cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_DOUBLE);
                            cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_THREE);
                            cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_FOUR);
                            cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_PEAK);
                            cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_PEAK_NEGATIVE);
                            break;
                        }
                        default:
                        {
                            cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_NONE);
                            cursorTypeList.Add(CURSOR_TYPE.CURSOR_TYPE_SINGLE);
                            
                            break;
                        }
                    
                    }

                    break;
                }
            }

           
            // A new list is built on every call, so a caller may change the returned list without
            // affecting later calls.
            return cursorTypeList;
        }
    }
}
