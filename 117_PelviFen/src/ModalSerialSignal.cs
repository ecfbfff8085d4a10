/*
 * A type-1 time-serial signal whose samples are read from an associated source signal when one is
 * set, otherwise from a modal data file at a byte offset, optionally scaled. ModalData assigns the
 * stream and offsets when loading and saving.
 */
using System;
using Algorithm;
using System.IO;

namespace PelviFen
{
    public  class ModalSerialSignal : Algorithm.Signal
    {
        public ModalSerialSignal()
        {
            m_SignalAttri = new SignalAttri();
            m_Header = new SignalHeader();
            m_SignalAttri.m_SignalType = 1;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
            m_DataBuffer = new DataBuffer(0);
        }

        /// <summary>
        /// Stream owned by ModalData; while null, file reads return 0 samples.
        /// </summary>
        public FileStream m_File = null;
        /// <summary>
        /// Byte position of sample 0; sample n is at m_FileOffset + n * 4.
        /// </summary>
        public long m_FileOffset;
        /// <summary>
        /// Set through "ModalCoief"; 0 and 1 both leave samples unscaled.
        /// </summary>
        public float m_fltCoief;
        #region Signal的虚函数
        public override void InitMemoryBufferCount()
        {
            if (m_DataBuffer != null)
            {
                m_DataBuffer.SetSerialBufferSize(2048, 0, false);
            }
        }

        /// <summary>
        /// With an associated signal the read is delegated and not scaled. Otherwise count is
        /// clipped: 1000 samples, start 900, count 200 read 400 bytes at m_FileOffset + 3600.
        /// lstYData is reused when long enough, so callers must use the returned count.
        /// </summary>
        public override long ReadSerialDataFromFile(int instantIndex, long start, long count, ref float[] lstYData, ref float[] lstXData, bool isNeedX = false)
        {
            if (m_AssciateSignal != null)
            {
                return m_AssciateSignal.ReadSerialDataFromFile(instantIndex, start, count, ref lstYData, ref lstXData, isNeedX);
            }

            long end = GetTotalDataCount();
            if(null == m_File || start >= end)
            {
                if (null == lstYData)
                    lstYData = new float[0];
                if (null == lstXData)
                    lstXData = new float[0];
                return 0;
            }

            long offSet = m_FileOffset + start * 4;
            m_File.Seek(offSet, SeekOrigin.Begin);

            if (start + count > end)
                count = end - start;

            m_File.Seek(offSet, SeekOrigin.Begin);
            byte[] buff = new byte[count * 4];
            int ret = m_File.Read(buff, 0, (int)(count * 4));

            ret = ret / 4;
            if (lstYData == null || lstYData.Length < ret)
                lstYData = new float[ret];

            Buffer.BlockCopy(buff, 0, lstYData, 0, ret * 4);

            if (this.m_fltCoief != 1 && this.m_fltCoief != 0)
            {
                for (int i = 0; i < ret; i++)
                {
                    lstYData[i] = lstYData[i] * this.m_fltCoief;
                }                
            }

            if (ret == 0)
            {
                if (null == lstXData)
                    lstXData = new float[0];
                return 0;
            }

            if (isNeedX)
            {

                CalXData(start, ret, ref lstXData);
            }

            return ret;
        }
       

       
        #endregion

        public override string GetXUnit()
        {
            return "s";
        }

        public override bool SetParamValue(string paramName, object value)
        {
            if (paramName == "ModalCoief")
            {
                // value must be a boxed float, since it is unboxed with a direct cast.
                m_fltCoief = (float)value;
                return true;
            }
            return false;
        }

        public override bool GetParamValue(string paramName, object param, out object value)
        {
            if (paramName == "ModalCoief")
            {
                value = m_fltCoief;
                return true;
            }
            return base.GetParamValue(paramName, param, out value);
        }
    }
}
