/*
 * Links one source signal to a derived destination signal, optionally stores that signal in a file
 * with a binary header, and copies sample blocks into the destination when data changes.
 * LinkSignal registers the sources, creates the destination, prepares the module and opens the
 * file, in that order. CalRange copies channel 0 of the source into the file and the destination
 * buffer. UpdateDataSource reacts to data-change events by clipping the reported blocks to the
 * StartPos..EndPos window. SaveAlgorithm and LoadDHAlgorithm round-trip the file name and suffix
 * through XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using FuntionLib;
using TalveDor;
using ObdeVio;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Algorithm
{
    public class knockedDownAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Chunk size in samples (2^20) for CalRange: a span is copied as whole chunks of this
        /// size, then one remainder read.
        /// </summary>
        protected const int DataCountEachTime = 1048576;
        private AddWindow m_AddWindow;
        private OverlapBlockData m_OverlapBlockData;
        /// <summary>
        /// Assigned in LinkSignal from the first source; UpdateDataSource declares a local of the
        /// same name taken from m_SourceSignals[0] instead of reading this field.
        /// </summary>
        private Signal sourceSignal;            //源时域信号
        /// <summary>
        /// Set by CalRange from its startTime and endTime; UpdateDataSource multiplies both by the
        /// destination's sample frequency to turn them into sample indices.
        /// </summary>
        private double StartPos;                //起始时间
        private double EndPos;                  //截止时间

        //支持的信号类型，以整型数组的方式放在该算法类中
        public static int[] SupportSignalType = { 204 };

        /// <summary>
        /// The file name is a fresh GUID, so each new instance gets its own data file until
        /// LoadDHAlgorithm replaces the name and suffix from XML.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public knockedDownAlgorithm()
        {
            m_AddWindow = new AddWindow();

            //设置算法类型=TYPE_CUSTOM=48
            m_AlgorithmType = 48;

            //算法的名称，保存数据到文件中，可选
            m_FileName = System.Guid.NewGuid().ToString();

            //增加后缀名
            m_FileSuffix = ".knockedDown";
            //增加支持的信号类型
            m_ExistSignalTypes.AddRange(SupportSignalType);
            //初始化临时缓存区变量
            m_OverlapBlockData = new OverlapBlockData();
        }

        /// <summary>
        /// 计算数据范围
        /// </summary>
        /// <param name="instatntIndex">实例编号</param>
        /// <param name="startTime">起点时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="pos">刷新位置</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CalRange(int instatntIndex, double startTime, double endTime, double pos)
        {
            long startPos;
            long allCount;
            int frontCount;
            int cCheckCount;
            float[] floatVal;
            int checkCount, j;
            int leftCount;
            // Example with startTime 0, pos 3,000,000 and endTime 5,000,000: cCheckCount is
            // 2,000,000, giving one full chunk at offset 0 and 951,424 samples at 1,048,576.
            // frontCount is 3,000,000, giving two chunks plus 902,848 samples starting at offset
            // 2,000,000. So the data from pos onward comes first and the data from startTime
            // follows.
            StartPos = startTime;
            EndPos = endTime;
            startPos = (long)(startTime);
            allCount = (long)pos - (long)startTime; //起点到刷新位置的数据量
            frontCount = (int)allCount;
            cCheckCount = (int)(endTime - pos); //取刷新位置到当前行的数据
            floatVal = null;

            //先处理刷新位置之后的数据，存放在最前面
            checkCount = cCheckCount / DataCountEachTime;
            if (checkCount > 0)
            {
                for (j = 0; j < checkCount; j++)
                {
                    // The amount written follows floatVal.Length as returned by the read, while
                    // the write offset advances by the fixed chunk size each pass.
                    ReadSerSignal(0, (long)pos + j * DataCountEachTime, DataCountEachTime, ref floatVal);
                    // Each chunk is written at the same offset twice: once through the data
                    // operator and once into the destination signal's buffer.
                    m_DataOperator.SaveSerialData(0, j * DataCountEachTime, floatVal.Length, floatVal, 0);
                    m_DesSignals[0].SaveSerialDataToBuffer(0, j * DataCountEachTime, floatVal.Length, floatVal, 0, false);
                }
            }
            // Remainder after the whole chunks; nothing is read when cCheckCount is an exact
            // multiple of the chunk size or is zero or negative.
            leftCount = cCheckCount - checkCount * DataCountEachTime;
            if (leftCount > 0)
            {
                ReadSerSignal(0, (long)pos + checkCount * DataCountEachTime, leftCount, ref floatVal);
                m_DataOperator.SaveSerialData(0, checkCount * DataCountEachTime, floatVal.Length, floatVal, 0);
                m_DesSignals[0].SaveSerialDataToBuffer(0, checkCount * DataCountEachTime, floatVal.Length, floatVal, 0, false);
            }

            //再处理起点到刷新位置的数据，接在后面
            checkCount = frontCount / DataCountEachTime;
            if (checkCount > 0)
            {
                for (j = 0; j < checkCount; j++)
                {
                    ReadSerSignal(0, startPos + j * DataCountEachTime, DataCountEachTime, ref floatVal);
                    // Offsets are shifted by cCheckCount so that this front segment lands directly
                    // after the segment taken from pos onward.
                    m_DataOperator.SaveSerialData(0, cCheckCount + j * DataCountEachTime, floatVal.Length, floatVal, 0);
                    m_DesSignals[0].SaveSerialDataToBuffer(0, cCheckCount + j * DataCountEachTime, floatVal.Length, floatVal, 0, false);
                }
            }
            // Same remainder rule as for the first segment, applied to frontCount.
            leftCount = frontCount - checkCount * DataCountEachTime;
            if (leftCount > 0)
            {
                ReadSerSignal(0, startPos + checkCount * DataCountEachTime, leftCount, ref floatVal);
                m_DataOperator.SaveSerialData(0, cCheckCount + checkCount * DataCountEachTime, floatVal.Length, floatVal, 0);
                m_DesSignals[0].SaveSerialDataToBuffer(0, cCheckCount + checkCount * DataCountEachTime, floatVal.Length, floatVal, 0, false);
            }
        }

        /// <summary>
        /// 该算法只是处理了0通道的数据，如果要利用这个函数处理每个通道，那么需要做一下改动
        /// 遵循代码复用的原则，0通道的数据处理可以封装成该函数
        /// </summary>
        /// <param name="instatntIndex"></param>
        /// <param name="startPos"></param>
        /// <param name="totalCount"></param>
        /// <param name="floatval"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadSerSignal(int instatntIndex, long startPos, long totalCount, ref float[] floatval)
        {
            // Always reads SourceSignals[0] with first argument 0, whatever instatntIndex is; only
            // the float output is handed back, and dblval is discarded.
            float[] dblval = null;
            SourceSignals[0].ReadSerialDataFromFile(0, startPos, totalCount, ref floatval, ref dblval, false);
        }

        /// <summary>
        /// 创建目的信号
        /// </summary>
        /// <param name="inputSignal"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private knockedDownSignal CreateFreCharacterSignal(Signal inputSignal)
        {
            // With a null input (the CreateSignal path) the signal keeps its default name and is
            // not initialised from a source. Either way it gets header and attribute setup and
            // joins the destination set.
            knockedDownSignal FreCSignal = new knockedDownSignal();
            if (inputSignal != null)
            {
                string strName = inputSignal.GetName() + "_knock";
                FreCSignal.ChangeSignalName(strName);
                FreCSignal.InitSignal(inputSignal);
            }
            //初始化信号头，信号属性
            InitAttriAndHeader(FreCSignal);
            InitSignal(FreCSignal);
            //把新建信号加入目的信号集中
            AddDesSignal(FreCSignal);
            return FreCSignal;
        }

        /// <summary>
        /// 创建目的信号
        /// </summary>
        /// <param name="signalType"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Signal CreateSignal(int signalType)
        {
            // signalType is not consulted; the destination type is fixed by
            // CreateFreCharacterSignal.
            Signal FreCSignal = null;
            FreCSignal = CreateFreCharacterSignal(null);
            return FreCSignal;
        }

        /// <summary>
        /// 选择信号并链接
        /// </summary>
        /// <param name="sourceSignals">源信号</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<Signal> LinkSignal(params Signal[] sourceSignals)
        {
            // Null or empty input changes nothing and returns the current destination list.
            if (null == sourceSignals || sourceSignals.Length <= 0) return DesSignals;

            //必须按照先添加信号再进行操作的方式进行操作，不能先处理，在处理后添加
            for (int i = 0; i < sourceSignals.Count(); ++i)
            {
                AddSourceSignal(sourceSignals[i]);
            }

            //产生关联信号//生成目标信号
            CreateFreCharacterSignal(sourceSignals[0]);
            //表示目的信号在使用前不进行操作
            PrepareAlgModule(false, true);
            sourceSignal = sourceSignals[0];
            // This must follow CreateFreCharacterSignal, because CreateOrOpenFile returns early
            // while DesSignals is empty. bCreate true means a fresh header is written rather than
            // read.
            CreateOrOpenFile(m_AlgDir, true);//初始化写
            return m_DesSignals;
        }

        /// <summary>
        /// talvedor  以事件方式通知进行数据更新 一般取出数据即指
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            float dfFre;
            //更新数据，必须处理存在源信号的情况
            if (!IsExistSourceSignal()) return;
            //只有数据发生变化的时候才更新
            if (!IsExistStatusOn()) return;
            try
            {
                //先初始化目的信号 
                knockedDownSignal knockedDowndSignal = DesSignals[0] as knockedDownSignal;
                dfFre = knockedDowndSignal.GetSampleFreq();

                Signal sourceSignal = m_SourceSignals[0];

                List<DATAPOS> OutPutBufferPos;
                float[] floatVal = null;
                int nLock;
                bool bFlag;
                // Fetches the pending samples for the source, the list of block positions they
                // cover, and the nLock handle that the later SetPosCount, read and save calls use.
                bool bValidData = m_ProcessData.GetProcessData(sourceSignal, ref floatVal, 0, out nLock, out OutPutBufferPos, out bFlag, false);
                //没有读取到数据，退出
                if (!bValidData) return;

                long startPos, cCheckCount;
                long posCount;
                long blockPos, blockEnd;
                int blockCount;
                int i;
                float[] readVal, dblVal;

                //记录已经处理到的数据位置
                posCount = OutPutBufferPos[OutPutBufferPos.Count - 1].nTotalDataPos + OutPutBufferPos[OutPutBufferPos.Count - 1].nPerDataCount;
                m_ProcessData.SetPosCount(nLock, posCount);

                //处理的数据范围
                startPos = (long)(StartPos * dfFre);
                cCheckCount = (long)(EndPos * dfFre);

                // Traced for the 1500..2000 window: block 1800..2300 hits the first branch and
                // reads 200 samples from 1800. Block 1000..3000 hits the second branch and reads
                // 500 from 1500. Block 1000..1600 hits the third branch and reads 100 from 1500. A
                // block lying fully inside the window matches no branch and is read whole.
                for (i = 0; i < OutPutBufferPos.Count; ++i)
                {
                    blockPos = OutPutBufferPos[i].nTotalDataPos;
                    blockCount = (int)OutPutBufferPos[i].nPerDataCount;
                    blockEnd = blockPos + blockCount;
                    //数据块不在处理范围之内时退出
                    if (blockEnd < startPos) continue;
                    // Stops at the first block that begins past the window end, so blocks after it
                    // in the list are not examined.
                    if (blockPos > cCheckCount) break;

                    readVal = null;
                    dblVal = null;
                    if (startPos <= blockPos && cCheckCount < blockEnd)
                    {
                        //数据块尾部超出处理范围
                        blockCount = (int)(cCheckCount - blockPos);
                    }
                    else if (startPos >= blockPos && cCheckCount < blockEnd)
                    {
                        //处理范围在数据块内部
                        blockPos = startPos;
                        blockCount = (int)(cCheckCount - startPos);
                    }
                    else if (startPos >= blockPos)
                    {
                        //数据块头部超出处理范围
                        blockCount = (int)(blockEnd - startPos);
                        blockPos = startPos;
                    }
                    // Reads the clipped span from the destination signal's own stored data and
                    // pushes it into that signal's buffer under the same lock.
                    knockedDowndSignal.ReadSerialDataFromFile(nLock, blockPos, blockCount, ref readVal, ref dblVal, false);
                    knockedDowndSignal.SaveSerialDataToBuffer(nLock, blockPos, blockCount, readVal, 0, false);
                }

                //通知目的信号数据发生了变化
                for (i = 0; i < m_DesSignals.Count; ++i)
                {
                    // Listeners are notified once, after every block has been copied, not once per
                    // block.
                    m_DesSignals[i].FireDataChangedEvent(false);
                }
            }
            catch (Exception ex)
            {
                // Any failure in the update is written to the error log and not rethrown, so the
                // event caller sees no exception.
                ObdeVio.Utility.WriteLog(ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// 覆盖父类的函数，创建或者打开文件
        /// </summary>
        /// <param name="strDirectory">数据文件目录</param>
        /// <param name="bCreate">创建或对较先文件存储</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            //不允许多次循环创建
            if (m_IsOnLineStatus)
            {
                // While online the file is left as it is; the method returns before any operator
                // setup.
                return;
            }

            if (DesSignals.Count == 0)
            {
                return;
            }
            knockedDownSignal knockedDownsignal = DesSignals[0] as knockedDownSignal;
            if (null == knockedDownsignal)
            {
                return;
            }

            //不需要存储数据时不打开文件
            if (!knockedDownsignal.IsStoreData())
            {
                // Signals that do not store data get no file and no data operator.
                return;
            }

            //设置数据采集类信息
            m_DataOperator.SetParam(m_SampleDataCollect, 4, GetInstantBlockSize(), GetSampleFreq(), 1, 0);
            m_DataOperator.OpenFile(strDirectory, m_FileName, m_FileSuffix, bCreate, true, true);

            //设置当前信号的数据操作器
            knockedDownsignal.SetDataOperator(m_DataOperator);

            //创建文件头 
            if (bCreate)
            {
                // A new file gets a header written at once; an existing file has its header read
                // back into the destination signal instead.
                SaveFileHeader(0);
            }
            else
            {
                ReadFileHeader();//读取文件头
            }
        }

        /// <summary>
        /// 存储数据文件头
        /// </summary>
        /// <param name="bCorectSaveFlag">存储标志</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            // Header layout: the serialised FileHeadInfo at offset 0, then the destination's
            // signal header directly after it. The header is recorded as one signal whose size is
            // the marshalled size of its header type.
            knockedDownSignal knockedDowndSignal;
            byte[] bHeaData;
            FileHeadInfo fileHeadInfo;

            if (m_DataOperator == null || DesSignals.Count == 0)
            {
                return;
            }
            knockedDowndSignal = DesSignals[0] as knockedDownSignal;
            if (null == knockedDowndSignal)
            {
                return;
            }

            if (!knockedDowndSignal.IsStoreData())
            {
                return;
            }

            //初始化文件头
            fileHeadInfo = new FileHeadInfo();
            //只有一个目的信号
            fileHeadInfo.SetSignalHeaderSize(1, Marshal.SizeOf(knockedDowndSignal.GetHeaderType()), bCorectSaveFlag);

            //实际的头信息的长度
            bHeaData = ObjectBytesMutualConvert.ObjectToBytes(fileHeadInfo);
            m_DataOperator.WriteHeadData(0, bHeaData, 0, bHeaData.Length);

            byte[] header = ObjectBytesMutualConvert.ObjectToBytes(knockedDowndSignal.GetHeader());
            // The signal header starts where the FileHeadInfo bytes end, which matches the offset
            // ReadFileHeader takes from GetHeadInfoSize.
            m_DataOperator.WriteHeadData(bHeaData.Length, header, 0, header.Length);
        }

        /// <summary>
        /// 读取数据文件头
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadFileHeader()
        {
            // Reads the fixed-size FileHeadInfo from offset 0. The signal header is read and
            // applied only when that info deserialises and its flag checks out; otherwise the
            // destination keeps its current header.
            knockedDownSignal floeS;
            byte[] bHeaData = null, bTemp = null;
            FileHeadInfo fileHeadInfo;
            int dHeadInfoLen;
            SignalHeader signalHeader;

            if (m_DataOperator == null || DesSignals.Count == 0)
            {
                return;
            }
            floeS = DesSignals[0] as knockedDownSignal;

            if (null == floeS)
            {
                return;
            }
            //先判断是否要保存到文件中去，如果不需要保存的，那么就不记载文件了
            if (!floeS.IsStoreData())
            {
                return;
            }
            fileHeadInfo = new FileHeadInfo();
            dHeadInfoLen = Marshal.SizeOf(typeof(FileHeadInfo));

            bHeaData = new byte[dHeadInfoLen];
            m_DataOperator.ReadHeadData(bHeaData, 0, bHeaData.Length);
            //读取文件头信息
            fileHeadInfo = ObjectBytesMutualConvert.BytesToObject(bHeaData, 0, bHeaData.Length, fileHeadInfo.GetType()) as FileHeadInfo;

            if (null != fileHeadInfo && fileHeadInfo.IsFlagCorrect())
            {
                bTemp = new byte[fileHeadInfo.GetSignalHeaderSize()];
                m_DataOperator.ReadHeadData(bTemp, fileHeadInfo.GetHeadInfoSize(), bTemp.Length);
                signalHeader = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(bTemp, 0, bTemp.Length, floeS.GetHeaderType());
                floeS.SetHeader(signalHeader);
            }
        }

        /// <summary>
        /// 保存算法到文件
        /// </summary>
        /// <param name="node"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SaveAlgorithm(XmlElement node)
        {
            // Writes FileName and FileSuffix as child elements before the base class adds its own,
            // so that LoadDHAlgorithm can find them again among the node's children.
            XmlElement xmlElement;
            //保存文件名称
            xmlElement = node.OwnerDocument.CreateElement("FileName");
            xmlElement.InnerText = m_FileName;
            node.AppendChild(xmlElement);

            //保存文件后缀名称
            xmlElement = node.OwnerDocument.CreateElement("FileSuffix");
            xmlElement.InnerText = m_FileSuffix;
            node.AppendChild(xmlElement);

            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// 从配置文件里面加载信息
        /// </summary>
        /// <param name="node">XMLNode配置文件</param>
        /// <param name="strDirectory">工程文件</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            //字段名赋值为输入的数值
            for (int i = 0; i < node.ChildNodes.Count; ++i)
            {
                // Every child is passed to SetValue, which ignores names it does not know. The
                // file name and suffix are therefore set before the base load runs.
                SetValue(node.ChildNodes.Item(i), node.ChildNodes.Item(i).Name, node.ChildNodes.Item(i).InnerText);
            }
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        /// <summary>
        /// 给传过来名字，值，给相对应的属性赋值
        /// </summary>
        /// <param name="strName"></param>
        /// <param name="strValue"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetValue(XmlNode node, string strName, string strValue)
        {
            // The cases match exactly the element names written by SaveAlgorithm; matching is
            // case-sensitive.
            switch (strName)
            {
                case "FileName": m_FileName = strValue; break;
                case "FileSuffix": m_FileSuffix = strValue; break;
                default: break;
            }
        }
    }
}
