/*
 * Binds one native routine from a separate library through P/Invoke with the C calling convention.
 * The caller allocates every array argument.
 */
using System;
using System.Runtime.InteropServices;

namespace Algorithm
{
    public class ShapeToNormed
    {
        public const String MODALFD_LIB = "ModalFDFunc.dll";
        [DllImport(MODALFD_LIB, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern void ShapeNormed(int nNormWary, int nFitNum, int nFreqCount, int nRePos, double[] dbZxReal, double[] dbZxImg, double[] dbFreq, double[] dbNormVibReal, double[] dbNormVibImg, double[] dbMass, double[] dbRigid);
    }
}
