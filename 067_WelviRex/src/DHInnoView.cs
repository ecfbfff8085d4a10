/*
 * Wraps one networked camera, reached through the NetClient native library, behind the IDHCamera
 * interface. FindDevices reads camera entries from an XML file and probes them all in parallel
 * through TryConnect. Each probe connects, syncs the camera clock, records the video size and
 * rate, and disconnects again. After LiveStart calls Connect, a timer polls the open channel
 * handle for a raw 24-bit frame and turns it into a Bitmap. It keeps a copy as the live image,
 * hands another to VideoUtil for recording, and raises NewFrame. ChangeVideoCapability retunes
 * that timer and may rewrite the camera's encoder settings, which resets the camera and schedules
 * a reconnect 30 seconds later.
 */
using ObdeVio;
using DHMedia;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Timer = System.Timers.Timer;

namespace WelviRex
{
    public class DHInnoView : IDHCamera, IDisposable
    {
        #region
        /// <summary>
        /// Raised on a timer thread with a Bitmap that is disposed as soon as the handlers return,
        /// so a handler that keeps the image must copy it.
        /// </summary>
        public event FrameArrivedEventHandler NewFrame;
        /// <summary>
        /// Raised from ChangeVideoCapability with the rate the polling timer was just set to, which
        /// is 12 when the caller passed zero or less.
        /// </summary>
        public event Action<int> FPSChanged;
        /// <summary>
        /// Static, so every instance shares it; TryConnect holds it while writing into the shared
        /// result array.
        /// </summary>
        private static Object lockObj = new object();
        /// <summary>
        /// LiveStart and the reset timer attempt Connect only while this is true.
        /// </summary>
        public bool IsEnable { get; set; }
        #endregion

        #region Member Fields
        /// <summary>
        /// Sent as m_ch in Connect; nothing in this class assigns it, so it keeps its default of 0.
        /// </summary>
        private byte channel;
        /// <summary>
        /// Set from the result of VideoUtil.Capture, passed to VideoUtil.SaveFrame on every frame,
        /// and cleared by StopCapture.
        /// </summary>
        private bool writeable;
        private string serverName;
        private string ip;
        /// <summary>
        /// Default used by the parameterless constructor; the other constructor overwrites it.
        /// </summary>
        private short port = 3000;
        private string username;
        private string password;
        private string fileName;
        private int width;
        private int height;
        /// <summary>
        /// Starting rate that sets the polling interval: 1000 / 6 in integer math gives 166 ms.
        /// Connect and Clear reset it to 0, and OnTimer re-reads it from the device while it is 0.
        /// </summary>
        private int frameRate = 6;
        /// <summary>
        /// Like writer and maxFrames, this is passed by reference to VideoUtil, which lets that
        /// helper change it between frames.
        /// </summary>
        private int idx;
        private int maxFrames;
        /// <summary>
        /// Native channel handle from ClientStart; IntPtr.Zero means no open channel, and
        /// IsConnected checks for it before calling the library.
        /// </summary>
        private IntPtr currentChannel = IntPtr.Zero;
        /// <summary>
        /// Latest frame kept for LiveImageCopy; it is replaced and read only under liveLock.
        /// </summary>
        private Bitmap img;
        private AviWriter writer;
        /// <summary>
        /// 0 when idle and 1 while OnTimer builds a frame; it is swapped with Interlocked so that
        /// overlapping ticks skip instead of running together.
        /// </summary>
        protected int m_LockValue = 0;
        private Object liveLock = new Object();
        /// <summary>
        /// Its Elapsed handler runs on thread-pool threads, so a slow frame can overlap the next
        /// tick.
        /// </summary>
        private Timer timer = new Timer();
        /// <summary>
        /// Used for a single reconnect after ChangeVideoCapability resets the camera; OnResetTimer
        /// stops it after its first tick.
        /// </summary>
        private Timer resetTimer = new Timer();
        #endregion

        #region Constructor
        /// <summary>
        /// Sets only the codec; the timers get no interval or handlers here.
        /// </summary>
        public DHInnoView()
        {
            Codec = "Xvid";
        }

        public DHInnoView(string server, string ip, short port, string username, string password)
        {
            Codec = "Xvid";
            this.serverName = server;
            this.ip = ip;
            this.port = port;
            this.username = username;
            this.password = password;
            // Integer division: with the default rate of 6 this is 166 ms, about 6.02 ticks a
            // second.
            this.timer.Interval = 1000 / this.frameRate;
            this.timer.Elapsed += OnTimer;
            // 30 seconds between a camera reset and the reconnect attempt.
            resetTimer.Interval = 30 * 1000;
            resetTimer.Elapsed += OnResetTimer;
        }
        #endregion

        #region IDHCamera
        public string Name { get { return this.serverName; } }
        /// <summary>
        /// A key such as "host:3000"; it also tags each FrameArrivedEventArgs.
        /// </summary>
        public string ID { get { return string.Format("{0}:{1}", this.ip, this.port); } }
        public string Driver { get { return "InnoView"; } }
        public int VendorID { get { return 2; } }
        public System.Drawing.Size FrameSize { get { return new System.Drawing.Size(this.width, this.height); } }
        public int FrameRate { get { return this.frameRate; } }
        public string Codec { get; set; }

        /// <summary>
        /// Clones under liveLock so that a caller never holds the Bitmap that OnTimer disposes on
        /// the next frame. Returns null before the first frame, and the caller owns the returned
        /// copy.
        /// </summary>
        public Bitmap LiveImageCopy
        {
            get
            {
                if (img == null)
                {
                    return null;
                }

                Bitmap bmp = null;

                lock (liveLock)
                {
                    bmp = (Bitmap)img.Clone();
                }

                return bmp;
            }
        }

        public System.Drawing.Size[] SupportedFrameSize
        {
            get
            {
                Size[] sizes = new Size[3];

                sizes[0].Width = 320; sizes[0].Height = 240;  //QVGA
                sizes[1].Width = 640; sizes[1].Height = 480;  //VGA
                sizes[2].Width = 800; sizes[2].Height = 600;  //SVGA

                return sizes;
            }
        }

        public float[] SupportedFrameRate
        {
            get
            {
                return new float[] { 2.0f, 4.0f, 8.0f, 12.0f, 16.0f, 20.0f, 24.0f };
            }
        }

        /// <summary>
        /// Codec names are four characters long, hence the trailing space in "dib ".
        /// </summary>
        public string[] SupportedCodec
        {
            get
            {
                string[] codecs = new string[2];

                codecs[0] = "dib ";
                codecs[1] = "Xvid";

                return codecs;
            }
        }

        /// <summary>
        /// Thread-pool body for FindDevices that probes the camera described by a LoginTaskParams.
        /// On success it stores the device at param.Index in the shared array. Any other state
        /// object returns at once and leaves the slot null.
        /// </summary>
        public static void TryConnect(object state)
        {
            LoginTaskParams param = state as LoginTaskParams;
            if (param == null)
            {
                return;
            }
            DHInnoView device = new DHInnoView(param.Server, param.IP, param.Port, param.UserName, param.Password);
            device.Connect();

            // Gives the channel three seconds to come up, since IsConnected needs the native state
            // to read 0.
            Thread.Sleep(3000);

            if (device.IsConnected)
            {
                lock (lockObj)
                {
                    // Each task writes a different index, and the lock serialises these writes to
                    // the shared array.
                    param.Devices[param.Index] = device;
                }

                // The clock is synced while the channel is still open, because SyncTime does
                // nothing when not connected.
                device.SyncTime();

                //获取视频宽度，高度，帧率
                int width = 0;
                int height = 0;
                int fps = 0;
                NetClient.ClientGetVideoSize(device.currentChannel, ref width, ref height);
                fps = NetClient.ClientGetFrameRate(device.currentChannel);

                // Disconnect calls Clear, which zeroes width, height and frame rate, so the values
                // are read into locals first and written back afterwards. The probed camera is
                // returned disconnected, ready for LiveStart.
                device.Disconnect();

                device.width = width;
                device.height = height;
                // A device rate of 0 or less falls back to 12.
                device.frameRate = fps > 0 ? fps : 12;
            }
            else
            {
                // A failed probe leaves its slot null, so FindDevices drops it.
                device.Dispose();
                device = null;
            }
        }

        /// <summary>
        /// Builds a camera for each InnoView node in IPCamera.xml. All probes run at once, so N
        /// cameras take about one three-second wait rather than N of them. Returns an empty array
        /// when there are no such nodes.
        /// </summary>
        public static IDHCamera[] FindDevices(int rate, int width, int height)
        {
            XmlDocument doc = Utility.NewXmlDoc("IPCamera.xml");
            XmlNodeList nodes = doc.SelectNodes("//InnoView");
            List<IDHCamera> cameras = new List<IDHCamera>();

            if (nodes.Count == 0)
            {
                return cameras.ToArray();
            }

            DHInnoView[] devices = new DHInnoView[nodes.Count];
            Task[] tasks = new Task[nodes.Count];

            for (int i = 0; i < nodes.Count; i++)
            {
                XmlNode node = nodes[i];
                LoginTaskParams param = new LoginTaskParams();
                param.Server = ExtFun.GetValue(node, "Server");
                param.IP = ExtFun.GetValue(node, "IP");
                // A port too large for a short wraps on this cast; for example, 70000 becomes
                // 4464.
                param.Port = (short)ExtFun.ToInt(ExtFun.GetValue(node, "Port"));
                param.UserName = ExtFun.GetValue(node, "Username");
                param.Password = ExtFun.GetValue(node, "Password");
                param.Devices = devices;
                param.Index = i;

                // Each task gets its own params object, but all of them share the devices array.
                tasks[i] = new Task(TryConnect, param);
                tasks[i].Start();
            }

            // Blocks until every probe, including its three-second sleep, has finished.
            Task.WaitAll(tasks);

            foreach (DHInnoView device in devices)
            {
                if (device != null)
                {
                    cameras.Add(device);
                }
            }

            return cameras.ToArray();
        }
        #endregion

        #region DHInnoView
        /// <summary>
        /// Timer tick that captures one frame and fans it out. It returns early while not
        /// connected, and re-queries size and rate while any of them is 0 after Connect or Clear.
        /// </summary>
        private void OnTimer(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (!IsConnected)
            {
                return;
            }

            if ((width == 0 || height == 0) || frameRate == 0)
            {
                NetClient.ClientGetVideoSize(currentChannel, ref width, ref height);
                frameRate = NetClient.ClientGetFrameRate(currentChannel);
            }

            // Only one tick at a time gets past this; a tick that arrives while the flag is 1 is
            // skipped, so that frame is dropped rather than queued.
            if (Interlocked.CompareExchange(ref m_LockValue, 1, 0) == 0)
            {
                try
                {
                    // Three bytes per pixel for 24-bit RGB; at 640x480 the stride is 1920 bytes
                    // and the buffer is 921,600 bytes.
                    int stride = width * 3;
                    int size = height * stride;
                    IntPtr data = Marshal.AllocHGlobal(size);
                    byte[] bmpData = new byte[size];

                    if (NetClient.ClientCapturePictureEx(currentChannel, data, stride, size))
                    {
                        Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
                        BitmapData bmpdata = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
                        // The native buffer is copied to a managed array and then into the locked
                        // bitmap. It is freed between the two copies here and in the else branch,
                        // so each path frees it once.
                        Marshal.Copy(data, bmpData, 0, size);   
                        Marshal.FreeHGlobal(data);
                        Marshal.Copy(bmpData, 0, bmpdata.Scan0, size);
                        bitmap.UnlockBits(bmpdata);

                        //翻转显示，若不需要翻转显示则不需要执行这两行代码
                        bitmap.RotateFlip(RotateFlipType.RotateNoneFlipX);
                        // Combined with the horizontal flip above, this 180-degree turn leaves a
                        // net vertical flip, because a 180-degree turn equals a horizontal plus a
                        // vertical flip.
                        bitmap.RotateFlip(RotateFlipType.Rotate180FlipNone);   

                        //更新实时视频图像
                        lock (liveLock)
                        {
                            if (img != null)
                            {
                                img.Dispose();
                                img = null;
                            }

                            // A separate copy, so that disposing bitmap below leaves the live
                            // image intact.
                            img = new Bitmap(bitmap);
                        }

                        //存储视频
                        VideoUtil.SaveFrame(bitmap.Clone() as Bitmap, IsConnected, writeable, ref writer, maxFrames, fileName, ref idx);

                        //显示视频
                        if (NewFrame != null)
                        {
                            // Handlers run synchronously on this timer thread, and VideoUtil has
                            // already received its own clone.
                            NewFrame(this, new FrameArrivedEventArgs(bitmap, this.ID));
                        }

                        bitmap.Dispose();
                        bitmap = null;
                    }
                    else
                    {
                        Marshal.FreeHGlobal(data);
                    }

                    bmpData = null;
                }
                catch (Exception ex)
                {
                    // Errors only reach the console; the flag below is still reset, so one failed
                    // frame does not block later ticks.
                    Console.WriteLine(ex.ToString());
                }

                Interlocked.CompareExchange(ref m_LockValue, 0, 1);
            }
        }

        /// <summary>
        /// Fires once, 30 seconds after ChangeVideoCapability reset the camera, and reconnects if
        /// the camera is still enabled. It then stops itself, because System.Timers.Timer repeats
        /// by default.
        /// </summary>
        private void OnResetTimer(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (IsEnable)
            {
                Connect();
            }

            if (resetTimer.Enabled)
            {
                resetTimer.Stop();
            }
        }

        /// <summary>
        /// Marks the channel closed and zeroes the size and rate so that OnTimer re-reads them on
        /// the next connection; Disconnect calls ClientStop before this.
        /// </summary>
        private void Clear()
        {
            currentChannel = IntPtr.Zero;
            width = 0;
            height = 0;
            frameRate = 0;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Requires both a non-zero handle and a native state of 0; any other state counts as down.
        /// </summary>
        private bool IsConnected { get { return currentChannel != IntPtr.Zero && NetClient.ClientGetState(currentChannel) == 0; } }

        /// <summary>
        /// Opens a channel and starts the polling timer. It returns false when already connected,
        /// when library startup or ClientWaitTime fails, when the state after ClientStart is
        /// neither 0 nor -1, or on an exception, which is logged. Startup runs on every attempt,
        /// matching the ClientCleanup in Disconnect.
        /// </summary>
        private bool Connect()
        {
            try
            {
                if (IsConnected)
                {
                    return false;
                }

                Boolean bSuccess = NetClient.ClientStartup(0, IntPtr.Zero, null, IntPtr.Zero, IntPtr.Zero);
                if (!bSuccess)
                {
                    return false;
                }

                bSuccess = NetClient.ClientWaitTime(10, 3);
                if (!bSuccess)
                {
                    return false;
                }

                // Zeroed so that the first tick reads the size and rate the camera actually
                // streams.
                width = height = frameRate = 0;

                NetClient.CHANNEL_CLIENTINFO m_ChannelInfo = new NetClient.CHANNEL_CLIENTINFO();
                m_ChannelInfo.m_sername = serverName;
                m_ChannelInfo.m_username = username;
                m_ChannelInfo.m_password = password;
                m_ChannelInfo.m_tranType = 3;
                m_ChannelInfo.m_playstart = 1;
                m_ChannelInfo.m_ch = channel;
                m_ChannelInfo.m_hVideohWnd = IntPtr.Zero;
                m_ChannelInfo.m_hChMsgWnd = IntPtr.Zero;
                m_ChannelInfo.m_nChmsgid = 0;
                m_ChannelInfo.m_buffnum = 50;
                m_ChannelInfo.m_useoverlay = 0;
                m_ChannelInfo.nColorKey = 0X00C000C0;
                // Padded with NULs to fill the 40-character fixed array in CHANNEL_CLIENTINFO.
                m_ChannelInfo.url = ip.PadRight(40, '\0').ToCharArray();
                m_ChannelInfo.m_messagecallback = null;
                m_ChannelInfo.context = IntPtr.Zero;

                currentChannel = NetClient.ClientStart(ip, ref m_ChannelInfo, port, 0);

                // State -1 also starts the timer; ticks then return early in OnTimer until
                // IsConnected sees 0.
                int state = NetClient.ClientGetState(currentChannel);

                if (state == 0 || state == -1)
                {
                    if (!timer.Enabled)
                    {
                        timer.Start();
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLog(string.Format("YiView IP Camera Error\t{0}\r\n{1}", ex.Message, ex.StackTrace), Utility.LogLevel.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stops and cleans up the native channel only when a handle is open, then stops both
        /// timers in either case.
        /// </summary>
        private void Disconnect()
        {
            if (IntPtr.Zero != currentChannel)
            {
                NetClient.ClientStop(currentChannel);
                NetClient.ClientCleanup();

                Clear();
            }

            if (timer.Enabled)
            {
                timer.Stop();
            }

            if (resetTimer.Enabled)
            {
                resetTimer.Stop();
            }
        }

        /// <summary>
        /// Sets the camera clock to the PC's local time when the two differ by more than 10,000,000
        /// ticks, which is one second. A failed read returns DateTime.MaxValue, whose gap is far
        /// larger, so a set is attempted.
        /// </summary>
        private void SyncTime()
        {
            if (this.IsConnected)
            {
                DateTime camTime = GetCameraTime();
                DateTime pcTime = DateTime.Now;

                if (Math.Abs(camTime.Ticks - pcTime.Ticks) > 10000000)
                {
                    SetCameraTime(pcTime);
                }
            }
        }

        /// <summary>
        /// Reads the camera clock into a native buffer sized for TIME_PARAM. It returns
        /// DateTime.MaxValue when the call fails or the fields form an invalid date such as month
        /// 0, because the exception is swallowed. The buffer is freed after the try either way.
        /// </summary>
        private DateTime GetCameraTime()
        {
            DateTime camTime = DateTime.MaxValue;

            int size = Marshal.SizeOf(typeof(NetClient.TIME_PARAM));
            IntPtr ptr = Marshal.AllocHGlobal(size);

            try
            {
                if (NetClient.ClientGetSystime(serverName, ip, username, password, ptr, port))
                {
                    NetClient.TIME_PARAM param = new NetClient.TIME_PARAM();
                    Marshal.PtrToStructure(ptr, param);

                    camTime = new DateTime(param.m_year, param.m_month, param.m_dayofmonth, param.m_hour, param.m_minute, param.m_second);
                }
            }
            catch (Exception)
            {
            }

            Marshal.FreeHGlobal(ptr);

            return camTime;
        }

        /// <summary>
        /// Fills TIME_PARAM field by field from dt; the day of week is the .NET DayOfWeek number,
        /// with Sunday as 0. Returns the library's result, or false on any exception.
        /// </summary>
        private bool SetCameraTime(DateTime dt)
        {
            bool res = false;

            int size = Marshal.SizeOf(typeof(NetClient.TIME_PARAM));
            IntPtr ptr = Marshal.AllocHGlobal(size);

            try
            {
                NetClient.TIME_PARAM param = new NetClient.TIME_PARAM();

                param.m_year = dt.Year;
                param.m_month = Convert.ToByte(dt.Month);
                param.m_dayofmonth = Convert.ToByte(dt.Day);
                param.m_dayofweek = Convert.ToByte(dt.DayOfWeek);
                param.m_hour = Convert.ToByte(dt.Hour);
                param.m_minute = Convert.ToByte(dt.Minute);
                param.m_second = Convert.ToByte(dt.Second);

                Marshal.StructureToPtr(param, ptr, false);

                res = NetClient.ClientSetSystime(serverName, ip, username, password, ptr, port);
            }
            catch (Exception)
            {
                res = false;
            }

            Marshal.FreeHGlobal(ptr);

            return res;
        }

        /// <summary>
        /// Connects only while IsEnable is true; the result of Connect is discarded.
        /// </summary>
        public void LiveStart(bool sleep = true)
        {
            if (IsEnable)
            {
                Connect();
            }
        }

        public void LiveStop()
        {
            Disconnect();
        }

        /// <summary>
        /// Refreshes size and rate from the open channel, then opens the recording file. The rate
        /// given to VideoUtil comes from the timer: at the default 166 ms interval, 1000 / 166 is
        /// 6.02, which the cast turns into 6.
        /// </summary>
        public void StartCapture(string fileName, int nFileIndex)
        {
            this.idx = nFileIndex;
            this.fileName = fileName;

            NetClient.ClientGetVideoSize(currentChannel, ref width, ref height);
            frameRate = NetClient.ClientGetFrameRate(currentChannel);

            //生成视频文件名称
            string sFileName = VideoUtil.CombineVideoPath(fileName, nFileIndex);

            //开始录像
            this.writeable = VideoUtil.Capture(IsConnected, sFileName, Codec, (int)(1000D / timer.Interval), width, height, out this.writer, ref this.maxFrames);
        }

        public void StopCapture()
        {
            writeable = false;

            if (writer != null)
            {
                writer.Close();
                writer = null;
            }
        }

        /// <summary>
        /// The frameRate parameter hides the field of the same name, so this method changes the
        /// timer interval and the camera's encoder rate but not the field. For example, 8 gives 125
        /// ms, and 0 becomes 12, which gives 83 ms.
        /// </summary>
        public void ChangeVideoCapability(int frameRate, int width, int height)
        {
            #region DHMde1000
            frameRate = frameRate <= 0 ? 12 : frameRate;
            timer.Interval = (int)(1000.0 / frameRate);

            if (FPSChanged != null)
            {
                FPSChanged(frameRate);
            }
            #endregion

            #region InnoView
            // Device settings change only over a live connection, but the timer interval above
            // changes regardless.
            if (!this.IsConnected)
            {
                return;
            }

            IntPtr param = IntPtr.Zero;
            IntPtr extParam = IntPtr.Zero;
            IntPtr pRusult = IntPtr.Zero;

            IntPtr msgHandle = IntPtr.Zero;

            try
            {
                int paramSize = Marshal.SizeOf(typeof(NetClient.CHANNELPARAM));
                int extParamSize = Marshal.SizeOf(typeof(NetClient.CHANNELPARAMEX));

                param = Marshal.AllocHGlobal(paramSize);
                extParam = Marshal.AllocHGlobal(extParamSize);
                pRusult = Marshal.AllocHGlobal(sizeof(Int32));

                msgHandle = NetClient.ClientMessageOpen(serverName, ip, username, password, port);

                // Opt 8 reads the settings; a return of 0 means failure. In that case the finally
                // block runs and closes msgHandle.
                int nRecCmd = NetClient.ClientMessageOpt(msgHandle, 8, 0, param, extParam, pRusult);

                if (nRecCmd == 0)
                {
                    return;
                }

                // The Int32 result flag: 0 selects the basic CHANNELPARAM, and any other value
                // selects the extended CHANNELPARAMEX.
                nRecCmd = Marshal.ReadInt32(pRusult);

                if (nRecCmd == 0)
                {
                    NetClient.CHANNELPARAM encodeSetup = new NetClient.CHANNELPARAM();
                    Marshal.PtrToStructure(param, encodeSetup);
                }
                else
                {
                    NetClient.CHANNELPARAMEX encodeSetupEx = new NetClient.CHANNELPARAMEX();
                    Marshal.PtrToStructure(extParam, encodeSetupEx);

                    // Returns -1 for sizes that GetEncodeType does not list, which keeps the
                    // camera's current encode type.
                    int encodeType = GetEncodeType(width, height);
                    bool isNewEncodeType = encodeType > 0 && encodeSetupEx.m_encodeType != encodeType;

                    // Writes back only when the rate differs or a listed size maps to a new type;
                    // the same rate with an unlisted size sends nothing.
                    if (encodeSetupEx.m_videoFrameRate != frameRate || isNewEncodeType)
                    {
                        encodeSetupEx.m_videoFrameRate = frameRate;

                        if (encodeType > 0)
                        {
                            encodeSetupEx.m_encodeType = encodeType;
                        }

                        Marshal.StructureToPtr(encodeSetupEx, extParam, false);

                        // Sends the edited extended structure with option 9 and passes no result
                        // buffer.
                        nRecCmd = NetClient.ClientMessageOpt(msgHandle, 9, 0, IntPtr.Zero, extParam, IntPtr.Zero);

                        NetClient.ClientMessageClose(msgHandle);
                        // Zeroed after closing so that the finally block does not close it a
                        // second time.
                        msgHandle = IntPtr.Zero;

                        // Only an encode-type change saves and resets the camera; a rate-only
                        // change ends here.
                        if (isNewEncodeType)
                        {
                            NetClient.ClientSaveServerPara(serverName, ip, username, password, port);
                            NetClient.ClientResetServer(serverName, ip, username, password, port);

                            // Disconnect stops resetTimer, so it has to run before the timer is
                            // started, or the reconnect would never fire.
                            Disconnect();
                            if (!resetTimer.Enabled)
                            {
                                resetTimer.Start();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            finally
            {
                // Frees all three buffers on every exit, including the early return; FreeHGlobal
                // on IntPtr.Zero does nothing if allocation threw first.
                if (msgHandle != IntPtr.Zero)
                {
                    NetClient.ClientMessageClose(msgHandle);
                }
                Marshal.FreeHGlobal(param);
                Marshal.FreeHGlobal(extParam);
                Marshal.FreeHGlobal(pRusult);
            }
            #endregion
        }

        /// <summary>
        /// Maps an exact frame size to the camera's numeric encode type; any other size, including
        /// a swapped width and height, gives -1.
        /// </summary>
        private int GetEncodeType(int width, int height)
        {
            if (width == 704 && height == 576)
            {
                return 3;
            }

            if (width == 1280 && height == 720)
            {
                return 39;
            }

            if (width == 1280 && height == 960)
            {
                return 52;
            }

            if (width == 1920 && height == 1080)
            {
                return 41;
            }

            if (width == 2048 && height == 1536)
            {
                return 49;
            }

            if (width == 2592 && height == 1920)
            {
                return 51;
            }

            return -1;
        }

        public void ChangeFrameSize(int width, int height)
        {
        }

        public void ChangeFrameRate(float rate)
        {
        }

        public void DisplayPropertyPage(IntPtr hWnd)
        {
        }

        /// <summary>
        /// Same effect as LiveStop: closes any open channel and stops both timers.
        /// </summary>
        public void Dispose()
        {
            Disconnect();
        }
        #endregion
    }
}
