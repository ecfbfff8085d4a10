/*
 * Stores and reads sampled channel data in a file behind a header of m_FileHeadSize bytes, through
 * an IFile proxy picked once in the constructor. SetParam sets the per-sample byte size, instant
 * block size and share count, and the block counts are derived from those values and the file size
 * minus the header. Header reads and writes, clear, delete, close, flush and length trimming go
 * through m_lock. The serial save methods place each channel after the header, m_TotalDataCount
 * elements apart, and reuse the m_TmpData scratch buffer. Multi-frequency channel queries are
 * forwarded to a MultiFreqChnRead, which must be given the file and header size again whenever the
 * header size changes.
 */
using System;

namespace Algorithm
{
    public partial class SourceDataOperator
    {
        /// <summary>
        /// Every file offset used by the block counts and the serial saves is shifted by this
        /// value. It is 4096 unless SetFileHeadSize changes it.
        /// </summary>
        protected int m_FileHeadSize;                   //文件头大小

        protected ushort m_FirstIndex;	                //首支起始索引序列，多振动源丢弃时使用
        protected ushort m_ShareCount;	                //多少路相同采样率我们要连在一起，一般是2、4（多支）
        protected int m_DataByteSize;	                //数据总长度=Cylinder*sizeof(short)*6
        protected int m_InstantBlockSize;               //瞬时块大小,读写数据单位，瞬时块 = 阶次产生左半周期
        protected float m_SampleFreq;                   //采样频率

        private float[] m_JumpOneData;					//跳数据补的缓存
        private byte[] m_JumpTmp;						//跳数据补的缓存
        private bool m_IsFill0;					        //是否用0补,暂时都不用
        private bool m_IsSetTotalCount;					//是否主动设置了总的数据量
        /// <summary>
        /// Per-channel stride in SaveSerialDataAlone: channel dataIndex starts m_TotalDataCount
        /// elements after the previous one. SetParam clears m_IsSetTotalCount but leaves this value
        /// as it was.
        /// </summary>
        private long m_TotalDataCount;					//主动设置后的总数据量
        private bool m_IsIgnoreDataSection;				//是否忽略数据段信息，以数据量计算总时长
        CDataCollect m_DataCollect;   //采样信息

        private object m_lock;

        private IFile m_FileProxy;
        /// <summary>
        /// Scratch buffer shared by both SaveSerialDataAlone overloads. It only grows, and
        /// ModifyFileLength drops it.
        /// </summary>
        protected byte[] m_TmpData;
        protected MultiFreqChnRead m_MultiFreqRead;//多频率通道支持类
        protected byte   m_SaveMode;				//存储方式:0连续方式，1分段方式，2区段方式

        public string DataFilePath { get { return m_FileProxy.m_strFilePath; } }
        public SourceDataOperator()
		{
            // These defaults are overwritten straight away by the SetParam call below, which also
            // sets a null CDataCollect.
            m_InstantBlockSize = 1024;   //每次读1024个点
            m_SampleFreq = 1000.0f;

            m_JumpOneData = new float[2];

            m_ShareCount = 1;

            if (ObdeVio.AuthQuery.IsUseNewFileOperator)
                m_FileProxy = new FileMapping();
            else
                m_FileProxy = new FileProxy();

            m_IsFill0 = false;
            m_JumpTmp = new byte[8];
            SetParam(null, 4, 1024, 1000, 1);
            // Set after SetParam because SetParam does not touch the header size.
            m_FileHeadSize = 4096;
            m_lock = new object();
		}

        public void SetParam(CDataCollect dataCollect, int dataByteSize, int instantBlockSize, float sampleFreq, int shareCount = 1, int firstIndex = 0)
		{
            m_IsSetTotalCount = false;
            m_DataCollect = dataCollect;
            m_SampleFreq = sampleFreq;
            m_InstantBlockSize = instantBlockSize;
            m_FirstIndex = (ushort)firstIndex;
            m_ShareCount = (ushort)shareCount;
            m_DataByteSize = dataByteSize;
            // The field is unsigned, so this only catches zero. It keeps the divisions in
            // GetTotalBlockCount from dividing by zero.
            if (m_ShareCount <= 0)
                m_ShareCount = 1;
		}

        //是否使用内存缓冲，默认使用缓冲（静态数据用） 提高读速度
        public void SetUseBuffer(bool bUse)
        {
            if (m_FileProxy != null)
            {
                m_FileProxy.SetUseBuffer(bUse);
            }
        }

        public void SetMultiFreqChnParam(int saveBytes, int validChnCount, int[] channelIDs, int[] validChnSampleRates)
		{
            if (m_MultiFreqRead == null)
            {
                m_MultiFreqRead = new MultiFreqChnRead();
            }

            // The reader gets the file and the header size that is current now. SetFileHeadSize
            // sends the header size again if it changes later.
            m_MultiFreqRead.Init(saveBytes, validChnCount, channelIDs, validChnSampleRates);

			m_MultiFreqRead.SetFile(m_FileProxy, m_FileHeadSize);
		}

        //返回多通道数据周期
        public int GetCyclePeriod()
        {
            if (m_MultiFreqRead != null)
            {
                return m_MultiFreqRead.GetCyclePeriod();
            }
            // With no multi-frequency reader, the data is treated as a single channel with a
            // period of 1.
            return 1;
        }

        //返回有效通道数
        public int GetValidChnCount()
        {
            if (m_MultiFreqRead != null)
            {
                return m_MultiFreqRead.GetValidChnCount();
            }
            return 1;
        }

        public int GetValidCountInCyclePeroid()
        {
            if (m_MultiFreqRead != null)
            {
                return m_MultiFreqRead.GetValidCountInCyclePeroid();
            }
            return 1;
        }

		public int GetMultiFreqChnIndex(int channelID)
		{
            if (m_MultiFreqRead == null)
            {
                // Without a reader, every channel ID maps to index 0.
                return 0;
            }
			return m_MultiFreqRead.GetChnIndex(channelID);
		}

        public void ChangeSaveMode(byte  nSaveMode)
        {
            m_SaveMode = nSaveMode;
        }

        public int GetDataByteSize()
        {
            return m_DataByteSize;
        }


        //获取文件中总数据块个数
        public long GetTotalBlockCount()
		{
            long fileSize;

            // Integer division, for example 12 bytes and a share count of 2 give 6 bytes per
            // block. A file of 4096 + 600 bytes then holds 100 blocks. A size smaller than the
            // share count rounds to 0, and the method returns 0.
            int blockSize = m_DataByteSize/m_ShareCount;

            if (blockSize == 0)
                return 0;

            // Fails when the size can't be read or the file is shorter than the header.
            if (!GetFileSizeLeaveHeaderSize(out fileSize))
                return 0;
            return  fileSize / blockSize;
        }


        //获取总瞬时数据块个数（每阶次块大小x每次采样数据点总大小）
        public int GetInstantBlockCount()
        {
            long fileSize;

            if (!GetFileSizeLeaveHeaderSize(out fileSize))
                return 0;
            // One instant block is m_InstantBlockSize × m_DataByteSize × m_ShareCount bytes, for
            // example 1024 × 4 × 1 = 4096. With 8192 bytes after the header, that gives 2 blocks.
            return (int)(fileSize / (m_InstantBlockSize * m_DataByteSize * m_ShareCount));
        }

        public void SetTotalDataCount(long dataCount)
        {
            m_IsSetTotalCount = true;
            m_TotalDataCount = dataCount;
        }

        public void SetIgnoreNoDataSectionInfo(bool isIgnore)
        {
            m_IsIgnoreDataSection = isIgnore;
        }

        protected void SetIsFill0(bool isFillZero)
        {
            m_IsFill0 = isFillZero;
        }

        public bool GetFileSizeLeaveHeaderSize(out long size)
        {
            if (m_FileProxy.GetFileSize(out size))
            {
                // A negative result means the file is shorter than its header. size is then reset
                // to 0 and false is returned.
                size = size - m_FileHeadSize;
                if (size >= 0)
                    return true;
            }
            size = 0;
            return false;
        }


        #region 文件操作
        //有则打开，无则新建一序列化文件
        public bool OpenFile(string dir, string name, string postFix, bool isCreate, bool isExistJumpFile, bool isNeedOpenOrCreateFile = true)
        {
            return m_FileProxy.OpenFile(dir, name, postFix, isCreate, isExistJumpFile, isNeedOpenOrCreateFile);
        }

        //有则打开，无则新建
        public bool OpenFile(string filePath, bool isCreate)
        {
            return m_FileProxy.OpenFile(filePath, isCreate);
        }


        public bool ClearData()
        {
            bool re;

            lock (m_lock)
            {
                if (m_FileProxy != null)
                {
                    // The header size is passed along so the proxy knows where the data region
                    // begins.
                    re = m_FileProxy.ClearData(m_FileHeadSize);
                }
                else
                {
                    re = false;
                }
            }
            return re;
        }


        //删除该文件
        public bool DelFile()
        {
            bool re = false;

            lock (m_lock)
            {
                if (m_FileProxy != null)
                {
                    re = m_FileProxy.DelFile();
                }
            }
            return re;
        }

        //关闭文件
        public void CloseFile()
        {
            lock (m_lock)
            {
                if (m_FileProxy != null)
                {
                    m_FileProxy.CloseFile();
                }
            }
        }

        public void Flush()
        {
            lock (m_lock)
            {
                if (m_FileProxy != null)
                {
                    m_FileProxy.Flush();
                }
            }
        }

        #region 计算数据长度之前，需要关闭当前打开的文件，以加速数据的存储

        // 调整文件的长度到实际的写入长度
        public void ModifyFileLength()
        {
            lock (m_lock)
            {
                if (m_FileProxy != null)
                {
                    // Drops the scratch buffer so the next save allocates a fresh one.
                    m_TmpData = null;
                    // Fast mode is switched off before the length is trimmed. Trimming while
                    // the mapped write is still active would lose the tail.
                    CloseFastSaveData();
                    m_FileProxy.ModifyFileLength();
                }
            }
        }

        // 使用快速的方式写入，如写入缓冲区的方式写入持续波形数据
        public void OpenFastSaveData(int dwNumberOfBytesToMap)
        {
            m_FileProxy.SetFastDealStatus(true, dwNumberOfBytesToMap);
        }

        // 解除快速的写入方式
        private void CloseFastSaveData()
        {
            // Fast mode is switched off with a 64 KB mapping size.
            m_FileProxy.SetFastDealStatus(false, 64 * 1024);
        }

        #endregion

        public void SetFileHeadSize(int headSize)
        {
            m_FileHeadSize = headSize;
            // Keeps the multi-frequency reader's offsets in step with the new header size.
            if (m_MultiFreqRead != null)
            {
                m_MultiFreqRead.SetFile(m_FileProxy, headSize);
            }
        }

        public int GetFileHeadSize()
        {
            return m_FileHeadSize;
        }

        //从某文件偏移处的读写数据,数据头
        public int ReadHeadData(byte[] array, int fileOffset, int count)
        {
            int re;
            lock (m_lock)
            {
                if (m_FileProxy != null)
                {
                    re = m_FileProxy.ReadData(fileOffset, array, 0, count);
                }
                else
                {
                    re = 0;
                }
            }
            return re;
        }

		public bool WriteHeadData(int fileOffset, byte[] array, int arrayOffset, int count)
        {
            bool re;

            // The write must end inside the header region. For example, with a 4096-byte header,
            // offset 4000 and count 100 end at 4100, so false is returned and nothing is written.
            if (count + fileOffset <= m_FileHeadSize)
            {
				lock(m_lock)
				{
					if(m_FileProxy != null)
					{
						re = m_FileProxy.WriteData(fileOffset, array, arrayOffset, count);
					}
					else
					{
						re = false;
					}
				}
                return re;
            }
            return false;
        }
		
        //根据文件偏移量与数据量关系，单支线
        //dataIndex为通道索引
        public long SaveSerialDataAlone(int dataIndex, long pos, int perChnCount, float[] buffer, int offset = 0)
        {
            if (buffer == null)
                return 0;

            if (!m_FileProxy.IsOpen())
                return 0;

            // 4 bytes per float. offset is an element index, so it is multiplied by 4 to get the
            // byte offset for BlockCopy.
            int size = 4 * perChnCount;
            if (m_TmpData == null || m_TmpData.Length < size)
            {
                m_TmpData = new byte[size];
            }

            Buffer.BlockCopy(buffer, offset * 4, m_TmpData, 0, size);

            // Example: m_TotalDataCount 1000, dataIndex 2, pos 10 and a 4096-byte header give 8000
            // + 40 + 4096 = 12136.
            long fileOffset = m_TotalDataCount * dataIndex * 4 + pos * 4 + m_FileHeadSize;

            m_FileProxy.WriteData(fileOffset, m_TmpData, 0, size);

            // The return value is the position for the next call. A null buffer or a closed file
            // returns 0 instead, and the write result is not checked.
            return pos + perChnCount;
        }

        // double
        public long SaveSerialDataAlone(int dataIndex, long pos, int perChnCount, double[] buffer, int offset = 0)
        {
            if (buffer == null)
                return 0;

            if (!m_FileProxy.IsOpen())
                return 0;

            // Same layout as the float overload, but with 8-byte doubles.
            int size = 8 * perChnCount;
            if (m_TmpData == null || m_TmpData.Length < size)
            {
                m_TmpData = new byte[size];
            }

            Buffer.BlockCopy(buffer, offset * 8, m_TmpData, 0, size);

            // Example: m_TotalDataCount 1000, dataIndex 1, pos 0 and a 4096-byte header give byte
            // offset 8000 + 4096 = 12096.
            long fileOffset = m_TotalDataCount * dataIndex * 8 + pos * 8 + m_FileHeadSize;

            m_FileProxy.WriteData(fileOffset, m_TmpData, 0, size);

            return pos + perChnCount;
        }

        // 读连续数据放在读函数里
        public int ReadAloneSerialData(float sampleFreq, long offset, long pos, int readCount, ref float[] data)
        {
            if (!m_FileProxy.IsOpen())
            {
                return 0;
            }

            if (m_DataCollect == null)
            {
                return 0;
            }

            // The total count for this sample rate comes from the CDataCollect set through
            // SetParam. Only the part after pos can be read. For example, a total of 5000, pos
            // 4900 and readCount 200 clamp the read to 100.
            long total = m_DataCollect.GetTotalDataCount(sampleFreq, -1);
            total -= pos;
            if (total <= 0)
            {
                return 0;
            }
            if (readCount > total)
                readCount = (int)total;
            // offset is used as the caller gives it, and no header size is added here.
            long fileOffset = offset + pos * 4;

            int bufSize = readCount * 4;
            byte[] tmp = new byte[bufSize];
            int size = m_FileProxy.ReadData(fileOffset, tmp, 0, bufSize);
            // The sample count comes from the bytes actually read, so a short read returns fewer
            // samples and a trailing partial float is dropped.
            readCount = size / 4;
            // The caller's array is reused when it is large enough. Otherwise a new one is
            // returned through ref.
            if (data == null || data.Length < readCount)
            {
                data = new float[readCount];
            }
            Buffer.BlockCopy(tmp, 0, data, 0, readCount*4);
            tmp = null;

            return readCount;
        }
        #endregion
    }
}
