/*
 * Static adapters that take object-typed arguments, cast them to SourceDataOperator, FileHeadInfo,
 * Signal or SignalHeader, and forward to one method of that type, returning its result unchanged.
 * A wrong argument type raises InvalidCastException at the cast, before the called method runs.
 */
using System;
using System.Resources;
using System.Xml.XPath;
using System.Windows.Controls;

using PhrasesAnalysis;
using TalveDor;
using ZalneBex;


namespace Algorithm
{
    /// <summary>
    /// 扫频测量运算类
    /// </summary>
    public partial class SweptAlgorithm : DHAlgorithm
    {
        internal static bool OpenSourceFile(object a, object b, object c, object d, bool e, bool f, bool g)
        {
            return ((SourceDataOperator)a).OpenFile((string)b, (string)c, (string)d, e, f, g);
        }

        internal static int GetMarshalSize(Type a)
        {
            // Marshal.SizeOf returns the unmanaged size of the type, which can differ from its
            // managed size, and throws for types that cannot be marshaled.
            return System.Runtime.InteropServices.Marshal.SizeOf(a);
        }

        internal static void SetFileSignalHeaderSize(object a, int b, int c, int d)
        {
            ((FileHeadInfo)a).SetSignalHeaderSize(b, c, d);
        }

        internal static object ConvertObjectToBytes(object a)
        {
            return ObjectBytesMutualConvert.ObjectToBytes(a);
        }

        internal static bool WriteSourceHeadData(object a, int b, object c, int d, int e)
        {
            // c must really be a byte[] for the cast to succeed; the integers are passed through
            // as given.
            return ((SourceDataOperator)a).WriteHeadData(b, (byte[])c, d, e);
        }

        internal static int ReadSourceHeadData(object a, object b, int c, int d)
        {
            return ((SourceDataOperator)a).ReadHeadData((byte[])b, c, d);
        }

        internal static object ConvertBytesToObject(object a, int b, int c, Type d)
        {
            return ObjectBytesMutualConvert.BytesToObject((byte[])a, b, c, d);
        }

        internal static bool IsHeadFlagCorrect(object a)
        {
            return ((FileHeadInfo)a).IsFlagCorrect();
        }

        internal static int GetFileHeadInfoSize(object a)
        {
            return ((FileHeadInfo)a).GetHeadInfoSize();
        }

        internal static Type GetSignalHeaderType(object a)
        {
            return ((Signal)a).GetHeaderType();
        }

        internal static object CloneSignalHeader(object a)
        {
            return ((SignalHeader)a).Clone();
        }
    }
}
