/*
 * Reads the chart's page-count limits once, in the static constructor, from the SystemParameter
 * section of the hardware config file, clamps them, and builds the list of page counts that can be
 * selected.
 */
using System;
using System.Collections.Generic;

namespace ViewControl
{
    class XYRecorderQuery
    {
        /// <summary>
        /// 瞬时趋势允许最大页数
        /// </summary>
        public static readonly int XYRecorderMaxCount;

        /// <summary>
        /// 瞬时趋势默认页数
        /// </summary>
        public static readonly int XYRecorderDefaultCount;

        public static readonly List<int> XYRecorderCanSelectOpotion;
        static XYRecorderQuery()
        {
            int minPage = 64;
            int maxPage = 2048;

            ObdeVio.CommonIniFile cfg = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath); 
            // A maximum of zero or less becomes 2048, and one below 64 is raised to 64, so 10
            // gives 64.
            int tmp = cfg.ReadInt("SystemParameter", "XYRecorderMaxCount", maxPage); 
            if (tmp <= 0)
            {
                tmp = maxPage;
            }
            else if (tmp < minPage)
            {
                tmp = minPage;
            }

            int deft = 64;
            int defCnt = cfg.ReadInt("SystemParameter", "XYRecorderDefaultCount", deft);

            if (defCnt <= 0)
            {
                defCnt = deft;
            }

            // A default above the maximum resets both values: a default of 100 with a maximum of
            // 64 gives a default of 64 and a maximum of 2048.
            if (defCnt > tmp)
            {
                defCnt = deft;
                tmp = maxPage;
            }

            XYRecorderMaxCount = tmp;
            XYRecorderDefaultCount = defCnt;

            XYRecorderCanSelectOpotion = new List<int>();

            
            int tempPage = 64;
            // Adds powers of two from 2^6 up to the maximum. The maximum is at least 64, so the
            // list is never empty; a maximum of 1000 gives 64, 128, 256 and 512.
            for (int i = 6; ; i++)
            {
                tempPage = (int)(Math.Pow(2, i));
                if (tempPage > XYRecorderMaxCount)
                {
                    break;
                }

                XYRecorderCanSelectOpotion.Add(tempPage);
            }
        }
    }
}
