/*
 * A signal that stores one matrix of floats, RowCount rows by ColumnCount columns, together with
 * an area height and width held in a MatrixSignalAttri. GetParamValue answers three extra keys,
 * the matrix axis values and the two area sizes, and passes others to the base class. Outside
 * real-time mode, ReadBlockDataFromFile checks that a block holds exactly the matrix and returns
 * it as a flat array with element indexes as X values.
 */
using System;

namespace Algorithm
{
    /// <summary>
    /// 声功率矩阵信号，以列为实测面
    /// </summary>
    public class SoundMatrixSignal : Signal
    {
        public SoundMatrixSignal():base()
        {
            // The attribute must be a MatrixSignalAttri, because every property getter below casts
            // to it.
            m_SignalAttri = new MatrixSignalAttri();
            m_SignalAttri.m_SignalType = 110;

            // The header copies the type code so header and attribute agree.
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;

            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
          
            m_DataBuffer = new DataBuffer(1);
        }

        #region 属性

        public int RowCount
        {
            get
            {
                return (m_SignalAttri as MatrixSignalAttri).RowCount;
            }
            set
            {
                // The setter does nothing when the attribute is of another type or the value is
                // unchanged; the getter has no such check.
                MatrixSignalAttri attr = m_SignalAttri as MatrixSignalAttri;
                if (attr != null && attr.RowCount != value)
                {
                    attr.RowCount = value;
                }
            }
        }

        public int ColumnCount
        {
            get
            {
                return (m_SignalAttri as MatrixSignalAttri).ColumnCount;
            }
            set
            {
                MatrixSignalAttri attr = m_SignalAttri as MatrixSignalAttri;
                if (attr != null && attr.ColumnCount != value)
                {
                    attr.ColumnCount = value;
                }
            }
        }

        public float AreaHeight
        {
            get
            {
                return (m_SignalAttri as MatrixSignalAttri).AreaHeight;
            }
            set
            {
                MatrixSignalAttri attr = m_SignalAttri as MatrixSignalAttri;
                if (attr != null && attr.AreaHeight != value)
                {
                    attr.AreaHeight = value;
                }
            }
        }

        public float AreaWidth
        {
            get
            {
                return (m_SignalAttri as MatrixSignalAttri).AreaWidth;
            }
            set
            {
                MatrixSignalAttri attr = m_SignalAttri as MatrixSignalAttri;
                if (attr != null && attr.AreaWidth != value)
                {
                    attr.AreaWidth = value;
                }
            }
        }
        #endregion 属性
        public override int GetBlockDataIndex(int instantIndex, double pos)
        {
            // Every instant and position map to block 0.
            return 0;
        }
        public override bool GetParamValue(string strParamName, object param, out object Value)
        {
            if ("RainFlowCoordData" == strParamName)
            {
                // 根据行列定义横、纵坐标
                float[][] arrValue = new float[2][];
                // Each axis gets one more value than cells, numbered 0 to n; a 2-row, 3-column
                // matrix gives X {0,1,2,3} and Y {0,1,2}.
                arrValue[0] = new float[this.ColumnCount + 1];
                arrValue[1] = new float[this.RowCount + 1];
                for (int i = 0; i <= this.RowCount; i++)
                {
                    arrValue[1][i] = i;
                }
                for (int i = 0; i <= this.ColumnCount; i++)
                {
                    arrValue[0][i] = i;
                }
                Value = arrValue;
                return true;
            }
            else if ("SoundMatrixAreaHeight" == strParamName)
            {
                Value = this.AreaHeight;
                return true;
            }
            else if ("SoundMatrixAreaWidth" == strParamName)
            {
                Value = this.AreaWidth;
                return true;
            }
            return base.GetParamValue(strParamName, param, out Value);
        }

        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            // Real-time signals take the base class path unchanged.
            if (this.m_SignalAttri.m_IsRealTime)
            {
                return base.ReadBlockDataFromFile(nBlockIndex,iStart,nCount,ref lstYData,ref lstXData);
            }
            byte[] byteMin;
            int ireturn = m_DataOperator.ReadBlockData(nBlockIndex, out byteMin, 0);
            int nSum = this.RowCount * this.ColumnCount;
            // 检查大小
            if (ireturn == 0 || nSum == 0 || byteMin.Length != nSum * 4)
            {
                lstYData = new float[0];
                lstXData = new float[0];
                return 0;
            }
            // The start wraps around the matrix size, and only the floats from there to the end
            // are copied to the front; with 12 values and iStart 14, the start is 2, ten floats
            // are copied and the last two stay 0.
            iStart = iStart % nSum;
            lstYData = new float[nSum];
            Buffer.BlockCopy(byteMin, iStart * 4, lstYData, 0, (nSum - iStart) * 4);
            int num = 0;
            // X holds the flat row-by-row index of each element, 0 to nSum-1, whatever the start.
            lstXData = new float[nSum];
            for (int i = 0; i < this.RowCount; i++)
            {
                for (int j = 0; j < this.ColumnCount; j++)
                {
                    lstXData[num] = num;
                    num++;
                }
            }
            // Returns the requested count, not the number of values copied.
            return nCount;
        }
    }
}
