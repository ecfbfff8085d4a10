/*
 * Keeps a static registry of extended measurement quantities keyed by generated IDs, with their
 * names, default units and unit lists. The registry can be added to, removed from, renamed and
 * queried. modifyMeterage edits an entry in this registry when the key is found there, and
 * otherwise edits the entry returned by IniCfgQuery.GetMeterageInfo. The unit queries read from
 * this registry, and the string form appends IniCfgQuery's units for the same ID. GetAllUnit
 * separately reads UNIT element names from the current language's QueryInfo.xml.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using System.Runtime.CompilerServices;
using ObdeVio;
namespace Channel
{
	//扩展测量接口
	public class ExtMeasureQuery
	{
		/// <summary>
		/// 查询所有单位名称
		/// </summary>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static List<string> GetAllUnit()
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(System.IO.Path.Combine(Utility.CfgDir, MultiLanguage.LanguageType, "QueryInfo.xml"));
			XmlElement root = doc.DocumentElement;
			m_Unit.Clear();
			foreach (XmlElement child in root.SelectNodes("UNIT"))
			{
				// Adds to the shared m_Unit list, which is cleared first, so each call returns
				// the file's units once.
				m_Unit.Add(child.GetAttribute("name"));
			}
			// The caller gets the shared m_Unit instance, so the next call clears and refills a
			// list the caller may still hold.
			return m_Unit;
		}

		/// <summary>
		/// 查询所有扩展测量名量
		/// </summary>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Dictionary<int, string> GetAllADDMeterage()
		{
			// A new dictionary mapping ID to name, so edits to it leave the registry unchanged.
			Dictionary<int, string> dic = new Dictionary<int, string>();
			foreach (KeyValuePair<int, Meterage> pair in addm_Meterage)
			{
				dic[pair.Key] = pair.Value.m_strName;
			}
			return dic;
		}

		/// <summary>
		/// 删除扩展测量名量
		/// </summary>
		/// <param name="key"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void DelMeterage(int key)
		{
			// Dictionary.Remove does nothing for an absent key.
			addm_Meterage.Remove(key);
		}

		/// <summary>
		/// 增加扩展测量名量
		/// </summary>
		/// <param name="name"></param>
		/// <param name="unit"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddMeterage(string name, string unit, List<string> lstunt)
		{
			// IDs are handed out in sequence (501, 502, ...); Clear does not reset baseindex, and
			// Add throws if the new ID is already present.
			baseindex++;
			Meterage mea = new Meterage();
			mea.m_nID = baseindex;
			mea.m_strName = name;
			mea.m_strDefUnit = unit;
			mea.lstUnt = lstunt;
			addm_Meterage.Add(mea.m_nID, mea);
		}

		/// <summary>
		/// 通过测量名量获取测量名称
		/// </summary>
		/// <param name="nMeterageType"></param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetMeasureMeterageName(int nMeterageType)
		{
			if (!addm_Meterage.ContainsKey(nMeterageType))
			{
				// An unknown ID yields an empty string here, while GetDefaultUnit yields null.
				return "";
			}
			return addm_Meterage[nMeterageType].m_strName;
		}

		/// <summary>
		/// 修改测量名量
		/// </summary>
		/// <param name="value"></param>
		/// <param name="key"></param>
		/// <param name="id"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void modifyMeterage(string value, int key, int id)
		{
			Dictionary<int, Meterage> dic = IniCfgQuery.GetMeterageInfo();
			// id picks the field: 11 is the name, 12 the default unit, 13 a comma-separated unit
			// list. In the fallback below, dic[key] throws KeyNotFoundException when the key is in
			// neither dictionary.
			if (addm_Meterage.ContainsKey(key))
			{
				switch (id)
				{
					case 11:
						addm_Meterage[key].m_strName = value;
						break;
					case 12:
						addm_Meterage[key].m_strDefUnit = value;
						return;
					case 13:
						value.Trim();
						string[] strunt = value.Split(',');
						List<string> lstunt = new List<string>(strunt);
						List<string> orglstunt = new List<string>();
						orglstunt.Add(addm_Meterage[key].m_strDefUnit);
						List<string> lstunit = orglstunt;
						// Default not listed: it is put first, then the given units follow, e.g.
						// default "V" with "mV,A" gives ["V","mV","A"]; an empty value leaves just
						// ["V"].
						if (lstunt.Contains(addm_Meterage[key].m_strDefUnit) == false)
						{
							if (!string.IsNullOrEmpty(value))
							{
								lstunit.AddRange(lstunt);
							}
						}
						else
						{
							// Default listed: it swaps places with the first entry, e.g. "mV,V,A"
							// with default "V" gives firstUnit "mV", defIndex 1, result
							// ["V","mV","A"].
							string firstUnit = lstunt[0];
							lstunt[0] = addm_Meterage[key].m_strDefUnit;
							int defIndex = 0;
							for (int i = 0; i < lstunt.Count; i++)
							{
								if (lstunt[i] == addm_Meterage[key].m_strDefUnit)
								{
									defIndex = i;
								}
							}
							lstunt[defIndex] = firstUnit;
							addm_Meterage[key].lstUnt = lstunt;
							return;
						}
						addm_Meterage[key].lstUnt = lstunit;
						return;
					default:
						break;
				}
				return;
			}

			if (id == 11)
			{
				dic[key].m_strName = value;
			}
			else if (id == 12)
			{
				dic[key].m_strDefUnit = value;
			}
			else if (id == 13)
			{
				// Unlike the branch above, an empty value is not skipped: "".Split yields one
				// empty entry, which is appended after the default.
				string[] strunt = value.Split(',');
				List<string> lstunt = new List<string>(strunt);

				List<string> orglstunt = new List<string>();
				orglstunt.Add(dic[key].m_strDefUnit);
				List<string> lstunit = orglstunt;

				if (lstunt.Contains(dic[key].m_strDefUnit))
				{
					string firstUnit = lstunt[0];
					lstunt[0] = dic[key].m_strDefUnit;
					int origIndex = 0;
					for (int i = 0; i < lstunt.Count; i++)
					{
						if (lstunt[i] == dic[key].m_strDefUnit)
						{
							origIndex = i;
						}
					}

					lstunt[origIndex] = firstUnit;
					dic[key].lstUnt = lstunt;
					return;
				}

				lstunit.AddRange(lstunt);
				dic[key].lstUnt = lstunit;
			}
		}

		/// <summary>
		/// 通过测量名量名称获取测量ID
		/// </summary>
		/// <param name="nMeterageName"></param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetMeterageIDByName(string nMeterageName)
		{
			// Linear scan returning the first match in dictionary order; 0 means no match and is
			// below every generated ID.
			foreach (KeyValuePair<int, Meterage> pair in addm_Meterage)
			{
				if (pair.Value.m_strName == nMeterageName)
				{
					return pair.Key;
				}
			}
			return 0;
		}

		/// <summary>
		/// 通过测量名称获取默认单位
		/// </summary>
		/// <param name="nMeterageType"></param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetDefaultUnit(int nMeterageType)
		{
			string def = null;
			if (!addm_Meterage.ContainsKey(nMeterageType))
			{
				return def;
			}
			return addm_Meterage[nMeterageType].m_strDefUnit;
		}

		/// <summary>
		/// 清除所有测量名量
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Clear()
		{
			addm_Meterage.Clear();
		}

		/// <summary>
		/// 通过测量名量获取单位名称
		/// </summary>
		/// <param name="nMeterageType"></param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static List<string> GetUnitByMeterage(int nMeterageType)
		{
			List<string> lstRet = new List<string>();
			if (!addm_Meterage.ContainsKey(nMeterageType))
			{
				return lstRet;
			}

			foreach (string strUnt in addm_Meterage[nMeterageType].lstUnt)
			{
				// Each stored unit is normalised, then "^2" becomes a superscript, e.g. "m^2"
				// becomes "m²".
				string strtemp = BaseChannel.CovertToCorrectUnit(strUnt);
				if (strtemp.Contains("^2"))
				{
					strtemp = strtemp.Replace("^2", "²");
				}

				lstRet.Add(strtemp);
			}
			return lstRet;
		}

		/// <summary>
		/// 获得测量名量单位的字符串
		/// </summary>
		/// <param name="nMeterageType"></param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetUnitByMeterageString(int nMeterageType)
		{
			List<string> lstUnt = GetUnitByMeterage(nMeterageType);
			// Registry units come first, then the configuration's units for the same ID; they are
			// joined with commas and no trailing comma, e.g. ["V","mV"] gives "V,mV", and no units
			// gives "".
			lstUnt.AddRange(IniCfgQuery.GetUnitByMeterage(nMeterageType));
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < lstUnt.Count; i++)
			{
				if (lstUnt.Count == 0)
				{
					return "";
				}

				if (i < lstUnt.Count - 1)
				{
					sb.Append(lstUnt[i] + ",");
				}
				else
				{
					sb.Append(lstUnt[lstUnt.Count - 1]);
					return sb.ToString();
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// 通过测量获得默认测量ID
		/// </summary>
		/// <param name="nMeasureType"></param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetDefaultByMeasure(int nMeasureType)
		{
			Dictionary<int, BaseMeasureInfo> dic = IniCfgQuery.GetMeasureInfo();
			if (!dic.ContainsKey(nMeasureType))
			{
				// -1 marks an unknown measure type.
				return -1;
			}
			return dic[nMeasureType].m_nDefMeterageID;
		}

		/// <summary>
		/// Entries keyed by their m_nID.
		/// </summary>
		private static Dictionary<int, Meterage> addm_Meterage;
		private static List<string> m_Unit;
		/// <summary>
		/// Last ID handed out by AddMeterage.
		/// </summary>
		public static int baseindex;
		static ExtMeasureQuery()
		{
			// Starting at 500 makes the first added quantity 501.
			baseindex = 500;
			addm_Meterage = new Dictionary<int, Meterage>();
			m_Unit = new List<string>();
		}
	}
}
