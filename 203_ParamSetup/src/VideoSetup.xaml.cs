/*
 * A WPF dialog edits one channel's video settings (compression, resolution, frame rate and name)
 * and shows a live preview from the matching camera. Assigning SelectedChannel fills the three
 * combo boxes from the channel's hardware parameter lists and only then attaches the change
 * handlers. Each selection writes the value into the channel, pushes it to hardware through
 * SetChannel, and mirrors it into the signal's VideoChnAttri. Window_Loaded subscribes to the
 * camera whose ID equals the signal's VideoID, Window_Closed removes that subscription and the
 * control handlers, and Unloaded disposes the preview hosts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Drawing;

using Channel;
using Algorithm;
using ObdeVio;
using DHMedia;
using WelviRex;
using FenbeVel;
using System.Windows.Input;
using Common;
using System.Windows.Forms;

namespace ParamSetup
{
    /// <summary>
    /// VideoSetup.xaml 的交互逻辑
    /// </summary>
    public partial class VideoSetup : Window, IDisposable
    {
        public VideoSetup()
        {
            InitializeComponent();
            // Unloading runs Dispose, which releases picVideo and wfhVideo and sets them to null.
            this.Unloaded += new RoutedEventHandler(VideoSetup_Unloaded);
            // Handled at window level so a press on the top strip can drag the window.
            this.MouseLeftButtonDown += new MouseButtonEventHandler(VideoSetup_MouseLeftButtonDown);
        }

        private WPFChannel selectedChannel;
        private IDHCamera selectedVideoSource;
        /// <summary>
        /// These indices let cbbRate_SelectionChanged put back the previous choice when the user
        /// declines the confirmation.
        /// </summary>
        private int lastcbbRateSelectedIndex;
        private int lastcbbFrameSelectedIndex;

        public WPFChannel SelectedChannel
        {
            get { return selectedChannel ; }
            // Setting ItemsSource and SelectedValue raises SelectionChanged, so handlers are
            // detached first and re-attached last; otherwise binding would call SetChannel. The
            // value must be non-null, because the Bind methods and the title read from it.
            set
            {
                if (null != selectedChannel)
                {
                    DelEvent();
                }
                selectedChannel = value;
                BindCompress();
                BindRate();
                BindFrame();

                tbTitle.Text = MultiLanguage.GetText(150) + selectedChannel.ChannelName;
                tbChannelName.Text = selectedChannel.ChannelName;
                AddEvent();
            }
        }

        /// <summary>
        /// Pairs with DelEvent; calling it twice without a DelEvent in between subscribes each
        /// handler twice and every change would run twice.
        /// </summary>
        private void AddEvent()
        {
            cbbRate.SelectionChanged += new SelectionChangedEventHandler(cbbRate_SelectionChanged);                                       // 码流
            cbbZip.SelectionChanged += new SelectionChangedEventHandler(cbbZip_SelectionChanged);                                       //  压缩格式
            btnConfirm.Click += new RoutedEventHandler(btnOKButton_Click);
            btnCancel.Click += new RoutedEventHandler(btnCancel_Click);
            tbChannelName.TextChanged += new TextChangedEventHandler(tbChannelName_TextChanged);
            cbbFrame.SelectionChanged += new SelectionChangedEventHandler(cbbFrame_SelectionChanged);                                   // 帧率
            btnResetDefault.Click += new RoutedEventHandler(btnResetDefault_Click);                                                    //  恢复默认图像设置
        }

        private void DelEvent()
        {
            cbbFrame.SelectionChanged -= new SelectionChangedEventHandler(cbbFrame_SelectionChanged);
            tbChannelName.TextChanged -= new TextChangedEventHandler(tbChannelName_TextChanged);
            btnCancel.Click -= new RoutedEventHandler(btnCancel_Click);
            btnConfirm.Click -= new RoutedEventHandler(btnOKButton_Click);
            cbbRate.SelectionChanged -= new SelectionChangedEventHandler(cbbRate_SelectionChanged);
            btnResetDefault.Click -= new RoutedEventHandler(btnResetDefault_Click);
            cbbZip.SelectionChanged -= new SelectionChangedEventHandler(cbbZip_SelectionChanged);
        }

        private void VideoSetup_Unloaded(object sender, RoutedEventArgs e)
        {
            Dispose();
        }

        private void VideoSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a press inside the top 20 pixels, across the full width, starts a drag: y=15
            // drags, y=25 does not.
            if (new Rect(0, 0, Width, 20).Contains(e.GetPosition(this)))
            {
                DragMove();
            }
        }

        private void btnOKButton_Click(object sender, RoutedEventArgs e)
        {
            // Settings are already applied as each control changes, so OK only closes, and only
            // when the name has non-whitespace text; Cancel closes without undoing them.
            if (!string.IsNullOrWhiteSpace(tbChannelName.Text))
            {
                Close();
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            object videoId = null;
            if (selectedChannel == null)
            {
                return;
            }
            if (selectedChannel.Signal == null)
            {
                return;
            }

            #region identify current channel video source

            // VideoID is read as an object; a non-string or empty value leaves the preview off and
            // also skips capturing the last indices below, which then keep their previous values.
            selectedChannel.Signal.GetParamValue("VideoID", null, out videoId);

            string videoSourceID = videoId as string;
            if (string.IsNullOrEmpty(videoSourceID))
            {
                return;
            }
            selectedVideoSource = null;

            #endregion

            lastcbbRateSelectedIndex = cbbRate.SelectedIndex;
            lastcbbFrameSelectedIndex = cbbFrame.SelectedIndex;

            #region get the corresponding videoCamera for preview

            // Linear search; the first camera whose ID equals the VideoID is used.
            foreach (IDHCamera camera in Video.Devices)
            {
                if (camera.ID.Equals(videoSourceID))
                {
                    selectedVideoSource = camera;
                    break;
                }
            }
            #endregion

            if (selectedVideoSource != null)
            {
                selectedVideoSource.NewFrame += new FrameArrivedEventHandler(onNewFrame);
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (selectedVideoSource != null)
            {
                // A new delegate for the same method and target compares equal, so this removes
                // the one added in Window_Loaded.
                selectedVideoSource.NewFrame -= new FrameArrivedEventHandler(onNewFrame);
            }
            DelEvent();
        }

        private void onNewFrame(object sender, FrameArrivedEventArgs eventArgs)
        {
            // The previous frame's bitmap is disposed before the next one is assigned, so the
            // preview holds a single bitmap at a time.
            Bitmap bitmap = picVideo.Image as Bitmap;
            if (bitmap != null)
            {
                bitmap.Dispose();
            }
            picVideo.Image = selectedVideoSource.LiveImageCopy;
        }

        private void btnResetDefault_Click(object sender, RoutedEventArgs e)
        {
            IDHCamera selectedViedoInfo = selectedVideoSource;
            if (selectedViedoInfo != null)
            {
                // Opens the camera's property page, passing the preview control's window handle.
                selectedViedoInfo.DisplayPropertyPage(picVideo.Handle);
            }
        }

        private void cbbZip_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string compressType;
            VideoChnAttri videoAttr;

            if (cbbZip.SelectedIndex >= 0)			
            {
                // The item's text is the compression type; SetChannel runs with rebindRate false,
                // so the rate and frame lists are left as they are.
                compressType = cbbZip.Items[cbbZip.SelectedIndex].ToString();

                if (!string.IsNullOrEmpty(compressType))
                {
                    selectedChannel.CompressType = compressType;
                    SetChannel(94, selectedChannel.CompressType, false);
                    // The signal is assumed to be a VideoSignal; its attributes are updated so
                    // they match what was sent to hardware.
                    videoAttr = (selectedChannel.Signal as VideoSignal).GetVideoAttri();
                    if (videoAttr != null)
                    {
                        videoAttr.m_strCompress = selectedChannel.CompressType;
                    }
                }
            }
        }

        private void cbbRate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string rateString;
            string[] rateParams;
            VideoChnAttri videoAttr;

            if (cbbRate.SelectedIndex >= 0)                         // 修改码流参数
            {
                // 判断
                HardChannel hardChannel = selectedChannel.m_HardChannel;
                VideoChnParam param = hardChannel.m_MeasureInfo as VideoChnParam;
                // For a VideoChnParam of type 2 the user must confirm; on refusal the old index is
                // restored with the handler detached, so the restore does not re-enter this method
                // and show the box again.
                if (param != null && param.m_nType == 2)
                {
                    if (!DHMsgBox.Show(MultiLanguage.GetText(3403), FenbeVel.DHMsgBoxIcon.Error, null, false, 9))
                    {
                        cbbRate.SelectionChanged -= new SelectionChangedEventHandler(cbbRate_SelectionChanged);
                        cbbRate.SelectedIndex = lastcbbRateSelectedIndex;
                        cbbRate.SelectionChanged += new SelectionChangedEventHandler(cbbRate_SelectionChanged);
                        return;
                    }
                }

                lastcbbRateSelectedIndex = cbbRate.SelectedIndex;
                rateString = cbbRate.Items[cbbRate.SelectedIndex].ToString();
                // Items have the form width*height: "1280*720" gives width 1280 and height 720,
                // sent back to parameter 92 as "1280*720".
                rateParams = rateString.Split('*');
                if (rateParams != null)
                {
                    if (rateParams.Length > 0)
                    {
                        selectedChannel.InputWidth = rateParams[0].ToInt();
                        selectedChannel.InputHeight = rateParams[1].ToInt();
                        // rebindRate true re-queries the rate and frame lists after the change,
                        // with handlers detached during the rebind.
                        SetChannel(92, selectedChannel.InputWidth.ToString() + "*" + selectedChannel.InputHeight.ToString(), true);
                        videoAttr = (selectedChannel.Signal as VideoSignal).GetVideoAttri();
                        if (videoAttr != null)
                        {
                            videoAttr.m_nWidth = selectedChannel.InputWidth;
                            videoAttr.m_nHeight = selectedChannel.InputHeight;
                        }
                    }
                }
            }
        }


        private void cbbFrame_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbbFrame.SelectedIndex >= 0)
            {
                // Unlike the rate, a frame change needs no confirmation; the index is recorded
                // before the hardware is updated.
                lastcbbFrameSelectedIndex = cbbFrame.SelectedIndex;
                string frameStr = cbbFrame.Items[cbbFrame.SelectedIndex].ToString();
                selectedChannel.InputFrame = frameStr.ToInt();
                SetChannel(93, selectedChannel.InputFrame.ToString(), true);  // 修改帧率参数
                VideoChnAttri videoAttr = (selectedChannel.Signal as VideoSignal).GetVideoAttri();
                if (videoAttr != null)
                {
                    videoAttr.m_nFrameRate = selectedChannel.InputFrame;
                }
            }
        }

        private void tbChannelName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Whitespace-only text is ignored; otherwise the trimmed text, e.g. "  Cam 1 " → "Cam
            // 1", renames both channel and signal, while tbTitle keeps its old text.
            if (!string.IsNullOrWhiteSpace(tbChannelName.Text))
            {
                selectedChannel.ChannelName = tbChannelName.Text.Trim();
                selectedChannel.Signal.ChangeSignalName(selectedChannel.ChannelName);
            }
        }

        /// <summary>
        /// SetChannel
        /// </summary>
        private void SetChannel(int param, string value, bool rebindRate = true)
        {
            // Sampling is stopped before ModifyParam and ScopSample is called after it, so the
            // change and any rebind happen between the two calls.
            Channel_Key key = new Channel_Key(selectedChannel.m_HardChannel);
            selectedChannel.m_MainController.StopSample(false);
            selectedChannel.m_HardWareUser.ModifyParam(key, param, value, false, false);

            if (rebindRate)
            {
                // Rebinding changes the selections, so handlers are removed first to keep the
                // refresh from calling SetChannel again.
                DelEvent();
                BindRate();
                BindFrame();
                AddEvent();
            }

            selectedChannel.m_MainController.ScopSample();
        }

        #region 绑定下拉列表
        /// <summary>
        /// BindRate
        /// </summary>
        private void BindRate()
        {
            // 获取当前码流列表
            cbbRate.ItemsSource = selectedChannel.m_HardWareUser.GetParamSelectValue(selectedChannel.m_HardChannel, 92);

            // 获取当前码流参数
            cbbRate.SelectedValue = selectedChannel.m_HardWareUser.GetParamValue(selectedChannel.m_HardChannel, 92);
        }

        /// <summary>
        /// BindCompress
        /// </summary>
        private void BindCompress()
        {
            // The first entry is kept unchecked; each later entry is kept only if
            // CheckCompressDriver accepts it, and every rejected one shows its own warning. For
            // [A, B, C] with B rejected the list becomes [A, C] after one warning.
            List<string> compress = selectedChannel.m_HardWareUser.GetParamSelectValue(selectedChannel.m_HardChannel, 94);
            StrList freshCompress;
            int i;

            freshCompress = new StrList();
            freshCompress.Add(compress[0]);

            // 屏蔽不允许使用的压缩驱动
            i = 1;
            while ((i < compress.Count))
            {
                if (Video.CheckCompressDriver(compress[i]))
                {
                    freshCompress.Add(compress[i]);
                }
                else
                {
                    WpfUtil.WinMsgBox(string.Format(MultiLanguage.GetText(7915), compress[i]), FenbeVel.DHMsgBoxIcon.Warning);
                }
                i++;
            }

            cbbZip.ItemsSource = freshCompress;
            // The current compression is selected by value; if it is not in the filtered list,
            // nothing is selected.
            cbbZip.SelectedValue = selectedChannel.m_HardWareUser.GetParamValue(selectedChannel.m_HardChannel, 94);
        }

        /// <summary>
        /// BindFrame
        /// </summary>
        private void BindFrame()
        {
            List<string> valuelist = selectedChannel.m_HardWareUser.GetParamSelectValue(selectedChannel.m_HardChannel, 93);
            cbbFrame.ItemsSource = valuelist;
            // The channel's current frame rate is selected when offered, otherwise "12": with
            // InputFrame 30 and no "30" in the list, "12" is selected.
            cbbFrame.SelectedValue = valuelist.Contains(selectedChannel.InputFrame.ToString())
                ? selectedChannel.InputFrame.ToString() : "12";
        }
        #endregion

        /// <summary>
        /// 读取参数
        /// </summary>
        private void InitParam()
        {
            // Rebinds only the rate (92) and frame (93) lists that appear among the shown
            // parameters for this instrument, interface and measure type; a null list changes
            // nothing.
            List<ShowParamInfo> showParamList = selectedChannel.m_HardWareUser.GetShowParamList(selectedChannel.m_HardChannel.m_nInstrumentType,
                    selectedChannel.m_HardChannel.m_nInterfaceType, selectedChannel.m_HardChannel.MeasureType);
            if (showParamList == null)
            {
                return;
            }
            List<int> paramName = showParamList.Select(F => F.ShowParamID).ToList();

            if (paramName.Contains(92))
            {
                BindRate();
            }
            if (paramName.Contains(93))
            {
                BindFrame();
            }
        }

        /// <summary>
        /// Each control is disposed and set to null, so a second call skips both.
        /// </summary>
        public void Dispose()
        {
            if (picVideo != null)
            {
                picVideo.Dispose();
                picVideo = null;
            }
            if (wfhVideo != null)
            {
            	wfhVideo.Dispose();
            	wfhVideo = null;
            }
        }
    }
}
