/*
 * Computes a shock coefficient from the part of a source signal that lies between display cursors,
 * and publishes it on a ShockCoefSignal destination. When source data changes, UpdateDataSource
 * sends several queries to chat through one shared QueryCommand, runs CalData under a lock, then
 * writes the result and a digit count into the destination's attributes and fires its change
 * event. CalData chooses the two-cursor or the three-cursor formula by how many cursors there are.
 * LinkSourceSignal replaces all sources and destinations with one source and a newly created
 * destination.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Algorithm;
using Display;
namespace ProjectModel
{
    public class ShockCoefAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Answers every query made through queryCommand; it is never assigned here, so it must be
        /// set before UpdateDataSource runs.
        /// </summary>
        public Chat chat;
        /// <summary>
        /// One command object is reused for every query: the operate ID is set, Query is called,
        /// and m_wParam is read back before the next query overwrites it.
        /// </summary>
        protected QueryCommand queryCommand;
        /// <summary>
        /// Guards CalData only; the queries in UpdateDataSource run outside it.
        /// </summary>
        object locker;
        public ShockCoefAlgorithm()
        {
            locker = new object();
            queryCommand = new QueryCommand(18);

        }

        public override DHAlgorithm Clone(Group cloneParentGroup,PassParam passparam,string strDirectory,bool bNew)
        {
            // The base clone is cast back to this type, so the base must return a
            // ShockCoefAlgorithm instance.
            ShockCoefAlgorithm newalg = (ShockCoefAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            newalg.PrepareAlgModule(false, true);
            return newalg;
        }

        public override Signal CreateSignal(int type)
        {
            Signal newSignal = null;
            switch (type)
            {
                // Only type 802 creates a signal, with no input to copy a name or color from;
                // every other type returns null.
                case 802:
                    newSignal = CreateDumpSignal(null);
                    break;
                default:
                    break;
            }
            return newSignal;
        }

        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            XmlNode param_node = node.SelectSingleNode("ShockCoefParam");

            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);            
        }

        public override void SaveAlgorithm(XmlElement node)
        {
            XmlElement shockCoefParam_node = null;
            
            {
                // An empty ShockCoefParam element is written before the base data is saved.
                shockCoefParam_node = node.OwnerDocument.CreateElement("ShockCoefParam");
                node.AppendChild(shockCoefParam_node);
            }

            base.SaveAlgorithm(node);
        }

        protected override void InitAttriAndHeader(Signal signal)
        {
            ShockCoefSignal d = signal as ShockCoefSignal;
            // Base header setup is skipped for this algorithm's own signals and used for all other
            // signal types.
            if (d != null)
            {
                
            }
            else
                base.InitAttriAndHeader(signal);

        }

        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }

        public override void UpdateDataSource(Object sender, DataChangedEventArgs args)
        {
            // A change event with no signal is ignored.
            if (args == null || args.datachangesignal == null) return;

            try
            {
                if (true == IsNeedCal())
                {
                    if (!IsExistStatusOn()) return;

                    // Only a data type of 0 triggers a recalculation.
                    if (args.datachangesignal.GetDataType() != 0) return;
                    ShockCoefSignal newSignal = GetShockCoefSignal(802);
                    queryCommand.m_OperateID = 18;
                    chat.Query(queryCommand);
                    int nReanalysis = (int)queryCommand.m_wParam;
                    float fltResult = 0f;

                    // The coefficient is computed only when the query result is 2 or 9; any other
                    // value publishes -1 instead.
                    if (nReanalysis == 2 || nReanalysis == 9)
                    {
                        bool lockTaken = false;
                        try
                        {
                            System.Threading.Monitor.Enter(locker, ref lockTaken);
                            CalData(args.datachangesignal, out fltResult);
                        }
                        finally
                        {
                            if (lockTaken)
                                System.Threading.Monitor.Exit(locker);
                        }
                    }
                    else
                    {
                        fltResult = -1f;
                    }

                    // Query 21 supplies the number of digits stored with the result on the
                    // destination attribute.
                    queryCommand.m_OperateID = 21;
                    chat.Query(queryCommand);

                    // No null check is made here; if no destination matches type 802, the
                    // resulting exception goes to the empty catch below and nothing is published.
                    ShockCoefAttri attri = newSignal.GetDumpAttri();
                    attri.CalResult = fltResult;
                    attri.Digits = (int)queryCommand.m_wParam;


                    newSignal.FireDataChangedEvent(false);
                }
            }
            catch
            {
            }

        }


        void CalData(Signal signal, out float fltResult)
        {
            queryCommand.m_OperateID = 19;
            chat.Query(queryCommand);
            CURSOR cur = (CURSOR)queryCommand.m_wParam;
            Position pos;
            int iFirstPos = 0, iSecondPos = 0, iThirdPos = 0;

            // Exactly two cursors use the single-segment formula; fewer than two give 0; three or
            // more use only the first three cursor positions.
            if (cur.GetCursorCount() == 2)
            {
                float[] pDataBuffer = null;
                float[] pOtherBuffer = null;
                int nCount;

                queryCommand.m_OperateID = 34;
                chat.Query(queryCommand);
                pos = (Position)queryCommand.m_wParam;
                // Cursor positions are offsets on screen, so ScreenStartPos is added to turn them
                // into buffer indices. The upper index gets +1 so the right cursor's sample is
                // included. Example: cursors 30 and 10 with start 100 give 110 and 131, a read of
                // 21 samples.
                iFirstPos = (int)(Math.Min(cur.GetCursorPos(0), cur.GetCursorPos(1)) + pos.ScreenStartPos);
                iSecondPos = (int)(Math.Max(cur.GetCursorPos(0), cur.GetCursorPos(1)) + pos.ScreenStartPos) + 1;

                signal.ReadSerialDataFromBuffer(0, iFirstPos, iSecondPos - iFirstPos, ref pDataBuffer, ref pOtherBuffer, false);
                if (iSecondPos - iFirstPos < 0 || pDataBuffer.Length <= 0)
                {
                    fltResult = 0f;
                    return;
                }

                nCount = iSecondPos - iFirstPos;
                // The count is capped at the number of samples actually returned, so GetShockCoef
                // never reads past the buffer.
                if (nCount > pDataBuffer.Length)
                    nCount = pDataBuffer.Length;
                fltResult = GetShockCoef(nCount, pDataBuffer);
            }
            else if (cur.GetCursorCount() <= 2)
            {
                fltResult = 0f;
            }
            else
            {
                float[] pDataFirstBuffer = null;
                float[] pDataSecondBuffer = null;
                float[] pOtherFirstBuffer = null;
                float[] pOtherSecondBuffer = null;

                queryCommand.m_OperateID = 34;
                chat.Query(queryCommand);
                pos = (Position)queryCommand.m_wParam;
                // The three positions are sorted ascending, so cursor order on screen does not
                // matter.
                List<long> cursor = GetShort(cur.GetCursorPos(0), cur.GetCursorPos(1), cur.GetCursorPos(2));
                iFirstPos = (int)(cursor[0] + pos.ScreenStartPos);
                iSecondPos = (int)(cursor[1] + pos.ScreenStartPos);
                iThirdPos = (int)(cursor[2] + pos.ScreenStartPos) + 1;

                // The segments share the middle cursor: the first ends just before it and the
                // second starts at it. Only the second gets the +1, so the last cursor's sample is
                // included.
                signal.ReadSerialDataFromBuffer(0, iFirstPos, iSecondPos - iFirstPos, ref pDataFirstBuffer, ref pOtherFirstBuffer, false);
                signal.ReadSerialDataFromBuffer(0, iSecondPos, iThirdPos - iSecondPos, ref pDataSecondBuffer, ref pOtherSecondBuffer, false);

                if (pDataFirstBuffer.Length > 0 && pDataSecondBuffer.Length > 0)
                {
                    fltResult = GetShockCofeByThreeLine(pDataFirstBuffer, pDataSecondBuffer);
                }
                else
                {
                    fltResult = 0f;
                }
            }
        }


        List<long> GetShort(long val1, long val2, long val3)
        {
            List<long> arrTemp = new List<long>();
            arrTemp.Add(val1);
            arrTemp.Add(val2);
            arrTemp.Add(val3);
            arrTemp.Sort();
            return arrTemp;
        }


        /// <summary>
        /// Uses the largest absolute value over both segments, M, and each segment's smallest
        /// absolute value, m1 and m2. The result is 4M / (2M + m1 + m2). Example: first segment
        /// absolute values 1..4 and second 0..2 give M = 4, so 16 / (8 + 1 + 0) ≈ 1.78. Each array
        /// must hold at least one element.
        /// </summary>
        float GetShockCofeByThreeLine(float[] yValue1, float[] yValue2)
        {
            float FDC = 1f;
            float y_max = 0f, y_min = 0f, y2_max = 0f, y2_min = 0f;
            float tmpy = 0f, MaxValue = 0f;
            int nIndex = 0, nIndex2 = 0;

            y_max = y_min = Math.Abs(yValue1[0]);
            y2_max = y2_min = Math.Abs(yValue2[0]);

            for (nIndex = 0; nIndex < yValue1.Length; nIndex++)
            {
                tmpy = Math.Abs(yValue1[nIndex]);
                if (y_max < tmpy)
                {
                    y_max = tmpy;
                }
                if (y_min > tmpy)
                {
                    y_min = tmpy;
                }
            }

            for (nIndex2 = 0; nIndex2 < yValue2.Length; nIndex2++)
            {
                tmpy = Math.Abs(yValue2[nIndex2]);
                if (y2_max < tmpy)
                {
                    y2_max = tmpy;
                }
                if (y2_min > tmpy)
                {
                    y2_min = tmpy;
                }
            }

            if (y_max < y2_max)
            {
                MaxValue = y2_max;
            }
            else
            {
                MaxValue = y_max;
            }

            FDC = 4f * MaxValue / (2f * MaxValue + y_min + y2_min);
            return FDC;
        }


        /// <summary>
        /// Returns the peak absolute value divided by the mean of the peak and minimum absolute
        /// values. Example: [1, -3, 2] gives max 3, min 1, mean 2, result 1.5. The range is 1 to 2,
        /// reached when the minimum is 0. pdata must have at least nCount elements and nCount at
        /// least 1.
        /// </summary>
        public float GetShockCoef(int nCount, float[] pdata)
        {
            float fltY_Max, fltY_Min = 0, fltData, fltResult;
            int loopI;
            fltY_Max = Math.Abs(pdata[0]);
            fltY_Min = fltY_Max;
            loopI = 0;

            while (loopI < nCount)
            {
                fltData = Math.Abs(pdata[loopI]);

                if (fltY_Max < fltData)
                {
                    fltY_Max = fltData;
                }
                if (fltY_Min > fltData)
                {
                    fltY_Min = fltData;
                }
                loopI++;
            }

            fltResult = (fltY_Max + fltY_Min) / 2;

            // When both extremes are near zero, the divisor becomes 1, so the result equals the
            // tiny peak rather than dividing by nearly zero.
            if (fltResult < 1e-6f)
            {
                fltResult = 1f;
            }

            return fltY_Max / fltResult;
        }





        // 组添加信号时连接源信号，返回目标信号
        public override List<Signal> LinkSignal(params Signal[] sourceSignal)
        {
            // Only the first source signal is linked; any others are ignored.
            LinkSourceSignal(sourceSignal[0]);
            return DesSignals;
        }

        public Signal LinkSourceSignal(Signal sourcesignal)
        {
            Signal newSignal = null;
            if (sourcesignal == null)
                return newSignal;

            // Linking replaces state rather than adding to it: all old sources and destinations
            // are removed first.
            DeleteAllSourceSignal();
            DeleteAllDesSignal();
            AddSourceSignal(sourcesignal);
            // A destination is created only when none remain after the deletions above.
            if (DesSignals.Count == 0)
            {
                newSignal = CreateDumpSignal(sourcesignal);
            }
            newSignal.GetAttri().m_IsRealTime = true;
            newSignal.SetSignalStatus(0);
            if (!sourcesignal.IsSignalValid())
            {
                // An invalid source marks the first destination with validity 3.
                DesSignals[0].SetValid(3);
            }
            return newSignal;
        }

        protected ShockCoefSignal CreateDumpSignal(Signal inputSignal)
        {
            // A ShockCoefSignal built with no input keeps its default name and color; an input
            // signal supplies name, color and initial state.
            ShockCoefSignal ds = new ShockCoefSignal();

            if (null != inputSignal)
            {
                ds.ChangeSignalName(inputSignal.GetName());
                ds.SetColor(inputSignal.GetColor());
                ds.InitSignal(inputSignal);
            }

            InitAttriAndHeader(ds);
            InitSignal(ds);
            // Registering the signal as a destination lets GetShockCoefSignal find it when results
            // are published.
            AddDesSignal(ds);
            return ds;
        }



        ShockCoefSignal GetShockCoefSignal(int nType)
        {
            // Returns the first destination whose attribute signal type equals nType, or null if
            // there is none.
            Signal newSignal = DesSignals.Find(delegate (Signal F) { return (F is ShockCoefSignal && (F as ShockCoefSignal).GetDumpAttri().m_SignalType == nType); });

            return newSignal as ShockCoefSignal;

        }


        #region 输入信号接口

        /// <summary>
        /// 添加输入信号
        /// </summary>
        /// <param name="signal">信号引用</param>
        void AddStakeSourceSinal(Signal signal)
        {
            AddSourceSignal(signal);

            // After any change to the inputs, all parameter signal files are reset.
            AllParamSignalFileReset();
        }


        void DeleteStakeSourceSignal(Signal signal)
        {
            DeleteSourceSignal(signal);
            // As when adding, removing an input also resets all parameter signal files.
            AllParamSignalFileReset();
        }



        #endregion

    }
}
