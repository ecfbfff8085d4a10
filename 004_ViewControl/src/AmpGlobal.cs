/*
 * Holds the state and calculation for an amplitude calibration view: a table of channel
 * coefficient rows (Coeffs), the signals found for the view, and two preview signals (RedSignal,
 * BlueSignal) whose data-changed events are fired on each update. A sampling pass runs as
 * PrepareSample, which feeds every row's signal into m_BlockProcess, then CalData. CalData calls
 * RefreshData to take the amplitude and mean per row, combines them with the coefficient matrix
 * from CalMatrixC, fits four curves through the native MinNorm or Chebyshev routine and stores
 * them in m_lstResultData. SetCalType and GetCursorValue read those stored curves back, and
 * SaveLayOut writes the four settings next to the active run.
 */
using ObdeVio;

using Common;

using System;
using System.Drawing;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;


namespace ViewControl
{
    public class AmpGlobal
    {
        /// <summary>
        /// Defaults give four channels, the MinNorm fit (m_Type 0) of order 2 and the amplitude
        /// result type. Each preview signal gets a one-block data buffer and a screen size of
        /// DataCount points, matching the 1024-point curves that CalData and SetCalType later write
        /// at block m_InstantIndex.
        /// </summary>
        public AmpGlobal()
        {
            m_ChnNum = 4;
            m_Type = 0;
            m_Step = 2;
            m_CalType = 0;
            Coeffs = new System.Collections.ObjectModel.ObservableCollection<WPFCoefficient>();
            m_PreviewSignal = new List<Algorithm.Signal>();
            RedSignal = new Algorithm.Signal();
            RedSignal.SetDataBuffer(new Algorithm.DataBuffer(1));
            RedSignal.SetColor(Color.Red.ToArgb());
            RedSignal.SetXUnit("");
            RedSignal.Reset();
            RedSignal.SetMaxScreenSize(DataCount);
            BlueSignal = new Algorithm.Signal();
            BlueSignal.SetDataBuffer(new Algorithm.DataBuffer(1));
            BlueSignal.SetColor(Color.Blue.ToArgb());
            BlueSignal.SetXUnit("");
            BlueSignal.Reset();
            BlueSignal.SetMaxScreenSize(DataCount);
            m_PreviewSignal.Add(RedSignal);
            m_PreviewSignal.Add(BlueSignal);
        }
        /// <summary>
        /// Number of points in every fitted curve, in each X grid and in each preview signal
        /// buffer.
        /// </summary>
        private const int DataCount = 1024;
        protected const int PerReadBytesCount = 1048576;
        protected const int m_InstantIndex = 0;
        /// <summary>
        /// Values of m_CalType and of ResultData.CalType: amplitude results come from the first row
        /// of the combined matrix, density results from the second.
        /// </summary>
        private const int CAL_TYPE_AMP = 0;
        private const int CAL_TYPE_DENSITY = 1;
        /// <summary>
        ///  e0.01
        /// </summary>
        public int m_DigitalCount = 3;
        /// <summary>
        /// p[Eg
        /// </summary>
        public AmpView m_AmpView;
        /// <summary>
        /// C-Coq[ob`fBXpb`C^[tF[X
        /// </summary>
        public IMainController m_MainController;
        /// <summary>
        /// Ԃ̃vWFNg
        /// </summary>
        public Algorithm.IProject m_Project;
        /// <summary>
        /// IɎԂ̃CNGBVePreviewXgC^tF[X
        /// </summary>
        public Algorithm.ILookupSignal m_OnlineSignalQuery;
        /// <summary>
        /// ֎fۂ́ATrue:fFalse͉
        /// </summary>
        public bool m_IsAnalysis;
        /// <summary>
        /// Ώۂ̃IVOiɂĕϓAj
        /// </summary>
        public List<Algorithm.Signal> m_lstSignal;
        /// <summary>
        /// The layout file sits beside the active run's file; these are the root and child element
        /// names that SaveLayOut writes and LoadLayOut reads.
        /// </summary>
        private const string LayOutFileName = "AmpChat.xml";
        private const string XML_ROOT = "AmpChat";
        private const string XML_CHNNUM = "ChnNum";
        private const string XML_TYPE = "Type";
        private const string XML_STEP = "Step";
        private const string XML_CALTYPE = "CalType";
        /// <summary>
        /// m_Type picks the fit routine (0 for MinNorm, any other value Chebyshev), m_Step is
        /// passed as the fit order, and m_CalType chooses which result pair is written to the
        /// preview signals.
        /// </summary>
        public int m_ChnNum;
        public int m_Type;
        public int m_Step;
        public int m_CalType;
        /// <summary>
        /// Set only by a RefreshData pass that reaches its end; PrepareSample and EndSample clear
        /// it, and CalData does nothing while it is false.
        /// </summary>
        public bool m_bIsCalAmpAvgData;
        /// <summary>
        /// One row per channel, built by RefreshTable; its Count becomes m_ChnNum, and CalData
        /// reads each row's Pos, coefficients and computed AmpData and AvgData.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ViewControl.WPFCoefficient> Coeffs
        {
            get;//ItCitgpj
            set;
        }
        #region C++MinNorm֐p
        /// <summary>
        /// Native curve fit in DensityCalibration.dll; CalData passes the sample points, a count,
        /// m_Step as the order and an X grid of nCount points, then uses the pY array as the fitted
        /// Y values.
        /// </summary>
        [DllImport("DensityCalibration.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void MinNorm(
                            double[] XValue,
                            double[] Yvalue,
                            int m_nSelected,
                            int nOrder,
                            double[] pX,
                            double[] pY,
                            int nCount);
        #endregion
        #region C++H֐p
        /// <summary>
        /// Same argument layout as MinNorm; CalData calls this routine instead when m_Type is not
        /// 0.
        /// </summary>
        [DllImport("DensityCalibration.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void Chebyshev(
                            double[] XValue,
                            double[] Yvalue,
                            int m_nSelected,
                            int nOrder,
                            double[] pX,
                            double[] pY,
                            int nCount);
        #endregion
        /// <summary>
        /// m_lstPreviewSignalIwNi\Ajۑ
        /// </summary>
        public List<ResultData> m_lstResultData = new List<ResultData>();
        /// <summary>
        /// \GCAXiValuexYYFNXYjۑXg
        /// </summary>
        public List<Algorithm.Signal> m_PreviewSignal;
        /// <summary>
        /// 
        /// </summary>
        public Algorithm.Signal RedSignal;
        /// <summary>
        /// soC\GCAX
        /// </summary>
        public Algorithm.Signal BlueSignal;
        /// <summary>
        /// eZbg
        /// </summary>
        public AmpControl m_AmpControl;

        /// <summary>
        /// Block source for sampling: PrepareSample configures it with the channel signals, and
        /// RefreshData pulls the latest block for each signal from it.
        /// </summary>
        public Algorithm.MultiBlockProcessData m_BlockProcess
            = new Algorithm.MultiBlockProcessData();



        #region \bh

        /// <summary>
        /// R}hỏq[ob`fBXpb`
        /// </summary>
        public void Init()
        {
            // Initialization consists only of the signal lookup in LoadUI.
            LoadUI();
        }

        /// <summary>
        /// Keeps the 2 x m_ChnNum product from the latest CalData, so it stays available after the
        /// calculation.
        /// </summary>
        public Matrix m_Matrix;//галX|ˁ[̂߂ɂo̍sNX

        /// <summary>
        /// UIw
        /// </summary>
        public void LoadUI()
        {
            //g쎞p̏vfۂ̐L^ӂˁAގHɂڍגlغ߂悤ɂ
            UnRegisterSignalEvent();

            List<Algorithm.Signal> lstactive = new List<Algorithm.Signal>();
            // Only signals of the temperature item type are looked up.
            List<int> lstGraphType = new List<int>() { (int)ItemType.temperature };
            //view[hϊ낤
            if (m_IsAnalysis)
            {
                // In analysis mode the project's active run is searched; otherwise the online
                // signal query is used, so whichever of m_Project or m_OnlineSignalQuery matches
                // the mode must be set.
                m_Project.FindActiveRunSignal(lstGraphType, ref lstactive, true, false);
            }
            else
            {
                m_OnlineSignalQuery.FindSignal(lstGraphType, ref lstactive, true, false);
            }
            // A null lookup result becomes an empty list, so m_lstSignal is never null after this
            // method.
            if (lstactive == null)
            {
                lstactive = new List<Algorithm.Signal>();
            }
            m_lstSignal = lstactive;



            // Unregistering before the lookup and registering after it keeps each registration
            // paired with the list that is current at that time.
            RegisterSignalEvent();
        }

        /// <summary>
        /// IB[GxgCx^ChVOɃk^̏L^
        /// </summary>
        /// <returns>iNZbgꂽt@CԁAꍇnull</returns>
        private void RegisterSignalEvent()
        {
            // Nothing to register when no signals were found.
            if (m_lstSignal == null || m_lstSignal.Count == 0)
            {
                return;
            }
            foreach (Algorithm.Signal item in m_lstSignal)
            {
            }
        }

        /// <summary>
        /// IB[GxgCx^ChVOɃk^̏L^AٍOɃNZbgȂƂKvƂȂ
        /// </summary>
        /// <returns>iNZbgꂽt@CԁAꍇnull</returns>
        private void UnRegisterSignalEvent()
        {
            if (m_lstSignal == null || m_lstSignal.Count == 0)
            {
                return;
            }
            foreach (Algorithm.Signal item in m_lstSignal)
            {
            }
        }

        /// <summary>
        /// ӂˁ[̕ۑ
        /// </summary>
        /// 
        public void SaveLayOut()
        {
            string filePath;
            bool bPath;

            // Without a usable run folder the layout is not saved and no error is reported.
            bPath = GetLayOutFilePath(out filePath);
            if (!bPath)
            {
                return;
            }
            //SaveLayout 
            SaveLayOut(filePath);
        }

        /// <summary>
        /// ӂˁ[Ǎ
        /// </summary>
        private void LoadLayOut()
        {
            string filePath;
            bool bPath;

            bPath = GetLayOutFilePath(out filePath);
            if (!bPath)
            {
                return;
            }
            LoadLayOut(filePath);
        }

        /// <summary>
        /// ӂˁ[̕ۑt@CpX擾
        /// </summary>
        /// <param name="filePath">t@CpX</param>
        /// <returns>true:struztH_݂͑
        ///           false:݂͑Ȃ</returns>
        private bool GetLayOutFilePath(out string filePath)
        {
            bool flag = false;
            filePath = "";

            // A path is produced only when a project exists, its active run has a non-empty path
            // and that path's folder already exists; the file is then AmpChat.xml in that folder,
            // and no folder is created.
            if (m_Project != null)
            {
                Algorithm.RunInfo RunInfo = m_Project.GetActiveRunInfo();
                string runPath = RunInfo.RunPath;
                if (!string.IsNullOrEmpty(runPath))
                {

                    string folderPath = Path.GetDirectoryName(runPath);
                    //˗ٗpXŲޗpX̏ꍇ͐쐬Ȃ
                    if (System.IO.Directory.Exists(folderPath))
                    {
                        filePath = Path.Combine(folderPath, LayOutFileName);
                        flag = true;
                    }
                }
            }

            return flag;
        }

        /// <summary>
        /// ӂˁ[̕ۑ
        /// </summary>
        /// <param name="fileName">ۑt@C</param>
        private void SaveLayOut(string fileName)
        {
            // An existing file is deleted first, so the save writes a fresh document that holds
            // only the four settings.
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
            XmlElement tElement;
            XmlDocument doc = ObdeVio.Utility.NewXmlDoc(XML_ROOT, out tElement);
            tElement.AddChild(XML_CHNNUM, m_ChnNum);
            tElement.AddChild(XML_TYPE, m_Type);
            tElement.AddChild(XML_STEP, m_Step);
            tElement.AddChild(XML_CALTYPE, m_CalType);
            doc.Save(fileName);
        }

        /// <summary>
        /// ӂˁ[Ǎ
        /// </summary>
        /// <param name="fileName"></param>
        private void LoadLayOut(string fileName)
        {
            // A missing file, or a file without the AmpChat root, leaves all four settings as they
            // were.
            if (!File.Exists(fileName))
            {
                return;
            }

            System.Xml.XmlNode tmpNode = ObdeVio.Utility.GetXmlNode(fileName, XML_ROOT);
            if (tmpNode == null)
            {
                return;
            }

            tmpNode.GetValue(XML_CHNNUM, ref m_ChnNum);
            tmpNode.GetValue(XML_TYPE, ref m_Type);
            tmpNode.GetValue(XML_STEP, ref m_Step);
            tmpNode.GetValue(XML_CALTYPE, ref m_CalType);
        }

        /// <summary>
        /// ݊ybg̔jAXgC^ͰĂԂ
        /// </summary>
        public void Dispose()
        {
            // Only the signal registrations are released; the preview signals and the block
            // processor are left as they are.
            UnRegisterSignalEvent();
        }
        #region AmpWellLib
        /// <summary>
        /// e[uf[^tbVA䂷鎞
        /// </summary>
        /// <param name="num"></param>
        public void RefreshTable(int num)
        {
            // Rebuilds every row. K1 labels the diagonal term i,i and K2 the partner channel half
            // the table away, matching where CalMatrixC places Coefficient1 and Coefficient2; with
            // num 4 the pairs are K1,1/K1,3, K2,2/K2,4, K3,3/K3,1 and K4,4/K4,2.
            Coeffs.Clear();
            for (int i = 0; i < num; i++)
            {
                WPFCoefficient item = new WPFCoefficient();
                // The first row and the row at num / 2 carry a group label, marking the start of
                // the first and second halves.
                if (i == 0)
                {
                    item.ClassName = "①";
                }
                else if (i == num / 2)
                {
                    item.ClassName = "②";
                }
                item.ID = i + 1;


                item.K1 = "K" + (i + 1).ToString() + "," + (i + 1).ToString();

                if (i < num / 2)
                {
                    item.K2 = "K" + (i + 1).ToString() + "," + (num / 2 + i + 1).ToString();
                }
                else
                {
                    item.K2 = "K" + (i + 1).ToString() + "," + (i + 1 - num / 2).ToString();
                }
                Coeffs.Add(item);
            }
            // m_ChnNum follows the table size, so the matrix sizes in CalData and CalMatrixC match
            // the rows.
            m_ChnNum = Coeffs.Count;
        }

        /// <summary>
        /// fm
        /// <param name="caltype">:@@@@0:Amp@1:Density</param>
        /// </summary>
        public void SetCalType(int calType)
        {

            // The type is stored even when no result exists yet, so the next CalData shows the
            // curves of this type.
            m_CalType = calType;
            List<ResultData> tmpList = m_lstResultData.FindAll(F => F.IsRedResult && F.CalType == calType);
            // If either the red or the other result of this type is missing, the preview signals
            // keep their current data.
            if (tmpList == null || tmpList.Count <= 0)
            {
                return;
            }
            List<ResultData> tmpList2 = m_lstResultData.FindAll(F => (!F.IsRedResult) && F.CalType == calType);
            if (tmpList2 == null || tmpList2.Count <= 0)
            {
                return;
            }

            // Both buffers are reset before the first matching red and other curves are written,
            // then each signal announces the change.
            ResetSignal();
            RedSignal.SaveBlockDataToBuffer(m_InstantIndex, DataCount, tmpList[0].YData, tmpList[0].XData, false, false);
            BlueSignal.SaveBlockDataToBuffer(m_InstantIndex, DataCount, tmpList2[0].YData, tmpList2[0].XData, false, false);
            RedSignal.FireDataChangedEvent(false);
            BlueSignal.FireDataChangedEvent(false);
        }

        /// <summary>
        /// ÂVꍇ
        /// </summary>
        public void RefreshData()
        {

            // When ProcessData returns 0 the pass stops here, keeping the previous row values and
            // leaving m_bIsCalAmpAvgData unchanged.
            if (m_BlockProcess.ProcessData() == 0)
            {
                return;
            }

            for (int i = 0; i < Coeffs.Count; i++)
            {
                Algorithm.Signal tmpSignal = Coeffs[i].Signal;
                // A row without a signal ends the whole pass, so later rows are not updated and
                // the flag is not set.
                if (tmpSignal == null)
                {
                    return;
                }
                else
                {
                    List<float[]> dataBlockFLst = new List<float[]>();
                    m_BlockProcess.GetBlockData(tmpSignal, out dataBlockFLst);
                    // Only the first block returned for the signal is used; a row with no block
                    // keeps its old values.
                    if (dataBlockFLst.Count > 0)
                    {
                        float sum = 0;
                        float[] dest = dataBlockFLst[0];
                        //vZ
                        #region 
                        for (int j = 0; j < dest.Length; j++)
                        {
                            sum += dest[j];
                        }
                        #endregion
                        //ő咨gȟvZ
                        float max = 0;
                        float min = 0;
                        ObdeVio.ExtFun.GetMax(dest, out max);
                        ObdeVio.ExtFun.GetMin(dest, out min);

                        // AmpData is half the peak-to-peak span and AvgData is the mean; for a
                        // block of 1, 3, 5 the sum is 9, the mean is 3 and the amplitude is (5 -
                        // 1) / 2 = 2.
                        Coeffs[i].AmpData = (max - min) / 2;

                        Coeffs[i].AvgData = sum / dest.Length;
                    }//~if
                }
            }//~for

            // Reached only when no row had a null signal and ProcessData returned a non-zero
            // value.
            m_bIsCalAmpAvgData = true;
        }

        /// <summary>
        /// Zv̏ŏ
        /// </summary>
        public void PrepareSample()
        {
            // The flag is cleared so that CalData cannot use values from an earlier pass.
            m_bIsCalAmpAvgData = false;
            List<Algorithm.Signal> lstSignal = new List<Algorithm.Signal>();
            foreach (WPFCoefficient item in Coeffs)
            {
                // Every row must have a signal; one missing signal abandons the setup without
                // configuring the block processor.
                if (item.Signal == null)
                {
                    lstSignal.Clear();
                    lstSignal = null;
                    return;
                }
                lstSignal.Add(item.Signal);
            }
            if (lstSignal.Count == 0)
            {
                return;
            }
            //Тɗp
            m_BlockProcess.SetSourceSignal(lstSignal);
            m_BlockProcess.Reset();
            // The sample frequency comes from the first signal found by LoadUI, not from the table
            // rows, and is truncated to int; LoadUI must have found at least one signal.
            int framePerSecond = (int)m_lstSignal[0].GetSampleFreq();
            m_BlockProcess.SetWrapInfo(framePerSecond, 0, 1, false);

        }

        /// <summary>
        /// fm̏I
        /// </summary>
        public void EndSample()
        {
            // Clearing the flag makes CalData return at once unless a later RefreshData pass
            // completes.
            m_bIsCalAmpAvgData = false;
        }

        /// <summary>
        /// fmˡ
        /// </summary>
        public void CalData()
        {

            // CalData refreshes the row values itself, so it must follow PrepareSample; it stops
            // when that refresh did not complete.
            RefreshData();

            if (!m_bIsCalAmpAvgData)
            {
                return;
            }

            ResetSignal();

            //AV̊s񕪉
            Matrix matrixA = new Matrix(2, m_ChnNum);
            matrixA.init_matrix();
            // matrixA receives the 2 x m_ChnNum product of the amplitude and mean rows with the
            // coefficient matrix.
            CalMatrixC(ref matrixA);

            m_Matrix = matrixA;//o͂ˁ[̂߂ۑ

            //Án֐KpɕKvȂ

            float x_max = Coeffs[0].Pos;
            #region Án֐p
            //x͂AvZʂ̒Į̂ɁAvZ

            for (int i = 0; i < Coeffs.Count / 2; i++)
            {
                // x_max is the largest Pos among the first half of the rows, the channels whose
                // positions become the fitted X points.
                int pos = Coeffs[i].Pos;
                if (x_max < pos)
                {
                    x_max = pos;
                }
            }
            #endregion
            //\鎲led{Aled{; Ƀ_~[ɂAȂ
            float x_ttt_max = m_ChnNum / 4 / x_max;

            #region C++n֐[p,Án֐.ľĽ


            //MinNorm[p

            int num = m_ChnNum / 2;

            double[] m_XValue = new double[num];
            double[] m_YRedvalue = new double[num];

            double[] m_YBluevalue = new double[num];

            double[] m_YBlankvalue = new double[num];

            double[] m_YDeltaValue = new double[num];

            // The flat arr is read as four consecutive runs of num values, covering the 2 x
            // m_ChnNum products when m_ChnNum is even; with four channels red uses arr[0..1], blue
            // arr[2..3], blank arr[4..5] and delta arr[6..7], each paired with the positions of
            // rows 0 and 1.
            for (int i = 0; i < num; i++)
            {
                m_XValue[i] = Coeffs[i].Pos;
                m_YRedvalue[i] = matrixA.arr[0 + (i)];
                m_YBluevalue[i] = matrixA.arr[1 * (num) + (i)];
                m_YBlankvalue[i] = matrixA.arr[2 * (num) + (i)];
                m_YDeltaValue[i] = matrixA.arr[3 * (num) + (i)];
            }

            double[] m_ResultX = new double[DataCount];
            double[] m_ResultRedY = new double[DataCount];

            double[] m_ResultXBlue = new double[DataCount];
            double[] m_ResultBlueY = new double[DataCount];

            double[] m_ResultX2 = new double[DataCount];
            double[] m_ResultY2 = new double[DataCount];

            double[] m_ResultX3 = new double[DataCount];
            double[] m_ResultY3 = new double[DataCount];

            for (int i = 0; i < DataCount; i++)
            {
                // The grid runs from 0 to x_max scaled by x_ttt_max, which is (m_ChnNum / 4 in
                // integer division) / x_max; with four channels and x_max 2 the factor is 0.5, and
                // the grid spans 0 to 1 over 1024 points.
                m_ResultX[i] = m_ResultXBlue[i] = m_ResultX2[i] = m_ResultX3[i] = (x_max / (DataCount - 1)) * i * x_ttt_max;
            }
            // m_Type 0 selects MinNorm and any other value selects Chebyshev; all four curves use
            // the same order m_Step and the same scaled grid.
            if (m_Type == 0)
            {
                MinNorm(m_XValue, m_YRedvalue, m_ChnNum, m_Step, m_ResultX, m_ResultRedY, DataCount);
                MinNorm(m_XValue, m_YBluevalue, m_ChnNum, m_Step, m_ResultXBlue, m_ResultBlueY, DataCount);
                MinNorm(m_XValue, m_YBlankvalue, m_ChnNum, m_Step, m_ResultX2, m_ResultY2, DataCount);
                MinNorm(m_XValue, m_YDeltaValue, m_ChnNum, m_Step, m_ResultX3, m_ResultY3, DataCount);
            }
            else
            {
                Chebyshev(m_XValue, m_YRedvalue, m_ChnNum, m_Step, m_ResultX, m_ResultRedY, DataCount);
                Chebyshev(m_XValue, m_YBluevalue, m_ChnNum, m_Step, m_ResultXBlue, m_ResultBlueY, DataCount);
                Chebyshev(m_XValue, m_YBlankvalue, m_ChnNum, m_Step, m_ResultX2, m_ResultY2, DataCount);
                Chebyshev(m_XValue, m_YDeltaValue, m_ChnNum, m_Step, m_ResultX3, m_ResultY3, DataCount);
            }

            for (int i = 0; i < DataCount; i++)
            {
                // The scaled grid in m_ResultX3 is divided back by x_ttt_max, so every stored X
                // axis again runs from 0 to x_max; in the example above, 1 becomes 2.
                m_ResultX[i] = m_ResultXBlue[i] = m_ResultX2[i] = m_ResultX3[i] = m_ResultX3[i] / x_ttt_max;
            }
            #endregion
            //fmʍwƕʍw݂ԍȂ悤ɁAResultData݈O
            ResultData redRedResultData = m_lstResultData.Find(
                delegate(ResultData F)
                {
                    return F.IsRedResult && F.CalType == CAL_TYPE_AMP;
                }
            );
            // Each of the four results is found or created by its CalType and IsRedResult pair, so
            // repeated runs update one entry per pair; ResultData copies the values into float
            // arrays.
            if (redRedResultData == null)
            {
                // Amplitude results come from the first matrix row: the red entry takes its first
                // half, and the other entry takes its second half.
                redRedResultData = new ResultData(CAL_TYPE_AMP, true, m_ResultX, m_ResultRedY);
                m_lstResultData.Add(redRedResultData);
            }
            else
            {
                redRedResultData.SetData(m_ResultX, m_ResultRedY);
            }
            ResultData blueRedResultData = m_lstResultData.Find(
                delegate(ResultData F)
                {
                    return F.IsRedResult && F.CalType == CAL_TYPE_DENSITY;
                }
            );
            if (blueRedResultData == null)
            {
                // Density results come from the second matrix row: the red entry takes its first
                // half, and the other entry takes its second half.
                blueRedResultData = new ResultData(CAL_TYPE_DENSITY, true, m_ResultX2, m_ResultY2);
                m_lstResultData.Add(blueRedResultData);
            }
            else
            {
                blueRedResultData.SetData(m_ResultX2, m_ResultY2);
            }
            ResultData redBlueResultData = m_lstResultData.Find(
                delegate(ResultData F)
                {
                    return (!F.IsRedResult) && F.CalType == CAL_TYPE_AMP;
                }
            );
            if (redBlueResultData == null)
            {
                redBlueResultData = new ResultData(CAL_TYPE_AMP, false, m_ResultXBlue, m_ResultBlueY);
                m_lstResultData.Add(redBlueResultData);
            }
            else
            {
                redBlueResultData.SetData(m_ResultXBlue, m_ResultBlueY);
            }
            ResultData blueBlueResultData = m_lstResultData.Find(
                delegate(ResultData F)
                {
                    return (!F.IsRedResult) && F.CalType == CAL_TYPE_DENSITY;
                }
            );
            if (blueBlueResultData == null)
            {
                blueBlueResultData = new ResultData(CAL_TYPE_DENSITY, false, m_ResultX3, m_ResultY3);
                m_lstResultData.Add(blueBlueResultData);
            }
            else
            {
                blueBlueResultData.SetData(m_ResultX3, m_ResultY3);
            }
            // Only the pair matching m_CalType is written to the preview signals; the other pair
            // stays stored for a later SetCalType.
            if (m_CalType == CAL_TYPE_AMP)
            {
                RedSignal.SaveBlockDataToBuffer(m_InstantIndex, DataCount, redRedResultData.YData, redRedResultData.XData, false, false);
                BlueSignal.SaveBlockDataToBuffer(m_InstantIndex, DataCount, redBlueResultData.YData, redBlueResultData.XData, false, false);
            }
            else
            {
                RedSignal.SaveBlockDataToBuffer(m_InstantIndex, DataCount, blueRedResultData.YData, blueRedResultData.XData, false, false);
                BlueSignal.SaveBlockDataToBuffer(m_InstantIndex, DataCount, blueBlueResultData.YData, blueBlueResultData.XData, false, false);
            }
            RedSignal.FireDataChangedEvent(false);
            BlueSignal.FireDataChangedEvent(false);
        }

        /// <summary>
        /// matrixCπvZ
        /// </summary>
        /// <param name="Cc">˂񂾍s</param>
        private void CalMatrixC(ref Matrix C)
        {
            // The coefficient matrix holds row i's Coefficient1 on the diagonal and row i's
            // Coefficient2 where the column is B = m_ChnNum / 2 away; with four channels, row 0
            // fills columns 0 and 2, and row 3 fills columns 3 and 1.
            Matrix matrixC = new Matrix(m_ChnNum, m_ChnNum);
            matrixC.init_matrix();
            //̕Ό̑Ήte[utf琔l\Ă炤
            int B = m_ChnNum / 2;
            for (int i = 0; i < m_ChnNum; i++)
            {
                for (int j = 0; j < m_ChnNum; j++)
                {
                    if (i == j)
                    {
                        matrixC.write(i, j, Coeffs[i].Coefficient1);   //Ki,iꍇȂA66ԂĂ
                    }
                    if (Math.Abs(j - i) == B)
                    {
                        matrixC.write(i, j, Coeffs[i].Coefficient2);   //kҔԔ2vf̍sԍׁAj_A[iꍇ-i
                    }
                }
            }
            Matrix currentMatrix = new Matrix(2, m_ChnNum);
            currentMatrix.init_matrix();
            // Row 0 of currentMatrix holds each channel's amplitude and row 1 holds its mean.
            for (int i = 0; i < m_ChnNum; i++)
            {
                currentMatrix.write(0, i, Coeffs[i].AmpData);               //Ajk
                currentMatrix.write(1, i, Coeffs[i].AvgData);               //Avk
            }
            _Matrix_Calc matrixCalc = new _Matrix_Calc();
            // A 2 x m_ChnNum matrix times an m_ChnNum x m_ChnNum matrix gives the 2 x m_ChnNum
            // shape that CalData allocated for C.
            matrixCalc.multiply(ref currentMatrix, ref matrixC, ref C);
        }

        /// <summary>
        /// ݒlZb
        /// </summary>
        private void ResetSignal()
        {
            // Both preview signals are cleared before new curve data is written.
            BlueSignal.Reset();
            RedSignal.Reset();
        }

        /// <summary>
        /// ScyĂݒlꍇ
        /// </summary>
        /// <param name="caltype">0:Ampj.1:ȓށj</param>
        /// <param name="isred">A좂True:֓Flse</param>
        /// <param name="xdatγ</param>
        /// <param name="ydata">xdatb̏ꍇ͒l̒lԂ悤ɂ</param>
        /// <returns>galseꍇfampled</returns>
        public bool GetCursorValue(int caltype, bool isred, double xdata, ref float ydata)
        {
            // Looks up the first result of the given type and colour; without one it returns false
            // and leaves ydata unchanged.
            bool flag = false;
            ResultData resultData = m_lstResultData.Find(
                delegate(ResultData F)
                {
                    return F.CalType == caltype && F.IsRedResult == isred;
                }
             );
            if (resultData == null)
            {
                return flag;
            }
            // Every X point within 1e-5 of xdata matches and the last match wins, so a cursor
            // value only counts when it lands that close to one of the grid points.
            for (int i = 0; i < resultData.XData.Length; i++)
            {
                if (Math.Abs(resultData.XData[i] - xdata) < 1e-05)
                {
                    ydata = resultData.YData[i];
                    flag = true;
                }
            }
            return flag;
        }
        #endregion
        #endregion
    }
}
