/*
 * Helper extension methods for the modal-analysis views. They wire chart objects into display
 * controls, expand complex response vectors into magnitude/phase rows, scale data to a chart's
 * vertical range, build drawable signals for the frequency and EFDD controls, and read tunnel data
 * from a file or from memory. GetSelectRangeData reads the selected sample range into the
 * ModelData.ST singleton, filling SourceOutputData with one vector per key. ConvertDetail expands
 * such a key-to-vector dictionary into ModeScfcPhase rows, which ShowPhaseDetial slices and shows
 * in a modal dialog. Chart queries pass inputs and results through the m_wParam and m_lParam
 * fields of a QueryCommand.
 */
using Algorithm;
using ZalneBex;
using ObdeVio;
using Display;
using ParamCommonControl;
using Project;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Threading;
using ViewControl;
using System.Windows.Media;
using System.Windows;
using System.Windows.Documents;


/*********************************************************************\
文件名: ControlHelper.cs

创建时间: 2017/06/20 16:03:28
最后修改时间: 2017/06/20 16:20:20

模块功能: 模态分析帮助类

\*********************************************************************/
namespace ModalAnalysis
{
    /// <summary>
    /// 模态分析帮助类
    /// </summary>
    internal static class ControlHelper
    {
        #region 成员

        /// <summary>
        /// Static and shared: CreateChat passes this same coefficient to every chat it configures.
        /// </summary>
        private static double autoScaleCoief = 0.0078125; //修改动态自适应大小系数 2017年6月14日 #CS-2017-06-001#

        #endregion 成员

        #region PostOptimise

        /// <summary>
        /// Design mode is switched off even when chat is null, and the remaining setup runs only
        /// for a non-null chat. Each call adds another subscription to the two chat events, so
        /// configuring the same chat twice forwards each change twice.
        /// </summary>
        internal static void CreateChat<T>(this BaseControl control, T chat) where T : CommonChat
        {
            control.SetDesigner(false);
            if (chat != null)
            {
                chat.m_Parent = control;
                chat.m_isAnalysisChat = false;
                chat.m_bSampling = false;  // 采样标志
                chat.m_nMaxLineCount = 16;
                chat.SetAutoScaleCoief(autoScaleCoief); //设置 动态自适应大小系数 2017年6月14日 #CS-2017-06-001#
                // The chat's max/min and anchor-point changes are forwarded to the control's
                // preview setters.
                chat.ChatMaxMinChanged += control.SetPreViewMaxMin;
                chat.AnchorPointChanged += control.SetPreViewAnchorPoint;
                control.SetMainController(MAGlobal.ST.MainController);   /// 为图顺控件设置主控制器，以获取光标点数据等数据
                // The chat is handed to the control only after its parent, flags, scale
                // coefficient and handlers are set, so it arrives fully configured.
                control.SetChat(chat);
                control.SetIsAnalysis(false);
                control.SetProjectChat(false, null);
            }
        }

        /// <summary>
        ///  判断是否激励法
        /// </summary>
        /// <param name="modelMethod"></param>
        /// <param name="inputCount"></param>
        /// <param name="outputCount"></param>
        /// <returns></returns>
        internal static bool IsSweep(ModalMethod modelMethod, int inputCount, int outputCount)
        {
            // The result depends only on the two counts: true only when input nodes outnumber
            // output nodes. For example, 4 inputs and 2 outputs give true, while 2 and 2 give
            // false.
            return inputCount > outputCount;
        }

        /// <summary>
        /// For ModalMethod.TestMethod the key is inputKey, a bar, then partKey, so "3X" and "P1"
        /// give "3X|P1". Any other method returns null, so callers must handle a null key.
        /// </summary>
        internal static string CombinKey(ModalMethod modelMethod, int inputCount, int outputCount, string partKey, string inputKey, string outputKey)
        {
            string key = null;
            if (modelMethod == ModalMethod.TestMethod)
            {
                key = inputKey + "|" + partKey;
            }
            else
            {
            }
            return key;
        }

        /// <summary>
        /// For each key found in vecData, selects the tunnels whose key-side label matches it. That
        /// label is output number plus direction when sweeping, otherwise input number plus
        /// direction. The vector is read as consecutive blocks of one value per matched tunnel, and
        /// each value becomes a row with magnitude and phase. Keys absent from vecData are skipped,
        /// and a null or empty file, key array or dictionary yields an empty list.
        /// </summary>
        internal static List<ModeScfcPhase> ConvertDetail(this DataFileInfo currentFile, Dictionary<string, dcomplex[]> vecData, string[] keys)
        {
            List<ModeScfcPhase> list = new List<ModeScfcPhase>();
            if (currentFile != null && currentFile.Tunnels != null && currentFile.Tunnels.Count > 0 &&
                keys != null && keys.Length > 0 && vecData != null)
            {
                // The sweep flag decides which side of a tunnel identifies the key and which side
                // becomes the row's own point.
                bool isSweep = ControlHelper.IsSweep(currentFile.ModelExperimentMethod, currentFile.InputTestNodeCount, currentFile.OutputTestNodeCount);
                Tunnel[] currentTunnels = null;
                ModeScfcPhase temp = null;
                for (int i = 0; i < keys.Length; i++)
                {
                    if (vecData.ContainsKey(keys[i]))
                    {
                        // The label is the test number concatenated with the direction text, so
                        // number 1 and direction "X" match key "1X".
                        currentTunnels = currentFile.Tunnels.
                            Where(item => (isSweep ? item.OutputTestNumber + item.DisplayOutputDirection : item.InputTestNumber + item.DisplayInputDirection).Equals(keys[i])).ToArray();
                        dcomplex[] currentData = vecData[keys[i]];
                        // Integer division gives the number of blocks. With 3 tunnels and 7
                        // values, end is 2 and values 0 to 5 are used while the seventh is
                        // ignored. With no matching tunnels, end is 0 and nothing is added.
                        int end = currentTunnels.Length > 0 ? currentData.Length / currentTunnels.Count() : 0;
                        int count = currentTunnels.Count();
                        for (int t = 0; t < end; t++)
                        {
                            for (int j = 0; j < count; j++)
                            {
                                // Block t, tunnel j: with count 3, t = 1 and j = 2 read index 5.
                                var data = currentData[count * t + j];
                                temp = new ModeScfcPhase();
                                // The row's own point is the side opposite the key, so rows under
                                // one key differ by their response point.
                                temp.TestNumber = isSweep ? currentTunnels[j].InputTestNumber : currentTunnels[j].OutputTestNumber;
                                temp.Direction = isSweep ? currentTunnels[j].DisplayInputDirection : currentTunnels[j].DisplayOutputDirection;
                                temp.InputTestNumber = currentTunnels[j].InputTestNumber;
                                temp.InputDirection = currentTunnels[j].DisplayInputDirection;
                                temp.OutputTestNumber = currentTunnels[j].OutputTestNumber;
                                temp.OutputDirection = currentTunnels[j].DisplayOutputDirection;
                                temp.ScfcMag = Utility.CalAmp(data.re, data.im);
                                temp.ScfcPhase = Utility.CalPhaseToAngle(data.re, data.im);
                                list.Add(temp);
                            }
                            // When IsNotMeasurePressure is set, phases in the block just added
                            // become relative to the row whose own point equals the key. For
                            // example, a reference phase of 30 turns another row's 75 into 45. If
                            // no row matches, phases stay absolute.
                            if (ModelData.ST.ModelST.IsNotMeasurePressure)
                            {
                                // LastOrDefault searches the whole list, so the most recently
                                // added matching row is used, which may come from an earlier block
                                // if the current one has none.
                                ModeScfcPhase tunel = list.LastOrDefault(x => (x.TestNumber.ToString() + x.Direction).Equals(keys[i]));
                                if (tunel != null)
                                {
                                    // list.Count - count is the index of the first row of the
                                    // block just added.
                                    for (int n = list.Count - count; n < list.Count; n++)
                                    {
                                        {
                                            // The reference row is skipped because tunel is that
                                            // same object. Changing it first would alter the value
                                            // subtracted from the rows after it.
                                            if (list[n].TestNumber != tunel.TestNumber || list[n].Direction != tunel.Direction)
                                            {
                                                list[n].ScfcPhase -= tunel.ScfcPhase;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        currentData = null;
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Mutates and returns copiedFile. Scalar fields are overwritten from repetitionFile,
        /// ModeScfcPhase and Vec are appended (so repeated calls accumulate entries), and Params is
        /// replaced. If either argument is null, copiedFile is returned unchanged. ModeScfcPhase
        /// rows are shared by reference between the two files.
        /// </summary>
        internal static ModelParamFileInfo CombinData(ModelParamFileInfo copiedFile, ModelParamFileInfo repetitionFile)
        {
            if (copiedFile != null && repetitionFile != null)
            {
                copiedFile.Mac = repetitionFile.Mac;
                copiedFile.ModelExperMethod = repetitionFile.ModelExperMethod;
                copiedFile.ModeScfcPhase.AddRange(repetitionFile.ModeScfcPhase);
                copiedFile.Mov = repetitionFile.Mov;
                copiedFile.Msf = repetitionFile.Msf;
                copiedFile.Vec.AddRange(repetitionFile.Vec);
                copiedFile.Nm = repetitionFile.Nm;
                // Clearing and refilling keeps the existing Params list object, so holders of that
                // list see the new contents.
                copiedFile.Params.Clear();
                for (int i = 0; i < repetitionFile.Params.Count; i++)
                {
                    copiedFile.Params.Add(repetitionFile.Params[i]);
                }
            }
            return copiedFile;
        }

        /// <summary>
        /// Text is looked up by id through MultiLanguage; the handler runs on click.
        /// </summary>
        internal static System.Windows.Forms.ToolStripMenuItem BuildMenuItem(int id, EventHandler handler)
        {
            System.Windows.Forms.ToolStripMenuItem item = new System.Windows.Forms.ToolStripMenuItem(ObdeVio.MultiLanguage.GetText(id), null, handler);
            return item;
        }

        /// <summary>
        /// The key is used directly as the displayed text, with no language lookup.
        /// </summary>
        internal static System.Windows.Forms.ToolStripMenuItem BuildMenuItem(string key, EventHandler handler)
        {
            System.Windows.Forms.ToolStripMenuItem item = new System.Windows.Forms.ToolStripMenuItem(key, null, handler);
            return item;
        }

        internal static void SetSelectPoint(System.Windows.Forms.ToolStripMenuItem item)
        {
            item.Checked = !item.Checked;
        }

        /// <summary>
        /// Gives radio-like behaviour: the item is toggled first, and if it ends up checked, every
        /// sibling with different Text is unchecked. Returns the new checked state, or false for a
        /// null item or one with no sibling collection (the toggle has still happened in that
        /// case). Every entry in the collection must be a ToolStripMenuItem, because foreach casts
        /// each one. A sibling with identical text stays checked.
        /// </summary>
        internal static bool CheckStatus(System.Windows.Forms.ToolStripMenuItem item)
        {
            if (item == null)
            {
                return false;
            }
            SetSelectPoint(item);
            System.Windows.Forms.ToolStripItemCollection itemCollection = null;
            // A top-level item's siblings come from its current parent strip; a submenu item's
            // siblings come from its owner's drop-down list.
            if (item.OwnerItem == null && item.GetCurrentParent() != null)
            {
                itemCollection = item.GetCurrentParent().Items;
            }
            else if (item.OwnerItem != null)
            {
                itemCollection = ((item.OwnerItem as System.Windows.Forms.ToolStripMenuItem).DropDownItems);
            }
            if (itemCollection == null)
            {
                return false;
            }
            if (item.Checked)
            {
                foreach (System.Windows.Forms.ToolStripMenuItem toolItem in itemCollection)
                {
                    if (!item.Text.Equals(toolItem.Text))
                    {
                        toolItem.Checked = false;
                    }
                }
            }
            return (item.Checked);
        }

        #endregion PostOptimise

        #region ResizeData

        /// <summary>
        /// Only the imaginary parts are validated, measured and scaled; real parts pass through
        /// unchanged. NaN or infinite imaginary parts become 0 before max/min are taken, and empty
        /// arrays give 0 for both.
        /// </summary>
        public static Algorithm.dcomplex[] ResizeData(Display.BaseChat chat, Algorithm.dcomplex[] data)
        {
            return ResizeData<Algorithm.dcomplex>(chat, data,
                (x) =>
                {
                    if (double.IsInfinity(x.im) || double.IsNaN(x.im))
                    {
                        x.im = 0;
                    }

                    return x;
                },
                (xArray) =>
                {
                    if (xArray == null || xArray.Length == 0)
                    {
                        return 0;
                    }
                    double max = xArray[0].im;
                    for (int i = 0; i < xArray.Length; i++)
                    {
                        if (xArray[i].im > max)
                        {
                            max = xArray[i].im;
                        }
                    }
                    return max;
                },
                (xArray) =>
                {
                    if (xArray == null || xArray.Length == 0)
                    {
                        return 0;
                    }
                    double min = xArray[0].im;
                    for (int i = 0; i < xArray.Length; i++)
                    {
                        if (xArray[i].im < min)
                        {
                            min = xArray[i].im;
                        }
                    }
                    return min;
                },
                (x, d) =>
                {
                    x.im *= d;

                    return x;
                });
        }

        /// <summary>
        /// Max and Min here come from LINQ, which throws InvalidOperationException on an empty
        /// array once the chart query has succeeded.
        /// </summary>
        public static double[] ResizeData(Display.BaseChat chat, double[] data)
        {
            return ResizeData<double>(chat, data,
               (x) =>
               {
                   if (double.IsInfinity(x) || double.IsNaN(x))
                   {
                       x = 0;
                   }
                   return x;
               },
               (xArray) =>
               {
                   return xArray.Max();
               },
               (xArray) =>
               {
                   return xArray.Min();
               },
               (x, d) =>
               {
                   return x * d;
               });
        }

        /// <summary>
        /// Works on a new array filled by Array.Copy, so the caller's array slots are not
        /// reassigned. If the query fails, the copy is returned with no validation or scaling.
        /// Values are only multiplied, never shifted, so the data span matches the view height but
        /// its offset is kept.
        /// </summary>
        private static T[] ResizeData<T>(Display.BaseChat chat, T[] data, Func<T, T> validation, Func<T[], double> max,
            Func<T[], double> min, Func<T, double, T> func)
        {
            T[] xData = new T[data.Length];
            Array.Copy(data, xData, xData.Length);

            QueryCommand command = new QueryCommand(46);
            command.m_wParam = null;
            command.m_lParam = null;
            // Query 46 returns the top in m_wParam and the bottom in m_lParam on the same command
            // object.
            if (chat.Query(command))
            {
                double bottom = (double)command.m_lParam;
                double top = (double)command.m_wParam;
                int i = 0;
                for (i = 0; i < xData.Length; i++)
                {
                    // Validation runs before max/min so NaN or infinite values cannot set the
                    // range.
                    xData[i] = validation(xData[i]);
                }
                double actualMax = max(xData);
                double actualMin = min(xData);
                // The usable height is the span minus 10, then minus a tenth of that. With top 210
                // and bottom 10: 200 - 10 = 190, and 190 - 19 = 171. A data range from -2 to 7
                // then gives a coefficient of 171 / 9 = 19.
                double viewAreaHeight = Math.Abs(top - bottom) - 10.0;
                viewAreaHeight -= viewAreaHeight / 10.0;
                double actualHeight = Math.Abs(actualMin - actualMax);
                // Flat data (zero range) uses a coefficient of 1 instead of dividing by zero.
                double physcaleCoef = actualHeight == 0 ? 1 : (viewAreaHeight / actualHeight);
                for (int t = 0; t < xData.Length; t++)
                {
                    xData[t] = func(xData[t], physcaleCoef);
                }
            }
            return xData;
        }

        #endregion ResizeData

        #region 通道点设置
        /// <summary>
        /// The Y type is always sent first; the value is then re-read from the chart, and only for
        /// a positive Y type where it differs from dbValue is dbValue sent with command 147.
        /// </summary>
        internal static void SetChatDB(this Chat chat, int yType, double dbValue)
        {
            if (chat != null)
            {
                ViewControl.ExtFun.SendCmd(chat, 104, yType, null);
                // Read after command 104, so the comparison is against the chart's value under the
                // newly sent Y type.
                double currentDbValue = GetDBValue(chat);
                if (yType > 0 && dbValue != currentDbValue)
                {
                    ViewControl.ExtFun.SendCmd(chat, 147, dbValue, null);
                }
            }
        }

        /// <summary>
        /// 设置图形控件参数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="m_Chat"></param>
        /// <param name="operateID"></param>
        /// <param name="value"></param>
        internal static void SetChatParam<T>(this Chat m_Chat, int operateID, T value)
        {
            // The value is passed to SendCmd as-is, boxed to object, with no conversion.
            ViewControl.ExtFun.SendCmd(m_Chat, operateID, value, null);
        }



        /// <summary>
        /// 获取当前通道幅值基准
        /// </summary>
        /// <param name="m_Chat"></param>
        /// <returns></returns>
        internal static double GetDBValue(this Chat m_Chat)
        {
            // A null chart gives 0; otherwise the Query result flag is not checked, and the value
            // is unboxed from m_wParam as a double.
            if (m_Chat == null) return 0;
            QueryCommand command = new QueryCommand(22);//BaseChroma.QUERY_CMD_GET_CHANNEL_WAVEMAX
            m_Chat.Query(command);
            return (double)command.m_wParam;
        }

        /// <summary>
        /// 根据数据换算图形坐标点
        /// </summary>
        /// <param name="chat"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        internal static System.Drawing.Point[] GetPointByValue(this Chat chat, dcomplex[] data)
        {
            // Copies the positions into a new array, returning null when the query gives no
            // positions or an empty array.
            System.Drawing.Point[] value = GetIPosByValue(chat, data);
            System.Drawing.Point[] pts = null;
            if (value != null && value.Length > 0)
            {
                pts = new System.Drawing.Point[value.Length];
                for (int i = 0; i < value.Length; i++)
                {
                    pts[i].X = value[i].X;
                    pts[i].Y = value[i].Y;
                }
            }
            return pts;
        }

        /// <summary>
        /// 根据数据换算当前点的坐标
        /// </summary>
        /// <param name="chat"></param>
        /// <param name="data"></param>
        internal static System.Drawing.Point[] GetIPosByValue(this Chat chat, dcomplex[] data)
        {
            // data must not be null. Real and imaginary parts are narrowed to float and sent as
            // separate x and y arrays, and on success the Point array comes back in m_wParam.
            QueryCommand command = new QueryCommand(37);//BaseChroma.QUERY_CMD_GETCOORDINATE_VALUE_BY_DOUBLE
            command.m_wParam = data.Select(F => (float)F.re).ToArray();
            command.m_lParam = data.Select(F => (float)F.im).ToArray();
            if (chat.Query(command))
            {
                return (System.Drawing.Point[])command.m_wParam;
            }
            return null;
        }

        /// <summary>
        /// Returns a fresh copy of the positions, or null when GetIPosByAutoYCoord returns null.
        /// </summary>
        internal static System.Drawing.Point[] GetPointsByAutoYCoord(this Chat chart, dcomplex[] data)
        {
            System.Drawing.Point[] value = GetIPosByAutoYCoord(chart, data);
            if (value != null)
            {
                System.Drawing.Point[] pts = new System.Drawing.Point[value.Length];
                for (int i = 0; i < value.Length; i++)
                {
                    pts[i].X = double.IsNaN(value[i].X) ? 0 : value[i].X;
                    pts[i].Y = double.IsNaN(value[i].Y) ? 0 : value[i].Y;
                }
                return pts;
            }
            return null;
        }

        /// <summary>
        /// Scales the imaginary parts of the caller's array in place before converting, so data
        /// keeps the scaled values afterwards. The zoom is |m_lParam - m_wParam| / range / 1.3. For
        /// example, 260 and 0 with a range of 10 give 20, so the data spans about 1/1.3 of the
        /// axis. A zero range uses 1, and an empty array makes Max throw.
        /// </summary>
        internal static System.Drawing.Point[] GetIPosByAutoYCoord(this Chat chart, dcomplex[] data)
        {
            QueryCommand command = new QueryCommand(46);//BaseChroma.QUERY_CMD_GETYBASE_TOP_AND_BOTTOM
            if (chart.Query(command))
            {
                double maxValue = data.Max(F => F.im.Validation());
                double minValue = data.Min(F => F.im.Validation());
                double range = maxValue - minValue;
                double chartZoom = range == 0 ? 1 : Math.Abs(((double)command.m_lParam - (double)command.m_wParam) / range) / 1.30f;
                for (int i = 0; i < data.Length; i++)
                {
                    data[i].im *= chartZoom;
                }
                return chart.GetIPosByValue(data);
            }
            return null;
        }

        /// <summary>
        /// NaN maps to 0, and both positive and negative infinity map to double.MaxValue; finite
        /// values pass through.
        /// </summary>
        internal static double Validation(this double data)
        {
            return double.IsNaN(data) ? 0 : (double.IsInfinity(data) ? double.MaxValue : data);
        }

        #endregion

        #region 图形构建
        /// <summary>
        /// Pairs xd[i] as the real part with yd[i] as the imaginary part. The length comes from xd,
        /// so yd must be at least as long, and any extra yd values are ignored. A null or empty
        /// input returns null.
        /// </summary>
        public static dcomplex[] DD2DC(double[] xd, double[] yd)
        {
            if (xd == null || yd == null || xd.Length == 0 || yd.Length == 0)
            {
                return null;
            }

            int i;
            int count = xd.Length;
            dcomplex[] dc = new dcomplex[count];
            for (i = 0; i < count; ++i)
            {
                dc[i] = new dcomplex { re = xd[i], im = yd[i] };
            }

            return dc;
        }

        /// <summary>
        /// Same pairing as the double overload, with the floats widened to double.
        /// </summary>
        public static dcomplex[] DD2DC(float[] xd, float[] yd)
        {
            if (xd == null || yd == null || xd.Length == 0 || yd.Length == 0)
            {
                return null;
            }

            int i;
            int count = xd.Length;
            dcomplex[] dc = new dcomplex[count];
            for (i = 0; i < count; ++i)
            {
                dc[i] = new dcomplex { re = xd[i], im = yd[i] };
            }

            return dc;
        }

        #endregion 图形构建

        #region 特征值分析
        /// <summary>
        /// Builds a new drawing tunnel. Input-side fields and the coordinate, MacID and name prefix
        /// come from referTunnel; output-side fields, unit, rate, path, colour and channel come
        /// from desTunnel. It gets a fresh GUID serial, links both source serials, and stores the
        /// analysis point count in BlockSize. No Data is copied, so callers assign it. All callers
        /// here pass the same tunnel twice, making the input and output fields equal.
        /// </summary>
        internal static Tunnel ConvertToTunnel(Tunnel referTunnel, Tunnel desTunnel, int SelectedAnalysisPoint)
        {
            return new Tunnel
            {
                Coordinate = referTunnel.Coordinate,
                Direction = desTunnel.Direction,
                TestNumber = desTunnel.TestNumber,
                BatNo = desTunnel.BatNo,
                InputDirection = referTunnel.Direction,
                InputTestNumber = referTunnel.TestNumber,
                OutputDirection = desTunnel.Direction,
                OutputTestNumber = desTunnel.TestNumber,
                SignalType = (int)SignalType.Drawing,
                SN = Guid.NewGuid().ToString(),
                Unit = desTunnel.Unit,
                SampleFreq = desTunnel.SampleFreq,
                ResponseSignalSerial = desTunnel.SN,
                RefSignalSerial = referTunnel.SN,
                Path = desTunnel.Path,
                Name = referTunnel.Name + "-" + desTunnel.Name,
                MacID = referTunnel.MacID,
                IsRefer = false,
                IsFromDataFile = true,
                IsDataLoaded = true,
                DataType = (int)DataType.EU,
                Color = desTunnel.Color,
                ChnID = desTunnel.ChnID,
                BlockSize = SelectedAnalysisPoint,
            };
        }
        #endregion

        #region 显示幅值相位详细
        /// <summary>
        /// Swaps the counts so inputCount is the smaller. perCount = source.Count / orderCount /
        /// inputCount, and the loop runs once, taking perCount rows starting at selectIndex *
        /// perCount, sorted by TestNumber then Direction. For example, 24 rows, 4 orders and 1
        /// input give perCount 6, so selectIndex 2 takes rows 12 to 17. Too few rows shows an empty
        /// list, and a zero orderCount or inputCount divides by zero. The dialog blocks until
        /// closed.
        /// </summary>
        internal static void ShowPhaseDetial(List<ModeScfcPhase> source, ModalMethod modalMethod,
            int inputCount, int outputCount, int selectIndex, int orderCount)
        {
            List<ModeScfcPhase> list = new List<ModeScfcPhase>();
            if (inputCount > outputCount)
            {
                int tempCount = inputCount;
                inputCount = outputCount;
                outputCount = tempCount;
            }
            if (source != null && source.Count >= (selectIndex + 1) * outputCount)
            {
                int perCount = source.Count / orderCount / inputCount;
                for (int i = 0; i < 1; i++)
                {
                    var temp = source.GetRange(i * perCount * orderCount +
                    (selectIndex * perCount), perCount)
                    .OrderBy(F => F.TestNumber).ThenBy(F => F.Direction);
                    list.AddRange(temp);
                }
            }
            AmplitudePhaseView view = new AmplitudePhaseView(list, modalMethod);
            view.Width = 480;
            view.Height = 450;
            view.ResizeMode = ResizeMode.NoResize;
            view.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            view.ShowDialog();
        }
        #endregion

        #region 添加行
        /// <summary>
        /// Returns early when control or tunnels is null, or when both lists are present but their
        /// counts differ from the tunnel count. Since equal counts are then guaranteed, the
        /// fallback branch runs only when xData or yData is null.
        /// </summary>
        internal static void AddLine(this FreqBaseControl control, List<Tunnel> tunnels, List<float[]> xData,
            List<float[]> yData, string path, int selectAnalysisPoint)
        {
            if (control == null || tunnels == null || (tunnels != null && xData != null && yData != null &&
                (xData.Count != tunnels.Count || yData.Count != tunnels.Count)))
            {
                return;
            }
            Signal[] signals = new Signal[tunnels.Count];
            for (int i = 0; i < tunnels.Count; i++)
            {
                if (xData == null || xData.Count <= i || yData == null || yData.Count <= i)
                {
                    // Fallback: the tunnel's own data is loaded from path if not yet loaded, and
                    // the tunnel itself becomes the signal.
                    if (!tunnels[i].IsDataLoaded)
                    {
                        DataFile.LoadData(path, tunnels[i]);
                    }
                    signals[i] = tunnels[i].ToSignal();
                }
                else
                {
                    // Supplied data is wrapped in a converted drawing tunnel whose Data is the x
                    // values followed by the y values.
                    Tunnel temp = ConvertToTunnel(tunnels[i], tunnels[i], selectAnalysisPoint);
                    temp.Data = ConvertSourceToData(xData[i], yData[i]);
                    temp.SignalType = (int)SignalType.Drawing_MIMO; // 2017年11月6日  模态分析设置信精度不一样问题
                    signals[i] = temp.ToSignal();
                }
            }
            control.AddLine(signals);
        }

        /// <summary>
        /// Unlike AddLine there is no fallback: xData and yData are indexed directly, so both must
        /// be non-null even though the guard lets null lists through. The draw type is set before
        /// the lines are added.
        /// </summary>
        internal static void AddLineForSelectFreq(this EFDDControl control, List<Tunnel> tunnels, List<float[]> xData, List<float[]> yData, int selectAnalysisPoint)
        {
            if (control == null || tunnels == null || (tunnels != null && xData != null && yData != null &&
                (xData.Count != tunnels.Count || yData.Count != tunnels.Count)))
            {
                return;
            }
            Signal[] signals = new Signal[tunnels.Count];
            for (int i = 0; i < tunnels.Count; i++)
            {
                Tunnel temp = ConvertToTunnel(tunnels[i], tunnels[i], selectAnalysisPoint);
                temp.SignalType = (int)SignalType.Drawing_MIMO; // 2017年11月6日  模态分析设置信精度不一样问题
                temp.Data = ConvertSourceToData(xData[i], yData[i]);
                signals[i] = temp.ToSignal();
            }
            control.ControlDrawType = DrawType.SelectFreq;
            control.AddLine(signals);
        }

        /// <summary>
        /// Each tunnel's BlockSize is derived from its x length times 2.56, truncated, so 400
        /// points give 1024. The tunnel's value limits are widened to include the help line's y
        /// extremes. Without help data both extremes are 0, so the limits are widened to include 0.
        /// The help data is set before the lines are added, and the control is then invalidated to
        /// repaint.
        /// </summary>
        internal static void AddLineForHelpLine(this EFDDControl control, List<Tunnel> tunnels, List<float[]> xData, List<float[]> yData, float[] xHelpData, float[] yHelpData)
        {
            if (control == null || tunnels == null ||
                (tunnels != null && xData != null && yData != null && (xData.Count != tunnels.Count || yData.Count != tunnels.Count)))
            {
                return;
            }

            float max = yHelpData != null && yHelpData.Length > 0 ? yHelpData.Max() : 0;
            float min = yHelpData != null && yHelpData.Length > 0 ? yHelpData.Min() : 0;

            Signal[] signals = new Signal[tunnels.Count];
            for (int i = 0; i < tunnels.Count; i++)
            {
                int count = (int)(xData[i].Length * 2.56f); // 参考mdf
                Tunnel temp = ConvertToTunnel(tunnels[i], tunnels[i], count);
                temp.SignalType = (int)SignalType.Drawing_MIMO; // 2017年11月6日  模态分析设置信精度不一样问题
                temp.Data = ConvertSourceToData(xData[i], yData[i]);
                temp.MaxCV = temp.MaxCV > max ? temp.MaxCV : max;
                temp.MinCV = temp.MinCV < min ? temp.MinCV : min;
                signals[i] = temp.ToSignal();
            }
            control.ControlDrawType = DrawType.HelpLine;
            control.SetHelpData(xHelpData, yHelpData, false);
            control.AddLine(signals);
            control.Invalidate();
        }

        /// <summary>
        /// Start and end frequencies come from the first x series at the given indices when both
        /// are valid. For example, {0, 5, 10, 15} with indices 1 and 3 gives 5 and 15. Otherwise
        /// both are -1. Reversed indices are not reordered.
        /// </summary>
        internal static void AddLineForGrid(this EFDDControl control, List<Tunnel> tunnels, List<float[]> xData, List<float[]> yData, int selectAnalysisPoint, int xStartIndex = -1, int xEndIndex = -1)
        {
            if (control == null || tunnels == null || (tunnels != null && xData != null && yData != null &&
                (xData.Count != tunnels.Count || yData.Count != tunnels.Count)))
            {
                return;
            }

            Signal[] signals = new Signal[tunnels.Count];
            int i;
            Tunnel temp;
            for (i = 0; i < tunnels.Count; i++)
            {
                temp = ConvertToTunnel(tunnels[i], tunnels[i], selectAnalysisPoint);
                temp.SignalType = (int)SignalType.Drawing_MIMO; // 2017年11月6日  模态分析设置信精度不一样问题
                temp.Data = ConvertSourceToData(xData[i], yData[i]);
                signals[i] = temp.ToSignal();
            }
            if (control.ControlDrawType != DrawType.Grid)
            {
                control.ControlDrawType = DrawType.Grid;
            }

            float start, end;
            if (xStartIndex >= 0 && xEndIndex >= 0 && xData != null && yData != null && xData.Count > 0 &&
                xStartIndex < xData[0].Length && xEndIndex < xData[0].Length)
            {
                start = xData[0][xStartIndex];
                end = xData[0][xEndIndex];
            }
            else
            {
                start = -1;
                end = -1;
            }
            control.StartFreq = start;
            control.EndFreq = end;

            control.AddLine(signals);
        }

        /// <summary>
        /// Concatenates x then y into one array: {1, 2} and {3, 4} give {1, 2, 3, 4}. The lengths
        /// may differ, and both arrays must be non-null.
        /// </summary>
        private static float[] ConvertSourceToData(float[] xData, float[] yData)
        {
            float[] data = new float[xData.Length + yData.Length];
            Array.Copy(xData, data, xData.Length);
            Array.Copy(yData, 0, data, xData.Length, yData.Length);
            return data;
        }
        #endregion

        #region 数据读取
        /// <summary>
        /// 获取当前数据
        /// </summary>
        /// <param name="currentFile">当前文件</param>
        /// <param name="tunnel">当前通道列表</param>
        /// <param name="blockIndex">块索引</param>
        /// <param name="startIndex">开始索引</param>
        /// <param name="count">长度</param>
        /// <param name="xData">横轴数据</param>
        /// <param name="yData">纵轴数据</param>
        public static void GetCurrentTunnelData(DataFileInfo currentFile, IEnumerable<Tunnel> tunnel, 
            int blockIndex, long startIndex, long count, out double[] xData, out dcomplex[] yData)
        {
            xData = null;
            yData = null;
            // A null file or empty Tunnels leaves both outputs null; a null Tunnels list would
            // throw here.
            if (currentFile == null||currentFile.Tunnels.Count==0) return;
            // The source is chosen from the first tunnel's IsFromDataFile flag alone.
            if (currentFile.Tunnels[0].IsFromDataFile)//文件空间
            {
                GetTunnelData(tunnel, currentFile.Path,
                    blockIndex, startIndex, count, out xData, out yData);
            }
            else
            {
                // The end index is inclusive: start 100 and count 50 read samples 100 to 149.
                currentFile.GetBlockData(string.Empty, blockIndex, startIndex, startIndex + count - 1,
                   false, out xData, out yData);
            }
        }

        /// <summary>
        /// 获取通道文件数据
        /// </summary>
        /// <param name="tunnel">需要获取数据的Tunnel列表</param>
        /// <param name="path">文件路径</param>
        private static void GetTunnelData(IEnumerable<Tunnel> tunnel, string path,             
            int blockIndex, long startIndex, long count, out double[] xData, out dcomplex[] yData)
        {
            // yData holds tunnel count times count slots, and each tunnel's y values are written
            // at the running offset returned by ConvertToComplex. xData is taken from the last
            // tunnel that returns non-null x values.
            xData = null;
            yData = new dcomplex[(tunnel.Count()) * count];
            float[] currentxData, currentyData;
            int length = 0;
            Tunnel[] tunnels = tunnel.ToArray();
            for (int i = 0; i < tunnels.Length; i++)
            {
                // The final flag is true only for the last tunnel in the list.
                DataFile.LoadData(path, tunnels[i], blockIndex, startIndex, count, 
                    out currentxData, out currentyData, i == tunnels.Length - 1);
                length = DataFile.ConvertToComplex(yData, currentyData, length);

                if (currentxData != null)
                {
                    xData = ObdeVio.ExtFun.ToDouble(currentxData);
                }
            }
        }

        /// <summary>
        /// 选择数据范围重新读取数据
        /// </summary>
        /// <param name="CurrentDataFile"></param>
        public static void GetSelectRangeData(DataFileInfo CurrentDataFile)
        {
            double[] xData = null;
            dcomplex[] yData = null;

            // The count is inclusive and the start is the smaller index, so a reversed selection
            // works: start 500 and end 200 read from 200 with count 301. CurrentDataFile must be
            // non-null, because its Tunnels are read before the null guard in
            // GetCurrentTunnelData.
            long count = Math.Abs(ModelData.ST.Dataposition.StartIndex - ModelData.ST.Dataposition.EndIndex) + 1;
            GetCurrentTunnelData(CurrentDataFile, CurrentDataFile.Tunnels, ModelData.ST.Dataposition.BlockIndex,
                Math.Min(ModelData.ST.Dataposition.StartIndex, ModelData.ST.Dataposition.EndIndex),
                count, out xData, out yData);

            // The full selection for all tunnels, from Dataposition.BlockIndex, is stored as the
            // source data.
            ModelData.ST.SourceXData = xData;
            ModelData.ST.SourceYData = yData;

            xData = null;
            yData = null;

            /// 通道的  输出编号 + 方向
            bool isSweep = ControlHelper.IsSweep(CurrentDataFile.ModelExperimentMethod, CurrentDataFile.InputTestNodeCount,
                CurrentDataFile.OutputTestNodeCount);

            // Uses the same key rule as ConvertDetail, so keys in SourceOutputData match what
            // ConvertDetail looks up.
            var rightTunnels = CurrentDataFile.Tunnels.
                Select(t => (isSweep ? t.OutputTestNumber + t.DisplayOutputDirection : t.InputTestNumber + t.DisplayInputDirection));

            if (rightTunnels != null && rightTunnels.Count() > 0)
            {
                // Both dictionaries are recreated if either is null, otherwise cleared, so keys
                // from an earlier selection never remain.
                if (ModelData.ST.SourceOutputData == null || ModelData.ST.OutputSerial == null)
                {
                    ModelData.ST.OutputSerial = new Dictionary<string, string[]>();
                    ModelData.ST.SourceOutputData = new Dictionary<string, dcomplex[]>();
                }
                else
                {
                    ModelData.ST.OutputSerial.Clear();
                    ModelData.ST.SourceOutputData.Clear();
                }
                
                string[] keys = rightTunnels.Distinct().ToArray();
                 
                foreach (string key in keys)
                {
                    List<Tunnel> orderTunnel = CurrentDataFile.GetNoRefTunnel(key,!isSweep);
                    count = Math.Abs(ModelData.ST.Dataposition.StartIndex - ModelData.ST.Dataposition.EndIndex) + 1;
                    // Per-key reads use block 0 and the same inclusive range as the full read.
                    GetCurrentTunnelData(CurrentDataFile, orderTunnel, 0,
                        Math.Min(ModelData.ST.Dataposition.StartIndex, ModelData.ST.Dataposition.EndIndex),
                        count, out xData, out yData);
                    var tempTunnel = CurrentDataFile.Tunnels.Where(t => (
                        isSweep?t.OutputTestNumber + t.DisplayOutputDirection: t.InputTestNumber + t.DisplayInputDirection).Equals(key));
                   
                    // Labels the tunnels sharing this key by their opposite side. For example, in
                    // non-sweep mode, key "1X" with outputs 2Y and 3Z gives ["2Y", "3Z"], in
                    // Tunnels order.
                    string[] strKeys = tempTunnel.Select(t => (!isSweep ? t.OutputTestNumber + t.DisplayOutputDirection : t.InputTestNumber + t.DisplayInputDirection)).ToArray();
                    if (ModelData.ST.SourceOutputData.ContainsKey(key))
                    {
                        ModelData.ST.SourceOutputData[key] = yData;
                    }
                    else
                    {
                        ModelData.ST.SourceOutputData.Add(key, yData);
                    }

                    if (ModelData.ST.OutputSerial.ContainsKey(key))
                    {
                        ModelData.ST.OutputSerial[key] = strKeys;
                    }
                    else
                    {
                        ModelData.ST.OutputSerial.Add(key, strKeys);
                    }
                    xData = null;
                    yData = null;
                }
            }
        }
        #endregion
    }
}
