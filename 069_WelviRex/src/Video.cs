/*
 * Keeps a static list of cameras loaded from plug-in libraries in the base directory, and sends
 * capture commands to them by ID. The static constructor sets the default frame rate and size and
 * then calls Refresh. Refresh disposes and clears the current list, creates one object per
 * matching library and asks each for its cameras through FindDevices using the current frame
 * settings. It then keeps the first camera found for each ID. StartCapture and FindVideoSource
 * look cameras up by ID, StopCaptureAll and ReleaseAll act on the whole list, and GetListCamera
 * copies each camera's settings into CameraInfo records. CheckCompressDriver is separate: it tests
 * a codec by building a temporary AVI file through AviFil32.
 */
using System;
using System.Collections.Generic;
using System.IO;

using DHMedia;
using ObdeVio;
using System.Reflection;
using System.Drawing;

namespace WelviRex
{
    /// <summary>
    /// 视频录像模块
    /// </summary>
    public class Video
    {
        /// <summary>
        /// Shared by every static member; Refresh replaces its contents, and lookups by ID return
        /// the first match.
        /// </summary>
        private static List<IDHCamera> devices; //视频源列表

        /// <summary>
        /// Runs once before the class is first used. The list must exist before Refresh, because
        /// Refresh first disposes whatever the list holds. The frame settings must be set first
        /// too, because Refresh passes them to each library's FindDevices.
        /// </summary>
        static Video()
        {
            devices = new List<IDHCamera>();
            FrameRate = 12;
            FrameSize = new Size(640, 480);
            Refresh();
        }

        /// <summary>
        /// 全部视频源
        /// </summary>
        public static List<IDHCamera> Devices
        {
            get { return Video.devices; }
        }

        private static bool isProportional;

        /// <summary>
        /// 图像是否按比例
        /// </summary>
        public static bool IsProportional
        {
            get { return Video.isProportional; }
            set { Video.isProportional = value; }
        }

        /// <summary>
        /// In the code here it is read only by Refresh, so a new value affects only the cameras
        /// found on the next Refresh.
        /// </summary>
        private static int frameRate;

        /// <summary>
        /// 图像帧数
        /// </summary>
        public static int FrameRate
        {
            get { return Video.frameRate; }
            set { Video.frameRate = value; }
        }

        private static Size frameSize;

         /// <summary>
        /// 图像大小
        /// </summary>
        public static Size FrameSize
        {
             get { return Video.frameSize; }
             set { Video.frameSize = value; }
        }

        /// <summary>
        /// 开始视频录像
        /// </summary>
        /// <param name="driveID">视频源ID</param>
        /// <param name="path">视频文件路径</param>
        /// <param name="nFileIndex">文件序号</param>
        public static void StartCapture(string driveID, string path, int nFileIndex)
        {
            IDHCamera camera = null;

            // Yields null when no camera has this ID; in that case, or when the camera is
            // disabled, the call does nothing and reports nothing.
            camera = Video.FindVideoSource(driveID);

            if (camera != null && camera.IsEnable)
            {
                camera.StartCapture(path, nFileIndex);
            }
        }

        /// <summary>
        /// 停止所有正在录像的视频源
        /// </summary>
        public static void StopCaptureAll()
        {
            // Disabled cameras are skipped, so StopCapture is called only on enabled ones.
            devices.FindAll( /* 找到所有的启用设备 */
            delegate(IDHCamera F)
            {
                return F.IsEnable;

            }).ForEach( /* 停止所有设备 */
            delegate(IDHCamera F)
            {
                F.StopCapture();
            });
        }

        /// <summary>
        /// 手工释放所有对象资源
        /// </summary>
        public static void ReleaseAll()
        {
            // Each item is cast to IDisposable, so a camera type that does not implement it raises
            // InvalidCastException here. The list itself is left intact; Refresh clears it right
            // after calling this.
            foreach (IDisposable item in devices)
            {
                item.Dispose();
            }
            // 已释放所有资源
        }

        /// <summary>
        /// 检查指定的视频压缩驱动是否成功启动
        /// 通过其它软件创建视频文件来实现
        /// </summary>
        /// <param name="compress"></param>
        /// <returns></returns>
        public static bool CheckCompressDriver(string compress)
        {
            // 文件句柄
            IntPtr pAviFile = IntPtr.Zero;
            IntPtr pStream = IntPtr.Zero;
            IntPtr pStreamCompressed = IntPtr.Zero;

            // 视频文件
            string videoFile = Path.Combine(Path.GetTempPath(),
                "85719546-F0D7-46B2-B218-C02A3D96DC14.avi");

            // Returns true only when the file opens, a video stream is created and a compressed
            // stream using the codec is made; any nonzero result or exception gives false. Each
            // early return still runs the finally block, which releases the handles from last
            // created to first and deletes the temporary file.
            try
            {
                // 宽度必须是 4 的倍数
                int width = 1920;

                // Rounds up to the next multiple of four: 1920 % 4 is 0, so it stays 1920, while
                // 1922 would become 1924.
                if ((width % 4) != 0)
                    width += (4 - (width % 4));

                // 视频文件描述
                AviFil32.StreamInfo strhdr;
                strhdr = new AviFil32.StreamInfo();
                strhdr.type = AviFil32.Mmio4CC("vids");
                // The handler code is built from the codec name passed in, so the stream asks for
                // that codec.
                strhdr.handler = AviFil32.Mmio4CC(compress);
                strhdr.scale = 1;
                strhdr.rate = 12;
                // The buffer size is width times 480 rows, for example 1920 * 480 = 921600.
                strhdr.suggestedBufferSize = width * 480;
                AviFil32.OpenMode fileType = AviFil32.OpenMode.Create | AviFil32.OpenMode.Write;
                // 打开视频文件
                int value0 = AviFil32.AVIFileOpen(out pAviFile, videoFile, fileType, IntPtr.Zero);
                if (value0 != 0)
                {
                    // 失败
                    return false;
                }
                // 创建新的视频流
                else if (AviFil32.AVIFileCreateStream(pAviFile, out pStream, ref strhdr) != 0)
                {
                    // 失败
                    return false;
                }
                else
                {
                    // 压缩参数
                    AviFil32.CompressOptions opts;
                    opts = new AviFil32.CompressOptions();
                    opts.handler = AviFil32.Mmio4CC(compress);
                    opts.quality = -1;

                    if (AviFil32.AVIMakeCompressedStream(out pStreamCompressed, pStream,
                        ref opts, IntPtr.Zero) != 0)
                    {
                        // 失败
                        return false;
                    }
                }
            }
            // 所有错误视为失败
            catch
            {
                // 失败
                return false;
            }
            finally
            {
                // 关闭视频流
                if (pStreamCompressed != IntPtr.Zero)
                {
                    AviFil32.AVIStreamRelease(pStreamCompressed);
                    pStreamCompressed = IntPtr.Zero;
                }

                if (pStream != IntPtr.Zero)
                {
                    AviFil32.AVIStreamRelease(pStream);
                    pStream = IntPtr.Zero;
                }

                if (pAviFile != IntPtr.Zero)
                {
                    // 关闭文件
                    AviFil32.AVIFileRelease(pAviFile);
                    pAviFile = IntPtr.Zero;
                }

                // 删除创建的文件
                if (File.Exists(videoFile))
                    File.Delete(videoFile);
            }

            // 成功
            return true;
        }

        /// <summary>
        /// 查找视频源
        /// </summary>
        /// <param name="deviceID"></param>
        /// <returns></returns>
        public static IDHCamera FindVideoSource(string deviceID)
        {
            // Compares IDs with string equality and returns the first match, or null when none
            // exists.
            return devices.Find(
            delegate(IDHCamera F)
            {
                return F.ID == deviceID;

            });
        }

        /// <summary>
        /// 获取当前摄像头列表
        /// </summary>
        /// <returns></returns>
        public static List<CameraInfo> GetListCamera()
        {
            // Builds a new snapshot on each call; changing the returned records does not change
            // the cameras.
            List<CameraInfo> list = new List<CameraInfo>();
            foreach (IDHCamera device in Devices)
            {
                CameraInfo temp1 = new CameraInfo();
                // The enabled state is stored as 1 or 0.
                temp1.m_bUse = device.IsEnable ? 1 : 0;
                temp1.m_strDriveID = device.ID;
                temp1.m_strDetail = device.Name;
                temp1.m_nHeight = device.FrameSize.Height;
                temp1.m_nWidth = device.FrameSize.Width;
                temp1.m_nRate = device.FrameRate;
                temp1.m_strPress = device.Codec;
                temp1.m_nType = device.VendorID;
                list.Add(temp1);
            }
            return list;
        }

        #region 刷新视频设备

        /// <summary>
        /// 刷新视频设备列表
        /// </summary>
        public static void Refresh()
        {
            // Existing cameras are disposed before the list is cleared, so their resources are
            // released before new cameras are created.
            ReleaseAll();
            devices.Clear();

            // An error from reading the base directory is swallowed and leaves devices empty.
            try
            {
                // 获取所有的驱动库
                string[] dirs = Directory.GetFiles(Utility.BaseDir, "DHv1de0*.dll");
                // 创建的设备列表
                List<IDHCamera> temp = new List<IDHCamera>();

                // Cameras are gathered in a separate list and copied into devices only after every
                // library has been searched. A library that throws or returns no array is skipped,
                // and the other libraries are still searched.
                foreach (string file in dirs)
                {
                    // The type name is the namespace plus the file name with its prefix replaced
                    // by DH; for a file named DHv1de0X.dll the type sought is WelviRex.DHX.
                    try
                    {
                    // 设备文件名
                    string deviceFile = Path.GetFileNameWithoutExtension(file);
                    // 设备类型名
                    string deviceTypeName = string.Concat("WelviRex.", deviceFile.Replace("DHv1de0", "DH"));
                    // 创建实例
                    object instance = ObdeVio.Utility.CreateInstance(file, deviceTypeName);

                    // FindDevices is called by name through reflection, as a public static or
                    // instance method, with the frame rate, width and height. A result that is not
                    // an IDHCamera array becomes null and adds nothing.
                    if (instance != null)
                    {
                        // 获得设备列表
                        IDHCamera[] foundDevices = instance.GetType().InvokeMember("FindDevices",
                            BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.InvokeMethod,
                            null, instance, new object[] { FrameRate, FrameSize.Width, FrameSize.Height })
                            as IDHCamera[];

                        if (foundDevices != null)
                            temp.AddRange(foundDevices);
                    }
                    }
                    catch
                    {
                        // This library failed; the remaining libraries are still searched.
                    }
                }

                // 清除原集合
                dirs = null;

                // Each camera is checked against devices while it fills, so when two libraries
                // report the same ID only the first one found is added.
                foreach (IDHCamera device in temp)
                {
                    // 检查是否存在指定的设备
                    if (Video.FindVideoSource(device.ID) == null)
                    {
                        // 添加到列表
                        devices.Add(device);
                    }
                }
            }
            catch
            {
                // 找不到动态库,忽视
            }
        }

        #endregion
    }
}
