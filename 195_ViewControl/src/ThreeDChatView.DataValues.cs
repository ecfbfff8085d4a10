/*
 * Fills the chats of a three-dimensional chart view with rows of signal data. RefreshChat does the
 * work only when a pending-refresh flag is set, and UpdateDataSource and ReSetSignalBuffer are
 * what set it. It then sends each chat down one path chosen by signal type: a matrix of bins for
 * types 51 and 110, a sound map read row by row for type 111, or block spectra for any other type.
 * The spectra come from a time range read from file or from the newest buffered block. Most rows
 * pass through SetValue, which works out the row's axis value (block time, order parameter or
 * speed) and sets the units before handing the row to the chat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using Display;

namespace ViewControl
{
    partial class ThreeDChatView : Chat
    {
        /// <summary>
        /// Writes a matrix into the chat one row per y bin, with zData taken in row-major order,
        /// xCnt values per row.
        /// </summary>
        private void SetRainFlow_AcstMatrixValue(ThreeDChat chat, int idx, float[][] xyData, float[] zData)
        {
            // The coordinate arrays hold bin edges, one more than the cells: a 2 x 2 matrix has
            // three edges on each axis.
            int xCnt = xyData[0].Length - 1;
            int yCnt = xyData[1].Length - 1;
            //不同阶次之间矩阵个数
            int ordExt;

            float[] yData ;
            float[] xData;

            yData = xyData[1];

            xData = xyData[0];

            float[] tmp = new float[xCnt];

            // Stores all x edges, so the chat's frequency list is one longer than the row's value
            // count.
            chat.AllFreqs = xData.ToList();

            chat.CurrentChart.XDataCount = yCnt;
            chat.SelectSignalType = 51;
            for (int j = 0; j < yCnt; j++)
            {
                // Start of row j in zData: with xCnt 3, row 2 starts at element 6.
                ordExt = j * xCnt;

                // Combines the block index and the row into one chat index: idx 2, xCnt 3, j 1
                // gives 7.
                int nnn = idx * xCnt + j;
                chat.SetXIndex(nnn);
                chat.SetXIndex(nnn, yData[j]);

                for (int k = 0; k < xCnt; k++)
                {
                    // Positions past the end of zData give 0, so a short matrix pads the end of
                    // the chart line with zeros and is never read out of range.
                    if (zData.Length <= ordExt + k)
                    {
                        tmp[k] = 0;
                    }
                    else
                    {
                        tmp[k] = zData[ordExt + k];
                    }
                    
                }
                // The same tmp buffer is refilled for every row. The redraw flag is true only for
                // the last two rows: with yCnt 5, rows 3 and 4.
                chat.SetValue(tmp, yData[j], (j >= yCnt - 2));
            }
        }

        /// <summary>
        /// Reads the newest block as a rowCount by colCount grid and sends each row to SetValue.
        /// </summary>
        private void SetStrengMapMartixValue(ThreeDChat chat)
        {
            Signal signal = chat.ChatSignal;

            if (signal == null)
            {
                return;
            }

            // Missing row or column parameters read as 0, so the read asks for no values and the
            // row loop does not run.
            int blockIndex = signal.GetBufferMaxBlockIndex();

            int rowCount = GetParamValue( signal,
                "SoundMapRowCount");

            int colCount = GetParamValue(signal,
                "SoundMapColumnCount");

            float[] yData = null;
            float[] xData = null;
            // A result of 0 from the read means no data, and the chat is left unchanged.
            if (signal.ReadBlockDataFromFile(
                blockIndex, 0, rowCount * colCount, ref yData, ref xData) == 0)
            {
                return;
            }

            float[] xForStorage;
            float[] yForStorage;
            for (int r = 0; r < rowCount; r++)
            {
                xForStorage = new float[colCount];
                yForStorage = new float[colCount];

                for (int c = 0; c < colCount; c++)
                {
                    int idx = r * colCount;

                    // The row values go into xForStorage and are passed to SetValue as its data.
                    // With colCount 4, row 1 takes yData[4..7].
                    xForStorage[c] = yData[idx + c];
                    // Column positions 0, 1, 2, … act as the x axis of the row.
                    yForStorage[c] = c;
                }

                // Only the last two rows ask for a redraw, so a three-row map redraws on rows 1
                // and 2.
                SetValue(chat, r, xForStorage, yForStorage, signal, (r >= rowCount - 2));
            }


        }

        // 读取信号的整型参数值，读取失败时返回0
        private int GetParamValue(Signal s, string key)
        {

            object value = null;

            if (!s.GetParamValue(key, null, out value))
            {
                return 0;
            };

            // Unboxing with (int) needs a boxed int; a value of any other type throws
            // InvalidCastException.
            return (int)value; 
        }

        #region public mothed
        /// <summary>
        /// Only marks that a refresh is needed when the changed signal belongs to one of this
        /// view's chats; the drawing waits for the next RefreshChat.
        /// </summary>
        public void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            ThreeDChat three = controls.Find(bz => bz.ChatSignal == args.datachangesignal);
            if (three != null)
            {
                m_bRefresChat = true;
            }
        }

        /// <summary>
        /// Does nothing while frozen or while no change is pending. The pending flag is cleared
        /// only after every chat has been processed.
        /// </summary>
        public override void RefreshChat()
        {
            if (m_bFreeze)
            {
                return;
            }

            if (!m_bRefresChat)
            {
                return;
            }

            // The count is taken once, and the guard below skips indices that disappear if the
            // list shrinks during the loop.
            int count = controls.Count;

            for(int j=0;j< count;j++)
            {
                if (controls.Count <= j)
                {
                    continue;
                }

                ThreeDChat chat = controls[j];

                Signal signal = chat.ChatSignal;

                int type = signal.GetSignalType();

                // Types 51 and 110 take the matrix path and type 111 takes the sound-map path.
                // Every other type is drawn as block spectra.
                if (type == 51 || type == 110)
                {
                    SetRainFlow_AcstMatrixValue(chat);
                }
                else if (type == 111)
                {
                    SetStrengMapMartixValue(chat);
                }
                else
                {
                    Signal speed = signal.AssicateSignal;

                    // A time range of blocks is read only when there is an associated signal and a
                    // self-defined y range. Otherwise only the newest buffered block is shown.
                    if (speed != null && m_IsYSelfDefine)
                    {
                        // Turns the start and end times into an inclusive range of block indices,
                        // using the last instant index as the count.
                        int total = signal.GetInstantCount() - 1;

                        int index = speed.GetBlockDataIndex(total, m_StartTime);

                        int msCount = speed.GetBlockDataIndex(total, m_EndTime);

                        float[] yData = null;
                        float[] xData = null;

                        for (int r = index; r <= msCount; r++)
                        {
                            // Blocks that fail to read are skipped, and the rest of the range is
                            // still drawn.
                            if (speed.ReadBlockDataFromFile(
                                r, 0, signal.GetMaxScreenSize(), ref yData, ref xData) == 0)
                            {
                                continue;
                            }

                            // The flag passed is true when y holds two values per x point.
                            yData = ProcessComplexData(yData.Length == 2 * xData.Length, yData);

                            // The redraw flag turns on for the last two blocks of the range, from
                            // msCount − 1 onward.
                            SetValue(chat, r, yData, xData, signal, (r >= msCount - 1));
                        }
                    }
                    else
                    {
                        int blockIndex = signal.GetBufferMaxBlockIndex();

                        float[] yData = null;
                        float[] xData = null;

                        if (signal.ReadBlockDataFromBuffer(
                            blockIndex, 0, signal.GetMaxScreenSize(), ref yData, ref xData) == 0)
                        {
                            // A failed buffer read returns at once, which skips the remaining
                            // chats and leaves the pending flag set, so the next call tries again.
                            return;
                        }

                        float[] values = ProcessComplexData(yData.Length == 2 * xData.Length, yData);

                        SetValue(chat, blockIndex, values, xData, signal, true);
                    }
                }
            }
            m_bRefresChat = false;
        }

        /// <summary>
        /// Empties every chat signal's buffer and marks the view for refresh, so the next
        /// RefreshChat redraws from the reset buffers.
        /// </summary>
        public void ReSetSignalBuffer()
        {
            Signal s;

            m_bRefresChat = true;

            for (int i = 0; i < controls.Count; i++)
            {
                s = controls[i].ChatSignal;
                if (s != null)
                {
                    s.ResetBuffer();
                }
            }
        }

        #endregion

        #region 内部函数
        /// <summary>
        /// Adds one row to the chat at index idx. Its axis value is the block time by default, the
        /// current order value for order signals, or the speed at that time when a speed signal is
        /// used.
        /// </summary>
        private void SetValue(ThreeDChat chat, int idx, float[] data, float[] xData, Signal s,
            bool isNeedRefreshChat)
        {
            // The chat's frequency list is replaced only when its length differs from this row's x
            // data.
            if (chat.AllFreqs.Count != xData.Length)
            {
                chat.AllFreqs = xData.ToList();
            }

            // If the chat rejects the index, nothing else is set.
            if (!chat.SetXIndex(idx))
            {
                return;
            }

            // The block time is both the default row value and the lookup key for speed.
            float commTime = s.GetBlockDataTime(idx);
            float value = commTime;

            if (IsOrderSignal(chat.ChatSignal))
            {
                object currCavi;
                if (s.GetParamValue("ORDER_CURRENTCANV", null, out currCavi))
                {
                    value = (float)currCavi;
                }
            }
            else if (!time && speedSignal != null)
            {
                int index = speedSignal.GetDataIndex();

                if (speedSignal.IsStatSerial())
                {
                    // Speed statistics are read in a window from 3 s before to 3 s after the block
                    // time.
                    float minTime = commTime - 3f;
                    float maxTime = commTime + 3f;

                    float[] speed = null;
                    float[] timeData = null;
                    List<float[]> zData = null;

                    if (m_isAnalysisChat)
                    {
                        float rate = speedSignal.GetSampleRate();
                        // The file read takes sample indices: at rate 10 and time 5, that is
                        // samples 20 to 80, a count of 61.
                        long startIdx = (long)(minTime * rate);
                        long endIdx = (long)(maxTime * rate);
                        long idxCount = endIdx - startIdx + 1;

                        speedSignal.ReadStatDataFromFile(
                            index, startIdx, idxCount, out speed, out timeData, out zData);
                    }
                    else
                    {
                        speedSignal.ReadStatDataFromBuffer(
                            index, minTime, maxTime, out speed, out timeData, out zData);
                    }

                    // With no time points, the row is dropped.
                    if (timeData == null || timeData.Count() == 0)
                    {
                        return;
                    }

                    bool found = false;
                    // Takes the speed of the first interval that brackets the block time. If no
                    // interval brackets it, the last speed value is used.
                    for (int i = 0; i < timeData.Count() - 1; i++)
                    {
                        if (timeData[i] <= commTime && timeData[i + 1] >= commTime)
                        {
                            found = true;
                            value = speed[i];
                            break;
                        }
                    }

                    if (!found)
                    {
                        value = speed[speed.Length - 1];
                    }
                }
                else
                {
                    // For a plain series, a single sample is read at the sample index of the block
                    // time.
                    long startIdx = (long)(speedSignal.GetSampleRate() * commTime);

                    float[] speedData = null;
                    float[] timeData = null;

                    if (m_isAnalysisChat)
                    {
                        speedSignal.ReadSerialDataFromFile(
                            index, startIdx, 1L, ref speedData, ref timeData, false);
                    }
                    else
                    {
                        speedSignal.ReadSerialDataFromBuffer(
                            index, startIdx, 1L, ref speedData, ref timeData, false);
                    }

                    if (speedData.Length <= 0)
                    {
                        return;
                    }

                    value = speedData[0];
                }

                // 转速单位为Hz时换算为rpm
                if (!ZalneBex.AlgoUtil.IsSpeed(speedSignal) && s.GetSignalType() != 39)
                {
                    // For example, 25 becomes 1500.
                    value *= 60f;
                }
            }

            // Spectrum types 11 and 12 pass their FFT spectrum type on to the chat.
            if (s.GetSignalType() == 11 || s.GetSignalType() == 12)
            {
                FFTSignal fftSignal = s as FFTSignal;
                if (fftSignal != null)
                {
                    chat.SpectrumType = fftSignal.GetFFTAttri().m_FFTAlgParam.m_nSpectrumType;
                }
            }

            int chatType = s.GetSignalType();

            int xCount = 1;

            float orderResolution = 0f;

            if (chatType == 39)
            {
                //设置最大阶次     高次图显示的最大阶次
                object obj;
                if (s.GetParamValue("ORDER_UPLIMIT", null, out obj))
                {
                    xCount = (int)obj;
                }

                if (s.GetParamValue("ORDER_RESOLUTION", null, out obj))
                {
                    // The resolution parameter is a divisor: 4 gives an order step of 0.25.
                    orderResolution = 1f / (int)obj;
                }
            }

            chat.SelectSignalType = chatType;

            if (chatType == 39)
            {
                chat.OrderUpLimit = xCount;
                chat.OrderOffset = orderResolution;
            }

            chat.SetXUnit(s.GetXUnit());
            chat.SetZUnit(s.GetUnit());
            // Tags the row with its computed value, which then becomes the row's coordinate in
            // SetValue below.
            chat.SetXIndex(idx, value);

            chat.SetValue(data, value, isNeedRefreshChat);

            data = null;
        }
        #endregion
    }
}
