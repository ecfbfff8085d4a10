/*
 * Keeps the in-memory set of calibration results, each identified by factory, model and sensor ID,
 * and persists them as one XML file per result in the sensor result folder. CreateCalibrateResult
 * marks a result as needing save. SaveLayOut later writes only the marked results. LoadLayOut
 * discards the current set and rebuilds it from every XML file in that folder. The file also holds
 * two small display classes used by the charts: a limit band over a frequency range and a plotted
 * frequency point.
 */
using ObdeVio;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace CalibrateSystem
{
    public class CalibrateResultMgr
    {
        private const string FileSuffix = ".xml";

        /// <summary>
        /// Unsorted: lookups scan it in insertion or file order, so if two entries share the same
        /// triple, the earlier one is returned.
        /// </summary>
        private List<CalibrateResult> m_lstCalibrateResult;

        public CalibrateResultMgr()
        {
            m_lstCalibrateResult = new List<CalibrateResult>();
        }

        //获取该标定结果
        //@param factory 制造商
        //@param model 系列
        //@param sensorId 序列号
        //@return 标定结果
        public CalibrateResult GetCalibrateResult(string factory, string model, string sensorId)
        {
            CalibrateResult result = null;

            foreach (CalibrateResult item in m_lstCalibrateResult)
            {
                // All three strings must match exactly; a null argument matches only an entry
                // whose value is also null.
                if (item.GetFactory() == factory && item.GetModel() == model && item.GetSensorId() == sensorId)
                {
                    result = item;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// 创建新的标定结果
        /// </summary>
        public CalibrateResult CreateCalibrateResult(string factory, string model, string sensorId)
        {
            // Get-or-create: an existing result with the same triple is reused rather than
            // duplicated, and either way it is flagged for the next SaveLayOut.
            CalibrateResult result = GetCalibrateResult(factory, model, sensorId);
            if (result == null)
            {
                result = new CalibrateResult();
                result.SetFactory(factory);
                result.SetModel(model);
                result.SetSensorId(sensorId);

                //添加该结果
                m_lstCalibrateResult.Add(result);
            }

            //设置需要保存
            result.SetIsNeedSave(true);

            return result;
        }

        public void SaveLayOut()
        {
            string folderPath = CommonDefine.SensorResultFolder;

            //如果文件夹不存在，则新建该文件夹
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            for (int i = 0; i < m_lstCalibrateResult.Count; i++)
            {
                CalibrateResult cr = m_lstCalibrateResult[i];

                //需要保存才进行保存
                if (cr.IsNeedSave == true)
                {
                    //重置状态
                    cr.SetIsNeedSave(false);

                    // The result supplies its own file name; the .xml suffix added here matches
                    // the *.xml filter that LoadLayOut reads back.
                    string fileName = cr.GetFileName();

                    //文件路径
                    string filePath = Path.Combine(folderPath, fileName + FileSuffix);
                    cr.SaveLayOut(filePath);
                }
            }
        }

        public void LoadLayOut()
        {
            //先清除已有的结果
            m_lstCalibrateResult.Clear();

            // Every .xml file in the folder becomes one result, whatever its name; the list stays
            // empty when the folder is missing or holds no such file.
            string folderPath = CommonDefine.SensorResultFolder;

            //如果文件夹不存在，则直接返回
            if (!Directory.Exists(folderPath))
            {
                return;
            }

            DirectoryInfo folder = new DirectoryInfo(folderPath);
            FileInfo[] fileInfos = folder.GetFiles("*.xml");
            if (fileInfos == null || fileInfos.Length == 0)
            {
                return;
            }

            CalibrateResult cr;
            foreach (FileInfo fi in fileInfos)
            {
                cr = new CalibrateResult();
                cr.LoadLayOut(fi.FullName);
                m_lstCalibrateResult.Add(cr);
            }
        }

        /// <summary>
        /// Returns the first path that does not exist yet: name plus suffix, then name-1, name-2
        /// and so on, e.g. a.xml, a-1.xml, a-2.xml.
        /// </summary>
        private static string GetFilePath(string folderPath, string fileName, string suffix)
        {
            //文件路径
            string filePath = Path.Combine(folderPath, fileName + suffix);
            int i = 1;
            while (File.Exists(filePath))
            {
                filePath = Path.Combine(folderPath, fileName + "-" + i + suffix);
                i++;
            }

            return filePath;
        }
    }

    /// <summary>
    /// One limit band: a horizontal upper and lower value spanning StartFreq to EndFreq.
    /// </summary>
    public class XuLineItem
    {
        public float StartFreq;
        public float EndFreq;

        public float XuLineUpValue;

        public float XuLineBottomValue;

        public XuLineItem()
        { }
    }

    /// <summary>
    /// 频率点信息
    /// </summary>
    public class FreqPointItem
    {
        public float Freq;
        public float Value;

        /// <summary>
        /// Pixel rectangle of the drawn dot, set by the chart during painting and used for mouse
        /// hit-testing; it stays empty until the first paint.
        /// </summary>
        public RectangleF EllipseRect;
        public bool IsSelected;
      
        public FreqPointItem()
        {
            Freq = 0f;
            Value = 0f;
            EllipseRect = new RectangleF(0, 0, 0, 0);
            IsSelected = false;
        }
    }
}
