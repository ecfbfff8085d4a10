/*
 * Holds one run of analysis output as parallel lists of x values and file positions, plus the
 * offset of its first item among the saved results. The static helpers join several runs in list
 * order. StartEnd.GetResultInfo fills one of these per requested range.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrateZa
{
    public class ResultInfo
    {
        /// <summary>
        /// X轴数据
        /// </summary>
        public List<float> XData { get; set; }
        /// <summary>
        /// 文件位置
        /// </summary>
        public List<long> Pos { get; set; }
        /// <summary>
        /// 文件 数据开始位置
        /// </summary>
        public long FileDataIndex { get; set; }

        public ResultInfo()
        {
            XData = new List<float>();
            Pos = new List<long>();
        }

        /// <summary>
        /// First pass sizes the array from the total number of positions; the second copies each
        /// run's positions right after the previous run's.
        /// </summary>
        public static long[] GetPos(List<ResultInfo> lstInfo)
        {
            int count = 0;
            for (int i = 0; i < lstInfo.Count; i++)
            {
                count += lstInfo[i].Pos.Count;
            }
            int index = 0;
            long[] result = new long[count];
            for (int j = 0; j < lstInfo.Count; j++)
            {
                ResultInfo info = lstInfo[j];
                for (int k = 0; k < info.Pos.Count; k++)
                {
                    result[index + k] = info.Pos[k];
                }
                index += info.Pos.Count;
            }
            return result;
        }

        /// <summary>
        /// 查找时间
        /// </summary>
        /// <param name="lstInfo"></param>
        /// <param name="lstXData"></param>
        /// <returns>时间数量</returns>
        public static int GetTime(List<ResultInfo> lstInfo, ref float[] lstXData)
        {
            // lstXData is reused when it is long enough, so entries past the returned count keep
            // old values; callers must treat the return value as the length. A null or short array
            // is replaced.
            List<float> lst = new List<float>();
            foreach(ResultInfo info in lstInfo)
            {
                lst.AddRange(info.XData);
            }
            if (lstXData == null || lstXData.Length < lst.Count)
            {
                lstXData = new float[lst.Count];
            }
            for (int i = 0; i < lst.Count; i++)
            {
                lstXData[i] = lst[i]; 
            }
            return lst.Count;
        }

        /// <summary>
        /// Counts positions, which equals the number of x values when StartEnd.GetResultInfo filled
        /// the run.
        /// </summary>
        public static int GetDataCount(List<ResultInfo> lstInfo)
        {
            int count = 0;
            for (int i = 0; i < lstInfo.Count; i++)
            {
                count += lstInfo[i].Pos.Count;
            }
            return count;
        }
    }
}
