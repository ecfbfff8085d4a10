/*
 * Loads railway line data (kilometre range, curves, slopes, stations and D/Q/S segments) from a
 * spreadsheet into four lists, caches it as two binary .dat files, and answers position lookups
 * from those lists. GetGongliLineInfo drives the import: GetLineExcel fills the lists and
 * kilometre range, then SaveTempLineInfoFile writes one file with positions as read and one with
 * every position mirrored across the line length. LoadHistoryGongliInfo reads either file back
 * into the same lists, so the import and the load both overwrite the lists and
 * m_KilometreStart/m_KilometreEnd. Cache and parameter paths come from GetReadPath, which depends
 * on what SetParam stored. A separate XML file holds the line type, wheel diameter and display
 * setting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using System.Diagnostics;

using MSOffice;
using Algorithm;
using Common;
using ObdeVio;
using FenbeVel;

namespace RunGongliLine
{
    
    /// <summary>
    /// Sequential layout lets Marshal copy each station to and from a fixed-size byte record in the
    /// .dat cache, so field order and sizes here define the record format on disk.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RailwayStation
    {
        /// <summary>
        /// Marshalled inline as a fixed 32-character field, so every record has the same size; a
        /// longer name is cut to fit when written to the cache.
        /// </summary>
        [MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string strStationName;
        public double dbPlace;
        /// <summary>
        /// Gives an empty name rather than the null a default-constructed station has.
        /// </summary>
        public void Reset()
        {
            strStationName = "";
            dbPlace = 0;
        }
    }
    /// <summary>
    /// The same defaults (line type 0, wheel diameter 20.0, show kilometre 3.0) are used for the
    /// field below and as the fallback in ReadGongliParam.
    /// </summary>
    public struct GongliParam
    {
        public int nLineType;
        public double dbWheelDiameter;
        public double dbShowKilometre;
        public GongliParam(int LineType, double WheelDiameter, double ShowKilometre)
        {
            this.nLineType = LineType;
            this.dbWheelDiameter = WheelDiameter;
            this.dbShowKilometre = ShowKilometre;
        }
    }
    /// <summary>
    /// Holds one line's data in memory, and every import, load and save goes through the same four
    /// lists and the single m_DataOperator, so these calls must not overlap.
    /// </summary>
    public class GongliInfo
    {
        //是否是离线(分析界面)
        private bool m_IsAnalysis = true;

        /// <summary>
        /// Threshold used when reversing curves and slopes: an end point not above it marks a
        /// single-point entry rather than a range.
        /// </summary>
        private const double DOUBLE_EPSILON = 0.00000001;
        /// <summary>
        /// Records in the .dat cache start at this offset; the constructor passes it to the
        /// operator, so the marshalled BinaryFileHeader must fit within it or the header write is
        /// refused.
        /// </summary>
        private const int BinaryHeadSize = 64;
        protected List<RailwayStation> m_lstRailwayStation = new List<RailwayStation>();
        protected List<DQSInfo> m_lstDQSInfo = new List<DQSInfo>();
        protected List<CurveInfo> m_lstCurveInfo = new List<CurveInfo>();
        protected List<SlopeInfo> m_lstSlopeInfo = new List<SlopeInfo>();
        /// <summary>
        /// One operator is reused for every cache file, opened and closed within each load or save
        /// method.
        /// </summary>
        protected LineDataOperator m_DataOperator = new LineDataOperator();

        /// <summary>
        /// Set only by SetParam; when it is null, GetReadPath falls back to the shared temp folder
        /// and SaveGongliParam skips the copy into the run folder.
        /// </summary>
        private IMainController m_IMainController;

        /// <summary>
        /// Whole-number kilometre marks from the first and last filled rows of the spreadsheet's
        /// kilometre column, or from a cache header; their difference times 1000 is the line length
        /// used for mirroring.
        /// </summary>
        public int m_KilometreStart;
        public int m_KilometreEnd;

        /// <summary>
        /// Its nLineType picks which cache file receives the unmirrored data on import.
        /// </summary>
        public GongliParam m_GongliParam = new GongliParam(0, 20.0, 3.0);
        #region ========参数文件辅助========================
        /// <summary>
        /// Element and attribute names for the parameter XML; SaveGongliParam and ReadGongliParam
        /// must use the same names for a saved file to be read back.
        /// </summary>
        string LineType = "LineType";
        string GongliParams = "GongliParams";
        string GongliParam = "GongliParam";
        string WheelDiameter = "WheelDiameter";
        string ShowKilometre = "ShowKilometre";
        string ParamFileName = "GongliParam.Xml";

        #endregion
        /// <summary>
        /// Shrinks the operator's head region from its 4096 default to 64 so header writes and
        /// record appends use this class's layout.
        /// </summary>
        public GongliInfo()
        {
            m_DataOperator.SetFileHeadSize(BinaryHeadSize);
        }
        /// <summary>
        /// Call before any import or load in analysis mode, otherwise cache files go to and come
        /// from the shared temp folder.
        /// </summary>
        public void SetParam(bool _IsAnalysis, IMainController _IMainController)
        {
            m_IsAnalysis = _IsAnalysis;
            m_IMainController = _IMainController;
        }
        public List<RailwayStation> lstRailwayStation
        {
            get { return m_lstRailwayStation; }
        }
        public List<DQSInfo> lstDQSInfo
        {
            get { return m_lstDQSInfo; }
        }
        public List<CurveInfo> lstCurveInfo
        {
            get { return m_lstCurveInfo; }
        }
        public List<SlopeInfo> lstSlopeInfo
        {
            get { return m_lstSlopeInfo; }
        }

        /// <summary>
        /// Returns -1 when no file was chosen, otherwise 1 or 0 depending on the dialog call's
        /// result; the spreadsheet is read and both cache files are written before that result is
        /// checked. The tip is shown on the passed controller, while cache paths use the one from
        /// SetParam.
        /// </summary>
        public int GetGongliLineInfo(IMainController MainController, int nShowType)
        {
            string sFileName = "";

            // The callback stores the chosen path; if it never runs or gives blank text, the
            // method stops before touching Excel.
            bool bRet = WpfUtil.OpenFile(4050, "", (string A) => sFileName = A, 3602);

            if (string.IsNullOrWhiteSpace(sFileName))
            {
                return -1;
            }

            if (null != MainController)
            {
                MainController.ShowTip(MultiLanguage.GetText(3617), false);
            }

            // The used range's row count bounds every column scan in GetLineExcel; the workbook is
            // closed and disposed before the cache files are written.
            MSExcel.Open(sFileName);
            int nRows = 1;
            int nCols = 1;
            MSExcel.GetUsedRange(ref nRows, ref nCols);
            GetLineExcel(nRows, nCols);
            MSExcel.Close();
            MSExcel.Dispose();

            // Writes both cache files from the freshly filled lists; which file holds mirrored
            // data depends on the current line type.
            SaveTempLineInfoFile(m_GongliParam.nLineType);

            if (null != MainController)
            {
                MainController.HideTip();
            }

            if (bRet)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Line type 1 puts mirrored data in the GongliGraph file (run type 0) and as-read data in
        /// GongliGraphR (run type 1); any other value does the reverse. Both files are rewritten
        /// either way.
        /// </summary>
        void SaveTempLineInfoFile(int nTempletMode)
        {
            if (nTempletMode == 1)
            {
                SaveRInfoToBinFile(0);
                SaveInfoToBinFile(1);
            }
            else
            {
                SaveInfoToBinFile(0);
                SaveRInfoToBinFile(1);
            }
        }
        /// <summary>
        /// Scans five fixed column groups from index 3 up to nRows, stopping each group at its
        /// first empty cell. The row count passed in limits the scan even if data goes further.
        /// </summary>
        public void GetLineExcel(int nRows, int nCols)
        {
            string strValue = "";
            int nRow = 0;
            int nCol = 0;

            nRow = 2;
            nCol = 3;
            // Kilometre marks: a cell "AB12" at the first index sets start to 12, and every later
            // filled cell overwrites end, so end comes from the last filled cell.
            for (int i = nCol; i <= nRows; i++)
            {
                strValue = MSExcel.GetCellValue(i, nRow);
                if (strValue == "")
                {
                    break;
                }
                if (i == 3)
                {
                    // The first two characters are dropped before parsing; a cell shorter than two
                    // characters makes Substring throw, and digits that fail to parse give 0.
                    int.TryParse(strValue.Substring(2), out m_KilometreStart);
                }
                int.TryParse(strValue.Substring(2), out m_KilometreEnd);
            }

            nRow = 4;
            // Curves: start, end, radius and a fourth value from four adjacent columns; an
            // unparsable cell leaves 0 in that field.
            m_lstCurveInfo.Clear();
            // One instance is reused across rows, and each row overwrites every field before it is
            // added.
            CurveInfo curveInfo = new CurveInfo();
            for (int i = nCol; i <= nRows; i++)
            {
                strValue = MSExcel.GetCellValue(i, nRow);
                if (strValue == "")
                {
                    break;
                }
                double.TryParse(strValue, out curveInfo.dbStartPoint);

                strValue = MSExcel.GetCellValue(i, nRow + 1);
                double.TryParse(strValue, out curveInfo.dbEndPoint);

                strValue = MSExcel.GetCellValue(i, nRow + 2);
                double.TryParse(strValue, out curveInfo.dbRadius);

                strValue = MSExcel.GetCellValue(i, nRow + 3);
                double.TryParse(strValue, out curveInfo.dbAbate);

                m_lstCurveInfo.Add(curveInfo);
            }

            nRow = 9;
            // Slopes: start, end and gradient from three adjacent columns.
            m_lstSlopeInfo.Clear();
            SlopeInfo slopeInfo = new SlopeInfo();
            for (int i = nCol; i <= nRows; i++)
            {
                strValue = MSExcel.GetCellValue(i, nRow);
                if (strValue == "")
                {
                    break;
                }
                double.TryParse(strValue, out slopeInfo.dbStartPoint);

                strValue = MSExcel.GetCellValue(i, nRow + 1);
                double.TryParse(strValue, out slopeInfo.dbEndPoint);

                strValue = MSExcel.GetCellValue(i, nRow + 2);
                double.TryParse(strValue, out slopeInfo.dbGradient);

                m_lstSlopeInfo.Add(slopeInfo);
            }

            nRow = 13;
            // Stations: name and place from two adjacent columns; because RailwayStation is a
            // struct, each Add stores a separate copy of rs.
            m_lstRailwayStation.Clear();
            RailwayStation rs = new RailwayStation();
            for (int i = nCol; i <= nRows; i++)
            {
                strValue = MSExcel.GetCellValue(i, nRow);
                if (strValue == "")
                {
                    break;
                }

                rs.strStationName= strValue;
                strValue = MSExcel.GetCellValue(i, nRow + 1);
                double.TryParse(strValue, out rs.dbPlace);

                m_lstRailwayStation.Add(rs);
            }

            nRow = 17;
            // D/Q/S segments: type letter, start and end from three adjacent columns.
            m_lstDQSInfo.Clear();
            DQSInfo dqsInfo = new DQSInfo();
            for (int i = nCol; i <= nRows; i++)
            {
                strValue = MSExcel.GetCellValue(i, nRow);
                if (strValue == "")
                {
                    break;
                }
                
                // D, Q and S map to types 0, 1 and 2; any other letter leaves the type of the
                // previous row (or the default for the first row), because dqsInfo is reused.
                if (strValue == "D")
                {
                    dqsInfo.nType = 0;
                }
                else if (strValue == "Q")
                {
                    dqsInfo.nType = 1;
                }
                else if (strValue == "S")
                {
                    dqsInfo.nType = 2;
                }

                strValue = MSExcel.GetCellValue(i, nRow + 1);
                double.TryParse(strValue, out dqsInfo.dbStartPoint);


                strValue = MSExcel.GetCellValue(i, nRow + 2);
                double.TryParse(strValue, out dqsInfo.dbEndPoint);

                m_lstDQSInfo.Add(dqsInfo);
            }
        }
        /// <summary>
        /// Converts the mileage by ×1000 to the position scale and returns the first station in
        /// list order placed strictly beyond it; e.g. 1.2 with stations at 800 and 1500 gives the
        /// 1500 one.
        /// </summary>
        public RailwayStation GetNextStationInfo(double dbCurMileage)
        {
            double dbLength = dbCurMileage * 1000;
            foreach (RailwayStation rInfo in m_lstRailwayStation)
            {
                if (rInfo.dbPlace > dbLength)
                {
                    return rInfo;
                }
            }
            // No later station (or an empty list) gives a default struct with a null name and
            // place 0.
            return new RailwayStation();
        }
        /// <summary>
        /// Returns the first curve in list order whose end lies beyond the position, without
        /// checking its start, so a position before a curve yields that coming curve: 1.2 with
        /// curves [0,800] and [1500,2000] returns the second.
        /// </summary>
        public CurveInfo GetCurveInfo(double dbCurMileage)
        {
            double dbLength = dbCurMileage * 1000;

            foreach (CurveInfo cInfo in m_lstCurveInfo)
            {
                if (dbLength < cInfo.dbEndPoint)
                {
                    return cInfo;
                }
            }
            return new CurveInfo();
        }

        #region ========实现同一分析中线型的缓存(保存文件并读出)========================
        /// <summary>
        /// In analysis mode with a controller, the folder of the active run file; otherwise
        /// config\Tmp under the application base folder. Both cache and parameter reads use this
        /// path.
        /// </summary>
        private string GetReadPath()
        {
            string strPath = "";
            if (m_IsAnalysis && null != m_IMainController)
            {
                IProject ipro = m_IMainController.GetIProject();
                RunInfo runInfo = ipro.GetActiveRunInfo();
                string strFileName = runInfo.RunPath;
                strPath = System.IO.Path.GetDirectoryName(strFileName);
            }
            else
            {
                strPath = System.AppDomain.CurrentDomain.BaseDirectory + "config\\Tmp";
            }
            return strPath;
        }
        /// <summary>
        /// Run type 1 maps to the GongliGraphR name and every other value to GongliGraph.
        /// </summary>
        private string GetReadName(int nRunType)
        {
            string strName = "";
            if (nRunType == 1)
            {
                strName = "GongliGraphR";
            }
            else
            {
                strName = "GongliGraph";
            }

            return strName;
        }
        /// <summary>
        /// Returns false, with the lists unchanged, when the folder or file is missing or the file
        /// is no longer than the header; otherwise replaces all four lists and the kilometre range.
        /// </summary>
        public bool LoadHistoryGongliInfo(int nRunType)
        {
            string strPath = GetReadPath();
            if (!Directory.Exists(strPath))
            {
                return false;
            }
            string strName = GetReadName(nRunType);
            if (!m_DataOperator.OpenFile(strPath, strName, ".dat", false))
            {
                return false;
            }

            // The header is marshalled from the first bytes of the file; its counts decide how
            // many records of each kind follow.
            int nSize = Marshal.SizeOf(typeof(BinaryFileHeader));
            if (m_DataOperator.FileLength() <= nSize)
            {
                m_DataOperator.CloseFile();
                return false;
            }

            byte[] byteHeder = new byte[nSize];
            m_DataOperator.ReadHeadData(byteHeder, 0, nSize);

            IntPtr buffer = Marshal.AllocHGlobal(nSize);
            Marshal.Copy(byteHeder, 0, buffer, nSize);
            BinaryFileHeader bfHeader = (BinaryFileHeader)Marshal.PtrToStructure(buffer, typeof(BinaryFileHeader));
            Marshal.FreeHGlobal(buffer);

            m_KilometreStart = bfHeader.KilometreStart;
            m_KilometreEnd = bfHeader.KilometreEnd;
            // Raises an assertion failure if the file was written for a different run type than
            // the one asked for.
            System.Diagnostics.Trace.Assert(nRunType == bfHeader.nRunType);

            // Records begin at the fixed head size, not right after the header struct, and are
            // read in the same order they were written: stations, D/Q/S, curves, slopes.
            long offset = BinaryHeadSize;
            int k = 0;
            m_lstRailwayStation.Clear();
            int nReadSize = Marshal.SizeOf(typeof(RailwayStation));
            // One unmanaged buffer per record type is reused for every record and freed after the
            // loop.
            IntPtr buff = Marshal.AllocHGlobal(nReadSize);
            byte[] byte1 = new byte[nReadSize];
            for (k = 0; k < bfHeader.RailwayStationCount; k++)
            {
                m_DataOperator.ReadFileData(offset, nReadSize, byte1, 0);
                Marshal.Copy(byte1, 0, buff, nReadSize);
                RailwayStation rInfo = (RailwayStation)Marshal.PtrToStructure(buff, typeof(RailwayStation));
                m_lstRailwayStation.Add(rInfo);
                offset += nReadSize;
            }
            Marshal.FreeHGlobal(buff);

            m_lstDQSInfo.Clear();
            int nReadDSize = Marshal.SizeOf(typeof(DQSInfo));
            IntPtr buff2 = Marshal.AllocHGlobal(nReadDSize);
            byte[] byte2 = new byte[nReadDSize];
            for (k = 0; k < bfHeader.DQSInfoCount; k++)
            {
                m_DataOperator.ReadFileData(offset, nReadDSize, byte2, 0);
                Marshal.Copy(byte2, 0, buff2, nReadDSize);
                DQSInfo dInfo = (DQSInfo)Marshal.PtrToStructure(buff2, typeof(DQSInfo));
                m_lstDQSInfo.Add(dInfo);
                offset += nReadDSize;
            }
            Marshal.FreeHGlobal(buff2);

            m_lstCurveInfo.Clear();
            int nReadCSize = Marshal.SizeOf(typeof(CurveInfo));
            IntPtr buff3 = Marshal.AllocHGlobal(nReadCSize);
            byte[] byte3 = new byte[nReadCSize];
            for (k = 0; k < bfHeader.CurveInfoCount; k++)
            {
                m_DataOperator.ReadFileData(offset, nReadCSize, byte3, 0);
                Marshal.Copy(byte3, 0, buff3, nReadCSize);
                CurveInfo cInfo = (CurveInfo)Marshal.PtrToStructure(buff3, typeof(CurveInfo));
                m_lstCurveInfo.Add(cInfo);
                offset += nReadCSize;
            }
            Marshal.FreeHGlobal(buff3);

            m_lstSlopeInfo.Clear();
            int nReadSSize = Marshal.SizeOf(typeof(SlopeInfo));
            IntPtr buff4 = Marshal.AllocHGlobal(nReadSSize);
            byte[] byte4 = new byte[nReadSSize];
            for (k = 0; k < bfHeader.SlopeInfoCount; k++)
            {
                m_DataOperator.ReadFileData(offset, nReadSSize, byte4, 0);
                Marshal.Copy(byte4, 0, buff4, nReadSSize);
                SlopeInfo sInfo = (SlopeInfo)Marshal.PtrToStructure(buff4, typeof(SlopeInfo));
                m_lstSlopeInfo.Add(sInfo);
                offset += nReadSSize;
            }
            Marshal.FreeHGlobal(buff4);


            m_DataOperator.CloseFile();

            return true;
        }
        /// <summary>
        /// Writes the lists as they are: header at offset 0, then stations, D/Q/S, curves and
        /// slopes appended in that order, which LoadHistoryGongliInfo relies on. Creates the target
        /// folder if needed.
        /// </summary>
        private bool SaveInfoToBinFile(int nRunType)
        {
            string strPath = GetReadPath();
            if (!Directory.Exists(strPath))
            {
                Directory.CreateDirectory(strPath);
            }
            string strName = GetReadName(nRunType);
            if (!m_DataOperator.OpenFile(strPath, strName, ".dat", true))
            {
                return false;
            }

            //save head
            BinaryFileHeader bfHeader;
            bfHeader.KilometreStart = m_KilometreStart;
            bfHeader.KilometreEnd = m_KilometreEnd;
            bfHeader.RailwayStationCount = lstRailwayStation.Count;
            bfHeader.DQSInfoCount = lstDQSInfo.Count;
            bfHeader.CurveInfoCount = lstCurveInfo.Count;
            bfHeader.SlopeInfoCount = lstSlopeInfo.Count;
            bfHeader.nRunType = nRunType;

            // The header struct is marshalled to bytes through a temporary unmanaged buffer;
            // WriteHeadData refuses it if it exceeds the 64-byte head region.
            int nHeadSize = Marshal.SizeOf(typeof(BinaryFileHeader));
            IntPtr pFileHeaderBuf = Marshal.AllocHGlobal(nHeadSize);
            Marshal.StructureToPtr(bfHeader, pFileHeaderBuf, true);
            byte[] buffHead = new byte[nHeadSize];
            Marshal.Copy(pFileHeaderBuf, buffHead, 0, nHeadSize);
            m_DataOperator.WriteHeadData(0, buffHead, 0, nHeadSize);
            Marshal.FreeHGlobal(pFileHeaderBuf);

            // Each SaveFileData call appends at the current file length, so the first record lands
            // at offset 64 and each next one directly after the last.
            int nSize1 = Marshal.SizeOf(typeof(RailwayStation));
            IntPtr gMemBuf = Marshal.AllocHGlobal(nSize1);
            byte[] nRInfoBuf = new byte[nSize1];
            foreach (RailwayStation item in lstRailwayStation)
            {
                Marshal.StructureToPtr(item, gMemBuf, true);
                Marshal.Copy(gMemBuf, nRInfoBuf, 0, nSize1);
                m_DataOperator.SaveFileData(nSize1, nRInfoBuf);
            }
            Marshal.FreeHGlobal(gMemBuf);

            int nSize2 = Marshal.SizeOf(typeof(DQSInfo));
            IntPtr dMemBuf = Marshal.AllocHGlobal(nSize2);
            byte[] nDInfoBuf = new byte[nSize2];
            foreach (DQSInfo item in lstDQSInfo)
            {
                Marshal.StructureToPtr(item, dMemBuf, true);
                Marshal.Copy(dMemBuf, nDInfoBuf, 0, nSize2);
                m_DataOperator.SaveFileData(nSize2, nDInfoBuf);
            }
            Marshal.FreeHGlobal(dMemBuf);

            int nSize3 = Marshal.SizeOf(typeof(CurveInfo));
            IntPtr cMemBuf = Marshal.AllocHGlobal(nSize3);
            byte[] nCInfoBuf = new byte[nSize3];
            foreach (CurveInfo item in lstCurveInfo)
            {
                Marshal.StructureToPtr(item, cMemBuf, true);
                Marshal.Copy(cMemBuf, nCInfoBuf, 0, nSize3);
                m_DataOperator.SaveFileData(nSize3, nCInfoBuf);
            }
            Marshal.FreeHGlobal(cMemBuf);

            int nSize4 = Marshal.SizeOf(typeof(SlopeInfo));
            IntPtr sMemBuf = Marshal.AllocHGlobal(nSize4);
            byte[] nSInfoBuf = new byte[nSize4];
            foreach (SlopeInfo item in lstSlopeInfo)
            {
                Marshal.StructureToPtr(item, sMemBuf, true);
                Marshal.Copy(sMemBuf, nSInfoBuf, 0, nSize4);
                m_DataOperator.SaveFileData(nSize4, nSInfoBuf);
            }
            Marshal.FreeHGlobal(sMemBuf);

            m_DataOperator.CloseFile();

            return true;
        }

        /// <summary>
        /// Same layout as SaveInfoToBinFile, but every list is written in reverse order with
        /// positions mirrored across the line length, so the data reads as if the line were run
        /// from the other end.
        /// </summary>
        private bool SaveRInfoToBinFile(int nRunType)
        {
            string strPath = GetReadPath();
            if (!Directory.Exists(strPath))
            {
                Directory.CreateDirectory(strPath);
            }
            string strName = GetReadName(nRunType);
            if (!m_DataOperator.OpenFile(strPath, strName, ".dat", true))
            {
                return false;
            }

            //save head
            BinaryFileHeader bfHeader;
            bfHeader.KilometreStart = m_KilometreStart;
            bfHeader.KilometreEnd = m_KilometreEnd;
            bfHeader.RailwayStationCount = lstRailwayStation.Count;
            bfHeader.DQSInfoCount = lstDQSInfo.Count;
            bfHeader.CurveInfoCount = lstCurveInfo.Count;
            bfHeader.SlopeInfoCount = lstSlopeInfo.Count;
            bfHeader.nRunType = nRunType;

            int nHeadSize = Marshal.SizeOf(typeof(BinaryFileHeader));
            IntPtr pFileHeaderBuf = Marshal.AllocHGlobal(nHeadSize);
            Marshal.StructureToPtr(bfHeader, pFileHeaderBuf, true);
            byte[] buffHead = new byte[nHeadSize];
            Marshal.Copy(pFileHeaderBuf, buffHead, 0, nHeadSize);
            m_DataOperator.WriteHeadData(0, buffHead, 0, nHeadSize);
            Marshal.FreeHGlobal(pFileHeaderBuf);



            // Line length on the position scale: start 10 and end 15 give 5000.
            double dbMileageLength = (m_KilometreEnd - m_KilometreStart) * 1000.0;

            //路径距离
            int k = 0;
            int nSize1 = Marshal.SizeOf(typeof(RailwayStation));
            IntPtr gMemBuf = Marshal.AllocHGlobal(nSize1);
            byte[] nRInfoBuf = new byte[nSize1];
            List<RailwayStation> lstRailwayStation1 = new List<RailwayStation>(lstRailwayStation);
            // Copies are reversed so the stored lists stay in their original order.
            lstRailwayStation1.Reverse();
            for (k = 0; k < lstRailwayStation1.Count; k++)
            {
                RailwayStation rs = lstRailwayStation1[k];
                // With length 5000, a station at 1200 is stored at 3800.
                rs.dbPlace = dbMileageLength - rs.dbPlace;
                Marshal.StructureToPtr(rs, gMemBuf, true);
                Marshal.Copy(gMemBuf, nRInfoBuf, 0, nSize1);
                m_DataOperator.SaveFileData(nSize1, nRInfoBuf);
            }
            Marshal.FreeHGlobal(gMemBuf);

            //衍生距离
            int nSize2 = Marshal.SizeOf(typeof(DQSInfo));
            IntPtr dMemBuf = Marshal.AllocHGlobal(nSize2);
            byte[] nDInfoBuf = new byte[nSize2];
            List<DQSInfo> lstDQSInfo1 = new List<DQSInfo>(lstDQSInfo);
            lstDQSInfo1.Reverse();
            for (k = 0; k < lstDQSInfo1.Count; k++)
            {
                DQSInfo info = lstDQSInfo1[k];
                // Type 0 (D) is stored as a single point: its start is mirrored and its end set to
                // 0. Other types are ranges whose ends swap when mirrored: [1000,1500] becomes
                // [3500,4000].
                if (info.nType == 0)
                {
                    info.dbStartPoint = dbMileageLength - info.dbStartPoint;
                    info.dbEndPoint = 0;
                }
                else
                {
                    double db0 = info.dbStartPoint;
                    double db1 = info.dbEndPoint;
                    info.dbStartPoint = dbMileageLength - db1;
                    info.dbEndPoint = dbMileageLength - db0;
                }

                Marshal.StructureToPtr(info, dMemBuf, true);
                Marshal.Copy(dMemBuf, nDInfoBuf, 0, nSize2);
                m_DataOperator.SaveFileData(nSize2, nDInfoBuf);
            }
            Marshal.FreeHGlobal(dMemBuf);

            //限速里程
            int nSize3 = Marshal.SizeOf(typeof(CurveInfo));
            IntPtr cMemBuf = Marshal.AllocHGlobal(nSize3);
            byte[] nCInfoBuf = new byte[nSize3];
            List<CurveInfo> lstCurveInfo1 = new List<CurveInfo>(lstCurveInfo);
            lstCurveInfo1.Reverse();
            for (k = 0; k < lstCurveInfo1.Count; k++)
            {
                CurveInfo info = lstCurveInfo1[k];
                // An end above the epsilon marks a range and is mirrored with its ends swapped;
                // otherwise the entry is a point, handled as for D-type segments.
                if (info.dbEndPoint > DOUBLE_EPSILON)
                {
                    double db0 = info.dbStartPoint;
                    double db1 = info.dbEndPoint;
                    info.dbStartPoint = dbMileageLength - db1;
                    info.dbEndPoint = dbMileageLength - db0;
                }
                else
                {
                    info.dbStartPoint = dbMileageLength - info.dbStartPoint;
                    info.dbEndPoint = 0;
                }
                Marshal.StructureToPtr(info, cMemBuf, true);
                Marshal.Copy(cMemBuf, nCInfoBuf, 0, nSize3);
                m_DataOperator.SaveFileData(nSize3, nCInfoBuf);
            }
            Marshal.FreeHGlobal(cMemBuf);

            //坡度信息            
            int nSize4 = Marshal.SizeOf(typeof(SlopeInfo));
            IntPtr sMemBuf = Marshal.AllocHGlobal(nSize4);
            byte[] nSInfoBuf = new byte[nSize4];
            List<SlopeInfo> lstSlopeInfo1 = new List<SlopeInfo>(lstSlopeInfo);
            lstSlopeInfo1.Reverse();

            for (k = 0; k < lstSlopeInfo1.Count; k++)
            {
                SlopeInfo info = lstSlopeInfo1[k];
                // The gradient's sign flips because the slope is travelled in the other direction;
                // a gradient of 5 is stored as -5.
                info.dbGradient = -info.dbGradient;
                if (info.dbEndPoint > DOUBLE_EPSILON)
                {
                    double db0 = info.dbStartPoint;
                    double db1 = info.dbEndPoint;
                    info.dbStartPoint = dbMileageLength - db1;
                    info.dbEndPoint = dbMileageLength - db0;
                }
                else
                {
                    info.dbStartPoint = dbMileageLength - info.dbStartPoint;
                    info.dbEndPoint = 0;
                }
                Marshal.StructureToPtr(info, sMemBuf, true);
                Marshal.Copy(sMemBuf, nSInfoBuf, 0, nSize4);
                m_DataOperator.SaveFileData(nSize4, nSInfoBuf);
            }
            Marshal.FreeHGlobal(sMemBuf);

            m_DataOperator.CloseFile();

            return true;
        }

        #endregion

        #region ========将线型信息保存到项目文件夹中========================
        /// <summary>
        /// Copies both cache files from config\Tmp into the given folder, replacing any existing
        /// copy; returns false only when config\Tmp is missing, and true even if neither file
        /// exists there.
        /// </summary>
        public bool SaveProjectLineInfoFile(string strPath)
        {
            string strSource = System.AppDomain.CurrentDomain.BaseDirectory + "config\\Tmp";
            if (!System.IO.Directory.Exists(strSource))
            {
                return false;
            }

            
           
            string name = "";
            string file1 = "";
            string file2 = "";
            name = "GongliGraph";
            file1 = strSource + "\\" + name + ".dat";
            file2 = strPath + "\\" + name + ".dat";
            if (System.IO.File.Exists(file1))
            {
                System.IO.File.Delete(file2); 
                System.IO.File.Copy(file1, file2);
            }
            name = "GongliGraphR";
            file1 = strSource + "\\" + name + ".dat";
            file2 = strPath + "\\" + name + ".dat";
            if (System.IO.File.Exists(file1))
            {
                System.IO.File.Delete(file2); 
                System.IO.File.Copy(file1, file2);
            }

            return true;
        }
        #endregion

        #region ========公里标参数设置========================
        /// <summary>
        /// Writes the three settings as attributes of one GongliParam element under a GongliParams
        /// root in config\Tmp, but only if that folder already exists. It then copies that file
        /// into the active run's folder when a controller and run path are set. Returns true if
        /// either step ran.
        /// </summary>
        public bool SaveGongliParam(GongliParam param)
        {
            bool bRet = false;
            string strPath = System.AppDomain.CurrentDomain.BaseDirectory + "config\\Tmp";
            if (System.IO.Directory.Exists(strPath))
            {
                XmlElement p_Element;
                XmlDocument p_xmlDoc = Utility.NewXmlDoc(GongliParams, out p_Element);

                XmlElement UserElement = p_Element.OwnerDocument.CreateElement(GongliParam);
                p_Element.AppendChild(UserElement); //加入节点

                XmlAttribute nUserAttri = p_Element.OwnerDocument.CreateAttribute(LineType);
                nUserAttri.Value = param.nLineType.ToString();

                XmlAttribute nRemarkAttri = p_Element.OwnerDocument.CreateAttribute(WheelDiameter);
                nRemarkAttri.Value = param.dbWheelDiameter.ToString();

                XmlAttribute nTimeAttri = p_Element.OwnerDocument.CreateAttribute(ShowKilometre);
                nTimeAttri.Value = param.dbShowKilometre.ToString();

                UserElement.Attributes.Append(nUserAttri);
                UserElement.Attributes.Append(nRemarkAttri);
                UserElement.Attributes.Append(nTimeAttri);
                if (!strPath.EndsWith("\\"))
                {
                    strPath += "\\";
                }
                p_xmlDoc.Save(strPath + ParamFileName);
            
                bRet = true;
            }

            // The copy takes the file from config\Tmp, so if the save above was skipped, any older
            // file there is copied instead, and an existing file in the run folder is deleted even
            // when there is nothing to copy.
            if (null != m_IMainController)
            {
                RunInfo runinfo = m_IMainController.GetIProject().GetActiveRunInfo();
                string strFileName = runinfo.RunPath;
                if (strFileName != null && strFileName != string.Empty)
                {
                    string strPath1 = Path.GetDirectoryName(strFileName) ;
                    if (!strPath1.EndsWith("\\"))
                    {
                        strPath1 += "\\";
                    }
                    string srcPath = strPath + ParamFileName;
                    string desPath = strPath1 + ParamFileName;
                    if (File.Exists(desPath))
                    {
                        File.Delete(desPath);
                    }
                    if (File.Exists(srcPath))
                    {
                        File.Copy(srcPath, desPath);
                    }
                    bRet = true;
                }
            }

            return bRet;
        }
        /// <summary>
        /// Reads from GetReadPath, which in analysis mode is the run folder that SaveGongliParam
        /// copies into. Missing folder, file or element leave the defaults 0, 20.0 and 3.0; the
        /// first GongliParam element wins, and all three attributes are expected on it.
        /// </summary>
        public GongliParam ReadGongliParam()
        {
            GongliParam param = new GongliParam(0, 20.0, 3.0);

            string strPath = GetReadPath();
            if (System.IO.Directory.Exists(strPath))
            {
                if (!strPath.EndsWith("\\"))
                {
                    strPath += "\\";
                }
                string strFile = strPath + ParamFileName;
                XmlNode node = Utility.GetXmlNode(strFile, GongliParams);
                if (null != node)
                {
                    XmlNodeList showNols = node.SelectNodes(GongliParam);
                    if ((null != showNols) && (showNols.Count > 0))
                    {
                        XmlNode UserNode = showNols[0];
                        param.nLineType = ExtFun.ToInt(UserNode.Attributes[LineType].InnerText);
                        param.dbWheelDiameter = ExtFun.ToDouble(UserNode.Attributes[WheelDiameter].InnerText);
                        param.dbShowKilometre = ExtFun.ToDouble(UserNode.Attributes[ShowKilometre].InnerText);
                    }
                }
            }
            return param;
        }
        /// <summary>
        /// Loads the cache file chosen by the saved line type and returns the shared curve list; if
        /// the load fails, the list still holds whatever it held before.
        /// </summary>
        public List<CurveInfo> ReadXianKuang()
        {
            GongliParam param = ReadGongliParam();
            LoadHistoryGongliInfo(param.nLineType);
            return lstCurveInfo;
        }
        #endregion
    }

    public class ReadGongLi
    {
        public static List<CurveInfo> GetRunCurveLineInfo(string strFileName)
        {
            List<CurveInfo> lstCurveInfo = new List<CurveInfo>();
            return lstCurveInfo;
        }
    }
}
