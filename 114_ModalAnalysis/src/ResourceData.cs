/*
 * Declares the value types passed between the UI and the modal algorithms. ResourceData carries
 * fit settings and flattened FRF input, and DestinationData carries frequencies, damping, shapes,
 * fitted FRFs and normalized results. Both are structs, so assigning one copies its fields, while
 * the arrays inside stay shared. DataPosition marks a range inside a data block, and NodeData
 * describes a measuring point with its coordinates.
 */
using System;
using ObdeVio;

namespace ModalAnalysis
{
    /// <summary>
    /// == and != compare all three fields, while Equals and GetHashCode use the default value-type
    /// behaviour.
    /// </summary>
    public struct DataPosition
    {
        public int BlockIndex;
        public long StartIndex;
        public long EndIndex;

        public static bool operator ==(DataPosition left, DataPosition right)
        {
            return left.BlockIndex == right.BlockIndex && left.StartIndex == right.StartIndex && left.EndIndex == right.EndIndex;
        }
        public static bool operator !=(DataPosition left, DataPosition right)
        {
            return left.BlockIndex != right.BlockIndex || left.StartIndex != right.StartIndex || left.EndIndex != right.EndIndex;
        }
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
   /// <summary>
   /// Input for a recognition run; PolyFD requires FitNum, DataCount, OrderCount and FreqResolution
   /// to be positive and the FRF arrays to hold FitNum × DataCount values.
   /// </summary>
   public struct ResourceData
    {
       public int AddMode;
       public int FitNum;
       public int DataCount;
       public int OrderCount;
       public double FreqResolution;
       public int IsFreqOffset;
       public int FreqOffsetCount;
       public int FactCount;
       public double StartFreq;
       public double EndFreq;
       public int RefNo;
       /// <summary>
       /// Real and imaginary FRF parts stored flat, one block of DataCount points per fitted point.
       /// </summary>
       public double[] FRFre;
       public double[] FRFim;
       public double[] Xdata;
       public double[] ChooseFreq;
       public int[] ChooseFreqIndex;
       public int NormWary; 
       /// <summary>
       /// Returns to an empty input, with NormWary set to 1, counts and frequencies set to zero and
       /// arrays set to null.
       /// </summary>
       internal void Reset()
       {
           NormWary = 1;
           this.RefNo = 0;
           this.FitNum = 0;
           this.StartFreq = 0;
           this.EndFreq = 0;
           this.AddMode = 0;
           this.FactCount =0; 
           this.DataCount = 0;
           this.OrderCount = 0;
           this.IsFreqOffset = 0;
           this.FreqResolution = 0;
           this.FreqOffsetCount = 0;
           this.FRFre = null;
           this.FRFim = null;
           this.Xdata = null;
           this.ChooseFreq = null;           
           this.ChooseFreqIndex = null;           
       }
    }

   /// <summary>
   /// Output of a recognition run; an instance with all arrays null stands for no result.
   /// </summary>
   public struct DestinationData
   {
       public double[] Freq;
       public double[] Damp;
       public double[] ChooseFreq;
       public double[] RefZxre;
       public double[] RefZxim;
       public double[] Zxre;
       public double[] Zxim;
       public double[] FitFRFre;
       public double[] FitFRFim;
       public double[] FitFRFamp;
       public double[] FitFRFphase;
       public double[] NormVibRe;
       public double[] NormVibIm;
       public double[] Mass;
       public double[] Rigid;
       /// <summary>
       /// Clears the same eleven arrays that == compares; NormVibRe, NormVibIm, Mass and Rigid keep
       /// their values.
       /// </summary>
       internal void Reset()
       {
           this.ChooseFreq = null;
           this.Damp = null;
           this.Freq = null;
           this.RefZxre = null;
           this.RefZxim = null;
           this.Zxre = null;
           this.Zxim = null;
           this.FitFRFre = null;
           this.FitFRFim = null;
           this.FitFRFamp = null;
           this.FitFRFphase = null;
       }

       /// <summary>
       /// Compares array references, not contents, so two results with equal numbers in separate
       /// arrays are unequal.
       /// </summary>
       public static bool operator ==(DestinationData left, DestinationData right)
       {
           return left.Freq == right.Freq && left.Damp == right.Damp && left.ChooseFreq == right.ChooseFreq
               && left.RefZxre == right.RefZxre && left.RefZxim == right.RefZxim && left.Zxre == right.Zxre && left.Zxim == right.Zxim
               && left.FitFRFre == right.FitFRFre && left.FitFRFim == right.FitFRFim && left.FitFRFamp == right.FitFRFamp && left.FitFRFphase == right.FitFRFphase;
       }
       public static bool operator !=(DestinationData left, DestinationData right)
       {
           return left.Freq != right.Freq || left.Damp != right.Damp || left.ChooseFreq != right.ChooseFreq
               || left.RefZxre != right.RefZxre || left.RefZxim != right.RefZxim || left.Zxre != right.Zxre || left.Zxim != right.Zxim
               || left.FitFRFre != right.FitFRFre || left.FitFRFim != right.FitFRFim || left.FitFRFamp != right.FitFRFamp || left.FitFRFphase != right.FitFRFphase;
       }
       public override bool Equals(object obj)
       {
           return base.Equals(obj);
       }
       public override int GetHashCode()
       {
           return base.GetHashCode();
       }
   }

   /// <summary>
   /// 节点数据类
   /// </summary>
   public class NodeData : ICloneable
   {
       /// <summary>
       /// 测试点编号
       /// </summary>
       public int TestNo;
       /// <summary>
       /// 测点方向
       /// </summary>
       public CoordSystem Coord;
       /// <summary>
       /// X 方向
       /// </summary>
       public double X;

       /// <summary>
       /// Y 方向
       /// </summary>
       public double Y;

       /// <summary>
       /// Z 方向
       /// </summary>
       public double Z;
       #region ICloneable
       /// <summary>
       /// MemberwiseClone gives a shallow copy holding the same field values.
       /// </summary>
       public object Clone()
       {
           return this.MemberwiseClone();
       }
       #endregion
   }
}
