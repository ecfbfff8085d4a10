/*
 * Reads modal results out of a parameter-file model. It slices magnitude/phase entries into
 * per-mode blocks, pairs fit-data keys with coordinate codes, turns one complex mode value into a
 * signed nodal displacement component at a given time, and removes modes that have no identified
 * parameters. CreateNodeData depends on CalData, which reads the IsCalPhase setting and the
 * model's pressure flag to decide whether the stored phase is kept or snapped to ±90 degrees.
 * ReorganizeFile rewrites Vec, ModeScfcPhase, Params numbering and Nm together, then passes the
 * compacted vectors to IdentifyByPOLYLSCF2, so these collections must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using ZalneBex;
using ObdeVio;

namespace ModalAnalysis
{
    public static class ParamFile
    {
        /// <summary>
        /// 按列取模态位相数据
        /// </summary>
        public static List<ModeScfcPhase> GetScfcData(ModelParamFileInfo paramInfo, int columnWidth, int index)
        {
            // Returns null, not an empty list, when there is no full block for the index; e.g.
            // columnWidth 4 and index 2 need at least 12 entries and yield entries 8 to 11.
            List<ModeScfcPhase> ret = null;
            if (paramInfo != null && paramInfo.ModeScfcPhase != null && paramInfo.ModeScfcPhase.Count >= (index + 1) * columnWidth)
            {
                ret = paramInfo.ModeScfcPhase.GetRange(index * columnWidth, columnWidth);
            }
            return ret;
        }

        #region 取测振数据的函数
        /// <summary>
        /// 获取Key
        /// </summary>
        public static Dictionary<string, int> GetKeys(ModelParamFileInfo paramInfo)
        {
            Dictionary<string, int> ret = new Dictionary<string, int>();
            // Pairs FitData and Coord by position, so Coord needs an entry for every FitData
            // index; Add throws on a duplicate key.
            for (int index = 0; index < paramInfo.FitData.Count; index++)
            {
                ret.Add(paramInfo.FitData[index], paramInfo.Coord[index]);
            }
            return ret;
        }

        /// <summary>
        /// 创建节点数据
        /// </summary>
        public static NodeData CreateNodeData(ModeScfcPhase complex, string testNumber, string direction
            , int coord, float time)
        {
            NodeData ret = new NodeData();

            // The integer code is cast straight to CoordSystem, and only one of X, Y or Z is
            // assigned below.
            ret.Coord = (CoordSystem)coord;
            ret.TestNo = ExtFun.ToInt(testNumber);

            double v = CalData(complex, time);
            // A trailing minus on the direction label flips the sign; e.g. "X-" with a computed
            // 0.5 stores -0.5 in X.
            if (direction.EndsWith("-"))
            {
                v *= -1;
            }

            // Only the first character picks the axis, and the R, Θ and φ/Φ labels go to X, Y and
            // Z; an unknown letter sets no component, and an empty string throws in Substring.
            direction = direction.Substring(0, 1).ToUpper();
            if (direction == "X")
            {
                ret.X = v;
            }
            else if (direction == "Y")
            {
                ret.Y = v;
            }
            else if (direction == "Z")
            {
                ret.Z = v;
            }
            else if (direction == "R")
            {
                ret.X = v;
            }
            else if (direction == "Θ")
            {
                ret.Y = v;
            }
            else if (direction == "φ" || direction == "Φ")
            {
                ret.Z = v;
            }

            return ret;
        }

        private static double CalData(ModeScfcPhase data, float ft)
        {
            // When IsCalPhase is 0 the stored phase is replaced by +90 or -90 degrees; any other
            // value keeps the measured phase unchanged.
            int IsCalPhase = ExtFun.ToInt(AppCfg.Setting["IsCalPhase"]);
            double modePhase = data.ScfcPhase;
            if (IsCalPhase == 0)
            {
                if (ModelData.ST.ModelST.IsNotMeasurePressure)
                {
                    // Negative phases are first moved into 0..360; e.g. -30 becomes 330, which
                    // lies in 270..360 and snaps to 90, while 120 snaps to -90.
                    modePhase += data.ScfcPhase < 0 ? 360 : 0;
                    if (modePhase >= 0 && modePhase < 90 || modePhase >= 270 && modePhase < 360)
                    {
                        modePhase = 90;
                    }
                    else
                    {
                        modePhase = -90;
                    }
                }
                else
                {
                    // Without the pressure flag only the sign counts: above zero gives 90, and
                    // zero or below gives -90.
                    if (modePhase > 0)
                    {
                        modePhase = 90;
                    }
                    else
                    {
                        modePhase = -90;
                    }
                }
            }
            // Magnitude times the cosine of an angle that repeats every 25 units of ft, plus the
            // phase in radians; e.g. magnitude 2, phase 90 and ft 0 give 2·cos(π/2), about 0.
            double ret = data.ScfcMag * Math.Cos(2.0 * Math.PI * ft / 25.0 + modePhase * Math.PI / 180.0);
            return ret;
        }
        #endregion


        //  清掉参数文件里为辨识出的阶次并重新计算

        public static void ReorganizeFile (ModelParamFileInfo paramFileInfo)
        {
            // Collects the one-based mode numbers from 1 to Nm that have no entry in Params.
            List<int> listRedundantMode = new List<int>();

            for (int i = 1; i <= paramFileInfo.Nm; i++)
            {
                if (paramFileInfo.Params.Count(F => F.Model == i) == 0)
                {
                     listRedundantMode.Add(i);

                }           
            }
            if (listRedundantMode.Count == 0)
            {
                return;
            }
            // Each removal shifts later modes down one block, hence the j+1 offset: with Noo 3 and
            // missing modes 2 and 4, the first pass removes indices 3..5, the second (4-2)*3 =
            // 6..8 of the shortened arrays.
            for (int j = 0; j < listRedundantMode.Count; j++)
            {


                foreach (ItemKeyValue key in paramFileInfo.Vec)
                {
                    // Each Vec entry stores Noo values per mode, laid out mode after mode.
                    List<dcomplex> lstValue = key.Value.ToList();
                    lstValue.RemoveRange((listRedundantMode[j] - (j + 1)) * paramFileInfo.Noo,
                         paramFileInfo.Noo);
                    key.Value = lstValue.ToArray();

                }
                paramFileInfo.ModeScfcPhase.RemoveRange((listRedundantMode[j] - (j + 1)) * paramFileInfo.Noo,
                    paramFileInfo.Noo);
            }
            // 重新编号
            for (int i = 1; i <= paramFileInfo.Params.Count; i++)
            {
                // Renumbers the remaining Params from 1 so Model matches the compacted vectors.
                paramFileInfo.Params[i - 1].Model = i;
            }
            double[] frequency = paramFileInfo.Params.Select(F => F.Frequency).ToArray();

            double[] zeta = paramFileInfo.Params.Select(F => F.DampingRatio).ToArray();
            // 重新赋值temporary参数

            List<dcomplex> modeVector = new List<dcomplex>();
            // Concatenates every Vec entry in order into the flat mode vector used for
            // re-identification.
            foreach (ItemKeyValue key in paramFileInfo.Vec)
            {
                modeVector.AddRange(key.Value);
            }
            // Nm is reduced before the call because it goes into the size array next to Noo.
            paramFileInfo.Nm = paramFileInfo.Nm - listRedundantMode.Count;
            MAGlobal.ST.IdentifyByPOLYLSCF2(paramFileInfo, paramFileInfo.Nii, new int[] { paramFileInfo.Noo, 0, paramFileInfo.Nm }
                , modeVector.ToArray(), frequency, zeta);
            modeVector = null;
        }

    }
}
