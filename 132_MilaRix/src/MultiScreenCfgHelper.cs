/*
 * Loads, once per process, the list of chart entries offered for the multi-screen view. It reads
 * them from MultiScreenCfg.ini in the config directory and keeps only entries with a non-empty
 * GUID and image path that pass AuthQuery.Validate.
 */
using System.Collections.Generic;
using System.IO;
using ObdeVio;

namespace MilaRix
{
    class MultiScreenCfgHelper
    { 
        public static readonly string MultiScreenConfigFolder;
        
        /// <summary>
        /// Runs on first use of the class. C# runs static field initializers before this body, so
        /// ConfigFilePath is already set when ReadChartItem reads it.
        /// </summary>
        static MultiScreenCfgHelper()
        {
            MultiScreenConfigFolder = Path.Combine(Utility.CfgDir, "MultiScreen");
            if (!Directory.Exists(MultiScreenConfigFolder))
            {
                // This folder is created but not read here; the ini file sits one level up,
                // directly in the config directory.
                Directory.CreateDirectory(MultiScreenConfigFolder);
            }
            m_lstChartItem = new List<ChartItem>();
            ReadChartItem();
        }

        private static void ReadChartItem()
        {
            // A missing file or a ChartCount of 0 leaves the list empty.
            if (!File.Exists(ConfigFilePath))
            {
                return;
            }
            var ini = new CommonIniFile(ConfigFilePath);
            int chartCount = ini.ReadInt("SystemParameter", "ChartCount", 0);
            if (chartCount == 0)
            {
                return;
            }
            for (int i = 0; i < chartCount; i++)
            {
                // Keys are numbered from 1, so a ChartCount of 2 reads ChartName1, ChartGuid1,
                // ChartImagePath1 and then the keys ending in 2.
                var item = (i + 1).ToString();
                int nChartName = ini.ReadInt("SystemParameter", "ChartName" + item, 0);
                string strGuid = ini.ReadString("SystemParameter", "ChartGuid" + item, "");
                string strChartPath = ini.ReadString("SystemParameter", "ChartImagePath" + item, "");
                if (!string.IsNullOrEmpty(strGuid) && !string.IsNullOrEmpty(strChartPath))
                {
                    if (AuthQuery.Validate(strGuid.ToGuid()))
                    {
                        ChartItem chartItem = new ChartItem()
                        {
                            m_Name = nChartName,
                            m_Guid = strGuid,
                            m_ImagePath = strChartPath
                        };
                        m_lstChartItem.Add(chartItem);
                    }
                }
            }
        }

        private static readonly string ConfigFilePath = Path.Combine(Utility.CfgDir, "MultiScreenCfg.ini");
        public static readonly List<ChartItem> m_lstChartItem; 
    }
}
