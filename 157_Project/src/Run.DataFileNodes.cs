/*
 * Reads a project file and analysis files (XML) to gather channel-group entries, each identified
 * by a machine IP string and an integer group ID held at the same index of two parallel lists.
 * Project-file readers walk from the node that LoadXmlAndGetNodeFun returns for RUN into
 * GroupChannelManage and its children named nodeName; analysis-file readers walk Analysis/Group.
 * The plain readers return fresh lists, while the CanUse readers append to lists the caller owns,
 * skip InstrumentType 135 and skip IP/ID pairs already present, so calling them over several files
 * merges entries without repeats. RemoveDHASFileInvalidNode rewrites an analysis file on disk
 * without its GroupType 0, InstrumentType 135 groups.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;

namespace Project
{
	public partial class Run : Common.IRunEx, Algorithm.IRun, Algorithm.ILookupSignal
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GetDHPrjFileChannelGroupIdAndIP(string runFilePath, string nodeName, out List<string> lstIP, out List<int> lstChannelGroupId)
		{
			// The lists are created before any check, so every early return hands back empty lists
			// rather than null.
			lstIP = new List<string>();
			lstChannelGroupId = new List<int>();
			XmlNode xmlNode = (XmlNode)LoadXmlAndGetNodeFun(runFilePath, RUN);
			if (xmlNode == null || xmlNode.ChildNodes == null)
			{
				return;
			}
			XmlNode xmlNode2 = xmlNode.SelectSingleNode("GroupChannelManage");
			if (xmlNode2 == null || xmlNode2.ChildNodes == null)
			{
				return;
			}
			XmlNodeList xmlNodeList = xmlNode2.SelectNodes(nodeName);
			if (xmlNodeList == null || xmlNodeList.Count <= 0)
			{
				return;
			}
			for (int i = 0; i < xmlNodeList.Count; i++)
			{
				XmlNode xmlNode3 = xmlNodeList.Item(i);
				XmlNode xmlNode5 = xmlNode3.SelectSingleNode("GroupChannelID");
				XmlNode xmlNode4 = xmlNode3.SelectSingleNode("MachineIP");
				// An entry missing either child is skipped, which keeps the two lists the same
				// length and index-aligned.
				if (xmlNode5 != null && xmlNode4 != null)
				{
					string innerText = xmlNode4.InnerText;
					int nGroupId = 0;
					// A non-numeric or empty GroupChannelID is not rejected: TryParse leaves
					// nGroupId at 0 and the entry is still added with ID 0.
					int.TryParse(xmlNode5.InnerText, out nGroupId);
					lstIP.Add(innerText);
					lstChannelGroupId.Add(nGroupId);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GetDHPrjFileCanUseNode(string runFilePath, string nodeName, ref List<string> lstIP, ref List<int> lstChannelGroupId, ref List<XmlNode> lstNode)
		{
			XmlNode xmlNode = (XmlNode)LoadXmlAndGetNodeFun(runFilePath, RUN);
			if (xmlNode == null || xmlNode.ChildNodes == null)
			{
				return;
			}
			XmlNode xmlNode2 = xmlNode.SelectSingleNode("GroupChannelManage");
			if (xmlNode2 != null && xmlNode2.ChildNodes != null)
			{
				XmlNodeList xmlNodeList = xmlNode2.SelectNodes(nodeName);
				if (xmlNodeList != null && xmlNodeList.Count != 0)
				{
					for (int i = 0; i < xmlNodeList.Count; i++)
					{
						XmlNode xmlNode3 = xmlNodeList.Item(i);
						XmlNode xmlNode4 = xmlNode3.SelectSingleNode("InstrumentType");
						if (xmlNode4 != null)
						{
							int nInstrumentType;
							int.TryParse(xmlNode4.InnerText, out nInstrumentType);
							// Entries whose InstrumentType is 135 are left out; a missing
							// InstrumentType child skips the entry, and unparsable text becomes 0
							// and so is kept.
							if (nInstrumentType != 135)
							{
								XmlNode xmlNode5 = xmlNode3.SelectSingleNode("GroupChannelID");
								XmlNode xmlNode6 = xmlNode3.SelectSingleNode("MachineIP");
								if (xmlNode5 != null && xmlNode6 != null)
								{
									string strIP = xmlNode6.InnerText;
									int nGroupId = 0;
									int.TryParse(xmlNode5.InnerText, out nGroupId);
									bool bListed = false;
									// Linear scan for the same IP and group ID; for example, with
									// lstIP ["a"] and IDs [2], a node with IP "a" and ID 2 is
									// dropped, while "a" with ID 3 is added.
									for (int j = 0; j < lstIP.Count; j++)
									{
										if (Equals(lstIP[j], strIP) && lstChannelGroupId[j] == nGroupId)
										{
											bListed = true;
											break;
										}
									}
									if (!bListed)
									{
										// The node and its IP and ID are appended together, so
										// lstNode[k] is the node that produced lstIP[k] and
										// lstChannelGroupId[k].
										lstNode.Add(xmlNode3);
										lstIP.Add(strIP);
										lstChannelGroupId.Add(nGroupId);
									}
								}
							}
						}
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveDHASFileInvalidNode(string dhasFilePath)
		{
			if (string.IsNullOrEmpty(dhasFilePath) || !File.Exists(dhasFilePath))
			{
				return;
			}
			XmlDocument xmlDocument = (XmlDocument)LoadXmlFun(dhasFilePath);
			XmlNode xmlNode = xmlDocument.SelectSingleNode("Analysis");
			if (xmlNode == null || xmlNode.ChildNodes == null)
			{
				return;
			}
			XmlNodeList xmlNodeList = xmlNode.SelectNodes("Group");
			if (xmlNodeList == null || xmlNodeList.Count == 0)
			{
				return;
			}
			// Matches are gathered first and removed after the loop, so no child is removed while
			// the XmlNodeList from SelectNodes is still being indexed.
			List<XmlNode> list = new List<XmlNode>();
			for (int i = 0; i < xmlNodeList.Count; i++)
			{
				XmlAttribute xmlAttribute = xmlNodeList.Item(i).Attributes["GroupType"];
				if (xmlAttribute != null && !string.IsNullOrEmpty(xmlAttribute.InnerText))
				{
					// Convert.ToInt32 throws FormatException on non-numeric text here, whereas the
					// other readers fall back to 0.
					int nGroupType = Convert.ToInt32(xmlAttribute.InnerText);
					if (nGroupType == 0)
					{
						XmlNode xmlNode2 = xmlNodeList.Item(i).SelectSingleNode("InstrumentType");
						if (xmlNode2 != null && !string.IsNullOrEmpty(xmlNode2.InnerText))
						{
							int nInstrumentType = Convert.ToInt32(xmlNode2.InnerText);
							if (nInstrumentType == 135)
							{
								list.Add(xmlNodeList.Item(i));
							}
						}
					}
				}
			}
			// Returning when nothing matched avoids saving, so an unchanged file is not rewritten.
			if (list.Count == 0)
			{
				return;
			}
			using (List<XmlNode>.Enumerator enumerator = list.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					XmlNode xmlNode3 = enumerator.Current;
					xmlNode.RemoveChild(xmlNode3);
				}
			}
			// Saves over the same path it loaded from, replacing the original content.
			xmlDocument.Save(dhasFilePath);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GetDHASFileChannelGroupIdAndIP(string dhasFilePath, out List<string> lstIP, out List<int> lstChannelGroupId)
		{
			lstIP = new List<string>();
			lstChannelGroupId = new List<int>();
			if (string.IsNullOrEmpty(dhasFilePath) || !File.Exists(dhasFilePath))
			{
				return;
			}
			XmlDocument xmlDocument = (XmlDocument)LoadXmlFun(dhasFilePath);
			XmlNode xmlNode = xmlDocument.SelectSingleNode("Analysis");
			if (xmlNode == null || xmlNode.ChildNodes == null)
			{
				return;
			}
			XmlNodeList xmlNodeList = xmlNode.SelectNodes("Group");
			if (xmlNodeList == null || xmlNodeList.Count == 0)
			{
				return;
			}
			for (int i = 0; i < xmlNodeList.Count; i++)
			{
				// Only Group elements that carry a GroupType attribute equal to 0 contribute,
				// unlike GetDHASFileCanUseNodeAndDataFile, which does not check GroupType.
				XmlAttribute xmlAttribute = xmlNodeList.Item(i).Attributes["GroupType"];
				if (xmlAttribute != null && !string.IsNullOrEmpty(xmlAttribute.InnerText))
				{
					int nGroupType = ObdeVio.ExtFun.ToInt(xmlAttribute.InnerText);
					if (nGroupType == 0)
					{
						XmlNode xmlNode2 = xmlNodeList.Item(i).SelectSingleNode("GroupChannelID");
						// The IP is read from the child element named MacineIP, the same name used
						// in GetDHASFileCanUseNodeAndDataFile.
						XmlNode xmlNode3 = xmlNodeList.Item(i).SelectSingleNode("MacineIP");
						if (xmlNode2 != null && xmlNode3 != null)
						{
							string innerText = xmlNode3.InnerText;
							int nGroupId = 0;
							int.TryParse(xmlNode2.InnerText, out nGroupId);
							lstIP.Add(innerText);
							lstChannelGroupId.Add(nGroupId);
						}
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GetDHASFileCanUseNodeAndDataFile(string dhasFilePath, ref List<string> lstIP, ref List<int> lstChannelGroupId, ref List<XmlNode> lstNode, ref List<string> lstDataFilePath)
		{
			if (string.IsNullOrEmpty(dhasFilePath))
			{
				return;
			}
			if (File.Exists(dhasFilePath))
			{
				XmlDocument xmlDocument = (XmlDocument)LoadXmlFun(dhasFilePath);
				XmlNode xmlNode = xmlDocument.SelectSingleNode("Analysis");
				if (xmlNode == null || xmlNode.ChildNodes == null)
				{
					return;
				}
				XmlNodeList xmlNodeList = xmlNode.SelectNodes("Group");
				if (xmlNodeList != null && xmlNodeList.Count != 0)
				{
					for (int i = 0; i < xmlNodeList.Count; i++)
					{
						XmlNode xmlNode2 = xmlNodeList.Item(i);
						XmlNode xmlNode3 = xmlNode2.SelectSingleNode("InstrumentType");
						if (xmlNode3 != null)
						{
							int nInstrumentType = 0;
							int.TryParse(xmlNode3.InnerText, out nInstrumentType);
							if (nInstrumentType != 135)
							{
								XmlNode xmlNode4 = xmlNode2.SelectSingleNode("GroupChannelID");
								XmlNode xmlNode5 = xmlNode2.SelectSingleNode("MacineIP");
								if (xmlNode4 != null && xmlNode5 != null)
								{
									string strIP = xmlNode5.InnerText;
									int nGroupId = 0;
									int.TryParse(xmlNode4.InnerText, out nGroupId);
									bool bListed = false;
									for (int j = 0; j < lstIP.Count; j++)
									{
										// Compares against everything already in lstIP, including
										// entries that GetDHPrjFileCanUseNode or earlier calls put
										// there.
										if (Equals(lstIP[j], strIP) && lstChannelGroupId[j] == nGroupId)
										{
											bListed = true;
											break;
										}
									}
									if (!bListed)
									{
										lstNode.Add(xmlNode2);
										lstIP.Add(strIP);
										lstChannelGroupId.Add(nGroupId);
										// The data file path is looked up only for groups that
										// were just added, so lstDataFilePath never gets a path
										// for a skipped duplicate.
										XmlNode xmlNode6 = xmlNode2.SelectSingleNode("FileName");
										XmlNode xmlNode7 = xmlNode2.SelectSingleNode("FileSuffix");
										if (xmlNode6 != null && !string.IsNullOrEmpty(xmlNode6.InnerText))
										{
											if (xmlNode7 != null && !string.IsNullOrEmpty(xmlNode7.InnerText))
											{
												// The path is FileName followed directly by
												// FileSuffix, with no separator added, joined by
												// SplicFun to the analysis file's directory.
												string strDataFilePath = (string)SplicFun(Path.GetDirectoryName(dhasFilePath), xmlNode6.InnerText + xmlNode7.InnerText);
												if (File.Exists(strDataFilePath))
												{
													// A missing data file is skipped silently, so
													// lstDataFilePath can be shorter than lstNode and
													// its indexes do not match lstNode's.
													lstDataFilePath.Add(strDataFilePath);
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}
}
