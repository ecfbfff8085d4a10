/*
 * Loads calibration formula text from the formula XML file once, when the class is first used,
 * into a static map keyed by each Formula element's Name, where every entry is a list of (version,
 * formula text) pairs. Read looks up an item name, takes the first pair whose version matches and,
 * when none matches and the requested version is not the zero value, retries with
 * DemarcateVersion.Common. The one-argument Read uses the environment's current version. A missing
 * file or a file without Formula elements leaves the map empty, so every Read returns an empty
 * string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using DH.Xml;

namespace DORVAREN.Demarcate
{
    /// <summary>
    /// 标定公式
    /// </summary>
    public sealed class DemarcateFormula
    {
        /// <summary>
        /// 指标公式
        /// </summary>
        private static readonly Dictionary<string, List<KeyValuePair<DemarcateVersion, string>>> ItemFormulas;
        static DemarcateFormula()
        {
            ItemFormulas = new Dictionary<string, List<KeyValuePair<DemarcateVersion, string>>>();
            string file = DemarcateCfgFile.DemarcateFormulaFile;
            // Without the file the map stays empty rather than throwing, and every lookup falls
            // through to string.Empty.
            if (!File.Exists(file))
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            XmlNodeList formulas = doc.SelectNodes("descendant::Formula");
            if (formulas == null || formulas.Count < 1)
            {
                return;
            }
            foreach (XmlNode node in formulas)
            {
                string name = node.ReadString("Name", "");
                //获取版本信息
                XmlNodeList items = node.SelectNodes("Item");
                // A Formula element with no Item children is skipped entirely, so its name is
                // never registered and Read returns empty for it.
                if (items == null || items.Count < 1)
                {
                    continue;
                }
                List<KeyValuePair<DemarcateVersion, string>> info
                    = new List<KeyValuePair<DemarcateVersion, string>>();
                foreach (XmlNode itemNode in items)
                {
                    DemarcateVersion version = DemarcateVersion.Common;
                    // An Item without a Version value keeps Common as its version.
                    itemNode.ReadEnum<DemarcateVersion>(
                        "Version", true,
                        DemarcateVersion.Common, out version);
                    string formulaText = itemNode.ReadString("Text", "");
                    // Blank or whitespace-only formula text is not stored, so Read treats that
                    // version as missing and may fall back to Common.
                    if (formulaText.Trim().Length < 1)
                    {
                        continue;
                    }
                    KeyValuePair<DemarcateVersion, string> ver = new KeyValuePair<DemarcateVersion, string>(
                        version, formulaText);
                    info.Add(ver);
                }
                // When two Formula elements share a Name, the later one replaces the earlier list
                // rather than merging with it.
                if (ItemFormulas.ContainsKey(name))
                {
                    ItemFormulas[name] = info;
                }
                else
                {
                    ItemFormulas.Add(name, info);
                }
            }
        }

        /// <summary>
        /// 读取指定条目名称的计算公式
        /// </summary>
        /// <param name="itemName">条目名称</param>
        /// <param name="version">读取当前系统版本的算法公式</param>
        /// <returns>返回对应的计算公式</returns>
        public static string Read(string itemName, DemarcateVersion version)
        {
            if (!ItemFormulas.ContainsKey(itemName))
            {
                return string.Empty;
            }
            // FindIndex returns the first pair with the matching version, so a duplicate version
            // entry further down the list is never used.
            int index = ItemFormulas[itemName].FindIndex(x => x.Key == version);
            string formula = (index < 0 ? string.Empty : ItemFormulas[itemName][index].Value);
            // The fallback runs only for a nonzero version whose formula came out empty. For
            // example, asking for a version that has no Item but whose name has a Common entry
            // returns the Common text.
            if (formula.Length < 1 && version != 0)
            {
                formula = Read(itemName, DemarcateVersion.Common);
            }
            return formula;
        }

        /// <summary>
        /// 读取指定条目名称的计算公式
        /// </summary>
        /// <param name="itemName">条目名称</param>
        /// <returns>返回对应的计算公式</returns>
        public static string Read(string itemName)
        {
            DemarcateVersion version = DemarcateEnv.DemarcateVersion;
            return Read(itemName, version);
        }
    }
}
