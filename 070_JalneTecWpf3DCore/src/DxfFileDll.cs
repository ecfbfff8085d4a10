/*
 * Wraps the DXF 12 reading functions of the native ModalFileRead.dll for managed callers. Each
 * static extern maps one exported cdecl function, and strings are passed as UTF-16. Each instance
 * method forwards its arguments and result unchanged. The class has no fields, so all reading
 * state lives on the native side and every DxfFileDll instance shares it.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Media.Media3D;

namespace JalneTec.Wpf3D.Core
{
    /// <summary>
    /// 透過C++的dll讀取DXF12檔
    /// </summary>
    public class DxfFileDll
    {
        [DllImport("ModalFileRead.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Dxf12_SetFileTitle(string cTitle);

        [DllImport("ModalFileRead.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Dxf12_SetFileName(string filename);

        /// <summary>
        /// The bool return here and the ref bool parameters below use default P/Invoke bool
        /// marshaling, a four-byte Win32 BOOL, so the native exports must use that size.
        /// </summary>
        [DllImport("ModalFileRead.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool Dxf12_Readdxf12();

        [DllImport("ModalFileRead.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Dxf12_GetTotalNode();

        [DllImport("ModalFileRead.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Dxf12_GetTotalLine();

        [DllImport("ModalFileRead.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Dxf12_GetTotalPlane();

        [DllImport("ModalFileRead.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Dxf12_GetTotalPart();

        /// <summary>
        /// This is the only getter that returns a double; the others return int. Success comes back
        /// through bSucc and is not raised as an exception.
        /// </summary>
        [DllImport("ModalFileRead.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern double Dxf12_GetNodeParamIndexData(int x, int y, ref bool bSucc);

        [DllImport("ModalFileRead.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Dxf12_GetLineParamIndexData(int x, int y, ref bool bSucc);

        [DllImport("ModalFileRead.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Dxf12_GetPlaneInfoIndexData(int x, int y, ref bool bSucc);

        [DllImport("ModalFileRead.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Dxf12_GetPartParamIndexData(int nIndex, ref bool bSucc);

        [DllImport("ModalFileRead.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Dxf12_GetNodeMeaIndexData(int nIndex, ref bool bSucc);

        public void SetFileTitle(string filetitle)
        {
            Dxf12_SetFileTitle(filetitle);
        }

        public void SetFileName(string filename)
        {
            // The int that Dxf12_SetFileName returns is dropped here, so callers of SetFileName
            // cannot see it.
            Dxf12_SetFileName(filename);
        }

        public bool Readdxf12()
        {
            return Dxf12_Readdxf12();
        }

        public Int32 GetTotalNodes()
        {
            return Dxf12_GetTotalNode();
        }

        public Int32 GetTotalLine()
        {
            return Dxf12_GetTotalLine();
        }

        public Int32 GetTotalPlane()
        {
            return Dxf12_GetTotalPlane();
        }
        public Int32 GetTotalPart()
        {
            return Dxf12_GetTotalPart();
        }

        /// <summary>
        /// The index and direction values are passed straight through, with no managed check
        /// against GetTotalNodes or any other count.
        /// </summary>
        public double GetNodeParamIndexData(int index, int direction, ref bool bSucc)
        {
            return Dxf12_GetNodeParamIndexData(index, direction, ref bSucc);
        }

        public int GetLineParamIndexData(int index, int position, ref bool bSucc)
        {
            return Dxf12_GetLineParamIndexData(index, position, ref bSucc);
        }

        /// <summary>
        /// The names x and y are kept as the native signature has them; their meaning is decided by
        /// the native library.
        /// </summary>
        public int GetPlaneInfoIndexData(int x, int y, ref bool bSucc)
        {
            return Dxf12_GetPlaneInfoIndexData(x, y, ref bSucc);
        }

        public int GetPartParamIndexData(int index, ref bool bSucc)
        {
            return Dxf12_GetPartParamIndexData(index, ref bSucc);
        }


        /// <summary>
        /// This getter and GetPartParamIndexData take a single index, unlike the two-coordinate
        /// getters above.
        /// </summary>
        public int GetNodeMeaIndexData(int index, ref bool bSucc)
        {
            return Dxf12_GetNodeMeaIndexData(index, ref bSucc);
        }

    }
}
