/*
 * Shared definitions for modal data. They cover the force type that picks file suffix and signal
 * kind, the experiment method stored as an int in data file headers, and a block-and-range
 * position value. ModelGlobalParam holds the data directory and current settings.
 */
using System;
using Algorithm;

namespace PelviFen
{
    /// <summary>
    /// 枚举测力方式
    /// 测力数据
    /// 非测力数据
    /// </summary>
    public enum ForceType
    {
        MEASUER_FORCE,
        NOMEASURE_FORCE
    }
    /// <summary>
    /// 模型的实验方法
    /// 根据不同实验方法与不同数据类型决定不同的计算方法，必须与方法匹配
    /// 
    /// </summary>
      [Serializable]
    public enum ModalMethod
    {
        MISO, //Frf Signal
        SIMO, //Frf Signal
        MIMO,  //Frf or ODS Signal
        // the identification methods the ModalIDMeasure pages name
        FFTAnalyze,
        P_LSCF
    }
    public struct DataPosition
    {
        public int BlockIndex { get; set; }


        public long StartIndex { get; set; }
        public long EndIndex { get; set; }

        /// <summary>
        /// Equal only when block index, start and end all match.
        /// </summary>
        public static bool operator ==(DataPosition left, DataPosition right)
        {
            return left.BlockIndex == right.BlockIndex && left.StartIndex == right.StartIndex && left.EndIndex == right.EndIndex;
        }

        public static bool operator !=(DataPosition left, DataPosition right)
        {
            return !(left.BlockIndex == right.BlockIndex && left.StartIndex == right.StartIndex && left.EndIndex == right.EndIndex);
        }
        public override bool Equals(object obj)
        {
            return obj is DataPosition && this == (DataPosition)obj;
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class ModelGlobalParam
    {
        public void SetModalDir(string dir)
        {
            MODAL_DIR = dir;
        }
        /// <summary>
        /// Static, so SetModalDir on any instance changes it for all of them.
        /// </summary>
        public static string MODAL_DIR = "Model"; //模态测试目录
        public const string MODAL_MODEL_SUFFIX = ".pelvifenmodel"; //模态测试扩展名
        public ForceType MeasureForceType { get; set; }
        public ModalMethod Method { get; set; }
    }
}
