/*
 * Shifts a source stock wave sideways by whole sample points and up or down by an amplitude, and
 * publishes the result on one StockMoveSignal target. LinkSourceSignal attaches the source and
 * creates the target. UpdateDataSource captures each new StockSourceSignal and redraws it through
 * MoveLine with the offsets built up so far. xOffset and yOffset persist between MoveLine calls,
 * so each move adds to the earlier ones. PrepareAlgModule, also run by Clone and PreModule, zeroes
 * both offsets and resets the targets. SetParam stores a copy of the wave parameters on the target
 * and sizes its analysis block from the pulse width.
 */
namespace Algorithm
{
    using System;
    using System.Linq;
    using System.Xml;

    public class MovingAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Cumulative horizontal shift as a signed sample count; MoveLine stores it already
        /// truncated to a whole number.
        /// </summary>
        private float xOffset;                                      //累计平移点数
        /// <summary>
        /// Running sum of every vertical move; each redraw adds it to every freshly read sample
        /// value.
        /// </summary>
        private float yOffset;                                      //累计平移振幅
        /// <summary>
        /// Set by UpdateDataSource through an "as" cast, so it is null for any other signal type,
        /// and MoveLine then returns at once.
        /// </summary>
        private StockSourceSignal sourceSignal;                     //源数据信号
        private int algType;                                        //算法分类
        private float eclipseTime;                                  //计算耗时
        private string algFuncID;                                   //算法功能编号
        private bool isReverseAlg;                                  //是否反向算法
        
        /// <summary>
        /// 构造函数
        /// </summary>
        public MovingAlgorithm()
        {
            base.m_AlgorithmType = StockWaveDefine.StockMoving_Algorithm;
            this.algType = 8;
            this.eclipseTime = 1f;

            this.algFuncID = "SWave_S_V_2017";
            base.m_AlgVersion = 1;                                   //版本 1.00

            SetReverseAlg(false);
        }

        /// <summary>
        /// 设置是否反向算法
        /// </summary>
        private void SetReverseAlg(bool isReverse)
        {
            isReverseAlg = isReverse;
        }

        /// <summary>
        /// 创建只有头部的信号
        /// </summary>
        /// <returns>信号</returns>
        public override Signal CreateSignal(int type)
        {
            // The type argument is not used; the target is created without an input signal, so
            // only this algorithm's own initialisation applies.
            return CreateSignal(null);
        }

        /// <summary>
        /// 信号初始化，继承基类
        /// </summary>
        /// <param name="signal">数据信号</param>
        protected override void InitAttriAndHeader(Signal signal)
        {
            if (signal == null)
            {
                return;
            }

            // Signals of any other type are silently skipped and never reach the base
            // initialisation.
            StockMoveSignal stockSignal = signal as StockMoveSignal;
            if (stockSignal == null)
            {
                return;
            }

            base.InitAttriAndHeader(signal);
        }

        /// <summary>
        /// 复制算法，继承基类
        /// </summary>
        /// <param name="cloneParentGroup">Group对象</param>
        /// <param name="passparam">算法参数</param>
        /// <param name="strDirectory">文件目录</param>
        /// <param name="bNew">是否新建</param>
        /// <returns>算法对象</returns>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            MovingAlgorithm algorithm = (MovingAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            // The copy starts unshifted, with zero offsets and reset targets, whatever the
            // original had built up.
            algorithm.PrepareAlgModule(false, true);
            return algorithm;
        }

        /// <summary>
        /// 从xml节点加载算法，继承基类
        /// </summary>
        /// <param name="node">节点</param>
        /// <param name="bNew">是否新建</param>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            XmlNode stockWaveParamNode = node.SelectSingleNode("StockWaveParam");
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        /// <summary>
        /// 保存算法至Xml节点，继承基类
        /// </summary>
        /// <param name="node">节点</param>
        public override void SaveAlgorithm(XmlElement node)
        {
            // An empty StockWaveParam child is appended before the base writes its own content
            // into the same node.
            XmlElement stockWaveParamNode = node.OwnerDocument.CreateElement("StockWaveParam");
            node.AppendChild(stockWaveParamNode);
            base.SaveAlgorithm(node);
        }
        
        /// <summary>
        /// 算法模块准备，继承基类
        /// </summary>
        /// <param name="bDelFileData">是否删除数据文件</param>
        /// <param name="bResetSignal">是否复位信号</param>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            // Offsets are cleared before the targets are reset, so the next MoveLine starts from
            // the unshifted wave.
            this.ResetParam();
            for (int i = 0; i < base.DesSignals.Count; i++)
            {
                StockMoveSignal stockSignal = base.DesSignals[i] as StockMoveSignal;
                stockSignal.Reset();
            }
            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }

        /// <summary>
        /// 数据信号更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            if (args == null)
            {
                return;
            }
            if (args.datachangesignal == null)
            {
                return;
            }
            this.sourceSignal = args.datachangesignal as StockSourceSignal;
            // A zero move redraws the new source data using the offsets already built up.
            this.MoveLine(0f, 0f);
        }

        /// <summary>
        /// 连接输入信号
        /// </summary>
        /// <param name="sourcesignal">源信号</param>
        /// <returns>目标信号</returns>
        public Signal LinkSourceSignal(Signal sourcesignal)
        {
            Signal desSignal = null;
            if (sourcesignal == null)
            {
                return desSignal;
            }
            // The new source replaces any earlier one, and a fresh target is created from it.
            DeleteAllSourceSignal();
            DeleteAllDesSignal();
            AddSourceSignal(sourcesignal);
            if (base.DesSignals.Count == 0)
            {
                desSignal = this.CreateSignal(sourcesignal);
            }
            desSignal.GetAttri().m_IsRealTime = true;
            desSignal.SetSignalStatus(0);
            if (!sourcesignal.IsSignalValid())
            {
                // An invalid source marks the first target with validity code 3.
                base.DesSignals[0].SetValid(3);
            }
            return desSignal;
        }

        /// <summary>
        /// 设置算法参数
        /// </summary>
        /// <param name="stockParam">算法参数</param>
        public void SetParam(StockWaveParam stockParam)
        {
            StockMoveSignal stockSignal = this.GetStockSignal(StockWaveDefine.StockMove_SignalType);
            if (stockSignal == null)
            {
                return;
            }
            stockSignal.GetStockWaveAttri().stockWaveParam = stockParam.Clone();
            // Example: PluaseWidth 50 and a sample frequency of 1000 give 50 * 2.4 / 1000 * 1000 =
            // 120 points; the int cast drops any fraction.
            stockSignal.SetAnalysisBlockSize((int)(stockParam.PluaseWidth * 2.4f / 1000f * stockSignal.GetSampleFreq()));
        }
        
        /// <summary>
        /// 线段平移
        /// </summary>
        /// <param name="xMovePosition">平移点数</param>
        /// <param name="yMovePosition">平移振幅</param>
        public void MoveLine(float xMovePosition, float yMovePosition)
        {
            float[] sourceArray = null;
            float[] destinationArray = null;
            if (sourceSignal == null)
            {
                return;
            }
            // Reads the whole block buffer; destinationArray supplies the values that get shifted,
            // and sourceArray is used only for its length.
            long readCount = sourceSignal.ReadBlockDataFromBuffer(0, 0, sourceSignal.GetBlockBufferBlockSize(), ref destinationArray, ref sourceArray);
            if (readCount <= 0L)
            {
                return;
            }
            StockMoveSignal stockSignal = this.GetStockSignal(StockWaveDefine.StockMove_SignalType);
            // The new total shift is truncated toward zero; for example, xOffset 3 plus a move of
            // 2.7 gives 5.
            int sourceIndex = (int)(xOffset + xMovePosition);
            int shift = Math.Abs(sourceIndex);
            if (stockSignal == null)
            {
                return;
            }
            // With 100 points, a shift of 99 or more would leave at most one point, so the target
            // is emptied and listeners are told, and neither offset is stored.
            if (shift >= sourceArray.Length - 1)
            {
                stockSignal.Reset();
                stockSignal.FireDataChangedEvent(false);
                return;
            }

            xOffset = sourceIndex;
            yOffset += yMovePosition;
            // The running total is added to freshly read data on each call, so earlier vertical
            // moves are not applied twice.
            for (int n = 0; n < destinationArray.Length; n++)//y方向平移起点线段
            {
                destinationArray[n] += yOffset;
            }

            stockSignal.Reset();
            stockSignal.SetStatBufferSize(sourceArray.Length);
            float sampleTime = 1f / sourceSignal.GetSampleFreq();

            float[] src = null;
            float[] shiftedData = null;
            // A positive shift keeps the first Length - sourceIndex values and times them from
            // sourceIndex samples on, so the curve moves right; 100 points shifted by 10 put
            // values 0..89 at times 10..99 sample periods.
            if (sourceIndex >= 0)
            {
                int length = sourceArray.Length - sourceIndex;
                src = new float[length];
                shiftedData = new float[length];
                Array.Copy(destinationArray, shiftedData, length);
                for (int k = 0; k < length; k++)
                {
                    src[k] = (sourceIndex + k) * sampleTime;
                }
            }
            else
            {
                // A negative shift drops the first |sourceIndex| values and times the rest from
                // zero, so the curve moves left; 100 points at -10 put values 10..99 at times
                // 0..89 sample periods.
                int dropCount = Math.Abs(sourceIndex);
                int length = sourceArray.Length - dropCount;
                src = new float[length];
                shiftedData = new float[length];
                Array.Copy(destinationArray, dropCount, shiftedData, 0, length);
                for (int k = 0; k < length; k++)
                {
                    src[k] = k * sampleTime;
                }
            }

            // Writes the shifted values with their time stamps from the target's position 0, then
            // notifies listeners once.
            stockSignal.SaveBlockDataToBuffer(0, src.Length, shiftedData, src, false, false);
            stockSignal.FireDataChangedEvent(false);
        }
        
        /// <summary>
        /// 算法仿真使用
        /// </summary>
        public void PreModule()
        {
            // Exposes the protected preparation so a simulation can clear the offsets and targets.
            this.PrepareAlgModule(false, true);
        }

        /// <summary>
        /// 创建目标信号
        /// </summary>
        /// <returns>目标信号</returns>
        private Signal CreateSignal(Signal inputSignal)
        {
            // The input signal's settings are copied in first, then the algorithm's own
            // initialisation runs, and finally the target is registered as a destination.
            StockMoveSignal stockSignal = new StockMoveSignal();
            if (inputSignal != null)
            {
                stockSignal.InitSignal(inputSignal);
            }
            this.InitSignal(stockSignal);
            base.AddDesSignal(stockSignal);
            return stockSignal;
        }

        /// <summary>
        /// 获取StockMoveSignal信号
        /// </summary>
        /// <param name="nType">信号类型</param>
        /// <returns>目标信号</returns>
        private StockMoveSignal GetStockSignal(int nType)
        {
            SignalTypeFilter filter = new SignalTypeFilter();
            filter.nType = nType;
            // Returns the first destination that is a StockMoveSignal of the requested type, or
            // null when none matches.
            Signal signal = base.DesSignals.Where(filter.MatchesSignalType).FirstOrDefault();
            return signal as StockMoveSignal;
        }

        /// <summary>
        /// 复位算法参数
        /// </summary>
        private void ResetParam()
        {
            xOffset = 0f;
            yOffset = 0f;
        }

        /// <summary>
        /// Carries the wanted type into the LINQ predicate used by GetStockSignal.
        /// </summary>
        private sealed class SignalTypeFilter
        {
            public int nType;

            public bool MatchesSignalType(Signal info)
            {
                return (info is StockMoveSignal && ((info as StockMoveSignal).GetStockWaveAttri().m_SignalType == nType));
            }
        }
    }
}
