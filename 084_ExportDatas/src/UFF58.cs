/*
 * Writes function data as Universal File Format dataset 58 records. Each record has identification
 * lines, a node line, a data-form line and four axis lines, then the values six to a row, all
 * framed by "    -1" delimiter lines. The setters store header values in holder objects that the
 * writers read back, so init must run first, then the setters, then a write. A record can be
 * written in one call with WriteData(count, data, append). It can also be written in pieces
 * through the shared streamWriter: WriteDataHeader, any number of WriteData(data) calls, then
 * CloseStreamWriter.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Globalization;

namespace ExportDatas
{
    class UFF58
    {
        /// <summary>
        /// Function type codes; SetFunctionType stores one of them, and the writers print it as the
        /// first field of the node line at width 5.
        /// </summary>
        public const int UFF_FUNCTION_TYPE_UNKNOW = 0;
        public const int UFF_FUNCTION_TYPE_TIME_RESPONSE = 1;
        public const int UFF_FUNCTION_TYPE_AUTO_SPECTRUM = 2;
        public const int UFF_FUNCTION_TYPE_FREQ_RESPONSE = 4;
        public const int UFF_FUNCTION_TYPE_TRANSMISIILITY = 5;
        public const int UFF_FUNCTION_TYPE_COHERENCE = 6;
        public const int UFF_FUNCTION_TYPE_CROSS_CORRELATION = 7;
        public const int UFF_FUNCTION_TYPE_PSD = 9;
        public const int UFF_FUNCTION_TYPE_ESD = 10;
        public const int UFF_FUNCTION_TYPE_PROBABILITY_DENSITY = 11;
        public const int UFF_FUNCTION_TYPE_SPECTUM = 12;

        /// <summary>
        /// Direction codes passed to SetResNodeInfo and SetRefNodeInfo and printed at width 4; each
        /// _N value is the negation of its _P value. The axis setters reuse only the numbers 0 to 3
        /// from this set to select X, Y1, Y2 or Z.
        /// </summary>
        public const int UFF_DIRECTION_SCALAR = 0;
        public const int UFF_DIRECTION_TRANSLATION_X_P = 1;
        public const int UFF_DIRECTION_TRANSLATION_X_N = -1;
        public const int UFF_DIRECTION_TRANSLATION_Y_P = 2;
        public const int UFF_DIRECTION_TRANSLATION_Y_N = -2;
        public const int UFF_DIRECTION_TRANSLATION_Z_P = 3;
        public const int UFF_DIRECTION_TRANSLATION_Z_N = -3;
        public const int UFF_DIRECTION_ROTATION_X_P = 4;
        public const int UFF_DIRECTION_ROTATION_X_N = -4;
        public const int UFF_DIRECTION_ROTATION_Y_P = 5;
        public const int UFF_DIRECTION_ROTATION_Y_N = -5;
        public const int UFF_DIRECTION_ROTATION_Z_P = 6;
        public const int UFF_DIRECTION_ROTATION_Z_N = -6;

        /// <summary>
        /// Codes passed to SetDataType; the chosen one is printed as the first field of the
        /// data-form line.
        /// </summary>
        public const int UFF_ORDINATE_DATA_TYPE_RS = 2;
        public const int UFF_ORDINATE_DATA_TYPE_RD = 4;
        public const int UFF_ORDINATE_DATA_TYPE_CS = 5;
        public const int UFF_ORDINATE_DATA_TYPE_CD = 6;

        /// <summary>
        /// Codes for SetAxisDataType, whose default is TIME; the chosen value becomes the first
        /// field of that axis line.
        /// </summary>
        public const int UFF_SPECIFIC_DATA_TYPE_UNKNOWN = 0;
        public const int UFF_SPECIFIC_DATA_TYPE_GENERAL = 1;
        public const int UFF_SPECIFIC_DATA_TYPE_STRESS = 2;
        public const int UFF_SPECIFIC_DATA_TYPE_STRAIN = 3;
        public const int UFF_SPECIFIC_DATA_TYPE_TEMPERATURE = 5;
        public const int UFF_SPECIFIC_DATA_TYPE_HEAT_FLUX = 6;
        public const int UFF_SPECIFIC_DATA_TYPE_DISPLACEMENT = 8;
        public const int UFF_SPECIFIC_DATA_TYPE_REACTION_FORCE = 9;
        public const int UFF_SPECIFIC_DATA_TYPE_VELOCITY = 11;
        public const int UFF_SPECIFIC_DATA_TYPE_ACCELERATION = 12;
        public const int UFF_SPECIFIC_DATA_TYPE_EXCITATION_FORCE = 13;
        public const int UFF_SPECIFIC_DATA_TYPE_PRESSURE = 15;
        public const int UFF_SPECIFIC_DATA_TYPE_MASS = 16;
        public const int UFF_SPECIFIC_DATA_TYPE_TIME = 17;
        public const int UFF_SPECIFIC_DATA_TYPE_FREQUENCY = 18;
        public const int UFF_SPECIFIC_DATA_TYPE_RPM = 19;
        public const int UFF_SPECIFIC_DATA_TYPE_ORDER = 20;

        /// <summary>
        /// Path used by both write paths; SetFileName only stores it.
        /// </summary>
        private String m_strFileName;
        private int m_nFunctionType;
        /// <summary>
        /// No code in this class assigns these three, so they keep 0 and are printed as zeros in
        /// the node line.
        /// </summary>
        private int m_nFunctionID;
        private int m_nVersionNum;
        private int m_nLCID;

        /// <summary>
        /// These holders are created by init. Until init runs they are null, and any setter or
        /// writer that touches them throws NullReferenceException.
        /// </summary>
        private NODEINFO m_ResponseNode;
        private NODEINFO m_ReferenceNode;
        /// <summary>
        /// Becomes true once SetRefNodeInfo has run, and init resets it. While it is false, the
        /// reference columns of the node line repeat the response node.
        /// </summary>
        private bool m_IsRefNodeSet;
        private CDATAINFO m_DataInfo;
        private ADataInfo m_XDataInfo;
        private ADataInfo m_Y1DataInfo;
        private ADataInfo m_Y2DataInfo;
        private ADataInfo m_ZDataInfo;

        /// <summary>
        /// Writer shared by WriteDataHeader, WriteData(double[]) and CloseStreamWriter; it is null
        /// before a header is written and after closing.
        /// </summary>
        private StreamWriter streamWriter;

        /// <summary>
        /// Sets the data type of one axis line, with all three unit exponents set to 0. nType 0, 1,
        /// 2 and 3 select X, Y1, Y2 and Z; any other value changes nothing.
        /// </summary>
        public void SetAxisDataType(int nDataType = UFF_SPECIFIC_DATA_TYPE_TIME, int nType = UFF_DIRECTION_SCALAR)
        {
            switch (nType)
            {
                case 0:
                    m_XDataInfo.SetDataType(nDataType, 0, 0, 0);
                    break;
                case 1:
                    m_Y1DataInfo.SetDataType(nDataType, 0, 0, 0);
                    break;
                case 2:
                    m_Y2DataInfo.SetDataType(nDataType, 0, 0, 0);
                    break;
                case 3:
                    m_ZDataInfo.SetDataType(nDataType, 0, 0, 0);
                    break;
            }
        }

        /// <summary>
        /// Sets the units label of the axis chosen by nType, as in SetAxisDataType. The label is
        /// printed right-aligned in the last 20-column field of that axis line.
        /// </summary>
        public void SetUnitsLabel(String strLabel, int nType = UFF_DIRECTION_SCALAR)
        {
            switch (nType)
            {
                case 0:
                    m_XDataInfo.SetAxisUnitLabel(strLabel);
                    break;
                case 1:
                    m_Y1DataInfo.SetAxisUnitLabel(strLabel);
                    break;
                case 2:
                    m_Y2DataInfo.SetAxisUnitLabel(strLabel);
                    break;
                case 3:
                    m_ZDataInfo.SetAxisUnitLabel(strLabel);
                    break;
            }
        }

        /// <summary>
        /// Sets the axis label, which is printed right-aligned in the first 20-column text field of
        /// the chosen axis line; nType outside 0 to 3 is ignored.
        /// </summary>
        public void SetLabel(String strLabel, int nType = UFF_DIRECTION_SCALAR)
        {
            switch (nType)
            {
                case 0:
                    m_XDataInfo.SetAxisLabel(strLabel);
                    break;
                case 1:
                    m_Y1DataInfo.SetAxisLabel(strLabel);
                    break;
                case 2:
                    m_Y2DataInfo.SetAxisLabel(strLabel);
                    break;
                case 3:
                    m_ZDataInfo.SetAxisLabel(strLabel);
                    break;
            }
        }

        //SetDataInfo
        public void SetDataInfo(int spacing, float inc, double min = 0, float zvalue = 0)
        {
            // Stores the spacing type, increment, minimum and z value for the data-form line. That
            // line prints them in the order minimum, increment, z value, each as E5 at width 13.
            m_DataInfo.SetAbscissaInfo(spacing, inc, min, zvalue);
        }

        public void SetDataType(int nType)
        {
            // The code stored here is printed first on the data-form line, ahead of the count and
            // spacing type.
            m_DataInfo.SetDataType(nType);
        }

        public void SetDataCount(int nDataCount)
        {
            // This count goes into the header only; the number of values actually written comes
            // from the data passed to the WriteData methods.
            m_DataInfo.SetDataCount(nDataCount);
        }

        public void SetResNodeInfo(int nID, int nDir, String entryName)
        {
            // Sets the ID, direction and entity label for the response columns of the node line;
            // the label is padded to at least 10 characters when written.
            m_ResponseNode.SetNodeInfo(nID, nDir, entryName);
        }

        public void SetRefNodeInfo(int nID, int nDir, String entryName)
        {
            m_ReferenceNode.SetNodeInfo(nID, nDir, entryName);
            // Setting the flag makes both writers print this node in the reference columns instead
            // of repeating the response node.
            m_IsRefNodeSet = true;
        }

        public void SetFileName(String lpszFileName, bool bReadFile = false)
        {
            // Only stores the path; the file is opened later, by whichever writer runs.
            m_strFileName = lpszFileName;
        }

        public void SetFunctionType(int nType)
        {
            m_nFunctionType = nType;
        }

        public int GetFunctionType()
        {
            return m_nFunctionType;
        }

        /// <summary>
        /// Turns a month number into the three-letter English name used in the date line; any value
        /// outside 1 to 12 yields "Jan".
        /// </summary>
        private String GetMonth(int nMonth)
        {
            switch (nMonth)
            {
                case 1:
                    return "Jan";
                case 2:
                    return "Feb";
                case 3:
                    return "Mar";
                case 4:
                    return "Apr";
                case 5:
                    return "May";
                case 6:
                    return "Jun";
                case 7:
                    return "Jul";
                case 8:
                    return "Aug";
                case 9:
                    return "Sep";
                case 10:
                    return "Oct";
                case 11:
                    return "Nov";
                case 12:
                    return "Dec";
                default:
                    return "Jan";
            }
        }

        // ///////////////////////////////////////////////////////
        // WriteData
        public bool WriteData(int nDataCount, double[] data, bool isAppend)
        {
            // Opens a writer of its own, separate from streamWriter. With isAppend true the record
            // goes after the existing content; otherwise the file is created or overwritten.
            StreamWriter sr = new StreamWriter(m_strFileName, isAppend, Encoding.Default);
            // When appending, an empty line separates this record from the earlier content.
            if (isAppend) { sr.WriteLine(); }
            // The record opens with the delimiter line and the dataset number 58, each
            // right-aligned in six columns.
            sr.WriteLine("    -1");
            sr.WriteLine("    58");
            // Five identification lines follow: a fixed text, NONE, the date and time, and two
            // more NONE lines.
            sr.WriteLine("CaldaTia Testing&Measureing Corporation");
            sr.WriteLine("NONE");
            // The date is printed as dd-Mmm-yy HH:mm:ss. The two-digit year is the third and
            // fourth characters of the four-digit year, and GetMonth supplies the month in English
            // whatever the culture.
            sr.WriteLine(String.Concat(DateTime.Now.ToString("dd-"), GetMonth(DateTime.Now.Month), "-", DateTime.Now.ToString("yyyy")[2], DateTime.Now.ToString("yyyy")[3], DateTime.Now.ToString(" HH:mm:ss")));
            sr.WriteLine("NONE");
            sr.WriteLine("NONE");
            int nID = 0;
            int nDir = 0;
            String strEntryLabel = "NONE";
            // nID, nDir and strEntryLabel keep their initial 0, 0 and "NONE" unless GetNodeInfo
            // overwrites them.
            m_ResponseNode.GetNodeInfo(ref nID, ref nDir, ref strEntryLabel);
            // Left-aligns the label in 10 columns; a longer label is kept whole and shifts every
            // later field on the line.
            strEntryLabel = String.Format("{0,-10}", strEntryLabel);
            // The response node fills the response columns. The reference node set by
            // SetRefNodeInfo fills the reference columns; until it is set, the response node
            // fills them too.
            int nRefID = nID;
            int nRefDir = nDir;
            String strRefEntryLabel = strEntryLabel;
            if (m_IsRefNodeSet)
            {
                m_ReferenceNode.GetNodeInfo(ref nRefID, ref nRefDir, ref strRefEntryLabel);
                strRefEntryLabel = String.Format("{0,-10}", strRefEntryLabel);
            }
            // Field widths are 5, 10, 5 and 10, then a space, the 10-column label, node ID at 10
            // and direction at 4, then a space and the same three for the reference node. With
            // function type 1, response node 3 and direction 2, the line starts "    1         0
            // 0         0 " and the response part ends "         3   2".
            String szData = String.Format("{0}{1}{2}{3} {4}{5}{6} {7}{8}{9}",
                                          FormatSpace(GetFunctionType().ToString(), 5),
                                          FormatSpace(m_nFunctionID.ToString(), 10),
                                          FormatSpace(m_nVersionNum.ToString(), 5),
                                          FormatSpace(m_nLCID.ToString(), 10),
                                          strEntryLabel,
                                          FormatSpace(nID.ToString(), 10),
                                          FormatSpace(nDir.ToString(), 4),
                                          strRefEntryLabel,
                                          FormatSpace(nRefID.ToString(), 10),
                                          FormatSpace(nRefDir.ToString(), 4));
            sr.WriteLine(szData);

            // The data-form line holds the data type, header count and spacing type at width 10,
            // then minimum, increment and z value. GetAbscissaInfo returns the increment before
            // the minimum, but the line prints the minimum first.
            int nDataType = m_DataInfo.GetDataType();
            int nDataCount1 = m_DataInfo.GetDataCount();
            int nSpacingType = 0;
            double fMin = 0;
            double fStep = 0;
            double fZValue = 0;
            m_DataInfo.GetAbscissaInfo(ref nSpacingType, ref fStep, ref fMin, ref fZValue);
            // E5 with the invariant culture always uses a period and a three-digit exponent. So
            // 1.0 becomes "1.00000E+000" (12 characters) with one leading space at width 13, while
            // -1.0 fills all 13 columns with no separating space.
            szData = String.Format("{0}{1}{2}{3}{4}{5}",
                                   FormatSpace(nDataType.ToString(), 10),
                                   FormatSpace(nDataCount1.ToString(), 10),
                                   FormatSpace(nSpacingType.ToString(), 10),
                                   FormatSpace(fMin.ToString("E5", CultureInfo.InvariantCulture), 13),
                                   FormatSpace(fStep.ToString("E5", CultureInfo.InvariantCulture), 13),
                                   FormatSpace(fZValue.ToString("E5", CultureInfo.InvariantCulture), 13));
            sr.WriteLine(szData);

            // Each of the four axis lines (X, Y1, Y2, Z) has the data type at width 10 and three
            // unit exponents at width 5. Then come the axis label and the units label, each after
            // a space and right-aligned to 20; a null label prints as 20 spaces.
            Int32 nAxisDataType = 0;
            Int32 nLengthUnitsExponent = 0;
            Int32 nForceUnitsExponent = 0;
            Int32 nTempUnitsExponent = 0;
            String lpszAxisLabel = null;
            String lpszAxisUnitLabel = null;
            m_XDataInfo.GetDataType(ref nAxisDataType, ref nLengthUnitsExponent, ref nForceUnitsExponent, ref nTempUnitsExponent);
            lpszAxisLabel = null;
            lpszAxisUnitLabel = null;
            m_XDataInfo.GetAxisLabel(ref lpszAxisLabel);
            m_XDataInfo.GetAxisUnitLabel(ref lpszAxisUnitLabel);
            szData = String.Format("{0}{1}{2}{3} {4} {5}",
                                   FormatSpace(nAxisDataType.ToString(), 10),
                                   FormatSpace(nLengthUnitsExponent.ToString(), 5),
                                   FormatSpace(nForceUnitsExponent.ToString(), 5),
                                   FormatSpace(nTempUnitsExponent.ToString(), 5),
                                   FormatSpace(lpszAxisLabel, 20),
                                   FormatSpace(lpszAxisUnitLabel, 20));
            sr.WriteLine(szData);

            // Values are reset before each axis, so anything the getters leave untouched prints as
            // 0 or blank instead of carrying over from the previous axis.
            nAxisDataType = 0;
            nLengthUnitsExponent = 0;
            nForceUnitsExponent = 0;
            nTempUnitsExponent = 0;
            m_Y1DataInfo.GetDataType(ref nAxisDataType, ref nLengthUnitsExponent, ref nForceUnitsExponent, ref nTempUnitsExponent);
            lpszAxisLabel = null;
            lpszAxisUnitLabel = null;
            m_Y1DataInfo.GetAxisLabel(ref lpszAxisLabel);
            m_Y1DataInfo.GetAxisUnitLabel(ref lpszAxisUnitLabel);
            szData = String.Format("{0}{1}{2}{3} {4} {5}",
                                   FormatSpace(nAxisDataType.ToString(), 10),
                                   FormatSpace(nLengthUnitsExponent.ToString(), 5),
                                   FormatSpace(nForceUnitsExponent.ToString(), 5),
                                   FormatSpace(nTempUnitsExponent.ToString(), 5),
                                   FormatSpace(lpszAxisLabel, 20),
                                   FormatSpace(lpszAxisUnitLabel, 20));
            sr.WriteLine(szData);

            nAxisDataType = 0;
            nLengthUnitsExponent = 0;
            nForceUnitsExponent = 0;
            nTempUnitsExponent = 0;
            m_Y2DataInfo.GetDataType(ref nAxisDataType, ref nLengthUnitsExponent, ref nForceUnitsExponent, ref nTempUnitsExponent);
            lpszAxisLabel = null;
            lpszAxisUnitLabel = null;
            m_Y2DataInfo.GetAxisLabel(ref lpszAxisLabel);
            m_Y2DataInfo.GetAxisUnitLabel(ref lpszAxisUnitLabel);
            szData = String.Format("{0}{1}{2}{3} {4} {5}",
                                   FormatSpace(nAxisDataType.ToString(), 10),
                                   FormatSpace(nLengthUnitsExponent.ToString(), 5),
                                   FormatSpace(nForceUnitsExponent.ToString(), 5),
                                   FormatSpace(nTempUnitsExponent.ToString(), 5),
                                   FormatSpace(lpszAxisLabel, 20),
                                   FormatSpace(lpszAxisUnitLabel, 20));
            sr.WriteLine(szData);

            nAxisDataType = 0;
            nLengthUnitsExponent = 0;
            nForceUnitsExponent = 0;
            nTempUnitsExponent = 0;
            m_ZDataInfo.GetDataType(ref nAxisDataType, ref nLengthUnitsExponent, ref nForceUnitsExponent, ref nTempUnitsExponent);
            lpszAxisLabel = null;
            lpszAxisUnitLabel = null;
            m_ZDataInfo.GetAxisLabel(ref lpszAxisLabel);
            m_ZDataInfo.GetAxisUnitLabel(ref lpszAxisUnitLabel);
            szData = String.Format("{0}{1}{2}{3} {4} {5}",
                                   FormatSpace(nAxisDataType.ToString(), 10),
                                   FormatSpace(nLengthUnitsExponent.ToString(), 5),
                                   FormatSpace(nForceUnitsExponent.ToString(), 5),
                                   FormatSpace(nTempUnitsExponent.ToString(), 5),
                                   FormatSpace(lpszAxisLabel, 20),
                                   FormatSpace(lpszAxisUnitLabel, 20));
            sr.WriteLine(szData);

            szData = "";
            // Writes nDataCount values, so data must hold at least that many; each is formatted as
            // E4 in the invariant culture and right-aligned to 13 columns.
            for (Int32 i = 0; i < nDataCount; i++)
            {
                szData += FormatSpace(data[i].ToString("E4", CultureInfo.InvariantCulture), 13);
                // A row is written after every sixth value and after the last one. With 14 values
                // the rows hold 6, 6 and 2; with 0 values no row is written.
                if (i > 0 && (i + 1) % 6 == 0 || i == nDataCount - 1)
                {
                    sr.WriteLine(szData);
                    szData = "";
                }
            }
            // Closing delimiter; the writer is then flushed and closed, so the file is complete
            // when true is returned.
            sr.WriteLine("    -1");
            sr.Flush();
            sr.Close();
            sr = null;
            return true;
        }

        /// <summary>
        /// Left-aligns text in an 80-column field; longer text is returned whole.
        /// </summary>
        String Format80A1(String strText)
        {
            String szData;
            szData = String.Format("{0,-80}", strText);

            return szData;
        }

        /// <summary>
        /// Right-aligns text in a field of 4, 5, 10, 12, 13 or 20 columns, so ("42", 5) gives "
        /// 42". Any other width returns the text unchanged. Text longer than the width is never
        /// cut, so wide values push later columns right.
        /// </summary>
        String FormatSpace(String strText, int space)
        {
            String ss;
            switch (space)
            {
                case 0x04:
                    ss = String.Format("{0,4}", strText);
                    break;
                case 0x05:
                    ss = String.Format("{0,5}", strText);
                    break;
                case 0x0A://10
                    ss = String.Format("{0,10}", strText);
                    break;
                case 0x0C://12
                    ss = String.Format("{0,12}", strText);
                    break;
                case 0x0D://13
                    ss = String.Format("{0,13}", strText);
                    break;
                case 0x14://20
                    ss = String.Format("{0,20}", strText);
                    break;
                default:
                    ss = strText;
                    break;
            }
            return ss;
        }


        /// <summary>
        /// Replaces every holder with a new object and clears the reference flag, which discards
        /// earlier node, data and axis settings. The file name and function type are kept. Call it
        /// before any setter or writer.
        /// </summary>
        public void init()
        {
            m_ResponseNode = new NODEINFO();
            m_ReferenceNode = new NODEINFO();
            m_IsRefNodeSet = false;
            m_DataInfo = new CDATAINFO();
            m_XDataInfo = new ADataInfo();
            m_Y1DataInfo = new ADataInfo();
            m_Y2DataInfo = new ADataInfo();
            m_ZDataInfo = new ADataInfo();
        }

        /// <summary>
        /// Writes the same opening lines as WriteData(int, double[], bool), up to the last axis
        /// line, into streamWriter. It leaves the writer open for WriteData(double[]) and
        /// CloseStreamWriter, and returns true whenever it completes.
        /// </summary>
        public bool WriteDataHeader(bool isAppend)
        {
            // Assigns a new writer to streamWriter, so each header needs its own CloseStreamWriter
            // before the next header is written.
            streamWriter = new StreamWriter(m_strFileName, isAppend, Encoding.Default);
            if (isAppend) { streamWriter.WriteLine(); }
            streamWriter.WriteLine("    -1");
            streamWriter.WriteLine("    58");
            streamWriter.WriteLine("CaldaTia Testing&Measureing Corporation");
            streamWriter.WriteLine("NONE");
            streamWriter.WriteLine(String.Concat(DateTime.Now.ToString("dd-"), GetMonth(DateTime.Now.Month), "-", DateTime.Now.ToString("yyyy")[2], DateTime.Now.ToString("yyyy")[3], DateTime.Now.ToString(" HH:mm:ss")));
            streamWriter.WriteLine("NONE");
            streamWriter.WriteLine("NONE");
            int nID = 0;
            int nDir = 0;
            String strEntryLabel = "NONE";
            m_ResponseNode.GetNodeInfo(ref nID, ref nDir, ref strEntryLabel);
            strEntryLabel = String.Format("{0,-10}", strEntryLabel);
            int nRefID = nID;
            int nRefDir = nDir;
            String strRefEntryLabel = strEntryLabel;
            if (m_IsRefNodeSet)
            {
                m_ReferenceNode.GetNodeInfo(ref nRefID, ref nRefDir, ref strRefEntryLabel);
                strRefEntryLabel = String.Format("{0,-10}", strRefEntryLabel);
            }
            String szData = String.Format("{0}{1}{2}{3} {4}{5}{6} {7}{8}{9}",
                                          FormatSpace(GetFunctionType().ToString(), 5),
                                          FormatSpace(m_nFunctionID.ToString(), 10),
                                          FormatSpace(m_nVersionNum.ToString(), 5),
                                          FormatSpace(m_nLCID.ToString(), 10),
                                          strEntryLabel,
                                          FormatSpace(nID.ToString(), 10),
                                          FormatSpace(nDir.ToString(), 4),
                                          strRefEntryLabel,
                                          FormatSpace(nRefID.ToString(), 10),
                                          FormatSpace(nRefDir.ToString(), 4));
            streamWriter.WriteLine(szData);

            // The count printed here comes from SetDataCount and does not depend on how many
            // values later WriteData(double[]) calls write.
            int nDataType = m_DataInfo.GetDataType();
            int nDataCount1 = m_DataInfo.GetDataCount();
            int nSpacingType = 0;
            double fMin = 0;
            double fStep = 0;
            double fZValue = 0;
            m_DataInfo.GetAbscissaInfo(ref nSpacingType, ref fStep, ref fMin, ref fZValue);
            szData = String.Format("{0}{1}{2}{3}{4}{5}",
                                   FormatSpace(nDataType.ToString(), 10),
                                   FormatSpace(nDataCount1.ToString(), 10),
                                   FormatSpace(nSpacingType.ToString(), 10),
                                   FormatSpace(fMin.ToString("E5", CultureInfo.InvariantCulture), 13),
                                   FormatSpace(fStep.ToString("E5", CultureInfo.InvariantCulture), 13),
                                   FormatSpace(fZValue.ToString("E5", CultureInfo.InvariantCulture), 13));
            streamWriter.WriteLine(szData);

            Int32 nAxisDataType = 0;
            Int32 nLengthUnitsExponent = 0;
            Int32 nForceUnitsExponent = 0;
            Int32 nTempUnitsExponent = 0;
            String lpszAxisLabel = null;
            String lpszAxisUnitLabel = null;
            m_XDataInfo.GetDataType(ref nAxisDataType, ref nLengthUnitsExponent, ref nForceUnitsExponent, ref nTempUnitsExponent);
            lpszAxisLabel = null;
            lpszAxisUnitLabel = null;
            m_XDataInfo.GetAxisLabel(ref lpszAxisLabel);
            m_XDataInfo.GetAxisUnitLabel(ref lpszAxisUnitLabel);
            szData = String.Format("{0}{1}{2}{3} {4} {5}",
                                   FormatSpace(nAxisDataType.ToString(), 10),
                                   FormatSpace(nLengthUnitsExponent.ToString(), 5),
                                   FormatSpace(nForceUnitsExponent.ToString(), 5),
                                   FormatSpace(nTempUnitsExponent.ToString(), 5),
                                   FormatSpace(lpszAxisLabel, 20),
                                   FormatSpace(lpszAxisUnitLabel, 20));
            streamWriter.WriteLine(szData);

            nAxisDataType = 0;
            nLengthUnitsExponent = 0;
            nForceUnitsExponent = 0;
            nTempUnitsExponent = 0;
            m_Y1DataInfo.GetDataType(ref nAxisDataType, ref nLengthUnitsExponent, ref nForceUnitsExponent, ref nTempUnitsExponent);
            lpszAxisLabel = null;
            lpszAxisUnitLabel = null;
            m_Y1DataInfo.GetAxisLabel(ref lpszAxisLabel);
            m_Y1DataInfo.GetAxisUnitLabel(ref lpszAxisUnitLabel);
            szData = String.Format("{0}{1}{2}{3} {4} {5}",
                                   FormatSpace(nAxisDataType.ToString(), 10),
                                   FormatSpace(nLengthUnitsExponent.ToString(), 5),
                                   FormatSpace(nForceUnitsExponent.ToString(), 5),
                                   FormatSpace(nTempUnitsExponent.ToString(), 5),
                                   FormatSpace(lpszAxisLabel, 20),
                                   FormatSpace(lpszAxisUnitLabel, 20));
            streamWriter.WriteLine(szData);

            nAxisDataType = 0;
            nLengthUnitsExponent = 0;
            nForceUnitsExponent = 0;
            nTempUnitsExponent = 0;
            m_Y2DataInfo.GetDataType(ref nAxisDataType, ref nLengthUnitsExponent, ref nForceUnitsExponent, ref nTempUnitsExponent);
            lpszAxisLabel = null;
            lpszAxisUnitLabel = null;
            m_Y2DataInfo.GetAxisLabel(ref lpszAxisLabel);
            m_Y2DataInfo.GetAxisUnitLabel(ref lpszAxisUnitLabel);
            szData = String.Format("{0}{1}{2}{3} {4} {5}",
                                   FormatSpace(nAxisDataType.ToString(), 10),
                                   FormatSpace(nLengthUnitsExponent.ToString(), 5),
                                   FormatSpace(nForceUnitsExponent.ToString(), 5),
                                   FormatSpace(nTempUnitsExponent.ToString(), 5),
                                   FormatSpace(lpszAxisLabel, 20),
                                   FormatSpace(lpszAxisUnitLabel, 20));
            streamWriter.WriteLine(szData);

            nAxisDataType = 0;
            nLengthUnitsExponent = 0;
            nForceUnitsExponent = 0;
            nTempUnitsExponent = 0;
            m_ZDataInfo.GetDataType(ref nAxisDataType, ref nLengthUnitsExponent, ref nForceUnitsExponent, ref nTempUnitsExponent);
            lpszAxisLabel = null;
            lpszAxisUnitLabel = null;
            m_ZDataInfo.GetAxisLabel(ref lpszAxisLabel);
            m_ZDataInfo.GetAxisUnitLabel(ref lpszAxisUnitLabel);
            szData = String.Format("{0}{1}{2}{3} {4} {5}",
                                   FormatSpace(nAxisDataType.ToString(), 10),
                                   FormatSpace(nLengthUnitsExponent.ToString(), 5),
                                   FormatSpace(nForceUnitsExponent.ToString(), 5),
                                   FormatSpace(nTempUnitsExponent.ToString(), 5),
                                   FormatSpace(lpszAxisLabel, 20),
                                   FormatSpace(lpszAxisUnitLabel, 20));
            streamWriter.WriteLine(szData);

            return true;
        }

        /// <summary>
        /// Appends values to the open record and does nothing when no header is open. Row grouping
        /// restarts on each call, so two calls of 8 values give rows of 6, 2, 6 and 2, not 6, 6 and
        /// 4.
        /// </summary>
        public void WriteData(double[] data)
        {
            if (streamWriter == null) { return; }
            String szData = "";
            for (Int32 i = 0; i < data.Length; i++)
            {
                szData += FormatSpace(data[i].ToString("E4", CultureInfo.InvariantCulture), 13);
                if (i > 0 && (i + 1) % 6 == 0 || i == data.Length - 1)
                {
                    streamWriter.WriteLine(szData);
                    szData = "";
                }
            }
        }

        /// <summary>
        /// Ends the record with the delimiter, then flushes and closes the writer and clears the
        /// field, so later WriteData(double[]) calls are skipped. It needs an open writer from
        /// WriteDataHeader; otherwise the first line throws NullReferenceException.
        /// </summary>
        public void CloseStreamWriter()
        {
            streamWriter.WriteLine("    -1");
            streamWriter.Flush();
            streamWriter.Close();
            streamWriter = null;
        }

    }
}
