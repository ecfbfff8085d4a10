/*
 * Builds the peak and valley list shown beside a graph: it turns paired up and down sample indices
 * into X-axis values, formats them into aligned text rows, and measures the pixel box those rows
 * need. Callers first hand in the shared objects through the setters, and SetMiddleData decides
 * whether the signal is a time signal. CalFzPels then drives the rest and writes the coordinates,
 * text rows and box size into the PelsPosition object. CreateTimeSignalXLineCoord fills the X
 * table that GetXData reads. CreateVezFzValue builds the rows with the help of
 * GetFzListStringValue and GetStringMaxLength.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DisplayCommon;

namespace Display
{
    public class CalFzListPels
    {
        // 主窗口句柄
        public IntPtr m_hWnd;

        // 用来计算x轴每个坐标的计算X轴类
        public CalXPels m_CalXPels;

        // 用来计算y轴每个坐标的计算Y轴类
        public CalYPels m_CalYPels;

        // 指向所有图形坐标的指针
        public PelsPosition m_PelsPosition;

        // 指向条件视图类的指针
        public Condition m_Condition;

        // 指向图形属性视图类的指针
        public GraphAttribute m_GraphAttri;

        // 指向信息视图类
        public Information m_Information;

        // 指向绘制数据线绘制的坐标
        public LineCoordData m_LineCoordData;

        // 指向三种格式数值转换为字符串的类
        public GetStringValue m_GetXStringValue;

        // 是否是时间信号
        public bool m_IsTimeSignal;

        // 横轴的坐标值
        public float[] m_XLineCoordData;

        public void SetPelsPosition(PelsPosition PelsPosition)
        {
            m_PelsPosition = PelsPosition;
        }

        public void SetCalXPels(CalXPels CalXPels)
        {
            m_CalXPels = CalXPels;
        }

        public void SetCalYPels(CalYPels CalYPels)
        {
            m_CalYPels = CalYPels;
        }

        public void SetLineCoordData(LineCoordData Data)
        {
            m_LineCoordData = Data;
        }

        public void SetMiddleData(Condition Condition)
        {
            m_Condition = Condition;
            // Only a Y signal type of 1 counts as a time signal, and CalFzPels rebuilds the X
            // table only in that case.
            m_IsTimeSignal = (m_Condition.m_YSignalType == 1);
        }

        public void SetGraphAttribute(GraphAttribute Graph)
        {
            m_GraphAttri = Graph;
        }
        // 设置信息显示缓冲区指针

        public void SetInformation(Information Information)
        {
            m_Information = Information;
        }

        // 内部函数

        // 获取显示字符串列表
        protected void GetFzListStringValue(ref List<string> vecValueX, ref List<string> vecValueY)
        {
            List<DbPOS> Coord;
            int nCoordCount, i;
            string buf, bufValueY;
            String strFormat;

            Coord = m_PelsPosition.m_aFzCoordValue;
            nCoordCount = m_PelsPosition.m_aFzCoordValue.Count;

            strFormat = String.Format("{0:d}", m_Condition.m_nDigitsX); ;
            strFormat = "{0:f" + strFormat + "}";
            buf = "";
            // Both lists are replaced with new ones, so whatever the caller passed in is
            // discarded.
            vecValueY = new List<string>();
            vecValueX = new List<string>();
            for (i = 0; i < nCoordCount; i++)
            {
                // Both columns use the X digit count and mode 0 of GetValue, so m_GetXStringValue
                // and m_Condition must be assigned before this runs.
                buf = m_GetXStringValue.GetValue(Coord[i].x, m_Condition.m_nDigitsX, 0);
                vecValueX.Add(buf);
                bufValueY = m_GetXStringValue.GetValue(Coord[i].y, m_Condition.m_nDigitsX, 0);
                vecValueY.Add(bufValueY);
            }

        }

        // 获取显示字符串的最大长度
        protected int GetStringMaxLength(ref List<string> vecValue)
        {
            int length, i;
            string strValue;

            // An empty list gives 0, so the padding loops that use this length fall back to their
            // fixed extra spaces.
            if (vecValue.Count == 0)
                return 0;

            strValue = vecValue[0];
            length = strValue.Length;
            foreach (string eachValue in vecValue)
            {
                if (eachValue.Length > length)
                {
                    strValue = eachValue;
                    length = strValue.Length;
                }
            }
            return length;
        }

        // 计算所有象素坐标
        public void CalFzPels()
        {
            int nCoordCount, nFindFzCount;
            long nUpIndex, nDownIndex;
            long[] UpLift, DownLift;
            bool isUp;
            List<DbPOS> vecCoordValue;
            DbPOS TempCoord = new DbPOS();
            int i;
            Graphics g;
            int nWidth, nHeigth;
            int nTitleWidth, nTitleHeigth;

            // Returns before touching earlier results when a shared object is missing;
            // m_GraphAttri, m_Condition and m_hWnd are not checked and must already be set.
            if (m_PelsPosition == null || m_CalXPels == null || m_CalYPels == null || m_Information == null)
                return;

            if (m_LineCoordData == null)
                return;

            // Results are cleared before the count check, so an empty up list leaves empty lists
            // and a zero-sized box.
            m_PelsPosition.m_aFzCoordValue.Clear();
            m_PelsPosition.m_aFzPelsValue.Clear();
            m_PelsPosition.m_vecFzValue.Clear();
            m_PelsPosition.m_nFzWidth = 0;
            m_PelsPosition.m_nFzHeigth = 0;

            // The down list is read at the same indices as the up list, so it must be at least as
            // long.
            nCoordCount = m_Information.m_aFzUpList.Length;
            if (nCoordCount <= 0)
                return;
            m_PelsPosition.m_aFzCoordValue = new List<DbPOS>(nCoordCount);

            UpLift = m_Information.m_aFzUpList;
            DownLift = m_Information.m_aFzDownList;
            isUp = true;
            // For other signals the table is not rebuilt here, so GetXData uses the last table
            // built, or returns 0 when none exists.
            if (m_IsTimeSignal == true)
                CreateTimeSignalXLineCoord();

            vecCoordValue = m_PelsPosition.m_aFzCoordValue;
            nFindFzCount = 0;

            //计算所有象素坐标
            for (i = 0; i < nCoordCount; i++)
            {
                nUpIndex = UpLift[i];
                nDownIndex = DownLift[i];
                // Orientation is fixed once from the first pair and applies to every row: up[0]=40
                // and down[0]=25 makes isUp false, so each row stores x from the down index and y
                // from the up index.
                if (i == 0 && UpLift[0] > DownLift[0])
                    isUp = false;
                if (isUp)
                {
                    // An index of -1 marks a missing partner and is stored as 0.
                    if (nUpIndex != -1)
                        TempCoord.x = GetXData(nUpIndex);
                    else
                        TempCoord.x = 0;
                    if (nDownIndex != -1)
                        TempCoord.y = GetXData(nDownIndex);
                    else
                        TempCoord.y = 0;
                }
                else
                {
                    if (nUpIndex != -1)
                        TempCoord.y = GetXData(nUpIndex);
                    else
                        TempCoord.y = 0;
                    if (nDownIndex != -1)
                        TempCoord.x = GetXData(nDownIndex);
                    else
                        TempCoord.x = 0;
                }
                vecCoordValue.Add(TempCoord);
                nFindFzCount++;
            }

            // The header becomes m_vecFzValue[0], followed by one text row per index pair.
            CreateVezFzValue(nFindFzCount, nCoordCount, isUp);
            g = Graphics.FromHwnd(m_hWnd);
            if (g != null)
            {
                nWidth = 0;
                nHeigth = 0;
                // The header is measured with the title font and the data rows with the statistics
                // font.
                SizeF tempSize = g.MeasureString(m_PelsPosition.m_vecFzValue[0], m_GraphAttri.m_lfInfoTitle);
                Size tempWidthHeight = tempSize.ToSize();

                nTitleWidth = tempWidthHeight.Width;
                nTitleHeigth = tempWidthHeight.Height;

                //计算水平象素坐标
                for (i = 1; i < m_PelsPosition.m_vecFzValue.Count; i++)
                {
                    Size tempWidthHeightTwo = g.MeasureString(m_PelsPosition.m_vecFzValue[i], m_GraphAttri.m_lfStat).ToSize();

                    // nHeigth keeps only the last row's height, so the total assumes every data
                    // row is equally tall.
                    nHeigth = tempWidthHeightTwo.Height;
                    if (nWidth < tempWidthHeightTwo.Width)
                        nWidth = tempWidthHeightTwo.Width;
                }
                // For example, a header 20 pixels high and three rows of 15 give a height of 20 +
                // 15 × 3 = 65; the width is the wider of header and rows plus 5 pixels.
                m_PelsPosition.m_nFzWidth = Math.Max(nWidth, nTitleWidth) + 5;
                m_PelsPosition.m_nFzHeigth = nTitleHeigth + nHeigth * (m_PelsPosition.m_vecFzValue.Count - 1);
                g.Dispose();
            }
        }

        // 产生时间信号的X线坐标
        private void CreateTimeSignalXLineCoord()
        {
            int i;

            // One X value per Y sample, computed as first + delta × i; with first 10 and delta
            // 0.5, index 4 gives 12.
            m_XLineCoordData = new float[m_LineCoordData.m_aYLineCoordData.Length];
            for (i = 0; i < m_XLineCoordData.Length; i++)
                m_XLineCoordData[i] = (float)(m_LineCoordData.m_dbDelta * i + m_LineCoordData.m_dbXFirstData);
        }
        // 获取x方向由数值取得象素坐标，即nIndex对应的X线坐标

        public float GetXData(long nIndex)
        {
            if (m_XLineCoordData == null)
                return 0.0f;
            if (m_XLineCoordData.Length == 0)
                return 0.0f;

            // A negative index returns the first entry, while an index past the end returns 0.
            if (nIndex < 0)
                return m_XLineCoordData[0];
            if (nIndex >= m_XLineCoordData.Length)
                return 0.0f;


            return m_XLineCoordData[nIndex];
        }

        // 产生VEZ和FZ(峰值或谷值)的文本
        //  nFindFzCount:第几个峰和谷
        //  nFzListCount:总共有几个峰和谷
        //  isUp:是否是峰值
        private void CreateVezFzValue(int nFindFzCount, int nFzListCount, bool isUp)
        {
            List<string> vecStrFz = null, vecStrVez = null;
            int nStrMaxLength, nFzIntMaxLength, i;
            string strFzValue;
            string strVezValue;

            // The first list receives the x strings and the second the y strings.
            GetFzListStringValue(ref vecStrVez, ref vecStrFz);

            nStrMaxLength = GetStringMaxLength(ref vecStrVez);//频率最大长度
            nFzIntMaxLength = GetStringMaxLength(ref vecStrFz);//幅值最大长度
            strFzValue = "";
            // The header holds text 35003 and 35004 for peak-first data, or 35005 and 35006 for
            // valley-first data, separated by nStrMaxLength + 4 spaces so the second label lines
            // up with the second column.
            if (isUp)
            {
                strFzValue = ObdeVio.MultiLanguage.GetText(35003);
                for (i = 0; i < nStrMaxLength + 3; i++)
                    strFzValue += " ";
                strFzValue += " ";
                strFzValue += ObdeVio.MultiLanguage.GetText(35004);
            }
            else
            {
                strFzValue = ObdeVio.MultiLanguage.GetText(35005);
                for (i = 0; i < nStrMaxLength + 3; i++)
                    strFzValue += " ";
                strFzValue += " ";
                strFzValue += ObdeVio.MultiLanguage.GetText(35006);
            }
            m_PelsPosition.m_vecFzValue.Add(strFzValue);
            for (i = 0; i < nFzListCount; i++)
            {
                // Each row starts with a 1-based two-digit number and five spaces, such as "01
                // ".
                strVezValue = string.Format("{0:d2}", i + 1);
                strVezValue += "     ";

                // A value of "0" comes from a missing index and gets four extra spaces on each
                // side, which shifts it within its column.
                if (vecStrVez[i] == "0")
                    strVezValue += "    ";
                strVezValue += vecStrVez[i];
                // Pads the first column to nStrMaxLength + 3 characters; with a maximum of 5,
                // "12.5" gets four spaces.
                for (int a = vecStrVez[i].Length; a < nStrMaxLength + 3; a++)
                    strVezValue += " ";
                if (vecStrVez[i] == "0")
                    strVezValue += "    ";

                strVezValue += vecStrFz[i];
                if (vecStrFz[i] == "0")
                    strVezValue += "    ";
                // The second column is padded to nFzIntMaxLength + 4 characters.
                for (int a = vecStrFz[i].Length; a < nFzIntMaxLength + 4; a++)
                    strVezValue += " ";
                if (vecStrFz[i] == "0")
                    strVezValue += "    ";

                m_PelsPosition.m_vecFzValue.Add(strVezValue);
            }
        }
    }
}
