/*
 * Exports the active chart to a Word document, either as one picture per signal or as embedded
 * chart objects that carry the chart layout XML. SaveData copies the chart's state into fields: a
 * white style that keeps the current font sizes, the signal list, the project parameter XML and
 * the run serial number. It then hands off to SavePictureWord or SaveActiveWord. SaveActiveWord
 * picks a mode from the chart short name and filter index, and FileSaveAsWord or FilesSaveAsWord
 * writes guid-prefixed temp documents that Merge joins into m_FileName. Style, colour and
 * selection changes are undone in finally blocks, and the output file is deleted whenever the
 * result is not 0.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Resources;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using ViewControl;
using Display;
using Algorithm;
using Common;


namespace ExportData
{
    /// <summary>
    /// MS Work二进制文件导出类,将当前图形导出为DOC文件
    /// </summary>
    public class WordExport : DataExport
    {
        /// <summary>
        /// Chart taken from the control in SaveData; every later step drives it through SendCmd,
        /// SetStyleParam and SaveLayOut.
        /// </summary>
        Chat chat;
		/// <summary>
		/// Set when the filter index is 3 and big-data mode was not chosen; documents then receive
		/// a bitmap instead of an embedded object.
		/// </summary>
		bool isWd03 = false;
		/// <summary>
		/// Set for XYRecorder, ThreeD and Model charts: one signal only, the white style is applied
		/// with the user colour flag, and per-signal selection changes are skipped.
		/// </summary>
		bool isTXYSW3D = false;
		/// <summary>
		/// Set for ThreeD, Model, or TwoD/Recorder with filter index 2; chart data then goes to
		/// .dhdat files in a DHWordData folder beside the output file.
		/// </summary>
		bool isBigData = false;
        /// <summary>
        /// Signal infos returned by query command 0 in SaveData, used to toggle selection for every
        /// chart signal and to check which signal ThreeD and XYRecorder export.
        /// </summary>
        List<SignalInfo> sns;
        /// <summary>
        /// Layout XML for the signal being exported, filled by SaveLayOut and read by SaveActiveX,
        /// so it must be filled before SaveActiveX runs.
        /// </summary>
        XmlElement root;
        XmlDocument doc;
        
        StyleParamter spCurrent;
        StyleParamter spWhite;
        ViewControl.BaseControl baseControl;
        string title = "";
        string ext;
        string progID;
        string prjParam;
        string runSN;
        string fn;
        string caption;
        /// <summary>
        /// Created once per instance, so all temp files from this object share this prefix, and
        /// Merge receives prefixed names rather than full paths.
        /// </summary>
        string guid = Guid.NewGuid().ToString();
        string temp = Path.GetTempPath();
        string bdPath;
        string excaption;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SelectFileName()
        {
			// With the run-name option, the name is the text between the last backslash and the
			// last dot of the run path, e.g. "C:\data\run1.x" gives "run1".
			if (m_ExportParam.IsUseRunnameAsExportName)
			{
				string path = m_Project.GetActiveIRun().GetRunPath();
				path = path.Substring(path.LastIndexOf('\\') + 1, path.LastIndexOf('.') - path.LastIndexOf('\\') - 1);
				SetFileName(4054, path);
			}
			else
			{
				SetFileName(4054);
			}
            
        }

        /// <summary>
        /// 初始化导出参数
        /// </summary>
        protected override bool InitParam()
        {
            // A null control shows a message and falls through to return false; the other checks
            // each return false on their own.
            if (m_BaseControl == null)
            {
                FenbeVel.WpfUtil.WinMsgBox(4026, FenbeVel.DHMsgBoxIcon.Error);
            }
            else
            {
                if (!m_BaseControl.m_CanExportToWord)
                {
                    FenbeVel.WpfUtil.WinMsgBox(4042, FenbeVel.DHMsgBoxIcon.Information);
                    return false;
                }
                if (m_BaseControl.GetChat() == null)
                {
                    FenbeVel.WpfUtil.WinMsgBox(4032, FenbeVel.DHMsgBoxIcon.Error);
                    return false;
                }
                if (!MSOffice.Util.OfficeInstalled("winWord", false))
                {
                    return false;
                }
                // The base checks run only after the Word-specific checks pass.
                if (!base.InitParam()) return false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 保存数据
        /// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        protected override int SaveData(ViewControl.CommonControl comControl)
        {
			// Returns 1 for a null control before any field is touched.
			if (comControl == null) return 1;
			ChartStyleParamSet sp = new ChartStyleParamSet();
			sp.SetStyle(CHART_STYLE.WHITE, true);
			spWhite = sp.GetStyle();
            baseControl = comControl as ViewControl.BaseControl;
            chat = baseControl.GetChat();
            progID = baseControl.GetProgID();
            title = chat.m_strTitle;
            spCurrent = chat.GetSytleParam();
            // Each white-style font keeps its white family but takes the current size, e.g. a 14
            // pt current title gives a 14 pt title in the white family.
            spWhite.FontTitle = new System.Drawing.Font(spWhite.FontTitle.FontFamily, spCurrent.FontTitle.Size);
            spWhite.FontXAxis = new System.Drawing.Font(spWhite.FontXAxis.FontFamily, spCurrent.FontXAxis.Size);
            spWhite.FontYAxis = new System.Drawing.Font(spWhite.FontYAxis.FontFamily, spCurrent.FontYAxis.Size);
            spWhite.FontChannel = new System.Drawing.Font(spWhite.FontChannel.FontFamily, spCurrent.FontChannel.Size);
            spWhite.FontInfoTitle = new System.Drawing.Font(spWhite.FontInfoTitle.FontFamily, spCurrent.FontInfoTitle.Size);
            spWhite.FontInfo = new System.Drawing.Font(spWhite.FontInfo.FontFamily, spCurrent.FontInfo.Size);
            spWhite.FontNote = new System.Drawing.Font(spWhite.FontNote.FontFamily, spCurrent.FontNote.Size);
            // Must follow the baseControl assignment, since the parameter XML is read from that
            // control.
            prjParam = GetProjectChatParam();
            ext = Path.GetExtension(m_FileName);
			QueryCommand qc = new QueryCommand(0);
			chat.QueryCmd(qc, 0, null, null);
			// The query fills m_wParam; the as cast leaves sns null if it holds another type.
			sns = qc.m_wParam as List<SignalInfo>;
            runSN = m_Project.GetActiveRunInfo().RunSerialNumber;
			if (m_ExportParam.IsUseRunnameAsExportName)
			{
				// Caption taken from the output name, e.g. "D:\out\run1.doc" gives "run1"; it
				// heads every document written by SaveBmp, SaveActiveX or the picture export.
				excaption = string.Format("{0}", m_FileName.Substring(m_FileName.LastIndexOf('\\') + 1, m_FileName.LastIndexOf('.') - m_FileName.LastIndexOf('\\') - 1));
			}
			int ret;
			if (m_UseSelParam.m_IsWordSaveAsPicture)
			{
				ret = SavePictureWord(comControl);
			}
			else
			{
				ret = SaveActiveWord(comControl);
			}
			// Cleared so a later export without the run-name option does not reuse this caption.
			excaption = "";
			return ret;
		}

		/// <summary>
		/// 以ActiveX控件方式保存数据到Word中
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private int SaveActiveWord(ViewControl.CommonControl comControl)
		{
			bool canExport = false;
			isBigData = false; isWd03 = false; isTXYSW3D = false;
			// Chart types outside this list are refused with a message and -1.
			if (m_ChatShortName == "Bar" || m_ChatShortName == "Digital" || m_ChatShortName == "Meter" || m_ChatShortName == "Recorder" || m_ChatShortName == "Table"
				|| m_ChatShortName == "TimeDump" || m_ChatShortName == "TwoD" || m_ChatShortName == "XYRecorder" || m_ChatShortName == "Model")
			{
				canExport = true;
			}
			if (!canExport)
			{
				FenbeVel.WpfUtil.WinMsgBox(4073, FenbeVel.DHMsgBoxIcon.Error);
				return -1;
			}
			if (m_ChatShortName == "ThreeD" || m_ChatShortName == "Model" || (m_FilterIndex == 2 && (m_ChatShortName == "TwoD" || m_ChatShortName == "Recorder")))
			{
				isBigData = true;
				// Data files are written beside the output document, not in the temp folder.
				bdPath = Path.Combine(Path.GetDirectoryName(m_FileName), "DHWordData");
				if (!Directory.Exists(bdPath)) Directory.CreateDirectory(bdPath);
			}
			else if (m_FilterIndex == 3)
			{
				isWd03 = true;
			}
			if (m_ChatShortName == "XYRecorder" || m_ChatShortName == "ThreeD" || m_ChatShortName == "Model") isTXYSW3D = true;

			int ret = 1;
			// Saved so the finally block can restore the global colour flag after a 3D/XY/Model
			// export.
			bool useUserColor = MiddleData.m_bUseUserColor;
			try
			{
				chat.SetStyleParam(spWhite);
				if (isTXYSW3D)
				{
					MiddleData.m_bUseUserColor = true;
					chat.ReSetStyleParam();
				}
				else
				{
					// Each chart signal is passed once here and once again in the finally block,
					// so the selection calls come in matching pairs.
					sns.ForEach(delegate(SignalInfo F) { ChangeSelectLine(F); });
				}
				
				ObdeVio.Utility.CreateFileFromConfig(TEMPLATEFILEPATH, m_FileName);
				bool isTemplateTwod = false;
				if (m_ChatShortName == "TwoD" || m_ChatShortName == "Recorder" || m_ChatShortName == "Table") isTemplateTwod = true;
				// The question is shown only when the earlier conditions hold, because && stops at
				// the first false operand; answering yes merges all signals into one document.
				if (!isBigData && isTemplateTwod && m_SignalCount > 1 && FenbeVel.WpfUtil.WinMsgBox(4027, FenbeVel.DHMsgBoxIcon.Question))
				{
					// More than 16 signals are refused in the combined document.
					if (m_SignalCount > 16)
					{
						FenbeVel.WpfUtil.WinMsgBox(4029, FenbeVel.DHMsgBoxIcon.Error);
						ret = -1;
					}
					else
					{
						ret = FilesSaveAsWord();
					}
				}
				else
				{
					ret = FileSaveAsWord();
				}

			}
			catch (OutOfMemoryException ex)
			{
				ObdeVio.Utility.WriteLog("Export Word Error" + '\t' + ex.Message + "\r\n" + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
				ret = 1;
			}
			catch (Exception ex)
			{
				ObdeVio.Utility.WriteLog("Export Word Error" + '\t' + ex.Message + "\r\n" + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
				ret = 1;
			}
			finally
			{
				// Disposes Word and restores the chart's own style whatever the outcome.
				MSOffice.MSWord.Dispose();
				chat.SetStyleParam(spCurrent);
				if (isTXYSW3D)
				{
					chat.ReSetStyleParam();
					MiddleData.m_bUseUserColor = useUserColor;
				}
				else
				{
					sns.ForEach(delegate(SignalInfo F) { ChangeSelectLine(F); });
					sns = null;
				}
				doc = null; root = null;
				// Any non-zero result deletes the output, including -1 from a refusal and 4 from a
				// cancelled export.
				if (ret != 0) File.Delete(m_FileName);

			}
			return ret;
		}

		/// <summary>
		/// 保存图片
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private int SavePictureWord(ViewControl.CommonControl comControl)
		{
			bool useUserColor;
			int ret;
			// The count check comes before any style change, so an early return needs no restore.
			if(m_SignalCount>16)
			{
				FenbeVel.WpfUtil.WinMsgBox(4029, FenbeVel.DHMsgBoxIcon.Error);
				return -1;
			}
			useUserColor = MiddleData.m_bUseUserColor;
			chat.SetStyleParam(spWhite);
			MiddleData.m_bUseUserColor = true;
			chat.ReSetStyleParam();
			sns.ForEach(delegate(SignalInfo F) { ChangeSelectLine(F); });
			ret = 1;
			try
			{
				// Command 178 is sent with false and automatic scaling is applied before capture;
				// 178 is sent with true only after a successful save.
				chat.SendCmd(178, false, null);
				chat.SendCmd(111, Display.SCALE_TYPE.SCALE_TYPE_AUTO, null);
				string picFileName = Path.Combine(temp, guid + ".bmp");
				ObdeVio.Utility.CreateFileFromConfig(TEMPLATEFILEPATH, m_FileName);
				MSOffice.MSWord.Create();
				if (!string.IsNullOrEmpty(excaption))
				{
					MSOffice.MSWord.SetCaption(excaption, 12);
				}
				foreach (Signal signal in m_Signals)
				{
					// The signal is selected for the capture, and the same call is repeated right
					// after the bitmap is saved.
					ChangeSelectLine(signal.GetSerialNumber(), runSN);
					baseControl.ExportImage.Save(picFileName);
					ChangeSelectLine(signal.GetSerialNumber(), runSN);
					MSOffice.MSWord.AddParagraph(signal.GetName(), 12);
					MSOffice.MSWord.MoveDown();
					MSOffice.MSWord.AddPicture(picFileName);
					File.Delete(picFileName);
					// The reference comparison with the last signal skips the page break after the
					// final picture, e.g. three signals give two page breaks.
					if (signal == m_Signals[m_Signals.Count - 1]) continue;
					MSOffice.MSWord.StartNewPage();
				}
				MSOffice.MSWord.Save(m_FileName);
				// Result becomes 0 only after Word has saved the file; any exception leaves 1 and
				// the file is deleted.
				ret = 0;
				chat.SendCmd(178, true, null);
			}
			catch
			{
				ret = 1;
			}
			finally
			{
				MSOffice.MSWord.Dispose();
				chat.SetStyleParam(spCurrent);
				chat.ReSetStyleParam();
				MiddleData.m_bUseUserColor = useUserColor;
				sns.ForEach(delegate(SignalInfo F) { ChangeSelectLine(F); });
				if (ret != 0) File.Delete(m_FileName);
			}
			return ret;
		}


        /// <summary>
        /// 保存所有数据到一个Word文档中
        /// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        private int FilesSaveAsWord()
        {
            // All signals are selected together for one shared view; the same loop repeats after
            // the merge.
            m_Signals.ForEach(delegate(Signal F) { ChangeSelectLine(F.GetSerialNumber(), runSN); });
            string signalSNString = "";
            // Names are joined by commas, e.g. A, B, C gives caption "Title (A,B,C)".
            for (int i = 0; i < m_Signals.Count; i++)
            {
                signalSNString += m_Signals[i].GetName();
                if (i == m_Signals.Count - 1) continue;
                signalSNString += ",";
            }
            caption = string.Format("{0} ({1})", title, signalSNString);
            fn = Path.Combine(temp, guid + ext);
            if (isWd03)
            {
                // In image mode, command 100 is sent with true around the bitmap capture and with
                // false after it.
                chat.SendCmd(100, true, null);
                SaveBmp(caption, Path.Combine(temp, guid + ".bmp"), fn);
                chat.SendCmd(100, false, null);
            }                
            else
            {
                chat.SendCmd(561, false, null);
                doc = ObdeVio.Utility.NewXmlDoc("Chat", out root);
                Display.ReplaceOnlineSignalInfo replaceSignalInfo = new Display.ReplaceOnlineSignalInfo();
                // Fills root, which SaveActiveX then embeds together with prjParam.
                chat.SaveLayOut(root, replaceSignalInfo, true, true);
                SaveActiveX(caption, fn, "");
            }
            // Only one temp document exists here, so Merge gets the bare guid.
            MSOffice.MSWord.Merge(m_FileName, new string[] { guid });
            m_Signals.ForEach(delegate(Signal F) { ChangeSelectLine(F.GetSerialNumber(), runSN); });
            return 0;
        }

        /// <summary>
        /// 保存单个文件到Word中
        /// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        private int FileSaveAsWord()
        {
            // 3D, XY and Model charts export one signal per document.
            if (isTXYSW3D && m_SignalCount > 1)
            {
                FenbeVel.WpfUtil.WinMsgBox(4072, FenbeVel.DHMsgBoxIcon.Error);
                return -1;
            }
            if (m_ChatShortName == "ThreeD" && m_Signals[0].GetSerialNumber() != sns[0].SerialNumber)
            {
                FenbeVel.WpfUtil.WinMsgBox(4073, FenbeVel.DHMsgBoxIcon.Error);
                return -1;
            }
            // For XYRecorder the selected signal must be one of the chart's first two signals.
            if (m_ChatShortName == "XYRecorder" && m_Signals[0].GetSerialNumber() != sns[0].SerialNumber && m_Signals[0].GetSerialNumber() != sns[1].SerialNumber)
            {
                FenbeVel.WpfUtil.WinMsgBox(4073, FenbeVel.DHMsgBoxIcon.Error);
                return -1;
            }
            string dataFileName = "";
            // Integer progress step, e.g. 3 signals give 33 per signal and 99 in total.
            int percent = 100 / m_SignalCount;
				
			StartProcessBar();
            chat.SendCmd(561, true, null);

			foreach (Signal s in m_Signals)
			{
				if (!isTXYSW3D)
				{
					ChangeSelectLine(s.GetSerialNumber(), runSN);
				}
				// A fresh document per signal keeps root limited to the current signal's layout.
				doc = ObdeVio.Utility.NewXmlDoc("Chat", out root);
				if (!isWd03)
				{
					Display.ReplaceOnlineSignalInfo replaceSignalInfo = new Display.ReplaceOnlineSignalInfo();
					chat.SaveLayOut(root, replaceSignalInfo, !isBigData, true);
				}
				if (isBigData)
				{
					// Each signal gets its own data file named by a new GUID in N format, which
					// has no hyphens; outside big-data mode dataFileName stays empty.
					Guid g = Guid.NewGuid();
					dataFileName = Path.Combine(bdPath, g.ToString("N") + ".dhdat");
					chat.SaveWordData(dataFileName);
				}
				if (m_ChatShortName == "XYRecorder")
				{
					if (isWd03)
					{
						caption = title;
					}
					else
					{
						// The caption names the X and Y signals read from the saved layout, e.g.
						// "Title (Speed, Torque)".
						caption = string.Format("{0} ({1}, {2})", title,
							root.SelectSingleNode("descendant::AxisDataCondition[@AxisType='X']/SignalName").InnerText,
							root.SelectSingleNode("descendant::AxisDataCondition[@AxisType='Y']/SignalName").InnerText);
					}
				}
				else if (m_ChatShortName == "Model")
				{
					caption = title;
					Guid nf = Guid.NewGuid();
					string modelFileName = Path.Combine(bdPath, nf.ToString("N") + ".dhm3d");
					XmlNode xmlNode = root.SelectSingleNode("descendant::ModelFileName");
					// The model file is copied beside the output under a new name, and the layout
					// is pointed at the copy before it is embedded.
					File.Copy(xmlNode.InnerText, modelFileName);
					xmlNode.InnerText = modelFileName;  
				}
				else
				{
					caption = string.Format("{0} ({1})", title, s.GetName());
				}
				// CheckFilePath is applied here, to the bmp name and to the names passed to Merge
				// below.
				fn = Path.Combine(temp, guid + CheckFilePath(s.GetName()) + ext);
				if (isWd03)
				{
					SaveBmp(caption, Path.Combine(temp, guid + CheckFilePath(s.GetName()) + ".bmp"), fn);
				}
				else
				{
					SaveActiveX(caption, fn, dataFileName);
				}
				if (!isTXYSW3D)
				{
					ChangeSelectLine(s.GetSerialNumber(), runSN);
				}
				// Progress advances after each signal's temp document is written.
				DisplayProcessBar(percent, caption);
				// A cancel returns 4 after the current file is written; the caller then deletes
				// the output.
				if (m_IsExportCanceled) return 4;
			}
			if (isTXYSW3D)
			{
				// Only the first signal's file is merged, since more than one signal was refused
				// above.
				MSOffice.MSWord.Merge(m_FileName, new string[] { guid + CheckFilePath(m_Signals[0].GetName()) });
			}
			else
			{
				MSOffice.MSWord.Merge(m_FileName, m_Signals.Select(F => guid + CheckFilePath(F.GetName())).ToArray());
			}
            return 0;
        }

        /// <summary>
        /// 保存图片到Word exe中
        /// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveBmp(string caption, string picFileName, string fileName)
        {
            // The capture happens before the Word document is created, so the chart is back in its
            // normal state while Word is in use.
            chat.SendCmd(178, false, null);
            chat.SendCmd(111, Display.SCALE_TYPE.SCALE_TYPE_AUTO, null);
            baseControl.ExportImage.Save(picFileName);
            chat.SendCmd(178, true, null);
            MSOffice.MSWord.Create();
            if (!string.IsNullOrEmpty(excaption))
            {
                // The run-name caption, when present, comes before the chart caption.
                MSOffice.MSWord.SetCaption(excaption, 12);
            }
            MSOffice.MSWord.SetCaption(caption, 12);
            MSOffice.MSWord.AddPicture(picFileName);
            MSOffice.MSWord.Save(fileName);
            // The bitmap is deleted only after Word has saved the document.
            File.Delete(picFileName);
        }

        /// <summary>
        /// 保存数据到ActiveX Office控件中
        /// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveActiveX(string caption, string fileName, string dataFileName)
        {
            MSOffice.MSWord.Create();
            if (!string.IsNullOrEmpty(excaption))
            {
                MSOffice.MSWord.SetCaption(excaption, 12);
            }
            MSOffice.MSWord.SetCaption(caption, 12);
            // The payload joins the chart layout XML and the project parameters in one JALNETEC
            // element. Both halves are read back from the embedded object.
            string chatTest = string.Format("<JALNETEC>{0}{1}</JALNETEC>", root.InnerXml, prjParam);
            // In big-data mode the data file path goes with the object; otherwise it is empty.
            MSOffice.MSWord.AddOLE(progID, chatTest, dataFileName, isBigData);
            MSOffice.MSWord.Save(fileName);

        }

        /// <summary>
        /// 改变波形选择的那条线
        /// </summary>
        private void ChangeSelectLine(string signalSN, string runSN)
        {
            // Selection is never changed for XYRecorder, so both overloads do nothing there.
            if ((m_ChatShortName == "XYRecorder")) return;
            SignalInfo si = new SignalInfo(null);
            si.RunSerialNumber = runSN;
            si.SerialNumber = signalSN;
            // The signal type comes from the first exported signal, whatever signalSN is passed.
            si.SignalType = m_Signals[0].GetSignalType();
            baseControl.ChangeSelectLine(si);
            baseControl.GetSelectSignal();
        }

        /// <summary>
        /// 改变波形选择的那条线
        /// </summary>
        private void ChangeSelectLine(SignalInfo signalSN)
        {
            if ((m_ChatShortName == "XYRecorder")) return;
            baseControl.ChangeSelectLine(signalSN);
            baseControl.GetSelectSignal();
        }

        /// <summary>
        /// 获得工程参数
        /// </summary>
        private string GetProjectChatParam()
        {
            StringBuilder duSB = new StringBuilder();
            StringBuilder prjsb = new StringBuilder();
            // The boolean prints as True or False, e.g. a non-project chart gives
            // "<Project><IsProjectChat>False</IsProjectChat></Project>".
            duSB.AppendFormat("<Project><IsProjectChat>{0}</IsProjectChat>"
                , baseControl.IsProjectChat);
            if (baseControl.IsProjectChat)
            {
                prjsb.Append("<Params><Param>");
                // Each child control adds a DLL element with its assembly's file name, e.g.
                // "C:\bin\Foo.dll" gives "<DLL>Foo.dll</DLL>", and adds its ToString text to the
                // Param element.
                for (int j = 0; j < baseControl.Controls.Count; j++)
				{
					string s = baseControl.Controls[j].GetType().Assembly.Location;
					duSB.AppendFormat("<DLL>{0}</DLL>", s.Substring(s.LastIndexOf("\\") + 1));
					prjsb.Append(baseControl.Controls[j].ToString());
				}
                prjsb.Append("</Param></Params>");
            }
            // The Params block goes after all DLL elements because it is built separately and
            // appended last.
            duSB.AppendFormat("{0}</Project>", prjsb.ToString());
            return duSB.ToString();

        }
    }
}
