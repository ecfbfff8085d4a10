/*
 * Displays selected signal lines and, once a reversal time is set, splits each selected line at
 * that time and fits upper, middle and lower lines to both halves. ChangeSelectLine toggles a line
 * on or off, sends the matching add or delete command to the chat and keeps m_lstSlopeResult in
 * step. SetReversalTime snaps the requested time to a sample, and CalResult reads each line's
 * preview window through GetData and stores the SlopeHelper output in that line's SlopeResult.
 * During painting the chat draws every line, whose SlopeDrawLine calls back into IsReversal,
 * GetIPOS and GetResult, and then the fitted lines are overlaid. m_Reversal gates all reversal
 * work; passing 0 to SetReversalTime or changing the time area turns it off, and the layout stores
 * the flags and signal identities and recomputes the results on load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Display;
using Algorithm;
using System.Drawing;
using ObdeVio;
using System.Windows.Forms;
using System.Xml;

namespace ViewControl
{
    public class SlopeControl:BaseControl
    {
        #region 数据
        /// <summary>
        /// 转换值
        /// </summary>
        private Single m_ReversalTime;
        /// <summary>
        /// Set only by SetReversalTime with an accepted non-zero time or by LoadLayOut; while it is
        /// false, CalResult, DrawIncludeAndCenterLines and the slope draw lines skip all reversal
        /// work. m_ReversalTime above holds the time snapped to a sample, and is 0 after a reset.
        /// </summary>
        private Boolean m_Reversal;

        //存储选中的数据。
        private List<SlopeResult> m_lstSlopeResult;
        /// <summary>
        /// Element names shared by SaveLayOut and LoadLayOut; a saved layout is read back only
        /// under these same names.
        /// </summary>
        private const string XML_SLOPERESULTS = "SlopeResults";
        private const string XML_SLOPERESULT = "SlopeResult";
        private const string XML_REVERSALTIME = "ReversalTime";
        private const string XML_ISREVERSAL = "IsReversal";
        #endregion

        public SlopeControl()
        {
            // The result list starts empty and is not set to null anywhere in this class, so the
            // Count checks elsewhere are enough to guard it.
            m_lstSlopeResult = new List<SlopeResult>();
        }

        
        /// <summary>
        /// Toggles one signal line: if its serial number is already among the selected serials the
        /// line is deleted, otherwise it is added. The chat is told through a single command
        /// carrying either AddLineInfo or the SignalInfo.
        /// </summary>
        public override void ChangeSelectLine(SignalInfo signalInfo)
        {
            // Without a signal query no signal can be looked up, so selection changes are ignored.
            if (this.m_SignalQuery == null)
            {
                return;
            }

            Signal signal = m_SignalQuery.FindSignal(signalInfo.RunSerialNumber, signalInfo.SignalType, signalInfo.SerialNumber);

            int wParam = (int)CmdCreateModule.ADDANALYSISLINEINFO;
            // The toggle test compares only SerialNumber, while AddLine and RemoveLine match on
            // both RunSerialNumber and SerialNumber.
            Boolean bExist = Array.Exists<string>(this.m_SelSignalSerial, F=>F==signalInfo.SerialNumber);
            if (bExist)
            {
                wParam = (int)CmdCreateModule.DELANALYSISLINEINFO;
            }

            Object info;
            if (wParam == (int)CmdCreateModule.ADDANALYSISLINEINFO)
            {
                AddLineInfo lineinfo;
                // When the add info cannot be built, for example because the signal was not found,
                // the method returns before touching the result list or sending any command.
                if(!this.GetAddLineInfo(signal,signalInfo.RunSerialNumber,signalInfo.RunName,out lineinfo))
                {
                    return;
                }
                info = lineinfo;
                AddLine(signalInfo);
            }
            else
            {
                info = signalInfo;
                RemoveLine(signalInfo);
            }

            // The list is updated before this command. CalResult(false) then computes only the
            // entries that still lack data, which is how a newly added line gets its halves when a
            // reversal is already in effect.
            ExtFun.SendCmd(this.m_Chat, wParam, info);
            CalResult(false);
            this.Invalidate();
        }

        /// <summary>
        /// 添加线。
        /// </summary>
        /// <param name="info"></param>
        private void AddLine(SignalInfo info)
        {
            // Any entry for the same run and signal is removed first, so a signal appears at most
            // once and a re-added signal moves to the end. Order matters because GetReversalTime
            // snaps against the first entry.
            SlopeResult one = (from s in this.m_lstSlopeResult where s.m_SignalInfo.RunSerialNumber == info.RunSerialNumber && s.m_SignalInfo.SerialNumber == info.SerialNumber select s).FirstOrDefault();
            if (one != null)
            {
                m_lstSlopeResult.Remove(one);
            }

            // The new entry starts with empty arrays from its constructor, so it is not drawn
            // until CalResult fills it.
            m_lstSlopeResult.Add(new SlopeResult() { m_SignalInfo = info });
        }

        /// <summary>
        /// 删除线。
        /// </summary>
        /// <param name="info"></param>
        private void RemoveLine(SignalInfo info)
        {
            // Removes only the first match; when nothing matches the list is unchanged.
            SlopeResult one = (from s in this.m_lstSlopeResult where s.m_SignalInfo.RunSerialNumber == info.RunSerialNumber && s.m_SignalInfo.SerialNumber == info.SerialNumber select s).FirstOrDefault();
            if (one != null)
            {
                m_lstSlopeResult.Remove(one);
            }
        }

        /// <summary>
        /// 获取添加线的相关信息。
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="strRunSerialNumber"></param>
        /// <param name="strRunName"></param>
        /// <param name="lineinfo"></param>
        /// <returns></returns>
        private Boolean GetAddLineInfo(Signal signal,string strRunSerialNumber,string strRunName,out AddLineInfo lineinfo)
        {
            // lineinfo stays null on the early false return.
            lineinfo = null;
            if (signal == null)
            {
                return false;
            }

            // The agent gets the query's read limit and freeze state when a query exists, then the
            // preview, signal, run identity and digit settings. GetLineCondition turns all of that
            // into the AddLineInfo sent to the chat.
            LineAgent lineAgent = new LineAgent();
            if (this.m_Query != null)
            {
                lineAgent.m_nGetSerialDataFromFileCount = this.m_Query.GetShowSerialReadRealDataMaxCount();
                lineAgent.m_bFreeze = this.m_Query.IsFreeze();
            }

            lineAgent.InitTimeSerialInfo(this.m_DataPreView, signal, this.m_IsAnalysis);
            lineAgent.m_strYRunSerialNumber = strRunSerialNumber;
            lineAgent.m_strYRunName = strRunName;
            lineAgent.m_YSignal = signal;
            lineAgent.SetXYDigit(Condition.m_sDigitX, Condition.m_sDigitY);

            if( !lineAgent.GetLineCondition(out lineinfo))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 是否反转
        /// </summary>
        /// <returns></returns>
        public Boolean IsReversal()
        {
            return this.m_Reversal;
        }

        /// <summary>
        /// Accepts only times above zero and strictly inside the preview time area. With an area
        /// from 2 to 5, both 2 and 5 are rejected and 3.7 passes; without a preview every time is
        /// rejected.
        /// </summary>
        private Boolean IsRightReversalTime(Single userSetReversalTime)
        {
            Boolean bRigthTime = false;
            if (this.m_DataPreView != null)
            {
                double startTime, endTime;
                PreviewInfo info = this.m_DataPreView.GetTimeArea();
                startTime = info.StartTime;
                endTime = info.EndTime;
                if (userSetReversalTime > 0 && userSetReversalTime > startTime && userSetReversalTime < endTime)
                {
                    bRigthTime = true;
                }
            }

            return bRigthTime;
        }

        /// <summary>
        /// 设置反转时间
        /// </summary>
        /// <param name="userSetReversalTime">0代表重置</param>
        /// <returns></returns>
        public Boolean SetReversalTime(Single userSetReversalTime)
        {
            // Returns whether the requested time was accepted: always true for 0, which resets
            // reversal, and otherwise the result of IsRightReversalTime.
            Boolean bRigthTime = false;
            if (userSetReversalTime == 0)
            {
                bRigthTime = true;
                m_ReversalTime = 0;
                m_Reversal = false;

                // A reset re-enables the cursor menu items that an active reversal disables.
                SetCursorEnable(true);
                this.Invalidate();
            }
            else
            {
                bRigthTime = IsRightReversalTime(userSetReversalTime);
                if (bRigthTime)
                {
                    // The accepted time is moved to the nearest sample time of the first selected
                    // line.
                    Single value = this.GetReversalTime(userSetReversalTime);
                    // If the snapped time equals the current one, nothing is recomputed or
                    // redrawn, yet the method still returns true.
                    if (this.m_ReversalTime != value)
                    {
                        this.m_ReversalTime = value;
                        m_Reversal = true;

                        // Forced so that every entry is recomputed, since all cached halves were
                        // split at the old time. CalResult reads m_Reversal, so the flag must be
                        // set first.
                        CalResult(true);
                        // While reversal is active the cursor menu items are disabled and cursor
                        // type 0 is sent to the chat; LoadLayOut repeats these two calls for a
                        // loaded reversal.
                        SetCursorEnable(false);
                        SetCursorType(0);                        

                        this.Invalidate();
                    }
                }
            }

            return bRigthTime;
        }

        #region 菜单的处理。
        /// <summary>
        /// 设置光标的使能
        /// </summary>
        /// <param name="isEnable"></param>
        private void SetCursorEnable(Boolean isEnable)
        {
            // Only the drop-down items of the first top-level menu item are changed. A missing or
            // empty menu, or a first item without a drop-down, leaves everything as is.
            if ((this.m_ViewPopMenu == null) || (this.m_ViewPopMenu.Items == null) || (this.m_ViewPopMenu.Items.Count == 0))
            {
                return;
            }

            ToolStripMenuItem pMenu = this.m_ViewPopMenu.Items[0] as ToolStripMenuItem;
            if (pMenu == null || pMenu.DropDownItems.Count == 0)
            {
                return;
            }

            foreach (ToolStripMenuItem item in pMenu.DropDownItems)
            {
                item.Enabled = isEnable;
            }
        }

        /// <summary>
        /// 设置光标的样式。
        /// </summary>
        /// <param name="cursorType">光标ID。</param>
        private void SetCursorType(int cursorType)
        {            
            // The cursor type is applied by the chat through a command, not set on this control.
            ExtFun.SendCmd(this.m_Chat, (Int32)CmdSlopeStyle.CURSORTYPE, cursorType);            
        }
        #endregion

        #region 计算结果数据
        /// <summary>
        /// 计算结果，用来实现画图元。
        /// </summary>
        private void CalResult(Boolean isForce)
        {
            // Nothing is computed while reversal is off or no line is selected; entries then keep
            // whatever arrays they already hold.
            if (!this.m_Reversal)
            {
                return;
            }

            if (this.m_lstSlopeResult.Count == 0)
            {
                return;
            }

            SlopeResult one;
            float[] YData, XData;
            Boolean bExist;
            SignalInfo info;
            float[] UpLine;
            float[] DownLine;
            float[] MiddleLine;
            float[] SourceXData, SourceYData;
            float[] ReversalYData,ReversalXData, ReversalUp,ReversalDown,ReversalMiddle;    
            Boolean bSuc;            

            Chat pChat = this.GetChat();
            // Results need the chat to be a CommonChat; any other chat leaves all entries
            // unchanged.
            if(!(pChat is CommonChat))
            {
                return;
            }
            CommonChat pCommonChat = pChat as CommonChat;
            pCommonChat.GetAllLineController();

            for (int i = 0; i < this.m_lstSlopeResult.Count; i++)
            {
                one = m_lstSlopeResult[i];
                // Without force, entries whose checked arrays all hold at least two values are
                // kept, so only new or failed entries are computed.
                if (!isForce)
                {
                    if (one.IsExistData())
                    {
                        continue;
                    }
                }

                // Clearing first means a failed read or fit leaves empty arrays, which IsExistData
                // rejects, so lines split at an earlier time are not drawn.
                one.Reset();

                info = one.m_SignalInfo;
                // GetData hands back its lstYData array in XData and its lstXData array in YData,
                // so the helper below receives lstXData first and lstYData second.
                bExist = GetData(info, out XData,out YData);
                if (bExist)
                {
                    // The helper splits the data at m_ReversalTime into a source half and a
                    // reversed half, each with three fitted lines. Start, center and end are
                    // written straight into the entry whether or not the fit succeeds.
                    bSuc = SlopeHelper.CalcSlopeDistanceByRMS(this.m_ReversalTime, YData, XData, out SourceXData, out SourceYData, out UpLine, out DownLine, out MiddleLine,
                        out ReversalXData, out ReversalYData, out ReversalUp, out ReversalDown, out ReversalMiddle, out one.m_Start, out one.m_Center, out one.m_End);

                    // Arrays are stored only when the fit succeeded and all six fitted lines have
                    // at least two points, matching what IsExistData and GetDrawData need.
                    if (bSuc && UpLine != null && DownLine != null && MiddleLine != null 
                        && ReversalUp != null && ReversalDown != null && ReversalMiddle != null
                        &&UpLine.Length >= 2 && DownLine.Length >= 2 && MiddleLine.Length >= 2
                        &&ReversalUp.Length >= 2 && ReversalDown.Length >= 2 && ReversalMiddle.Length >= 2)
                    {
                        one.m_SourceXData = SourceXData;
                        one.m_SourceYData = SourceYData;
                        one.m_SourceUpLine = UpLine;
                        one.m_SourceDownLine = DownLine;
                        one.m_SourceMiddleLine = MiddleLine;

                        one.m_ReverseXData = ReversalXData;
                        one.m_ReverseYData = ReversalYData;
                        
                        one.m_ReverseUpLine = ReversalUp;
                        one.m_ReverseDownLine = ReversalDown;
                        one.m_ReverseMiddleLine = ReversalMiddle;
                    }
                }
            }
        }

        /// <summary>
        /// 转为屏幕坐标。
        /// </summary>
        /// <param name="line"></param>
        /// <param name="XData"></param>
        /// <param name="YData"></param>
        /// <returns></returns>
        private Point[] GetIPOS(BaseLineController line,float[] XData,float[] YData)
        {
            Point[] points = new Point[0];
            // Maps each (x, y) pair through the line's X and Y pixel calculators. Null inputs,
            // arrays of different lengths or empty arrays give an empty array, never null.
            if (line != null && XData != null && YData != null && XData.Length == YData.Length && XData.Length > 0)
            {
                points = new Point[XData.Length];
                for (int i = 0; i < YData.Length; i++)
                {
                    points[i].X = line.GetPelsDataOffer().m_CalXPels.GetXAxisScreenPosition(XData[i]);
                    points[i].Y = line.GetPelsDataOffer().m_CalYPels.GetYAxisScreenPosition(YData[i]);
                }
            }

            return points;
        }

        /// <summary>
        /// 获取反转的时间。
        /// </summary>
        private Single GetReversalTime(Single userSetReversalTime)
        {
            // Falls back to the requested time when there are no selected lines, no readable data,
            // or no pair of neighbouring samples brackets the time.
            Single bestReversalTime = userSetReversalTime;
            if (this.m_lstSlopeResult != null && m_lstSlopeResult.Count > 0)
            {
                // Only the first selected line's samples are used, so every line is split at a
                // sample time of that line.
                SignalInfo info = this.m_lstSlopeResult[0].m_SignalInfo;
                float[] allYData;
                float[] allXData;
                Boolean bExist = GetData(info, out allYData, out allXData);

                if (bExist)
                {
                    // Finds the first pair with x[i] <= t <= x[i+1] and picks the nearer of the
                    // two. With samples 1.0, 1.5 and 2.0 and t = 1.3, the distances are 0.3 and
                    // 0.2, so 1.5 is chosen; the last index is skipped because it has no right
                    // neighbour.
                    for (int i = 0; i < allXData.Length; i++)
                    {
                        float tempLeft = allXData[i];
                        if (userSetReversalTime - tempLeft >= 0 && i != allXData.Length - 1)
                        {
                            float tempRight = allXData[i + 1];
                            if (tempRight - userSetReversalTime >= 0)
                            {
                                // On an exact tie the left sample wins.
                                if (userSetReversalTime - tempLeft > tempRight - userSetReversalTime)
                                {
                                    bestReversalTime = tempRight;
                                }
                                else
                                {
                                    bestReversalTime = tempLeft;
                                }
                                break;
                            }
                        }
                    }
                }
            }

            return bestReversalTime;
        }

        /// <summary>
        /// Reads the signal's samples for the preview time area and returns true only when the read
        /// returned at least one value. Both arrays stay null when the signal or the preview is
        /// missing.
        /// </summary>
        private Boolean GetData(SignalInfo signalInfo,out float[] lstYData,out float[] lstXData)
        {
            lstYData = null;
            lstXData = null;

            Signal signal = m_SignalQuery.FindSignal(signalInfo.RunSerialNumber, signalInfo.SignalType, signalInfo.SerialNumber);

            Boolean bExist = false;
            if (m_DataPreView != null && signal != null)
            {
                int instantIndex;
                double startTime, endTime;
                PreviewInfo info = m_DataPreView.GetTimeArea();
                instantIndex = info.InstantIndex;
                startTime = info.StartTime;
                endTime = info.EndTime;
                float freq = signal.GetSampleFreq();

                // Index and count come from time multiplied by sample rate, truncated: an area
                // from 2 s to 5 s at 1000 Hz reads 3000 values from index 2000.
                Int64 preBeginIndex = (Int64)(startTime * freq);
                Int64 preReadCount = (Int64)((endTime - startTime) * freq);

                Int64 count = 0;
                // Only data types 0 and 2 are read; any other type leaves count at 0, so the
                // method returns false.
                switch (signal.GetDataType())
                {
                    case 0: //时间序列
                        count = signal.ReadSerialDataFromFile(instantIndex, preBeginIndex, preReadCount, ref lstYData, ref lstXData, true);
                        break;
                    case 2: //统计量序列
                        List<float[]> statvalues = null;
                        count = signal.ReadStatDataFromFile(instantIndex, preBeginIndex, preReadCount, out lstYData, out lstXData, out statvalues);
                        break;
                }

                if (count > 0)
                {
                    bExist = true;
                }
            }

            return bExist;
        }
        #endregion

        #region 计算IPOS
        /// <summary>
        /// 计算
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="leftPoints">屏幕坐标</param>
        /// <param name="rightPoints">屏幕坐标</param>
        /// <returns></returns>
        public Boolean GetIPOS(Signal signal, out Point[] leftPoints, out Point[] rightPoints)
        {
            // Gives the screen points of the source half (left) and the reversed half (right) of
            // one signal, and returns true only when both are non-empty.
            Boolean bExist = false;
            leftPoints = null;
            rightPoints = null;
            if (signal != null)
            {
                BaseLineController lineController = this.FindBaseLineController(signal.GetSerialNumber());
                if (lineController != null)
                {
                    // The entry is matched by serial number only, so when the same serial exists
                    // in two runs the first entry in the list is used.
                    SlopeResult result = (from s in this.m_lstSlopeResult where s.m_SignalInfo.SerialNumber == signal.GetSerialNumber() select s).FirstOrDefault();
                    if (result != null)
                    {
                        // Time series go through the decimating path below; other types map every
                        // sample directly.
                        if (signal.GetDataType() == 0) //时间序列
                        {
                            leftPoints = GetTimeSerialLinePelsData(lineController, result.m_SourceXData, result.m_SourceYData);
                            rightPoints = GetTimeSerialLinePelsData(lineController, result.m_ReverseXData, result.m_ReverseYData);
                        }
                        else
                        {
                            leftPoints = GetIPOS(lineController, result.m_SourceXData, result.m_SourceYData);
                            rightPoints = GetIPOS(lineController, result.m_ReverseXData, result.m_ReverseYData);
                        }

                        if (leftPoints != null && leftPoints.Length > 0 && rightPoints != null && rightPoints.Length > 0)
                        {
                            bExist = true;
                        }
                    }
                }
            }

            return bExist;
        }

        /// <summary>
        /// 获取时间序列的线
        /// </summary>
        /// <param name="lineController"></param>
        /// <param name="xData"></param>
        /// <param name="yData"></param>
        private Point[] GetTimeSerialLinePelsData(BaseLineController lineController, float[] xData,float[] yData)
        {            
            // Turns one half of a time series into screen points, and returns an empty array when
            // the preview is missing or the arrays are empty or differ in length.
            List<Point> lstPoints = new List<Point>();
            if (this.m_DataPreView != null && yData != null && xData != null && yData.Length == xData.Length && yData.Length >0)
            {                
                //计算预览 起始点和个数
                double startTime, endTime;
                PreviewInfo info = this.m_DataPreView.GetTimeArea();
                startTime = info.StartTime;
                endTime = info.EndTime;

                Signal signal = lineController.GetOriginDataCondition().m_YAxisDataCondition.ChatSignal;
                float freq = signal.GetSampleFreq();
                // The threshold uses the number of samples in the whole preview area, not the
                // length of this half.
                Int64 preReadCount = (Int64)(freq * (endTime - startTime));
                Int64 count = yData.Length;

                double cur = xData[0];
                double dTime = cur;
                // X positions are rebuilt from the first sample time of this half plus sample
                // index times 1/freq, so each half is placed from its own start.
                float fInterval = 1.0f / freq;
                CalXPels calX = lineController.GetPelsDataOffer().m_CalXPels;
                CalYPels calY = lineController.GetPelsDataOffer().m_CalYPels;

                // Above 2000 preview samples, the half is reduced to a min point and a max point
                // per bucket. A half spanning the whole preview then gives about 4000 points,
                // whatever the sample count.
                if (preReadCount > 2 * 1000)
                {
                    DPOS max, min;
                    Int64 maxIndex = 0, minIndex = 0;
                    Int64 PixelLeft = 0;
                    Int64 PixelRight = 0;
                    // With 10000 preview samples the buckets are 5 samples wide, so a half of 4000
                    // samples yields 800 buckets and 1600 points.
                    double InternalPixel = (double)(preReadCount) / 2000;

                    // A half shorter than one bucket still yields one bucket covering all its
                    // samples.
                    int n = (int)(count / InternalPixel);
                    if (n == 0)
                    {
                        n = 1;
                    }

                    for (int j = 0; j < n; ++j)
                    {                        
                        // Bucket j spans indices j*size through (j+1)*size inclusive, so
                        // neighbouring buckets share their edge sample; the last index is clamped
                        // to the end of the array.
                        PixelLeft = (int)(j * InternalPixel);
                        PixelRight = (int)((j + 1) * InternalPixel);
                        if (PixelRight >= (count - 1))
                        {
                            PixelRight = count - 1;
                        }

                        dTime = cur + fInterval * PixelLeft;

                        // Both extremes start at the bucket's first sample, and dTime advances by
                        // one sample interval per index, giving each extreme its own time.
                        max.x = dTime;
                        max.y = yData[PixelLeft];
                        min.x = dTime;
                        min.y = yData[PixelLeft];
                        maxIndex = PixelLeft;
                        minIndex = PixelLeft;

                        for (long i = PixelLeft; i <= PixelRight; i++)
                        {
                            if (yData[i] > max.y)
                            {
                                max.x = dTime;
                                max.y = yData[i];
                                maxIndex = i;
                            }
                            if (yData[i] < min.y)
                            {
                                min.x = dTime;
                                min.y = yData[i];
                                minIndex = i;
                            }

                            dTime += fInterval;
                        }


                        // The two points are added in sample order, so the drawn polyline keeps
                        // moving forward in time inside each bucket.
                        if (minIndex > maxIndex)
                        {
                            lstPoints.Add(new Point()
                            {
                                X = calX.GetXAxisScreenPosition(max.x),
                                Y = calY.GetYAxisScreenPosition(max.y)
                            });

                            lstPoints.Add(new Point()
                            {
                                X = calX.GetXAxisScreenPosition(min.x),
                                Y = calY.GetYAxisScreenPosition(min.y)
                            });
                        }
                        else
                        {
                            lstPoints.Add(new Point()
                            {
                                X = calX.GetXAxisScreenPosition(min.x),
                                Y = calY.GetYAxisScreenPosition(min.y)
                            });

                            lstPoints.Add(new Point()
                            {
                                X = calX.GetXAxisScreenPosition(max.x),
                                Y = calY.GetYAxisScreenPosition(max.y)
                            });
                        }     
                    }
                }
                else
                {
                    // Short previews keep every sample and use the stored X values as they are.
                    for (Int64 i = 0; i < count; ++i)
                    {
                        lstPoints.Add(new Point()
                        {
                            X = calX.GetXAxisScreenPosition(xData[i]),
                            Y = calY.GetYAxisScreenPosition(yData[i])
                        });
                    }
                }
                
            }

            return lstPoints.ToArray();
        }

        /// <summary>
        /// 获取反转的时间。
        /// </summary>
        public Single GetReversalTime()
        {
            return this.m_ReversalTime;
        }
        #endregion

        #region 重写DHBaseControl的函数。
        /// <summary>
        /// 加载菜单。
        /// </summary>
        protected override void InitPopMenu()
        {
            // The menu and its Opening handler are set before the base call, and the cursor-type
            // menu is filled after it.
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Opening += new System.ComponentModel.CancelEventHandler(Menu_Opening);
            this.m_ViewPopMenu = menu;

            base.InitPopMenu();
            this.SetMenuForCursorType(ViewBuilder.CreateViewControlModule.COMMON_SLOPE.ID, SlopeCursor.CURSOR_TYPE);
        }
        #endregion

        #region 重写BaseControl的函数。
        /// <summary>
        /// 画波形图。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void BaseControl_Paint(Object sender, PaintEventArgs e)
        {
            // Drawing goes to the control's bitmap, clipped to the area being repainted. The
            // bitmap is copied to the screen only after the graphics object is disposed.
            CreateBitmap();
            Graphics g = Graphics.FromImage(this.ControlBitmap);
            g.IntersectClip(e.Graphics.Clip);
            if (this.m_Chat != null)
            {
                // The chat is told not to draw its back image before it draws every line.
                ExtFun.SendCmd(this.m_Chat, (Int32)CmdGlobalSet.DRAWBACKIMAGE,false );
                this.m_Chat.DrawAllLine(g);
            }
            
            // The fitted lines are drawn after the signal lines so they stay on top.
            this.DrawIncludeAndCenterLines(g);

            g.Dispose();
            CheckTitlePaint();
            DrawImage(e.Graphics);
            DrawRect(e.Graphics);
        }

        /// <summary>
        /// 画筛选点和中间点。
        /// </summary>
        /// <param name="g"></param>
        /// <returns></returns>
        private void DrawIncludeAndCenterLines( Graphics g)
        {
            // Returns with nothing drawn while reversal is off or the list is empty.
            if (!this.m_Reversal)
            {
                return;
            }
            if (this.m_lstSlopeResult.Count == 0)
            {
                return;
            }

            foreach (SlopeResult one in this.m_lstSlopeResult)
            {
                // Entries without computed arrays are skipped.
                if (!one.IsExistData())
                {
                    continue;
                }

                //控件和线控件
                BaseLineController lineController = this.FindBaseLineController(one.m_SignalInfo.SerialNumber);
                // A missing line controller ends the whole pass, so entries after it in the list
                // are not drawn this time.
                if (lineController == null)
                {
                    return;
                }

                GraphAttribute graph = lineController.GetGraphAttribute();

                Color drawLineColor = graph.GetLineColor();
                Pen DrawPen = new Pen(drawLineColor, graph.m_BoldLine);

                // The reversed half uses the complement of the line color with the same alpha; for
                // example (200, 50, 0) becomes (55, 205, 255). SlopeDrawLine uses the same rule
                // for the reversed data line.
                Color clrReverse = Color.FromArgb(drawLineColor.A, 255 - drawLineColor.R, 255 - drawLineColor.G, 255 - drawLineColor.B);
                Pen revesePen = new Pen(clrReverse,graph.m_BoldLine);

                // Each fitted line is drawn as a straight segment between its first and last
                // points, using the matching first and last X values.
                float[] drawData = this.GetDrawData(one.m_SourceXData);
                Point[] leftUp = this.GetIPOS(lineController, drawData, this.GetDrawData(one.m_SourceUpLine));
                Point[] leftMiddle = this.GetIPOS(lineController, drawData, this.GetDrawData(one.m_SourceMiddleLine));
                Point[] leftDown = this.GetIPOS(lineController, drawData, this.GetDrawData(one.m_SourceDownLine));

                drawData = this.GetDrawData(one.m_ReverseXData);
                Point[] rightUp = this.GetIPOS(lineController, drawData, this.GetDrawData(one.m_ReverseUpLine));
                Point[] rightMiddle = this.GetIPOS(lineController, drawData, this.GetDrawData(one.m_ReverseMiddleLine));
                Point[] rightDown = this.GetIPOS(lineController, drawData, this.GetDrawData(one.m_ReverseDownLine));

                g.DrawLines(DrawPen, leftUp);
                g.DrawLines(DrawPen, leftMiddle);
                g.DrawLines(DrawPen, leftDown);

                g.DrawLines(revesePen, rightUp);
                g.DrawLines(revesePen, rightMiddle);
                g.DrawLines(revesePen, rightDown);
                
                DrawPen.Dispose();
                DrawPen = null;

                revesePen.Dispose();
                revesePen = null;
            }
        }

        /// <summary>
        /// 再画数据。
        /// </summary>
        /// <param name="allDatas"></param>
        /// <returns></returns>
        private float[] GetDrawData(float[] allDatas)
        {
            // Returns the first and last values of the array; a null array or one with fewer than
            // two values gives {0, 0}.
            float[] yData = new float[2];
            if (allDatas != null && allDatas.Length >= 2)
            {
                yData[0] = allDatas[0];
                yData[1] = allDatas[allDatas.Length - 1];
            }

            return yData;
        }
        #endregion

        #region 得到图
        /// <summary>
        /// 找到一个我的线条控件
        /// </summary>
        /// <returns></returns>
        private BaseLineController FindBaseLineController(String signalSerialNum)
        {
            // Returns the first line controller whose Y-axis signal has this serial number, or
            // null when none matches or the chat is not a CommonChat.
            Chat pChat = this.GetChat();
            if (!(pChat is CommonChat))
            {
                return null;
            }
            BaseLineController controller = null;
            CommonChat pCommonChat = pChat as CommonChat;
            List<BaseLineController> List = pCommonChat.GetAllLineController();
            if (List != null)
            {
                foreach (BaseLineController one in List)
                {
                    if (one.GetOriginDataCondition().m_YAxisDataCondition.ChatSignal.GetSerialNumber() == signalSerialNum)
                    {
                        controller = one;
                        break;
                    }
                }
            }

            return controller;
        }
        #endregion

        #region 回去结果
        public void GetResult(Signal signal, out float start, out float end, out float center)
        {
            // All three outputs are 0 when no entry has the signal's serial number; otherwise they
            // come from that entry's last CalResult.
            start = 0;
            end = 0;
            center = 0;
            SlopeResult result = (from s in this.m_lstSlopeResult where s.m_SignalInfo.SerialNumber == signal.GetSerialNumber() select s).FirstOrDefault();
            if (result != null)
            {
                start = result.m_Start;
                end = result.m_End;
                center = result.m_Center;
            }
        }
        #endregion

        public override void SetTimeArea(PreviewInfo info)
        {
            // The reversal is cleared before the new area applies, because the reversal time and
            // the cached halves belong to the old area.
            this.SetReversalTime(0);
            this.FireResetParamter();
            base.SetTimeArea(info);
        }

        #region 读布局文件
        /// <summary>
        /// 保存布局
        /// </summary>
        /// <param name="element"></param>
        /// <param name="containerHeight"></param>
        /// <param name="containerWidth"></param>
        /// <param name="replaceInfo"></param>
        public override void SaveLayOut(XmlElement element, Int32 containerHeight, Int32 containerWidth, ReplaceOnlineSignalInfo replaceInfo)
        {
            // Only the flags and each entry's signal identity are saved; the computed arrays are
            // rebuilt by LoadLayOut.
            base.SaveLayOut(element, containerHeight, containerWidth,replaceInfo);
            ObdeVio.ExtFun.AddChild(element, XML_REVERSALTIME, this.m_ReversalTime);
            ObdeVio.ExtFun.AddChild(element, XML_ISREVERSAL, this.m_Reversal);

            XmlElement pSlopeResultsElement = element.OwnerDocument.CreateElement(XML_SLOPERESULTS);
            element.AppendChild(pSlopeResultsElement);
            for (int i = 0; i < this.m_lstSlopeResult.Count; i++)
            {
                XmlElement pSlopeResultElement = element.OwnerDocument.CreateElement(XML_SLOPERESULT);
                pSlopeResultsElement.AppendChild(pSlopeResultElement);

                SlopeResult result = m_lstSlopeResult[i];
                result.SaveLayOut(pSlopeResultElement);
            }
        }

        /// <summary>
        /// 布局
        /// </summary>
        /// <param name="node"></param>
        /// <param name="containerHeight"></param>
        /// <param name="containerWidth"></param>
        /// <returns></returns>
        public override Boolean LoadLayOut(XmlNode node, Int32 containerHeight, Int32 containerWidth)
        {
            Boolean bSuc = base.LoadLayOut(node, containerHeight, containerWidth);
            ObdeVio.ExtFun.GetValue(node, XML_REVERSALTIME, ref this.m_ReversalTime);
            ObdeVio.ExtFun.GetValue(node, XML_ISREVERSAL, ref this.m_Reversal);
            // A loaded active reversal disables the cursor menu and sends cursor type 0, as
            // SetReversalTime does.
            if (this.m_Reversal)
            {
                SetCursorEnable(false);
                SetCursorType(0);
            }

            XmlNode pSlopeResultsElement = node.SelectSingleNode(XML_SLOPERESULTS);
            if (pSlopeResultsElement != null)
            {
                XmlNodeList pList = pSlopeResultsElement.SelectNodes(XML_SLOPERESULT);
                if (pList != null && pList.Count > 0)
                {
                    for (int i = 0; i < pList.Count; i++)
                    {
                        XmlNode pSlopeResultElement = pList[i];
                        SlopeResult info = new SlopeResult();
                        info.LoadLayOut(pSlopeResultElement);
                        // Loaded entries are appended to the existing list, and each holds only
                        // its signal identity until CalResult runs.
                        this.m_lstSlopeResult.Add(info);
                    }
                }
            }

            // The forced recompute fills all loaded entries; they stay empty when reversal is off
            // or their data cannot be read.
            this.CalResult(true);
            return bSuc;
        }
        #endregion
    }
}
