/*
 * Connects one Signal to a WinCampbellControl. It reads order-spectrum blocks either from the
 * signal's live buffer (GetOrderDatas) or from file (ChangeTimeArea). Each block becomes one
 * CampbellXYZData column, and the list of columns is handed to the chart through SetData. A
 * column's X is the ORDER_CURRENTCANV parameter, its Y values are the frequencies of evenly spaced
 * orders, and its Z values are magnitudes taken from the complex block data. The list is a sliding
 * window whose cap depends on the manual order limit. Many setters keep a local copy and pass it
 * to the chart while CurrentChart is not null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Algorithm;
using Display;


namespace ViewControl
{
    /// <summary>
    /// 坎佰图
    /// </summary>
    public class CampbellChat
    {
        /// <summary>
        /// 缓存的最大周次
        /// </summary>
        private const int MAXCYCLECOUNT = 50000;


        /// <summary>
        /// Created by the constructor through CreateCommonChart and set to null by Dispose. After
        /// that, the setters that check for null only update their local fields.
        /// </summary>
        public CampbellChatControl.WinCampbellControl CurrentChart
        {
            get;
            set; 
        }
        private string lablexname = "";

        /// <summary>
        /// 阶次上限
        /// </summary>
        private int _OrderUpLimit = 1;

        /// <summary>
        /// 理论上限
        /// </summary>
        private int upspeed = 1000;
        /// <summary>
        /// 理论下限
        /// </summary>
        private int lowspeed = 100;
        /// <summary>
        /// 阶次偏移量
        /// </summary>
        private float _OrderOffset;

        /// <summary>
        /// 手动阶次上限
        /// </summary>
        private int _manualOrderUpLimit = 1;

        /// <summary>
        /// 手动幅值频率精度
        /// </summary>
        private float _manualOrderRate = 1.0f;

        /// <summary>
        /// 手动设置的理论上限
        /// </summary>
        private int manualupspeed = 1000;

        /// <summary>
        /// 手动设置理论下限
        /// </summary>
        private int manuallowspeed = 0;

        /// <summary>
        /// 保存最大周次数量
        /// </summary>
        private int _maxListCount = 2;

        /// <summary>
        /// 全局样式
        /// </summary>
        private StyleParamter m_ColorStyle; //全局变量
        /// <summary>
        /// Time window that ChangeTimeArea uses outside playback to pick the first and last blocks.
        /// </summary>
        private PreviewInfo m_PreviewInfo;
        /// <summary>
        /// 数据列表
        /// </summary>
        private List<CampbellChatControl.CampbellXYZData> lstCampbellData;
        /// <summary>
        /// 周次乘法
        /// </summary>
        private float m_CycleMultiple;

        /// <summary>
        /// Playback flag and position from the last ChangeTimeArea call. In playback they choose
        /// the single block read from file.
        /// </summary>
        private bool m_IsPlayback;
        private Double m_nPosAfter;

        ///通道
        private Signal chartSignal;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="runSerial"></param>
        /// <param name="previewInfo"></param>
        public CampbellChat(Signal signal, string runSerial, PreviewInfo previewInfo)
        {
            // The chart is created even without a signal, but the data list is created only when a
            // signal is given. The data methods therefore need an instance built with a signal.
            CurrentChart = CampbellChatControl.WinCampbellControl.CreateCommonChart();
          
            CurrentChart.Dock = DockStyle.Fill;

            //存储
            if (signal != null)
            {
                ChatSignal = signal;
                SerialNumber = signal.GetSerialNumber();
                RunSerialNumber = runSerial;
                this.m_PreviewInfo = previewInfo;

                this.lstCampbellData = new List<CampbellChatControl.CampbellXYZData>();

                // Example: a signal named "Ch1_Order" gives the x-axis title "(Ch1_Rotor
                // Speed(RPM))r/min". A name without "_Order" is used unchanged.
                string name = ChatSignal.GetName().Replace("_Order", "_Rotor Speed(RPM)");
                XLabelName = "(" + name + ")" + "r/min";
            }
        }


        /// <summary>
        /// 设置样式
        /// </summary>
        /// <param name="styleParam"></param>
        public void SetStyle(StyleParamter styleParam)
        {
            // Kept locally and also passed to the chart, whose StyleParam setter applies the
            // colours and repaints.
            m_ColorStyle = styleParam;

            CurrentChart.StyleParam = styleParam;
        }

        #region 公共操作

        /// <summary>
        /// 重置坎贝尔图
        /// </summary>
        public void ResetChatData()
        {
            // Clears the signal's buffered blocks as well as the columns, then passes the empty
            // list so the chart repaints without data.
            this.ChatSignal.ClearBufferData();
            this.lstCampbellData.Clear();
            this.CurrentChart.SetData(lstCampbellData);
        }
        /// <summary>
        /// x轴名字
        /// </summary>
        public string XLabelName
        {
            get
            {
                // There is no local copy; the chart's XAxisTitle is the only place the title is
                // stored.
                return CurrentChart.XAxisTitle;
            }
            set
            {
                this.CurrentChart.XAxisTitle = value;
            }
        }

        /// <summary>
        /// 序列号（通道的序列号）
        /// </summary>
        public string SerialNumber
        {
            get;
            set; 
        }
        
        /// <summary>
        /// 阶次上限
        /// </summary>
        public int OrderUpLimit 
        {
            get
            {
                return _OrderUpLimit;
            }
            set
            {
                // The local value is kept even when the chart is gone, so the getter still
                // answers. The other forwarding setters below follow the same pattern.
                this._OrderUpLimit = value;
                if (CurrentChart != null)
                {
                    CurrentChart.OrderUpLimit = value;
                }
            }
        } 


        /// <summary>
        /// 阶次偏移量
        /// </summary>
        public float OrderOffset
        {
            get
            {
                return _OrderOffset;
            }
            set
            {
                this._OrderOffset = value;

                if (CurrentChart != null)
                {
                    // The chart calls this setting OrderRate.
                    CurrentChart.OrderRate = value;
                }

            }
        }

        /// <summary>
        /// 理论上限
        /// </summary>
        public int UpSpeedValue
        {
            get
            {
                return upspeed;
            }
            set
            {
                this.upspeed = value;
                if (CurrentChart != null)
                {
                    this.CurrentChart.UpSpeed = value;
                }

            }
        }
        /// <summary>
        /// 理论下限
        /// </summary>
        public int LowSpeedValue
        {
            get
            {
                return lowspeed;
            }
            set
            {
                this.lowspeed = value;
                if (CurrentChart != null)
                {
                    this.CurrentChart.LowSpeed = value;
                }
            }
        }

        /// <summary>
        /// 手动阶次上限
        /// </summary>
        public int ManualOrderUpLimit
        {
            get
            {
                return _manualOrderUpLimit;
            }
            set
            {
                // Besides the chart, this limit sets how many Y values SetValue builds per column
                // and the MaxListDataCount cap.
                this._manualOrderUpLimit = value;
                if (CurrentChart != null)
                {
                    CurrentChart.ManualOrderUpLimit = value;
                }
            }
        }

        /// <summary>
        /// 手动幅值频率精度
        /// </summary>
        public float ManualOrderRate
        {
            get
            {
                return _manualOrderRate;
            }
            set
            {
                // The same rate sets the order spacing in SetValue and ComplexToDouble. Any value
                // above 1 makes their step count 0.
                this._manualOrderRate = value;

                if (CurrentChart != null)
                {
                    CurrentChart.ManualOrderRate = value;
                }
            }
        }

        /// <summary>
        /// 手动设置的理论上限
        /// </summary>
        public int ManualUpSpeedValue
        {
            get
            {
                return manualupspeed;
            }
            set
            {
                this.manualupspeed = value;

                if (CurrentChart != null)
                {
                    this.CurrentChart.ManualUpSpeed = value;
                }


            }
        }
        /// <summary>
        /// 手动设置理论下限
        /// </summary>
        public int ManualLowSpeedValue
        {
            get
            {
                return manuallowspeed;
            }
            set
            {
                this.manuallowspeed = value;

                if (CurrentChart != null)
                {
                    this.CurrentChart.ManualLowSpeed = value;
                }
            }
        }

        /// <summary>
        /// 周次乘法
        /// </summary>
        public float CycleMultiple
        {
            get
            {
                // Read back from the chart and not from m_CycleMultiple, so it reflects wheel
                // zooming done on the chart.
                return CurrentChart.CycleMultiple;
            }
            set
            {
                this.m_CycleMultiple = value;

                if (CurrentChart != null)
                {
                    CurrentChart.CycleMultiple = value;
                }

            }
        }

        /// <summary>
        /// 设置设计状态
        /// </summary>
        /// <param name="bDesign"></param>
        public void SetDesigner(bool bDesign)
        {
            if (CurrentChart != null)
            {
                this.CurrentChart.SetDesigner(bDesign);
            }
            
        }

        /// <summary>
        /// Y轴显示位数
        /// </summary>
        public int YDotLen
        {
            get
            {
                // Passed straight to the chart, with no local copy.
                return CurrentChart.YDigits;
            }
            set
            {
                CurrentChart.YDigits = value;
            }
        }

        /// <summary>
        /// 保存的pMaxListCount个数据为最大数据
        /// </summary>
        public int MaxListDataCount
        {
            get
            {
                // Recomputed on every read. With ManualOrderUpLimit 4 the cap is 50000 / 4 = 12500
                // columns. A limit of 0 throws DivideByZeroException, and a limit above 50000
                // gives a cap of 0.
                _maxListCount = MAXCYCLECOUNT / ManualOrderUpLimit;
                return _maxListCount;
            }
            set
            {
                _maxListCount = value;
            }
        }

        /// <summary>
        /// 记录编号
        /// </summary>
        public string RunSerialNumber { get; set; }

        #endregion


        /// <summary>
        /// 通道数据
        /// </summary>
        public Signal ChatSignal
        {
            get
            {
                return chartSignal;
            }
            set
            {
                chartSignal = value;
            }
        }


        /// <summary>
        /// Releases only the chart control; the signal and the data list are left as they are.
        /// </summary>
        public void Dispose()
        {
            DisposeCurrentView();
        }

        #region 资源处理

        private void DisposeCurrentView()
        {
            if (CurrentChart != null)
            {
                CurrentChart.Dispose();
                CurrentChart = null;
            }
        }

        #endregion

        /// <summary>
        /// 获取所有阶次数据
        /// </summary>
        public void GetOrderDatas()
        {
            int currentIndex = 0;
            if (this.ChatSignal == null)
            {
                return ;
            }
            // Live mode reads only the newest block in the signal's buffer, from offset 0 up to
            // the maximum screen size.
            currentIndex = this.ChatSignal.GetBufferMaxBlockIndex();
            float[] retdata = null, retTime = null;
            // A zero return counts as no data: the method returns without adding a column or
            // touching the chart.
            if (this.ChatSignal.ReadBlockDataFromBuffer(currentIndex, 0, this.ChatSignal.GetMaxScreenSize(), ref retdata, ref retTime) == 0)
            {
                return ;
            }
            SetValue(retdata);

            // The whole list, not just the new column, is handed over so the chart repaints the
            // updated window.
            this.CurrentChart.SetData(this.lstCampbellData);
        }
        /// <summary>
        /// 设置数据
        /// </summary>
        /// <param name="data"></param>
        private void SetValue(float[] data)
        {
            // Builds one column from a block and appends it to the list.
            CampbellChatControl.CampbellXYZData tbCircleData = new CampbellChatControl.CampbellXYZData();
            object tempParam = null;

            // The parameter is converted through its string form with ExtFun.ToFloat.
            // GetParamValue must supply a value, since ToString on null throws.
            ChatSignal.GetParamValue("ORDER_CURRENTCANV", null, out tempParam);
            float fDesignVal = ObdeVio.ExtFun.ToFloat(tempParam.ToString());

            ChatSignal.GetParamValue("ORDER_RESOLUTION", null, out tempParam);//处理分辨率
            // ORDER_RESOLUTION must arrive as a boxed int; unboxing any other type throws
            // InvalidCastException.
            int fResolutionW = (int)tempParam;

            tbCircleData.XData = fDesignVal;



            // Example: ManualOrderRate 0.5 gives interval 2, so with ManualOrderUpLimit 4 there
            // are 8 steps at orders 0.5, 1.0 … 4.0. With X = 3000 the Y values are order × 3000 /
            // 60, that is 25, 50 … 200. The cast truncates, so a rate above 1 gives interval 0 and
            // an empty Y array.
            int interval = (int)(1f / ManualOrderRate);
            tbCircleData.YData = new float[ManualOrderUpLimit * interval];
            for (int i = 0; i < ManualOrderUpLimit * interval; i++)
            {
                float newOrderRate = ManualOrderRate * (i + 1);
                //设计值
                tbCircleData.YData[i] = newOrderRate * fDesignVal / 60;
            }

            // Each step covers fResolutionW / interval data bins; a resolution of 10 with interval
            // 2 gives 5. The conditional stops a zero interval from dividing by zero.
            ComplexToDouble(data, interval == 0 ? 0 : fResolutionW / interval, ManualOrderUpLimit, ref tbCircleData.ZData);
            // The oldest columns are dropped once the list reaches the cap, so the list acts as a
            // sliding window. A list already above a newly lowered cap is trimmed back to it.
            while (lstCampbellData.Count > 0 && lstCampbellData.Count >= MaxListDataCount)
            {
                lstCampbellData.RemoveAt(0);
            }
            // The loop stops at an empty list, so even a cap of 0 leaves exactly this newest
            // column.
            lstCampbellData.Add(tbCircleData);
        }

        /// <summary>
        /// 改变预览时间
        /// </summary>
        /// <param name="previewInfo"></param>
        /// <param name="IsPlayback"></param>
        /// <param name="nPosAfter"></param>
        public void ChangeTimeArea(PreviewInfo previewInfo, bool IsPlayback, Double nPosAfter)
        {

            // The arguments are stored before the signal check, so they are kept even when no
            // signal is attached.
            this.m_PreviewInfo = previewInfo;
            this.m_IsPlayback = IsPlayback;
            this.m_nPosAfter = nPosAfter;

            
            if (this.ChatSignal == null)
            {
                return;
            }

            //选取序列号索引
            int currentIndex = this.ChatSignal.GetBufferMaxBlockIndex();
            float[] retdata = null, retTime = null;

            if (m_IsPlayback)
            {
                // Playback maps the position to one block and appends it without clearing, so
                // repeated calls build a sliding window as the live path does.
                currentIndex = this.ChatSignal.GetBlockDataIndex(ChatSignal.GetBufferIntantIndex(), m_nPosAfter);
                this.ChatSignal.ReadBlockDataFromFile(currentIndex, 0, this.ChatSignal.GetMaxScreenSize(), ref retdata, ref retTime);
                SetValue(retdata);
               
            }
            else
            {
                {
                    // Preview rebuilds the list from scratch for the chosen time span.
                    this.lstCampbellData.Clear();

                    int nStart = this.ChatSignal.GetBlockDataIndex(m_PreviewInfo.InstantIndex, m_PreviewInfo.StartTime);
                    int nEnd = this.ChatSignal.GetBlockDataIndex(m_PreviewInfo.InstantIndex, m_PreviewInfo.EndTime);

                    int diff = nEnd - nStart;
                    if (diff >= 0)
                    {
                        int dataCount = diff + 1;

                        // Example: blocks 100 to 199 give 100 columns. With a cap of 50, only 100
                        // to 149 are read, keeping the start of the span. An end before the start
                        // reads nothing and leaves the list empty.
                        if (dataCount > this.MaxListDataCount)
                        {
                            dataCount = this.MaxListDataCount;
                            nEnd = nStart + dataCount - 1;
                        }
                        for (int i = nStart; i <= nEnd; i++)
                        {
                            retTime = null;
                            retdata = null;
                            this.ChatSignal.ReadBlockDataFromFile(i, 0, this.ChatSignal.GetMaxScreenSize(), ref retdata, ref retTime);
                            SetValue(retdata);
                        }
                    }
                }
                
            }

     
            // Called in both branches. In preview with no blocks in range, this clears the chart.
            this.CurrentChart.SetData(this.lstCampbellData);

        }

        /// <summary>
        /// The block holds real and imaginary values side by side, so complex bin k sits at indices
        /// 2k and 2k + 1. Step i reads bin (i + 1) × cyclecount. With cyclecount 5, step 0 reads
        /// indices 10 and 11 and step 1 reads 20 and 21.
        /// </summary>
        private void ComplexToDouble(float[] data, int cyclecount, int manualOrderLimit, ref float[] refdata)
        {
            // An empty block leaves refdata as it was; no array is created.
            if (data.Length>0)
            {
                // The step count is recomputed from ManualOrderRate and matches the length of the
                // Y array built in SetValue.
                int interval = (int)(1f / ManualOrderRate);
                refdata = new Single[manualOrderLimit * interval];
                // Every step is computed, including the last.
                for (int i = 0; i < manualOrderLimit * interval; i++)
                {
                    if (2 * (i + 1) * cyclecount < data.Length)
                    {
                        float r = data[2 * (i + 1) * cyclecount] * data[2 * (i + 1) * cyclecount];
                        float l = data[2 * (i + 1) * cyclecount + 1] * data[2 * (i + 1) * cyclecount + 1];

                        refdata[i] = (float)Math.Sqrt(r + l);//求该阶次的复阶谱的有效值
                    }
                    else
                    {
                        // A step whose bin lies beyond the block gets magnitude 0, so the Z array
                        // has the same length as the Y array.
                        refdata[i] = 0;
                    }
                    // Each magnitude is also written to the console.
                    Console.WriteLine("幅值"+refdata[i]);
                }
            }
        }
    }
}
