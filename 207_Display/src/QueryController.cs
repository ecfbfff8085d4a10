/*
 * Answers numbered queries from the display about its plotted lines and shared display settings,
 * reading from a MiddleData object and a list of BaseLineController instances that callers hand in
 * through SetMiddleData and SetAllLineController before calling Query. Query switches on the
 * command's m_OperateID and writes its answer back into the same QueryCommand's m_wParam and often
 * m_lParam, replacing whatever input the caller placed there; its bool result only tells whether
 * an answer was produced. Many cases pick one line: the line whose area reports the command's
 * m_nLineIndex, or the first active line when that index is -1. Data-to-pixel and pixel-to-data
 * work goes through each line's pels and coordinate offers. Two private helpers turn data arrays
 * into screen points and extract peaks between two cursor positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;

using Display;
using Algorithm;

namespace Display
{
    /// <summary>
    /// Keeps only the references and rectangle handed in through its three setters. Query is
    /// virtual, so a derived controller can add operation IDs or change existing ones and fall back
    /// to this switch for the rest.
    /// </summary>
    public class QueryController
    {
        /// <summary>
        /// Shared display settings read by the cases that do not need a particular line, such as
        /// the line-detach flag, legend, thresholds and reference lines. It is null until
        /// SetMiddleData is called, so those cases would throw NullReferenceException before then.
        /// </summary>
        protected MiddleData m_MiddleData;
        /// <summary>
        /// Lines in display order. Index 0 serves as the reference line for the cases that take
        /// geometry, scale or pixel data from m_lstSingleLineController[0]. Nearly every case
        /// enumerates this list, so it must be set before Query is called.
        /// </summary>
        protected List<BaseLineController> m_lstSingleLineController;
        protected Rectangle m_Rect;
        public void SetMiddleData(MiddleData middledata)
        {
            m_MiddleData = middledata;
        }
        /// <summary>
        /// Stores the caller's list reference rather than a copy, so lines the caller later adds to
        /// or removes from that list are seen by the next Query.
        /// </summary>
        public void SetAllLineController(List<BaseLineController> listLineController)
        {
            m_lstSingleLineController = listLineController;
        }
        /// <summary>
        /// Rectangle is a struct, so the assignment copies it; later changes to the caller's
        /// variable do not reach m_Rect even though it is passed by ref.
        /// </summary>
        public void SetClientRect(ref Rectangle rect)
        {
            m_Rect = rect;
        }
        /// <summary>
        /// Looks up the answer for querycmd.m_OperateID and stores it in querycmd. IDs with no case
        /// return false and leave querycmd untouched. Several cases overwrite m_wParam with a
        /// default value even when they return false, so callers must check the return value before
        /// trusting m_wParam.
        /// </summary>
        public virtual bool Query(QueryCommand querycmd)
        {
            // Starts false so that unknown IDs and cases whose input guard fails report that no
            // answer was produced.
            bool bRet = false;
            // -1 means "use the first active line"; any other value selects the line whose area
            // reports that index. Case 39 alone treats it as a list position.
            int lineIndex = querycmd.m_nLineIndex;
            // Only case 113 uses this list.
            List<ReferenceLine> lstReferenceLine;

            switch (querycmd.m_OperateID)
            {
                // Collects signal identities from both axes of every line, active or not. A line
                // with signals on both axes adds two entries, X first and then Y; for example
                // three lines that each have only a Y signal give a list of three entries.
                case 0:
                    {
                        bRet = true;
                        List<Algorithm.SignalInfo> signallist = new List<Algorithm.SignalInfo>();
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            AxisDataCondition axisinfo = onelinecontroller.GetOriginDataCondition().m_XAxisDataCondition;
                            if (axisinfo.IsSignalExist())
                            {
                                // The SignalInfo is filled from the axis condition: type, run
                                // serial number, serial number and sample frequency.
                                Algorithm.SignalInfo myinfo = new Algorithm.SignalInfo(null);
                                myinfo.SignalType = axisinfo.m_nSignalType;
                                myinfo.RunSerialNumber = axisinfo.m_strRunSerialNumber;
                                myinfo.SerialNumber = axisinfo.m_strSerialNumber;
                                myinfo.SampleFreq = axisinfo.m_fltSampleFreq;
                                signallist.Add(myinfo);
                            }
                            axisinfo = onelinecontroller.GetOriginDataCondition().m_YAxisDataCondition;
                            if (axisinfo.IsSignalExist())
                            {
                                Algorithm.SignalInfo myinfo = new Algorithm.SignalInfo(null);
                                myinfo.SignalType = axisinfo.m_nSignalType;
                                myinfo.RunSerialNumber = axisinfo.m_strRunSerialNumber;
                                myinfo.SerialNumber = axisinfo.m_strSerialNumber;
                                myinfo.SampleFreq = axisinfo.m_fltSampleFreq;
                                signallist.Add(myinfo);
                            }
                        }
                        querycmd.m_wParam = signallist;
                    }
                    break;
                // Like case 0 but only for the first active line: inactive lines are skipped and
                // the break after the first active one ends the loop, so the list holds zero, one
                // or two entries. Sample frequency is not copied here, and only the Y entry gets
                // the run name.
                case 1:
                    {
                        bRet = true;
                        List<Algorithm.SignalInfo> signallist = new List<Algorithm.SignalInfo>();
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            if (!onelinecontroller.GetCondition().m_bActiveLine)
                                continue;
                            AxisDataCondition axisinfo = onelinecontroller.GetOriginDataCondition().m_XAxisDataCondition;
                            if (axisinfo.IsSignalExist())
                            {
                                Algorithm.SignalInfo myinfo = new Algorithm.SignalInfo(null);
                                myinfo.SignalType = axisinfo.m_nSignalType;
                                myinfo.RunSerialNumber = axisinfo.m_strRunSerialNumber;
                                myinfo.SerialNumber = axisinfo.m_strSerialNumber;
                                signallist.Add(myinfo);
                            }
                            axisinfo = onelinecontroller.GetOriginDataCondition().m_YAxisDataCondition;
                            if (axisinfo.IsSignalExist())
                            {
                                Algorithm.SignalInfo myinfo = new Algorithm.SignalInfo(null);
                                myinfo.SignalType = axisinfo.m_nSignalType;
                                myinfo.RunSerialNumber = axisinfo.m_strRunSerialNumber;
                                myinfo.SerialNumber = axisinfo.m_strSerialNumber;
                                myinfo.RunName = axisinfo.m_strRunName;
                                signallist.Add(myinfo);
                            }
                            // Reached only by the first active line, which ends the search.
                            break;
                        }
                        querycmd.m_wParam = signallist;
                    }
                    break;
                // Cases that copy a single MiddleData field, like this one, set bRet true without
                // looking at any line.
                case 2:
                    querycmd.m_wParam = m_MiddleData.m_nVertical;
                    bRet = true;
                    break;
                // Hit-tests a point against the plot area. It needs at least one line and a boxed
                // Point in m_wParam; otherwise bRet stays false and m_wParam keeps the caller's
                // input.
                case 3:
                    if (m_lstSingleLineController.Count > 0 && querycmd.m_wParam is Point)
                    {
                        bRet = true;
                        bool bContains = false;
                        // When lines are not detached they share one area, so the first line's
                        // area stands for all of them.
                        if (!m_MiddleData.m_bLineDetach)
                        {
                            SingleLineArea lineArea = m_lstSingleLineController[0].GetLineArea();
                            // m_FltPoint gives the area's top-left corner and the graph width and
                            // height give its size. Rectangle.Contains counts the left and top
                            // edges as inside but not the right and bottom edges.
                            Rectangle rect = new Rectangle(lineArea.m_FltPoint.X, lineArea.m_FltPoint.Y, lineArea.GetGraphWidth(), lineArea.GetGraphHeight());
                            bContains = rect.Contains((Point)querycmd.m_wParam);
                        }
                        else
                        {
                            // Detached lines each have their own area, so the point is tested
                            // against each one. Once bContains is true, the continue skips the
                            // remaining tests and the result stays true.
                            for (int i = 0; i < m_lstSingleLineController.Count; i++)
                            {
                                if (bContains)
                                    continue;
                                SingleLineArea lineArea = m_lstSingleLineController[i].GetLineArea();
                                Rectangle rect = new Rectangle(lineArea.m_FltPoint.X, lineArea.m_FltPoint.Y, lineArea.GetGraphWidth(), lineArea.GetGraphHeight());
                                bContains = rect.Contains((Point)querycmd.m_wParam);
                            }
                        }
                        // The Point input is replaced by the bool result.
                        querycmd.m_wParam = bContains;
                    }
                    break;
                // Returns the statistic-item flag array of the first active line. When no line is
                // active, m_wParam becomes null and bRet stays false.
                case 4:
                    {
                        bool[] aStatItem = null;
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            if (!onelinecontroller.GetCondition().m_bActiveLine)
                                continue;
                            bRet = true;
                            aStatItem = onelinecontroller.GetCondition().m_bStatItem;
                            break;
                        }
                        querycmd.m_wParam = aStatItem;
                    }
                    break;
                // Builds two parallel lists, values in m_wParam and Y-axis names in m_lParam, so
                // lstStatValue[k] belongs to lstName[k]. In detached mode every line is included,
                // otherwise only active lines are. The value taken is element 15 of each line's
                // m_fltStatValue.
                case 5:
                    {
                        List<double> lstStatValue = new List<double>();
                        List<string> lstName = new List<string>();
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            if (m_MiddleData.m_bLineDetach || onelinecontroller.GetCondition().m_bActiveLine)
                            {
                                lstStatValue.Add(onelinecontroller.GetInformation().m_fltStatValue[15]);
                                lstName.Add(onelinecontroller.GetOriginDataCondition().m_YAxisDataCondition.m_strName);
                            }
                        }
                        querycmd.m_wParam = lstStatValue;
                        querycmd.m_lParam = lstName;
                        bRet = true;
                    }
                    break;
                case 6:
                    {
                        bRet = true;
                        List<Algorithm.SignalInfo> signallist = new List<Algorithm.SignalInfo>();
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            AxisDataCondition axisinfo = onelinecontroller.GetOriginDataCondition().m_XAxisDataCondition;
                            if (axisinfo.m_strSourceSignalSerialNumber != "")
                            {
                                Algorithm.SignalInfo myinfo = new Algorithm.SignalInfo(null);
                                myinfo.SignalType = axisinfo.m_nSourceSignalType;
                                myinfo.RunSerialNumber = axisinfo.m_strRunSerialNumber;
                                myinfo.SerialNumber = axisinfo.m_strSourceSignalSerialNumber;
                                signallist.Add(myinfo);
                            }
                            axisinfo = onelinecontroller.GetOriginDataCondition().m_YAxisDataCondition;
                            if (axisinfo.m_strSourceSignalSerialNumber != "")
                            {
                                Algorithm.SignalInfo myinfo = new Algorithm.SignalInfo(null);
                                myinfo.SignalType = axisinfo.m_nSourceSignalType;
                                myinfo.RunSerialNumber = axisinfo.m_strRunSerialNumber;
                                myinfo.SerialNumber = axisinfo.m_strSourceSignalSerialNumber;
                                signallist.Add(myinfo);
                            }
                        }
                        querycmd.m_wParam = signallist;
                    }
                    break;
                // Returns the source signal behind the Y axis of one selected line. An empty
                // SignalInfo is written even when nothing matches, so the return value tells the
                // two cases apart.
                case 7:
                    {
                        Algorithm.SignalInfo sourceinfo = new Algorithm.SignalInfo(null);
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            // Line selection shared by many cases below. With lineIndex -1 the
                            // first active line is taken; otherwise the first line whose area
                            // index equals lineIndex is taken, active or not. For example
                            // lineIndex 2 picks the line whose GetLineIndex() returns 2 even when
                            // another line is the active one.
                            if (lineIndex != -1 ? onelinecontroller.GetLineArea().GetLineIndex() != lineIndex : !onelinecontroller.GetCondition().m_bActiveLine)
                                continue;
                            AxisDataCondition axisinfo = onelinecontroller.GetOriginDataCondition().m_YAxisDataCondition;
                            // A selected line without a source serial number still ends the search
                            // with bRet true, but sourceinfo stays empty.
                            if (axisinfo.m_strSourceSignalSerialNumber != "")
                            {
                                sourceinfo.SignalType = axisinfo.m_nSourceSignalType;
                                sourceinfo.RunSerialNumber = axisinfo.m_strRunSerialNumber;
                                sourceinfo.SerialNumber = axisinfo.m_strSourceSignalSerialNumber;
                            }
                            bRet = true;
                            break;
                        }
                        querycmd.m_wParam = sourceinfo;
                    }
                    break;
                // Y scale type of the selected line. When no line matches, the enum's default
                // value is written and bRet stays false; case 9 does the same for the X scale.
                case 8:
                    {
                        SCALE_TYPE scaleType = default(SCALE_TYPE);
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            if (lineIndex != -1 ? onelinecontroller.GetLineArea().GetLineIndex() != lineIndex : !onelinecontroller.GetCondition().m_bActiveLine)
                                continue;
                            bRet = true;
                            scaleType = onelinecontroller.GetCondition().m_Scale.m_nYScaleType;
                            break;
                        }
                        querycmd.m_wParam = scaleType;
                    }
                    break;
                case 9:
                    {
                        SCALE_TYPE scaleType = default(SCALE_TYPE);
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            if (lineIndex != -1 ? onelinecontroller.GetLineArea().GetLineIndex() != lineIndex : !onelinecontroller.GetCondition().m_bActiveLine)
                                continue;
                            bRet = true;
                            scaleType = onelinecontroller.GetCondition().m_Scale.m_nXScaleType;
                            break;
                        }
                        querycmd.m_wParam = scaleType;
                    }
                    break;
                case 10:
                    querycmd.m_wParam = m_MiddleData.m_bLineDetach;
                    bRet = true;
                    break;
                case 11:
                    querycmd.m_wParam = m_MiddleData.m_bSameYCoord;
                    bRet = true;
                    break;
                case 12:
                    querycmd.m_wParam = m_MiddleData.m_bSameXCoord;
                    bRet = true;
                    break;
                // Cases 13, 14, 15 and 17 hand back the selected line's X or Y type and
                // calculation type as plain ints, with 0 when no line matches.
                case 13:
                    {
                        int nXType = 0;
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            if (lineIndex != -1 ? onelinecontroller.GetLineArea().GetLineIndex() != lineIndex : !onelinecontroller.GetCondition().m_bActiveLine)
                                continue;
                            bRet = true;
                            nXType = (int)onelinecontroller.GetCondition().m_nXType;
                            break;
                        }
                        querycmd.m_wParam = nXType;
                    }
                    break;
                case 14:
                    {
                        int nYType = 0;
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            if (lineIndex != -1 ? onelinecontroller.GetLineArea().GetLineIndex() != lineIndex : !onelinecontroller.GetCondition().m_bActiveLine)
                                continue;
                            bRet = true;
                            nYType = (int)onelinecontroller.GetCondition().m_nYType;
                            break;
                        }
                        querycmd.m_wParam = nYType;
                    }
                    break;
                case 15:
                    {
                        int nXCalType = 0;
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            if (lineIndex != -1 ? onelinecontroller.GetLineArea().GetLineIndex() != lineIndex : !onelinecontroller.GetCondition().m_bActiveLine)
                                continue;
                            bRet = true;
                            nXCalType = (int)onelinecontroller.GetCondition().m_nXCalType;
                            break;
                        }
                        querycmd.m_wParam = nXCalType;
                    }
                    break;
                // Unlike its neighbours, this case ignores lineIndex and reads only the first
                // active line.
                case 16:
                    {
                        AXISX_FORMAT_TYPE xEditType = default(AXISX_FORMAT_TYPE);
                        foreach (BaseLineController linecontroller in m_lstSingleLineController)
                        {
                            if (!linecontroller.GetCondition().m_bActiveLine)
                                continue;
                            bRet = true;
                            xEditType = linecontroller.GetCondition().m_nXEditType;
                            break;
                        }
                        querycmd.m_wParam = xEditType;
                    }
                    break;
                case 17:
                    {
                        int nYCalType = 0;
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            if (lineIndex != -1 ? onelinecontroller.GetLineArea().GetLineIndex() != lineIndex : !onelinecontroller.GetCondition().m_bActiveLine)
                                continue;
                            bRet = true;
                            nYCalType = (int)onelinecontroller.GetCondition().m_nYCalType;
                            break;
                        }
                        querycmd.m_wParam = nYCalType;
                    }
                    break;
                // Cursor type of the selected line as an int, with 0 and bRet false when no line
                // matches.
                case 18:
                    {
                        int nCursorType = 0;
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            if (lineIndex != -1 ? onelinecontroller.GetLineArea().GetLineIndex() != lineIndex : !onelinecontroller.GetCondition().m_bActiveLine)
                                continue;
                            bRet = true;
                            nCursorType = (int)onelinecontroller.GetCursor().GetCursorType();
                            break;
                        }
                        querycmd.m_wParam = nCursorType;
                    }
                    break;
                // Hands back the object returned by the selected line's GetCursor, so a caller
                // works on that line's cursor. When no line matches, m_wParam becomes null.
                case 19:
                    {
                        CURSOR cursor = null;
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            if (lineIndex != -1 ? onelinecontroller.GetLineArea().GetLineIndex() != lineIndex : !onelinecontroller.GetCondition().m_bActiveLine)
                                continue;
                            bRet = true;
                            cursor = onelinecontroller.GetCursor();
                            break;
                        }
                        querycmd.m_wParam = cursor;
                    }
                    break;
                // Cases 20 and 21 return the selected line's X and Y digit counts, with 0 when no
                // line matches.
                case 20:
                    {
                        int nDigitsX = 0;
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            if (lineIndex != -1 ? onelinecontroller.GetLineArea().GetLineIndex() != lineIndex : !onelinecontroller.GetCondition().m_bActiveLine)
                                continue;
                            bRet = true;
                            nDigitsX = onelinecontroller.GetCondition().m_nDigitsX;
                            break;
                        }
                        querycmd.m_wParam = nDigitsX;
                    }
                    break;
                case 21:
                    {
                        int nDigitsY = 0;
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            if (lineIndex != -1 ? onelinecontroller.GetLineArea().GetLineIndex() != lineIndex : !onelinecontroller.GetCondition().m_bActiveLine)
                                continue;
                            bRet = true;
                            nDigitsY = onelinecontroller.GetCondition().m_nDigitsY;
                            break;
                        }
                        querycmd.m_wParam = nDigitsY;
                    }
                    break;
                case 22:
                    bRet = true;
                    querycmd.m_wParam = m_MiddleData.m_dbNormValue;
                    break;
                // Defaults to 1 rather than 0 when no line matches, and bRet then stays false.
                case 23:
                    {
                        double dbDelta = 1d;
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            if (lineIndex != -1 ? onelinecontroller.GetLineArea().GetLineIndex() != lineIndex : !onelinecontroller.GetCondition().m_bActiveLine)
                                continue;
                            bRet = true;
                            dbDelta = onelinecontroller.GetLineCoordData().m_dbDelta;
                            break;
                        }
                        querycmd.m_wParam = dbDelta;
                    }
                    break;
                // Cases 24 and 25 default to true when no line matches, so a false value in
                // m_wParam always comes from a selected line.
                case 24:
                    {
                        bool bShowEventMark = true;
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            if (lineIndex != -1 ? onelinecontroller.GetLineArea().GetLineIndex() != lineIndex : !onelinecontroller.GetCondition().m_bActiveLine)
                                continue;
                            bRet = true;
                            bShowEventMark = onelinecontroller.GetCondition().m_bShowEventMark;
                            break;
                        }
                        querycmd.m_wParam = bShowEventMark;
                    }
                    break;
                case 25:
                    {
                        bool bGrid = true;
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            if (lineIndex != -1 ? onelinecontroller.GetLineArea().GetLineIndex() != lineIndex : !onelinecontroller.GetCondition().m_bActiveLine)
                                continue;
                            bRet = true;
                            bGrid = onelinecontroller.GetCondition().m_bGrid;
                            break;
                        }
                        querycmd.m_wParam = bGrid;
                    }
                    break;
                // Peak-list flag of the first active line; lineIndex plays no part here or in the
                // peak count of case 27.
                case 26:
                    {
                        bool bPeakList = false;
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            if (!onelinecontroller.GetCondition().m_bActiveLine)
                                continue;
                            bRet = true;
                            bPeakList = onelinecontroller.GetCondition().m_bPeakList;
                            break;
                        }
                        querycmd.m_wParam = bPeakList;
                    }
                    break;
                case 27:
                    {
                        int nPeakCount = 0;
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            if (!onelinecontroller.GetCondition().m_bActiveLine)
                                continue;
                            bRet = true;
                            nPeakCount = onelinecontroller.GetCondition().m_nPeakCount;
                            break;
                        }
                        querycmd.m_wParam = nPeakCount;
                    }
                    break;
                // Sample frequency of the first active line's Y axis, 0 when none is active.
                case 31:
                    {
                        float fSampleFreq = 0f;
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            if (!onelinecontroller.GetCondition().m_bActiveLine)
                                continue;
                            bRet = true;
                            fSampleFreq = onelinecontroller.GetOriginDataCondition().m_YAxisDataCondition.m_fltSampleFreq;
                            break;
                        }
                        querycmd.m_wParam = fSampleFreq;
                    }
                    break;
                // This loop has no break, so when several lines are active the position of the
                // last one ends up in m_wParam. With no active line, m_wParam keeps the caller's
                // value and bRet stays false.
                case 34:
                    foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                    {
                        if (!onelinecontroller.GetCondition().m_bActiveLine)
                            continue;
                        bRet = true;
                        querycmd.m_wParam = onelinecontroller.GetOriginDataCondition().m_Position;
                    }
                    break;
                // Builds a new Signal for each line, active or not, holding the data currently on
                // screen. Block index, start position and count come from the line's m_Position.
                // Frequency, block size, data type, signal type, name and unit are copied from its
                // conditions.
                case 35:
                    {
                        List<Algorithm.Signal> lstSignal = new List<Algorithm.Signal>();
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            Algorithm.Signal signal = new Algorithm.Signal();
                            OriginDataCondition origin = onelinecontroller.GetOriginDataCondition();
                            int nBlockIndex = origin.m_Position.BlockIndex;
                            long nStartPos = origin.m_Position.ScreenStartPos;
                            int nDataCount = (int)origin.m_Position.ScreenDataCount;
                            int nBlockSize = origin.m_YAxisDataCondition.m_nAnalysisBlockSize;
                            signal.SetSampleFreq(origin.m_YAxisDataCondition.m_fltSampleFreq, 1);
                            signal.SetAnalysisBlockSize(nBlockSize);
                            signal.SetDataBuffer(new Algorithm.DataBuffer(onelinecontroller.GetCondition().m_YDataType));
                            signal.GetAttri().m_IsRealTime = true;
                            signal.SetSignalType(onelinecontroller.GetCondition().m_YSignalType);
                            signal.ChangeSignalName(origin.m_YAxisDataCondition.m_strName);
                            signal.GetAttri().m_DataUnit = origin.m_YAxisDataCondition.m_strUnit;

                            float[] aXData = null;
                            float[] aYData = null;
                            // The Y data type decides how samples are loaded. Types 0, 2 and 1
                            // each read differently below. Any other type leaves the new signal's
                            // buffer empty, but the signal is still added to the list.
                            int nDataType = onelinecontroller.GetCondition().m_YDataType;
                            if (nDataType == 0)
                            {
                                // The count returned by GetData, not the requested nDataCount,
                                // decides how many samples are saved.
                                long nCount = onelinecontroller.GetCoordDataOffer().m_CalCoordDataY.GetData(nBlockIndex, nStartPos, nDataCount, ref aYData, ref aXData, false, false);
                                signal.SaveSerialDataToBuffer(nBlockIndex, nStartPos, (int)nCount, aYData, 0, true);
                            }
                            else if (nDataType == 2)
                            {
                                // Same on-screen range as type 0 but with the first flag set. Each
                                // returned (Y, X) pair is saved as its own record in block
                                // nBlockIndex.
                                long nCount = onelinecontroller.GetCoordDataOffer().m_CalCoordDataY.GetData(nBlockIndex, nStartPos, nDataCount, ref aYData, ref aXData, true, false);
                                for (int i = 0; i < nCount; i++)
                                {
                                    signal.SaveStatDataToBuffer(nBlockIndex, 0, aYData[i], aXData[i], null, true);
                                }
                            }
                            else if (nDataType == 1)
                            {
                                // Reads one whole analysis block starting at offset 0, ignoring
                                // the on-screen start and count.
                                long nCount = onelinecontroller.GetCoordDataOffer().m_CalCoordDataY.GetBlockData(nBlockIndex, 0, nBlockSize, out aYData, out aXData, false);
                                signal.SaveBlockDataToBuffer(nBlockIndex, (int)nCount, aYData, aXData, true, false);
                            }
                            lstSignal.Add(signal);
                        }
                        bRet = true;
                        querycmd.m_wParam = lstSignal;
                    }
                    break;
                // Converts a drag from ptStart to ptEnd into data terms using the first line's
                // scales. m_wParam becomes the data-position difference (end minus start) as an
                // int, and m_lParam becomes the Y-value difference as a float. Both parameters
                // must hold Points on entry.
                case 36:
                    if (m_lstSingleLineController.Count > 0 && querycmd.m_wParam is Point && querycmd.m_lParam is Point)
                    {
                        bRet = true;
                        BaseLineController line = m_lstSingleLineController[0];
                        Point ptStart = (Point)querycmd.m_wParam;
                        Point ptEnd = (Point)querycmd.m_lParam;
                        long nStartPos = line.GetPelsDataOffer().m_CalXPels.GetDataPositionFromPels(ptStart.X, ptStart.Y);
                        long nEndPos = line.GetPelsDataOffer().m_CalXPels.GetDataPositionFromPels(ptEnd.X, ptEnd.Y);
                        querycmd.m_wParam = (int)(nEndPos - nStartPos);
                        double dbStartY = 0d;
                        double dbEndY = 0d;
                        line.GetPelsDataOffer().m_CalYPels.GetValueFromPels(ptStart.Y, out dbStartY);
                        line.GetPelsDataOffer().m_CalYPels.GetValueFromPels(ptEnd.Y, out dbEndY);
                        querycmd.m_lParam = (float)(dbEndY - dbStartY);
                    }
                    break;
                // Converts paired X/Y data arrays to screen points on the first line's scales
                // through GetIPOS. When the array lengths differ or the arrays are empty, bRet
                // stays false and m_wParam keeps the input array.
                case 37:
                    if (m_lstSingleLineController.Count > 0 && querycmd.m_wParam is float[] && querycmd.m_lParam is float[])
                    {
                        float[] fnXData = (float[])querycmd.m_wParam;
                        float[] fnYData = (float[])querycmd.m_lParam;
                        Point[] pts = null;
                        if (GetIPOS(m_lstSingleLineController[0], fnXData, fnYData, out pts))
                        {
                            bRet = true;
                            querycmd.m_wParam = pts;
                        }
                    }
                    break;
                // Hit-tests against the first line's drawn polyline. Its pixel points are joined
                // into a GraphicsPath, and IsOutlineVisible checks whether the mouse falls inside
                // the stroke of a 6-pixel-wide pen, which is about 3 pixels either side of a
                // segment.
                case 38:
                    if (m_lstSingleLineController.Count > 0 && querycmd.m_wParam is Point)
                    {
                        bRet = true;
                        bool bOnLine = false;
                        Point ptMouse = (Point)querycmd.m_wParam;
                        Point[] aLinePels = m_lstSingleLineController[0].GetPelsPosition().m_aLinePelsData;
                        // A line with no pixel data yields false rather than an error.
                        if (aLinePels != null && aLinePels.Length > 0)
                        {
                            Point[] aPoints = new Point[aLinePels.Length];
                            GraphicsPath path = new GraphicsPath();
                            for (int i = 0; i < aLinePels.Length; i++)
                            {
                                aPoints[i] = new Point(aLinePels[i].X, aLinePels[i].Y);
                            }
                            path.AddLines(aPoints);
                            bOnLine = path.IsOutlineVisible(ptMouse, new Pen(Color.Black, 6f));
                        }
                        querycmd.m_wParam = bOnLine;
                    }
                    break;
                // Here lineIndex is a position in the list, not an area index, and it must lie
                // inside the list bounds. m_lParam packs style and weight as style*10+bold; for
                // example style 2 with bold 3 gives 23. A bold value of 10 or more would spill
                // into the tens digit.
                case 39:
                    if (lineIndex >= 0 && lineIndex < m_lstSingleLineController.Count)
                    {
                        GraphAttribute attribute = m_lstSingleLineController[lineIndex].GetGraphAttribute();
                        querycmd.m_wParam = attribute.GetLineColor();
                        int m_nLineStyle = attribute.m_LineStyle;
                        int m_nBoldLine = attribute.m_BoldLine;
                        querycmd.m_lParam = m_nLineStyle * 10 + m_nBoldLine;
                        bRet = true;
                    }
                    break;
                // m_wParam must hold a bool on entry. true looks for an active note of type 1 and
                // false for an active note of type 0. The answer replaces the bool with whether
                // such a note exists on the selected line. When no line matches, bRet stays false
                // and the input bool remains.
                case 41:
                    {
                        BaseLineController noteLine = null;
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            if (lineIndex != -1 ? onelinecontroller.GetLineArea().GetLineIndex() != lineIndex : !onelinecontroller.GetCondition().m_bActiveLine)
                                continue;
                            noteLine = onelinecontroller;
                            break;
                        }
                        if (noteLine != null)
                        {
                            bRet = true;
                            Algorithm.NoteMark findNote = null;
                            // The unboxing cast throws InvalidCastException when m_wParam holds
                            // anything but a bool.
                            Algorithm.NOTE_TYPE noteType = (bool)querycmd.m_wParam ? (Algorithm.NOTE_TYPE)1 : 0;
                            foreach (Algorithm.NoteMark note in noteLine.GetNoteList())
                            {
                                if (note.m_bActive && note.m_NoteType == noteType)
                                {
                                    findNote = note;
                                    break;
                                }
                            }
                            querycmd.m_wParam = findNote != null;
                        }
                    }
                    break;
                // Cases 42 and 43 write the selected line's side-frequency and harmonic counts.
                // Only a matching line changes m_wParam or bRet.
                case 42:
                    {
                        BaseLineController line = null;
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            if (lineIndex != -1 ? onelinecontroller.GetLineArea().GetLineIndex() != lineIndex : !onelinecontroller.GetCondition().m_bActiveLine)
                                continue;
                            line = onelinecontroller;
                            break;
                        }
                        if (line != null)
                        {
                            querycmd.m_wParam = line.GetCondition().m_nSideFreqCount;
                            bRet = true;
                        }
                    }
                    break;
                case 43:
                    {
                        BaseLineController line = null;
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            if (lineIndex != -1 ? onelinecontroller.GetLineArea().GetLineIndex() != lineIndex : !onelinecontroller.GetCondition().m_bActiveLine)
                                continue;
                            line = onelinecontroller;
                            break;
                        }
                        if (line != null)
                        {
                            bRet = true;
                            querycmd.m_wParam = line.GetCondition().m_nHarmonicCount;
                        }
                    }
                    break;
                // Converts a pixel X, passed as a boxed int in m_wParam, to a data X on the line
                // whose area index equals lineIndex; -1 does not fall back to the active line
                // here. The loop stops at that line whether or not the conversion succeeds, and on
                // failure m_wParam still holds the pixel. Case 45 does the same for Y.
                case 44:
                    {
                        int xPos = (int)querycmd.m_wParam;
                        double dbX = 0d;
                        foreach (BaseLineController linecontroller in m_lstSingleLineController)
                        {
                            if (linecontroller.GetLineArea().GetLineIndex() != lineIndex)
                                continue;
                            if (linecontroller.GetCalXPels().GetXValueFromPels(xPos, out dbX))
                            {
                                bRet = true;
                                querycmd.m_wParam = dbX;
                            }
                            break;
                        }
                    }
                    break;
                case 45:
                    {
                        int yPos = (int)querycmd.m_wParam;
                        double dbY = 0d;
                        foreach (BaseLineController linecontroller in m_lstSingleLineController)
                        {
                            if (linecontroller.GetLineArea().GetLineIndex() != lineIndex)
                                continue;
                            if (linecontroller.GetCalYPels().GetValueFromPels(yPos, out dbY))
                            {
                                bRet = true;
                                querycmd.m_wParam = dbY;
                            }
                            break;
                        }
                    }
                    break;
                // Writes the minimum to m_wParam and the maximum to m_lParam from the first line's
                // single-line scale. An empty list returns false with both parameters untouched;
                // case 47 does the same for X.
                case 46:
                    if (m_lstSingleLineController.Count <= 0)
                    {
                        break;
                    }
                    querycmd.m_wParam = m_lstSingleLineController[0].GetCondition().m_Scale.m_dbSingleMinY;
                    querycmd.m_lParam = m_lstSingleLineController[0].GetCondition().m_Scale.m_dbSingleMaxY;
                    bRet = true;
                    break;
                case 47:
                    if (m_lstSingleLineController.Count <= 0)
                    {
                        break;
                    }
                    querycmd.m_wParam = m_lstSingleLineController[0].GetCondition().m_Scale.m_dbSingleMinX;
                    querycmd.m_lParam = m_lstSingleLineController[0].GetCondition().m_Scale.m_dbSingleMaxX;
                    bRet = true;
                    break;
                case 48:
                    bRet = true;
                    querycmd.m_wParam = m_MiddleData.m_DBRefMeterage;
                    break;
                // Considers only lines whose Y signal type is 40 or 38 and reads cycle-machine
                // settings from the first such line. Cases 76 and 77 follow the same pattern for
                // other fields. With no such line, m_wParam is left as passed in.
                case 73:
                    foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                    {
                        int nSignalType = onelinecontroller.GetCondition().m_YSignalType;
                        if (nSignalType == 40 || nSignalType == 38)
                        {
                            bRet = true;
                            querycmd.m_wParam = onelinecontroller.GetCondition().m_CycleMachine.m_nShowOrderIndex;
                            break;
                        }
                    }
                    break;
                case 76:
                    foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                    {
                        int nSignalType = onelinecontroller.GetCondition().m_YSignalType;
                        if (nSignalType == 40 || nSignalType == 38)
                        {
                            bRet = true;
                            querycmd.m_wParam = onelinecontroller.GetCondition().m_CycleMachine.m_nOrderUp;
                            break;
                        }
                    }
                    break;
                case 77:
                    foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                    {
                        int nSignalType = onelinecontroller.GetCondition().m_YSignalType;
                        if (nSignalType == 40 || nSignalType == 38)
                        {
                            bRet = true;
                            querycmd.m_wParam = onelinecontroller.GetCondition().m_CycleMachine.m_nCyclesNormal;
                            break;
                        }
                    }
                    break;
                // Writes the selected line's Y signal type to m_wParam and its data type to
                // m_lParam, both 0 when no line matches.
                case 81:
                    {
                        int nSignalType = 0;
                        int nDataType = 0;
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            if (lineIndex != -1 ? onelinecontroller.GetLineArea().GetLineIndex() != lineIndex : !onelinecontroller.GetCondition().m_bActiveLine)
                                continue;
                            bRet = true;
                            nSignalType = onelinecontroller.GetCondition().m_YSignalType;
                            nDataType = onelinecontroller.GetCondition().m_YDataType;
                            break;
                        }
                        querycmd.m_wParam = nSignalType;
                        querycmd.m_lParam = nDataType;
                    }
                    break;
                // Finds a line whose Y-axis serial number equals the string in m_wParam and
                // returns that axis's ChatSignal. A null, empty or non-string m_wParam returns
                // false at once, since the as cast yields null for non-strings.
                case 84:
                    {
                        string strSerialNumber = querycmd.m_wParam as string;
                        if (string.IsNullOrEmpty(strSerialNumber))
                        {
                            break;
                        }
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            AxisDataCondition axisinfo = onelinecontroller.GetOriginDataCondition().m_YAxisDataCondition;
                            if (axisinfo.m_strSerialNumber == strSerialNumber)
                            {
                                bRet = true;
                                querycmd.m_wParam = axisinfo.ChatSignal;
                                break;
                            }
                        }
                    }
                    break;
                // Proximity test across all lines. m_wParam must hold a Point, because the
                // unboxing cast throws otherwise. A point counts as near when its squared distance
                // to some pixel of a line is below the square of three times that line's bold
                // value. For example bold 2 gives radius 6, and a point offset by (3,4) gives
                // 9+16-36 < 0, so it is near.
                case 85:
                    {
                        Point pt = (Point)querycmd.m_wParam;
                        bool bNearLine = false;
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            if (onelinecontroller == null)
                                continue;
                            int nRadius = onelinecontroller.GetGraphAttribute().m_BoldLine * 3;
                            Point[] aLinePels = onelinecontroller.GetPelsPosition().m_aLinePelsData;
                            if (aLinePels == null || aLinePels.Length == 0)
                                continue;
                            for (int i = 0; i < aLinePels.Length; i++)
                            {
                                int dx = pt.X - aLinePels[i].X;
                                int dy = pt.Y - aLinePels[i].Y;
                                // Comparing squared distances avoids a square root. The test is
                                // strict, so a point exactly on the radius is not near, and a bold
                                // value of 0 can never match.
                                if (Math.Pow(dx, 2d) + Math.Pow(dy, 2d) - Math.Pow(nRadius, 2d) < 0d)
                                {
                                    bNearLine = true;
                                    break;
                                }
                            }
                            if (bNearLine)
                                break;
                        }
                        bRet = true;
                        querycmd.m_wParam = bNearLine;
                    }
                    break;
                // Bold value of the first non-null line in the list.
                case 87:
                    foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                    {
                        if (onelinecontroller == null)
                            continue;
                        bRet = true;
                        querycmd.m_wParam = onelinecontroller.GetGraphAttribute().m_BoldLine;
                        break;
                    }
                    break;
                // Like case 37 but for the lines whose Y axis has the IsStableIndex parameter set
                // to true. Lines lacking that parameter are skipped. Each successful conversion
                // adds one Point[] to the returned list, in line order.
                case 89:
                    if (m_lstSingleLineController.Count > 0 && querycmd.m_wParam is float[] && querycmd.m_lParam is float[])
                    {
                        float[] fnXData = querycmd.m_wParam as float[];
                        float[] fnYData = querycmd.m_lParam as float[];
                        bool bLineDetach = m_MiddleData.m_bLineDetach;
                        List<Point[]> lstPels = new List<Point[]>();
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            if (onelinecontroller == null)
                                continue;
                            AxisDataCondition axisinfo = onelinecontroller.GetOriginDataCondition().m_YAxisDataCondition;
                            object objValue;
                            if (!axisinfo.GetParamValue("IsStableIndex", out objValue))
                                continue;
                            // The unboxing cast assumes the parameter value is a bool.
                            if (!(bool)objValue)
                                continue;
                            Point[] pts = null;
                            if (GetIPOS(onelinecontroller, fnXData, fnYData, out pts))
                            {
                                bRet = true;
                                lstPels.Add(pts);
                            }
                            // When lines are not detached, only the first qualifying line is
                            // converted, because it reaches this break right after its own
                            // conversion attempt.
                            if (!bLineDetach)
                                break;
                        }
                        querycmd.m_wParam = lstPels;
                    }
                    break;
                // Answers true when some line with Y data type 0 has m_bContinueSample false.
                // Lines of other data types are not considered, and an empty list yields false.
                case 90:
                    {
                        bool bNotContinue = false;
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            if (onelinecontroller.GetCondition().m_YDataType != 0)
                                continue;
                            if (onelinecontroller.GetOriginDataCondition().m_YAxisDataCondition.m_bContinueSample)
                                continue;
                            bNotContinue = true;
                            break;
                        }
                        bRet = true;
                        querycmd.m_wParam = bNotContinue;
                    }
                    break;
                case 91:
                    bRet = true;
                    querycmd.m_wParam = this.m_MiddleData.m_bShowTrigZero;
                    break;
                case 92:
                    bRet = true;
                    querycmd.m_wParam = m_MiddleData.m_bLegend;
                    break;
                case 93:
                    bRet = true;
                    querycmd.m_wParam = m_MiddleData.m_bShowRunName;
                    break;
                case 94:
                    {
                        CURSOR cursor = querycmd.m_wParam as CURSOR;
                        if (cursor != null && cursor.GetCursorCount() == 2 && querycmd.m_lParam is float)
                        {
                            querycmd.m_wParam = GetCursorPeakList(cursor.GetCursorPos(0), cursor.GetCursorPos(1), (float)querycmd.m_lParam);
                            bRet = true;
                        }
                    }
                    break;
                case 95:
                    bRet = true;
                    querycmd.m_wParam = m_MiddleData.m_bShowDetail;
                    break;
                case 96:
                    bRet = true;
                    querycmd.m_wParam = m_MiddleData.m_bShowUnit;
                    break;
                case 97:
                    bRet = true;
                    querycmd.m_wParam = m_MiddleData.m_bShowZeroScale;
                    break;
                case 98:
                    bRet = true;
                    querycmd.m_wParam = m_MiddleData.m_bShowYellowLine;
                    break;
                case 99:
                    bRet = true;
                    querycmd.m_wParam = m_MiddleData.m_bXYLoadAllData;
                    break;
                case 100:
                    bRet = true;
                    querycmd.m_wParam = m_MiddleData.m_bContinueDraw;
                    break;
                // Sets m_wParam to true when an active line's Y signal exists and has type 100.
                // Otherwise m_wParam keeps the caller's value, so whatever was passed in comes
                // back when no such line exists. bRet is true either way.
                case 101:
                    bRet = true;
                    foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                    {
                        if (!onelinecontroller.GetCondition().m_bActiveLine)
                            continue;
                        AxisDataCondition axisinfo = onelinecontroller.GetOriginDataCondition().m_YAxisDataCondition;
                        if (axisinfo.IsSignalExist() && axisinfo.ChatSignal.GetSignalType() == 100)
                        {
                            querycmd.m_wParam = true;
                        }
                    }
                    break;
                case 102:
                    bRet = true;
                    querycmd.m_wParam = m_MiddleData.m_bDrawRefSpec;
                    break;
                case 103:
                    bRet = true;
                    querycmd.m_wParam = m_MiddleData.m_RefSpec;
                    break;
                // True unless some line's coordinate data has length 0. An empty list also gives
                // true.
                case 104:
                    {
                        bRet = true;
                        bool bHasData = true;
                        for (int i = 0; i < m_lstSingleLineController.Count; i++)
                        {
                            if (m_lstSingleLineController[i].GetLineCoordData().Length == 0)
                            {
                                bHasData = false;
                                break;
                            }
                        }
                        querycmd.m_wParam = bHasData;
                    }
                    break;
                case 105:
                    bRet = true;
                    querycmd.m_wParam = m_MiddleData.m_DrawThresHoldValue;
                    break;
                case 106:
                    bRet = true;
                    querycmd.m_wParam = m_MiddleData.m_ThresHoldValue;
                    break;
                case 107:
                    bRet = true;
                    querycmd.m_wParam = m_MiddleData.m_bShowCycGrid;
                    break;
                // m_wParam must hold a boxed int signal type. The answer is whether any line's Y
                // signal type equals it.
                case 108:
                    {
                        bRet = true;
                        bool bExist = false;
                        int nSignalType = (int)querycmd.m_wParam;
                        for (int i = 0; i < m_lstSingleLineController.Count; i++)
                        {
                            if (m_lstSingleLineController[i].GetCondition().m_YSignalType == nSignalType)
                            {
                                bExist = true;
                                break;
                            }
                        }
                        querycmd.m_wParam = bExist;
                    }
                    break;
                // Gathers the non-null ChatSignal objects from both axes of every line, Y before X
                // for each line.
                case 109:
                    {
                        bRet = true;
                        List<Algorithm.Signal> lstSignal = new List<Algorithm.Signal>();
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            Algorithm.Signal signal = onelinecontroller.GetOriginDataCondition().m_YAxisDataCondition.ChatSignal;
                            if (signal != null)
                            {
                                lstSignal.Add(signal);
                            }
                            signal = onelinecontroller.GetOriginDataCondition().m_XAxisDataCondition.ChatSignal;
                            if (signal != null)
                            {
                                lstSignal.Add(signal);
                            }
                        }
                        querycmd.m_wParam = lstSignal;
                    }
                    break;
                // True when some line's Y signal reports ExistGPS as true. Lines without a signal,
                // or whose GetParamValue call fails, are skipped, and the loop stops at the first
                // true.
                case 110:
                    {
                        bRet = true;
                        bool bExistGPS = false;
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            Algorithm.Signal signal = onelinecontroller.GetOriginDataCondition().m_YAxisDataCondition.ChatSignal;
                            if (signal == null)
                                continue;
                            object objValue;
                            if (signal.GetParamValue("ExistGPS", null, out objValue))
                            {
                                bExistGPS = (bool)objValue;
                            }
                            if (bExistGPS)
                                break;
                        }
                        querycmd.m_wParam = bExistGPS;
                    }
                    break;
                case 111:
                    bRet = true;
                    querycmd.m_wParam = m_MiddleData.m_bMarkCursor;
                    break;
                case 112:
                    bRet = true;
                    querycmd.m_wParam = m_MiddleData.m_DrawReferenceLine;
                    break;
                // Fills a new list with the Clone() result of each reference line. Adding or
                // removing entries in the returned list therefore leaves
                // m_MiddleData.m_ReferenceLineInfo itself unchanged.
                case 113:
                    bRet = true;
                    lstReferenceLine = new List<ReferenceLine>();
                    for (int i = 0; i < m_MiddleData.m_ReferenceLineInfo.Count; i++)
                    {
                        lstReferenceLine.Add(m_MiddleData.m_ReferenceLineInfo[i].Clone());
                    }
                    querycmd.m_wParam = lstReferenceLine;
                    break;
                // Cases 114, 115, 122 and 123 read flags and counts from the first active line
                // only, with false or 0 and bRet false when none is active.
                case 114:
                    {
                        bool bFzList = false;
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            if (!onelinecontroller.GetCondition().m_bActiveLine)
                                continue;
                            bRet = true;
                            bFzList = onelinecontroller.GetCondition().m_bFzList;
                            break;
                        }
                        querycmd.m_wParam = bFzList;
                    }
                    break;
                case 115:
                    {
                        float fFz = 0f;
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            if (!onelinecontroller.GetCondition().m_bActiveLine)
                                continue;
                            bRet = true;
                            // m_nFz is widened to float for the answer.
                            fFz = onelinecontroller.GetCondition().m_nFz;
                            break;
                        }
                        querycmd.m_wParam = fFz;
                    }
                    break;
                case 116:
                    bRet = true;
                    querycmd.m_wParam = m_MiddleData.m_bGuideline;
                    break;
                case 121:
                    bRet = true;
                    querycmd.m_wParam = m_MiddleData.m_bExportStatInfo;
                    break;
                case 122:
                    {
                        bool bValleyList = false;
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            if (!onelinecontroller.GetCondition().m_bActiveLine)
                                continue;
                            bRet = true;
                            bValleyList = onelinecontroller.GetCondition().m_bValleyList;
                            break;
                        }
                        querycmd.m_wParam = bValleyList;
                    }
                    break;
                case 123:
                    {
                        int nValleyCount = 0;
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            if (!onelinecontroller.GetCondition().m_bActiveLine)
                                continue;
                            bRet = true;
                            nValleyCount = onelinecontroller.GetCondition().m_nValleyCount;
                            break;
                        }
                        querycmd.m_wParam = nValleyCount;
                    }
                    break;
                // Unlike the other line-selection cases, bRet is true even when no line matches,
                // and the weight is then 0.
                case 124:
                    {
                        bRet = true;
                        int nFFTWeight = 0;
                        foreach (BaseLineController linecontroller in m_lstSingleLineController)
                        {
                            if (lineIndex != -1 ? linecontroller.GetLineArea().GetLineIndex() != lineIndex : !linecontroller.GetCondition().m_bActiveLine)
                                continue;
                            nFFTWeight = linecontroller.GetCondition().m_nFFTWeight;
                            break;
                        }
                        querycmd.m_wParam = nFFTWeight;
                    }
                    break;
                // True if any line's Y ChatSignal has type 180, 182 or 183; lines without a signal
                // are skipped.
                case 125:
                    {
                        bRet = true;
                        bool bFind = false;
                        foreach (BaseLineController onelinecontroller in m_lstSingleLineController)
                        {
                            Algorithm.Signal signal = onelinecontroller.GetOriginDataCondition().m_YAxisDataCondition.ChatSignal;
                            if (signal == null)
                                continue;
                            int nSignalType = signal.GetSignalType();
                            if (nSignalType == 180 || nSignalType == 182 || nSignalType == 183)
                            {
                                bFind = true;
                            }
                            if (bFind)
                                break;
                        }
                        querycmd.m_wParam = bFind;
                    }
                    break;
                case 128:
                    bRet = true;
                    querycmd.m_wParam = m_MiddleData.m_bXYSelRangeData;
                    break;
            }
            // The answer itself is in querycmd; this only reports whether the selected case
            // produced one.
            return bRet;
        }
        /// <summary>
        /// 将数据坐标转换为屏幕像素坐标
        /// </summary>
        /// <param name="line"></param>
        /// <param name="XData"></param>
        /// <param name="YData"></param>
        /// <param name="pels"></param>
        /// <returns></returns>
        private bool GetIPOS(BaseLineController line, float[] XData, float[] YData, out Point[] pels)
        {
            // Returns true only for a non-null line and non-null, equal-length, non-empty arrays.
            // In every other case pels is the empty array from the next line, never null, so
            // callers can read its Length safely.
            bool bRet = false;
            int i = 0;
            pels = new Point[0];
            if (XData != null && YData != null && line != null)
            {
                if (XData.Length == YData.Length)
                {
                    if (XData.Length > 0)
                    {
                        pels = new Point[XData.Length];
                        for (i = 0; i < pels.Length; i++)
                        {
                            // Element i of the two arrays forms one point, mapped through the
                            // line's own X and Y axis scales; for example (XData[2], YData[2])
                            // becomes pels[2].
                            pels[i].X = line.GetPelsDataOffer().m_CalXPels.GetXAxisScreenPosition(XData[i]);
                            pels[i].Y = line.GetPelsDataOffer().m_CalYPels.GetYAxisScreenPosition(YData[i]);
                        }
                        bRet = true;
                    }
                }
                else
                {
                    bRet = false;
                }
            }
            else
            {
                bRet = false;
            }
            return bRet;
        }
        /// <summary>
        /// 获取光标线中的峰值列表
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="borderlineValue"></param>
        /// <returns></returns>
        private List<float[]> GetCursorPeakList(long start, long end, float borderlineValue)
        {
            // The result holds three arrays in order: peak X values, peak Y values and peak sample
            // indices. It stays empty when no line is active, so callers must check Count before
            // indexing it.
            List<float[]> list = new List<float[]>(3);

            // Only the first active line is searched for peaks.
            BaseLineController line = m_lstSingleLineController.Find(L => { return L.GetCondition().m_bActiveLine; });
            if (line != null)
            {
                // The swap makes cursors placed in either order give the same range.
                if (start > end)
                {
                    long temp = start;
                    start = end;
                    end = temp;
                }
                float[] aXData = line.GetCoordDataOffer().m_LineCoordData.m_aXLineCoordData;
                float[] aYData = line.GetCoordDataOffer().m_LineCoordData.m_aYLineCoordData;

                List<float> listX = new List<float>();
                List<float> listY = new List<float>();
                List<float> listIndex = new List<float>();
                int i;
                // start and end are inclusive sample indices into the line's coordinate arrays.
                // For example start 3 and end 6 collect samples 3, 4, 5 and 6, and the loop breaks
                // at i = 7.
                for (i = 0; i < aXData.Length; i++)
                {
                    if (i >= start && i <= end)
                    {
                        listX.Add(aXData[i]);
                        listY.Add(aYData[i]);
                        // The index is stored as a float so it can share the List<float[]> result
                        // with X and Y.
                        listIndex.Add(i);
                    }
                    else if (i >= end)
                    {
                        break;
                    }
                }
                float[] aXPeakData = null;
                float[] aYPeakData = null;
                float[] aXPeakIndex = null;
                // CalDataPeakList reads aYData[0], so it is called only with at least one sample.
                // With none, the peak arrays stay null and three empty arrays are returned.
                if (listX.Count > 0 && listY.Count > 0)
                {
                    CalDataPeakList(listX.ToArray(), listY.ToArray(), listIndex.ToArray(), out aXPeakData, out aYPeakData, out aXPeakIndex);
                }
                // The lists are reused to hold the peaks that pass the threshold.
                listX.Clear();
                listY.Clear();
                listIndex.Clear();
                for (int kkk = 0; aXPeakData != null && kkk < aXPeakData.Length; kkk++)
                {
                    // Keeps peaks whose Y reaches the threshold, inclusive; lower peaks are
                    // dropped from all three arrays together.
                    if (aYPeakData[kkk] >= borderlineValue)
                    {
                        listX.Add(aXPeakData[kkk]);
                        listY.Add(aYPeakData[kkk]);
                        listIndex.Add(aXPeakIndex[kkk]);
                    }
                }
                list.Add(listX.ToArray());
                list.Add(listY.ToArray());
                list.Add(listIndex.ToArray());
            }
            return list;
        }

        /// <summary>
        /// 数据波峰提取
        /// </summary>
        /// <param name="aXData"></param>
        /// <param name="aYData"></param>
        /// <param name="aXPeakData"></param>
        /// <param name="aYPeakData"></param>
        /// <returns>波峰总数</returns>
        private int CalDataPeakList(float[] aXData, float[] aYData, float[] aXIndex,
                                    out float[] aXPeakData, out float[] aYPeakData, out float[] aXPeakIndex)
        {
            // Capacities are only a size hint. The inputs must be non-empty and aXData and aXIndex
            // at least as long as aYData.
            List<float> lstPeak = new List<float>(aXData.Length / 2);
            List<float> lstYPeak = new List<float>(aXData.Length / 2);
            List<float> lstIndex = new List<float>(aXData.Length / 2);
            float curData = 0.0f, preData;
            // Starts true, so a drop right after the first sample reports sample 0 as a peak; for
            // example Y = [5,2] gives one peak at index 0.
            bool abovePeak = true;

            preData = aYData[0];

            int dataLength = aYData.Length;
            // A peak is recorded at i-1 when Y falls after rising, or falls from the start. Equal
            // neighbours leave abovePeak unchanged, so on a plateau the last sample before the
            // drop is reported. Tracing Y = [1,3,2,4,4,1] gives peaks at positions 1 (value 3) and
            // 4 (the second 4). The last sample can never be a peak, because nothing after it
            // drops.
            for (int i = 1; i < dataLength; i++)
            {
                curData = aYData[i];

                if (preData > curData)
                {
                    if (abovePeak == true)//波峰
                    {
                        lstPeak.Add(aXData[i - 1]);
                        lstYPeak.Add(aYData[i - 1]);
                        // Stores the caller's original sample index, not the position within this
                        // slice.
                        lstIndex.Add(aXIndex[i - 1]);
                    }
                    abovePeak = false;
                }
                else if (preData < curData)
                {
                    abovePeak = true;
                }

                preData = curData;
            }
            aXPeakData = lstPeak.ToArray();
            aYPeakData = lstYPeak.ToArray();
            aXPeakIndex = lstIndex.ToArray();
            // Returns the peak count; GetCursorPeakList uses the out arrays instead.
            return aYPeakData.Length;
        }
    }
}
