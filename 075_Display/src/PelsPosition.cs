using System;
using System.Collections.Generic;
using Algorithm;
using System.Drawing;

namespace Display
{
    /// <summary>
    ///存储图形上所有与显示有关的象素坐标位值
    /// </summary>
    public class PelsPosition
    {
        #region  坐标刻度位置
        /// <summary>
        ///坐标值
        /// </summary>
        public List<double> m_aCoordScaleX;
        /// <summary>
        /// 坐标值字符串
        /// </summary>
        public List<string> m_vecXCoordValue;
        /// <summary>
        ///坐标显示范围位置（象素）
        /// </summary>
        public List<Rectangle> m_vecXCoordPels;
        /// <summary>
        /// 坐标值象素位置[起点象素，终点象素]
        /// </summary>
        public List<Point> m_aCoordScalePelsX;
        /// <summary>
        /// 坐标值
        /// </summary>
        public List<double> m_aCoordScaleY;
        /// <summary>
        /// 坐标值字符串
        /// </summary>
        public List<string> m_vecYCoordValue;
        /// <summary>
        ///坐标显示范围位置（象素）
        /// </summary>
        public List<Rectangle> m_vecYCoordPels;
        /// <summary>
        /// 坐标值象素位置[起点象素，终点象素]
        /// </summary>
        public List<Point> m_aCoordScalePelsY;
        /// <summary>
        /// Y轴单位显示位置的宽度
        /// </summary>
        public int m_nYUnitWidth;
        /// <summary>
        /// Y轴刻度值所占宽度
        /// </summary>
        public int m_nYCoordValueWidth;
        /// <summary>
        /// Y轴刻度值单位所占最大宽度
        /// </summary>
        public int m_nYCoordValueUnitMaxWidth;
        #endregion
        #region 控件是否显示相关
        /// <summary>
        /// X轴坐标是否要显示
        /// </summary>
        public bool m_bShowXCoord;
        /// <summary>
        /// Y轴坐标是否要显示
        /// </summary>
        public bool m_bShowYCoord;
        
        #endregion
        #region  网格线位置
        /// <summary>
        ///垂直网格线位值
        /// </summary>
        public List<Point> m_aXGridPels;
        /// <summary>
        /// 垂直网格线是否为粗实线（true粗实线，false虚线）
        /// </summary>
        public List<bool> m_vecXPSLine;
        /// <summary>
        ///水平网格线象素
        /// </summary>
        public List<Point> m_aYGridPels;
        /// <summary>
        ///水平网格线是否为粗实线（true粗实线，false虚线）
        /// </summary>
        public List<bool> m_vecYPSLine;
        /// <summary>
        ///是否显示垂直网格线
        /// </summary>
        public bool m_bShowXGrid;
        /// <summary>
        ///是否显示水平网格线
        /// </summary>
        public bool m_bShowYGrid;
        #endregion
        #region  坐标单位位置
        /// <summary>
        ///X坐标单位字符串
        /// </summary>
        public string m_strXInfo;
        /// <summary>
        ///X轴坐标单位象素位置
        /// </summary>
        public Rectangle m_rtXUnit;
        /// <summary>
        ///X坐标单位是否要显示
        /// </summary>
        public bool m_bShowXUnit;
        /// <summary>
        /// Y坐标单位字符串
        /// </summary>
        public string m_strYInfo;
        /// <summary>
        /// Y轴坐标单位象素位置
        /// </summary>
        public Rectangle m_rtYUnit;
        /// <summary>
        /// Y坐标单位是否要显示
        /// </summary>
        public bool m_bShowYUnit;
        #endregion
        #region YtJump show
        /// <summary>
        /// 显示谱线上移标志象素位置
        /// </summary>
        public Rectangle m_rtLineMoveUp;
        /// <summary>
        /// 显示谱线下移标志象素位置
        /// </summary>
        public Rectangle m_rtLineMoveDown;
        #endregion
        #region  标记图标象素位置
        /// <summary>
        ///Mark标志在数据区域中显示位置
        /// </summary>
        public RectangleF m_rtMarkOnPole;
        #endregion
        #region  Stat显示相关
        /// <summary>
        ///Stat需要显示的坐标值
        /// </summary>
        public Point m_ipStatDisValue;
        /// <summary>
        ///Stat需要在坐标轴显示的值（字符串）
        /// </summary>
        public List<string> m_vecStatValue;
        /// <summary>
        ///Stat字体宽度
        /// </summary>
        public int m_nStatWidth;
        /// <summary>
        /// Stat字体长度
        /// </summary>
        public int m_nStatHeight;
        /// <summary>
        ///需要重新计算Stat象素位置
        /// </summary>
        public bool m_bNeedCalStatPos;
        #endregion
        #region peak显示相关
        /// <summary>
        ///Peak需要显示的坐标值
        /// </summary>
        public List<DbPOS> m_aPeakCoordValue;
        /// <summary>
        /// Peak在坐标轴需要显示的象素值
        /// </summary>
        public List<Point> m_aPeakPelsValue;
        /// <summary>
        /// Peak显示数值的位置
        /// </summary>
        public Point m_ipPeakDisValue;
        /// <summary>
        /// Peak显示的值（字符串）
        /// </summary>
        public List<string> m_vecPeakValue;
        /// <summary>
        /// Peak显示的值宽度
        /// </summary>
        public int m_nPeakWidth;
        /// <summary>
        /// Peak显示的值长度
        /// </summary>
        public int m_nPeakHeigth;
        #endregion
        #region fz显示相关
        /// <summary>
        ///Fz需要显示的坐标值
        /// </summary>
        public List<DbPOS> m_aFzCoordValue;
        /// <summary>
        /// Fz在坐标轴需要显示的象素值
        /// </summary>
        public List<Point> m_aFzPelsValue;
        /// <summary>
        /// Fz显示数值的位置
        /// </summary>
        public Point m_ipFzDisValue;
        /// <summary>
        /// Fz显示的值（字符串）
        /// </summary>
        public List<string> m_vecFzValue;
        /// <summary>
        /// Fz显示的值宽度
        /// </summary>
        public int m_nFzWidth;
        /// <summary>
        /// Fz显示的值长度
        /// </summary>
        public int m_nFzHeigth;
        #endregion
        #region valley显示相关
        /// <summary>
        ///Valley需要显示的坐标值
        /// </summary>
        public List<DbPOS> m_aValleyCoordValue;
        /// <summary>
        /// Valley在坐标轴需要显示的象素值
        /// </summary>
        public List<Point> m_aValleyPelsValue;
        /// <summary>
        /// Valley显示数值的位置
        /// </summary>
        public Point m_ipValleyDisValue;
        /// <summary>
        /// Valley显示的值（字符串）
        /// </summary>
        public List<string> m_vecValleyValue;
        /// <summary>
        /// Valley显示的值宽度
        /// </summary>
        public int m_nValleyWidth;
        /// <summary>
        /// Valley显示的值长度
        /// </summary>
        public int m_nValleyHeigth;
        #endregion
        #region 计算类型选项是否需要显示
        /// <summary>
        /// 需要计算类型选项
        /// </summary>
        public bool m_bShowCalType;
        #endregion
        #region 液晶所用的数据象素位置  三种类型的数据象素（One,Multi,Line）对应当前各自m_nTakeNumber或者m_nUseDots的象素位置
        /// <summary>
        /// 图形中当前线状图数据的象素点
        /// </summary>
        public Point[] m_aLinePelsData;
        /// <summary>
        /// 图形中当前线状图数据的曲线前方向
        /// </summary>
        public bool m_bDirection;
        /// <summary>
        /// 参考谱数据象素点
        /// </summary>
        public List<Point[]> m_ReferenceLinePels;
        /// <summary>
        /// 有无背景反色标记
        /// </summary>
        public bool[] m_bInverseColorCollection;
        /// <summary>
        /// Ref.Spec上扫的象素数据
        /// </summary>
        public Point[] m_RefSpecUpPelsData;
        /// <summary>
        /// Ref.Spec下扫的象素数据
        /// </summary>
        public Point[] m_RefSpecDownPelsData;
        /// <summary>
        /// Threshold上限象素数据点
        /// </summary>
        public Point [] m_UpThresholdPelsData;
        /// <summary>
        /// Threshold下限象素数据点
        /// </summary>
        public Point[] m_DownThresholdPelsData;
        /// <summary>
        /// 图形中当前线状图数据的象素点(带跳点标记点)
        /// </summary>
        public PointF[] m_aLineDirectionPelsData;
        /// <summary>
        /// 黄色基准线 象素点 Y轴
        /// </summary>
        public int m_YellowLinePelsPos;
        /// <summary>
        /// 无数据区域象素数据点
        /// </summary>
        public Point[] m_aNoDataPelsData;
        /// <summary>
        /// 图形中无数据的起始象素点列表
        /// </summary>
        public List<int> m_lstPelsNoDataPos;
        /// <summary>
        /// 图形中检波方式标识事件位置
        /// </summary>
        public List<ShowSampleEvent> m_lstEventPos;
        /// <summary>
        /// Z轴数据是否存在
        /// </summary>
        public bool m_bZAvailability;
        #endregion
        #region note add
        /// <summary>
        /// 图形标签ID
        /// </summary>
        public List<NoteMark> m_lstNoteMark;
        #endregion
        #region 光标显示数值相关
        /// <summary>
        /// 光标显示数值的位置
        /// </summary>
        public Point m_ipCursorDisValue;
        /// <summary>
        /// 光标选取位置值字符串显示（伴随字符串“Sel:”）
        /// </summary>
        public List<string> m_vecCursorValue;
        /// <summary>
        /// 光标显示的字符串的宽度
        /// </summary>
        public int m_nTextWidth;
        /// <summary>
        /// 光标显示的字符串的长度
        /// </summary>
        public int m_nTextHeight;
        /// <summary>
        /// 光标需要重新计算坐标值象素信息等信息
        /// </summary>
        public bool m_bNeedCalCursorInfoPos;
        #endregion
        #region 图例相关
        /// <summary>
        /// 是否需要显示图例
        /// </summary>
        public bool m_bShowLegend;
        /// <summary>
        /// 图例显示的位置值
        /// </summary>
        public Point m_ipLegendValue;
        /// <summary>
        /// 图例显示的字符串的宽度
        /// </summary>
        public int m_nLegendWidth;
        /// <summary>
        /// 图例显示的字符串的长度
        /// </summary>
        public int m_nLegendHeight;
        #endregion
        #region Zoom Reset相关
        /// <summary>
        /// 是否需要显示ZoomInX,ZoomOutX button
        /// </summary>
        public bool m_bShowZoomX;
        /// <summary>
        /// 放大X button位置
        /// </summary>
        public Rectangle m_rtZoomInX;
        /// <summary>
        /// 缩小X button位置
        /// </summary>
        public Rectangle m_rtZoomOutX;
        /// <summary>
        /// 放大Y button位置
        /// </summary>
        public Rectangle m_rtZoomInY;
        /// <summary>
        /// 缩小Y button位置
        /// </summary>
        public Rectangle m_rtZoomOutY;
        /// <summary>
        /// 放大、缩小按钮的宽度
        /// </summary>
        public int m_nZoomWidth;
        /// <summary>
        /// 放大、缩小按钮的高度
        /// </summary>
        public int m_nZoomHeight;
        /// <summary>
        /// 是否需要显示Graph图形
        /// </summary>
        public bool m_bShowGraph;
        /// <summary>
        /// 是否需要显示ZoomInY,ZoomOutY button
        /// </summary>
        public bool m_bShowZoomY;
        /// <summary>
        /// 是否需要显示Y轴坐标
        /// </summary>
        public bool m_bShowYPole;
        /// <summary>
        /// 放大X button位置
        /// </summary>
        public Point m_ipXZoomInValue;
        /// <summary>
        /// 缩小X button位置
        /// </summary>
        public Point m_ipXZoomOutValue;
        /// <summary>
        /// 放大Y button位置
        /// </summary>
        public Point m_ipYZoomInValue;
        /// <summary>
        /// 缩小Y button位置
        /// </summary>
        public Point m_ipYZoomOutValue;
        /// <summary>
        /// 放大、缩小按钮的宽度
        /// </summary>
        public int m_nZoomInOutWidth;
        /// <summary>
        /// 放大、缩小按钮的高度
        /// </summary>
        public int m_nZoomInOutHeight;
        /// <summary>
        /// 复位X坐标按钮位置
        /// </summary>
        public Point m_ipXZoomResetValue;
        /// <summary>
        /// 复位Y坐标按钮位置
        /// </summary>
        public Point m_ipYZoomResetValue;
        /// <summary>
        /// 复位X,Y坐标按钮位置
        /// </summary>
        public Point m_ipXYZoomResetValue;
        /// <summary>
        /// 复位滑块的宽度
        /// </summary>
        public int m_nZoomResetWidth;
        /// <summary>
        /// 复位滑块的高度
        /// </summary>
        public int m_nZoomResetHeight;
        #endregion
        #region Fit按钮相关
        /// <summary>
        /// RP按钮位置
        /// </summary>
        public Point m_ipRPFitValue;
        /// <summary>
        /// Linear按钮位置
        /// </summary>
        public Point m_ipLineFitValue;
        /// <summary>
        /// Cycle按钮位置
        /// </summary>
        public Point m_ipCycleFitValue;
        /// <summary>
        /// Tafel按钮位置
        /// </summary>
        public Point m_ipTafelFitValue;
        /// <summary>
        /// Peak按钮位置
        /// </summary>
        public Point m_ipPeakAnalysisValue;
        /// <summary>
        /// Fit按钮宽度
        /// </summary>
        public int m_nFitWidth;
        /// <summary>
        /// Fit按钮高度
        /// </summary>
        public int m_nFitHeight;
        #endregion

        /// <summary>
        /// 是否显示光标值
        /// </summary>
        public bool m_bShowCursorValue;

        #region waveform overlay 结果相关
        /// <summary>
        /// 叠加波形OverLimit状态
        /// </summary>
        public List<int> m_lstOverLimitPels = new List<int>();
        /// <summary>
        /// 叠加波形OverLimit背景色
        /// </summary>
        public List<Color> m_lstOverLimitClr = new List<Color>();
        /// <summary>
        /// 叠加波形FVA列象素
        /// </summary>
        public List<Point> m_lstFVAPels;
        /// <summary>
        /// 叠加波形FVA列字符
        /// </summary>
        public List<string> m_lstA;
        /// <summary>
        /// 叠加波形FVS列象素
        /// </summary>
        public List<Point> m_lstFVSPels;
        /// <summary>
        /// 叠加波形FVS列字符
        /// </summary>
        public List<string> m_lstS;
        #endregion
        /// <summary>
        /// 构造
        /// </summary>
        public PelsPosition()
        {
            #region 坐标刻度位置
            m_aCoordScaleX = new List<double>();
            m_vecXCoordValue = new List<string>();
            m_vecXCoordPels = new List<Rectangle>();
            m_aCoordScalePelsX = new List<Point>();
            m_aCoordScaleY = new List<double>();
            m_vecYCoordValue = new List<string>();
            m_vecYCoordPels = new List<Rectangle>();
            m_aCoordScalePelsY = new List<Point>();
            #endregion
            #region 控件是否显示相关
            m_bShowXCoord = false;
            m_bShowYCoord = false;
            #endregion
            #region  网格线位置
            m_aXGridPels = new List<Point>();
            m_vecXPSLine = new List<bool>();
            m_aYGridPels = new List<Point>();
            m_vecYPSLine = new List<bool>();
            m_bShowXGrid = false;
            m_bShowYGrid = false;
            #endregion
            #region  坐标单位位置
            m_bShowXUnit = false;
            // m_strYInfo starts as an empty string, but m_strXInfo is left null.
            m_strYInfo = string.Empty;
            m_bShowYUnit = false;
            #endregion
            #region  标记图标象素位置
            m_rtMarkOnPole = new RectangleF();
            #endregion
            #region  Stat显示相关
            m_vecStatValue = new List<string>();
            #endregion
            #region peak显示相关
            m_aPeakCoordValue = new List<DbPOS>();
            m_aPeakPelsValue = new List<Point>();
            m_vecPeakValue = new List<string>();
            #endregion
            #region fz显示相关
            m_aFzCoordValue = new List<DbPOS>();
            m_aFzPelsValue = new List<Point>();
            m_vecFzValue = new List<string>();
            #endregion
            #region valley显示相关
            m_aValleyCoordValue = new List<DbPOS>();
            m_aValleyPelsValue = new List<Point>();
            m_vecValleyValue = new List<string>();
            #endregion
            #region 计算类型选项是否需要显示
            m_bShowCalType = false;
            #endregion
            #region 液晶所用的数据象素位置  三种类型的数据象素（One,Multi,Line）对应当前各自m_nTakeNumber或者m_nUseDots的象素位置
            // The line point arrays are not created here. m_aLinePelsData and
            // m_aLineDirectionPelsData stay null until the first Add call, and those methods check
            // for null.
            m_bDirection = false;
            m_ReferenceLinePels = new List<Point[]>();
            m_lstPelsNoDataPos = new List<int>();
            m_lstEventPos = new List<ShowSampleEvent>();
            #endregion
            #region Mark 数据相关
            m_lstNoteMark = new List<NoteMark>();
            #endregion
            #region 光标显示数值相关
            // The cursor readout starts at 10,10 with a 10x10 text size until its real position is
            // calculated.
            m_ipCursorDisValue.X = 10;
            m_ipCursorDisValue.Y = 10;
            m_vecCursorValue = new List<string>();
            m_nTextWidth = 10;
            m_nTextHeight = 10;
            // Starts true so the first draw calculates the cursor readout positions.
            m_bNeedCalCursorInfoPos = true;
            #endregion
            #region stat 相关
            // Starts true so the first draw calculates the Stat readout position.
            m_bNeedCalStatPos = true;
            #endregion
            #region zoom reset相关

            m_bShowGraph = false;
            m_bShowZoomX = false;
            m_bShowZoomY = false;
            #endregion
            #region 图例相关
            m_bShowLegend = false;
            #endregion

            //光标值显示
            m_bShowCursorValue = true;
            #region waveform overlay 结果相关
            // m_lstOverLimitPels and m_lstOverLimitClr are already created where they are
            // declared, so they are not created again here.
            m_lstFVAPels = new List<Point>();
            m_lstA = new List<string>();
            m_lstFVSPels = new List<Point>();
            m_lstS = new List<string>();
            #endregion
        }

        #region 液晶图像方法以及相关变量
        #region RefSpec上扫 下扫是否一致
        /// <summary>
        /// 上扫 下扫是否一致
        /// </summary>
        /// <returns>true:一致 false：不同</returns>
        public bool IsSameRefSpecPels()
        {
            // Returns false when either array is null, including when both are null.
            if (null != m_RefSpecUpPelsData && null != m_RefSpecDownPelsData)
            {
                // Different lengths mean the scans differ, so the loop never indexes past the
                // shorter array.
                if (m_RefSpecUpPelsData.Length != m_RefSpecDownPelsData.Length)
                {
                    return false;
                }
                // Point by point, comparing X and then Y. Two empty arrays count as the same.
                for (int i = 0; i < m_RefSpecDownPelsData.Length; i++)
                {
                    if (m_RefSpecDownPelsData[i].X != m_RefSpecUpPelsData[i].X)
                    {
                        return false;
                    }

                    if (m_RefSpecDownPelsData[i].Y != m_RefSpecUpPelsData[i].Y)
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                return false;
            }            
        }
        #endregion
        #region 在切换Cycle环或者区域时调用 显示网格线，显示X轴Y轴坐标，显示X轴坐标单位，显示图形，显示计算类型，显示Zoom按钮，显示图例
        /// <summary>
        /// 在切换Cycle环或者区域时调用
        /// 显示网格线，显示X轴Y轴坐标，显示X轴坐标单位，显示图形，显示计算类型，按配置显示Zoom按钮，显示图例
        /// </summary>
        public void ResetStatus(MiddleData middledata)
        {
            // Every display flag is turned on here. The Y unit flag and m_bShowYPole are left as
            // they were.
            m_bShowXGrid = true;
            m_bShowYGrid = true;
            m_bShowXCoord = true;
            m_bShowYCoord = true;
            m_bShowXUnit = true;
            m_bShowGraph = true;
            m_bShowCalType = true;
            m_bShowLegend = true;
            // The zoom buttons follow the configuration in middledata instead of being forced on.
            // middledata must not be null.
            m_bShowZoomX = middledata.m_bHaveZoomInOutBtn;
            m_bShowZoomY = middledata.m_bHaveZoomInOutBtn;
        }
        #endregion
        #region 此跳转点自动累积显示
        /// <summary>
        /// 此跳转点自动累积显示
        /// 更新跳转点位置（象素）
        /// </summary>
        /// <param name="nMaxPelsCount">扫描点数</param>
        /// <param name="data">条带谱线数据点</param>
        /// <param name="nSourceOffset">原数组起始长度</param>
        public void AddLinePelsData_XY(int nMaxPelsCount, Point[] data, int nSourceOffset)
        {

            // Number of new points in data, counting from nSourceOffset. nSourceOffset must not be
            // greater than data.Length, or this goes negative.
            int nNewDataCount = data.Length - nSourceOffset; // 剪掉offset后信号的长度
            Point[] newAllPels;
            // When there is no buffer yet, or the new points alone fill the window, the newest
            // points from nSourceOffset on, up to nMaxPelsCount of them, are copied into a new array.
            if (m_aLinePelsData == null || m_aLinePelsData.Length == 0 || nNewDataCount >= nMaxPelsCount)
            {
                int nCopyCount = Math.Min(nNewDataCount, nMaxPelsCount);
                m_aLinePelsData = new Point[nCopyCount];
                Array.Copy(data, data.Length - nCopyCount, m_aLinePelsData, 0, nCopyCount);
                return;
            }

            // Rolling window at full size, shifted in place. For example, with max 100 and 10 new
            // points, old[10..99] moves to 0..89 and the new points go to 90..99.
            if (m_aLinePelsData.Length == nMaxPelsCount)
            {
                // 析构（移掉）老信号段
                int nLeftLength = nMaxPelsCount - nNewDataCount;
                // The source and destination are the same array. Array.Copy handles the overlap,
                // so the shift left is correct.
                Array.Copy(m_aLinePelsData, nNewDataCount, m_aLinePelsData, 0, nLeftLength);
                // 复制数据把新数
                Array.Copy(data, nSourceOffset, m_aLinePelsData, nLeftLength, nNewDataCount);
            }
            else
            {
                // The buffer is shorter than the window and grows toward nMaxPelsCount, or it is
                // longer, for example after nMaxPelsCount has shrunk, and is cut down to it.
                int nOldDataCount = m_aLinePelsData.Length;

                // 头尾相连
                if (nOldDataCount + nNewDataCount > nMaxPelsCount)
                {
                    // 要赋给当前对象的新数组
                    Point[] newFinalPels = new Point[nMaxPelsCount];
                    // The oldest points are dropped so the total fits exactly. For example, with
                    // old 80, new 30 and max 100, the tail is 10 and the head is 70. Then
                    // old[10..79] goes to 0..69 and new goes to 70..99.
                    int nTailPartLength = nOldDataCount + nNewDataCount - nMaxPelsCount;
                    int headPartLength = nOldDataCount - nTailPartLength;
                    Array.Copy(m_aLinePelsData, nTailPartLength, newFinalPels, 0, headPartLength);
                    Array.Copy(data, nSourceOffset, newFinalPels, headPartLength, nNewDataCount);
                    m_aLinePelsData = newFinalPels;
                }
                else
                {
                    // Everything fits, so this is a plain append. For example, old 40 plus new 20
                    // gives a new array of 60.
                    newAllPels = new Point[nOldDataCount + nNewDataCount];
                    // 把旧的复制到新数组中去
                    Array.Copy(m_aLinePelsData, 0, newAllPels, 0, nOldDataCount);
                    // 复制数据把新数
                    Array.Copy(data, nSourceOffset, newAllPels, nOldDataCount, nNewDataCount);

                    m_aLinePelsData = newAllPels;
                }
            }
        }
        #endregion

        #region 此跳转点不进行累积显示
        /// <summary>
        /// 此跳转点不进行累积显示
        /// </summary>
        /// <param name="data">数据点</param>
        public void AddLinePelsData(Point[] data)
        {
            // Appends without any window limit, so the buffer grows by data.Length on every call.
            Point[] pPoint;

            // On the first call data is copied, not stored, so later changes to the caller's array
            // do not reach the buffer.
            if (m_aLinePelsData == null || m_aLinePelsData.Length == 0)
            {
                m_aLinePelsData = new Point[data.Length];
                Array.Copy(data, 0, m_aLinePelsData, 0, data.Length);
            }
            else
            {
                // Each append allocates a new array and copies both parts, so the cost grows with
                // the total buffer length.
                pPoint = new Point[m_aLinePelsData.Length + data.Length];

                Array.Copy(m_aLinePelsData, 0, pPoint, 0, m_aLinePelsData.Length);
                Array.Copy(data, 0, pPoint, m_aLinePelsData.Length, data.Length);
                //存放实数值的数组内存(X,Y)
                m_aLinePelsData = pPoint;
            }
        }
        #endregion
        #region 增加当前跳转点方向
        /// <summary>
        /// 增加当前跳转点方向
        /// </summary>
        /// <param name="data">条带谱线跳转点数据点</param>
        public void AddLineJumpPelsData(PointF[] data)
        {
            PointF[] pPoint;

            // With no existing points, this is a straight copy of data.
            if (m_aLineDirectionPelsData == null || m_aLineDirectionPelsData.Length == 0)
            {
                m_aLineDirectionPelsData = new PointF[data.Length];
                data.CopyTo(m_aLineDirectionPelsData, 0);
            }
            else
            {
                // New points are inserted at the middle of the existing array, not appended at the
                // end. The first half of the old points comes first, then data, then the second
                // half. For example, with old 6 and new 4, old[0..2] goes to 0..2, the new points
                // to 3..6, and old[3..5] to 7..9.
                pPoint = new PointF[m_aLineDirectionPelsData.Length + data.Length];

                Array.Copy(m_aLineDirectionPelsData, 0, pPoint, 0, m_aLineDirectionPelsData.Length / 2);
                Array.Copy(data, 0, pPoint, m_aLineDirectionPelsData.Length / 2, data.Length);
                Array.Copy(m_aLineDirectionPelsData, m_aLineDirectionPelsData.Length / 2, pPoint, m_aLineDirectionPelsData.Length / 2 + data.Length, m_aLineDirectionPelsData.Length / 2);
                //存放实数值的数组内存(X,Y)
                m_aLineDirectionPelsData = pPoint;
            }


        }
        #endregion
        #endregion
    }
}
