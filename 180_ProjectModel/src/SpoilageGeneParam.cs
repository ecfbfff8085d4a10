/*
 * Holds one channel's table of frequency-gene rows. Some rows are measured rows, and the rest are
 * ChaZhi rows seeded at the fixed frequencies of WpfSpoilageGene.ChaZhiFreq. CalGene, CalByFreq
 * and ReCalGene pass spectrum arrays to CalFreqGene.Cal and write its formatted results into a
 * row. They then call ReSort and then CalChaZhiRow, and that order matters. ReSort puts measured
 * rows in ascending frequency ahead of the ChaZhi rows and renumbers them from 2. CalChaZhiRow
 * then derives each ChaZhi gene from neighbouring calculated measured rows and relies on that
 * order. The static members manage a temp folder that holds chart bitmaps for the reports.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace ProjectModel
{
    /// <summary>
    /// 腐败菌控制器参数
    /// </summary>
    public class SpoilageGeneParam
    {
        /// <summary>
        /// Starts at 300 in the constructor. SetTemperature replaces it only with values from -273
        /// to 1000.
        /// </summary>
        private float m_Temperature;
        /// <summary>
        /// 控制器采集或加载的频率-基因值数据
        /// </summary>
        private ObservableCollection<WpfSpoilageGene> m_Items;
        private const float WuCha = 0.2f;
        /// <summary>
        /// First id handed to a measured row. ReSort, RemoveItem and GetId all count from here, so
        /// rows read 2, 3, 4 and so on.
        /// </summary>
        private const int StartId = 2;
        private const int InValidId = -1;
        /// <summary>
        /// Placeholder shown in gene and DB cells that have no computed value.
        /// </summary>
        private const string InValidValue = "--";
        /// <summary>
        /// 用于前台显示的通道名称
        /// </summary>
        public string m_ChannelName;

        /// <summary>
        /// Runs once before the type is first used. It creates the bitmap folder, or deletes every
        /// file directly inside an existing one, so images from earlier runs are gone before new
        /// ones are written.
        /// </summary>
        static SpoilageGeneParam()
        {
            string folderPath = GetBaseFolder();
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            else
            {
                string[] filePaths = Directory.GetFiles(folderPath);
                if (filePaths != null && filePaths.Length > 0)
                {
                    foreach (string filePath in filePaths)
                    {
                        File.Delete(filePath);
                    }
                }
            }
        }

        public SpoilageGeneParam()
        {
            m_Temperature = 300f;
            m_Items = new ObservableCollection<WpfSpoilageGene>();
            // Seeds the ChaZhi rows, one per ChaZhiFreq entry in its order. Their id cell holds a
            // localized label rather than a number, and their gene and DB start as the
            // placeholder.
            Init();
        }

        /// <summary>
        /// 初始化代表插值的行
        /// </summary>
        private void Init()
        {
            foreach (int freq in WpfSpoilageGene.ChaZhiFreq)
            {
                m_Items.Add(new WpfSpoilageGene(ObdeVio.MultiLanguage.GetText(33654), freq.ToString(), InValidValue, InValidValue, true, false));
            }
        }

        /// <summary>
        /// 根据频率重新计算基因值
        /// </summary>
        /// <param name="item">要计算DB值的频谱项</param>
        /// <param name="ampData"></param>
        /// <param name="freqData"></param>
        /// <param name="maxPos">标识出频谱图像中最大值的位置，若该参数为-1，则不考虑该值，否则将取该位置及其附近数据为最大值位置</param>
        public void CalByFreq(WpfSpoilageGene item, float[] ampData, float[] freqData, int maxPos)
        {
            // The row's current DB is the starting value and is passed by ref, so Cal may change
            // it. Unlike ReCalGene, nothing is written back when Cal fails, not even DB.
            float initDB = ObdeVio.ExtFun.ToFloat(item.DB);
            float gene;
            float freq;
            bool bSuccess = CalFreqGene.Cal(ref initDB, freqData, ampData, out gene, out freq, true, maxPos);
            if (bSuccess)
            {
                // Frequency and DB are stored with 1 decimal and gene with 3. GetSameFreqItem
                // later compares these exact strings.
                item.Freq = ObdeVio.ExtFun.ToStringEx(freq, 1, "f");
                item.Gene = ObdeVio.ExtFun.ToStringEx(gene, 3, "f");
                item.IsCalGene = true;

                item.DB = ObdeVio.ExtFun.ToStringEx(initDB, 1, "f");

                ReSort();
                CalChaZhiRow();
            }
        }

        /// <summary>
        /// 根据调整好的DB值重新计算基因值
        /// </summary>
        /// <param name="item">有重新修改过DB值的数据项</param>
        /// <param name="ampData"></param>
        /// <param name="freqData"></param>
        public void ReCalGene(WpfSpoilageGene item, float[] ampData, float[] freqData)
        {
            float initDB = ObdeVio.ExtFun.ToFloat(item.DB);
            float gene, freqOfMinDB;
            // Unlike CalByFreq, this passes false and -1.
            bool bSuccess = CalFreqGene.Cal(ref initDB, freqData, ampData, out gene, out freqOfMinDB, false, -1);
            //将DB值写会
            item.DB = ObdeVio.ExtFun.ToStringEx(initDB, 1, "f");
            if (bSuccess)
            {
                //将频率和基因值写会
                item.Freq = ObdeVio.ExtFun.ToStringEx(freqOfMinDB, 1, "f");
                item.Gene = ObdeVio.ExtFun.ToStringEx(gene, 3, "f");
                item.IsCalGene = true;

                ReSort();
                CalChaZhiRow();
            }
        }

        /// <summary>
        /// 从采集的图像数据中直接计算频率和基因值
        /// </summary>
        /// <param name="ampData">频谱图像的幅值</param>
        /// <param name="freqData">频谱图像的频率值</param>
        public void CalGene(float[] ampData, float[] freqData)
        {
            float gene, freqOfMinDB;
            // A new measurement always starts from DB 3.
            float initDB = 3f;
            bool bSuccess = CalFreqGene.Cal(ref initDB, freqData, ampData, out gene, out freqOfMinDB, true, -1);
            // On failure both stay empty. The new row then has empty frequency and gene, and
            // SortFreq treats that frequency as 0, so the row sorts first among measured rows.
            string calFreq = "";
            string calGene = "";
            if (bSuccess)
            {
                calFreq = ObdeVio.ExtFun.ToStringEx(freqOfMinDB, 1, "f");
                calGene = ObdeVio.ExtFun.ToStringEx(gene, 3, "f");
            }


            // A measured row whose stored frequency text equals this result, i.e. the same value
            // to 0.1, is reused. Only its gene and DB are overwritten, and its id, order and
            // IsCalGene are left as they were.
            WpfSpoilageGene item = this.GetSameFreqItem(calFreq);
            if (item != null)
            {
                item.Gene = calGene;
                item.DB = ObdeVio.ExtFun.ToStringEx(initDB, 1, "f");
            }
            else
            {
                // GetId gives the next free number. ReSort then renumbers by frequency, so the
                // final id reflects the row's sorted position.
                item = new WpfSpoilageGene(GetId().ToString(), calFreq, calGene, ObdeVio.ExtFun.ToStringEx(initDB, 1, "f"), false, bSuccess);
                m_Items.Add(item);
                ReSort();
            }
            
            // ChaZhi rows are recomputed only when a new value was calculated.
            if (bSuccess)
            {
                CalChaZhiRow();
            }
        }

        /// <summary>
        /// 获取 代表插值 的所有行
        /// </summary>
        /// <returns>代表插值 的所有行</returns>
        private List<WpfSpoilageGene> GetChaZhiItems()
        {
            List<WpfSpoilageGene> lstItems = new List<WpfSpoilageGene>();

            foreach (WpfSpoilageGene item in m_Items)
            {
                if (item.IsChaZhiRow)
                {
                    lstItems.Add(item);
                }
            }
            return lstItems;
        }

        /// <summary>
        /// 获取非 代表插值 且已经计算出基因值的数据源
        /// </summary>
        /// <returns></returns>
        private List<WpfSpoilageGene> GetCaledNonChaZhiItems()
        {
            // Keeps m_Items order, which after ReSort is ascending frequency. CalChaZhiRow's
            // neighbour search depends on this order.
            List<WpfSpoilageGene> lstItems = new List<WpfSpoilageGene>();

            for (int i = 0; i < m_Items.Count; i++)
            {
                WpfSpoilageGene item = m_Items[i];
                if (!item.IsChaZhiRow && item.IsCalGene)
                {
                    lstItems.Add(item);
                }
            }
            return lstItems;
        }

        /// <summary>
        /// 计算代表插值的频率和基因值
        /// </summary>
        private void CalChaZhiRow()
        {
            // For each ChaZhi frequency f, this first looks for two consecutive calculated rows
            // with f1 < f < f2. Failing that, it falls back to the last two rows below f and
            // extrapolates from them. If fewer than two rows lie below f, the row gets the
            // placeholder. log10(gene) is treated as linear in log10(freq). For example, f1=100
            // with gene 10, f2=1000 with gene 1000, and f=316.2 give a ratio of 0.5 and a gene of
            // 10^(1+2·0.5)=100.
            List<WpfSpoilageGene> lstValidItems = GetCaledNonChaZhiItems();
            List<WpfSpoilageGene> lstChaZhiItems = GetChaZhiItems();
            foreach (WpfSpoilageGene ritem in lstChaZhiItems)
            {
                float tagFreq = ObdeVio.ExtFun.ToFloat(ritem.Freq);
                WpfSpoilageGene outItem1 = null;
                WpfSpoilageGene outItem2 = null;

                for (int i = 0; i < lstValidItems.Count - 1; i++)
                {
                    WpfSpoilageGene nowItem = lstValidItems[i];
                    WpfSpoilageGene nextItem = lstValidItems[i + 1];
                    // Both tests are strict. If f equals a measured frequency, say 200 with rows
                    // at 100, 200 and 300, no pair matches. The fallback then finds only 100 below
                    // f, so the row becomes invalid.
                    if (ObdeVio.ExtFun.ToFloat(nowItem.Freq) < tagFreq && ObdeVio.ExtFun.ToFloat(nextItem.Freq) > tagFreq)
                    {                                     
                        outItem1 = nowItem;
                        outItem2 = nextItem;
                        break;
                    }
                }
                if (outItem1 == null || outItem2 == null)
                {
                    List<WpfSpoilageGene> lstTempItems = new List<WpfSpoilageGene>();
                    for (int i = 0; i < lstValidItems.Count; i++)
                    {
                        WpfSpoilageGene nowItem = lstValidItems[i];
                        float nowFreq = ObdeVio.ExtFun.ToFloat(nowItem.Freq);
                        if (nowFreq < tagFreq)
                        {
                            lstTempItems.Add(nowItem);
                        }
                    }
                    // Rows at 100 and 200 with f=400 give a frequency ratio of log 4/log 2 = 2, so
                    // the gene is extrapolated past the upper row.
                    if (lstTempItems.Count >= 2)
                    {
                        outItem1 = lstTempItems[lstTempItems.Count - 2];
                        outItem2 = lstTempItems[lstTempItems.Count - 1];
                    }
                }
                if (outItem1 == null || outItem2 == null)
                {
                    ritem.Gene = InValidValue;
                    ritem.IsCalGene = false;
                }
                else
                {
                    double gene1 = Math.Log10(ObdeVio.ExtFun.ToFloat(outItem1.Gene));
                    double geneDiv = Math.Log10(ObdeVio.ExtFun.ToFloat(outItem2.Gene) / ObdeVio.ExtFun.ToFloat(outItem1.Gene));
                    double freqDiv = Math.Log10(tagFreq / ObdeVio.ExtFun.ToFloat(outItem1.Freq));
                    double freqDiv2 = Math.Log10(ObdeVio.ExtFun.ToFloat(outItem2.Freq) / ObdeVio.ExtFun.ToFloat(outItem1.Freq));
                    double gene = Math.Pow(10, gene1 + geneDiv * (freqDiv / freqDiv2));
                    ritem.Gene = ObdeVio.ExtFun.ToStringEx(gene, 3, "f");
                    ritem.IsCalGene = true;
                }
            }
        }

        /// <summary>
        /// 获取频谱采集行的下一个ID
        /// </summary>
        /// <returns>频谱采集行的下一个ID</returns>
        private int GetId()
        {
            // Counts measured rows after the start id. Three measured rows give 5, the number
            // SetId would assign next after 2, 3 and 4.
            int id = StartId;
            foreach (WpfSpoilageGene item in m_Items)
            {
                if (!item.IsChaZhiRow)
                {
                    ++id;
                }
            }
            return id;
        }

        /// <summary>
        /// 获取一个相同频率的项
        /// </summary>
        /// <param name="strFreq"></param>
        /// <returns></returns>
        private WpfSpoilageGene GetSameFreqItem(string strFreq)
        {
            // ChaZhi rows are never matched, even when their frequency text is equal.
            WpfSpoilageGene outItem = null;
            foreach (WpfSpoilageGene item in m_Items)
            {
                if (!item.IsChaZhiRow && item.Freq == strFreq)
                {
                    outItem = item;
                    break;
                }
            }
            return outItem;
        }

        /// <summary>
        /// 获取频率基因值列表信息
        /// </summary>
        /// <returns>频率基因值列表信息</returns>
        public ObservableCollection<WpfSpoilageGene> GetItems()
        {
            // Returns the live collection, not a copy. ReSort clears and refills this same
            // instance, so a view bound to it stays attached and sees the new order.
            return m_Items;
        }

        /// <summary>
        /// 删除一项频率-基因值数据
        /// </summary>
        /// <param name="item">要删除的数据对象</param>
        public void RemoveItem(WpfSpoilageGene item)
        {
            // Removing a row keeps the others in sorted order, so only the ids need renumbering
            // before the ChaZhi rows are recomputed.
            m_Items.Remove(item);
            int index = StartId;
            for (int i = 0; i < m_Items.Count; i++)
            {
                WpfSpoilageGene ritem = m_Items[i];
                if (!ritem.IsChaZhiRow)
                {
                    ritem.Id = index.ToString();
                    ++index;
                }
            }
            CalChaZhiRow();
        }

        /// <summary>
        /// 设置温度
        /// </summary>
        /// <param name="temperature">设置的温度值</param>
        public void SetTemperature(float temperature)
        {
            // A value outside the range is ignored without notice, and the previous temperature
            // stays.
            if (temperature >= -273 && temperature <= 1000)
            {
                m_Temperature = ObdeVio.ExtFun.Round(temperature, 1);
            }
        }
        /// <summary>
        /// 获取温度
        /// </summary>
        /// <returns>温度</returns>
        public float GetTemperautre()
        {
            return m_Temperature;
        }

        /// <summary>
        /// 重新排序
        /// </summary>
        private void ReSort()
        {
            // Sorts a copy, then clears and refills the existing collection rather than replacing
            // it, then renumbers. List.Sort is not stable, so rows with equal frequency may swap
            // places.
            List<WpfSpoilageGene> lstItems = m_Items.ToList();
            lstItems.Sort(Sort);
            m_Items.Clear();
            foreach (WpfSpoilageGene item in lstItems)
            {
                m_Items.Add(item);
            }
            SetId();
        }

        /// <summary>
        /// 频率-基因值数据排序
        /// </summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        private int Sort(WpfSpoilageGene item1, WpfSpoilageGene item2)
        {         
            // Measured rows always come before ChaZhi rows. Within each group, rows are ordered by
            // frequency.
            if (item1.IsChaZhiRow)
            {
                if (item2.IsChaZhiRow)
                {
                    return SortFreq(item1, item2);
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                if (item2.IsChaZhiRow)
                {
                    return -1;
                }
                else
                {
                    return SortFreq(item1, item2);
                }
            }
        }

        /// <summary>
        /// 频率-基因值数据排序
        /// </summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        private int SortFreq(WpfSpoilageGene item1, WpfSpoilageGene item2)
        {
            float freq1, freq2;

            // A frequency that fails to parse, such as the empty text left by a failed
            // calculation, counts as 0 and sorts first.
            float.TryParse(item1.Freq, out freq1);
            float.TryParse(item2.Freq, out freq2);

            if (freq1 < freq2)
            {
                return -1;
            }
            else if (freq1 > freq2)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 设置ID,并将ID显示在容器中
        /// </summary>
        private void SetId()
        {
            // ChaZhi rows keep their label in the id cell and do not use up a number.
            int id = StartId;
            foreach (WpfSpoilageGene item in m_Items)
            {
                if (!item.IsChaZhiRow)
                {
                    item.Id = id.ToString();
                    ++id;
                }
            }
        }

        public bool CheckCanExport()
        {
            // Export needs at least one calculated measured row. Otherwise a message naming
            // m_ChannelName is shown and false is returned.
            int nCount = 0;
            foreach (WpfSpoilageGene item in m_Items)
            {
                if (!item.IsChaZhiRow && item.IsCalGene)
                {
                    ++nCount;
                }
            }
            if (nCount == 0)
            {
                System.Windows.MessageBox.Show(string.Format(ObdeVio.MultiLanguage.GetText(33698), m_ChannelName));
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取频率基因值数据，不包含代表插值行的数据
        /// </summary>
        /// <param name="lstFreq"></param>
        /// <param name="lstGene"></param>
        public void GetFreqGeneData_NoIncludeChaZhiRow(out List<float> lstFreq,out List<float> lstGene)
        {
            // Uses the same filter as CalChaZhiRow's input. The two lists are index-aligned and in
            // table order, which is ascending frequency after ReSort.
            lstFreq = new List<float>();
            lstGene = new List<float>();
            foreach (WpfSpoilageGene item in m_Items)
            {
                if (!item.IsChaZhiRow && item.IsCalGene)
                {
                    lstFreq.Add(ObdeVio.ExtFun.ToFloat(item.Freq));
                    lstGene.Add(ObdeVio.ExtFun.ToFloat(item.Gene));
                }
            }
        }


        /// <summary>
        /// The name depends only on the graph index, for example FreqGene-2.bmp for index 2 in the
        /// temp folder. Any existing file with that name is deleted on every call, so fetch the
        /// path before writing the bitmap, not afterwards.
        /// </summary>
        public static string GetFreqGenePath(int graphIndex)
        {
            string folderPath = GetBaseFolder();
            return GetFilePath(folderPath, "FreqGene", ".bmp",graphIndex);
        }

        public static string GetTemperautreGenePath(int graphIndex)
        {
            string folderPath = GetBaseFolder();
            return GetFilePath(folderPath, "TemperautreGene", ".bmp",graphIndex);
        }

        private static string GetBaseFolder()
        {
            // A trailing backslash is added when missing so the folder name is appended as a
            // subfolder and not glued to the last path segment.
            string tempFolderPath = System.IO.Path.GetTempPath();
            if (!tempFolderPath.EndsWith(@"\"))
            {
                tempFolderPath += @"\";
            }
            string strFolderName = @"SpoilageGene\";
            string folderPath = tempFolderPath + strFolderName;

            return folderPath;
        }

        private static string GetFilePath(string folderPath, string fileName, string suffix, int graphIndex)
        {
            // Deletes any existing file at this path, so the caller gets a path that is free to
            // write.
            string path = System.IO.Path.Combine(folderPath, fileName + "-" + graphIndex.ToString() + suffix);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            return path;
        }

    }
}
