/*
 * Adds static wrappers to FFTAlgorithm that take their arguments as object; most cast them to
 * concrete types and forward to a single library or instance call, so a caller holding only object
 * references can reach these operations. None keeps state, and a wrong argument type ends in an
 * InvalidCastException from the cast. TRACE is defined so that the Trace.WriteLine call in
 * TraceLine, which is conditional on that symbol, is kept.
 */
#define TRACE
using System;
using System.Collections.Generic;
using ObdeVio;
namespace Algorithm
{
    public partial class FFTAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Casts to FFTAlgorithm, not the base DHAlgorithm, so it accepts only FFTAlgorithm
        /// instances; the sample-frequency and block-size wrappers take any DHAlgorithm.
        /// </summary>
        internal static bool IsAlgorithmStatusOn(object algorithm)
        {
            return ((FFTAlgorithm)algorithm).IsExistStatusOn();
        }

        internal static int GetSignalDataType(object signal)
        {
            return ((Signal)signal).GetDataType();
        }

        internal static int GetPosListCount(object posList)
        {
            return ((List<DATAPOS>)posList).Count;
        }

        internal static void SetProcessPosCount(object processData, int index, long count)
        {
            ((ProcessData)processData).SetPosCount(index, count);
        }

        /// <summary>
        /// StackTrace is null for an exception that was never thrown.
        /// </summary>
        internal static object GetExceptionMessage(object exception)
        {
            return ((Exception)exception).Message;
        }

        internal static object GetExceptionStackTrace(object exception)
        {
            return ((Exception)exception).StackTrace;
        }

        /// <summary>
        /// The text is cast to string, so a non-string argument fails here before anything is
        /// written.
        /// </summary>
        internal static void WriteLogText(object text, ObdeVio.Utility.LogLevel level)
        {
            ObdeVio.Utility.WriteLog((string)text, level);
        }

        internal static float GetSignalAnalysisFreq(object signal)
        {
            return ((Signal)signal).GetAnalysisFreq();
        }

        internal static float GetAlgorithmSampleFreq(object algorithm)
        {
            return ((DHAlgorithm)algorithm).GetSampleFreq();
        }

        internal static object ToDoubleArray(object data)
        {
            return ObdeVio.ExtFun.ToDouble((float[])data);
        }

        /// <summary>
        /// A null format throws ArgumentNullException and a placeholder index above 1 throws
        /// FormatException.
        /// </summary>
        internal static object FormatText(object format, object arg0, object arg1)
        {
            return string.Format((string)format, arg0, arg1);
        }

        /// <summary>
        /// Output goes only to the registered Trace listeners.
        /// </summary>
        internal static void TraceLine(object text)
        {
            System.Diagnostics.Trace.WriteLine((string)text);
        }

        internal static int GetFloatListCount(object list)
        {
            return ((List<float>)list).Count;
        }

        internal static object FloatListToArray(object list)
        {
            return ((List<float>)list).ToArray();
        }

        internal static bool GetAverageReal(object average, object data)
        {
            return ((ComplexAverage)average).GetReal((float[])data);
        }

        /// <summary>
        /// The four spectrum wrappers differ only in the ZoomFFTDradaVia method they call; each
        /// passes the spectrum as fcomplex[] and result as float[], with dataCount forwarded
        /// unchanged.
        /// </summary>
        internal static bool GetSpectrumAmple(int dataCount, object spectrum, object result)
        {
            return ZoomFFTDradaVia.GetAmple(dataCount, (fcomplex[])spectrum, (float[])result);
        }

        internal static bool GetSpectrumReal(int dataCount, object spectrum, object result)
        {
            return ZoomFFTDradaVia.GetReal(dataCount, (fcomplex[])spectrum, (float[])result);
        }

        internal static bool GetSpectrumImag(int dataCount, object spectrum, object result)
        {
            return ZoomFFTDradaVia.GetImag(dataCount, (fcomplex[])spectrum, (float[])result);
        }

        internal static bool GetSpectrumPhase(int dataCount, object spectrum, object result)
        {
            return ZoomFFTDradaVia.GetPhase(dataCount, (fcomplex[])spectrum, (float[])result);
        }

        internal static bool DeleteSourceFile(object sourceOperator)
        {
            return ((SourceDataOperator)sourceOperator).DelFile();
        }

        internal static void DeleteAlgorithmFiles(object algorithm)
        {
            ((DHAlgorithm)algorithm).DelAllFile();
        }

        internal static void CloseAlgorithmFile(object algorithm)
        {
            ((DHAlgorithm)algorithm).CloseFile();
        }

        internal static void CloseSourceFile(object sourceOperator)
        {
            ((SourceDataOperator)sourceOperator).CloseFile();
        }

        internal static Type GetSignalHeaderType(object signal)
        {
            return ((Signal)signal).GetHeaderType();
        }

        internal static int SizeOfType(Type type)
        {
            // Marshal.SizeOf gives the unmanaged size of the type, which can differ from its
            // managed size, and throws ArgumentException for generic or non-marshalable types.
            return System.Runtime.InteropServices.Marshal.SizeOf(type);
        }

        internal static object ConvertObjectToBytes(object value)
        {
            return ObjectBytesMutualConvert.ObjectToBytes(value);
        }

        internal static bool WriteSourceHeadData(object sourceOperator, int position, object buffer, int offset, int size)
        {
            return ((SourceDataOperator)sourceOperator).WriteHeadData(position, (byte[])buffer, offset, size);
        }

        internal static int ReadSourceHeadData(object sourceOperator, object buffer, int offset, int size)
        {
            return ((SourceDataOperator)sourceOperator).ReadHeadData((byte[])buffer, offset, size);
        }

        internal static object ConvertBytesToObject(object buffer, int offset, int size, Type type)
        {
            return ObjectBytesMutualConvert.BytesToObject((byte[])buffer, offset, size, type);
        }

        internal static bool IsHeadFlagCorrect(object headInfo)
        {
            return ((FileHeadInfo)headInfo).IsFlagCorrect();
        }

        internal static int GetHeadInfoSize(object headInfo)
        {
            return ((FileHeadInfo)headInfo).GetHeadInfoSize();
        }

        internal static object CloneSignalHeader(object header)
        {
            return ((SignalHeader)header).Clone();
        }

        internal static void SetSignalHeader(object signal, object header)
        {
            ((Signal)signal).SetHeader((SignalHeader)header);
        }

        internal static void SetHeadSignalHeaderSize(object headInfo, int index, int offset, int size)
        {
            ((FileHeadInfo)headInfo).SetSignalHeaderSize(index, offset, size);
        }

        internal static Type GetTypeByHandle(RuntimeTypeHandle handle)
        {
            return Type.GetTypeFromHandle(handle);
        }

        internal static void SetSignalDataOperator(object signal, object sourceOperator)
        {
            ((Signal)signal).SetDataOperator((SourceDataOperator)sourceOperator);
        }

        internal static int GetAlgorithmInstantBlockSize(object algorithm)
        {
            return ((DHAlgorithm)algorithm).GetInstantBlockSize();
        }

        internal static void SetSourceParam(object sourceOperator, object dataCollect, int index, int count, float sampleFreq, int type, int begin)
        {
            ((SourceDataOperator)sourceOperator).SetParam((CDataCollect)dataCollect, index, count, sampleFreq, type, begin);
        }

        internal static bool OpenSourceFile(object sourceOperator, object fileName, object keyFileName, object extName, bool create, bool readOnly, bool share)
        {
            return ((SourceDataOperator)sourceOperator).OpenFile((string)fileName, (string)keyFileName, (string)extName, create, readOnly, share);
        }

        internal static void SetSignalColor(object signal, int color)
        {
            ((Signal)signal).SetColor(color);
        }

        /// <summary>
        /// Like IsAlgorithmStatusOn, this requires an FFTAlgorithm instance rather than any
        /// DHAlgorithm.
        /// </summary>
        internal static void CreateOrOpenAlgorithmFile(object algorithm, object fileName, bool open)
        {
            ((FFTAlgorithm)algorithm).CreateOrOpenFile((string)fileName, open);
        }

        internal static TimeSpan SubtractTime(DateTime end, DateTime start)
        {
            // Negative when end is earlier than start.
            return end - start;
        }

        internal static int ReadIniInt(object iniFile, object section, object key, int defaultValue)
        {
            return ((ObdeVio.CommonIniFile)iniFile).ReadInt((string)section, (string)key, defaultValue);
        }

        internal static object ReadIniString(object iniFile, object section, object key, object defaultValue)
        {
            return ((ObdeVio.CommonIniFile)iniFile).ReadString((string)section, (string)key, (string)defaultValue);
        }

        internal static float ParseFloat(object text)
        {
            // float.Parse uses the current culture, so the decimal separator depends on the
            // machine's settings; bad text throws FormatException and null throws
            // ArgumentNullException.
            return float.Parse((string)text);
        }

        internal static bool DirectoryExists(object path)
        {
            // Directory.Exists returns false instead of throwing for a null, empty or invalid path
            // and when access is denied.
            return System.IO.Directory.Exists((string)path);
        }

        internal static object CombinePath(object path1, object path2)
        {
            // Path.Combine returns path2 alone when it is rooted; a null part throws
            // ArgumentNullException.
            return System.IO.Path.Combine((string)path1, (string)path2);
        }

        internal static int GetIntListCount(object list)
        {
            return ((List<int>)list).Count;
        }

        internal static int GetSignalMacChannelId(object signal)
        {
            return ((Signal)signal).GetMacChnID();
        }

        internal static int WriteIniString(object iniFile, object section, object key, object value)
        {
            ((ObdeVio.CommonIniFile)iniFile).WriteString((string)section, (string)key, (string)value);
            // The returned 0 is constant and carries no result from WriteString.
            return 0;
        }

        internal static void CopyArray(object source, int sourceIndex, object destination, int destinationIndex, int length)
        {
            // Array.Copy copies correctly when source and destination are the same array and
            // ranges overlap, and throws when either range falls outside its array or the element
            // types are incompatible.
            Array.Copy((Array)source, sourceIndex, (Array)destination, destinationIndex, length);
        }

        internal static double Power(double x, double y)
        {
            // Math.Pow returns NaN for a negative base with a non-integer exponent.
            return Math.Pow(x, y);
        }

        internal static double Log10(double value)
        {
            // Math.Log10 returns negative infinity for zero and NaN for negative input rather than
            // throwing.
            return Math.Log10(value);
        }

        internal static void InitializeArrayData(object array, RuntimeFieldHandle fieldHandle)
        {
            // RuntimeHelpers.InitializeArray fills the array from the static data of the field
            // named by the handle; that data must be large enough for the array and the element
            // type must be primitive.
            System.Runtime.CompilerServices.RuntimeHelpers.InitializeArray((Array)array, fieldHandle);
        }
    }
}
