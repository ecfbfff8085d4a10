/*
 * Drives one hidden Word instance through COM to build, fill, merge and save documents. Every
 * method shares two static fields, the application and the current document. Create or Open must
 * run before any method that touches the document, and Dispose afterwards quits Word and releases
 * both COM objects. The report builders each follow the same sequence: create or open a document,
 * write content, call Save, and end in a finally block that calls Dispose. Save also closes the
 * document it writes, so the document field must be reopened before any further use. Several
 * public methods log exceptions rather than rethrow them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Drawing;
using Microsoft.Office.Interop.Word;
using ObdeVio;

namespace MSOffice
{
    public partial class MSWord
    {
        /// <summary>
        /// Word应用程序对象
        /// </summary>
        private static Microsoft.Office.Interop.Word._Application app = null;
        /// <summary>
        /// Word文档
        /// </summary>
        private static Microsoft.Office.Interop.Word._Document doc;
        /// <summary>
        /// object类型空引用
        /// </summary>
        private static object mis = Type.Missing;
        /// <summary>
        /// 创建文档
        /// </summary>
        public static void Create()
        {
            //没有应用程序则实例程序并隐藏
            if (app == null)
            {
                // One application object is reused across calls; it is only built when the static
                // field is null, which is the case at first use and after Dispose.
                app = new Microsoft.Office.Interop.Word.Application();
                app.Visible = false;
                // Alerts are switched off so that no prompt can wait for input on an instance that
                // nobody can see.
                app.DisplayAlerts = WdAlertLevel.wdAlertsNone;
            }

            //新建文档，并以100%的大小显示
            doc = app.Documents.Add(ref mis, ref mis, ref mis, ref mis);
            // The doc field is overwritten on every call, so an earlier document stays open in
            // app.Documents until something closes it.
            doc.ActiveWindow.ActivePane.View.Zoom.Percentage = 100;
        }

        /// <summary>
        /// 设置纸张
        /// </summary>
        public static int PaperSize
        {
            // Write-only: the int is cast straight to WdPaperSize, so callers must pass a value of
            // that enum.
            set
            {
                // With no current document the value is dropped silently instead of throwing.
                if (doc != null)
                    doc.PageSetup.PaperSize = (WdPaperSize)value;
            }
        }

        /// <summary>
        /// 设置纸张方向
        /// </summary>
        public static int PaperOrientation
        {
            // Write-only: the int is cast to WdOrientation, so it must be a value of that enum.
            set
            {
                if (doc != null)
                    doc.PageSetup.Orientation = (WdOrientation)value;
            }
        }

        /// <summary>
        /// 关闭应用程序
        /// </summary>
        public static void Dispose()
        {
            //关闭应用程序
            if (app != null)
            {
                // Word is told to quit before the COM references are released, so the process can
                // end once the last reference goes.
                app.Quit(ref mis, ref mis, ref mis);
                Marshal.FinalReleaseComObject(doc);
                Marshal.FinalReleaseComObject(app);
            }

            //释放文档与应用程序空间
            app = null;
            // Clearing both fields makes the next Create or Open start a fresh Word instance
            // instead of reusing the one that quit.
            doc = null;
        }

        /// <summary>
        /// 加入标题
        /// </summary>
        /// <param name="caption">标题</param>
        /// <param name="fontSize">字体大小</param>
        public static void SetCaption(string caption, int fontSize = 12)
        {
            //添加标题段落对象
            Microsoft.Office.Interop.Word.Paragraph para = doc.Paragraphs.Add(ref mis);
            //设置标题格式
            para.Range.Bold = 1;
            // Bold and size are set on the new paragraph's range before the text is written into
            // it.
            para.Range.Font.Size = fontSize;
            //设置标题内容
            para.Range.Text = caption;
            // Alignment is applied after the text so that it lands on the paragraph now holding
            // the caption.
            para.Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
            //换行
            para.Range.InsertParagraphAfter();
            // InsertParagraphAfter above leaves an empty paragraph after the caption, so later
            // content starts on its own line.
            para = null;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="fileName">文件名</param>
        public static void Save(string fileName)
        {
            //另存为
            object objFileName = fileName;
            // The default format is the one Word uses for a normal save; the file extension in
            // fileName is not checked against it.
            object objFormat = WdSaveFormat.wdFormatDocumentDefault;
            // SaveAs takes sixteen by-ref arguments; every one after the format is Type.Missing,
            // so Word's defaults apply. The document is closed right after, which leaves doc
            // pointing at a closed document.
            doc.SaveAs(ref objFileName, ref objFormat, ref mis, ref mis, ref mis, ref mis, ref mis,
                ref mis, ref mis, ref mis, ref mis, ref mis, ref mis, ref mis, ref mis, ref mis);
            //关闭文档
            doc.Close(ref mis, ref mis, ref mis);
        }

        /// <summary>
        /// 文件合并
        /// </summary>
        /// <param name="fileName">合并要保存的文件名</param>
        /// <param name="fns">被合并的文件名数组</param>
        public static void Merge(string fileName, string[] fns)
        {
            //打开文档
            Create();
            // fileName serves both as the base document that is opened and as the path the merged
            // result is saved to, so the original file is overwritten.
            object srcFileName = fileName;
            doc = app.Documents.Open(ref srcFileName, ref mis, ref mis, ref mis, ref mis, ref mis,
                ref mis, ref mis, ref mis, ref mis, ref mis, ref mis, ref mis, ref mis, ref mis, ref mis);

            //合并
            string dir = Path.GetTempPath();
            // Each entry in fns is a bare name in the temp folder plus this extension. For
            // example, fileName "out.docx" with fns {"a","b"} reads a.docx and then b.docx from
            // the temp path.
            string ext = Path.GetExtension(fileName);
            for (int i = 0; i < fns.Length; i++)
            {
                //合并到文档结尾
                object collapse = WdCollapseDirection.wdCollapseEnd;
                // Collapsing the selection to its end makes every insert append after the content
                // already there, which keeps the files in array order.
                app.Selection.Collapse(ref collapse);
                //合并子文档
                object fileRange = mis;
                object confirmConversions = false;
                object link = false;
                object attachment = false;
                // With confirmConversions, link and attachment all false, the file's content is
                // embedded directly instead of being linked or attached.
                app.Selection.InsertFile(Path.Combine(dir, fns[i] + ext), ref fileRange, ref confirmConversions, ref link, ref attachment);
                //除最后一个文件外都加入分页符
                if (i < fns.Length - 1) app.Selection.InsertNewPage();
            }

            //保存、关闭所有文档
            Save(fileName);
            // Closes whatever is still open, including the blank document that Create added before
            // Open replaced doc.
            foreach (_Document docTmp in app.Documents)
                docTmp.Close(ref mis, ref mis, ref mis);

            //删除临时文件
            foreach (string fsTmp in fns)
                File.Delete(Path.Combine(dir, fsTmp + ext));

        }

        /// <summary>
        /// 复制ActiveX控件
        /// </summary>
        /// <param name="classType">控件类型</param>
        /// <param name="xml">序列化数据</param>
        /// <param name="fileName">加入后保存的文件名</param>
        /// <param name="isBigData">是否大数据模式</param>
        public static void CopyActiveX(string classType, string xml, string fileName, bool isBigData)
        {
            // Builds a throwaway document containing the control and leaves its whole content on
            // the clipboard. Nothing is returned; failures are only logged.
            try
            {
                //将ActiveX控件加入文档
                Create();
                // fileName is handed to AddOLE here; after that the variable is reused for the
                // temp path.
                AddOLE(classType, xml, fileName, isBigData);

                //临时保存文件
                fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".docx");
                // Save closes the document it writes, which is why the temp file is opened again
                // below.
                Save(fileName);

                //打开文档
                object objFileName = fileName;
                // Reopening makes the temp document active, so the Selection calls below act on
                // it.
                doc = app.Documents.Open(ref objFileName, ref mis, ref mis, ref mis, ref mis, ref mis,
                    ref mis, ref mis, ref mis, ref mis, ref mis, ref mis, ref mis, ref mis, ref mis, ref mis);
                //复制内容
                app.Selection.WholeStory();
                // The clipboard keeps the copied content after the document is closed and its file
                // deleted.
                app.Selection.Copy();

                //关闭文档、删除临时文件
                doc.Close(ref mis, ref mis, ref mis);
                File.Delete(fileName);
            }
            catch (Exception ex)
            {
                Utility.WriteLog(string.Format("Copy ActiveX Error\t{0}\r\n{1}\r\n", ex.Message, ex.StackTrace), Utility.LogLevel.Error);
            }
            finally
            {
                // Runs on success and on failure, so Word never outlives this call.
                Dispose();
            }
        }

        /// <summary>
        /// 生成平衡领导报告
        /// </summary>
        /// <param name="fileName">合并要保存的文件名</param>
        /// <param name="headers">表头文本列表</param>
        /// <param name="data">表格数据列表</param>
        /// <param name="imgs">图片列表</param>
        public static void BalancerReport(string fileName, StrList headers, StrList data, List<Bitmap> imgs)
        {
            // Fills a template in place: fileName is opened, its single table and picture area are
            // filled, and the result is saved over the same path.
            try
            {
                // Create adds a blank document first; the Open below replaces doc, and the blank
                // one is closed in the finally block.
                Create();

                //打开文档
                object srcFileName = fileName;
                doc = app.Documents.Open(ref srcFileName, ref mis, ref mis, ref mis, ref mis, ref mis,
                    ref mis, ref mis, ref mis, ref mis, ref mis, ref mis, ref mis, ref mis, ref mis, ref mis);

                //加入数据
                int i = 3;
                Tables tbls = doc.Tables;
                string tmpDir = Path.GetTempPath();
                string tmpFile = "";
                // Table data is written only when the template has exactly one table; otherwise
                // the table step is skipped and only pictures are handled.
                if (tbls != null && tbls.Count == 1)
                {
                    // 只有1张表
                    Table table = tbls[1];
                    // Fifteen values with four images need five data rows, so two rows are
                    // appended to the table's end before filling.
                    if (data.Count == 15 && imgs.Count == 4)
                    {
                        //當是Rotator和active mass dynamically balancing時表格需要增加兩行
                        object index = Type.Missing;
                        table.Rows.Add(ref index);
                        index = Type.Missing;
                        table.Rows.Add(ref index);
                    }

                    for (i = 0; i < data.Count; i++)
                    {
                        // Values fill three per row, starting at row 2. For example, i=0 goes to
                        // (2,1), i=4 to (3,2) and i=14 to (6,3).
                        table.Cell(2 + i / 3, i % 3 + 1).Range.Text = data[i];
                    }
                }

                //找到图片位置
                for (i = 1; i <= doc.Paragraphs.Count; i++)
                {
                    // Searches for the first paragraph containing the localized marker text. If
                    // none matches, the loop ends with i one past the paragraph count.
                    if (doc.Paragraphs[i].Range.Text.Contains(MultiLanguage.GetText(3287)))
                    {
                        break;
                    }
                }
                // Pictures go into the paragraph just after the marker.
                i++;
                // If the marker was missing, or was the last paragraph, i is now past the end, so
                // no pictures are added.
                if (i <= doc.Paragraphs.Count)
                {
                    //加入图片
                    tmpFile = Path.Combine(tmpDir, string.Format("{0}.jpg", Guid.NewGuid()));
                    // A single temp path is reused for every image: each bitmap is written,
                    // inserted and deleted before the next one.
                    for (int j = 0; j < imgs.Count; j++)
                    {
                        imgs[j].Save(tmpFile);
                        object linkToFile = mis;
                        object saveWithDocument = mis;
                        // Link and save-with-document are left at Word's defaults, so the picture
                        // is inserted from the temp file before that file is deleted.
                        doc.Paragraphs[i].Range.InlineShapes.AddPicture(tmpFile, ref linkToFile, ref saveWithDocument, ref mis);
                        File.Delete(tmpFile);
                        // Moves the paragraph index between images. With four images and the
                        // marker at paragraph 10, they land at 11, 12, 14 and 15: +1 after j=0, +2
                        // after j=1, +1 after j=2. With two images each step is +3.
                        if (imgs.Count == 2)
                        {
                            //4pole情況兩圖片需要間隔4行
                            i += 3;
                        }
                        else if (j == 1)
                        {
                            //8pole情況兩圖片需要間隔3行
                            i += 2;
                        }
                        else
                        {
                            //7pole情況兩圖片需要間隔2行
                            i += 1;
                        }
                    }
                }

                // Overwrites the template path with the filled document.
                Save(fileName);
            }
            catch (Exception ex)
            {
                Utility.WriteLog(string.Format("Balancer Report Error\t{0}\r\n{1}\r\n", ex.Message, ex.StackTrace), Utility.LogLevel.Error);
                // Besides logging, shows the user an error box with message id 4025.
                FenbeVel.WpfUtil.WinMsgBox(4025, FenbeVel.DHMsgBoxIcon.Error);
            }
            finally
            {
                // Closes any document still open without saving, such as the blank one from Create
                // or a template left open by an exception.
                if (app != null)
                    foreach (_Document docTmp in app.Documents)
                        docTmp.Close(WdSaveOptions.wdDoNotSaveChanges, ref mis, ref mis);
                Dispose();
            }
        }

        /// <summary>
        /// 生成燃烧速率表
        /// </summary>
        /// <param name="fileName">合并要保存的文件名</param>
        /// <param name="carryCompany">承载公司</param>
        /// <param name="model">发动机型号</param>
        /// <param name="lstPress">玻璃瓶内压</param>
        /// <param name="lstTemperature">大气温度</param>
        /// <param name="lstLength">被试药柱长度</param>
        /// <param name="lstBurnTime">燃烧时间</param>
        /// <param name="lstSpeed">燃烧速率</param>
        /// <param name="lstNote">备注</param>
        /// <param name="temperature">均值测量温度</param>
        /// <param name="press">均值测量压力</param>
        /// <param name="exportTime">测试导出时间</param>
        /// <param name="note">备注</param>
        /// <param name="sendPerson">实施</param>
        /// <param name="checkPerson">审核人</param>
        /// <param name="express">玻璃瓶内压与燃烧速率关系式</param>
        /// <param name="operatePerson">操作人</param>
        /// <param name="checkTime">填写日期</param>
        /// <param name="header">表格上方标题</param>
        public static void SaveBurnSpeed(string fileName, string carryCompany, string model, List<string> lstPress, List<string> lstTemperature,
            List<string> lstLength, List<string> lstBurnTime, List<string> lstSpeed, List<string> lstNote, string temperature, string press,
            string exportTime, string note, string sendPerson, string checkPerson, string express, string operatePerson, string checkTime, string header)
        {
            // Writes a burn-rate report to a new file. Any file at fileName is deleted first, so a
            // failed run leaves no file behind.
            try
            {
                //删除上次导出文件
                if (File.Exists(fileName)) File.Delete(fileName);

                //初始化
                if (lstPress == null) lstPress = new List<string>();
                // Null lists become empty so Count works. The rows loop reads every list at each
                // index of lstPress, so each of them needs at least lstPress.Count items.
                if (lstTemperature == null) lstTemperature = new List<string>();
                if (lstLength == null) lstLength = new List<string>();
                if (lstBurnTime == null) lstBurnTime = new List<string>();
                if (lstSpeed == null) lstSpeed = new List<string>();
                if (lstNote == null) lstNote = new List<string>();

                //创建文档
                Create();

                //设置页面参数
                doc.PageSetup.PaperSize = WdPaperSize.wdPaperA4;
                doc.PageSetup.Orientation = WdOrientation.wdOrientPortrait;
                // Margins are in points; 57 pt is about 2 cm on each side.
                doc.PageSetup.TopMargin = 57;    //页边距，单位磅
                doc.PageSetup.BottomMargin = 57;
                doc.PageSetup.LeftMargin = 57;
                doc.PageSetup.RightMargin = 57;

                // These Selection settings apply to text entered afterwards, starting with the
                // header.
                app.Selection.Font.Size = 20;
                app.Selection.Font.Color = WdColor.wdColorBlack;
                app.Selection.Font.Name = "Microsoft YaHei";

                app.Selection.ParagraphFormat.LineSpacingRule = WdLineSpacing.wdLineSpaceExactly;
                app.Selection.ParagraphFormat.LineSpacing = 20; //行间距
                app.Selection.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                app.Selection.ParagraphFormat.FirstLineIndent = 30; //首行缩进
                // The header is appended to the document content, and EndKey below moves the
                // cursor past it.
                doc.Content.InsertAfter(header);
                //移动到文章末
                app.Selection.EndKey();
                // The line break creates a second line, so MoveDown can put the cursor under the
                // header for the title.
                doc.Content.InsertAfter("\r\n");
                //移动光标到标题下方
                object unit = WdUnits.wdLine;
                app.Selection.MoveDown(ref unit, ref mis, ref mis);

                //标题字体大小14，居中
                app.Selection.Font.Size = 14;
                app.Selection.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                // The localized title pattern is formatted with carryCompany as {0} and model as
                // {1}.
                string title = string.Format(MultiLanguage.GetText(21017), carryCompany, model);
                app.Selection.TypeText(title);
                //结束段落编辑
                app.Selection.EndKey();
                //下一行字体设置为12
                app.Selection.Font.Size = 12;

                //添加数据
                //数据行数最少7行，表格行数为数据行数加4，表格列数为7
                int rowcount = lstPress.Count;
                // The table always has room for at least seven data rows, even when there are
                // fewer readings.
                if (rowcount < 7)
                {
                    rowcount = 7;
                }
                // Two header rows plus two footer rows are added. With 5 readings, rowcount is 7
                // and rowNum is 11; with 10 readings, rowNum is 14.
                int rowNum = rowcount + 4;
                int colNum = 7;
                // The last two rows are the relation-formula row and the date row. Data rows 3 to
                // rowcount+2 end just above them.
                int signUserIndex = rowNum - 1;
                int timeIndex = rowNum;
                //导入数据前绘制表格
                Table table1 = doc.Tables.Add(app.Selection.Range, rowNum, colNum, ref mis, ref mis);
                table1.Cell(1, 1).Range.Text = MultiLanguage.GetText(21004);//"序号";
                table1.Cell(2, 1).Range.Text = MultiLanguage.GetText(21252);
                table1.Cell(2, 2).Range.Text = MultiLanguage.GetText(21005);//"玻璃瓶内压/Mpa";
                // The third header column's label depends on whether the header equals localized
                // text 21034.
                if (header == MultiLanguage.GetText(21034))
                {
                    table1.Cell(1, 3).Range.Text = MultiLanguage.GetText(21006);//"大气温度";
                }
                else
                {
                    table1.Cell(1, 3).Range.Text = MultiLanguage.GetText(21241);
                }
                table1.Cell(1, 4).Range.Text = MultiLanguage.GetText(21007);//"被试药柱长/mm";
                table1.Cell(1, 5).Range.Text = MultiLanguage.GetText(21008);//"燃烧时间/s";
                table1.Cell(1, 6).Range.Text = MultiLanguage.GetText(21009);//"处理烧速/mm.s";
                table1.Cell(1, 7).Range.Text = string.Format(MultiLanguage.GetText(21010),carryCompany);//"承载{0}压强曲线";
                table1.Cell(2, 7).Range.Text = string.Format(MultiLanguage.GetText(21011), model);//"发动机型号：{0}";
                // The formula appears twice: in this footer row and in cell (4,7).
                table1.Cell(signUserIndex, 1).Range.Text = MultiLanguage.GetText(21254) + "y=" + express;//"玻璃瓶内压与燃烧速率关系式：";
                table1.Cell(timeIndex, 1).Range.Text = string.Format(MultiLanguage.GetText(21012), checkTime);//"填写日期：{0}";
                table1.Cell(3, 7).Range.Text = string.Format(MultiLanguage.GetText(21013), temperature, press);//"燃烧测试平均温度：{0}\r\n燃烧测试平均压力：{1}";
                table1.Cell(4, 7).Range.Text = string.Format(MultiLanguage.GetText(21014), express);//"玻璃瓶内压与燃烧速率关系式：\r\n{0}";
                table1.Cell(5, 7).Range.Text = string.Format("{0}:{1}", MultiLanguage.GetText(21009), note);
                // Column 7's bottom three rows hold reviewer, implementer and export time. With
                // rowNum 11 these are rows 9, 10 and 11.
                table1.Cell(timeIndex - 2, 7).Range.Text = string.Format(MultiLanguage.GetText(21016), checkPerson);//"领导审核：\r\n{0}";
                table1.Cell(timeIndex - 1, 7).Range.Text = string.Format(MultiLanguage.GetText(21015), sendPerson);//"实施:\r\n{0}";
                table1.Cell(timeIndex, 7).Range.Text = exportTime;

                //设置数据
                for (int i = 0; i < lstPress.Count; i++)
                {
                    // Readings start at row 3, under the two header rows, and fill columns 1 to 6
                    // in list order.
                    int rowIndex = 3 + i;
                    table1.Cell(rowIndex, 1).Range.Text = lstPress[i];                          //玻璃瓶内压
                    table1.Cell(rowIndex, 2).Range.Text = lstTemperature[i];                    //大气温度
                    table1.Cell(rowIndex, 3).Range.Text = lstLength[i];                         //被测药柱长度
                    table1.Cell(rowIndex, 4).Range.Text = lstBurnTime[i];                       //燃烧时间
                    table1.Cell(rowIndex, 5).Range.Text = lstSpeed[i];                          //燃烧速率
                    table1.Cell(rowIndex, 6).Range.Text = lstNote[i];                           //备注
                }

                //表格居中 单元格设置为水平居中，垂直居中，行高20磅，列宽80磅
                //第一列宽度40，第二列宽40，第七列宽180
                table1.Select();
                table1.Rows.Alignment = WdRowAlignment.wdAlignRowCenter;
                app.Selection.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;//表格内水平居中
                table1.Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                app.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalCenter;//单元格垂直居中
                app.Selection.Cells.HeightRule = WdRowHeightRule.wdRowHeightExactly;//设置单元格行高
                app.Selection.Cells.Height = 20;//磅
                // Every cell is set to 80 pt first; the three column widths below then override
                // columns 1, 2 and 7, so this order must be kept.
                app.Selection.Cells.Width = 80;//宽度80磅
                table1.Columns[1].Width = 40;
                table1.Columns[2].Width = 40;
                table1.Columns[7].Width = 180;

                //绘制边框
                table1.Borders[WdBorderType.wdBorderHorizontal].Visible = true;
                table1.Borders[WdBorderType.wdBorderHorizontal].Color = WdColor.wdColorGreen;
                table1.Borders[WdBorderType.wdBorderHorizontal].LineWidth = WdLineWidth.wdLineWidth050pt;

                table1.Borders[WdBorderType.wdBorderVertical].Visible = true;
                table1.Borders[WdBorderType.wdBorderVertical].Color = WdColor.wdColorGreen;
                table1.Borders[WdBorderType.wdBorderVertical].LineWidth = WdLineWidth.wdLineWidth050pt;

                table1.Borders[WdBorderType.wdBorderLeft].Visible = true;
                table1.Borders[WdBorderType.wdBorderLeft].Color = WdColor.wdColorGreen;
                table1.Borders[WdBorderType.wdBorderLeft].LineWidth = WdLineWidth.wdLineWidth050pt;

                table1.Borders[WdBorderType.wdBorderRight].Visible = true;
                table1.Borders[WdBorderType.wdBorderRight].Color = WdColor.wdColorGreen;
                table1.Borders[WdBorderType.wdBorderRight].LineWidth = WdLineWidth.wdLineWidth050pt;

                table1.Borders[WdBorderType.wdBorderBottom].Visible = true;
                table1.Borders[WdBorderType.wdBorderBottom].Color = WdColor.wdColorGreen;
                table1.Borders[WdBorderType.wdBorderBottom].LineWidth = WdLineWidth.wdLineWidth050pt;
                // LineStyle is set after width and colour, so the double style applies to the
                // already configured bottom border.
                table1.Borders[WdBorderType.wdBorderBottom].LineStyle = WdLineStyle.wdLineStyleDouble;

                table1.Borders[WdBorderType.wdBorderTop].Visible = true;
                table1.Borders[WdBorderType.wdBorderTop].Color = WdColor.wdColorGreen;
                table1.Borders[WdBorderType.wdBorderTop].LineWidth = WdLineWidth.wdLineWidth050pt;
                table1.Borders[WdBorderType.wdBorderTop].LineStyle = WdLineStyle.wdLineStyleDouble;

                //表格单元格合并
                table1.Cell(1, 1).Merge(table1.Cell(1, 2));
                table1.Cell(1, 2).Merge(table1.Cell(2, 3));
                table1.Cell(1, 3).Merge(table1.Cell(2, 4));
                table1.Cell(1, 4).Merge(table1.Cell(2, 5));
                table1.Cell(1, 5).Merge(table1.Cell(2, 6));
                // Merges columns 1 to 6 in the two footer rows, so the formula and date each span
                // the data width.
                table1.Cell(signUserIndex, 1).Merge(table1.Cell(signUserIndex, 6));
                table1.Cell(timeIndex, 1).Merge(table1.Cell(timeIndex, 6));
                // Joins column 7 from row 5 down to row rowcount into one notes cell. With
                // rowcount 7, rows 5 to 7 merge.
                table1.Cell(5, 7).Merge(table1.Cell(rowcount, 7));

                Save(fileName);
            }
            catch (Exception ex)
            {
                // Failures are logged only; no message box is shown here.
                Utility.WriteLog(string.Format("Save Burn Speed Error\t{0}\r\n{1}\r\n", ex.Message, ex.StackTrace), Utility.LogLevel.Error);
            }
            finally
            {
                // Dispose runs even when Save fails, so Word is shut down on every path.
                Dispose();
            }
        }

        /// <summary>
        /// 设置表格边框
        /// </summary>
        /// <param name="table"></param>
        /// <param name="color"></param>
        private static void SetTableBorderAndAlignment(Table table, WdColor color)
        {
            //移动到表格
            table.Select();

            //边框
            table.Borders[WdBorderType.wdBorderHorizontal].Visible = true;
            // The colour argument applies to the inside and outside borders alike.
            table.Borders[WdBorderType.wdBorderHorizontal].Color = color;
            table.Borders[WdBorderType.wdBorderHorizontal].LineWidth = WdLineWidth.wdLineWidth050pt;

            table.Borders[WdBorderType.wdBorderVertical].Visible = true;
            table.Borders[WdBorderType.wdBorderVertical].Color = color;
            table.Borders[WdBorderType.wdBorderVertical].LineWidth = WdLineWidth.wdLineWidth050pt;

            table.Borders[WdBorderType.wdBorderLeft].Visible = true;
            table.Borders[WdBorderType.wdBorderLeft].Color = color;
            table.Borders[WdBorderType.wdBorderLeft].LineWidth = WdLineWidth.wdLineWidth050pt;

            table.Borders[WdBorderType.wdBorderRight].Visible = true;
            table.Borders[WdBorderType.wdBorderRight].Color = color;
            table.Borders[WdBorderType.wdBorderRight].LineWidth = WdLineWidth.wdLineWidth050pt;

            table.Borders[WdBorderType.wdBorderBottom].Visible = true;
            table.Borders[WdBorderType.wdBorderBottom].Color = color;
            table.Borders[WdBorderType.wdBorderBottom].LineWidth = WdLineWidth.wdLineWidth050pt;

            table.Borders[WdBorderType.wdBorderTop].Visible = true;
            table.Borders[WdBorderType.wdBorderTop].Color = color;
            table.Borders[WdBorderType.wdBorderTop].LineWidth = WdLineWidth.wdLineWidth050pt;
        }

        /// <summary>
        /// 移动光标到下一行
        /// </summary>
        public static void MoveDown()
        {
            // Moves the cursor down one line, then starts a new paragraph there, so the next text
            // goes on a fresh line.
            object unit = WdUnits.wdLine;
            object extend = mis;
            object count = mis;
            app.Selection.MoveDown(ref unit, ref extend, ref count);
            app.Selection.TypeParagraph();
        }

        #region 控制文档页面分页函数
        /// <summary>
        /// 换页操作
        /// </summary>
        public static void StartNewPage()
        {
            //从本文档末尾增加一段，并返回增加的对象
            Microsoft.Office.Interop.Word.Paragraph para = doc.Content.Paragraphs.Add(ref mis);
            //分节符：下一页
            object breakType = WdBreakType.wdSectionBreakNextPage;
            //在段落处加入分节符
            para.Range.InsertBreak(ref breakType);
        }

        #endregion


        #region 基础参数发动机信息页面输出
        /// <summary>
        /// 输出基础参数发动机信息内容
        /// </summary>
        /// <param name="fileName">存储路径</param>
        /// <param name="strDetail">生成内容</param>
        /// <returns></returns>
        public static bool SaveChannelAndAnalysisParam(string fileName, string strDetail)
        {
            // Returns true only if the caption, body and save all completed. Any exception is
            // logged, shown to the user, and reported as false.
            try
            {
                //创建文档
                Create();

                // The caption uses localized text 4098 at size 16, and the body follows at size
                // 12.
                SetCaption(MultiLanguage.GetText(4098), 16);
                MoveDown();
                AddParagraph(strDetail, 12);

                Save(fileName);

                // The finally block still runs after this return, closing documents and calling
                // Dispose.
                return true;
            }
            catch (Exception ex)
            {
                Utility.WriteLog(string.Format("SaveChannelAndAnalysisParam\t{0}\r\n{1}\r\n", ex.Message, ex.StackTrace), Utility.LogLevel.Error);
                FenbeVel.WpfUtil.WinMsgBox(4025, FenbeVel.DHMsgBoxIcon.Error);
                return false;
            }
            finally
            {
                //关闭文档
                if (app != null)
                    foreach (_Document docTmp in app.Documents)
                        docTmp.Close(WdSaveOptions.wdDoNotSaveChanges, ref mis, ref mis);
                // Documents are closed without saving first, so Quit in Dispose cannot stop to ask
                // about unsaved changes.
                Dispose();
            }
        }
        #endregion


        #region 打开现有word表格
        /// <summary>
        /// 打开word表格,外部控制图形word文件加载
        /// </summary>
        public static bool Open(string filePath)
        {
            // Unlike Create, this adds no blank document and leaves the zoom unchanged. The
            // application stays alive until the caller calls Dispose.
            bool bret = false;
            try
            {
                if (app == null)
                {
                    app = new Microsoft.Office.Interop.Word.Application();
                    app.Visible = false;
                    app.DisplayAlerts = WdAlertLevel.wdAlertsNone;
                }
                object objFileName = filePath;
                // Replaces the doc field, so the table methods below act on this file from now on.
                doc = app.Documents.Open(ref objFileName, ref mis, ref mis, ref mis, ref mis, ref mis, ref mis, ref mis,
                   ref mis, ref mis, ref mis, ref mis, ref mis, ref mis, ref mis, ref mis);
                bret = true;
            }
            catch
            {
                // Any failure returns false without logging. An application created above stays
                // running.
                bret = false;
            }

            return bret;
        }

        #endregion
        /// <summary>
        /// 设置通道配置表中一些特殊列的格式
        /// </summary>
        /// <param name="table1"></param>
        /// <param name="extraStyle"></param>
        /// <param name="rowIdx"></param>
        /// <param name="colIdx"></param>
        private static void SetExtraStyle(Table table1, int extraStyle, int rowIdx, int colIdx)
        {
            // Only style 1 does anything; every other value leaves the table unchanged.
            switch (extraStyle)
            {
                case 1:
                    //设置“设备名称” 、“通道名称”的宽度
                    table1.Cell(rowIdx, 1).Width = 70;//磅
                    table1.Cell(rowIdx, 2).Width = 50;//磅
                    break;
            }
        }

        #region Word表格操作
        /// <summary>
        /// 单元格融合
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        /// <param name="mergeRowIndex"></param>
        /// <param name="mergeColIndex"></param>
        /// <param name="bLeft"></param>
        /// <param name="tableIndex"></param>
        public static void MergeCell(int rowIndex, int colIndex, int mergeRowIndex, int mergeColIndex, bool bLeft = false, int tableIndex = 1)
        {
            try
            {                
                // Word's table collection is 1-based, so the default of 1 means the document's
                // first table.
                Table table = doc.Tables[tableIndex];
                table.Cell(rowIndex, colIndex).Merge(table.Cell(mergeRowIndex, mergeColIndex));
                // Merge keeps the first cell's coordinates, so the alignment applies to the merged
                // cell.
                if (bLeft) table.Cell(rowIndex, colIndex).Range.ParagraphFormat.Alignment =  WdParagraphAlignment.wdAlignParagraphLeft;
            }
            catch(Exception ex)
            {
                // Errors, such as an index that does not exist, are logged and swallowed.
                Utility.WriteLog(ex.Message + "\r\n" + ex.StackTrace, Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// 添加单元格内容
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        /// <param name="val"></param>
        /// <param name="fontSize"></param>
        /// <param name="tableIndex"></param>
        public static void AddTableCellValue(int rowIndex, int colIndex, string val, float fontSize = 7.5f, int tableIndex = 1)
        {
            try
            {                
                // The table and cell indexes are 1-based Word indexes.
                Table table = doc.Tables[tableIndex];
                table.Cell(rowIndex, colIndex).Range.Text = val;
                // The font size is applied after the text, so it covers the value just written.
                // The default is 7.5 pt.
                table.Cell(rowIndex, colIndex).Range.Font.Size = fontSize;
            }
            catch (Exception ex)
            {
                // Failures are logged and the call returns normally, so callers cannot tell a cell
                // was not written.
                Utility.WriteLog(ex.Message + "\r\n" + ex.StackTrace, Utility.LogLevel.Error);
            }           
        }

        #endregion
    }
}
