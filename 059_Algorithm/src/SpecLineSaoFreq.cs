using System;
namespace Algorithm
{
    public class SpecLineSaoFreq
    {
        /// <summary>
        /// Lower edge of the line grid. SetParams requires it to be below m_freqEnd, and
        /// SpeedAddToBuffer ignores speeds more than 0.2 below it.
        /// </summary>
        protected float m_freqStart;   
        /// <summary>
        /// Upper edge of the line grid. SpeedAddToBuffer ignores speeds more than 0.2 above it.
        /// </summary>
        protected float m_freqEnd;     
        /// <summary>
        /// Sweep direction from SetParams (0, 1 or 2). CheckSpeedValid rejects a falling speed when
        /// it is 0 and a rising speed when it is 1, and makes no direction check when it is 2.
        /// </summary>
        protected int m_type;		      
        /// <summary>
        /// Sample rate. It sets the samples per cycle of a line, the DFT phase step and the width
        /// of the speed-change window.
        /// </summary>
        protected float m_fs;		      
        /// <summary>
        /// Per-line maximum of each measure, indexed by grid line, and null when that measure is
        /// disabled. Values start at 0 and only grow, because an update needs a strictly larger
        /// value.
        /// </summary>
        protected float[] m_peakData;	
        protected float[] m_aveData;	
        protected float[] m_rmsData;	  
        protected float[] m_filterData;	
        protected float[] m_HarmonicData; 
        /// <summary>
        /// Number of grid lines. Every per-line array, including the flag, index and snapshot
        /// arrays, is allocated with this length.
        /// </summary>
        protected int m_DataCount;        
        /// <summary>
        /// Measure switches behind the IsCal properties. Each setter reallocates through
        /// AllocBuffer.
        /// </summary>
        protected bool m_isCalPeak;      
        protected bool m_isCalAve;    	
        protected bool m_isCalRms;       
        protected bool m_isCalFilter;   	
        protected bool m_IsCalHarmonic;  
        /// <summary>
        /// Fallback speed, already divided by 60, that SpeedAddToBuffer uses when CheckSpeedValid
        /// returns false. JustSpeedSkip sets it to the previous block's speed, and CheckSpeedValid
        /// may overwrite it.
        /// </summary>
        private float m_fltLastSpeed;
        /// <summary>
        /// Written by CheckSpeedValid: the speed it last accepted and a speed projected one window
        /// ahead.
        /// </summary>
        private float m_fltLastCalcSpeedHz;		
        private float m_fltNextCalcSpeedHz;		
        /// <summary>
        /// Assembly area for one block of half the history length.
        /// </summary>
        private float[] m_pTimeDataAnalyse;		
        /// <summary>
        /// Tail of the last call that completed a block, held until the next call.
        /// </summary>
        private float[] m_pTimeBuffer;	
        /// <summary>
        /// Sweep rate that sets how far CheckSpeedValid lets the speed move between blocks.
        /// </summary>
        private float m_fltSaoSpeed;
        /// <summary>
        /// Grid type: 0 spaces the lines evenly in frequency, 1 spaces them evenly in natural log.
        /// </summary>
        private int m_nSaoType;		
        /// <summary>
        /// Grid density. For type 0 it is the number of intervals between start and end; for type 1
        /// it is the number of lines per unit of natural log.
        /// </summary>
        private int m_nSpecCount;      
        /// <summary>
        /// Latest outputs of GetVarValue, one per measure in the order peak, average, RMS, filter,
        /// harmonic. The suffixes 1 to 5 on every field group below follow the same order.
        /// </summary>
        private float m_afCurValue1;   
        private float m_afCurValue2;   
        private float m_afCurValue3;   
        private float m_afCurValue4;   
        private float m_afCurValue5;   
        /// <summary>
        /// Per-line flags set when the latest accepted block raised that line's maximum. Each
        /// accepted block clears them before it evaluates any lines.
        /// </summary>
        private bool[] m_boolaafValue1;
        private bool[] m_boolaafValue2;
        private bool[] m_boolaafValue3;
        private bool[] m_boolaafValue4;
        private bool[] m_boolaafValue5;
        /// <summary>
        /// True when any flag in the matching m_boolaafValue array was set by the latest accepted
        /// block.
        /// </summary>
        private bool m_bischange1;     
        private bool m_bischange2;     
        private bool m_bischange3;     
        private bool m_bischange4;     
        private bool m_bischange5;     
        /// <summary>
        /// Line count published at the end of DataAnalyse and returned by GetPeakXYnum.
        /// </summary>
        private int m_nXYNum1;
        /// <summary>
        /// True until the first merge after a reset. That merge fills the list directly, without
        /// searching it.
        /// </summary>
        private bool m_firstgetY1;
        /// <summary>
        /// Merged list of every peak line updated since the last reset, kept as parallel value and
        /// line-index arrays. It holds m_befnum1 entries in insertion order.
        /// </summary>
        private float[] m_befYdata1;
        private int[] m_befindex1;
        private int m_befnum1;         
        /// <summary>
        /// Snapshot of the merged list as frequencies and values, with m_nownum1 entries, which
        /// GetPeakXYData copies and sorts.
        /// </summary>
        private float[] m_nowYdata1;
        private float[] m_nowXdata1;
        private int m_nownum1;         
        /// <summary>
        /// Same layout as the peak group, for the average measure.
        /// </summary>
        private int m_nXYNum2;
        private bool m_firstgetY2;
        private float[] m_befYdata2;
        private int[] m_befindex2;
        private int m_befnum2;         
        private float[] m_nowYdata2;
        private float[] m_nowXdata2;
        private int m_nownum2;         
        /// <summary>
        /// Same layout as the peak group, for the RMS measure.
        /// </summary>
        private int m_nXYNum3;
        private bool m_firstgetY3;
        private float[] m_befYdata3;
        private int[] m_befindex3;
        private int m_befnum3;         
        private float[] m_nowYdata3;
        private float[] m_nowXdata3;
        private int m_nownum3;         
        /// <summary>
        /// Same layout as the peak group, for the single-frequency DFT measure.
        /// </summary>
        private int m_nXYNum4;
        private bool m_firstgetY4;
        private float[] m_befYdata4;
        private int[] m_befindex4;
        private int m_befnum4;         
        private float[] m_nowYdata4;
        private float[] m_nowXdata4;
        private int m_nownum4;         
        /// <summary>
        /// Same layout as the peak group, for the harmonic measure.
        /// </summary>
        private int m_nXYNum5;        
        private bool m_firstgetY5;     
        private float[] m_befYdata5;   
        private int[] m_befindex5;     
        private int m_befnum5;         
        private float[] m_nowYdata5;   
        private float[] m_nowXdata5;   
        private int m_nownum5;         
        /// <summary>
        /// Smallest power of two that is not below m_DataCount. SetParams returns it, and
        /// SetChannel keeps the history at least twice this long.
        /// </summary>
        private int m_nMaxPowerCount; 
        /// <summary>
        /// Number of samples held over for the next call.
        /// </summary>
        private int m_nBufferNum;      
        /// <summary>
        /// True when the held samples sit in m_pTimeBuffer and must be copied to the front of
        /// m_pTimeDataAnalyse. False when a short call has already appended them there.
        /// </summary>
        private bool m_nBOOLOneBlock;  
        /// <summary>
        /// Rolling sample history of up to m_nMaxDataCount samples, of which the first
        /// m_nValidCount are valid. GetVarValue reads its windows from here.
        /// </summary>
        private float[] m_pBuffer;    
        private int m_nValidCount;    
        /// <summary>
        /// History length. Blocks are half this long, so a full history holds the last two blocks.
        /// </summary>
        private int m_nMaxDataCount;  
        /// <summary>
        /// Speed of the block before last and speed of the latest block, in the units passed to
        /// DataAnalyse.
        /// </summary>
        private float m_fBefBefSpeed; 
        private float m_fBefSpeed;    
        /// <summary>
        /// Index in m_pBuffer where the latest block starts.
        /// </summary>
        private int m_nBefSpeedPos;    
        /// <summary>
        /// The setter stores the flag and calls AllocBuffer, which zeroes the results of every
        /// enabled measure, not only this one. Toggling any flag in the middle of a run therefore
        /// discards all accumulated maxima and merged lists.
        /// </summary>
        public bool IsCalPeak
        {
            get
            {
                return m_isCalPeak;
            }
            set
            {
                m_isCalPeak = value;
                AllocBuffer();
            }
        }
        /// <summary>
        /// Switch for the mean-absolute-deviation measure (group 2). Its setter has the same
        /// reallocation effect.
        /// </summary>
        public bool IsCalAve
        {
            get
            {
                return m_isCalAve;
            }
            set
            {
                m_isCalAve = value;
                AllocBuffer();
            }
        }
        /// <summary>
        /// Switch for the RMS measure (group 3).
        /// </summary>
        public bool IsCalRms
        {
            get
            {
                return m_isCalRms;
            }
            set
            {
                m_isCalRms = value;
                AllocBuffer();
            }
        }
        /// <summary>
        /// Switch for the single-frequency DFT measure (group 4).
        /// </summary>
        public bool IsCalFilter
        {
            get
            {
                return m_isCalFilter;
            }
            set
            {
                m_isCalFilter = value;
                AllocBuffer();
            }
        }
        /// <summary>
        /// Switch for the HarmonicAmp measure (group 5).
        /// </summary>
        public bool IsCalHarmonic
        {
            get
            {
                return m_IsCalHarmonic;
            }
            set
            {
                m_IsCalHarmonic = value;
                AllocBuffer();
            }
        }

        /// <summary>
        /// For each enabled measure, resets its merge state and gives it zeroed arrays of
        /// m_DataCount entries. For each disabled measure, drops its arrays so the null checks
        /// elsewhere skip it. Before SetParams has set m_DataCount the arrays have length 0;
        /// SetParams calls this method again once the grid size is known.
        /// </summary>
        protected void AllocBuffer()
        {
            if (m_isCalRms)
            {
                m_nXYNum3 = 0;
                m_firstgetY3 = true;
                m_befnum3 = 0;
                m_nownum3 = 0;
                m_bischange3 = false;
                CreateBuffer(ref m_rmsData);
                CreateBuffer(ref m_boolaafValue3);
                CreateBuffer(ref m_befYdata3);
                CreateBuffer(ref m_befindex3);
                CreateBuffer(ref m_nowYdata3);
                CreateBuffer(ref m_nowXdata3);
            }
            else
            {
                m_rmsData = null;
                m_boolaafValue3 = null;
                m_befYdata3 = null;
                m_befindex3 = null;
                m_nowYdata3 = null;
                m_nowXdata3 = null;
            }

            if (m_isCalPeak)
            {
                m_nXYNum1 = 0;
                m_firstgetY1 = true;
                m_befnum1 = 0;
                m_nownum1 = 0;
                m_bischange1 = false;
                CreateBuffer(ref m_peakData);
                CreateBuffer(ref m_boolaafValue1);
                CreateBuffer(ref m_befYdata1);
                CreateBuffer(ref m_befindex1);
                CreateBuffer(ref m_nowYdata1);
                CreateBuffer(ref m_nowXdata1);
            }
            else
            {
                m_peakData = null;
                m_boolaafValue1 = null;
                m_befYdata1 = null;
                m_befindex1 = null;
                m_nowYdata1 = null;
                m_nowXdata1 = null;
            }

            if (m_isCalAve)
            {
                m_nXYNum2 = 0;
                m_firstgetY2 = true;
                m_befnum2 = 0;
                m_nownum2 = 0;
                m_bischange2 = false;
                CreateBuffer(ref m_aveData);
                CreateBuffer(ref m_boolaafValue2);
                CreateBuffer(ref m_befYdata2);
                CreateBuffer(ref m_befindex2);
                CreateBuffer(ref m_nowYdata2);
                CreateBuffer(ref m_nowXdata2);
            }
            else
            {
                m_aveData = null;
                m_boolaafValue2 = null;
                m_befYdata2 = null;
                m_befindex2 = null;
                m_nowYdata2 = null;
                m_nowXdata2 = null;
            }

            if (m_isCalFilter)
            {
                m_nXYNum4 = 0;
                m_firstgetY4 = true;
                m_befnum4 = 0;
                m_nownum4 = 0;
                m_bischange4 = false;
                CreateBuffer(ref m_filterData);
                CreateBuffer(ref m_boolaafValue4);
                CreateBuffer(ref m_befYdata4);
                CreateBuffer(ref m_befindex4);
                CreateBuffer(ref m_nowYdata4);
                CreateBuffer(ref m_nowXdata4);
            }
            else
            {
                m_filterData = null;
                m_boolaafValue4 = null;
                m_befYdata4 = null;
                m_befindex4 = null;
                m_nowYdata4 = null;
                m_nowXdata4 = null;
            }

            if (m_IsCalHarmonic)
            {
                m_nXYNum5 = 0;
                m_firstgetY5 = true;
                m_befnum5 = 0;
                m_nownum5 = 0;
                m_bischange5 = false;
                CreateBuffer(ref m_HarmonicData);
                CreateBuffer(ref m_boolaafValue5);
                CreateBuffer(ref m_befYdata5);
                CreateBuffer(ref m_befindex5);
                CreateBuffer(ref m_nowYdata5);
                CreateBuffer(ref m_nowXdata5);
            }
            else
            {
                m_HarmonicData = null;
                m_boolaafValue5 = null;
                m_befYdata5 = null;
                m_befindex5 = null;
                m_nowYdata5 = null;
                m_nowXdata5 = null;
            }
        }

        /// <summary>
        /// Reuses an array of the right length after zeroing it, and otherwise allocates a new one,
        /// so the caller always ends up with m_DataCount zeroed entries. The int and bool overloads
        /// below follow the same rule.
        /// </summary>
        protected void CreateBuffer(ref float[] buffer)
        {
            if (buffer == null)
            {
                buffer = new float[m_DataCount];
            }
            else if (buffer.Length == m_DataCount)
            {
                Array.Clear(buffer, 0, buffer.Length);
            }
            else
            {
                buffer = new float[m_DataCount];
            }
        }
        
        protected void CreateBuffer(ref int[] buffer)
        {
            if (buffer == null)
            {
                buffer = new int[m_DataCount];
            }
            else if (buffer.Length == m_DataCount)
            {
                Array.Clear(buffer, 0, buffer.Length);
            }
            else
            {
                buffer = new int[m_DataCount];
            }
        }

        protected void CreateBuffer(ref bool[] buffer)
        {
            if (buffer == null)
            {
                buffer = new bool[m_DataCount];
            }
            else if (buffer.Length == m_DataCount)
            {
                Array.Clear(buffer, 0, buffer.Length);
            }
            else
            {
                buffer = new bool[m_DataCount];
            }
        }

        /// <summary>
        /// Resets speed tracking, the merge state and the history bookkeeping, and releases every
        /// working buffer, including the sample buffers. Afterwards DataAnalyse returns false at
        /// its null check until SetParams allocates the buffers again. The per-measure result
        /// arrays and the IsCal flags are left as they are.
        /// </summary>
        public void Clear()
        {
            m_fltLastSpeed = 0.0f;
            m_fltLastCalcSpeedHz = 0.0f;		
            m_fltNextCalcSpeedHz = 0.0f;
            m_pTimeDataAnalyse = null;
            m_pTimeBuffer = null;
            m_nSaoType = (0);
            m_nSpecCount = 200;
            m_boolaafValue1 = null;
            m_boolaafValue2 = null;
            m_boolaafValue3 = null;
            m_boolaafValue4 = null;
            m_boolaafValue5 = null;
            m_nXYNum1 = (0);
            m_firstgetY1 = (true);
            m_befYdata1 = null;
            m_befindex1 = null;
            m_befnum1 = (0);
            m_nowYdata1 = null;
            m_nowXdata1 = null;
            m_nownum1 = (0);
            m_nXYNum2 = (0);
            m_firstgetY2 = (true);
            m_befYdata2 = null;
            m_befindex2 = null;
            m_befnum2 = (0);
            m_nowYdata2 = null;
            m_nowXdata2 = null;
            m_nownum2 = (0);
            m_nXYNum3 = (0);
            m_firstgetY3 = (true);
            m_befYdata3 = null;
            m_befindex3 = null;
            m_befnum3 = (0);
            m_nowYdata3 = null;
            m_nowXdata3 = null;
            m_nownum3 = (0);
            m_nXYNum4 = (0);
            m_firstgetY4 = (true);
            m_befYdata4 = null;
            m_befindex4 = null;
            m_befnum4 = (0);
            m_nowYdata4 = null;
            m_nowXdata4 = null;
            m_nownum4 = (0);
            m_nXYNum5 = (0);
            m_firstgetY5 = (true);
            m_befYdata5 = null;
            m_befindex5 = null;
            m_befnum5 = (0);
            m_nowYdata5 = null;
            m_nowXdata5 = null;
            m_nownum5 = (0);
            m_nMaxPowerCount = (0);	
            m_nBufferNum = (0); 
            m_nBOOLOneBlock = (true); 
            m_pBuffer = null;	
            m_fBefBefSpeed = 0.0f; 
            m_fBefSpeed = 0.0f; 
            m_nBefSpeedPos = (0);
        }

        /// <summary>
        /// Starts a new pass over the stream. It drops the held samples and the history count and
        /// empties every merged list, so the counts published by the next full block start again
        /// from 0. The per-line maxima in the result arrays are kept, so a line reappears in a list
        /// only when a later block exceeds its stored value.
        /// </summary>
        public void Restart()
        {
            m_nValidCount = 0;
            m_fltLastCalcSpeedHz = 0.0f;
            m_fltNextCalcSpeedHz = 0.0f;
            m_nBOOLOneBlock = true;
            m_nBufferNum = 0;
            m_fltLastSpeed = 0.0f;

            m_nXYNum3 = 0;
            m_firstgetY3 = true;
            m_befnum3 = 0;
            m_nownum3 = 0;
            m_bischange3 = false;

            m_nXYNum1 = 0;
            m_firstgetY1 = true;
            m_befnum1 = 0;
            m_nownum1 = 0;
            m_bischange1 = false;

            m_nXYNum2 = 0;
            m_firstgetY2 = true;
            m_befnum2 = 0;
            m_nownum2 = 0;
            m_bischange2 = false;

            m_nXYNum4 = 0;
            m_firstgetY4 = true;
            m_befnum4 = 0;
            m_nownum4 = 0;
            m_bischange4 = false;

            m_nXYNum5 = 0;
            m_firstgetY5 = true;
            m_befnum5 = 0;
            m_nownum5 = 0;
            m_bischange5 = false;
        }
        
        /// <summary>
        /// Validates the grid and sweep settings and returns -1 without touching state if any check
        /// fails. Otherwise it stores the settings, restarts the stream, sizes the grid,
        /// reallocates the measure and sample buffers, and returns the power of two derived from
        /// the line count.
        /// </summary>
        public int SetParams(float fStartFreq, float fEndFreq, int nSaoType, 
            int nSpecCount, float fltSaoSpeed, int nSaoDirect, float fs)
        {
            if (fStartFreq >= fEndFreq)
            {
                return -1;
            }
            if (nSaoType != 0 && nSaoType != 1)
            {
                return -1;
            }
            // A sweep rate below 1e-06 is rejected, because CheckSpeedValid scales the allowed
            // speed change by it.
            if (nSpecCount <= 0 || fltSaoSpeed < 1e-06f)
            {
                return -1;
            }
            if (nSaoDirect != 0 && nSaoDirect != 1 && nSaoDirect != 2)
            {
                return -1;
            }

            m_freqStart = fStartFreq;
            m_freqEnd = fEndFreq;
            m_type = nSaoDirect;
            m_nSaoType = nSaoType;
            m_nSpecCount = nSpecCount;
            m_fltSaoSpeed = fltSaoSpeed;
            // Restart runs before the buffers are rebuilt, so no held samples or merged entries
            // survive a change of grid.
            Restart();

            if (m_nSaoType == 0)
            {
                // Linear grid: nSpecCount intervals give nSpecCount + 1 lines. For example, start
                // 5, end 200 and count 200 give 201 lines, 0.975 apart.
                m_DataCount = m_nSpecCount + 1;
            }
            else
            {
                // Log grid: one line per 1/nSpecCount of natural log, counted from the start. For
                // example, 5 to 200 with count 200 gives (ln 200 - ln 5) * 200 = 737.8, truncated
                // to 737, plus 1 = 738 lines. The added 1e-06 stops an exact product from
                // truncating one short.
                m_DataCount = (int)((Math.Log(m_freqEnd)
                    - Math.Log(m_freqStart)) * m_nSpecCount + 1e-06) + 1;
            }

            // Finds the smallest power of two not below m_DataCount; for example, 201 gives 256
            // and 738 gives 1024.
            int nPower = 0;
            while ((int)Math.Pow(2d, nPower) < m_DataCount)
            {
                nPower++;
            }
            m_nMaxPowerCount = (int)Math.Pow(2d, nPower);

            // AllocBuffer must follow the m_DataCount update, because it sizes every per-line
            // array from it. SetChannel must follow the power-of-two count, because it uses that
            // count as a floor.
            AllocBuffer();
            SetChannel(fs);
            return m_nMaxPowerCount;
        }
        
        /// <summary>
        /// Sizes the history to twice the sample rate, but at least 2048 and at least twice the
        /// power-of-two count; the block and held-sample buffers get half of that. For example, fs
        /// 10000 gives a 20000-sample history and 10000-sample blocks, while fs 500 gives 1000,
        /// which is raised to 2048.
        /// </summary>
        private void SetChannel(float fs)
        {
            m_fs = fs;
            // The cast applies to m_fs before the doubling, so a fractional rate is truncated
            // first.
            int nCount = (int)m_fs * 2;
            if (nCount <= 2048)
            {
                nCount = 2048;
            }
            if (nCount < m_nMaxPowerCount * 2)
            {
                nCount = m_nMaxPowerCount * 2;
            }
            m_nMaxDataCount = nCount;
            m_pBuffer = new float[nCount];
            m_pTimeDataAnalyse = new float[nCount / 2];
            m_pTimeBuffer = new float[nCount / 2];
        }
        
        /// <summary>
        /// Feeds a chunk of samples that share one reference speed. Samples are gathered into
        /// blocks of half the history length, and a chunk that does not complete a block is only
        /// stored. Each completed block goes through SpeedAddToBuffer and the enabled CalcXY
        /// methods, and the final tail is kept for the next call. Returns true when any block in
        /// this call raised some line's maximum. Returns false at once for a speed below 1e-06, a
        /// null buffer, a non-positive count, or buffers that SetParams has not allocated.
        /// </summary>
        public bool DataAnalyse(float fRefSpeed, float[] pSampleBuffer, int nDataCount)
        {
            bool bChanged = false;
            int nPeakNum = 0;
            int nAveNum = 0;
            int nRmsNum = 0;
            int nFilterNum = 0;
            int nHarmonicNum = 0;

            if (fRefSpeed < 1e-06 || pSampleBuffer == null)
            {
                return bChanged;
            }
            if (nDataCount <= 0)
            {
                return bChanged;
            }
            if (m_pTimeDataAnalyse == null || m_pTimeBuffer == null)
            {
                return bChanged;
            }

            int nBlockSize = GetnMaxDataCount() / 2;
            // Samples held after a call that completed a block live in m_pTimeBuffer and are moved
            // to the front of the assembly block. After a short call they are already in place.
            if (m_nBufferNum > 0 && m_nBOOLOneBlock)
            {
                for (int i = 0; i < m_nBufferNum; i++)
                {
                    m_pTimeDataAnalyse[i] = m_pTimeBuffer[i];
                }
            }

            int nTotalCount = m_nBufferNum + nDataCount;
            // Not enough samples for a block: append them and wait. Setting m_nBOOLOneBlock to
            // false tells the next call not to overwrite the front with m_pTimeBuffer.
            if (nTotalCount < nBlockSize)
            {
                for (int i = 0; i < nDataCount; i++)
                {
                    m_pTimeDataAnalyse[m_nBufferNum + i] = pSampleBuffer[i];
                }
                m_nBufferNum += nDataCount;
                m_nBOOLOneBlock = false;
                return bChanged;
            }

            // Example with block 2048, 500 held and 5000 new samples: the total of 5500 gives 2
            // blocks. The first block takes 1548 new samples, the second takes samples 1548 to
            // 3595, and the last 5500 % 2048 = 1404 samples (index 3596 onward) become the new
            // held samples.
            int nBlockNum = nTotalCount / nBlockSize;
            for (int i = 0; i < nBlockSize - m_nBufferNum; i++)
            {
                m_pTimeDataAnalyse[m_nBufferNum + i] = pSampleBuffer[i];
            }
            // Every block of a call carries the same fRefSpeed. For the second and later blocks
            // the previous and current speeds therefore match, and SpeedAddToBuffer updates no
            // line. New lines come from the first block, whose previous speed belongs to the prior
            // call.
            SpeedAddToBuffer(fRefSpeed, m_pTimeDataAnalyse, nBlockSize);
            // Tested after SpeedAddToBuffer and before CalcXY, which reads the same per-line
            // flags.
            if (m_bischange1 || m_bischange2 || m_bischange3 || m_bischange4 || m_bischange5)
            {
                bChanged = true;
            }
            if (m_isCalPeak)
            {
                nPeakNum = CalcXY1();
            }
            if (m_isCalAve)
            {
                nAveNum = CalcXY2();
            }
            if (m_isCalRms)
            {
                nRmsNum = CalcXY3();
            }
            if (m_isCalFilter)
            {
                nFilterNum = CalcXY4();
            }
            if (m_IsCalHarmonic)
            {
                nHarmonicNum = CalcXY5();
            }

            // The remaining whole blocks are copied straight from the input, offset back by the
            // held samples that completed the first block.
            for (int n = 0; n < nBlockNum - 1; n++)
            {
                int nOffset = (n + 1) * nBlockSize - m_nBufferNum;
                for (int p = 0; p < nBlockSize; p++)
                {
                    m_pTimeDataAnalyse[p] = pSampleBuffer[nOffset + p];
                }
                SpeedAddToBuffer(fRefSpeed, m_pTimeDataAnalyse, nBlockSize);
                if (m_isCalPeak)
                {
                    nPeakNum = CalcXY1();
                }
                if (m_isCalAve)
                {
                    nAveNum = CalcXY2();
                }
                if (m_isCalRms)
                {
                    nRmsNum = CalcXY3();
                }
                if (m_isCalFilter)
                {
                    nFilterNum = CalcXY4();
                }
                if (m_IsCalHarmonic)
                {
                    nHarmonicNum = CalcXY5();
                }
                if (m_bischange1 || m_bischange2 || m_bischange3 || m_bischange4 || m_bischange5)
                {
                    bChanged = true;
                }
            }

            // The tail that did not fill a block is saved. On an exact fit nRemain is 0 and
            // nothing is carried over.
            int nRemain = nTotalCount % nBlockSize;
            if (nRemain > 0)
            {
                for (int r = 0; r < nRemain; r++)
                {
                    m_pTimeBuffer[r] = pSampleBuffer[nDataCount - nRemain + r];
                }
            }
            m_nBufferNum = nRemain;
            m_nBOOLOneBlock = true;

            // The counts are published only here, so Get*XYnum keeps its old value when a call
            // ends without completing a block.
            if (m_isCalPeak)
            {
                m_nXYNum1 = nPeakNum;
            }
            if (m_isCalAve)
            {
                m_nXYNum2 = nAveNum;
            }
            if (m_isCalRms)
            {
                m_nXYNum3 = nRmsNum;
            }
            if (m_isCalFilter)
            {
                m_nXYNum4 = nFilterNum;
            }
            if (m_IsCalHarmonic)
            {
                m_nXYNum5 = nHarmonicNum;
            }
            return bChanged;
        }
        
        /// <summary>
        /// Line count of the peak list as of the last call that completed a block. The next four
        /// getters do the same for the other measures.
        /// </summary>
        public int GetPeakXYnum()
        {
            return m_nXYNum1;
        }

        public int GetAveXYnum()
        {
            return m_nXYNum2;
        }

        public int GetRmsXYnum()
        {
            return m_nXYNum3;
        }

        public int GetFilterXYnum()
        {
            return m_nXYNum4;
        }

        public int GetHarmonicXYnum()
        {
            return m_nXYNum5;
        }

        /// <summary>
        /// Returns a sorted copy of the peak snapshot through GetXYData. The next four methods do
        /// the same for the other measures.
        /// </summary>
        public bool GetPeakXYData(out float[] pXData, out float[] pYData)
        {
            return GetXYData(m_nownum1, m_nowXdata1, m_nowYdata1, out pXData, out pYData);
        }

        public bool GetAveXYData(out float[] pXData, out float[] pYData)
        {
            return GetXYData(m_nownum2, m_nowXdata2, m_nowYdata2, out pXData, out pYData);
        }

        public bool GetRmsXYData(out float[] pXData, out float[] pYData)
        {
            return GetXYData(m_nownum3, m_nowXdata3, m_nowYdata3, out pXData, out pYData);
        }

        public bool GetFilterXYData(out float[] pXData, out float[] pYData)
        {
            return GetXYData(m_nownum4, m_nowXdata4, m_nowYdata4, out pXData, out pYData);
        }

        public bool GetHarmonicXYData(out float[] pXData, out float[] pYData)
        {
            return GetXYData(m_nownum5, m_nowXdata5, m_nowYdata5, out pXData, out pYData);
        }

        /// <summary>
        /// Copies the first nNum pairs into new arrays of m_DataCount entries, leaving the
        /// remaining entries 0, and sorts the pairs by frequency. Gives false with null outputs
        /// when the list is empty or the measure is disabled. The outputs are fresh arrays, so the
        /// caller may keep or change them without affecting the stored lists.
        /// </summary>
        protected bool GetXYData(int nNum, float[] xData, float[] yData, out float[] pXData, out float[] pYData)
        {
            pXData = null;
            pYData = null;
            if (nNum <= 0)
            {
                return false;
            }
            if (xData == null || yData == null)
            {
                return false;
            }

            pXData = new float[m_DataCount];
            pYData = new float[m_DataCount];
            for (int i = 0; i < nNum; i++)
            {
                pXData[i] = xData[i];
            }
            for (int i = 0; i < nNum; i++)
            {
                pYData[i] = yData[i];
            }
            SortXYData(pXData, pYData, nNum);
            return true;
        }
        
        /// <summary>
        /// Exchange sort, O(n²). For each slot it swaps in any later pair whose X is not larger,
        /// carrying Y along, so X ends in ascending order.
        /// </summary>
        private void SortXYData(float[] pXData, float[] pYData, int nDataCount)
        {
            for (int i = 0; i < nDataCount; i++)
            {
                for (int j = i + 1; j < nDataCount; j++)
                {
                    if (pXData[i] < pXData[j])
                    {
                        continue;
                    }
                    float fltTemp = pXData[j];
                    pXData[j] = pXData[i];
                    pXData[i] = fltTemp;
                    fltTemp = pYData[j];
                    pYData[j] = pYData[i];
                    pYData[i] = fltTemp;
                }
            }
        }
        
        /// <summary>
        /// Appends one block to the history. If the speed moved between the previous block and this
        /// one, it evaluates every grid line lying between the two speeds. For each such line it
        /// interpolates where in this block the speed crossed the line, measures the signal in a
        /// window ending there, and raises the stored maxima and flags. Returns true when any flag
        /// was set, although DataAnalyse reads m_bischange1-5 rather than this value.
        /// </summary>
        private bool SpeedAddToBuffer(float fltRefSpeed, float[] pSampleBuffer, int nDataCount)
        {
            SetBuffer(pSampleBuffer, nDataCount, fltRefSpeed);
            float fBefBefSpeed = GetBefBefSpeed();
            float fBefSpeed = GetBefSpeed();
            // Speeds are divided by 60 so they can be compared with the frequency grid.
            fBefBefSpeed /= 60f;
            fBefSpeed /= 60f;
            int nBlockCount = GetBefBlockCount();

            // JustSpeedSkip only stores the previous speed as the fallback and returns false.
            if (JustSpeedSkip(ref fBefBefSpeed, fBefSpeed))
            {
                return false;
            }
            // Rejects a block whose speed lies more than 0.2 beyond the grid, or whose previous
            // speed is not positive. The first block after construction or Clear has a previous
            // speed of 0, so it only primes the history. These early returns leave the flags and
            // change values from the last accepted block in place.
            if (fBefSpeed > m_freqEnd + 0.2)
            {
                return false;
            }
            if (fBefSpeed < m_freqStart - 0.2)
            {
                return false;
            }
            if (fBefBefSpeed <= 0f)
            {
                return false;
            }
            // CheckSpeedValid returns false only when the speed moved against the configured
            // direction. The speed is then replaced by the previous block's speed, which makes the
            // two speeds equal, so no line is updated.
            if (!CheckSpeedValid(fBefSpeed, fBefBefSpeed, nDataCount, m_fs, m_fltSaoSpeed, m_nSaoType, m_type))
            {
                fBefSpeed = m_fltLastSpeed;
            }

            if (m_nSaoType == 0)
            {
                // Line index of each speed, truncated. For example, start 5, delta 0.975 and
                // speeds 50 and 51 give indices 46 and 47. The span therefore includes the line at
                // or just below the previous speed.
                float fDelta = (m_freqEnd - m_freqStart) / m_nSpecCount;
                int nStartPos = (int)((fBefBefSpeed - m_freqStart) / fDelta);
                int nEndPos = (int)((fBefSpeed - m_freqStart) / fDelta);

                // Clears each enabled measure's flags so that they show only this block's updates.
                if (m_isCalPeak)
                {
                    for (int i = 0; i < m_DataCount; i++)
                    {
                        m_boolaafValue1[i] = false;
                    }
                }
                if (m_isCalAve)
                {
                    for (int i = 0; i < m_DataCount; i++)
                    {
                        m_boolaafValue2[i] = false;
                    }
                }
                if (m_isCalRms)
                {
                    for (int i = 0; i < m_DataCount; i++)
                    {
                        m_boolaafValue3[i] = false;
                    }
                }
                if (m_isCalFilter)
                {
                    for (int i = 0; i < m_DataCount; i++)
                    {
                        m_boolaafValue4[i] = false;
                    }
                }
                if (m_IsCalHarmonic)
                {
                    for (int i = 0; i < m_DataCount; i++)
                    {
                        m_boolaafValue5[i] = false;
                    }
                }

                // A rising speed walks the lines upward and a falling speed walks them downward;
                // equal speeds update nothing and leave every flag cleared.
                if (fBefSpeed > fBefBefSpeed)
                {
                    for (int a = nStartPos; a <= nEndPos; a++)
                    {
                        if (a < 0 || a >= m_DataCount)
                        {
                            continue;
                        }
                        float fCurSpeed = m_freqStart + a * fDelta;
                        float fLastTime = GetLastTimeFromSpeed(fCurSpeed);
                        // The fraction of the way from the previous to the current speed, times
                        // this block's length, gives the sample where the speed crossed the line,
                        // rounded half up. With speeds 50 and 51, a 10000-sample block and a line
                        // at 50.5, this is 5000. A line below the previous speed gives a negative
                        // offset, which places the window end inside the previous block.
                        float fPos = (fCurSpeed - fBefBefSpeed) * nBlockCount / (fBefSpeed - fBefBefSpeed);
                        int nPos = (int)fPos;
                        if (fPos - nPos >= 0.5f)
                        {
                            nPos++;
                        }
                        // The second argument is the number of samples per cycle at this line.
                        // Results land in m_afCurValue1-5, and each replaces the stored value only
                        // when strictly larger. This also keeps out the zeros that GetVarValue
                        // returns when the history is too short.
                        GetVarValue(fCurSpeed, m_fs / fCurSpeed, out m_afCurValue1, out m_afCurValue2, out m_afCurValue3, out m_afCurValue4, out m_afCurValue5, fLastTime, nPos);
                        if (m_isCalPeak && m_peakData != null && m_peakData[a] < m_afCurValue1)
                        {
                            m_peakData[a] = m_afCurValue1;
                            m_boolaafValue1[a] = true;
                        }
                        if (m_isCalAve && m_aveData != null && m_aveData[a] < m_afCurValue2)
                        {
                            m_aveData[a] = m_afCurValue2;
                            m_boolaafValue2[a] = true;
                        }
                        if (m_isCalRms && m_rmsData != null && m_rmsData[a] < m_afCurValue3)
                        {
                            m_rmsData[a] = m_afCurValue3;
                            m_boolaafValue3[a] = true;
                        }
                        if (m_isCalFilter && m_filterData != null && m_filterData[a] < m_afCurValue4)
                        {
                            m_filterData[a] = m_afCurValue4;
                            m_boolaafValue4[a] = true;
                        }
                        if (m_IsCalHarmonic && m_HarmonicData != null && m_HarmonicData[a] < m_afCurValue5)
                        {
                            m_HarmonicData[a] = m_afCurValue5;
                            m_boolaafValue5[a] = true;
                        }
                    }
                }
                else if (fBefSpeed < fBefBefSpeed)
                {
                    // Same per-line work as the rising branch, walking from the higher index down.
                    // Here the numerator and the denominator of the position are both negative, so
                    // the position is still measured forward from the block start.
                    for (int a = nStartPos; a >= nEndPos; a--)
                    {
                        if (a < 0 || a >= m_DataCount)
                        {
                            continue;
                        }
                        float fCurSpeed = m_freqStart + a * fDelta;
                        float fLastTime = GetLastTimeFromSpeed(fCurSpeed);
                        float fPos = (fCurSpeed - fBefBefSpeed) * nBlockCount / (fBefSpeed - fBefBefSpeed);
                        int nPos = (int)fPos;
                        if (fPos - nPos >= 0.5f)
                        {
                            nPos++;
                        }
                        GetVarValue(fCurSpeed, m_fs / fCurSpeed, out m_afCurValue1, out m_afCurValue2, out m_afCurValue3, out m_afCurValue4, out m_afCurValue5, fLastTime, nPos);
                        if (m_isCalPeak && m_peakData != null && m_peakData[a] < m_afCurValue1)
                        {
                            m_peakData[a] = m_afCurValue1;
                            m_boolaafValue1[a] = true;
                        }
                        if (m_isCalAve && m_aveData != null && m_aveData[a] < m_afCurValue2)
                        {
                            m_aveData[a] = m_afCurValue2;
                            m_boolaafValue2[a] = true;
                        }
                        if (m_isCalRms && m_rmsData != null && m_rmsData[a] < m_afCurValue3)
                        {
                            m_rmsData[a] = m_afCurValue3;
                            m_boolaafValue3[a] = true;
                        }
                        if (m_isCalFilter && m_filterData != null && m_filterData[a] < m_afCurValue4)
                        {
                            m_filterData[a] = m_afCurValue4;
                            m_boolaafValue4[a] = true;
                        }
                        if (m_IsCalHarmonic && m_HarmonicData != null && m_HarmonicData[a] < m_afCurValue5)
                        {
                            m_HarmonicData[a] = m_afCurValue5;
                            m_boolaafValue5[a] = true;
                        }
                    }
                }
            }
            else
            {
                // Log grid: positions are counted in steps of 1/nSpecCount natural-log units from
                // ln(start). For example, start 5, count 200 and speed 50 give (ln 50 - ln 5) *
                // 200 = 460.5, which is index 460.
                double dblDelta = 1d / m_nSpecCount;
                double dblBefBefLog = Math.Log(fBefBefSpeed);
                double dblStartLog = Math.Log(m_freqStart);
                double dblBefLog = Math.Log((double)fBefSpeed);
                int nStartPos = (int)((dblBefBefLog - dblStartLog) * m_nSpecCount);
                int nEndPos = (int)((dblBefLog - dblStartLog) * m_nSpecCount);

                if (m_isCalPeak)
                {
                    for (int i = 0; i < m_DataCount; i++)
                    {
                        m_boolaafValue1[i] = false;
                    }
                }
                if (m_isCalAve)
                {
                    for (int i = 0; i < m_DataCount; i++)
                    {
                        m_boolaafValue2[i] = false;
                    }
                }
                if (m_isCalRms)
                {
                    for (int i = 0; i < m_DataCount; i++)
                    {
                        m_boolaafValue3[i] = false;
                    }
                }
                if (m_isCalFilter)
                {
                    for (int i = 0; i < m_DataCount; i++)
                    {
                        m_boolaafValue4[i] = false;
                    }
                }
                if (m_IsCalHarmonic)
                {
                    for (int i = 0; i < m_DataCount; i++)
                    {
                        m_boolaafValue5[i] = false;
                    }
                }

                if (fBefSpeed > fBefBefSpeed)
                {
                    for (int a = nStartPos; a <= nEndPos; a++)
                    {
                        if (a < 0 || a >= m_DataCount)
                        {
                            continue;
                        }
                        // The line frequency is exp(ln start + a/nSpecCount). The crossing
                        // position is interpolated in log speed, in the same way as in the linear
                        // case.
                        float fLogSpeed = (float)(dblStartLog + a * dblDelta);
                        float fCurSpeed = (float)Math.Exp((double)fLogSpeed);
                        float fLastTime = GetLastTimeFromSpeed(fCurSpeed);
                        float fPos = (float)((fLogSpeed - dblBefBefLog) * nBlockCount / (dblBefLog - dblBefBefLog));
                        int nPos = (int)fPos;
                        if (fPos - nPos >= 0.5f)
                        {
                            nPos++;
                        }
                        GetVarValue(fCurSpeed, m_fs / fCurSpeed, out m_afCurValue1, out m_afCurValue2, out m_afCurValue3, out m_afCurValue4, out m_afCurValue5, fLastTime, nPos);
                        if (m_isCalPeak && m_peakData != null && m_peakData[a] < m_afCurValue1)
                        {
                            m_peakData[a] = m_afCurValue1;
                            m_boolaafValue1[a] = true;
                        }
                        if (m_isCalAve && m_aveData != null && m_aveData[a] < m_afCurValue2)
                        {
                            m_aveData[a] = m_afCurValue2;
                            m_boolaafValue2[a] = true;
                        }
                        if (m_isCalRms && m_rmsData != null && m_rmsData[a] < m_afCurValue3)
                        {
                            m_rmsData[a] = m_afCurValue3;
                            m_boolaafValue3[a] = true;
                        }
                        if (m_isCalFilter && m_filterData != null && m_filterData[a] < m_afCurValue4)
                        {
                            m_filterData[a] = m_afCurValue4;
                            m_boolaafValue4[a] = true;
                        }
                        if (m_IsCalHarmonic && m_HarmonicData != null && m_HarmonicData[a] < m_afCurValue5)
                        {
                            m_HarmonicData[a] = m_afCurValue5;
                            m_boolaafValue5[a] = true;
                        }
                    }
                }
                else if (fBefSpeed < fBefBefSpeed)
                {
                    // Falling log sweep, mirroring the rising one.
                    for (int a = nStartPos; a >= nEndPos; a--)
                    {
                        if (a < 0 || a >= m_DataCount)
                        {
                            continue;
                        }
                        float fLogSpeed = (float)(dblStartLog + a * dblDelta);
                        float fCurSpeed = (float)Math.Exp(fLogSpeed);
                        float fLastTime = GetLastTimeFromSpeed(fCurSpeed);
                        float fPos = (float)((fLogSpeed - dblBefBefLog) * nBlockCount / (dblBefLog - dblBefBefLog));
                        int nPos = (int)fPos;
                        if (fPos - nPos >= 0.5f)
                        {
                            nPos++;
                        }
                        GetVarValue(fCurSpeed, m_fs / fCurSpeed, out m_afCurValue1, out m_afCurValue2, out m_afCurValue3, out m_afCurValue4, out m_afCurValue5, fLastTime, nPos);
                        if (m_isCalPeak && m_peakData != null && m_peakData[a] < m_afCurValue1)
                        {
                            m_peakData[a] = m_afCurValue1;
                            m_boolaafValue1[a] = true;
                        }
                        if (m_isCalAve && m_aveData != null && m_aveData[a] < m_afCurValue2)
                        {
                            m_aveData[a] = m_afCurValue2;
                            m_boolaafValue2[a] = true;
                        }
                        if (m_isCalRms && m_rmsData != null && m_rmsData[a] < m_afCurValue3)
                        {
                            m_rmsData[a] = m_afCurValue3;
                            m_boolaafValue3[a] = true;
                        }
                        if (m_isCalFilter && m_filterData != null && m_filterData[a] < m_afCurValue4)
                        {
                            m_filterData[a] = m_afCurValue4;
                            m_boolaafValue4[a] = true;
                        }
                        if (m_IsCalHarmonic && m_HarmonicData != null && m_HarmonicData[a] < m_afCurValue5)
                        {
                            m_HarmonicData[a] = m_afCurValue5;
                            m_boolaafValue5[a] = true;
                        }
                    }
                }
            }

            // Folds each enabled measure's per-line flags into one change flag. Disabled measures
            // stay false.
            m_bischange1 = false;
            if (m_isCalPeak)
            {
                for (int b = 0; b < m_DataCount; b++)
                {
                    if (m_boolaafValue1[b])
                    {
                        m_bischange1 = true;
                    }
                }
            }
            m_bischange2 = false;
            if (m_isCalAve)
            {
                for (int b = 0; b < m_DataCount; b++)
                {
                    if (m_boolaafValue2[b])
                    {
                        m_bischange2 = true;
                    }
                }
            }
            m_bischange3 = false;
            if (m_isCalRms)
            {
                for (int b = 0; b < m_DataCount; b++)
                {
                    if (m_boolaafValue3[b])
                    {
                        m_bischange3 = true;
                    }
                }
            }
            m_bischange4 = false;
            if (m_isCalFilter)
            {
                for (int b = 0; b < m_DataCount; b++)
                {
                    if (m_boolaafValue4[b])
                    {
                        m_bischange4 = true;
                    }
                }
            }
            m_bischange5 = false;
            if (m_IsCalHarmonic)
            {
                for (int b = 0; b < m_DataCount; b++)
                {
                    if (m_boolaafValue5[b])
                    {
                        m_bischange5 = true;
                    }
                }
            }

            if (m_bischange1 || m_bischange2 || m_bischange3 || m_bischange4)
            {
                return true;
            }
            return m_bischange5;
        }

        /// <summary>
        /// Appends a block to the rolling history and shifts the speeds: the old latest speed
        /// becomes the one before, the block's speed becomes the latest, and m_nBefSpeedPos marks
        /// where the block starts. When the block would overflow the history, the oldest samples
        /// are shifted out first.
        /// </summary>
        private void SetBuffer(float[] ppBuffer, int nDataCount,float fSpeed)
        {
            // Only taken for a block longer than the whole history. DataAnalyse passes blocks of
            // half that length, so its blocks do not reach this path.
            if (nDataCount > m_nMaxDataCount)
            {
                int nOffset = nDataCount - m_nMaxDataCount;
                for (int i = 0; i < m_nMaxDataCount; i++)
                {
                    m_pBuffer[i] = m_pBuffer[nOffset + i];
                }
                m_fBefBefSpeed = m_fBefSpeed;
                m_nBefSpeedPos = 0;
                m_fBefSpeed = fSpeed;
                m_nValidCount = m_nMaxDataCount;
                return;
            }

            // Makes room. With a full 20000-sample history and a 10000-sample block, nMove is
            // 10000, the newer half slides to the front, and the old block start of 10000 moves to
            // 0.
            if (m_nValidCount + nDataCount > m_nMaxDataCount)
            {
                int nMove = m_nValidCount + nDataCount - m_nMaxDataCount;
                for (int i = 0; i < m_nValidCount - nMove; i++)
                {
                    m_pBuffer[i] = m_pBuffer[i + nMove];
                }
                m_nValidCount -= nMove;
                m_nBefSpeedPos -= nMove;
                if (m_nBefSpeedPos < 0)
                {
                    m_nBefSpeedPos = 0;
                }
            }

            for (int i = 0; i < nDataCount; i++)
            {
                m_pBuffer[m_nValidCount + i] = ppBuffer[i];
            }
            // The speed pair and the block start are updated together so that GetBefBlockCount and
            // the interpolation in SpeedAddToBuffer refer to the same block.
            m_fBefBefSpeed = m_fBefSpeed;
            m_nBefSpeedPos = m_nValidCount;
            m_fBefSpeed = fSpeed;
            m_nValidCount += nDataCount;
        }

        private float GetBefSpeed()
        {
            return m_fBefSpeed;
        }

        private float GetBefBefSpeed()
        {
            return m_fBefBefSpeed;
        }

        /// <summary>
        /// Number of samples in the latest block, used to scale the crossing position.
        /// </summary>
        private int GetBefBlockCount()
        {
            return m_nValidCount - m_nBefSpeedPos;
        }

        /// <summary>
        /// Records the previous block's speed as the fallback in m_fltLastSpeed and returns false.
        /// The ref argument is not changed.
        /// </summary>
        private bool JustSpeedSkip(ref float fltBefSpeed, float fltRefSpeed)
        {
            bool bSkip = false;
            m_fltLastSpeed = fltBefSpeed;
            return bSkip;
        }

        /// <summary>
        /// First enforces the sweep direction held in m_type, returning false on a move against it.
        /// It then builds a window of allowed change over nDataCount samples, widened by 2%, and
        /// records an accepted speed in m_fltLastCalcSpeedHz. A speed outside the window still
        /// returns true, after setting m_fltLastSpeed to the unwidened bound in the sweep
        /// direction. The caller only reads m_fltLastSpeed when this method returns false.
        /// </summary>
        private bool CheckSpeedValid(float fltCurSpeedHz, float fltLastSpeedHz,
            int nDataCount, float fltSampleFreq, float fltSaoSpeed, int nSaoType, int nSaoDirect)
        {
            float fltMinSpeed = 0f;
            float fltMaxSpeed = 0f;

            if (m_type == 0)
            {
                if (fltCurSpeedHz < fltLastSpeedHz)
                {
                    return false;
                }
            }
            else if (m_type == 1)
            {
                if (fltCurSpeedHz > fltLastSpeedHz)
                {
                    return false;
                }
            }

            // Linear sweep: the speed may change by fltSaoSpeed per second of samples. For
            // example, last speed 50, 10000 samples at 10000 Hz and rate 1 give 49 to 51, widened
            // to about 48.04 to 52.02.
            if (nSaoType == 0)
            {
                fltMaxSpeed = fltLastSpeedHz + nDataCount * fltSaoSpeed / fltSampleFreq;
                fltMinSpeed = fltLastSpeedHz - nDataCount * fltSaoSpeed / fltSampleFreq;
                if (nSaoDirect == 0)
                {
                    m_fltNextCalcSpeedHz = fltLastSpeedHz + nDataCount * 2 * fltSaoSpeed / fltSampleFreq;
                }
                else if (nSaoDirect == 1)
                {
                    m_fltNextCalcSpeedHz = fltLastSpeedHz - nDataCount * 2 * fltSaoSpeed / fltSampleFreq;
                }
            }
            else
            {
                // Log sweep: ln of the last speed may change by fltSaoSpeed/60 per second of
                // samples, and the bounds are taken back through exp.
                fltMaxSpeed = (float)Math.Exp(Math.Log((double)fltLastSpeedHz) + nDataCount * fltSaoSpeed / 60f / fltSampleFreq);
                fltMinSpeed = (float)Math.Exp(Math.Log(fltLastSpeedHz) - nDataCount * fltSaoSpeed / 60f / fltSampleFreq);
                if (nSaoDirect == 0)
                {
                    m_fltNextCalcSpeedHz = (float)Math.Exp(Math.Log((double)fltLastSpeedHz) + nDataCount * 1.38 * fltSaoSpeed / 60d / fltSampleFreq);
                }
                else if (nSaoDirect == 1)
                {
                    m_fltNextCalcSpeedHz = (float)Math.Exp(Math.Log(fltLastSpeedHz) - nDataCount * 1.39 * fltSaoSpeed / 60d / fltSampleFreq);
                }
            }

            fltMaxSpeed *= 1.02f;
            fltMinSpeed /= 1.02f;
            if (fltCurSpeedHz >= fltMinSpeed && fltCurSpeedHz <= fltMaxSpeed)
            {
                m_fltLastCalcSpeedHz = fltCurSpeedHz;
                return true;
            }

            m_fltLastCalcSpeedHz = fltLastSpeedHz;
            if (nSaoDirect == 0)
            {
                m_fltLastSpeed = fltMaxSpeed / 1.02f;
            }
            else if (nSaoDirect == 1)
            {
                m_fltLastSpeed = fltMinSpeed * 1.02f;
            }
            return true;
        }

        /// <summary>
        /// Length of the measurement window in seconds for a line: 2/f below 1200 and 300/f at or
        /// above it. For example, this gives 0.04 s at 50 and 0.2 s at 1500. Either way the window
        /// spans a fixed number of cycles of the line.
        /// </summary>
        private float GetLastTimeFromSpeed(float fCurSpeed)
        {
            if (fCurSpeed < (float)1200.0)
            {
                return (float)2.0 / fCurSpeed;
            }
            else
            {
                return (float)5.0 / (fCurSpeed / 60);
            }
        }

        /// <summary>
        /// Measures the history just before the crossing sample m_nBefSpeedPos + nSpeedPos. It
        /// walks backward over about nCycles whole cycles of the line and computes each enabled
        /// measure from that window. Returns false with all outputs zero when the window end is at
        /// most 1; the caller ignores the return value.
        /// </summary>
        private bool GetVarValue(float fCurFreq,float fPerCycle,out float peakValue,out float aveValue,out float rmsValue,out float filterValue, out float harmonic, float fLastTime, int nSpeedPos)
        {
            peakValue = 0f;
            aveValue = 0f;
            rmsValue = 0f;
            filterValue = 0f;
            harmonic = 0f;

            int nEndPos = m_nBefSpeedPos + nSpeedPos;
            // Cycles covered by fLastTime, plus one. In exact arithmetic this is 3 below 1200 and
            // 301 above, but the (int) truncation drops one when the float quotient falls just
            // under the integer. The samples needed are cycles times samples per cycle, rounded
            // half up; for example, 3 cycles at 100 with fs 10000 give 300.
            int nCycles = (int)(fLastTime / (1f / fCurFreq)) + 1;
            int nCount = (int)(nCycles * fPerCycle);
            if (nCycles * fPerCycle - nCount >= 0.5)
            {
                nCount++;
            }
            // Both the length and the end are clamped to the valid history, so a window near the
            // start of the history is shorter than nCount.
            if (nCount > m_nValidCount)
            {
                nCount = m_nValidCount;
            }
            if (nEndPos > m_nValidCount)
            {
                nEndPos = m_nValidCount;
            }
            if (nEndPos <= 1)
            {
                return false;
            }

            int nNum = 0;
            float fltMean = 0f;
            float fltAbsSum = 0f;
            float fltMax = m_pBuffer[nEndPos - 1];
            float fltMin = m_pBuffer[nEndPos - 1];
            // First pass: sum, maximum and minimum over the window, newest sample to oldest.
            for (int j = nEndPos - 1; j >= 0 && nNum < nCount; j--)
            {
                fltMean += m_pBuffer[j];
                if (fltMax < m_pBuffer[j])
                {
                    fltMax = m_pBuffer[j];
                }
                if (fltMin > m_pBuffer[j])
                {
                    fltMin = m_pBuffer[j];
                }
                nNum++;
            }
            fltMean /= nNum;

            // The second pass needs the mean, so it cannot be merged into the first.
            nNum = 0;
            for (int k = nEndPos - 1; k >= 0 && nNum < nCount; k--)
            {
                fltAbsSum += Math.Abs(m_pBuffer[k] - fltMean);
                nNum++;
            }

            if (m_isCalPeak)
            {
                // Half the peak-to-peak range.
                peakValue = (fltMax - fltMin) / 2f;
            }
            if (m_isCalAve)
            {
                // Mean absolute deviation times π/2. For a pure sine this equals the amplitude,
                // because the mean absolute value of a sine is 2/π of its amplitude.
                aveValue = (float)(fltAbsSum / nNum * Math.PI / 2d);
            }
            if (m_isCalRms)
            {
                nNum = 0;
                float fltSquareSum = 0f;
                for (int m = nEndPos - 1; m >= 0 && nNum < nCount; m--)
                {
                    fltSquareSum += (m_pBuffer[m] - fltMean) * (m_pBuffer[m] - fltMean);
                    nNum++;
                }
                // Square root of twice the mean square about the mean, which is again the
                // amplitude for a pure sine.
                rmsValue = (float)Math.Sqrt(fltSquareSum / nNum * 2f);
            }
            if (m_isCalFilter)
            {
                // nNum still holds the window length from the last loop, so nStart is the oldest
                // sample in the window.
                int nStart = nEndPos - 1 - (nNum - 1);
                float fltCos = 0f;
                float fltSin = 0f;
                for (int q = 1; q <= nNum; q++)
                {
                    // Correlates the window with a cosine and a sine at the line frequency. The
                    // magnitude times 2/N is the amplitude of that frequency's component.
                    fltCos += (float)(m_pBuffer[nStart + q - 1] * Math.Cos(2 * Math.PI * fCurFreq * q / m_fs));
                    fltSin += (float)(m_pBuffer[nStart + q - 1] * Math.Sin(2 * Math.PI * fCurFreq * q / m_fs));
                }
                fltCos /= nNum;
                fltSin /= nNum;
                filterValue = (float)Math.Sqrt(fltCos * fltCos + fltSin * fltSin) * 2f;
            }
            if (m_IsCalHarmonic)
            {
                int nStart = nEndPos - 1 - (nNum - 1);
                // Passes the same window start and length to HarmonicAmp, which writes its result
                // through the ref argument.
                HarmonicAmp.CalcHarmonicAmp(nStart, nNum, m_pBuffer, fCurFreq, m_fs, ref harmonic);
            }
            return true;
        }

        /// <summary>
        /// Merges this block's flagged peak lines into the running list and rebuilds the
        /// frequency/value snapshot. Returns the list length, or the old length when nothing was
        /// flagged, and 0 when the measure is off. On the first merge after a reset, the flagged
        /// lines simply form the list. Later merges refresh the values of lines already present and
        /// append new ones at the end, so each line appears once and the list never exceeds
        /// m_DataCount.
        /// </summary>
        private int CalcXY1()
        {
            int nNum = 0;
            float fltDelta = GetXDelta();
            double dblStartLog = Math.Log(m_freqStart);
            if (m_peakData == null)
            {
                return nNum;
            }

            for (int i = 0; i < m_DataCount; i++)
            {
                if (m_boolaafValue1[i])
                {
                    nNum++;
                }
            }
            // Nothing flagged: the list and snapshot stay as they are, and the old count is
            // reported.
            if (nNum == 0)
            {
                return m_befnum1;
            }

            nNum = 0;
            if (m_firstgetY1)
            {
                for (int i = 0; i < m_DataCount; i++)
                {
                    if (m_boolaafValue1[i])
                    {
                        m_befindex1[nNum] = i;
                        m_befYdata1[nNum] = m_peakData[i];
                        nNum++;
                    }
                }
                m_befnum1 = nNum;
                for (int i = 0; i < nNum; i++)
                {
                    m_nownum1 = nNum;
                    m_nowYdata1[i] = m_befYdata1[i];
                    if (m_nSaoType == 0)
                    {
                        m_nowXdata1[i] = m_befindex1[i] * fltDelta + m_freqStart;
                    }
                    else
                    {
                        m_nowXdata1[i] = (float)Math.Exp(dblStartLog + m_befindex1[i] * fltDelta);
                    }
                }
                m_firstgetY1 = false;
                return nNum;
            }

            nNum = m_befnum1;
            for (int i = 0; i < m_DataCount; i++)
            {
                if (!m_boolaafValue1[i])
                {
                    continue;
                }
                nNum++;
                int nDiffCount = 0;
                for (int j = 0; j < m_befnum1; j++)
                {
                    if (m_befindex1[j] != i)
                    {
                        nDiffCount++;
                    }
                    else
                    {
                        nNum--;
                        m_befYdata1[j] = m_peakData[i];
                    }
                }
                if (nDiffCount == m_befnum1)
                {
                    m_befindex1[nNum - 1] = i;
                    m_befYdata1[nNum - 1] = m_peakData[i];
                }
            }
            m_befnum1 = nNum;
            // X is the line frequency: start + index * delta on a linear grid, or exp(ln start +
            // index/nSpecCount) on a log grid.
            for (int i = 0; i < nNum; i++)
            {
                m_nownum1 = nNum;
                m_nowYdata1[i] = m_befYdata1[i];
                if (m_nSaoType == 0)
                {
                    m_nowXdata1[i] = m_befindex1[i] * fltDelta + m_freqStart;
                }
                else
                {
                    m_nowXdata1[i] = (float)Math.Exp(dblStartLog + m_befindex1[i] * fltDelta);
                }
            }
            return nNum;
        }

        /// <summary>
        /// Same merge as CalcXY1, for the average measure and its group-2 arrays.
        /// </summary>
        private int CalcXY2()
        {
            int nNum = 0;
            float fltDelta = GetXDelta();
            double dblStartLog = Math.Log(m_freqStart);
            if (m_aveData == null)
            {
                return nNum;
            }

            for (int i = 0; i < m_DataCount; i++)
            {
                if (m_boolaafValue2[i])
                {
                    nNum++;
                }
            }
            if (nNum == 0)
            {
                return m_befnum2;
            }

            nNum = 0;
            if (m_firstgetY2)
            {
                for (int i = 0; i < m_DataCount; i++)
                {
                    if (m_boolaafValue2[i])
                    {
                        m_befindex2[nNum] = i;
                        m_befYdata2[nNum] = m_aveData[i];
                        nNum++;
                    }
                }
                m_befnum2 = nNum;
                for (int i = 0; i < nNum; i++)
                {
                    m_nownum2 = nNum;
                    m_nowYdata2[i] = m_befYdata2[i];
                    if (m_nSaoType == 0)
                    {
                        m_nowXdata2[i] = m_befindex2[i] * fltDelta + m_freqStart;
                    }
                    else
                    {
                        m_nowXdata2[i] = (float)Math.Exp(dblStartLog + m_befindex2[i] * fltDelta);
                    }
                }
                m_firstgetY2 = false;
                return nNum;
            }

            nNum = m_befnum2;
            for (int i = 0; i < m_DataCount; i++)
            {
                if (!m_boolaafValue2[i])
                {
                    continue;
                }
                nNum++;
                int nDiffCount = 0;
                for (int j = 0; j < m_befnum2; j++)
                {
                    if (m_befindex2[j] != i)
                    {
                        nDiffCount++;
                    }
                    else
                    {
                        nNum--;
                        m_befYdata2[j] = m_aveData[i];
                    }
                }
                if (nDiffCount == m_befnum2)
                {
                    m_befindex2[nNum - 1] = i;
                    m_befYdata2[nNum - 1] = m_aveData[i];
                }
            }
            m_befnum2 = nNum;
            for (int i = 0; i < nNum; i++)
            {
                m_nownum2 = nNum;
                m_nowYdata2[i] = m_befYdata2[i];
                if (m_nSaoType == 0)
                {
                    m_nowXdata2[i] = m_befindex2[i] * fltDelta + m_freqStart;
                }
                else
                {
                    m_nowXdata2[i] = (float)Math.Exp(dblStartLog + m_befindex2[i] * fltDelta);
                }
            }
            return nNum;
        }

        /// <summary>
        /// Same merge as CalcXY1, for the RMS measure and its group-3 arrays.
        /// </summary>
        private int CalcXY3()
        {
            int nNum = 0;
            float fltDelta = GetXDelta();
            double dblStartLog = Math.Log(m_freqStart);
            if (m_rmsData == null)
            {
                return nNum;
            }

            for (int i = 0; i < m_DataCount; i++)
            {
                if (m_boolaafValue3[i])
                {
                    nNum++;
                }
            }
            if (nNum == 0)
            {
                return m_befnum3;
            }

            nNum = 0;
            if (m_firstgetY3)
            {
                for (int i = 0; i < m_DataCount; i++)
                {
                    if (m_boolaafValue3[i])
                    {
                        m_befindex3[nNum] = i;
                        m_befYdata3[nNum] = m_rmsData[i];
                        nNum++;
                    }
                }
                m_befnum3 = nNum;
                for (int i = 0; i < nNum; i++)
                {
                    m_nownum3 = nNum;
                    m_nowYdata3[i] = m_befYdata3[i];
                    if (m_nSaoType == 0)
                    {
                        m_nowXdata3[i] = m_befindex3[i] * fltDelta + m_freqStart;
                    }
                    else
                    {
                        m_nowXdata3[i] = (float)Math.Exp(dblStartLog + m_befindex3[i] * fltDelta);
                    }
                }
                m_firstgetY3 = false;
                return nNum;
            }

            nNum = m_befnum3;
            for (int i = 0; i < m_DataCount; i++)
            {
                if (!m_boolaafValue3[i])
                {
                    continue;
                }
                nNum++;
                int nDiffCount = 0;
                for (int j = 0; j < m_befnum3; j++)
                {
                    if (m_befindex3[j] != i)
                    {
                        nDiffCount++;
                    }
                    else
                    {
                        nNum--;
                        m_befYdata3[j] = m_rmsData[i];
                    }
                }
                if (nDiffCount == m_befnum3)
                {
                    m_befindex3[nNum - 1] = i;
                    m_befYdata3[nNum - 1] = m_rmsData[i];
                }
            }
            m_befnum3 = nNum;
            for (int i = 0; i < nNum; i++)
            {
                m_nownum3 = nNum;
                m_nowYdata3[i] = m_befYdata3[i];
                if (m_nSaoType == 0)
                {
                    m_nowXdata3[i] = m_befindex3[i] * fltDelta + m_freqStart;
                }
                else
                {
                    m_nowXdata3[i] = (float)Math.Exp(dblStartLog + m_befindex3[i] * fltDelta);
                }
            }
            return nNum;
        }

        /// <summary>
        /// Same merge as CalcXY1, for the DFT measure and its group-4 arrays.
        /// </summary>
        private int CalcXY4()
        {
            int nNum = 0;
            float fltDelta = GetXDelta();
            double dblStartLog = Math.Log(m_freqStart);
            if (m_filterData == null)
            {
                return nNum;
            }

            for (int i = 0; i < m_DataCount; i++)
            {
                if (m_boolaafValue4[i])
                {
                    nNum++;
                }
            }
            if (nNum == 0)
            {
                return m_befnum4;
            }

            nNum = 0;
            if (m_firstgetY4)
            {
                for (int i = 0; i < m_DataCount; i++)
                {
                    if (m_boolaafValue4[i])
                    {
                        m_befindex4[nNum] = i;
                        m_befYdata4[nNum] = m_filterData[i];
                        nNum++;
                    }
                }
                m_befnum4 = nNum;
                for (int i = 0; i < nNum; i++)
                {
                    m_nownum4 = nNum;
                    m_nowYdata4[i] = m_befYdata4[i];
                    if (m_nSaoType == 0)
                    {
                        m_nowXdata4[i] = m_befindex4[i] * fltDelta + m_freqStart;
                    }
                    else
                    {
                        m_nowXdata4[i] = (float)Math.Exp(dblStartLog + m_befindex4[i] * fltDelta);
                    }
                }
                m_firstgetY4 = false;
                return nNum;
            }

            nNum = m_befnum4;
            for (int i = 0; i < m_DataCount; i++)
            {
                if (!m_boolaafValue4[i])
                {
                    continue;
                }
                nNum++;
                int nDiffCount = 0;
                for (int j = 0; j < m_befnum4; j++)
                {
                    if (m_befindex4[j] != i)
                    {
                        nDiffCount++;
                    }
                    else
                    {
                        nNum--;
                        m_befYdata4[j] = m_filterData[i];
                    }
                }
                if (nDiffCount == m_befnum4)
                {
                    m_befindex4[nNum - 1] = i;
                    m_befYdata4[nNum - 1] = m_filterData[i];
                }
            }
            m_befnum4 = nNum;
            for (int i = 0; i < nNum; i++)
            {
                m_nownum4 = nNum;
                m_nowYdata4[i] = m_befYdata4[i];
                if (m_nSaoType == 0)
                {
                    m_nowXdata4[i] = m_befindex4[i] * fltDelta + m_freqStart;
                }
                else
                {
                    m_nowXdata4[i] = (float)Math.Exp(dblStartLog + m_befindex4[i] * fltDelta);
                }
            }
            return nNum;
        }

        /// <summary>
        /// Same merge as CalcXY1, for the harmonic measure and its group-5 arrays.
        /// </summary>
        private int CalcXY5()
        {
            int nNum = 0;
            float fltDelta = GetXDelta();
            double dblStartLog = Math.Log(m_freqStart);
            if (m_HarmonicData == null)
            {
                return nNum;
            }

            for (int i = 0; i < m_DataCount; i++)
            {
                if (m_boolaafValue5[i])
                {
                    nNum++;
                }
            }
            if (nNum == 0)
            {
                return m_befnum5;
            }

            nNum = 0;
            if (m_firstgetY5)
            {
                for (int i = 0; i < m_DataCount; i++)
                {
                    if (m_boolaafValue5[i])
                    {
                        m_befindex5[nNum] = i;
                        m_befYdata5[nNum] = m_HarmonicData[i];
                        nNum++;
                    }
                }
                m_befnum5 = nNum;
                for (int i = 0; i < nNum; i++)
                {
                    m_nownum5 = nNum;
                    m_nowYdata5[i] = m_befYdata5[i];
                    if (m_nSaoType == 0)
                    {
                        m_nowXdata5[i] = m_befindex5[i] * fltDelta + m_freqStart;
                    }
                    else
                    {
                        m_nowXdata5[i] = (float)Math.Exp(dblStartLog + m_befindex5[i] * fltDelta);
                    }
                }
                m_firstgetY5 = false;
                return nNum;
            }

            nNum = m_befnum5;
            for (int i = 0; i < m_DataCount; i++)
            {
                if (!m_boolaafValue5[i])
                {
                    continue;
                }
                nNum++;
                int nDiffCount = 0;
                for (int j = 0; j < m_befnum5; j++)
                {
                    if (m_befindex5[j] != i)
                    {
                        nDiffCount++;
                    }
                    else
                    {
                        nNum--;
                        m_befYdata5[j] = m_HarmonicData[i];
                    }
                }
                if (nDiffCount == m_befnum5)
                {
                    m_befindex5[nNum - 1] = i;
                    m_befYdata5[nNum - 1] = m_HarmonicData[i];
                }
            }
            m_befnum5 = nNum;
            for (int i = 0; i < nNum; i++)
            {
                m_nownum5 = nNum;
                m_nowYdata5[i] = m_befYdata5[i];
                if (m_nSaoType == 0)
                {
                    m_nowXdata5[i] = m_befindex5[i] * fltDelta + m_freqStart;
                }
                else
                {
                    m_nowXdata5[i] = (float)Math.Exp(dblStartLog + m_befindex5[i] * fltDelta);
                }
            }
            return nNum;
        }

        /// <summary>
        /// Grid step: the frequency spacing for a linear grid, or the natural-log spacing for a log
        /// grid.
        /// </summary>
        private float GetXDelta()
        {
            if (m_nSaoType == 0)
            {
                return (m_freqEnd - m_freqStart) / m_nSpecCount;
            }
            else
            {
                return (float)1.0 / m_nSpecCount;
            }
        }

        private int GetXTotalCount()
        {
            return m_DataCount;
        }

        /// <summary>
        /// Drops every merge and flag array, resets the merge counters, and restores default grid
        /// settings (5 to 200, linear, 200 intervals, 201 lines). The m_fBefSpeed of -1 becomes the
        /// previous speed of the next block, which SpeedAddToBuffer then rejects as non-positive.
        /// </summary>
        private void ReleaseBuffer()
        {
            m_boolaafValue1 = null;
            m_boolaafValue2 = null;
            m_boolaafValue3 = null;
            m_boolaafValue4 = null;
            m_boolaafValue5 = null;
            m_befYdata1 = null;
            m_befindex1 = null;
            m_nowYdata1 = null;
            m_nowXdata1 = null;
            m_befYdata2 = null;
            m_befindex2 = null;
            m_nowYdata2 = null;
            m_nowXdata2 = null;
            m_befYdata3 = null;
            m_befindex3 = null;
            m_nowYdata3 = null;
            m_nowXdata3 = null;
            m_befYdata4 = null;
            m_befindex4 = null;
            m_nowYdata4 = null;
            m_nowXdata4 = null;
            m_befYdata5 = null;
            m_befindex5 = null;
            m_nowYdata5 = null;
            m_nowXdata5 = null;
            m_firstgetY1 = (true);
            m_befnum1 = (0);
            m_nownum1 = 0;
            m_nXYNum1 = 0;
            m_firstgetY2 = (true);
            m_befnum2 = (0);
            m_nownum2 = 0;
            m_nXYNum2 = 0;
            m_firstgetY3 = (true);
            m_befnum3 = (0);
            m_nownum3 = 0;
            m_nXYNum3 = (0);
            m_firstgetY4 = (true);
            m_befnum4 = (0);
            m_nownum4 = 0;
            m_nXYNum4 = (0);
            m_firstgetY5 = (true);
            m_befnum5 = (0);
            m_nownum5 = (0);
            m_nXYNum5 = 0;
            m_freqStart = 5.0f;
            m_freqEnd = 200.0f;
            m_nSaoType = 0;
            m_nSpecCount = 200;
            m_DataCount = 201;
            m_fBefSpeed = -1.0f;
        }

        private int GetnMaxDataCount()
        {
            return m_nMaxDataCount;
        }
    }
}
