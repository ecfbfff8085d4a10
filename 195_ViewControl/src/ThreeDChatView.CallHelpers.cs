/*
 * Adapter helpers for the 3D chart view, covering chart settings, signal queries, XML persistence,
 * text files, Excel export, AVI recording and string and math utilities. Most helpers take untyped
 * object arguments, cast them to one concrete type and forward to a single member, returning its
 * result as object or a primitive. A cast to the wrong type throws InvalidCastException, and a
 * null target on an instance call throws NullReferenceException. The XML enumeration helpers need
 * a fixed call order: get the enumerator, call MoveNextItem, and only then call GetCurrent. The
 * nested SerialNumberMatch holds one signal and tests charts against its serial number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Display;
using System.Collections;
using Algorithm;
using ObdeVio;
using FenbeVel;
using System.Xml;
using ZalneBex;
using System.IO;

namespace ViewControl
{
    // Observaion的3D谱图视图类
    internal partial class ThreeDChatView : Chat
    {
        #region 调用辅助

        /// <summary>
        /// Casts the argument to ThreeDControl and restores its background through ResetBackground;
        /// SetControlBackPic, SetControlOpacity and SetControlBackground change the same control's
        /// appearance in other ways.
        /// </summary>
        internal static void ResetControlBackground(object b)
        {
            ((ThreeDControl)b).ResetBackground();
        }

        internal static void SetChatXYScale(object b, float value)
        {
            ((ThreeDChat)b).XYScale = value;
        }

        internal static void ClearChildren(object b)
        {
            ((System.Windows.Controls.UIElementCollection)b).Clear();
        }

        internal static void RefreshChatControl(object b)
        {
            ((Display.Chat)b).RefreshChat();
        }

        /// <summary>
        /// Stores the integer directly in the chart's DBType property, with no range check here.
        /// </summary>
        internal static void SetChatDBType(object b, int value)
        {
            ((ThreeDChat)b).DBType = value;
        }

        internal static void SetChatDBReference(object b, double value)
        {
            ((ThreeDChat)b).dBReference = value;
        }

        internal static void SetChatAxisType(object b, ObdeVio.AxisStyle value)
        {
            ((ThreeDChat)b).SetAxisType(value);
        }

        internal static void SetChatXAxisType(object b, AXISSHOW_X_TYPE value)
        {
            ((ThreeDChat)b).XAxisType = value;
        }

        internal static void ChangeChatParam(object b)
        {
            ((ThreeDChat)b).ChangeParam();
        }

        internal static bool StringEquals(object b, object e)
        {
            // Casting null to string succeeds, so two nulls compare equal and null against text is
            // false. The string operator == compares content, so two separate "A" instances give
            // true.
            return (string)b == (string)e;
        }

        internal static System.Drawing.Color GetChartPanelColor(object b)
        {
            return ((Display.StyleParamter)b).ClrChartPanel;
        }

        internal static void ClearGraphics(object b, System.Drawing.Color e)
        {
            ((System.Drawing.Graphics)b).Clear(e);
        }

        internal static double LogOf(double b, double e)
        {
            // The first argument is the value and the second is the base, so LogOf(100, 10) gives
            // 2. A value of 0 gives negative infinity, and a negative value or a base of 1 gives
            // NaN.
            return Math.Log(b, e);
        }

        internal static object FormatText(object b, object e, object i, object o)
        {
            // Three-argument overload: the format may use placeholders {0} to {2}, and a higher
            // index throws FormatException. The one- and two-argument overloads below follow the
            // same rule for {0} and {0} to {1}.
            return string.Format((string)b, e, i, o);
        }

        internal static int GetSignalOverlap(object b)
        {
            // Returns the signal's overlap value as reported by GetOverlap, with no scaling here.
            return ((Algorithm.Signal)b).GetOverlap();
        }

        internal static bool PrepareChatSample(object b, object e)
        {
            // Casts the second argument to Sample_Info. Any other type throws before PrepareSample
            // runs, and the chart's boolean result is passed back unchanged.
            return ((Display.Chat)b).PrepareSample((Algorithm.Sample_Info)e);
        }

        internal static bool IsControlPlayback(object b)
        {
            return ((ThreeDControl)b).IsPlayback();
        }

        internal static bool IsAviSaving(object b)
        {
            return ((DHMedia.AviUtil)b).IsSaving;
        }

        internal static object GetAviFileName(object b)
        {
            return ((DHMedia.AviUtil)b).FileName;
        }

        internal static bool IsNullOrWhiteSpaceText(object b)
        {
            // Unlike IsNullOrEmptyText, a string of only spaces such as "  " returns true here.
            return string.IsNullOrWhiteSpace((string)b);
        }

        internal static object GetFolder(Environment.SpecialFolder b)
        {
            // Returns the platform path for the given special folder, boxed as object.
            return Environment.GetFolderPath(b);
        }

        internal static void SaveAvi(object b, object e, object i)
        {
            ((DHMedia.AviUtil)b).Save((System.Windows.Controls.CheckBox)e, (System.Windows.FrameworkElement)i);
        }

        internal static void SetControlBackPic(object b, object e)
        {
            ((ThreeDControl)b).SetBackPic((string)e);
        }

        internal static void SetControlOpacity(object b, double opacity)
        {
            ((ThreeDControl)b).SetOpacity(opacity);
        }

        internal static double SquareRoot(double b)
        {
            // A negative input returns NaN rather than throwing; for example, SquareRoot(-4) is
            // NaN and SquareRoot(16) is 4.
            return Math.Sqrt(b);
        }

        internal static int GetSignalType(object b)
        {
            return ((Algorithm.Signal)b).GetSignalType();
        }

        internal static bool IsBlockSerial(object b)
        {
            return ((Algorithm.Signal)b).IsBlcokSerial();
        }

        internal static int GetBufferInstantIndex(object b)
        {
            return ((Algorithm.Signal)b).GetBufferIntantIndex();
        }

        internal static int GetBlockDataIndex(object b, int e, double i)
        {
            // Passes a block number and a double value to the signal and returns the signal's own
            // block index result.
            return ((Algorithm.Signal)b).GetBlockDataIndex(e, i);
        }

        internal static int GetMaxScreenSize(object b)
        {
            return ((Algorithm.Signal)b).GetMaxScreenSize();
        }

        internal static int GetPreviewInstantIndex(object b)
        {
            return ((Algorithm.PreviewInfo)b).InstantIndex;
        }

        internal static double GetPreviewStartTime(object b)
        {
            return ((Algorithm.PreviewInfo)b).StartTime;
        }

        internal static double GetPreviewEndTime(object b)
        {
            return ((Algorithm.PreviewInfo)b).EndTime;
        }

        internal static object ProcessComplex(bool isComplexData, object b)
        {
            // Casts the data to float[] and hands it, with the complex flag, to
            // ProcessComplexData. Any other array type throws InvalidCastException.
            return ProcessComplexData(isComplexData, (float[])b);
        }

        internal static void SetChatSelectSignalType(object b, int value)
        {
            ((ThreeDChat)b).SelectSignalType = value;
        }

        /// <summary>
        /// This overload returns the chart's boolean result from SetXIndex. The overload below also
        /// passes an x value and returns nothing.
        /// </summary>
        internal static bool SetChatXIndex(object b, int idx)
        {
            return ((ThreeDChat)b).SetXIndex(idx);
        }

        internal static void SetChatXIndex(object b, int idx, float x)
        {
            ((ThreeDChat)b).SetXIndex(idx, x);
        }

        internal static int GetBufferMaxBlockIndex(object b)
        {
            return ((Algorithm.Signal)b).GetBufferMaxBlockIndex();
        }

        internal static void ClearSignalBuffer(object b)
        {
            ((Algorithm.Signal)b).ClearBufferData();
        }

        internal static float GetBlockDataTime(object b, int e)
        {
            return ((Algorithm.Signal)b).GetBlockDataTime(e);
        }

        internal static bool IsStatSerial(object b)
        {
            return ((Algorithm.Signal)b).IsStatSerial();
        }

        internal static float GetSampleFreq(object b)
        {
            return ((Algorithm.Signal)b).GetSampleFreq();
        }

        internal static bool IsSpeedSignal(object b)
        {
            // Classifies the signal through AlgoUtil.IsSpeed rather than through a member of the
            // signal itself.
            return ZalneBex.AlgoUtil.IsSpeed((Algorithm.Signal)b);
        }

        internal static object GetFFTAttribute(object b)
        {
            return ((Algorithm.FFTSignal)b).GetFFTAttri();
        }

        internal static void SetChatOrderUpLimit(object b, int value)
        {
            ((ThreeDChat)b).OrderUpLimit = value;
        }

        internal static void SetChatOrderOffset(object b, float value)
        {
            ((ThreeDChat)b).OrderOffset = value;
        }

        internal static void SetChatDefaultZMax(object b, double value)
        {
            ((ThreeDChat)b).DefaultZMax = value;
        }

        internal static void SetChatDefaultZMin(object b, double value)
        {
            ((ThreeDChat)b).DefaultZMin = value;
        }

        internal static object GetSignalSerialNumber(object b)
        {
            return ((Algorithm.Signal)b).GetSerialNumber();
        }

        internal static object GetOwnerDocument(object b)
        {
            return ((System.Xml.XmlNode)b).OwnerDocument;
        }

        internal static void AddXmlChild(object b, object e, object i)
        {
            // The value argument i is passed on uncast, so its type is left to ExtFun.AddChild.
            ObdeVio.ExtFun.AddChild((System.Xml.XmlElement)b, (string)e, i);
        }

        internal static System.Drawing.Color GetCoordColor(object b)
        {
            return ((Display.StyleParamter)b).ClrCoord;
        }

        internal static object AppendXmlChild(object b, object e)
        {
            // XmlNode.AppendChild returns the node that was appended, so callers can keep working
            // with it.
            return ((System.Xml.XmlNode)b).AppendChild((System.Xml.XmlNode)e);
        }

        internal static object CreateXmlElement(object b, object e)
        {
            return ((System.Xml.XmlDocument)b).CreateElement((string)e);
        }

        internal static object CreateXmlAttribute(object b, object e)
        {
            return ((System.Xml.XmlDocument)b).CreateAttribute((string)e);
        }

        /// <summary>
        /// Meant for nodes such as attributes from CreateXmlAttribute. Setting Value on an element
        /// node throws InvalidOperationException.
        /// </summary>
        internal static void SetXmlValue(object b, object e)
        {
            ((System.Xml.XmlNode)b).Value = (string)e;
        }

        internal static object GetXmlAttributes(object b)
        {
            // XmlNode.Attributes is null for node kinds that cannot carry attributes, so callers
            // should check before use.
            return ((System.Xml.XmlNode)b).Attributes;
        }

        internal static object GetChatRunSerialNumber(object b)
        {
            return ((ThreeDChat)b).RunSerialNumber;
        }

        internal static object GetSignalName(object b)
        {
            return ((Algorithm.Signal)b).GetName();
        }

        internal static int GetAnalysisBlockSize(object b)
        {
            return ((Algorithm.Signal)b).GetAnalysisBlockSize();
        }

        internal static bool IsChatAutoZAxis(object b)
        {
            return ((ThreeDChat)b).IsAutoZAxis;
        }

        internal static int GetChatYSelectIndex(object b)
        {
            return ((ThreeDChat)b).YSelectIndex;
        }

        internal static float GetChatManualMaxX(object b)
        {
            return ((ThreeDChat)b).ManualMaxX;
        }

        internal static float GetChatManualMinZ(object b)
        {
            return ((ThreeDChat)b).ManualMinZ;
        }

        internal static float GetChatManualMaxY(object b)
        {
            return ((ThreeDChat)b).ManualMaxY;
        }

        internal static void SaveCursor(object b, object e)
        {
            ((Display.CURSOR)b).Save((System.Xml.XmlElement)e);
        }

        internal static float GetChatLowValue(object b)
        {
            return ((ThreeDChat)b).LowValue;
        }

        internal static object SelectXmlNode(object b, object e)
        {
            // Returns null when the XPath matches nothing, rather than throwing.
            return ((System.Xml.XmlNode)b).SelectSingleNode((string)e);
        }

        internal static object SplitText(object b, object e)
        {
            // Empty parts are kept, so "1,,2" split on ',' yields three entries with an empty
            // middle one, which ToInt then receives.
            return ((string)b).Split((char[])e);
        }

        internal static int ToInt(object b)
        {
            return ObdeVio.ExtFun.ToInt((string)b);
        }

        internal static object FindSignalBy(object b, object e, int i, object o)
        {
            // Forwards a name, an integer and a second string to the finder and returns the match
            // it reports, boxed as object.
            return ((Algorithm.IFindSignal)b).FindSignal((string)e, i, (string)o);
        }

        internal static System.Drawing.Color ColorFromArgb(int b)
        {
            // The integer is read as 32-bit ARGB with alpha in the top byte. For example,
            // -16777216 (0xFF000000) is opaque black, and 0x00FF0000 is red with alpha 0.
            return System.Drawing.Color.FromArgb(b);
        }

        internal static void SetCoordColor(object b, System.Drawing.Color e)
        {
            ((Display.StyleParamter)b).ClrCoord = e;
        }

        internal static object SelectXmlNodes(object b, object e)
        {
            return ((System.Xml.XmlNode)b).SelectNodes((string)e);
        }

        internal static object GetNodeEnumerator(object b)
        {
            // Starts a pass over an XmlNodeList. Call MoveNextItem and check that it returns true
            // before each GetCurrent, because reading Current before the first MoveNext or after
            // it returns false is not valid.
            return ((System.Xml.XmlNodeList)b).GetEnumerator();
        }

        internal static object GetCurrent(object b)
        {
            return ((System.Collections.IEnumerator)b).Current;
        }

        internal static void SetSignalUnit(object b, object e)
        {
            ((Algorithm.Signal)b).SetUnit((string)e);
        }

        internal static void SetSignalSerialNumber(object b, object e)
        {
            ((Algorithm.Signal)b).SetSerialNumber((string)e);
        }

        internal static void SetAnalysisBlockSize(object b, int e)
        {
            ((Algorithm.Signal)b).SetAnalysisBlockSize(e);
        }

        internal static bool ChangeSignalName(object b, object e)
        {
            return ((Algorithm.Signal)b).ChangeSignalName((string)e);
        }

        internal static void SetChatHorizonSliceParam(object b, double m_HorizonSliceXMin, double m_HorizonSliceXMax, double m_HorizonSliceYMin, double m_HorizonSliceYmax, object e, object i)
        {
            ((ThreeDChat)b).SetHorizonSliceParam(m_HorizonSliceXMin, m_HorizonSliceXMax, m_HorizonSliceYMin, m_HorizonSliceYmax, (Display.CURSOR)e, (string)i);
        }

        internal static bool MoveNextItem(object b)
        {
            return ((System.Collections.IEnumerator)b).MoveNext();
        }

        internal static void DisposeObject(object b)
        {
            ((IDisposable)b).Dispose();
        }

        internal static void SaveChatDataForWord(object b, object e)
        {
            ((ThreeDChat)b).SaveDataForWord((string)e);
        }

        internal static void LoadChatDataForWord(object b, object e)
        {
            ((ThreeDChat)b).LoadDataForWord((string)e);
        }

        internal static bool EndChatSample(object b)
        {
            return ((Display.Chat)b).EndSample();
        }

        internal static void ResetChatStyleParam(object b)
        {
            ((Display.Chat)b).ReSetStyleParam();
        }

        internal static object GetColorBrush(System.Drawing.Color b)
        {
            return FenbeVel.ElriTix.GetColorBrush(b);
        }

        internal static void SetControlBackground(object b, object e)
        {
            ((ThreeDControl)b).SetBackGround((System.Windows.Media.Brush)e);
        }

        internal static bool IsNullOrEmptyText(object b)
        {
            return string.IsNullOrEmpty((string)b);
        }

        internal static object GetLanguageText(int b)
        {
            return ObdeVio.MultiLanguage.GetText(b);
        }

        internal static object ConcatText(object b, object e)
        {
            // string.Concat treats null parts as empty, so ConcatText(null, "a") gives "a".
            return string.Concat((string)b, (string)e);
        }

        internal static object CombinePath(object b, object e)
        {
            // If the second part is rooted, Path.Combine returns it unchanged and drops the first
            // part.
            return System.IO.Path.Combine((string)b, (string)e);
        }

        internal static object ConcatText(object b, object e, object i, object o)
        {
            return string.Concat((string)b, (string)e, (string)i, (string)o);
        }

        internal static bool FileExists(object b)
        {
            // Returns false instead of throwing for a null, empty or invalid path, or when the
            // file cannot be read.
            return System.IO.File.Exists((string)b);
        }

        internal static void WriteText(object b, object e, object i)
        {
            ((System.IO.TextWriter)b).Write((string)e, i);
        }

        internal static void WriteText(object b, object e, object i, object o)
        {
            ((System.IO.TextWriter)b).Write((string)e, i, o);
        }

        internal static int GetFloatCount(object b)
        {
            return ((List<float>)b).Count;
        }

        internal static void WriteNewLine(object b)
        {
            ((System.IO.TextWriter)b).WriteLine();
        }

        internal static void DisposeWriter(object b)
        {
            ((System.IO.TextWriter)b).Dispose();
        }

        internal static bool CreateExcel(object b, object e, int i)
        {
            // Passes a file path and an integer to CreateExcel and returns the library's boolean
            // result unchanged.
            return ((OfficeReport.Excel.OpenXmlExcel)b).CreateExcel((string)e, i);
        }

        internal static object FormatText(object b, object e)
        {
            return string.Format((string)b, e);
        }

        internal static object FormatText(object b, object e, object i)
        {
            return string.Format((string)b, e, i);
        }

        internal static bool AddExcelRow(object b, object e)
        {
            // The row set must be an ExcelRowsSet, and the boolean from AddRow is returned as is.
            return ((OfficeReport.Excel.OpenXmlExcel)b).AddRow((OfficeReport.Excel.Writers.ExcelRowsSet)e);
        }

        internal static void CloseExcel(object b)
        {
            ((OfficeReport.Excel.OpenXmlExcel)b).Close();
        }

        internal static void SetCellX(object b, int e)
        {
            ((OfficeReport.Excel.Writers.ExcelCell)b).X = e;
        }

        internal static void SetCellY(object b, int e)
        {
            ((OfficeReport.Excel.Writers.ExcelCell)b).Y = e;
        }

        internal static void SetCellValue(object b, object e)
        {
            ((OfficeReport.Excel.Writers.ExcelCell)b).Value = e;
        }

        internal static int GetViewMaxXCount(object b)
        {
            // Reads MaxXCount from the I3DView interface, not from ThreeDChat.
            return ((BRARENIA.I3DView)b).MaxXCount;
        }

        internal static void ResetView(object b)
        {
            ((BRARENIA.I3DView)b).Reset();
        }

        internal static void SetAviFileName(object b, object e)
        {
            ((DHMedia.AviUtil)b).FileName = (string)e;
        }

        #endregion

        private sealed partial class SerialNumberMatch
        {
            /// <summary>
            /// Must be set before IsSameSerialNumber runs, because a null signal throws
            /// NullReferenceException there.
            /// </summary>
            public Algorithm.Signal signal;

            /// <summary>
            /// Gets the chat's signal object through GetChatSignalObject, reads its serial number
            /// and compares it as text with the stored signal's serial number. It returns true when
            /// both are equal, including when both are null.
            /// </summary>
            public bool IsSameSerialNumber(ThreeDChat chat)
            {
                return (string)GetSignalSerialNumber(GetChatSignalObject(chat)) == signal.GetSerialNumber();
            }
        }
    }
}
