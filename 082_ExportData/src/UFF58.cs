/*
 * Writes Universal File Format dataset 58 text records: a function's values at a measurement
 * point, preceded by a fixed header. After init creates the helper objects, callers use the
 * setters to store function type, node, abscissa, data-type and axis label settings, and the
 * writers read them back through ref getters when building header lines. WriteData with a count
 * does one whole record in one call: it opens the file, writes header, values and end delimiter,
 * then closes it. The streamed path is WriteDataHeader, then any number of WriteData(double[])
 * calls, then CloseStreamWriter. The streamed path keeps its open writer in the streamWriter field
 * between those calls.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace ExportData
{
    /// <summary>
    /// Holds one record's settings between setter calls and writes. Only one streamed writer exists
    /// per instance, because WriteDataHeader replaces the streamWriter field each time it runs.
    /// </summary>
    class UFF58
    {
        /// <summary>
        /// Function type codes that show up as the first five-wide field of the
        /// function-identification line via GetFunctionType. SetFunctionType stores any int without
        /// checking it against these values.
        /// </summary>
        public const int UFF_FUNCTION_TYPE_UNKNOW = 0;                                    // UNKNOWN
        public const int UFF_FUNCTION_TYPE_TIME_RESPONSE = 1;                           // TIME RESPONSE
        public const int UFF_FUNCTION_TYPE_AUTO_SPECTRUM = 2;                           // AUTO SPECTRUM
        public const int UFF_FUNCTION_TYPE_FREQ_RESPONSE = 4;                          // FREQUENCE RESPONSE
        public const int UFF_FUNCTION_TYPE_TRANSMISIILITY = 5;                         // TRANSMISIILITY
        public const int UFF_FUNCTION_TYPE_COHERENCE = 6;                              // COHERRENCE
        public const int UFF_FUNCTION_TYPE_CROSS_CORRELATION = 7;                    // CROSS_CORRELATION
        public const int UFF_FUNCTION_TYPE_PSD = 9;                                       // POWER SPECTRA DENSITY
        public const int UFF_FUNCTION_TYPE_ESD = 10;                                        // ENERGY SPECTRA DENSITY
        public const int UFF_FUNCTION_TYPE_PROBABILITY_DENSITY = 11;               // PROBABILITY DENSITY
        public const int UFF_FUNCTION_TYPE_SPECTUM = 12;                                    // SPECTUM

        /// <summary>
        /// Direction codes. The magnitude picks the axis (1 to 3 translation X/Y/Z, 4 to 6 rotation
        /// X/Y/Z) and the sign gives the sense. They are written in a four-wide field, so "-6"
        /// fits.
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
        /// Ordinate data type codes that SetDataType hands to m_DataInfo. The writers print the
        /// code as the first ten-wide field of the data-characteristics line.
        /// </summary>
        public const int UFF_ORDINATE_DATA_TYPE_RS = 2;            // (REAL, SINGLE-PRECISION)实数，单精度
        public const int UFF_ORDINATE_DATA_TYPE_RD = 4;            // (REAL, DOUBLE-PRECISION)实数，双精度
        public const int UFF_ORDINATE_DATA_TYPE_CS = 5;            // (COMPLES, SINGLE-PRECISION)复数，单精度
        public const int UFF_ORDINATE_DATA_TYPE_CD = 6;            // (COMPLES, DOUBLE-PRECISION)复数，双精度

        /// <summary>
        /// Specific data type codes for SetAxisDataType, whose default is TIME (17). ORDER (20)
        /// also serves as the field width for axis label and unit text in the writers.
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
        /// Path opened by both writers; it must be set before writing, since StreamWriter rejects a
        /// null path.
        /// </summary>
        private string m_strFileName;
        private int m_nFunctionType;
        /// <summary>
        /// Nothing in this class assigns these three, so the identification line always prints them
        /// as 0.
        /// </summary>
        private int m_nFunctionID;
        private int m_nVersionNum;
        private int m_nLCID;
        /// <summary>
        /// Node and axis helpers are only created by init; until it runs they are null, and any
        /// setter or writer throws NullReferenceException.
        /// </summary>
        private NODEINFO m_ResponseNode;
        private NODEINFO m_ReferenceNode;
        private CDATAINFO m_DataInfo;
        private ADataInfo m_XDataInfo;
        private ADataInfo m_Y1DataInfo;
        private ADataInfo m_Y2DataInfo;
        private ADataInfo m_ZDataInfo;
        /// <summary>
        /// Non-null only between WriteDataHeader and CloseStreamWriter.
        /// </summary>
        private StreamWriter streamWriter;
        /// <summary>
        /// nType picks the axis: 0 X, 1 Y1, 2 Y2, 3 Z. Any other value is ignored without error.
        /// nDataType goes in first, with three zeros after it, and those four values come back out
        /// as the four integer fields of that axis' header line.
        /// </summary>
        public void SetAxisDataType(int nDataType = UFF_SPECIFIC_DATA_TYPE_TIME, int nType = 0)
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
                default:
                    break;
            }
        }

        /// <summary>
        /// Unit text is printed right-aligned in a 20-wide field as the last item of the chosen
        /// axis line. The axis selector works as in SetAxisDataType.
        /// </summary>
        public void SetUnitsLabel(string strLabel, int nType = 0)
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
                default:
                    break;
            }
        }

        /// <summary>
        /// Axis label text is the first of the two 20-wide text fields on the chosen axis line,
        /// with the same 0 to 3 selector.
        /// </summary>
        public void SetLabel(string strLabel, int nType = 0)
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
                default:
                    break;
            }
        }

        /// <summary>
        /// inc and zvalue are float parameters, so any precision beyond float is lost before
        /// m_DataInfo ever sees them. The writers print minimum, increment and z value in E5
        /// notation.
        /// </summary>
        public void SetDataInfo(int spacing, float inc, double min = 0, float zvalue = 0)
        {
            m_DataInfo.SetAbscissaInfo(spacing, inc, min, zvalue);
        }

        public void SetDataType(int nType)
        {
            m_DataInfo.SetDataType(nType);
        }

        /// <summary>
        /// This count only goes into the header. WriteData(int, ...) loops over its own nDataCount
        /// argument, so the header count and the number of values written can differ.
        /// </summary>
        public void SetDataCount(int nDataCount)
        {
            m_DataInfo.SetDataCount(nDataCount);
        }

        /// <summary>
        /// Both writers read only this response node when building the function-identification
        /// line.
        /// </summary>
        public void SetResNodeInfo(int nID, int nDir, string entryName)
        {
            m_ResponseNode.SetNodeInfo(nID, nDir, entryName);
        }

        public void SetRefNodeInfo(int nID, int nDir, string entryName)
        {
            m_ReferenceNode.SetNodeInfo(nID, nDir, entryName);
        }


        /// <summary>
        /// Stores the path only. Each writer's isAppend argument decides whether the file is
        /// truncated or extended.
        /// </summary>
        public void SetFileName(string lpszFileName, bool bReadFile = false)
        {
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
        /// Maps 1 to 12 to English three-letter month names for the header timestamp; any other
        /// value falls through and keeps the initial "Jan".
        /// </summary>
        private string GetMonth(int nMonth)
        {
            string strMonth = "Jan";
            switch (nMonth)
            {
                case 1:
                    strMonth = "Jan";
                    break;
                case 2:
                    strMonth = "Feb";
                    break;
                case 3:
                    strMonth = "Mar";
                    break;
                case 4:
                    strMonth = "Apr";
                    break;
                case 5:
                    strMonth = "May";
                    break;
                case 6:
                    strMonth = "Jun";
                    break;
                case 7:
                    strMonth = "Jul";
                    break;
                case 8:
                    strMonth = "Aug";
                    break;
                case 9:
                    strMonth = "Sep";
                    break;
                case 10:
                    strMonth = "Oct";
                    break;
                case 11:
                    strMonth = "Nov";
                    break;
                case 12:
                    strMonth = "Dec";
                    break;
            }
            return strMonth;
        }

        /// <summary>
        /// Writes one complete record in a single call and returns true after closing the file. It
        /// does not touch the streamWriter field, so it can run while a streamed record is open, as
        /// long as the two target different files.
        /// </summary>
        public bool WriteData(int nDataCount, double[] data, bool isAppend)
        {
            int nNodeNo;
            int nDirection;
            string strEntryName;
            int nDataType;
            string str;
            int n5;
            int nCount;
            int n6, n7;
            double min, inc, zvalue;
            
            int n8, n9; string s7, s8;
            int nIndex;
            // With isAppend false an existing file is truncated; with true the record is added to
            // the end.
            StreamWriter writer = new StreamWriter(m_strFileName, isAppend, Encoding.Default);
            if (isAppend)
            {
                // The leading empty line separates this record from whatever the file already
                // ended with.
                writer.WriteLine();
            }
            // Delimiter line with -1 right-aligned in six columns, followed by the dataset number
            // 58, open the record. The matching "    -1" at the end closes it.
            writer.WriteLine("    -1");
            writer.WriteLine("    58");
            // Four fixed text lines plus the timestamp fill the dataset's identification lines.
            writer.WriteLine("CaldaTia Testing&Measureing Corporation");
            writer.WriteLine("NONE");
            // Timestamp is built as two-digit day, dash, month abbreviation from GetMonth, dash,
            // the third and fourth digits of the four-digit year, then a space and 24-hour time.
            writer.WriteLine(string.Concat(new object[] {
                DateTime.Now.ToString("dd-"),
                GetMonth(DateTime.Now.Month),
                "-",
                DateTime.Now.ToString("yyyy")[2],
                DateTime.Now.ToString("yyyy")[3],
                DateTime.Now.ToString(" HH:mm:ss") }));
            writer.WriteLine("NONE");
            writer.WriteLine("NONE");
            nNodeNo = 0;
            nDirection = 0;
            // "NONE" is preset so it stays the entry name when the node helper leaves the ref
            // untouched.
            strEntryName = "NONE";
            m_ResponseNode.GetNodeInfo(ref nNodeNo, ref nDirection, ref strEntryName);
            // The name is left-aligned in ten columns. A longer name is not cut, so it pushes
            // every later field on the line to the right.
            strEntryName = string.Format("{0,-10}", strEntryName);


            // Widths 5, 10, 5, 10 for function type, ID, version and case number, then the
            // response node's name, node number and direction. That same response group is written
            // twice, separated by single spaces.
            string strLine = string.Format("{0}{1}{2}{3} {4}{5}{6} {7}{8}{9}", 
            this.FormatSpace(GetFunctionType().ToString(), 5),
            this.FormatSpace(m_nFunctionID.ToString(), 10),
            this.FormatSpace(m_nVersionNum.ToString(), 5),
            this.FormatSpace(m_nLCID.ToString(), 10),
            strEntryName,
            this.FormatSpace(nNodeNo.ToString(), 10),
            this.FormatSpace(nDirection.ToString(), 4),
            strEntryName,
            this.FormatSpace(nNodeNo.ToString(), 10),
            this.FormatSpace(nDirection.ToString(), 4));
            writer.WriteLine(strLine);

            nDataType = m_DataInfo.GetDataType();
            n5 = m_DataInfo.GetDataCount();
            nCount = 0;
            inc = 0;
            min = 0;
            zvalue = 0;
            // The ref order is spacing, increment, minimum, z value, and despite its name nCount
            // receives the spacing. The line below then prints minimum before increment.
            m_DataInfo.GetAbscissaInfo(ref nCount, ref inc, ref min, ref zvalue);
            // Three ten-wide integers, then three 13-wide E5 numbers. For example, a minimum of
            // -0.001 formats as "-1.00000E-003", exactly 13 characters, while positive values get
            // one leading space.
            strLine = string.Format("{0}{1}{2}{3}{4}{5}",
            this.FormatSpace(nDataType.ToString(), 10),
            this.FormatSpace(n5.ToString(), 10),
            this.FormatSpace(nCount.ToString(), 10),
            this.FormatSpace(min.ToString("E5", System.Globalization.CultureInfo.InvariantCulture), 13),
            this.FormatSpace(inc.ToString("E5", System.Globalization.CultureInfo.InvariantCulture), 13),
            this.FormatSpace(zvalue.ToString("E5", System.Globalization.CultureInfo.InvariantCulture), 13));
            writer.WriteLine(strLine);

            // Each axis line holds four integers in widths 10, 5, 5, 5, then label and unit
            // right-aligned to 20 columns, since the ORDER constant is 20. A null label formats as
            // 20 spaces.
            n6 = 0; n7 = 0; n8 = 0; n9 = 0;
            m_XDataInfo.GetDataType(ref n6, ref n7, ref n8, ref n9);
            s7 = null;
            s8 = null;
            m_XDataInfo.GetAxisLabel(ref s7);
            m_XDataInfo.GetAxisUnitLabel(ref s8);
            strLine = string.Format("{0}{1}{2}{3} {4} {5}", this.FormatSpace(n6.ToString(), 10),
            this.FormatSpace(n7.ToString(), 5), this.FormatSpace(n8.ToString(), 5),
            this.FormatSpace(n9.ToString(), 5),
           this.FormatSpace(s7, UFF58.UFF_SPECIFIC_DATA_TYPE_ORDER),
           this.FormatSpace(s8, UFF58.UFF_SPECIFIC_DATA_TYPE_ORDER));
            writer.WriteLine(strLine);

            // Axis lines always go out in the fixed order X, Y1, Y2, Z, each rebuilt from zeroed
            // locals so nothing carries over from the previous axis.
            n6 = 0; n7 = 0; n8 = 0; n9 = 0;
            m_Y1DataInfo.GetDataType(ref n6, ref n7, ref n8, ref n9);
            s7 = null;
            s8 = null;
            m_Y1DataInfo.GetAxisLabel(ref s7);
            m_Y1DataInfo.GetAxisUnitLabel(ref s8);
            strLine = string.Format("{0}{1}{2}{3} {4} {5}", this.FormatSpace(n6.ToString(), 10),
            this.FormatSpace(n7.ToString(), 5), this.FormatSpace(n8.ToString(), 5),
            this.FormatSpace(n9.ToString(), 5),
            this.FormatSpace(s7, UFF58.UFF_SPECIFIC_DATA_TYPE_ORDER),
            this.FormatSpace(s8, UFF58.UFF_SPECIFIC_DATA_TYPE_ORDER));
            writer.WriteLine(strLine);

            n6 = 0; n7 = 0; n8 = 0; n9 = 0;
            m_Y2DataInfo.GetDataType(ref n6, ref n7, ref n8, ref n9);
            s7 = null;
            s8 = null;
            m_Y2DataInfo.GetAxisLabel(ref s7);
            m_Y2DataInfo.GetAxisUnitLabel(ref s8);
            strLine = string.Format("{0}{1}{2}{3} {4} {5}", this.FormatSpace(n6.ToString(), 10),
            this.FormatSpace(n7.ToString(), 5), this.FormatSpace(n8.ToString(), 5),
            this.FormatSpace(n9.ToString(), 5),
           this.FormatSpace(s7, UFF58.UFF_SPECIFIC_DATA_TYPE_ORDER),
           this.FormatSpace(s8, UFF58.UFF_SPECIFIC_DATA_TYPE_ORDER));
            writer.WriteLine(strLine);

            n6 = 0; n7 = 0; n8 = 0; n9 = 0;
            m_ZDataInfo.GetDataType(ref n6, ref n7, ref n8, ref n9);
            s7 = null;
            s8 = null;
            m_ZDataInfo.GetAxisLabel(ref s7);
            m_ZDataInfo.GetAxisUnitLabel(ref s8);
            strLine = string.Format("{0}{1}{2}{3} {4} {5}", this.FormatSpace(n6.ToString(), 10),
            this.FormatSpace(n7.ToString(), 5), this.FormatSpace(n8.ToString(), 5),
            this.FormatSpace(n9.ToString(), 5),
           this.FormatSpace(s7, UFF58.UFF_SPECIFIC_DATA_TYPE_ORDER),
           this.FormatSpace(s8, UFF58.UFF_SPECIFIC_DATA_TYPE_ORDER));
            writer.WriteLine(strLine);

            // Values are written as E4 text right-aligned in 13 columns, six to a line. For
            // example, with nDataCount 8, indices 0 to 5 flush at index 5, and indices 6 and 7
            // flush as a short line at index 7. A count of 0 writes no value lines, and a count
            // above data.Length throws IndexOutOfRangeException.
            str = "";
            for (nIndex = 0; nIndex < nDataCount; nIndex++)
            {
                str = str + this.FormatSpace(data[nIndex].ToString("E4", System.Globalization.CultureInfo.InvariantCulture), 13);
                // (nIndex + 1) % 6 closes each full group of six. The else branch flushes the
                // remainder only at the last index, so a count that is a multiple of six never
                // writes an empty line.
                if (nIndex > 0 && (nIndex + 1) % 6 == 0)
                {
                    writer.WriteLine(str);
                    str = "";
                }
                else if (nIndex == nDataCount - 1)
                {
                    writer.WriteLine(str);
                    str = "";
                }
            }
            // Writes the closing delimiter, then flushes and closes so the file is complete when
            // true is returned.
            writer.WriteLine("    -1");
            writer.Flush();
            writer.Close();
            writer = null;
            return true;
        }

        /// <summary>
        /// Pads text on the right to 80 characters; longer text is returned whole.
        /// </summary>
        private string Format80A1(string strText)
        {
            return string.Format("{0,-80}", strText);

        }

        /// <summary>
        /// Right-aligns text to the given width, but only for widths 4, 5, 10, 12, 13 and 20. Text
        /// longer than the width is kept whole, and a null text formats as all spaces at those
        /// widths.
        /// </summary>
        private string FormatSpace(string strText, int space)
        {
            string strResult="";
            switch (space)
            {
                case 4:
                    strResult = string.Format("{0,4}", strText);
                    break;
                case 5:
                    strResult = String.Format("{0,5}", strText);
                    break;
                case 10:
                    strResult = string.Format("{0,10}", strText);
                    break;
                case 12:
                    strResult = string.Format("{0,12}", strText);
                    break;
                case 13:
                    strResult = string.Format("{0,13}", strText);
                    break;
                case 20:
                    strResult = string.Format("{0,20}", strText);
                    break;
                // Any other width returns the text unchanged, including null.
                default:
                    strResult = strText;
                    break;

            }
            return strResult;
        }

        /// <summary>
        /// Must run before any setter or writer. Calling it again replaces every helper and
        /// discards all stored settings.
        /// </summary>
        public void init()
        {
            m_ResponseNode = new NODEINFO();
            m_ReferenceNode = new NODEINFO();
            m_DataInfo = new CDATAINFO();
            m_XDataInfo = new ADataInfo();
            m_Y1DataInfo = new ADataInfo();
            m_Y2DataInfo = new ADataInfo();
            m_ZDataInfo = new ADataInfo();
        }

        /// <summary>
        /// Writes the same header lines as WriteData(int, ...) but leaves the file open in
        /// streamWriter for WriteData(double[]) and CloseStreamWriter, and always returns true.
        /// Calling it again replaces the field without closing the earlier writer.
        /// </summary>
        public bool WriteDataHeader(bool isAppend)
        {
            int nNodeNo;
            int nDirection;
            string strEntryName;
            int nDataType;
            int nDataCount;
            int m_nAbscissaSpacing;
            double min;
            double inc;
            double zvalue;
            int m_nFunctionType;
            int m_nRecordType;
            int m_nDatacharacteristics;
            int m_nDatatype;
            string str3;
            string str4;
            // Opens with the same truncate-or-append and encoding rules as the one-call writer.
            streamWriter = new StreamWriter(m_strFileName, isAppend, Encoding.Default);
            if (isAppend)
            {
                streamWriter.WriteLine();
            }
            streamWriter.WriteLine("    -1");
            streamWriter.WriteLine("    58");
            streamWriter.WriteLine("CaldaTia Testing&Measureing Corporation");
            streamWriter.WriteLine("NONE");
            streamWriter.WriteLine(string.Concat(new object[] {
                DateTime.Now.ToString("dd-"),
                GetMonth(DateTime.Now.Month),
                "-",
                DateTime.Now.ToString("yyyy")[2],
                DateTime.Now.ToString("yyyy")[3],
                DateTime.Now.ToString(" HH:mm:ss") }));
            streamWriter.WriteLine("NONE");
            streamWriter.WriteLine("NONE");
            nNodeNo = 0;
            nDirection = 0;
            strEntryName = "NONE";
            m_ResponseNode.GetNodeInfo(ref nNodeNo, ref nDirection, ref strEntryName);
            strEntryName = string.Format("{0,-10}", strEntryName);


            string strLine = string.Format("{0}{1}{2}{3} {4}{5}{6} {7}{8}{9}",
            this.FormatSpace(GetFunctionType().ToString(), 5),
            this.FormatSpace(m_nFunctionID.ToString(), 10),
            this.FormatSpace(m_nVersionNum.ToString(), 5),
            this.FormatSpace(m_nLCID.ToString(), 10),
            strEntryName,
            this.FormatSpace(nNodeNo.ToString(), 10),
            this.FormatSpace(nDirection.ToString(), 4),
            strEntryName,
            this.FormatSpace(nNodeNo.ToString(), 10),
            this.FormatSpace(nDirection.ToString(), 4));
            streamWriter.WriteLine(strLine);

            nDataType = m_DataInfo.GetDataType();
            nDataCount = m_DataInfo.GetDataCount();
            m_nAbscissaSpacing = 0;
            min = 0;
            inc = 0;
            zvalue = 0;
            // The ref order is spacing, increment, minimum, z value; the line below prints minimum
            // before increment, as in the one-call writer.
            m_DataInfo.GetAbscissaInfo(
            ref m_nAbscissaSpacing, ref inc, ref min, ref zvalue);

            strLine = string.Format("{0}{1}{2}{3}{4}{5}",
            this.FormatSpace(nDataType.ToString(), 10),
            this.FormatSpace(nDataCount.ToString(), 10),
            this.FormatSpace(m_nAbscissaSpacing.ToString(), 10),
            this.FormatSpace(min.ToString("E5", System.Globalization.CultureInfo.InvariantCulture), 13),
            this.FormatSpace(inc.ToString("E5", System.Globalization.CultureInfo.InvariantCulture), 13),
            this.FormatSpace(zvalue.ToString("E5", System.Globalization.CultureInfo.InvariantCulture), 13));
            streamWriter.WriteLine(strLine);

            // These locals shadow the fields of the same names, so the fields are left unchanged;
            // each axis block resets them to zero first.
            m_nFunctionType = 0; m_nRecordType = 0; m_nDatacharacteristics = 0; m_nDatatype = 0;
            m_XDataInfo.GetDataType(ref m_nFunctionType, ref m_nRecordType, ref m_nDatacharacteristics, ref m_nDatatype);
            str3 = null;
            str4 = null;
            m_XDataInfo.GetAxisLabel(ref str3);
            m_XDataInfo.GetAxisUnitLabel(ref str4);
            strLine = string.Format("{0}{1}{2}{3} {4} {5}", this.FormatSpace(m_nFunctionType.ToString(), 10),
                this.FormatSpace(m_nRecordType.ToString(), 5), this.FormatSpace(m_nDatacharacteristics.ToString(), 5),
                this.FormatSpace(m_nDatatype.ToString(), 5),
               this.FormatSpace(str3, UFF58.UFF_SPECIFIC_DATA_TYPE_ORDER),
               this.FormatSpace(str4, UFF58.UFF_SPECIFIC_DATA_TYPE_ORDER));
            streamWriter.WriteLine(strLine);

            m_nFunctionType = 0; m_nRecordType = 0; m_nDatacharacteristics = 0; m_nDatatype = 0;
            m_Y1DataInfo.GetDataType(ref m_nFunctionType, ref m_nRecordType, ref m_nDatacharacteristics, ref m_nDatatype);
            str3 = null;
            str4 = null;
            m_Y1DataInfo.GetAxisLabel(ref str3);
            m_Y1DataInfo.GetAxisUnitLabel(ref str4);
            strLine = string.Format("{0}{1}{2}{3} {4} {5}", this.FormatSpace(m_nFunctionType.ToString(), 10),
                this.FormatSpace(m_nRecordType.ToString(), 5), this.FormatSpace(m_nDatacharacteristics.ToString(), 5),
                this.FormatSpace(m_nDatatype.ToString(), 5),
               this.FormatSpace(str3, UFF58.UFF_SPECIFIC_DATA_TYPE_ORDER),
               this.FormatSpace(str4, UFF58.UFF_SPECIFIC_DATA_TYPE_ORDER));
            streamWriter.WriteLine(strLine);

            m_nFunctionType = 0; m_nRecordType = 0; m_nDatacharacteristics = 0; m_nDatatype = 0;
            m_Y2DataInfo.GetDataType(ref m_nFunctionType, ref m_nRecordType, ref m_nDatacharacteristics, ref m_nDatatype);
            str3 = null;
            str4 = null;
            m_Y2DataInfo.GetAxisLabel(ref str3);
            m_Y2DataInfo.GetAxisUnitLabel(ref str4);
            strLine = string.Format("{0}{1}{2}{3} {4} {5}", this.FormatSpace(m_nFunctionType.ToString(), 10),
                this.FormatSpace(m_nRecordType.ToString(), 5), this.FormatSpace(m_nDatacharacteristics.ToString(), 5),
                this.FormatSpace(m_nDatatype.ToString(), 5),
               this.FormatSpace(str3, UFF58.UFF_SPECIFIC_DATA_TYPE_ORDER),
               this.FormatSpace(str4, UFF58.UFF_SPECIFIC_DATA_TYPE_ORDER));
            streamWriter.WriteLine(strLine);

            m_nFunctionType = 0; m_nRecordType = 0; m_nDatacharacteristics = 0; m_nDatatype = 0;
            m_ZDataInfo.GetDataType(ref m_nFunctionType, ref m_nRecordType, ref m_nDatacharacteristics, ref m_nDatatype);
            str3 = null;
            str4 = null;
            m_ZDataInfo.GetAxisLabel(ref str3);
            m_ZDataInfo.GetAxisUnitLabel(ref str4);
            strLine = string.Format("{0}{1}{2}{3} {4} {5}", this.FormatSpace(m_nFunctionType.ToString(), 10),
                this.FormatSpace(m_nRecordType.ToString(), 5), this.FormatSpace(m_nDatacharacteristics.ToString(), 5),
                this.FormatSpace(m_nDatatype.ToString(), 5),
               this.FormatSpace(str3, UFF58.UFF_SPECIFIC_DATA_TYPE_ORDER),
               this.FormatSpace(str4, UFF58.UFF_SPECIFIC_DATA_TYPE_ORDER));
            streamWriter.WriteLine(strLine);
            return true;
        }

        /// <summary>
        /// Appends value lines to the open record, six E4 values per line in 13-wide fields. Every
        /// call starts at a new line, so passing chunks whose length is not a multiple of six
        /// leaves short lines in the middle of the value block.
        /// </summary>
        public void WriteData(double[] data)
        {
            int nNodeNo;
            // With no open header writer, the call writes nothing and raises no error.
            if (streamWriter != null)
            {
                string s2 = "";
                for (nNodeNo = 0; nNodeNo < data.Length; nNodeNo++)
                {
                    s2 = s2 + this.FormatSpace(data[nNodeNo].ToString("E4", System.Globalization.CultureInfo.InvariantCulture), 13);
                    // Grouping counts from index 0 of this call's array, not from values written
                    // by earlier calls.
                    if (nNodeNo > 0 && (nNodeNo + 1) % 6 == 0)
                    {
                        streamWriter.WriteLine(s2);
                        s2 = "";
                    }
                    else if (nNodeNo == data.Length - 1)
                    {
                        streamWriter.WriteLine(s2);
                        s2 = "";
                    }
                }
            }
        }

        /// <summary>
        /// Ends the streamed record with the delimiter and closes the file. It must follow
        /// WriteDataHeader, because with no open writer the first line throws
        /// NullReferenceException.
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
