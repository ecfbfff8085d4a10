/*
 * Builds and launches an export from the FFT view when a save menu item is clicked. It also routes
 * named parameter changes to the control's setters and supplies a long set of static internal
 * helpers that take plain object arguments, cast them to one concrete type and forward a single
 * call. The click handler first reads the menu item's Tag as the output type. Unless that type is
 * 5, it fills an ExportParam and an ExportUserSelTmpParam through numbered queries on m_Chat, each
 * of which leaves its answer in m_QueyCmd.m_wParam. The queries cover the preview time area, the
 * digit count, the signal list and the cursor range. Because every query overwrites the same
 * m_QueyCmd, each result must be read before the next query is sent.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Threading;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Display;
using Common;
using Algorithm;
using ExportData;

namespace ViewControl
{
    internal partial class FFTControl : BaseControl, ISignalInfoQuery
    {
        /// <summary>
        /// Every output type ends in Export.OutPut. For type 5 the two parameter objects are passed
        /// with only OutputType set.
        /// </summary>
        private void MenuItemClick_Save(object sender, EventArgs e)
        {
            // If the sender is not a ToolStripMenuItem, or its Tag is not a boxed int, the next
            // uses of menuItem1 throw.
            ToolStripMenuItem menuItem1 = sender as ToolStripMenuItem;
            ExportParam pExportParam = new ExportParam();
            ExportDataPlugin.ExportUserSelTmpParam muOutput = new ExportDataPlugin.ExportUserSelTmpParam();

            pExportParam.OutputType = (int)menuItem1.Tag;
            if (pExportParam.OutputType != 5)
            {
                // The return value of query 34 is not checked. Only a null Position result skips
                // the time-area fields, and they then keep their defaults.
                ExtFun.QueryCmd(m_Chat, m_QueyCmd, 34, null, null);
                Position position = (Position)m_QueyCmd.m_wParam;
                if (position != null)
                {
                    PreviewInfo prevInfo = m_DataPreView.GetTimeArea();
                    muOutput.m_nInstantIndex = prevInfo.InstantIndex;
                    muOutput.m_dbBeginTime = prevInfo.StartTime;
                    muOutput.m_dbEndTime = prevInfo.EndTime;
                    // The instant index and yellow-line position stored here are reused below to
                    // locate each signal's block, so this step must run before the signal loop.
                    muOutput.m_dbYellowLine = m_DataPreView.GetYellowLinePos();
                }

                int nDigitalCount = 3;
                if (ExtFun.QueryCmd(m_Chat, m_QueyCmd, 21, null, null))
                {
                    nDigitalCount = (int)m_QueyCmd.m_wParam;
                    // DigitalCount is only written when query 21 succeeds. Otherwise ExportParam
                    // keeps its own initial value.
                    pExportParam.DigitalCount = nDigitalCount;
                }

                if (ExtFun.QueryCmd(m_Chat, m_QueyCmd, 35, null, null))
                {
                    List<Signal> SaveList = m_QueyCmd.m_wParam as List<Signal>;
                    if (SaveList != null && CountSignals(SaveList) > 0)
                    {
                        for (int i = 0; i < SaveList.Count; i++)
                        {
                            Signal Sig = SaveList[i];
                            if (Sig == null)
                            {
                                continue;
                            }
                            // Each exported signal is relabelled in Hz and given a screen size
                            // derived from the analysis block size. For example, 1024 / 2.56 + 1 =
                            // 401, truncated to int.
                            Sig.SetUnit("Hz");
                            Sig.SetMaxScreenSize((int)(m_nAnalysisBlockSize / 2.56 + 1d));

                            // A block index of 0 means no block matches the selected instant and
                            // yellow line, so that signal is left unchanged.
                            int nBlockIndex = Sig.GetBlockDataIndex(muOutput.m_nInstantIndex, muOutput.m_dbYellowLine);
                            if (nBlockIndex == 0)
                            {
                                continue;
                            }

                            int nBlockSize = Sig.GetAnalysisBlockSize();
                            float[] ImArrayData = null;
                            float[] ReArrayData = null;
                            // The block at position 0 is read into real and imaginary arrays sized
                            // by the signal's analysis block size. A nonzero flag means data was
                            // read, and that data is then written back under nBlockIndex.
                            int nFlag = Sig.ReadBlockDataFromBuffer(0, 0, nBlockSize, ref ReArrayData, ref ImArrayData);
                            if (nFlag != 0)
                            {
                                Sig.SaveBlockDataToBuffer(nBlockIndex, nFlag, ReArrayData, ImArrayData, true, false);
                            }
                        }
                    }

                    // The list is attached even when it is null or empty, so the exporter receives
                    // whatever query 35 returned.
                    muOutput.m_SaveSignal = SaveList;

                    if (SaveList != null && CountSignals(SaveList) > 0)
                    {
                        ExtFun.QueryCmd(m_Chat, m_QueyCmd, 18, null, null);
                        // Only cursor type 2 restricts the export to a range. Any other type
                        // clears m_IsConsiderBlockDataTime.
                        if ((CURSOR_TYPE)m_QueyCmd.m_wParam == (CURSOR_TYPE)2)
                        {
                            ExtFun.QueryCmd(m_Chat, m_QueyCmd, 19, null, null);
                            CURSOR cursor = (CURSOR)m_QueyCmd.m_wParam;
                            int nStartPos = (int)cursor.GetCursorPos(0);
                            int nEndPos = (int)cursor.GetCursorPos(1);
                            // The two cursor positions are ordered so that the start is never
                            // greater than the end, whichever cursor is on the left.
                            int nMinPos = nStartPos > nEndPos ? nEndPos : nStartPos;
                            int nMaxPos = nStartPos > nEndPos ? nStartPos : nEndPos;
                            pExportParam.m_IsConsiderBlockDataTime = true;

                            float fltSampleFreq = SaveList[0].GetSampleFreq();
                            int nBlockSize = SaveList[0].GetAnalysisBlockSize();
                            // A position is converted by multiplying it by the spectral line
                            // spacing, sample frequency / block size, taken from the first signal
                            // in the list. For example, 2560 Hz / 1024 = 2.5, so positions 100 and
                            // 40 give a start of 100 and an end of 250.
                            pExportParam.m_BlockDataStartTime = fltSampleFreq / nBlockSize * nMinPos;
                            pExportParam.m_BlockDataEndTime = fltSampleFreq / nBlockSize * nMaxPos;
                        }
                        else
                        {
                            pExportParam.m_IsConsiderBlockDataTime = false;
                        }
                    }
                }
            }

            Export oExport = new Export();
            oExport.OutPut(pExportParam, muOutput, this, null);
        }

        /// <summary>
        /// Returns true when paramID matches a known key and the value was applied, and false for
        /// any other key. Each value is unboxed to exactly the type its setter takes, so a boxed
        /// value of a different numeric type throws InvalidCastException.
        /// </summary>
        public override bool SetParamValue(string paramID, Object value)
        {
            switch (paramID)
            {
                case ANALYSISBLOCKSIZE:
                    SetAnalysisBlockSize((int)value);
                    return true;
                case "WinType":
                    SetWindowType((Algorithm.WIN_TYPE)value);
                    return true;
                // The key is matched literally as "Overlop", so callers must use that spelling.
                case "Overlop":
                    SetOverlap((int)value);
                    return true;
                case "AvgType":
                    // AVERAGE_MODE_NONE turns averaging off and leaves the stored average type as
                    // it was. Any other mode turns averaging on before setting the type.
                    if (Algorithm.AVERAGE_TYPE.AVERAGE_MODE_NONE != (Algorithm.AVERAGE_TYPE)value)
                    {
                        SetCalAverage(true);
                        SetAverageType((Algorithm.AVERAGE_TYPE)value);
                    }
                    else
                    {
                        SetCalAverage(false);
                    }
                    return true;
                case "ExpValue":
                    SetExpValue((float)value);
                    return true;
                case "RegetData":
                    // No local state changes here. Command 138 is only sent on m_Chat.
                    ExtFun.SendCmd(m_Chat, 138, null, null);
                    return true;
            }
            return false;
        }

        /// <summary>
        /// SetStyle is protected on Control. Because this static method sits inside FFTControl, it
        /// can call SetStyle on any FFTControl passed in as object.
        /// </summary>
        static internal void SetControlStyle(object control, ControlStyles style, bool enabled)
        {
            ((FFTControl)control).SetStyle(style, enabled);
        }

        /// <summary>
        /// EventWaitHandle.Reset returns true when the event was put into the non-signalled state.
        /// </summary>
        static internal bool ResetEventHandle(object handle)
        {
            return ((EventWaitHandle)handle).Reset();
        }

        /// <summary>
        /// Close releases the handle, so the same object must not be waited on or reset afterwards.
        /// </summary>
        static internal void CloseWaitHandle(object handle)
        {
            ((WaitHandle)handle).Close();
        }

        /// <summary>
        /// Forwards to ExtFun.QueryCmd, which is the same call the save handler uses. The answer
        /// therefore arrives in the QueryCommand's m_wParam rather than in the return value.
        /// </summary>
        static internal bool QueryChatCommand(object chat, object queryCmd, int cmd, object wParam, object lParam)
        {
            return ExtFun.QueryCmd((Chat)chat, (QueryCommand)queryCmd, cmd, wParam, lParam);
        }

        static internal object GetSignalInfoSerialNumber(object signalInfo)
        {
            return ((SignalInfo)signalInfo).SerialNumber;
        }

        static internal float GetSignalSampleFreq(object signal)
        {
            return ((Signal)signal).GetSampleFreq();
        }

        static internal object GetControlChat(object control)
        {
            return ((CommonControl)control).GetChat();
        }

        static internal bool QueryChat(object chat, object queryCmd)
        {
            return ((Chat)chat).Query((QueryCommand)queryCmd);
        }

        static internal void DelayChatCommand(object chat, int cmd)
        {
            ((Chat)chat).DelayDealCmd(cmd);
        }

        static internal bool SendChatCommand(object chat, int cmd, object wParam, object lParam)
        {
            return ExtFun.SendCmd((Chat)chat, cmd, wParam, lParam);
        }

        /// <summary>
        /// Returns whatever WindowParam.Clone returns, typed as object, so callers must cast the
        /// result back themselves.
        /// </summary>
        static internal object CloneWindowParam(object windowParam)
        {
            return ((WindowParam)windowParam).Clone();
        }

        static internal void SetWindowAttribute(object addWindow, object windowParam, int size, float value)
        {
            ((AddWindow)addWindow).SetAttribute((WindowParam)windowParam, size, value);
        }

        static internal void SetAverageExpValue(object average, float value)
        {
            ((Average)average).SetExpValue(value);
        }

        static internal void ResetComplexAverage(object average)
        {
            ((ComplexAverage)average).ResetAverage();
        }

        static internal bool IsSignalRealTime(object signal)
        {
            return ((Signal)signal).IsRealTime();
        }

        static internal bool SetOverlapWrapInfo(object blockData, int first, int second, int third)
        {
            return ((OverlapBlockData)blockData).SetWrapInfo(first, second, third);
        }

        static internal void ClearComplexAverage(object average)
        {
            ((ComplexAverage)average).Clear();
        }

        static internal void ResetOverlapBlockData(object blockData)
        {
            ((OverlapBlockData)blockData).ReSet();
        }

        static internal void SetDataBlockBufferSize(object buffer, int blockSize, int blockCount)
        {
            ((DataBuffer)buffer).SetBlockBufferSize(blockSize, blockCount);
        }

        static internal void ResetDataBuffer(object buffer)
        {
            ((DataBuffer)buffer).Reset();
        }

        static internal bool HasDataBuffer(object buffer)
        {
            return ((DataBuffer)buffer).IsExistData();
        }

        /// <summary>
        /// Each of these count and clear helpers casts to one exact generic list type. A list of
        /// any other element type throws InvalidCastException.
        /// </summary>
        static internal int CountChatParams(object list)
        {
            return ((List<FFTChatParam>)list).Count;
        }

        static internal bool ReceiveOperateId(object chat, object command)
        {
            return ((Chat)chat).ReceiveOperateID((Command)command);
        }

        static internal void AddDataBufferBlock(object buffer, int position, int length, object dataRe, object dataIm, bool flag)
        {
            ((DataBuffer)buffer).AddBlockData(position, length, (float[])dataRe, (float[])dataIm, flag);
        }

        static internal int CountDataPositions(object list)
        {
            return ((List<DATAPOS>)list).Count;
        }

        static internal void ClearDataPositions(object list)
        {
            ((List<DATAPOS>)list).Clear();
        }

        /// <summary>
        /// Buffer.BlockCopy measures both offsets and the count in bytes, not elements. Copying 10
        /// floats therefore needs a count of 40, and both arrays must hold primitive element types.
        /// </summary>
        static internal void CopyBlockData(object source, int sourceOffset, object destination, int destinationOffset, int count)
        {
            Buffer.BlockCopy((Array)source, sourceOffset, (Array)destination, destinationOffset, count);
        }

        static internal void SetProcessPosCount(object processData, int index, long count)
        {
            ((ProcessData)processData).SetPosCount(index, count);
        }

        static internal void SetCalInfoData(object calInfo, object data)
        {
            ((CalInfo)calInfo).Data = (float[])data;
        }

        /// <summary>
        /// EventWaitHandle.Set signals the event and returns true on success. It is the counterpart
        /// of ResetEventHandle above.
        /// </summary>
        static internal bool SignalEventHandle(object handle)
        {
            return ((EventWaitHandle)handle).Set();
        }

        static internal void SetCalInfoInstantIndex(object calInfo, int index)
        {
            ((CalInfo)calInfo).InstantIndex = index;
        }

        static internal int GetSignalSampleBlockSize(object signal)
        {
            return ((Signal)signal).GetSampleBlockSize();
        }

        static internal double GetPreviewYellowLinePos(object previewInfo)
        {
            return ((PreviewInfo)previewInfo).YellowLinePos;
        }

        static internal void SetControlAnchorPoint(object control, int index, double value)
        {
            ((CommonControl)control).SetAnchorPoint(index, value);
        }

        static internal long GetSignalTotalDataCount(object signal)
        {
            return ((Signal)signal).GetTotalDataCount();
        }

        static internal bool GetFftAmple(object fft, object data)
        {
            return ((FFT)fft).GetAmple((float[])data);
        }

        /// <summary>
        /// Forwards straight to Spectrum.CalSpectrum. The data array is cast to float[], and the
        /// other arguments are passed through unchanged.
        /// </summary>
        static internal void CalculateSpectrum(int type, object data, int start, int length, float sampleFreq, int count)
        {
            Spectrum.CalSpectrum(type, (float[])data, start, length, sampleFreq, count);
        }

        static internal bool MoveDcData(object data, int length)
        {
            return CommonFunc.MoveDC((float[])data, length);
        }

        static internal bool ApplyWindowFunction(object addWindow, object data, int length)
        {
            return ((AddWindow)addWindow).window((float[])data, length);
        }

        static internal bool RunFft(object fft, int length, object data)
        {
            return ((FFT)fft).fft(length, (float[])data);
        }

        /// <summary>
        /// Static call with no instance, so no FFT object is needed to get the separate count.
        /// </summary>
        static internal int GetFftSeparateCount(float screenSize, int step, float sampleFreq)
        {
            return Algorithm.FFT.GetSeparateCount(screenSize, step, sampleFreq);
        }

        static internal void SetFftValueCount(object fft, int count, bool flag)
        {
            ((FFT)fft).SetGeZhiCount(count, flag);
        }

        static internal bool GetFftSpectrum(object fft, object spectrum)
        {
            return ((FFT)fft).GetSpec((fcomplex[])spectrum);
        }

        static internal object GetSignalRunSerialNumber(object signalInfo)
        {
            return ((SignalInfo)signalInfo).RunSerialNumber;
        }

        static internal int GetSignalType(object signalInfo)
        {
            return ((SignalInfo)signalInfo).SignalType;
        }

        /// <summary>
        /// The name and run name are cast to string, so null passes through the cast unchanged,
        /// while any non-string argument throws.
        /// </summary>
        static internal object LookupSignal(object finder, object name, int index, object runName)
        {
            return ((IFindSignal)finder).FindSignal((string)name, index, (string)runName);
        }

        static internal object GetSignalRunName(object signalInfo)
        {
            return ((SignalInfo)signalInfo).RunName;
        }

        /// <summary>
        /// Both arguments are cast to string, so the == operator compares text by value. Two nulls
        /// compare equal, and null never equals a non-null string.
        /// </summary>
        static internal bool IsSameString(object first, object second)
        {
            return (string)first == (string)second;
        }

        static internal void SetControlCursor(object control, CURSOR_TYPE cursorType)
        {
            ((BaseControl)control).SetProjectCursor(cursorType);
        }

        static internal bool HasControlFocus(object control)
        {
            return ((Control)control).ContainsFocus;
        }

        static internal bool GetCommonControlFocus(object control)
        {
            return ((CommonControl)control).ControlFocus;
        }

        /// <summary>
        /// The save handler calls this only after checking that the list is not null. Other callers
        /// passing null will get a NullReferenceException from Count.
        /// </summary>
        static internal int CountSignals(object list)
        {
            return ((List<Signal>)list).Count;
        }

        static internal bool IsMainControllerSampling(object controller)
        {
            return ((IMainController)controller).IsSampling();
        }

        static internal object GetSignalSerialNumber(object signal)
        {
            return ((Signal)signal).GetSerialNumber();
        }

        static internal bool IsSignalStatusOn(object signal)
        {
            return ((Signal)signal).IsSignalStatusON();
        }

        static internal void SetSignalInfoSerialNumber(object signalInfo, object serialNumber)
        {
            ((SignalInfo)signalInfo).SerialNumber = (string)serialNumber;
        }

        static internal Rectangle GetControlChartRect(object control)
        {
            return ((CommonControl)control).GetChartRect();
        }

        static internal void ClearChatParams(object list)
        {
            ((List<FFTChatParam>)list).Clear();
        }

        static internal void SaveFftAlgParam(object algParam, object element)
        {
            ((FFTAlgParam)algParam).SaveAlgParam((XmlElement)element);
        }

        static internal void SetXmlInnerText(object node, object text)
        {
            ((XmlNode)node).InnerText = (string)text;
        }

        /// <summary>
        /// Save and LoadAttri are reached through these casts, so the object passed in must be an
        /// FFTControl, not just any BaseControl.
        /// </summary>
        static internal void SaveControlState(object control, object element, object name, object replaceInfo, bool flag)
        {
            ((FFTControl)control).Save((XmlElement)element, (string)name, (ReplaceOnlineSignalInfo)replaceInfo, flag);
        }

        static internal void LoadControlAttributes(object control, object node, int first, int second)
        {
            ((FFTControl)control).LoadAttri((XmlNode)node, first, second);
        }

        /// <summary>
        /// Returns the live XmlNodeList of the node's children as an object.
        /// </summary>
        static internal object GetXmlChildNodes(object node)
        {
            return ((XmlNode)node).ChildNodes;
        }
    }
}
