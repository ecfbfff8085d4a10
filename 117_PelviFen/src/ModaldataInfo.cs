/*
 * Holds a modal data set's force type, experiment method, signal list and validity flag. Its
 * static helpers read a whole time series, a sample range, or block data from a signal, with the
 * signal allocating the arrays.
 */
using System.Collections.Generic;
using Algorithm;

namespace PelviFen
{
    public class ModalDataInfo
    {
        public ModalDataInfo()
        {
            Signals = new System.Collections.Generic.List<Algorithm.Signal>();
        }

        public ForceType Datatype
        {
            get;
            set;
        }
        public ModalMethod ModelExperMethod
        {
            get;
            set;
        }

        public System.Collections.Generic.List<Algorithm.Signal> Signals
        {
            get;
            set;
        }
        public bool IsValid
        {
            get;
            set;
        }
        #region 便利化方法
        /// <summary>
        /// A null or non-time-serial signal gives empty arrays and 0; otherwise the outputs start
        /// null so the signal allocates them, and the number of samples read is returned.
        /// </summary>
        public static long ReadSerialSignalAllData(Algorithm.Signal signal, out float[] yData, out float[] xData, bool needX)
        {
            if (null == signal || !signal.IsTimeSerial())
            {
                yData = new float[0];
                xData = new float[0];
                return 0;
            }

             long ptTotalDataCount = signal.GetTotalDataCount();
            
             yData  = null;
             xData  = null;
            
            return signal.ReadSerialDataFromFile(0, 0, ptTotalDataCount, ref yData, ref xData, needX);

        }
        /// <summary>
        /// Same as above but reads count samples from startIndex; clipping past the end is left to
        /// the signal's own read.
        /// </summary>
        public static long ReadSerialSignalAllData(Algorithm.Signal signal, long startIndex, long count,out float[] yData, out float[] xData, bool needX)
        {
            if (null == signal || !signal.IsTimeSerial())
            {
                yData = new float[0];
                xData = new float[0];
                return 0;
            }

            yData = null;
            xData = null;

            return signal.ReadSerialDataFromFile(0, startIndex, count, ref yData, ref xData, needX);

        }
  
        /// <summary>
        /// Reads instant 0 from the signal's memory buffer, not its file; a null or non-block
        /// signal gives empty arrays and 0.
        /// </summary>
        public static int ReadBlockSignalData(Algorithm.Signal signal, out float[] yData, out float[] xData)
        {
            if (null == signal || !signal.IsBlcokSerial())
            {
                yData = new float[0];
                xData = new float[0];
                return 0;
            }

            xData = null;
            yData = null;

            return signal.ReadBlockDataFromBuffer(0, 0, signal.GetAnalysisBlockSize(), ref yData, ref xData);
        }
        public static int ReadBlockSignalData(Algorithm.Signal signal, int start, int count, out float[] yData, out float[] xData)
        {
            if (null == signal || !signal.IsBlcokSerial())
            {
                yData = new float[0];
                xData = new float[0];
                return 0;
            }

            xData = null;
            yData = null;

            return signal.ReadBlockDataFromBuffer(0, start, count, ref yData, ref xData);
        }

        #endregion
    
    }
}
