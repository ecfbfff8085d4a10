/*
 * Finds, in each of four data columns, a change point from a log-variance split score over a
 * window around the largest value of column 3. It then turns the gap between the change points of
 * column 0 and column 3 into the speeds returned through vv and vs. bosuchuli does the whole pass,
 * var supplies the variance the score uses, and Main runs it once on a zero-filled 1024-by-4
 * array.
 */
using System;
using System.Linq;

namespace Algorithm
{
    public class Bosuchuli
    {
        static void Main(string[] args)
        {
            float[,] datas = new float[1024, 4];
            float vv = 0, vs = 0, pl = 2560, h = 50;
            bosuchuli(datas, ref vv, ref vs, pl, h);
        }

        /// <summary>
        /// Returns false, leaving vv and vs unchanged, when there are fewer than four rows or pl, h
        /// or ratio is not positive; otherwise it writes both and returns true.
        /// </summary>
        public static bool bosuchuli(float[,] datas, ref float vv, ref float vs, float pl, float h, float ratio = 1.7f)
        {
            int len = datas.GetLength(0);
            if (len < 4 || pl <= 0)
            {
                return false;
            }

            if (h <= 0)
            {
                return false;
            }//height <= 0

            if (ratio <= 0)
            {
                return false;
            }

            //初始化处理
            int pos = 0, startidx = 0, endidx = 0;
            for (int i = 1; i < len; i++)
            {
                // Strict comparison keeps the first row when several share the maximum.
                if (datas[i, 3] > datas[pos, 3])
                {
                    pos = i;
                }
            }//end for i
            // The window spans 0.15*pl rows each side of pos, clamped to the array; with pl 2560,
            // pos 0 and 1024 rows it is rows 0..384, so k is 385.
            startidx = Math.Max(0, (int)(pos - 0.15 * pl));
            endidx = Math.Min((int)(pos + 0.15 * pl), len - 1);
            int k = endidx - startidx + 1;
            float[,] dt = new float[k, 4];
            int[] result = new int[4];

            for (int j = 0; j < 4; j++)
            {
                //计算
                dt[0, j] = 0;
                for (int i = startidx + 1; i <= endidx; i++)
                {
                    // dt is indexed relative to startidx; dt[0] stays 0 because its row has no
                    // predecessor inside the window.
                    dt[i - startidx, j] = datas[i, j] * datas[i, j] + datas[i, j] - datas[i - 1, j] * datas[i - 1, j];
                }//end for i

                //寻找极大值
                double[] Entropy = new double[k - 2];
                // Entropy[i] scores a split after relative index i, with the left part dt[0..i]
                // and the right part dt[i+1..k-1]; Entropy[0] is never set and stays 0.
                for (int i = 1; i < k - 2; i++)
                {
                    float[] data1 = new float[i + 1];
                    for (int p = 0; p < data1.Length; p++)
                    {
                        data1[p] = dt[p, j];
                    }
                    double v = var(data1);//Variance

                    float[] tPi = new float[k - i - 1];
                    for (int p = 0; p < tPi.Length; p++)
                    {
                        tPi[p] = dt[p + i + 1, j];
                    }

                    Entropy[i] = (i + 1) * Math.Log10(v) + (k - i - 2) * Math.Log10(var(tPi));

                }//熵Entropy

                int peak = 0;
                for (int i = 1; i < k; i++)
                {
                    if (dt[i, j] > dt[peak, j])
                    {
                        peak = i;
                    }
                }
                peak = Math.Min(peak, Entropy.Length - 1);

                // Only indices from 19 up to peak are searched; if peak is below 20 the loop is
                // skipped and idx stays 19.
                int idx = Math.Min(19, Entropy.Length - 1);
                for (int i = 20; i <= peak; i++)
                {
                    if (Entropy[i] < Entropy[idx])
                    {
                        idx = i;
                    }
                }
                // The chosen index is shifted 20 further and clamped to the last Entropy index;
                // for k 385 the result lies in 39..382.
                result[j] = Math.Min(idx + 20, Entropy.Length - 1);
            }

            //计算Vs和Vv
            float[] x = new float[3];
            for (int i = 0; i < 3; i++)
            {
                if (result[i] == result[3])
                {
                    x[i] = 0f;
                    continue;
                }
                // The offset is an int promoted to float; e.g. h 50, offset 10, pl 2560 gives
                // 50/10*2560 = 12800.
                x[i] = h / (result[i] - result[3]) * pl;
            }
            vs = x[0] / ratio;
            vv = x[0];
            //计算Vs和Vv

            return true;
        }

        /// <summary>
        /// Population variance, dividing by the count rather than count minus one; the mean is held
        /// as a float.
        /// </summary>
        private static double var(float[] data)
        {
            double v = 0;
            float mean = 0;
            for (int i = 0; i < data.Length; i++)
            {
                v += data[i];
            }
            mean = (float)(v / data.Length);
            v = 0;
            for (int i = 0; i < data.Length; i++)
            {
                v += Math.Pow(data[i] - mean, 2);
            }
            return v / data.Length;
        }
    }
}
