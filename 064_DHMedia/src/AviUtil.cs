/*
 * Records a WPF visual into an AVI file by taking snapshots on a timer. Start opens an AviWriter
 * and starts a DispatcherTimer. On each tick the visual is rendered, converted to a
 * System.Drawing.Bitmap and added as one frame. Stop tears down the timer and the writer and
 * clears the stored settings. Save and StopSave drive this from a CheckBox, keeping its checked
 * state and background image in step with IsSaving.
 */
using System;
using System.Windows.Media;
using System.Windows;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Drawing;
using DHMedia;
using System.Windows.Media.Imaging;

namespace DHMedia
{
    public class AviUtil
    {
        private string fileName;
        /// <summary>
        /// Frame limit for one recording; a tick stops the recording once the writer position
        /// passes it.
        /// </summary>
        private int maxFramesCopy;

        private AviWriter writer;
        private Visual stageCopy;
        private System.Drawing.Rectangle rectCopy;
        private System.Windows.Threading.DispatcherTimer timer;

        public string FileName
        {
            get { return this.fileName; }
            set
            {
                if (value != this.fileName)
                {
                    this.fileName = value;
                }
            }
        }

        /// <summary>
        /// True only while a writer exists and the timer is still running, so it turns false after
        /// Stop or after a failed Open.
        /// </summary>
        public bool IsSaving
        {
            get
            {
                if (this.writer == null || this.timer == null)
                {
                    return false;
                }
                return this.timer.IsEnabled;
            }
        }

        public void Start(Visual stageCopy, System.Drawing.Rectangle rect, int framesPerSecond = 4, int maxFramesCopy = 1200)
        {
            this.rectCopy = rect;
            this.stageCopy = stageCopy;
            this.maxFramesCopy = maxFramesCopy;

            timer = new System.Windows.Threading.DispatcherTimer();
            // Integer division in milliseconds: 4 fps gives 250 ms, and 3 fps gives 333 ms.
            timer.Interval = TimeSpan.FromMilliseconds(1000 / framesPerSecond);
            timer.Tick += timer_Tick;

            this.writer = new AviWriter();
            this.writer.FrameRate = framesPerSecond;
            // FileName must be set before Start. If Open throws, Stop releases the new timer and
            // writer, and the timer is never started.
            try
            {
                this.writer.Open(this.fileName, rectCopy.Width, rectCopy.Height);
            }
            catch
            {
                Stop();
                return;
            }
            timer.Start();
        }

        void timer_Tick(object sender, EventArgs e)
        {
            System.Windows.Controls.Image image = new System.Windows.Controls.Image();
            // Captures a region the size of the stored rectangle at 96 dpi, starting from the
            // visual's top-left corner.
            RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap(rectCopy.Width, rectCopy.Height, 96d, 96d, PixelFormats.Pbgra32);
            renderTargetBitmap.Render(stageCopy);

            image.Source = renderTargetBitmap;

            // Round-trips through a BMP in memory, because AddFrame takes a System.Drawing.Bitmap
            // rather than a WPF bitmap source.
            BmpBitmapEncoder encoder = new BmpBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(renderTargetBitmap));
            using (MemoryStream stream = new MemoryStream())
            {
                encoder.Save(stream);
                using (Bitmap bmp = new Bitmap(stream))
                {
                    writer.AddFrame(bmp);
                }

                // With the defaults (4 fps, 1200 frames), this ends the recording after roughly
                // 300 seconds, once the position reaches 1201.
                if (writer.Position > maxFramesCopy)
                {
                    Stop();
                }
            }
        }

        public void Stop()
        {
            if (timer != null)
            {
                if (timer.IsEnabled)
                {
                    timer.Stop();
                }
                timer.Tick -= timer_Tick;
                timer = null;
            }

            // The writer is closed before it is disposed, so the file is finished before its
            // resources are released.
            if (writer != null)
            {
                writer.Close();
                writer.Dispose();
                writer = null;
            }
            // FileName is cleared, so a new name has to be assigned before the next Save can start
            // a recording.
            fileName = null;
            stageCopy = null;
            rectCopy = System.Drawing.Rectangle.Empty;
            maxFramesCopy = 0;
        }

        /// <summary>
        /// Works as a toggle: it stops a running recording, or otherwise starts a new one covering
        /// the whole element.
        /// </summary>
        public void Save(CheckBox cb, FrameworkElement visual)
        {
            if (IsSaving)
            {
                Stop();
            }
            else
            {
                int width = (int)visual.ActualWidth;
                int height = (int)visual.ActualHeight;
                // Odd sizes are rounded down to even ones, for example 801x601 becomes 800x600.
                width = width % 2 == 0 ? width : (int)visual.ActualWidth - 1;
                height = height % 2 == 0 ? height : (int)visual.ActualHeight - 1;

                // Without a file name the box is unchecked and nothing starts.
                if (string.IsNullOrEmpty(FileName))
                {
                    cb.IsChecked = false;
                    return;
                }
                this.Start(visual, new System.Drawing.Rectangle(0, 0, width, height), 4, 1200);
            }
            // If Start failed, IsSaving is false here, so the box ends up unchecked and shows the
            // idle image.
            cb.IsChecked = IsSaving;
            // Chooses the "Saving" image while recording and the plain image otherwise.
            string url = string.Format("pack://application:,,,/LORDELIX.Theming;component/Source/Images/avi{0}.png", IsSaving ? "Saving" : "");
            cb.Background = new ImageBrush(new BitmapImage(new Uri(url, UriKind.RelativeOrAbsolute)));
        }

        /// <summary>
        /// Unlike Save, this does nothing when no recording is running.
        /// </summary>
        public void StopSave(CheckBox cb)
        {
            if (IsSaving)
            {
                Stop();
                cb.IsChecked = IsSaving;
                string url = string.Format("pack://application:,,,/LORDELIX.Theming;component/Source/Images/avi{0}.png", IsSaving ? "Saving" : "");
                cb.Background = new ImageBrush(new BitmapImage(new Uri(url, UriKind.RelativeOrAbsolute)));
            }
        }
    }
}
