/*
 * Feeds a ModelVisual3D with animation frames built from incoming geometries. UpdateData stores
 * the latest geometry and, on its first call, starts two background threads. The data thread moves
 * stored geometries into a queue. The animation thread clones the head of that queue, clamps the
 * vertex positions into the current X window [min, max], freezes each clone and appends it to a
 * frame list. After frameCount frames it moves on to the next queued geometry. Once Start
 * subscribes to rendering, GetFrame runs on the UI thread each frame and takes frames according to
 * elapsed seconds.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Media.Media3D;
using System.Windows.Media;

namespace TallaVio
{
    /// <summary>
    /// X动态效果管理器。
    /// </summary>
    public class XAnimationFramer
    {
        #region Member

        /// <summary>
        /// Guards additions to and removals from dataGeometrylist between the two worker threads.
        /// </summary>
        private readonly object lockData;
        /// <summary>
        /// Guards animationGeometrylist between the animation thread, which appends frames, and
        /// GetFrame on the render thread, which takes them.
        /// </summary>
        private readonly object lockAnimation;
        /// <summary>
        /// Received source geometries, oldest first; the head is the one being expanded into
        /// frames.
        /// </summary>
        private List<GeometryModel3D> dataGeometrylist =
            new List<GeometryModel3D>();
        private List<GeometryModel3D> animationGeometrylist =
            new List<GeometryModel3D>();
        private Thread dataThread;
        private Thread animationThread;
        /// <summary>
        /// Frames built from the current source geometry. The animation thread increments it, and
        /// GetFrame advances it by the number of frames consumed.
        /// </summary>
        private int currentFrame;
        /// <summary>
        /// Frames per source geometry, and also frames consumed per elapsed second in GetFrame.
        /// </summary>
        private int frameCount = 5;
        private GeometryModel3D currentSetGeometry;
        /// <summary>
        /// Latest geometry from UpdateData waiting to be queued; the data thread clears it once
        /// taken.
        /// </summary>
        private GeometryModel3D currentGetGeometry;
        private double frameSpace;
        /// <summary>
        /// Together with max, the X window that frame positions are clamped to. SetParamInfos sets
        /// it, and GetFrame moves it forward as frames are consumed.
        /// </summary>
        private double min;
        private double max;
        private int columns;
        private double frameLength;
        /// <summary>
        /// Time of the previous GetFrame call, starting at default(DateTime).
        /// </summary>
        private DateTime currentTime;
        private ModelVisual3D visual;


        #endregion

        /// <summary>
        /// 写入器。
        /// </summary>
        public YOscilloscopeDataSeries DataSeries { get; set; }
        /// <summary>
        /// 取出器。
        /// </summary>
        public Func<IList<Point3D>, int, GeometryModel3D> GetGeometry { get; set; }

        #region Constructor

        /// <summary>
        /// 构造函数。
        /// </summary>
        public XAnimationFramer()
        {
            lockData = new object();
            lockAnimation = new object();
        } 

        #endregion

        #region Method

        /// <summary>
        /// Should be called before frames are built, because the clamp reads min, max and columns.
        /// The argument order is max, then min.
        /// </summary>
        public void SetParamInfos(double max, double min,
            double frameLength, int columns)
        {
            this.max = max;
            this.min = min;
            this.frameLength = frameLength;
            this.columns = columns;
        }

        /// <summary>
        /// 写入更新数据。
        /// </summary>
        public void UpdateData(GeometryModel3D geometry)
        {
            // A frozen copy can be read from the worker threads. A non-freezable geometry is
            // stored as is.
            currentGetGeometry = geometry != null && geometry.CanFreeze
                ? (GeometryModel3D)geometry.GetAsFrozen() : geometry;
            //初始化数据缓存线程。
            if (dataThread == null)
            {
                ThreadStart dataStart = new ThreadStart(BuildDataFrame);
                dataThread = new Thread(dataStart);
                dataThread.IsBackground = true;
                dataThread.Start();
            }
            //初始化动态帧组装线程。
            if (animationThread == null)
            {
                ThreadStart animationStart = new ThreadStart(BuildAnimationFrame);
                animationThread = new Thread(animationStart);
                animationThread.IsBackground = true;
                animationThread.Start();
            }
        }

        /// <summary>
        /// 为帧器指定（或切换）模型容器。
        /// </summary>
        /// <param name="visual"></param>
        public void SetContainer(ModelVisual3D visual)
        {
            this.visual = visual;
        }

        /// <summary>
        /// 开启动态更新效果。
        /// </summary>
        public void Start()
        {
            // GetFrame then runs on the UI thread once per rendered frame.
            CompositionTarget.Rendering += new EventHandler(CompositionTarget_Rendering);
        }

        private void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            if (visual != null)
            {
                GeometryModel3D geometry = GetFrame();
                // Null means no frame is due yet, so the previous content stays on screen.
                if (geometry != null) visual.Content = geometry;
            }
        }

        /// <summary>
        /// 关闭动态更新效果。
        /// </summary>
        public void Stop()
        {
            if (dataThread != null)
            {
                // Ends both worker threads and then detaches the render handler.
                dataThread.Abort();
            }
            if (animationThread != null)
            {
                animationThread.Abort();
            }
            CompositionTarget.Rendering -= CompositionTarget_Rendering;
        }

        #endregion

        private void BuildDataFrame()
        {
            while (true)
            {
                // The snapshot is what gets queued and then compared in the finally block.
                GeometryModel3D taken = currentGetGeometry;
                try
                {
                    if (taken != null)
                    {
                        lock (lockData)
                        {
                            dataGeometrylist.Add(taken);
                        }
                        frameSpace = frameLength / frameCount ;
                    }
                }
                catch
                {

                }
                finally
                {
                    // Clears the slot only if it still holds the snapshot, so a geometry that
                    // UpdateData stored in the meantime is queued on the next pass instead of
                    // being lost.
                    Interlocked.CompareExchange(ref currentGetGeometry, null, taken);
                }
            }
        }

        public GeometryModel3D GetFrame()
        {
            DateTime now = DateTime.Now;
            int shift = 0;
            int second = now.Second - currentTime.Second;//至少有一帧需要取出
            // Elapsed whole seconds times frameCount, minus one, is the index of the frame to
            // show. One second gives shift 4; no change of second gives -1.
            shift = second * frameCount - 1;
            currentFrame = currentFrame + shift + 1;
            GeometryModel3D model = null;
            if (shift > -1)
            {
                lock (lockAnimation)
                {
                    // A frame is returned only when shift + 1 frames are ready. Otherwise the
                    // frames stay queued and null is returned.
                    if (animationGeometrylist.Count > shift)
                    {
                        model = animationGeometrylist[shift];
                        for (int i = 0; i <= shift; i++)
                        {
                            animationGeometrylist.RemoveAt(0);
                        }
                        // The window advances by shift * frameLength. For example, shift 4 with
                        // frameLength 2 moves both bounds by 8.
                        max += shift * frameLength;
                        min += shift * frameLength;
                    }
                }
            }
            currentTime = now;
            return model;
        }

        private void BuildAnimationFrame()
        {
            while (true)
            {
                try
                {
                    // The loop waits while no data geometry is queued.
                    if (dataGeometrylist.Count == 0) { Thread.Sleep(1); continue; }
                    // The first queued geometry becomes the frame source.
                    if (currentSetGeometry == null) currentSetGeometry = dataGeometrylist[0];
                    // After frameCount frames the next queued geometry becomes the source, if
                    // there is one, and the used one is removed. If there is no next geometry, the
                    // removed one stays the source. Setting -1 makes the increment below yield 0.
                    if (currentFrame >= frameCount)
                    {
                        int currentIndex = dataGeometrylist.IndexOf(currentSetGeometry);
                        if (dataGeometrylist.Count > currentIndex + 1)
                        {
                            currentSetGeometry = dataGeometrylist[currentIndex + 1];
                        }
                        lock (lockData)
                        {
                            dataGeometrylist.RemoveAt(currentIndex);
                        }
                        currentFrame = -1;
                    }
#region 动态过渡效果实现
                    currentFrame++;
                    // Positions are edited on a clone, so the queued source is never changed.
                    GeometryModel3D currentGet = currentSetGeometry.Clone();
                    MeshGeometry3D meshGeo = currentGet.Geometry as MeshGeometry3D;
                    if (meshGeo != null)
                    {
                        int minIndex = -1;
                        for (int i = 0; i < meshGeo.Positions.Count; i++)
                        {
                            Point3D point = meshGeo.Positions[i];
                            // Later matches overwrite earlier ones, so minIndex ends as the
                            // highest index whose X is at least min.
                            if (point.X >= min)
                            {
                                minIndex = i;
                            }
                        }
                        int maxIndex = -1;
                        for (int i = meshGeo.Positions.Count - 1; i >= 0; i--)
                        {
                            Point3D point = meshGeo.Positions[i];
                            // Scanning downward, maxIndex ends as the lowest index whose X is at
                            // most max.
                            if (point.X <= max)
                            {
                                maxIndex = i;
                            }
                        }
                        if (minIndex > -1)
                        {
                            for (int i = 0; i < minIndex; i++)
                            {
                                int sum = i % columns;
                                // Positions before minIndex take the vertex at minIndex plus the
                                // column offset i % columns. Columns must be positive because it
                                // is used as the modulus.
                                meshGeo.Positions[i + sum] = meshGeo.Positions[minIndex + sum];
                            }
                        }
                        if (maxIndex > -1)
                        {
                            for (int i = meshGeo.Positions.Count - 1; i > maxIndex; i--)
                            {
                                // Every position after maxIndex collapses onto the vertex at
                                // maxIndex.
                                meshGeo.Positions[i] = meshGeo.Positions[maxIndex];
                            }
                        }
                        // Freezing lets GetFrame hand the frame to the render thread.
                        if (currentGet.CanFreeze) currentGet.Freeze();
                        //标记模型已形成。
                        lock (lockAnimation)
                        {
                            animationGeometrylist.Add(currentGet);
                        }
#endregion
                    }
                }
                catch
                {

                }
            }
        }
    }
}
