/*
 * Feeds buffered blocks of reference and response trigger-time signals into MIMOTRFArithmetic and
 * splits each result into per-pair entries in three lists: transfer, coherence and pulse.
 * InitParam must run first: it resets the block cursor and passes channel count, window settings,
 * sample rate, average type and file names. SaveFRFData then handles every block from the cursor
 * up to the current maximum and appends MultiInputSignalData entries. doReBack steps the cursor
 * back one block, and ClearFRFData empties the lists. Both InitParam and SaveFRFData do nothing
 * unless there are at least two references and one response and bNeedMultiCalc is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using System.Runtime.InteropServices;

namespace ZalneBex
{
    /// <summary>
    /// 对AnalysisFRF 分析组同时分析的信号数据进行计算管理 用于MIMO 算法计算
    /// </summary>
    public sealed class MultiInputSignalHelper
    {
        private bool m_bNeedMultiCalc = false;  //是否需要同时计算 
        /// <summary>
        /// Next block index SaveFRFData will process; set to one past the highest block handled at
        /// the end of each call.
        /// </summary>
        private int m_nLastCalIndex = 0; //上一次计算 索引
        List<TrigTimeSignal> m_lstRefSignal = new List<TrigTimeSignal>(); //参考信号列表
        List<TrigTimeSignal> m_lstRepSignal = new List<TrigTimeSignal>(); //响应信号列表
        /// <summary>
        /// These three lists keep accumulating across SaveFRFData calls until ClearFRFData empties
        /// them.
        /// </summary>
        List<MultiInputSignalData> m_TransferDataList = new List<MultiInputSignalData>(); //H1传递函数运算结果
        List<MultiInputSignalData> m_CoheDataList = new List<MultiInputSignalData>(); //相干函数运算结果
        List<MultiInputSignalData> m_PulseDataList = new List<MultiInputSignalData>(); //脉冲响应运算结果
        /// <summary>
        /// Samples read per channel per block; also the per-pair length of coherence and pulse
        /// results and half the per-pair length of transfer results.
        /// </summary>
        int m_nAnalysisSize = 1024;
        FRFAlgParam m_FRFAlgParam = new FRFAlgParam();
        string m_ProjectPath = string.Empty;
        string m_ProjectName = string.Empty;

        /// <summary>
        /// 构造函数
        /// </summary>
        public MultiInputSignalHelper()
        {

        }

        /// <summary>
        /// 获取设置 参考信号列表
        /// </summary>
        public List<TrigTimeSignal> lstRefSignal
        {
            get { return m_lstRefSignal; }
            set { m_lstRefSignal = value; }
        }

        /// <summary>
        /// 获取设置 响应信号列表
        /// </summary>
        public List<TrigTimeSignal> lstRepSignal
        {
            get { return m_lstRepSignal; }
            set { m_lstRepSignal = value; }
        }

        /// <summary>
        /// 获取设置 
        /// </summary>
        public List<MultiInputSignalData> TransferDataList
        {
            get { return m_TransferDataList; }
            set { m_TransferDataList = value; }
        }

        /// <summary>
        /// 获取设置 
        /// </summary>
        public List<MultiInputSignalData> CoheDataList
        {
            get { return m_CoheDataList; }
            set { m_CoheDataList = value; }
        }

        public List<MultiInputSignalData> PulseDataList
        {
            get { return m_PulseDataList; }
            set { m_PulseDataList = value; }
        }

        /// <summary>
        /// 获取设置 分析点数
        /// </summary>
        public int AnalysisSize
        {
            get { return m_nAnalysisSize; }
            set { m_nAnalysisSize = value; }
        }

        /// <summary>
        /// 获取设置 分析参数
        /// </summary>
        public FRFAlgParam FRFAlgParam
        {
            get { return m_FRFAlgParam; }
            set { m_FRFAlgParam = value; }
        }

        /// <summary>
        /// 获取设置 项目路径
        /// </summary>
        public string ProjectPath
        {
            get { return m_ProjectPath; }
            set { m_ProjectPath = value; }
        }

        public string ProjectName
        {
            get { return m_ProjectName; }
            set { m_ProjectName = value; }
        }

        /// <summary>
        /// 获取设置 是否需要多通道进行分析
        /// </summary>
        public bool bNeedMultiCalc
        {
            get { return m_bNeedMultiCalc; }
            set { m_bNeedMultiCalc = value; }
        }

        /// <summary>
        /// 初始化多通道算法内部参数
        /// </summary>
        public void InitParam()
        {
            // The cursor is reset before the guard checks, so even an init that goes no further
            // restarts processing from block 0.
            m_nLastCalIndex = 0;
            // Fewer than two references or no responses means the multi-input path is not used.
            if (m_lstRefSignal.Count <= 1 || m_lstRepSignal.Count <= 0)
            {
                return;
            }
            if (!m_bNeedMultiCalc)  //如果不另行分析直接返回
            {
                return;
            }
            string projectPath = m_ProjectPath;
            string projectName = m_ProjectName;
            // SetMIMOFileName takes char arrays, so the path and name are copied into arrays of
            // exactly their length.
            char[] ppath = new char[projectPath.Length];
            char[] ppname = new char[projectName.Length];
            projectPath.CopyTo(0, ppath, 0, projectPath.Length);
            projectName.CopyTo(0, ppname, 0, projectName.Length);

            // Overwritten by each signal in turn, so the sample rate passed on is that of the last
            // response signal.
            float fSampleRate = 0;
            int fftType = (int)m_FRFAlgParam.m_FFTAlgParam.m_nAverageType;
            int transType = m_FRFAlgParam.m_nTransType;
            // Four parallel lists hold one entry per channel, references first then responses;
            // lstRef flags references, e.g. 2 references and 3 responses give
            // true,true,false,false,false.
            List<bool> lstRef = new List<bool>();
            List<int> lstWinType = new List<int>();
            List<float> lstStartW = new List<float>();
            List<float> lstEndW = new List<float>();
            foreach (TrigTimeSignal sigTig in m_lstRefSignal)
            {
                WindowParam param = sigTig.GetTrigTimeAttri().m_WindowParam;
                int wintype = (int)param.m_nWinType;
                float startW = param.m_fltStartWinWidth;
                float endW = param.m_fltEndWinWidth;
                fSampleRate = sigTig.GetSampleFreq();
                lstRef.Add(true);
                lstWinType.Add(wintype);
                lstStartW.Add(startW);
                lstEndW.Add(endW);
            }

            foreach (TrigTimeSignal sigTig in m_lstRepSignal)
            {
                WindowParam param = sigTig.GetTrigTimeAttri().m_WindowParam;
                int wintype = (int)param.m_nWinType;
                float startW = param.m_fltStartWinWidth;
                float endW = param.m_fltEndWinWidth;
                fSampleRate = sigTig.GetSampleFreq();
                lstRef.Add(false);
                lstWinType.Add(wintype);
                lstStartW.Add(startW);
                lstEndW.Add(endW);
            }
            // Passed by ref to SetMIMOParams; their returned values are not used afterwards.
            int refNum = 0;
            int repNum = 0;
            int totalNum = m_lstRefSignal.Count + m_lstRepSignal.Count;
            // Order matters to this sequence: MIMOInit, then SetMIMOParams, then SetMIMOFileName.
            MIMOTRFArithmetic.MIMOInit();
            MIMOTRFArithmetic.SetMIMOParams(m_nAnalysisSize, totalNum, lstRef.ToArray(), lstWinType.ToArray(), lstStartW.ToArray(), lstEndW.ToArray(), fSampleRate, fftType, ref refNum, ref repNum);
            MIMOTRFArithmetic.SetMIMOFileName(ppath, ppname);
        }

        /// <summary>
        /// 保存ＦＲＦ数据
        /// </summary>
        public void SaveFRFData()
        {
            if (m_lstRefSignal.Count <= 1 || m_lstRepSignal.Count <= 0)
            {
                return;
            }
            if (!m_bNeedMultiCalc)  //如果不另行分析直接返回
            {
                return;
            }
            // The first reference's buffer decides the upper bound for all channels.
            int currMaxBlockIndex = m_lstRefSignal[0].GetBufferMaxBlockIndex();
            // A cursor past the maximum means no new block has arrived since the last call.
            if (m_nLastCalIndex > currMaxBlockIndex)
            {
                return;
            }
            // The range is inclusive of currMaxBlockIndex.
            for (int blkIndex = m_nLastCalIndex; blkIndex <= currMaxBlockIndex; blkIndex++)
            {
                float[] lstXValRef = null;
                float[] lstYValRef = null;
                float[] lstXValRep = null;
                float[] lstYValRep = null;
                #region 获取参考信号
                bool isGetRefData = true;
                float[][] fltRefYValArray = new float[m_lstRefSignal.Count][];
                for (int index = 0; index < m_lstRefSignal.Count; index++)
                {
                    lstYValRef = null;
                    Signal sig = m_lstRefSignal[index];
                    TrigTimeSignal tigSig = sig as TrigTimeSignal;
                    // Reads m_nAnalysisSize samples from offset 0 of the block; a shorter read
                    // marks this block as incomplete and stops collecting references.
                    int nCount = tigSig.ReadBlockDataFromBuffer(blkIndex, 0, m_nAnalysisSize, ref lstYValRef, ref lstXValRef);
                    if (nCount != m_nAnalysisSize)
                    {
                        isGetRefData = false;
                        break;
                    }
                    fltRefYValArray[index] = lstYValRef;
                }
                #endregion

                #region 获取响应信号
                bool isGetRepData = true;
                float[][] fltRepYValArray = new float[m_lstRepSignal.Count][];
                for (int index = 0; index < m_lstRepSignal.Count; index++)
                {
                    lstYValRep = null;
                    Signal sig = m_lstRepSignal[index];
                    TrigTimeSignal tigSig = sig as TrigTimeSignal;
                    int nCount = tigSig.ReadBlockDataFromBuffer(blkIndex, 0, m_nAnalysisSize, ref lstYValRep, ref lstXValRep);
                    if (nCount != m_nAnalysisSize)
                    {
                        isGetRepData = false;
                        break;
                    }
                    fltRepYValArray[index] = lstYValRep;
                }
                #endregion
                // A block with any short channel is skipped, yet the cursor still moves past it at
                // the end, so it is not retried later.
                if (isGetRefData)
                {
                    if (isGetRepData)
                    {
                        {
                            int nFFTLine = m_nAnalysisSize;
                            int repNum = m_lstRepSignal.Count;
                            int refNum = m_lstRefSignal.Count;
                            int lineCount = m_lstRefSignal.Count;
                            int pointCount = m_lstRepSignal.Count;

                            var nMode = m_FRFAlgParam.m_FFTAlgParam.m_fltGeZhi;
                            // Concatenates all channels into one array in the same
                            // reference-then-response order given to SetMIMOParams.
                            float[] timeData = GetTimeData(fltRefYValArray, fltRepYValArray);
                            // Each buffer holds one nFFTLine run per pair; e.g. 2 references, 3
                            // responses and 1024 lines give 6144 entries.
                            fcomplex[] H1Result = new fcomplex[repNum * refNum * nFFTLine];
                            float[] compHResult = new float[repNum * refNum * nFFTLine];
                            float[] lohHResult = new float[repNum * refNum * nFFTLine];
                            // Passing H1Result[0] by ref hands over the first element's address so
                            // the call fills the complex array; the two float arrays receive
                            // coherence and pulse results.
                            MIMOTRFArithmetic.GetMIMOTRFDATA2(timeData, compHResult, lohHResult, ref H1Result[0]);
                            // Transfer data is flattened to re/im pairs, hence bIsTransfer true
                            // doubles the per-pair slice length in GetFRFData.
                            SetFRFData(blkIndex, SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER, GetTransferData(H1Result), true);
                            SetFRFData(blkIndex, SIGNAL_TYPE.SIGNAL_TYPE_COHERENCE, compHResult, false);
                            SetFRFData(blkIndex, SIGNAL_TYPE.SIGNAL_TYPE_PULSE, lohHResult, false);
                        }
                    }
                }
            }
            // Advances past every block in this call's range, handled or skipped.
            m_nLastCalIndex = currMaxBlockIndex + 1;
        }

        /// <summary>
        /// With N samples per block, channel k starts at k*N; references come first, so the first
        /// response starts at refCount*N.
        /// </summary>
        float[] GetTimeData(float[][] fltRefYValArray, float[][] fltRepYValArray)
        {
            List<float> timeData = new List<float>();
            for (int i = 0; i < fltRefYValArray.Length; i++)
            {
                timeData.AddRange(fltRefYValArray[i]);
            }
            for (int j = 0; j < fltRepYValArray.Length; j++)
            {
                timeData.AddRange(fltRepYValArray[j]);
            }
            return timeData.ToArray();
        }

        /// <summary>
        /// Interleaves real and imaginary parts as re0, im0, re1, im1..., giving twice as many
        /// floats as inputs.
        /// </summary>
        float[] GetTransferData(fcomplex[] pppH1)
        {
            List<float> dataList = new List<float>();
            for (int i = 0; i < pppH1.Length; i++)
            {
                fcomplex data = pppH1[i];
                dataList.Add(data.re);
                dataList.Add(data.im);
            }
            return dataList.ToArray();
        }

        /// <summary>
        /// 将FRF 计算数据通过分析计算每个频响函数的结果数据拆分保存到列表 待绘制使用
        /// </summary>
        /// <param name="nIndex">索引</param>
        /// <param name="nSignalType">信号类型</param>
        /// <param name="fltDataArray">获取的数据</param>
        private void SetFRFData(int nIndex, int nSignalType, float[] fltDataArray, bool bIsTransfer)
        {
            // Responses form the outer loop and references the inner one, so each call appends
            // refCount*respCount entries to one list.
            int singleIndex = 0;
            for (int respIndex = 0; respIndex < m_lstRepSignal.Count; respIndex++)
            {
                Signal respSignal = m_lstRepSignal[respIndex];
                string respNum = respSignal.GetSerialNumber();
                for (int refIndex = 0; refIndex < m_lstRefSignal.Count; refIndex++, singleIndex++)
                {
                    Signal refSignal = m_lstRefSignal[refIndex];
                    string refNum = refSignal.GetSerialNumber();
                    MultiInputSignalData data = new MultiInputSignalData();
                    data.CalcIndex = nIndex; //通过分析返回的结果顺序 可能和ref转为2维数组排列时的顺序不一样
                    data.SingleNum = String.Format("{0}_{1}", refNum, respNum);
                    // GetFRFData selects the slice by list positions rather than by serial
                    // numbers.
                    data.DataArray = GetFRFData(respIndex, refIndex, fltDataArray, bIsTransfer); //此处使用从分析组源参考响应信号列表得到索引 保证拆分后的数据放置在相对固定的位置
                    switch (nSignalType)
                    {
                        case SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER:
                            m_TransferDataList.Add(data);
                            break;
                        case SIGNAL_TYPE.SIGNAL_TYPE_COHERENCE:
                            m_CoheDataList.Add(data);
                            break;
                        case SIGNAL_TYPE.SIGNAL_TYPE_PULSE:
                            m_PulseDataList.Add(data);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Results are laid out response-major: the pair (response i, reference j) starts at
        /// (i*nRefNum + j)*nFFTLine. E.g. 2 references, 1024 points, transfer data: nFFTLine is
        /// 2048, so response 1/reference 0 spans 4096 up to 6144.
        /// </summary>
        private float[] GetFRFData(int i, int j, float[] fltDataArray, bool bIsTransfer)
        {
            List<float> fltList = new List<float>();
            int nFFTLine = bIsTransfer ? m_nAnalysisSize * 2 : m_nAnalysisSize;
            int nRefNum = m_lstRefSignal.Count;        //参考点数
            int startIndex = i * nRefNum * nFFTLine + j * nFFTLine;
            int endIndex = i * nRefNum * nFFTLine + j * nFFTLine + nFFTLine;
            for (int index = startIndex; index < endIndex; index++)
            {
                fltList.Add(fltDataArray[index]);
            }
            return fltList.ToArray();
        }

        /// <summary>
        /// 清除数据
        /// </summary>
        public void ClearFRFData()
        {
            // Only the result lists are emptied; the block cursor is left unchanged.
            m_TransferDataList.Clear();
            m_CoheDataList.Clear();
            m_PulseDataList.Clear();
        }

        /// <summary>
        /// 分析控制 进行回退
        /// </summary>
        /// <param name="bReBack"></param>
        public void doReBack(bool bReBack)
        {
            // False is a no-op.
            if (!bReBack)
            {
                return;
            }
            // Moves the cursor back one block and asks MIMOTRFArithmetic to roll back its data to
            // match.
            m_nLastCalIndex--;
            MIMOTRFArithmetic.ReturnMIMOData();
        }
    }
}
