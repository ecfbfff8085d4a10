/*
 * Defines the data types the modal services share. These are a mutable parameter set for a fitting
 * run, a transfer-block Signal, model-file entries, and a shape hierarchy. In that hierarchy,
 * ModalShape holds ModalSingleShape modes, each with frequency and damping, and each mode holds
 * one ModalMeaShape per measurement point. ModalShape keeps each mode's Model equal to its list
 * position through AddShape and DelShape, and GetShape(int) relies on this. GetSameMeaShape keeps
 * only modes whose point count equals the first mode's, packing them one after another.
 * ModalShapeArchive reads and writes the files.
 */
using System;
using System.Collections.Generic;
using Algorithm;
using System.IO;
using ObdeVio;

namespace PelviFen
{
    public class ModalResourceData
    {
        /// <summary>
        /// 频率添加方式：0调整频率，1点击添加
        /// </summary>
        public int AddMode;
        /// <summary>
        /// 拟合次数
        /// </summary>
        public int FitNum;
        /// <summary>
        /// 数据点个数
        /// </summary>
        public int DataCount;
        /// <summary>
        /// 数据添加位置：0在线，1离线
        /// </summary>
        public DataPosition DataPosition;
        /// <summary>
        /// 拟合阶数
        /// </summary>
        public int OrderCount;
        public int OrderUpLimit;
        /// <summary>
        /// 频率分辨率
        /// </summary>
        public double FreqResolution;
        /// <summary>
        /// 是否要进行频偏修正
        /// </summary>
        public int IsFreqOffset;
        /// <summary>
        /// 频偏修正的频率点个数
        /// </summary>
        public int FreqOffsetCount;
        /// <summary>
        /// 模态检查中活动的FactScreen
        /// </summary>
        public int FactCount;
        public double StartFreq;
        public double EndFreq;
        /// <summary>
        /// 以那个测点为参考点进行拟合
        /// </summary>
        public int RefNo;
        public double[] FRFre;
        public double[] FRFim;
        public double[] Xdata;
        public double[] ChooseFreq;
        public int[] ChooseFreqIndex;

        public int NormWary = 1;

        /// <summary>
        /// Clears the counters, frequencies and arrays, but leaves DataPosition, OrderUpLimit and
        /// NormWary unchanged.
        /// </summary>
        public void Reset()
        {
            RefNo = 0;
            FitNum = 0;
            StartFreq = 0;
            EndFreq = 0;
            AddMode = 0;
            FactCount = 0;
            DataCount = 0;
            OrderCount = 0;
            IsFreqOffset = 0;
            FreqResolution = 0;
            FreqOffsetCount = 0;
            FRFre = null;
            FRFim = null;
            Xdata = null;
            ChooseFreq = null;
            ChooseFreqIndex = null;
        }
    }
    public class ModalBlockSignal : Signal
    {
        /// <summary>
        /// Header and attributes are created as the Transfer types, so the casts in
        /// GetTransferAttri and GetTransferHeader succeed as long as those fields keep these
        /// objects.
        /// </summary>
        public ModalBlockSignal()
        {
            m_Header = new TransferHeader();
            m_SignalAttri = new TransferAttri();
            
            //信号的数据类型
            m_Header.m_SignalType = 26;
            // The attribute copies the header's type so both report the same signal type.
            m_SignalAttri.m_SignalType = m_Header.m_SignalType;

            m_DataBuffer = new DataBuffer(1);

            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;            
        }

        public TransferAttri GetTransferAttri()
        {
            return (TransferAttri)m_SignalAttri;
        }

        public TransferHeader GetTransferHeader()
        {
            return (TransferHeader)m_Header;
        }

        public override int GetMaxScreenSize()
        {           
            // For example, an analysis block size of 1024 gives 1024 / 2.56 = 400, plus 1, so 401.
            return (int)(m_SignalAttri.m_AnalysisBlockSize / 2.56f) + 1;    
        }
        public override int GetOverlap()
        {
            TransferAttri pTransferAttri = GetTransferAttri();
            // Overlap comes from the FFT parameters only when m_nStoreType is 0; for any other
            // store type it is 0.
            if (pTransferAttri.m_FRFAlgParam.m_nStoreType == 0)
            {
                return pTransferAttri.m_FRFAlgParam.m_FFTAlgParam.m_nOverlap;
            }
            else
            {
                return 0;
            }
        }

        public override string GetXUnit()
        {
            return "Hz";
        }
        public override void InitMemoryBufferCount()
        {
            this.m_DataBuffer.SetBlockBufferSize(1, 1);
        }        

        /// <summary>
        /// Names starting with "Ref" read the reference point info from TransferAttri, while the
        /// "Respond" and "Res" names read the signal's own m_ModalParam. Unknown names fall through
        /// to the base class.
        /// </summary>
        public override bool GetParamValue(string strParamName, object param, out object Value)
        {
            bool result = false;

            switch (strParamName)
            {
                case "RefModalParam":
                    Value = this.GetTransferAttri().m_RefModalInfo;
                    result = true;
                    break;
                case "RefMeasureNodeID":
                    Value = GetTransferAttri().m_RefModalInfo.MeaNodeID;
                    result = true;
                    break;
                case "RespondNodeID":
                    Value = GetAttri().m_ModalParam.MeaNodeID;
                    result = true;
                    break;
                case "RefNodeDirection":
                    Value = GetTransferAttri().m_RefModalInfo.Direction;
                    result = true;
                    break;

                case "ResNodeDirection":
                    Value = GetAttri().m_ModalParam.Direction;
                    result = true;
                    break;

                case "RefNodeCoord":

                    Value = GetTransferAttri().m_RefModalInfo.Coordinate;
                    result = true;

                    break;

                default:
                    result = base.GetParamValue(strParamName, param, out Value);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Only the three reference fields can be set, and value must be a boxed int or the cast
        /// throws. Other names return false without calling the base class.
        /// </summary>
        public override bool SetParamValue(string paramName, object value)
        {
            bool result = false;

            switch (paramName)
            {
                case "RefMeasureNodeID":
                    GetTransferAttri().m_RefModalInfo.MeaNodeID = (int)value;
                    result = true;
                    break;
                case "RefNodeDirection":
                    GetTransferAttri().m_RefModalInfo.Direction = (int)value;
                    result = true;
                    break;
                case "RefNodeCoord":
                    GetTransferAttri().m_RefModalInfo.Coordinate = (int)value;
                    result = true;
                    break;               
                default:
                    break;
            }

            return result;
        }

        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, 
            int nCount, ref float[] lstYData, ref float[] lstXData)
        {            
            // Always reads block 0, whatever nBlockIndex is, and then CalXData overwrites the x
            // values with frequencies.
            m_DataBuffer.GetBlockData(0, iStart, nCount, ref lstYData, ref lstXData);            
            CalXData(iStart, nCount, ref lstXData);
            return (nCount);
        }

        /// <summary>
        /// Wraps iStart into one block, clamps the count to the block end, and uses sample
        /// frequency / block size as the step. For example, 2560 / 1024 gives 2.5. Then iStart 1030
        /// with nCount 10 becomes start 6, giving x values 15.0, 17.5 and so on.
        /// </summary>
        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            SignalAttri attri = GetAttri();
            long nBlkSize = attri.m_AnalysisBlockSize;
            //数据对BLH取余

            iStart = iStart % nBlkSize;
            if (iStart + nCount > nBlkSize)
            nCount = nBlkSize - iStart;

            float fFreqRes = attri.GetSampleFreq() / nBlkSize;

            // An array that is long enough is reused, and entries past nCount keep their old
            // values.
            if (lstXData == null || lstXData.Length < nCount)
            {
                lstXData = new float[nCount];
            }

            for (int i = 0; i < nCount; i++)
            {
                lstXData[i] = (iStart + i ) * fFreqRes;
            }

            return nCount;
        }
    }

    public class ModalModel
    {       
        /// <summary>
        /// Runs once, on the first use of the type, so both values are fixed for the life of the
        /// process.
        /// </summary>
        static ModalModel()
        {
            Extension = ObdeVio.MultiLanguage.GetText(4402);
            Folder = ObdeVio.MultiLanguage.GetText(4438);
        }
        public string Name{ get; set; }
        public string Path { get; set; }
         
        public static string Extension { get; private set; }
        public static string Folder { get; private set; }
    }

    public class ModelFile : NotifyPropertyChanged
    {
        private string path;
        public string Path
        {
            get{ return path;}
            // value.Equals is called on the new value, so Path must not be set to null.
            set { if (!value.Equals(path)) { path = value;OnPropertyChanged("Path"); } }
        }

        private string displayName;
        public string DisplayName
        {
            get { return displayName; }
            // Raises the notification whenever the old name is null or empty, even when the value
            // is unchanged.
            set { if (string.IsNullOrEmpty(displayName) || !displayName.Equals(value)) { displayName = value; OnPropertyChanged("DisplayName"); } }
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }

    public class ModalShape
    {
        public string ShapeName { get; set; }
        public string Path { get; set; }

        public void SaveShape()
        {
            ModalShapeArchive.Write(this);
        }

        /// <summary>
        /// Returns the point count of the mode at position 0, or 0 when there are no modes. The
        /// GetSameMeaShape methods use this count as the filter.
        /// </summary>
        public int GetShapeSameMeaCount()
        {
            if (m_ModelShapes == null || m_ModelShapes.Count == 0)
            {
                return 0;
            }
            else
            {
                return m_ModelShapes[0].MeaShapes.Count;
            }
        }
        /// <summary>
        /// For example, modes with point counts 3, 3, 2 and 3 give nCount 3 and an array of 9.
        /// Modes 0, 1 and 3 fill offsets 0, 3 and 6. inputIndex ends as the reference position of
        /// the last packed mode, or 0 if that mode has no reference point.
        /// </summary>
        public void GetSameMeaShape(out dcomplex[] shapes, out int inputIndex)
        {
            inputIndex = 0;
            if (m_ModelShapes == null || m_ModelShapes.Count == 0)
            {
                shapes = new dcomplex[0]; 
                return;
            }
            int nModalCount = 0;
            int nCount = GetShapeSameMeaCount();
            for (int i = 0; i < m_ModelShapes.Count; ++i)
            {
                if (m_ModelShapes[i].GetMeaCount() == nCount)
                {
                    nModalCount += m_ModelShapes[i].GetMeaCount();
                }
            }
            shapes = new dcomplex[nModalCount];
            int nModalIndex = 0;
            for (int i = 0; i < m_ModelShapes.Count; ++i)
            {
                if (m_ModelShapes[i].GetMeaCount() == nCount)
                {
                    m_ModelShapes[i].GetShape(shapes, nModalIndex * nCount, out inputIndex);
                    nModalIndex++;
                }
            }
        }

        /// <summary>
        /// Returns the same ModalSingleShape objects, not copies, so edits through the list change
        /// this ModalShape.
        /// </summary>
        public List<ModalSingleShape> GetSameMeaShape()
        {
            List<ModalSingleShape> shapes = new List<ModalSingleShape>();
            int nCount = GetShapeSameMeaCount();
            for (int i = 0; i < m_ModelShapes.Count; ++i)
            {
                if (m_ModelShapes[i].GetMeaCount() == nCount)
                {
                    shapes.Add(m_ModelShapes[i]);
                }
            }
            return shapes;
        }

        /// <summary>
        /// Matches on Model, not on list position, and returns null when no mode has that index.
        /// </summary>
        public ModalSingleShape GetShape(int nIndex)
        {
            for (int i = 0; i < m_ModelShapes.Count; i++)
            {
                if (m_ModelShapes[i].Model == nIndex)
                {
                    return m_ModelShapes[i];
                }
            }
            return null;
        }

        public int GetShapeCount()
        {
            return m_ModelShapes.Count;
        }
        /// <summary>
        /// Removes the first match, then renumbers all modes. For example, deleting index 1 from
        /// Models 0, 1, 2 leaves two modes renumbered 0 and 1.
        /// </summary>
        public void DelShape(int nIndex)
        {
            for (int i = 0; i < m_ModelShapes.Count; i++)
            {
                if (m_ModelShapes[i].Model == nIndex)
                {
                    m_ModelShapes.RemoveAt(i);
                    break;
                }
            }
            for (int i = 0; i < m_ModelShapes.Count; i++)
            {
                m_ModelShapes[i].Model = i;
            }
        }

        /// <summary>
        /// Overwrites the incoming shape's Model with its new position, changing the caller's
        /// object.
        /// </summary>
        public void AddShape(ModalSingleShape shape)
        {
            shape.Model = m_ModelShapes.Count;
            m_ModelShapes.Add(shape);
        }
        protected List<ModalSingleShape> m_ModelShapes = new List<ModalSingleShape>();       
        public List<ModalSingleShape> ModalSingleShapes
        {
            get 
            {
                return m_ModelShapes;
            }
        }
    }

    public class ModalSingleShape
    {
        /// <summary>
        /// 模态阶次
        /// </summary>
        public int Model{ get; set; }
        /// <summary>
        /// One-based number for display; Model itself starts at 0.
        /// </summary>
        public int ModelDisplay
        {
            get { return Model + 1; }
        }
        /// <summary>
        /// 频率
        /// </summary>
        public double Frequency { get; set; }
        /// <summary>
        /// 阻尼比
        /// </summary>
        public double DampingRatio { get; set; }
        public double DampingRatioPercent
        {
            // For example, a DampingRatio of 0.025 gives 2.5.
            get { return DampingRatio * 100.0d; }
        }
        /// <summary>
        /// 各个测点处的振型
        /// </summary>
        public List<ModalMeaShape> MeaShapes { get; set; }

        public void GetShape(dcomplex[] shapes, int nOffset, out int inputIndex)
        {
            inputIndex = 0;
            // When the array is null or too short, nothing is written and inputIndex stays 0.
            if (shapes == null || shapes.Length < MeaShapes.Count + nOffset)
            {
                return;
            }
            for (int i = 0 ; i < MeaShapes.Count; i++)
            {
                shapes[i + nOffset] = MeaShapes[i].Shape;;
                if (MeaShapes[i].IsRef)
                {
                    // If several points are flagged IsRef, the last one wins.
                    inputIndex = i;
                }
            }
        }

        public int GetMeaCount()
        {
            return MeaShapes.Count;
        }

        /// <summary>
        /// Never returns 0, so modes of equal frequency have no defined order after a sort.
        /// </summary>
        public static int CompareByFreq(ModalSingleShape a, ModalSingleShape b)
        {
            if (a.Frequency < b.Frequency)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }
    }

    public class ModalMeaShape
    {
        /// <summary>
        /// 测点编号
        /// </summary>
        public int MeaNodeID { get; set; }
        /// <summary>
        /// 是否为输入参考点
        /// </summary>
        public bool IsRef { get; set; }
        /// <summary>
        /// 坐标系
        /// </summary>
        public int Coordinate{ get; set; }
        /// <summary>
        /// 方向
        /// </summary>
        public int Direction { get; set; }
        /// <summary>
        /// 信号类型
        /// </summary>
        public string ForceType { get; set; }
        public string Dir { get { return ModalParam.GetDir(Direction, Coordinate); } }
        /// <summary>
        /// 复数振型数据
        /// </summary>
        public dcomplex Shape { get; set; }
        /// <summary>
        /// 卓形图幅值
        /// </summary>
        public double ScfcMag { get; set; }
        /// <summary>
        /// 卓形图相位
        /// </summary>
        public double ScfcPhase { get; set; }

        public ModalMeaShape Clone()
        {
            // MemberwiseClone copies every backing field into a new object, without cloning
            // further.
            return (ModalMeaShape)this.MemberwiseClone();
        }
    }
}
