/*
 * Declares the managed side of the NetClient.dll API: StdCall entry points with ANSI strings, and
 * sequentially laid-out types that mirror the native structures. A video session calls
 * ClientStartup and ClientWaitTime, then ClientStart, whose channel handle the state, size, rate
 * and capture calls take, and it ends with ClientStop and ClientCleanup. Settings and resets use a
 * separate handle from ClientMessageOpen, which ClientMessageOpt uses and ClientMessageClose
 * frees. The clock calls take the server name, address and credentials directly.
 */
using DHMedia;
using System;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;

namespace WelviRex
{
    #region InnoView
    class NetClient
    {
        /// <summary>
        /// Declared as a class so that Marshal.PtrToStructure can fill an existing instance, which
        /// that overload allows only for reference types. Field order must match the native layout
        /// exactly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public class CHANNELPARAM
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public Byte[] m_channelName;
            public Int32 streamType;
            public Int32 encodeType;
            public Int32 Iinterval;
            public Int32 videoFrameRate;
            public Int32 bitratetype;
            public Int32 maxqueue;
            public Int32 minqueue;
            public Int32 maxbitrates;
            public Int32 audiosample;
            public Int32 audiobitrate;
            public Int32 delay;
            public Int32 benrecord;
            public TIMELIST record;
        }

        /// <summary>
        /// Has the same leading fields as CHANNELPARAM plus three more Int32 values before the
        /// record flag, so m_benrecord and m_record sit 12 bytes further in.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public class CHANNELPARAMEX
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public Byte[] m_channelName;
            public Int32 m_streamType;
            public Int32 m_encodeType;
            public Int32 m_Iinterval;
            public Int32 m_videoFrameRate;
            public Int32 m_bitratetype;
            public Int32 m_maxqueue;
            public Int32 m_minqueue;
            public Int32 m_maxbitrates;
            public Int32 m_audiosample;
            public Int32 m_audiobitrate;
            public Int32 m_delay;
            public Int32 m_nPrerecordTime;
            public Int32 m_videofilebackup;
            public Int32 m_jpegfilebackup;
            public Int32 m_benrecord;
            public TIMELIST m_record;
        }

        /// <summary>
        /// One Int32, six Byte fields and a two-byte array make 4 + 6 + 2 bytes, so Marshal.SizeOf
        /// returns 12, the buffer size used by both clock methods.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public class TIME_PARAM
        {
            public Int32 m_year;
            public Byte m_month;
            public Byte m_dayofmonth;
            public Byte m_dayofweek;
            public Byte m_hour;
            public Byte m_minute;
            public Byte m_second;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public Byte[] bReceive;
        }

        /// <summary>
        /// Callback shapes for startup and channel messages; DHInnoView passes null for both. A
        /// non-null delegate would have to stay referenced for as long as native code may call it.
        /// </summary>
        public delegate void VSNET_MSGCALLBACK_CLIENTSTARTUP(IntPtr handle, Int32 wParam, Int32 lParam, IntPtr context);

        public delegate void VSNET_MSGCALLBACK_CLIENTSTART(IntPtr handle, Int32 wParam, Int32 lParam, IntPtr context);

        /// <summary>
        /// Must succeed before ClientStart; DHInnoView calls it on each Connect, and ClientCleanup
        /// in Disconnect balances it.
        /// </summary>
        [DllImport(dllName: "NetClient.dll",
           EntryPoint = "VSNET_ClientStartup",
           CallingConvention = CallingConvention.StdCall,
           CharSet = CharSet.Ansi)]
        public static extern bool ClientStartup(UInt32 msg, IntPtr hwnd, VSNET_MSGCALLBACK_CLIENTSTARTUP cbStartup, IntPtr context, IntPtr key);

        [DllImport(dllName: "NetClient.dll",
          EntryPoint = "VSNET_ClientCleanup",
          CallingConvention = CallingConvention.StdCall,
          CharSet = CharSet.Ansi)]
        public static extern bool ClientCleanup();

        [DllImport(dllName: "NetClient.dll",
          EntryPoint = "VSNET_ClientWaitTime",
          CallingConvention = CallingConvention.StdCall,
          CharSet = CharSet.Ansi)]
        public static extern bool ClientWaitTime(int waitNum, int tryNum);

        /// <summary>
        /// The three strings are marshalled as pointers to ANSI strings, while url is an inline
        /// block of 40 single-byte characters, which is why Connect pads the address to 40.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct CHANNEL_CLIENTINFO
        {
            public string m_sername;
            public string m_username;
            public string m_password;
            public UInt16 m_tranType;
            public UInt16 m_playstart;
            public byte m_ch;
            public IntPtr m_hVideohWnd;
            public IntPtr m_hChMsgWnd;
            public UInt32 m_nChmsgid;
            public int m_buffnum;
            public int m_useoverlay;
            public UInt32 nColorKey;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
            public char[] url;
            public VSNET_MSGCALLBACK_CLIENTSTART m_messagecallback;
            public IntPtr context;
        };

        /// <summary>
        /// Returns the handle taken by the later per-channel calls; DHInnoView treats IntPtr.Zero
        /// as no channel.
        /// </summary>
        [DllImport(dllName: "NetClient.dll",
          EntryPoint = "VSNET_ClientStart",
          CallingConvention = CallingConvention.StdCall,
          CharSet = CharSet.Ansi)]
        public static extern IntPtr ClientStart(string url, ref CHANNEL_CLIENTINFO channelInfo, short port, int streamType);

        [DllImport(dllName: "NetClient.dll",
            EntryPoint = "VSNET_ClientStop",
            CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Ansi)]
        public static extern bool ClientStop(IntPtr handle);

        /// <summary>
        /// DHInnoView reads 0 as connected, and Connect also accepts -1 right after ClientStart.
        /// </summary>
        [DllImport(dllName: "NetClient.dll",
            EntryPoint = "VSNET_ClientGetState",
            CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Ansi)]
        public static extern Int32 ClientGetState(IntPtr handle);
        /// <summary>
        /// Writes the current size through the two ref arguments.
        /// </summary>
        [DllImport(dllName: "NetClient.dll",
            EntryPoint = "VSNET_ClientGetVideoSize",
            CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Ansi)]
        public static extern bool ClientGetVideoSize(IntPtr handle, ref int width, ref int height);

        [DllImport(dllName: "NetClient.dll",
            EntryPoint = "VSNET_ClientGetFrameRate",
            CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Ansi)]
        public static extern int ClientGetFrameRate(IntPtr handle);

        /// <summary>
        /// Fills a caller-owned buffer of size bytes, with rows stride bytes apart; DHInnoView
        /// passes width*3 and height*stride.
        /// </summary>
        [DllImport(dllName: "NetClient.dll",
        EntryPoint = "VSNET_ClientCapturePictureEx",
        CallingConvention = CallingConvention.StdCall,
        CharSet = CharSet.Ansi)]
        public static extern bool ClientCapturePictureEx(IntPtr handle, IntPtr buf, int stride, int size);

        /// <summary>
        /// The default of 3000 matches DHInnoView's default port; C# fills defaults at the call
        /// site, and DHInnoView always passes its own port.
        /// </summary>
        [DllImport(dllName: "NetClient.dll",
                 EntryPoint = "VSNET_ClientMessageOpen",
                 CallingConvention = CallingConvention.StdCall,
                 CharSet = CharSet.Ansi)]
        public static extern IntPtr ClientMessageOpen(string server, string url, string username, string password, short port=3000);

        [DllImport(dllName: "NetClient.dll",
           EntryPoint = "VSNET_ClientMessageClose",
           CallingConvention = CallingConvention.StdCall,
           CharSet = CharSet.Ansi)]
        public static extern bool ClientMessageClose(IntPtr handle);

        /// <summary>
        /// Returns 0 on failure; opt selects the operation, and param3 receives an Int32 result
        /// code.
        /// </summary>
        [DllImport(dllName: "NetClient.dll",
            EntryPoint = "VSNET_ClientMessageOpt",
            CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Ansi)]
        public static extern Int32 ClientMessageOpt(IntPtr hHandle, Int32 opt, Int32 chn, IntPtr param1, IntPtr param2, IntPtr param3);

        /// <summary>
        /// DHInnoView calls this and then ClientResetServer after changing the encode type.
        /// </summary>
        [DllImport(dllName: "NetClient.dll",
            EntryPoint = "VSNET_ClientSaveServerPara",
            CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Ansi)]
        public static extern bool ClientSaveServerPara(string server, string url, string username, string password, short port = 3000);

        [DllImport(dllName: "NetClient.dll",
       EntryPoint = "VSNET_ClientResetServer",
       CallingConvention = CallingConvention.StdCall,
       CharSet = CharSet.Ansi)]
        public static extern bool ClientResetServer(string server, string url, string username, string password, short port = 3000);

        /// <summary>
        /// m_pGetPara must point to at least Marshal.SizeOf(TIME_PARAM) bytes; ClientSetSystime
        /// reads the same layout from its buffer.
        /// </summary>
        [DllImport(dllName: "NetClient.dll",
      EntryPoint = "VSNET_ClientGetSystime",
      CallingConvention = CallingConvention.StdCall,
      CharSet = CharSet.Ansi)]
        public static extern bool ClientGetSystime( string m_sername,string m_url, string m_username,string m_password, IntPtr m_pGetPara, short wserport = 3000);

        [DllImport(dllName: "NetClient.dll",
    EntryPoint = "VSNET_ClientSetSystime",
    CallingConvention = CallingConvention.StdCall,
    CharSet = CharSet.Ansi)]
        public static extern bool ClientSetSystime(string m_sername, string m_url, string m_username, string m_password, IntPtr m_pGetPara, short wserport = 3000);


        /// <summary>
        /// Five Byte fields and a three-byte array make eight bytes; with no StructLayout
        /// attribute, the C# struct default of sequential layout applies.
        /// </summary>
        public struct TIMECHECK
        {
            public Byte m_starthour;
            public Byte m_startmin;
            public Byte m_stophour;
            public Byte m_stopmin;
            public Byte m_maskweek;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public Byte[] bReceive;
        }

        /// <summary>
        /// Seven TIMECHECK entries held inline, 56 bytes in all, forming the trailing record field
        /// of both channel structures.
        /// </summary>
        public struct TIMELIST
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            private TIMECHECK[] pList;
        }
    }
    #endregion
}
