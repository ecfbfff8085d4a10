/*
 * Holds one report table's layout settings (ID, names, numbers, position, attribute) and the
 * displacement statistics computed from four signals. SaveLayOut writes the settings to XML and
 * LoadLayOut reads them back. LoadLayOut clears Number, Posion or Attribute when the value is not
 * among the choices CommonDefine allows. UpdateData reads one sample range from all four signals
 * and cuts it into blocks of one sample-frequency length. For each block it computes half the
 * peak-to-peak value of X1, Y1, X2 and Y2 and the combined magnitude of each X/Y pair. It stores
 * these per-block series in StatData entries, and SetData stores their maxima in one of 144 float
 * fields. Reset zeroes those fields, and Dispose empties the series list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace ViewControl
{
    public class TableParam
    {
        /// <summary>
        /// Number of decimal places SetData rounds every result to; for example, 1.23456 is stored
        /// as 1.235.
        /// </summary>
        private const int DigitalCount = 3;//报表数值精度

        /// <summary>
        /// Element names shared by SaveLayOut and LoadLayOut; a name changed in one place must
        /// change in both, or saved layouts will not load back.
        /// </summary>
        private const string XML_ID = "ID";
        private const string XML_TableName = "TableName";
        private const string XML_SequenceNumber = "SequenceNumber";
        private const string XML_ParentNumber = "ParentNumber";
        private const string XML_Number = "Number";
        private const string XML_Posion = "Posion";
        private const string XML_Attribute = "TableAttribute";

        public int ID = 0;
        public string TableName;
        public string SequenceNumber;
        public string ParentNumber;
        public string Number;

        public string Posion;

        public string Attribute;

        /// <summary>
        /// IsValid needs all four signals. X1/Y1 feed the first result set (data indices 0-2) and
        /// X2/Y2 feed the second (3-5). m_SignalX1 alone supplies the sample frequency that sets
        /// the block length.
        /// </summary>
        public Algorithm.Signal m_SignalX1 = null;
        public Algorithm.Signal m_SignalY1 = null;
        public Algorithm.Signal m_SignalX2 = null;
        public Algorithm.Signal m_SignalY2 = null;

        /// <summary>
        /// Per-block series, one entry per (bigProjectIdx, smallProjectIdx, dataIndex) triple.
        /// GetStatData creates entries on demand, and Dispose empties the list.
        /// </summary>
        public List<StatData> m_lstStatData = new List<StatData>();

        ///左板平面位移
        ///x1
        ///x2
        ///y1
        ///y2
        ///sum1
        ///sum2
        ///

        #region 数据结构
        public float Left_1X_0;
        /// <summary>
        /// The fields in this region follow one pattern. The prefix (Left, Right, Double) is picked
        /// by bigProjectIdx 0, 1 or 2. The digit 1 or 2 names the signal pair. X, Y or SUM names
        /// the quantity. The final digit is smallProjectIdx 0-7. That gives 3 x 6 x 8 = 144 fields,
        /// all written only by SetData and zeroed by Reset.
        /// </summary>
        public float Left_1X_1;
        public float Left_1X_2;
        public float Left_1X_3;
        public float Left_1X_4;
        public float Left_1X_5;
        public float Left_1X_6;
        public float Left_1X_7;

        public float Left_1Y_0;
        public float Left_1Y_1;
        public float Left_1Y_2;
        public float Left_1Y_3;
        public float Left_1Y_4;
        public float Left_1Y_5;
        public float Left_1Y_6;
        public float Left_1Y_7;

        public float Left_1SUM_0;
        public float Left_1SUM_1;
        public float Left_1SUM_2;
        public float Left_1SUM_3;
        public float Left_1SUM_4;
        public float Left_1SUM_5;
        public float Left_1SUM_6;
        public float Left_1SUM_7;

        public float Left_2X_0;
        public float Left_2X_1;
        public float Left_2X_2;
        public float Left_2X_3;
        public float Left_2X_4;
        public float Left_2X_5;
        public float Left_2X_6;
        public float Left_2X_7;

        public float Left_2Y_0;
        public float Left_2Y_1;
        public float Left_2Y_2;
        public float Left_2Y_3;
        public float Left_2Y_4;
        public float Left_2Y_5;
        public float Left_2Y_6;
        public float Left_2Y_7;

        public float Left_2SUM_0;
        public float Left_2SUM_1;
        public float Left_2SUM_2;
        public float Left_2SUM_3;
        public float Left_2SUM_4;
        public float Left_2SUM_5;
        public float Left_2SUM_6;
        public float Left_2SUM_7;

        //右板平面位移
        public float Right_1X_0;
        /// <summary>
        /// Right_ fields are written when bigProjectIdx is 1.
        /// </summary>
        public float Right_1X_1;
        public float Right_1X_2;
        public float Right_1X_3;
        public float Right_1X_4;
        public float Right_1X_5;
        public float Right_1X_6;
        public float Right_1X_7;

        public float Right_1Y_0;
        public float Right_1Y_1;
        public float Right_1Y_2;
        public float Right_1Y_3;
        public float Right_1Y_4;
        public float Right_1Y_5;
        public float Right_1Y_6;
        public float Right_1Y_7;

        public float Right_1SUM_0;
        public float Right_1SUM_1;
        public float Right_1SUM_2;
        public float Right_1SUM_3;
        public float Right_1SUM_4;
        public float Right_1SUM_5;
        public float Right_1SUM_6;
        public float Right_1SUM_7;

        public float Right_2X_0;
        public float Right_2X_1;
        public float Right_2X_2;
        public float Right_2X_3;
        public float Right_2X_4;
        public float Right_2X_5;
        public float Right_2X_6;
        public float Right_2X_7;

        public float Right_2Y_0;
        public float Right_2Y_1;
        public float Right_2Y_2;
        public float Right_2Y_3;
        public float Right_2Y_4;
        public float Right_2Y_5;
        public float Right_2Y_6;
        public float Right_2Y_7;

        public float Right_2SUM_0;
        public float Right_2SUM_1;
        public float Right_2SUM_2;
        public float Right_2SUM_3;
        public float Right_2SUM_4;
        public float Right_2SUM_5;
        public float Right_2SUM_6;
        public float Right_2SUM_7;

        //双板平面位移
        public float Double_1X_0;
        /// <summary>
        /// Double_ fields are written when bigProjectIdx is 2.
        /// </summary>
        public float Double_1X_1;
        public float Double_1X_2;
        public float Double_1X_3;
        public float Double_1X_4;
        public float Double_1X_5;
        public float Double_1X_6;
        public float Double_1X_7;

        public float Double_1Y_0;
        public float Double_1Y_1;
        public float Double_1Y_2;
        public float Double_1Y_3;
        public float Double_1Y_4;
        public float Double_1Y_5;
        public float Double_1Y_6;
        public float Double_1Y_7;

        public float Double_1SUM_0;
        public float Double_1SUM_1;
        public float Double_1SUM_2;
        public float Double_1SUM_3;
        public float Double_1SUM_4;
        public float Double_1SUM_5;
        public float Double_1SUM_6;
        public float Double_1SUM_7;

        public float Double_2X_0;
        public float Double_2X_1;
        public float Double_2X_2;
        public float Double_2X_3;
        public float Double_2X_4;
        public float Double_2X_5;
        public float Double_2X_6;
        public float Double_2X_7;

        public float Double_2Y_0;
        public float Double_2Y_1;
        public float Double_2Y_2;
        public float Double_2Y_3;
        public float Double_2Y_4;
        public float Double_2Y_5;
        public float Double_2Y_6;
        public float Double_2Y_7;

        public float Double_2SUM_0;
        public float Double_2SUM_1;
        public float Double_2SUM_2;
        public float Double_2SUM_3;
        public float Double_2SUM_4;
        public float Double_2SUM_5;
        public float Double_2SUM_6;
        public float Double_2SUM_7;
        #endregion

        /// <summary>
        /// True only when all four signals are set; UpdateData returns at once otherwise, leaving
        /// the fields and series unchanged.
        /// </summary>
        public bool IsValid()
        {
            bool re = true;
            if (m_SignalX1 == null||m_SignalX2==null||m_SignalY1==null||m_SignalY2==null)
            {
                re = false;
            }
            return re;
        }

        /// <summary>
        /// Find-or-create lookup on the three keys, so repeated calls with the same keys return the
        /// same object and never add a duplicate entry. With NeedClear set, the entry's series is
        /// emptied before it is returned; for a new entry this leaves it empty. For example,
        /// GetStatData(1, 3, 4, true) reuses the existing (1, 3, 4) entry, wipes its old values,
        /// and returns it ready for a fresh run.
        /// </summary>
        public StatData GetStatData(int bigProjectIdx, int smallProjectIdx, int dataIndex, bool NeedClear = false)
        {
            StatData C = m_lstStatData.Find(F => F.m_bigProjectIdx == bigProjectIdx && F.m_smallProjectIdx == smallProjectIdx && F.m_DataIndex == dataIndex);
            if (C == null)
            {
                C = new StatData();
                C.m_bigProjectIdx = bigProjectIdx;
                C.m_smallProjectIdx = smallProjectIdx;
                C.m_DataIndex = dataIndex;
                m_lstStatData.Add(C);
            }

            if (NeedClear)
            {
                C.m_lstData.Clear();
            }

            return C;
        }

        /// <summary>
        /// 更新数据前根据项目索引清空list
        /// </summary>
        /// <param name="startPos"></param>
        /// <param name="count"></param>
        /// <param name="bigProjectIdx"></param>
        /// <param name="smallProjectIdx"></param>
        public void UpdateData(long startPos, long count, int bigProjectIdx, int smallProjectIdx)
        {
            // Works in fixed order: validate the signals, read the range, count whole blocks,
            // clear the six series for this project pair, fill them block by block while tracking
            // maxima, then hand the maxima to SetData. With no signals, nothing is touched.
            if (!this.IsValid())
            {
                return;
            }

            float[] aryDataX1 = null;
            float[] aryDataY1 = null;
            float[] aryDataX2 = null;
            float[] aryDataY2 = null;

            float[] aryTime = null;

            // All four reads use channel 0 and the same startPos and count. aryTime is overwritten
            // by each call and is not used afterwards; only the four data arrays feed the
            // statistics.
            this.m_SignalX1.ReadSerialDataFromFile(0, startPos, count, ref aryDataX1, ref aryTime);
            this.m_SignalY1.ReadSerialDataFromFile(0, startPos, count, ref aryDataY1, ref aryTime);
            this.m_SignalX2.ReadSerialDataFromFile(0, startPos, count, ref aryDataX2, ref aryTime);
            this.m_SignalY2.ReadSerialDataFromFile(0, startPos, count, ref aryDataY2, ref aryTime);

            // The block length comes from X1 only and is applied to all four arrays, so Y1, X2 and
            // Y2 must hold at least as many samples as X1 for the copies below to succeed.
            int freq = (int)this.m_SignalX1.GetSampleFreq();
            // Integer division keeps whole blocks only. For example, 2500 samples at freq 1000
            // gives n = 2, and the last 500 samples are ignored.
            int n = aryDataX1.Length / freq;
            // Returning here, before the series are cleared, keeps the results of the previous
            // update when the range is shorter than one block.
            if (n < 1)
            {
                return;
            }

            // Each series is cleared once per update, so after the loop it holds exactly n values
            // from this call. Indices 0, 1 and 2 are X, Y and SUM of pair one; 3, 4 and 5 are the
            // same for pair two.
            StatData C1 = GetStatData(bigProjectIdx, smallProjectIdx, 0, true);
            StatData C2 = GetStatData(bigProjectIdx, smallProjectIdx, 1, true);
            StatData C3 = GetStatData(bigProjectIdx, smallProjectIdx, 2, true);

            StatData C4 = GetStatData(bigProjectIdx, smallProjectIdx, 3, true);
            StatData C5 = GetStatData(bigProjectIdx, smallProjectIdx, 4, true);
            StatData C6 = GetStatData(bigProjectIdx, smallProjectIdx, 5, true);

            // Running maxima over all blocks, seeded from block 0 rather than trusted from these
            // zeros.
            float lmax_1 = 0;
            float lmax_2 = 0;
            float lmax_3 = 0;

            float lmax_4 = 0;
            float lmax_5 = 0;
            float lmax_6 = 0;

            

            for (int i = 0; i < n; i++)
            {
                // Fresh per-block buffers; each one receives freq samples starting at offset freq
                // * i. For example, with freq 1000, block 2 is samples 2000 through 2999.
                float[] aX1 = new float[freq];
                float[] aY1 = new float[freq];
                float[] aX2 = new float[freq];
                float[] aY2 = new float[freq];

                Array.Copy(aryDataX1, freq * i, aX1, 0, freq);
                Array.Copy(aryDataY1, freq * i, aY1, 0, freq);
                Array.Copy(aryDataX2, freq * i, aX2, 0, freq);
                Array.Copy(aryDataY2, freq * i, aY2, 0, freq);

                float lmaxx = 0;
                float lminx = 0;
                
                float dltX1 = 0, dltY1 = 0, dltSUM1 = 0, dltX2 = 0, dltY2 = 0, dltSUM2 = 0;

                ObdeVio.ExtFun.GetMax(aX1, out lmaxx);
                ObdeVio.ExtFun.GetMin(aX1, out lminx);
                // Half the peak-to-peak swing within the block. For example, max 3.0 and min -1.0
                // give (3.0 - (-1.0)) / 2 = 2.0. Because max is never below min, the result is
                // never negative.
                dltX1 = (lmaxx - lminx) / 2;

                ObdeVio.ExtFun.GetMax(aY1, out lmaxx);
                ObdeVio.ExtFun.GetMin(aY1, out lminx);
                dltY1 = (lmaxx - lminx) / 2;

                ObdeVio.ExtFun.GetMax(aX2, out lmaxx);
                ObdeVio.ExtFun.GetMin(aX2, out lminx);
                dltX2 = (lmaxx - lminx) / 2;

                ObdeVio.ExtFun.GetMax(aY2, out lmaxx);
                ObdeVio.ExtFun.GetMin(aY2, out lminx);
                dltY2 = (lmaxx - lminx) / 2;

                // Combined amplitude of each pair, taken from that block's own X and Y values. For
                // example, dltX1 = 3 and dltY1 = 4 give dltSUM1 = 5. Since it is computed per
                // block, the largest SUM need not equal the combination of the largest X and the
                // largest Y.
                dltSUM1 = (float)Math.Sqrt(dltX1 * dltX1 + dltY1 * dltY1);
                dltSUM2 = (float)Math.Sqrt(dltX2 * dltX2 + dltY2 * dltY2);

                // One value per block goes into each series, so series position i matches block i.
                C1.m_lstData.Add(dltX1);
                C2.m_lstData.Add(dltY1);
                C3.m_lstData.Add(dltSUM1);

                C4.m_lstData.Add(dltX2);
                C5.m_lstData.Add(dltY2);
                C6.m_lstData.Add(dltSUM2);

                // Block 0 seeds all six maxima. Each later block replaces a maximum only when
                // strictly larger, so ties keep the earlier value.
                if (i == 0)
                {
                    lmax_1 = dltX1;
                    lmax_2 = dltY1;
                    lmax_3 = dltSUM1;

                    lmax_4 = dltX2;
                    lmax_5 = dltY2;
                    lmax_6 = dltSUM2;
                }
                else
                {
                    if (dltX1 > lmax_1)
                    {
                        lmax_1 = dltX1;
                    }
                    if (dltY1 > lmax_2)
                    {
                        lmax_2 = dltY1;
                    }
                    if (dltSUM1 > lmax_3)
                    {
                        lmax_3 = dltSUM1;
                    }
                    if (dltX2 > lmax_4)
                    {
                        lmax_4 = dltX2;
                    }
                    if (dltY2 > lmax_5)
                    {
                        lmax_5 = dltY2;
                    }
                    if (dltSUM2 > lmax_6)
                    {
                        lmax_6 = dltSUM2;
                    }
                }
            }

            // Only the maxima reach the fixed fields. The per-block detail stays in the six
            // StatData series.
            SetData(lmax_1,lmax_2,lmax_3,lmax_4,lmax_5,lmax_6, bigProjectIdx, smallProjectIdx);        
        }

        /// <summary>
        /// Rounds all six values, then picks the field group from bigProjectIdx (0 Left, 1 Right, 2
        /// Double) and the column from smallProjectIdx (0-7). Any other index pair writes no field,
        /// although UpdateData has already filled the series for it.
        /// </summary>
        private void SetData(float x1Data, float y1Data, float sum1Data, float x2Data, float y2Data, float sum2Data, int bigProjectIdx, int smallProjectIdx)
        {
            // Rounding happens here, before any field is written, so every stored field carries at
            // most three decimals; for example, 0.12345 becomes 0.123.
            x1Data = (float)Math.Round(x1Data, DigitalCount);
            y1Data = (float)Math.Round(y1Data, DigitalCount);
            sum1Data = (float)Math.Round(sum1Data, DigitalCount);
            x2Data = (float)Math.Round(x2Data, DigitalCount);
            y2Data = (float)Math.Round(y2Data, DigitalCount);
            sum2Data = (float)Math.Round(sum2Data, DigitalCount);
            switch (bigProjectIdx)
            {
                case 0: //左板平面位移SmallIndex为0-7
                    switch (smallProjectIdx)
                    {
                        // Each column case writes the same six values: X, Y and SUM for pair 1,
                        // then for pair 2.
                        case 0:
                            Left_1X_0 = x1Data;
                            Left_1Y_0 = y1Data;
                            Left_1SUM_0 = sum1Data;

                            Left_2X_0 = x2Data;
                            Left_2Y_0 = y2Data;
                            Left_2SUM_0 = sum2Data;
                            break;
                        case 1:
                            Left_1X_1 = x1Data;
                            Left_1Y_1 = y1Data;
                            Left_1SUM_1 = sum1Data;

                            Left_2X_1 = x2Data;
                            Left_2Y_1 = y2Data;
                            Left_2SUM_1 = sum2Data;
                            break;
                        case 2:
                            Left_1X_2 = x1Data;
                            Left_1Y_2 = y1Data;
                            Left_1SUM_2 = sum1Data;

                            Left_2X_2 = x2Data;
                            Left_2Y_2 = y2Data;
                            Left_2SUM_2 = sum2Data;
                            break;
                        case 3:
                            Left_1X_3 = x1Data;
                            Left_1Y_3 = y1Data;
                            Left_1SUM_3 = sum1Data;

                            Left_2X_3 = x2Data;
                            Left_2Y_3 = y2Data;
                            Left_2SUM_3 = sum2Data;

                            break;
                        case 4:
                            Left_1X_4 = x1Data;
                            Left_1Y_4 = y1Data;
                            Left_1SUM_4 = sum1Data;

                            Left_2X_4 = x2Data;
                            Left_2Y_4 = y2Data;
                            Left_2SUM_4 = sum2Data;

                            break;
                        case 5:
                            Left_1X_5 = x1Data;
                            Left_1Y_5 = y1Data;
                            Left_1SUM_5 = sum1Data;

                            Left_2X_5 = x2Data;
                            Left_2Y_5 = y2Data;
                            Left_2SUM_5 = sum2Data;

                            break;
                        case 6:
                            Left_1X_6 = x1Data;
                            Left_1Y_6 = y1Data;
                            Left_1SUM_6 = sum1Data;

                            Left_2X_6 = x2Data;
                            Left_2Y_6 = y2Data;
                            Left_2SUM_6 = sum2Data;

                            break;
                        case 7:
                            Left_1X_7 = x1Data;
                            Left_1Y_7 = y1Data;
                            Left_1SUM_7 = sum1Data;

                            Left_2X_7 = x2Data;
                            Left_2Y_7 = y2Data;
                            Left_2SUM_7 = sum2Data;

                            break;
                        default:
                            break;
                    }
                    break;
                // Same six-field layout as the Left block, but into the Right fields.
                case 1: //右板平面位移SmallIndex为0-7
                    switch (smallProjectIdx)
                    {
                        case 0:
                            Right_1X_0 = x1Data;
                            Right_1Y_0 = y1Data;
                            Right_1SUM_0 = sum1Data;

                            Right_2X_0 = x2Data;
                            Right_2Y_0 = y2Data;
                            Right_2SUM_0 = sum2Data;
                            break;
                        case 1:
                            Right_1X_1 = x1Data;
                            Right_1Y_1 = y1Data;
                            Right_1SUM_1 = sum1Data;

                            Right_2X_1 = x2Data;
                            Right_2Y_1 = y2Data;
                            Right_2SUM_1 = sum2Data;
                            break;
                        case 2:
                            Right_1X_2 = x1Data;
                            Right_1Y_2 = y1Data;
                            Right_1SUM_2 = sum1Data;

                            Right_2X_2 = x2Data;
                            Right_2Y_2 = y2Data;
                            Right_2SUM_2 = sum2Data;
                            break;
                        case 3:
                            Right_1X_3 = x1Data;
                            Right_1Y_3 = y1Data;
                            Right_1SUM_3 = sum1Data;

                            Right_2X_3 = x2Data;
                            Right_2Y_3 = y2Data;
                            Right_2SUM_3 = sum2Data;

                            break;
                        case 4:
                            Right_1X_4 = x1Data;
                            Right_1Y_4 = y1Data;
                            Right_1SUM_4 = sum1Data;

                            Right_2X_4 = x2Data;
                            Right_2Y_4 = y2Data;
                            Right_2SUM_4 = sum2Data;

                            break;
                        case 5:
                            Right_1X_5 = x1Data;
                            Right_1Y_5 = y1Data;
                            Right_1SUM_5 = sum1Data;

                            Right_2X_5 = x2Data;
                            Right_2Y_5 = y2Data;
                            Right_2SUM_5 = sum2Data;

                            break;
                        case 6:
                            Right_1X_6 = x1Data;
                            Right_1Y_6 = y1Data;
                            Right_1SUM_6 = sum1Data;

                            Right_2X_6 = x2Data;
                            Right_2Y_6 = y2Data;
                            Right_2SUM_6 = sum2Data;

                            break;
                        case 7:
                            Right_1X_7 = x1Data;
                            Right_1Y_7 = y1Data;
                            Right_1SUM_7 = sum1Data;

                            Right_2X_7 = x2Data;
                            Right_2Y_7 = y2Data;
                            Right_2SUM_7 = sum2Data;

                            break;
                        default:
                            break;
                    }
                    break;
                // Same six-field layout again, into the Double fields.
                case 2: //双板平面位移SmallIndex为0-7
                    switch (smallProjectIdx)
                    {
                        case 0:
                            Double_1X_0 = x1Data;
                            Double_1Y_0 = y1Data;
                            Double_1SUM_0 = sum1Data;

                            Double_2X_0 = x2Data;
                            Double_2Y_0 = y2Data;
                            Double_2SUM_0 = sum2Data;
                            break;
                        case 1:
                            Double_1X_1 = x1Data;
                            Double_1Y_1 = y1Data;
                            Double_1SUM_1 = sum1Data;

                            Double_2X_1 = x2Data;
                            Double_2Y_1 = y2Data;
                            Double_2SUM_1 = sum2Data;
                            break;
                        case 2:
                            Double_1X_2 = x1Data;
                            Double_1Y_2 = y1Data;
                            Double_1SUM_2 = sum1Data;

                            Double_2X_2 = x2Data;
                            Double_2Y_2 = y2Data;
                            Double_2SUM_2 = sum2Data;
                            break;
                        case 3:
                            Double_1X_3 = x1Data;
                            Double_1Y_3 = y1Data;
                            Double_1SUM_3 = sum1Data;

                            Double_2X_3 = x2Data;
                            Double_2Y_3 = y2Data;
                            Double_2SUM_3 = sum2Data;
                            break;
                        case 4:
                            Double_1X_4 = x1Data;
                            Double_1Y_4 = y1Data;
                            Double_1SUM_4 = sum1Data;

                            Double_2X_4 = x2Data;
                            Double_2Y_4 = y2Data;
                            Double_2SUM_4 = sum2Data;
                            break;
                        case 5:
                            Double_1X_5 = x1Data;
                            Double_1Y_5 = y1Data;
                            Double_1SUM_5 = sum1Data;

                            Double_2X_5 = x2Data;
                            Double_2Y_5 = y2Data;
                            Double_2SUM_5 = sum2Data;
                            break;
                        case 6:
                            Double_1X_6 = x1Data;
                            Double_1Y_6 = y1Data;
                            Double_1SUM_6 = sum1Data;

                            Double_2X_6 = x2Data;
                            Double_2Y_6 = y2Data;
                            Double_2SUM_6 = sum2Data;
                            break;
                        case 7:
                            Double_1X_7 = x1Data;
                            Double_1Y_7 = y1Data;
                            Double_1SUM_7 = sum1Data;

                            Double_2X_7 = x2Data;
                            Double_2Y_7 = y2Data;
                            Double_2SUM_7 = sum2Data;
                            break;
                        default:
                            break;
                    }
                    break;


                // An unknown bigProjectIdx leaves every field unchanged.
                default:
                    break;
            }
        }

        /// <summary>
        /// Zeroes all 144 result fields. The StatData series, signals and layout settings are left
        /// as they are; Dispose clears the series.
        /// </summary>
        public void Reset()
        {
            #region 数据结构
            Left_1X_0 = 0;
            Left_1X_1 = 0;
            Left_1X_2 = 0;
            Left_1X_3 = 0;
            Left_1X_4 = 0;
            Left_1X_5 = 0;
            Left_1X_6 = 0;
            Left_1X_7 = 0;

            Left_1Y_0 = 0;
            Left_1Y_1 = 0;
            Left_1Y_2 = 0;
            Left_1Y_3 = 0;
            Left_1Y_4 = 0;
            Left_1Y_5 = 0;
            Left_1Y_6 = 0;
            Left_1Y_7 = 0;

            Left_1SUM_0 = 0;
            Left_1SUM_1 = 0;
            Left_1SUM_2 = 0;
            Left_1SUM_3 = 0;
            Left_1SUM_4 = 0;
            Left_1SUM_5 = 0;
            Left_1SUM_6 = 0;
            Left_1SUM_7 = 0;

            Left_2X_0 = 0;
            Left_2X_1 = 0;
            Left_2X_2 = 0;
            Left_2X_3 = 0;
            Left_2X_4 = 0;
            Left_2X_5 = 0;
            Left_2X_6 = 0;
            Left_2X_7 = 0;

            Left_2Y_0 = 0;
            Left_2Y_1 = 0;
            Left_2Y_2 = 0;
            Left_2Y_3 = 0;
            Left_2Y_4 = 0;
            Left_2Y_5 = 0;
            Left_2Y_6 = 0;
            Left_2Y_7 = 0;

            Left_2SUM_0 = 0;
            Left_2SUM_1 = 0;
            Left_2SUM_2 = 0;
            Left_2SUM_3 = 0;
            Left_2SUM_4 = 0;
            Left_2SUM_5 = 0;
            Left_2SUM_6 = 0;
            Left_2SUM_7 = 0;

            //右板平面位移
            Right_1X_0 = 0;
            Right_1X_1 = 0;
            Right_1X_2 = 0;
            Right_1X_3 = 0;
            Right_1X_4 = 0;
            Right_1X_5 = 0;
            Right_1X_6 = 0;
            Right_1X_7 = 0;

            Right_1Y_0 = 0;
            Right_1Y_1 = 0;
            Right_1Y_2 = 0;
            Right_1Y_3 = 0;
            Right_1Y_4 = 0;
            Right_1Y_5 = 0;
            Right_1Y_6 = 0;
            Right_1Y_7 = 0;

            Right_1SUM_0 = 0;
            Right_1SUM_1 = 0;
            Right_1SUM_2 = 0;
            Right_1SUM_3 = 0;
            Right_1SUM_4 = 0;
            Right_1SUM_5 = 0;
            Right_1SUM_6 = 0;
            Right_1SUM_7 = 0;

            Right_2X_0 = 0;
            Right_2X_1 = 0;
            Right_2X_2 = 0;
            Right_2X_3 = 0;
            Right_2X_4 = 0;
            Right_2X_5 = 0;
            Right_2X_6 = 0;
            Right_2X_7 = 0;

            Right_2Y_0 = 0;
            Right_2Y_1 = 0;
            Right_2Y_2 = 0;
            Right_2Y_3 = 0;
            Right_2Y_4 = 0;
            Right_2Y_5 = 0;
            Right_2Y_6 = 0;
            Right_2Y_7 = 0;

            Right_2SUM_0 = 0;
            Right_2SUM_1 = 0;
            Right_2SUM_2 = 0;
            Right_2SUM_3 = 0;
            Right_2SUM_4 = 0;
            Right_2SUM_5 = 0;
            Right_2SUM_6 = 0;
            Right_2SUM_7 = 0;

            //双板平面位移
            Double_1X_0 = 0;
            Double_1X_1 = 0;
            Double_1X_2 = 0;
            Double_1X_3 = 0;
            Double_1X_4 = 0;
            Double_1X_5 = 0;
            Double_1X_6 = 0;
            Double_1X_7 = 0;

            Double_1Y_0 = 0;
            Double_1Y_1 = 0;
            Double_1Y_2 = 0;
            Double_1Y_3 = 0;
            Double_1Y_4 = 0;
            Double_1Y_5 = 0;
            Double_1Y_6 = 0;
            Double_1Y_7 = 0;

            Double_1SUM_0 = 0;
            Double_1SUM_1 = 0;
            Double_1SUM_2 = 0;
            Double_1SUM_3 = 0;
            Double_1SUM_4 = 0;
            Double_1SUM_5 = 0;
            Double_1SUM_6 = 0;
            Double_1SUM_7 = 0;

            Double_2X_0 = 0;
            Double_2X_1 = 0;
            Double_2X_2 = 0;
            Double_2X_3 = 0;
            Double_2X_4 = 0;
            Double_2X_5 = 0;
            Double_2X_6 = 0;
            Double_2X_7 = 0;

            Double_2Y_0 = 0;
            Double_2Y_1 = 0;
            Double_2Y_2 = 0;
            Double_2Y_3 = 0;
            Double_2Y_4 = 0;
            Double_2Y_5 = 0;
            Double_2Y_6 = 0;
            Double_2Y_7 = 0;

            Double_2SUM_0 = 0;
            Double_2SUM_1 = 0;
            Double_2SUM_2 = 0;
            Double_2SUM_3 = 0;
            Double_2SUM_4 = 0;
            Double_2SUM_5 = 0;
            Double_2SUM_6 = 0;
            Double_2SUM_7 = 0;
            #endregion
        }

        /// <summary>
        /// Empties only the per-block series; the result fields, signals and layout settings keep
        /// their values.
        /// </summary>
        public void Dispose()
        {
            m_lstStatData.Clear();
        }

        /// <summary>
        /// Writes the seven layout settings as child elements under the given names. Signals,
        /// series and computed fields are not written, so a reload restores only the settings.
        /// </summary>
        public void SaveLayOut(XmlElement element)
        {
            ObdeVio.ExtFun.AddChild(element, XML_ID, ID);
            ObdeVio.ExtFun.AddChild(element, XML_TableName, TableName);
            ObdeVio.ExtFun.AddChild(element, XML_SequenceNumber, SequenceNumber);
            ObdeVio.ExtFun.AddChild(element, XML_ParentNumber, ParentNumber);
            ObdeVio.ExtFun.AddChild(element, XML_Number, Number);
            ObdeVio.ExtFun.AddChild(element, XML_Posion, Posion);
            ObdeVio.ExtFun.AddChild(element,XML_Attribute,Attribute);
        }

        /// <summary>
        /// Reads the five identifying settings first, then checks Number against the list
        /// CommonDefine derives from the ParentNumber just read, so that order must stay. Number,
        /// Posion and Attribute each fall back to an empty string when not among the allowed
        /// values.
        /// </summary>
        public void LoadLayOut(XmlNode node)
        {
            var m_AllNodeInfo = CommonDefine.AllNodeInfo;
            ObdeVio.ExtFun.GetValue(node, XML_ID, ref ID);

            ObdeVio.ExtFun.GetValue(node, XML_TableName, ref TableName);
            ObdeVio.ExtFun.GetValue(node, XML_SequenceNumber, ref SequenceNumber);
            ObdeVio.ExtFun.GetValue(node, XML_ParentNumber, ref ParentNumber);
            ObdeVio.ExtFun.GetValue(node, XML_Number, ref Number);

            //根据parentnumber的变化将number变空字符串
            string[] nList = CommonDefine.GetNumberList(ParentNumber);
            // Number survives only when it exactly equals one entry of the list; for example, if
            // the list is A and B and Number is C, Number becomes empty. An empty list always
            // clears Number.
            bool bFind = false;
            foreach (string str in nList)
            {
                if (str == Number)
                {
                    bFind = true;
                    break;
                }
            }

            if (!bFind)
            {
                Number = "";
            }


            ObdeVio.ExtFun.GetValue(node, XML_Posion, ref Posion);

            // A position not found in CommonDefine.AllPosion is replaced by an empty string rather
            // than kept.
            if (!CommonDefine.AllPosion.Contains(Posion))
            {
                Posion = "";
            }

            ObdeVio.ExtFun.GetValue(node,XML_Attribute,ref Attribute);

            // The attribute gets the same check against CommonDefine.AllAttribute: a value not
            // listed there is replaced by an empty string.
            if (!CommonDefine.AllAttribute.Contains(Attribute))
            {
                Attribute = "";
            }
        }
    }
}
