// Stand-in for Windows7.Multitouch.Handler.DigitizerCapabilities of the Windows 7 Multitouch .NET
// interop library, which no registry serves: asks Windows (GetSystemMetrics SM_DIGITIZER) whether a
// ready multi-touch digitizer is present; where user32 is missing there is none.
using System;
using System.Runtime.InteropServices;

namespace Windows7.Multitouch.Handler
{
    public static class DigitizerCapabilities
    {
        private const int SM_DIGITIZER = 94;
        private const int NID_MULTI_INPUT = 0x40;
        private const int NID_READY = 0x80;

        [DllImport("user32")]
        private static extern int GetSystemMetrics(int nIndex);

        public static bool IsMultiTouchReady
        {
            get
            {
                try
                {
                    int value = GetSystemMetrics(SM_DIGITIZER);
                    return (value & (NID_MULTI_INPUT | NID_READY)) == (NID_MULTI_INPUT | NID_READY);
                }
                catch (DllNotFoundException) { return false; }
                catch (EntryPointNotFoundException) { return false; }
            }
        }
    }
}
