/*
 * Reads and writes calibration parameter templates in one XML file, whose path comes from
 * DemarcateCfgFile.DemarcateTemplateFile, keyed by instrument id and item name. Both public
 * methods find a Template under Templates through an XPath that matches the Instrument and Item
 * attributes, with the item name quoted by ToXPathLiteral. ReadParameter returns that template's
 * Parameter child, or null when the file, template or child is missing. SaveParameter builds the
 * file, template and Parameter as needed, empties Parameter, lets the parameter object refill it,
 * then writes the file back.
 */
using System.IO;
using System.Xml;
using Channel;
using ObdeVio;
using DH.Xml;

namespace DORVAREN.Demarcate
{
	/// <summary>
	/// 标定参数帮助类
	/// </summary>
	public sealed class DecmarcateParameterHelper
	{
		private static void CreateEmptyFile(XmlDocument document, int instrumentId,string itemName)
		{
			XmlDeclaration xmlDecl = document.CreateXmlDeclaration("1.0", "utf-8", "yes");
			document.InsertBefore(xmlDecl, document.DocumentElement);

			XmlNode nodeDecaMarcate = document.CreateElement("Decmarcate");
			XmlNode nodeTemplateList = document.CreateElement("Templates");
			nodeDecaMarcate.AppendChild(nodeTemplateList);
			XmlNode nodeTemplate = document.CreateElement("Template");
			nodeTemplate.WriteValue("Instrument", instrumentId.ToString());
			nodeTemplate.WriteValue("Item", itemName);
			nodeTemplateList.AppendChild(nodeTemplate);
			document.AppendChild(nodeDecaMarcate);
		}

		/// <summary>
		/// 生成 XPath 字符串字面量，允许值中包含引号。
		/// </summary>
		private static string ToXPathLiteral(string value)
		{
			if (value == null) value = string.Empty;
			// A value with no single quote is wrapped in single quotes, and one with no double
			// quote in double quotes.
			if (!value.Contains("'")) return "'" + value + "'";
			if (!value.Contains("\"")) return "\"" + value + "\"";
			// With both quote kinds present, single quotes are split out as separate literals:
			// a'b"c becomes concat('a', "'", 'b"c').
			return "concat('" + value.Replace("'", "', \"'\", '") + "')";
		}

		/// <summary>
		/// 读取参数文件保存项。
		/// </summary>
		/// <param name="instrumentId">仪器Id，来自送入Tss的数据。因为在不同仪器上有不同的标定项，所以需要以此分开。</param>
		/// <param name="decmarcateItemName">标定项名称。</param>
		/// <returns>返回当前标定项保存的XmlNode。</returns>
		public static XmlNode ReadParameter(int instrumentId, string decmarcateItemName)
		{
			string filename = DemarcateCfgFile.DemarcateTemplateFile;
			if (!File.Exists(filename)) return null;
			XmlDocument document = new XmlDocument();
			document.Load(filename);

			// The instrument id is numeric, so it is compared unquoted.
			string xpath = "descendant::Templates/Template[@Instrument=" + instrumentId.ToString()
				+ " and @Item=" + ToXPathLiteral(decmarcateItemName) + "]";
			XmlNode node = document.SelectSingleNode(xpath);
			if (node == null) return null;

			return node.SelectSingleNode("Parameter");
		}

		/// <summary>
		/// 保存标定参数模版
		/// </summary>
		/// <param name="instrumentId">仪器Id。</param>
		/// <param name="decmarcateItemName">标定项名称。</param>
		/// <param name="parameter">参数类。</param>
		public static void SaveParameter(int instrumentId, string decmarcateItemName, ADemarcateDeviceParameter parameter)
		{
			string filename = DemarcateCfgFile.DemarcateTemplateFile;

			XmlDocument document = new XmlDocument();
			if (!File.Exists(filename))
			{
				CreateEmptyFile(document,instrumentId,decmarcateItemName);
			}
			else
			{
				document.Load(filename);
			}

			string xpath = "descendant::Templates/Template[@Instrument=" + instrumentId.ToString()
				+ " and @Item=" + ToXPathLiteral(decmarcateItemName) + "]";
			XmlNode node = document.SelectSingleNode(xpath);
			if (node == null)
			{
				XmlNode nodeTemplateList = document.SelectSingleNode("descendant::Templates");
				if (nodeTemplateList == null)
				{
					nodeTemplateList = document.CreateElement("Templates");
					// The new Templates list goes under the root Decmarcate element.
					document.SelectSingleNode("Decmarcate").AppendChild(nodeTemplateList);
				}

				node = document.CreateElement("Template");
				node.WriteValue("Instrument", instrumentId);
				node.WriteValue("Item", decmarcateItemName);
				nodeTemplateList.AppendChild(node);
			}
			XmlNode subNode = node.SelectSingleNode("Parameter");
			if (subNode == null)
			{
				subNode = document.CreateElement("Parameter");
				node.AppendChild(subNode);
			}
			// RemoveAll drops earlier children and attributes, so no values from a previous save
			// remain beside the new ones.
			subNode.RemoveAll();
			parameter.FillXmlNode(ref subNode);
			// The whole document is saved, so other templates are written back unchanged.
			document.Save(filename);

		}
	}
} // End of Namespace DORVAREN.Demarcate
