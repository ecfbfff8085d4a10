/*
 * View control that shows two text entries per gene signal, the peak frequency and the gene value.
 * Each entry is keyed by the signal's serial number plus "Freq" or "Gene". UpdateDataSource
 * rebuilds both entries whenever a GeneSignal reports new data and ignores other signals.
 * RemoveContent drops the same two keys when a signal is removed. The control also registers its
 * result parameter in the shared CacheResult list and takes it out again when disposed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ObdeVio;
using Display;
using ProjectChat;
using Algorithm;

namespace ProjectModel
{
    public class SpoilageGeneControl : ProjectViewControl
    {
        SpoilageGeneParam m_ResultParam;

        /// <summary>
        /// 图形参数
        /// </summary>
        GraphAttribute graphAttri = new GraphAttribute();

        public SpoilageGeneControl()
        {
            this.Title = MultiLanguage.GetText(SpoilageGeneDefine.ChatName);
            // Signal removal goes through RemoveContent, so its keys must match those built in
            // GetParamInfo.
            this.RemoveSiganl = new RemoveSignal(RemoveContent);
            this.Disposed += new EventHandler(SpoilageGeneControl_Disposed);

        }

        /// <summary>
        /// 通道数据变换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void UpdateDataSource(object sender, DataChangedEventArgs e)
        {
            if (e == null || e.datachangesignal == null)
            {
                return;
            }
            GeneSignal geneSig = e.datachangesignal as GeneSignal;
            if (geneSig == null)
            {
                return;
            }
            GetParamInfo(geneSig);

            // Base handling runs only after the entries have been updated.
            base.UpdateDataSource(sender, e);
        }

        private void RemoveContent(Signal signal)
        {
            this.Remove(new string[] { signal.GetSerialNumber() + 
                "Freq", signal.GetSerialNumber() + "Gene" });
        }


        /// <summary>
        /// 通过基因通道获得参数信息
        /// </summary>
        /// <param name="geneSignal"></param>
        private void GetParamInfo(GeneSignal geneSignal)
        {
            DisplayInfo info = new DisplayInfo();
            string title1 = geneSignal.GetName() + MultiLanguage.GetText(SpoilageGeneDefine.Freq);
            string content1;
            Color color1;
            // -1 means no result and shows "--"; the unit is appended either way, giving "--Hz".
            if (geneSignal.GetGeneAttri().Freq != -1)
            {
                // "n" plus Digits sets the decimals and adds group separators; e.g. 1234.5 with
                // Digits 1 gives "1,234.5" under a culture that uses commas.
                content1 = geneSignal.GetGeneAttri().Freq.ToString("n" + geneSignal.GetGeneAttri().Digits.ToString());
            }
            else
            {
                content1 = "--";
            }
            content1 = content1 + "Hz";
            color1 = Color.FromArgb(geneSignal.GetColor());

            string title2 = geneSignal.GetName() + MultiLanguage.GetText(SpoilageGeneDefine.Gene);
            string content2;
            // The gene value gets no unit suffix.
            if (geneSignal.GetGeneAttri().CalResult != -1)
            {
                content2 = geneSignal.GetGeneAttri().CalResult.ToString("n" + geneSignal.GetGeneAttri().Digits.ToString());
            }
            else
            {
                content2 = "--";
            }

            Color color2 = Color.FromArgb(geneSignal.GetColor());
            string serialNum = geneSignal.GetSerialNumber();

            
            this.UpdateDisplay(serialNum + "Freq", title1, content1, color1);
            this.UpdateDisplay(serialNum + "Gene", title2, content2, color2);

            
        }

        public override string ToString()
        {
            return "";
        }


        public void AddResultParam(SpoilageGeneParam param)
        {
            // A duplicate is not added and does not replace the remembered parameter.
            if (!CacheResult.AllResult.Contains(param))
            {
                m_ResultParam = param;
                CacheResult.AllResult.Add(param);
            }
        }

        /// <summary>
        /// 删除当前item
        /// </summary>
        public void RemoveCurrentResultItem()
        {
            // Removes only the last parameter this instance added.
            if (CacheResult.AllResult.Contains(m_ResultParam))
            {
                CacheResult.AllResult.Remove(m_ResultParam);
            }
        }

        void SpoilageGeneControl_Disposed(object sender, EventArgs e)
        {
            RemoveCurrentResultItem();
        }
    }
}
