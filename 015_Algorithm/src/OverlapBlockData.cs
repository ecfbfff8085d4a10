using Algorithm;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Algorithm
{
    /// <summary>
    /// Collects overlapping fixed-size blocks from consecutive sample ranges; SetWrapInfo must be
    /// called before FillData.
    /// </summary>
    public class OverlapBlockData
    {
        private int m_AnalysisBlockSize;
        private int m_OverlapCount;

        private float[] m_SrcData;

        private long m_BufferCount = 0;
        private List<float[]> m_OutDatas = null;
        private long m_LastEnd = 0;
        private int m_BlockIndex = 0;
        private int m_MaxBlockCount = 0;            //제한이 없는 경우 0 으로 설정함
        private int m_ExistBlockCount = 0;
        private bool m_IsOneBlockData = false;
        private bool m_IsReset = false;
        private bool m_IsFirstAdd = true;

        public bool OnlyOneBlockData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_IsOneBlockData; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_IsOneBlockData = value; }
        }



        /// <summary> 생성자 </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public OverlapBlockData()
        {
            m_OutDatas = new List<float[]>();

            this.m_IsOneBlockData = false;
        }



        /// <summary> 처리된 데이블블록을 얻어온다. </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<float[]> GetProcessBlockData()
        {
            // The returned list is the internal one, and its arrays are refilled by later calls.
            return this.m_OutDatas;
        }



        /// <summary> 처리된 데이터의 시작 블록 인덱스를 확인한다. </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetStartBlockIndex()
        {
            return this.m_BlockIndex;
        }



        /// <summary> 현재까지의 데이터에서 리셋되었는지를 확인. </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsDataReset()
        {
            return this.m_IsReset;
        }



        /// <summary> 분석해야 하는 구간의 크기, 분석 오버랩 정보를 설정한다. </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetWrapInfo(int blockSize, int overlap, int maxBlockCount = 0)
        {
            bool ret = false;

            // 파라미터가 잘못 된 경우 리턴 false
            if (blockSize <= 0)
            {
                return false;
            }

            if (maxBlockCount < 0)
            {
                return false;
            }

            this.m_MaxBlockCount = maxBlockCount;
            this.m_AnalysisBlockSize = blockSize;
            ret = true;

            // 오버랩은 0 ~ 100 사이
            if (overlap < 0 || overlap >= 100)
            {
                overlap = 0;
                ret = false;
            }

            // Integer division rounds down: size 1000 at 33 percent gives 330 overlapping samples.
            // Rejected percentages fall back to 0 but the settings are still applied, so a false
            // return does not mean nothing changed.
            this.m_OverlapCount = this.m_AnalysisBlockSize * overlap / 100;

            // The working buffer is only reallocated when the block size changes.
            if (this.m_SrcData == null || this.m_SrcData.Length != blockSize)
            {
                this.m_SrcData = new float[this.m_AnalysisBlockSize]; // 미리 예약
            }

            this.ReSet();

            // 리턴 값을 리턴
            return ret;
        }



        /// <summary> 초기화 시킨다. </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReSet()
        {
            // Only this method takes the lock; FillData and the getters do not.
            lock (this)
            {
                this.m_BlockIndex = 0;
                this.m_LastEnd = 0;              // 마지막 블록의 위치
                this.m_BufferCount = 0;           // 블록 데이터 버퍼 카운트
                this.m_ExistBlockCount = 0;          // 기존 데이터 카운트
                this.m_IsFirstAdd = true;
                this.m_OutDatas.Clear();
            }
        }




        /// <summary> 블록을 채운다. </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int FillData(long srcPos, float[] srcSerial, long dataCount, int sourceOffset = 0)
        {
            // 이전에 입력된 포지션 값에 연속될 수 있도록 처리해야함

            this.m_IsReset = false;

            // Without SetWrapInfo called with a valid size, nothing is filled and zero blocks are
            // reported.
            if (this.m_SrcData == null || this.m_SrcData.Length < this.m_AnalysisBlockSize)
            {
                return 0;
            }

            // A position that does not continue from the previous call's end drops the partial
            // buffer and every kept block. The very first call also lands here, yet is not
            // reported as a reset.
            if (srcPos != this.m_LastEnd)
            {
                // 최초 입력의 경우 리셋되지 않은것처럼 표시.
                if (this.m_IsFirstAdd == false)
                {
                    this.m_IsReset = true;
                }

                ReSet();
            }

            this.m_IsFirstAdd = false;

            // 블록 인덱스 구하기
            this.m_BlockIndex = (int)((srcPos - this.m_BufferCount) / (this.m_AnalysisBlockSize - this.m_OverlapCount));
            if (this.m_BlockIndex < 0)
            {
                this.m_BlockIndex = 0;
            }

            this.m_LastEnd = srcPos + dataCount;
            // The returned count covers only blocks completed by this call, so it starts again at
            // zero each time.
            this.m_ExistBlockCount = 0;

            // 입력데이터를 분석 버퍼에 채워준다.
            long allDataCount = 0;      // 입력블록 소스에서 복사된 카운트
            long copyDataCount = dataCount;		// 복사할 데이터 카운트

            // 블록 전용일 경우 분석 버퍼의 남은 양만큼만 복사한다.
            if (this.m_IsOneBlockData == true && copyDataCount > this.m_AnalysisBlockSize - this.m_BufferCount)
            {
                copyDataCount = this.m_AnalysisBlockSize - this.m_BufferCount;
            }

            while (copyDataCount > 0)
            {
                // 분석 버퍼의 남아있는 카운트
                long remainCount = this.m_AnalysisBlockSize - this.m_BufferCount;

                if (copyDataCount < remainCount)
                {
                    // 입력블록 소스에서 복사버퍼의 위치부터 분석 버퍼 복사된 이후 카운트 이후부터 복사한다.
                    Buffer.BlockCopy(srcSerial, (int)((allDataCount + sourceOffset) * sizeof(float)), this.m_SrcData, (int)(this.m_BufferCount * sizeof(float)), (int)(copyDataCount * sizeof(float)));
                    // 분석 버퍼 카운트 증가
                    this.m_BufferCount += copyDataCount;
                    // 입력블록 소스에서 복사버퍼의 총복사된 카운트
                    allDataCount += copyDataCount;
                    copyDataCount = 0;
                }
                else
                {
                    // 입력블록 소스에서 분석 버퍼의 남아있는 카운트만큼 복사한다.
                    Buffer.BlockCopy(srcSerial, (int)((allDataCount + sourceOffset) * sizeof(float)), this.m_SrcData, (int)this.m_BufferCount * sizeof(float), (int)remainCount * sizeof(float));
                    allDataCount += remainCount;

                    // 분석버퍼 한블록 추가.
                    AddOneBlockData();

                    if (this.m_OverlapCount == 0)
                    {
                        this.m_BufferCount = 0;
                    }
                    else
                    {
                        // 분석 버퍼 첫부터 겹치는 부분까지 채운다.
                        Buffer.BlockCopy(this.m_SrcData, (this.m_AnalysisBlockSize - this.m_OverlapCount) * sizeof(float), this.m_SrcData, 0, this.m_OverlapCount * sizeof(float));
                        // 분석 버퍼의 카운트를 다시 겹치는 구간 크기로 리셋시킨다.
                        this.m_BufferCount = this.m_OverlapCount;
                    }

                    copyDataCount -= remainCount;
                }
            }

            return this.m_ExistBlockCount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddOneBlockData()
        {
            float[] copyBlock = null;
            float[] overBlock = null;

            // 생성할 수 있는 분석버퍼 최대 수를 넘었다면,
            if (this.m_MaxBlockCount != 0 && this.m_ExistBlockCount >= this.m_MaxBlockCount)
            {
                // 맨 앞의 분석된 블록을 맨 뒤에서 사용한다.
                overBlock = this.m_OutDatas[0];
                // Arrays sized for an earlier, smaller block size cannot hold the block and are
                // replaced.
                if (overBlock.Length < this.m_AnalysisBlockSize)
                {
                    overBlock = new float[this.m_AnalysisBlockSize];
                }

                Buffer.BlockCopy(this.m_SrcData, 0, overBlock, 0, this.m_AnalysisBlockSize * sizeof(float));
                this.m_OutDatas.RemoveAt(0);
                this.m_OutDatas.Add(overBlock);

                this.m_BlockIndex++;
                return;
            }

            // 기존 존재하는 블록 개수가 리스트 총갯수 보다 작다면,
            if (this.m_ExistBlockCount < this.m_OutDatas.Count)
            {
                // 기존 블록의 예약된 데이터 크기가 분석블록 크기와 같다면 기존 블록에 복사해 준다.
                if (this.m_OutDatas[this.m_ExistBlockCount].Length == this.m_AnalysisBlockSize)
                {
                    Buffer.BlockCopy(this.m_SrcData, 0, this.m_OutDatas[this.m_ExistBlockCount], 0, this.m_AnalysisBlockSize * sizeof(float));
                }
                else
                {
                    copyBlock = new float[this.m_AnalysisBlockSize];
                    Buffer.BlockCopy(this.m_SrcData, 0, copyBlock, 0, this.m_AnalysisBlockSize * sizeof(float));
                    this.m_OutDatas[this.m_ExistBlockCount] = copyBlock;
                }
            }
            else
            {
                // 새로운 분석 블록만큼 버퍼 할당
                copyBlock = new float[this.m_AnalysisBlockSize];

                // 분석 블록 버퍼를 카피해 준다.
                Buffer.BlockCopy(this.m_SrcData, 0, copyBlock, 0, this.m_AnalysisBlockSize * sizeof(float));
                this.m_OutDatas.Add(copyBlock);
            }

            this.m_ExistBlockCount++;
        }
    }
}
