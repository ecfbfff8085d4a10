/*
 * Holds the settings for a voltage nonlinear demarcation run: input mode, sweep upper limit, scope
 * and two display precisions. They are read from and written to an XmlNode under matching keys,
 * and written out as a two-row block in an Excel report.
 */
using DH.Xml;
namespace DORVAREN.Demarcate.VoltageNonlinear
{
using OfficeReport.Excel;
using System.Drawing;
using System.Xml;

/// <summary>
/// 电压非线性标定参数
/// </summary>
internal class NonlinearParameter : ADemarcateDeviceParameter
{
	/// <summary>
	/// Defaults of 2 and 3 match the fallbacks in FromXmlNode, so a fresh object and one loaded
	/// from XML without these keys behave the same.
	/// </summary>
	public NonlinearParameter()
		: base()
	{
		this.ResultPrecision = 2;
		this.ErrorPrecision = 3;
	}

	/// <summary>
	/// 获取或设置输入方式
	/// </summary>
	public string InputMode
	{
		get;
		set;
	}

	/// <summary>
	/// 获取或设置扫频上限
	/// </summary>
	public string UpperFreq
	{
		get;
		set;
	}

	/// <summary>
	/// 获取或设置标定范围
	/// </summary>
	public string Scope
	{
		get;
		set;
	}

	/// <summary>
	/// 获取或设置结果精度
	/// </summary>
	public int ResultPrecision
	{
		get;
		set;
	}

	/// <summary>
	/// 获取或设置误差精度
	/// </summary>
	public int ErrorPrecision
	{
		get;
		set;
	}

	///<summary>
	///从指定的 XmlNode 读取参数
	///</summary>
	///<param name="node">XmlNode 结点</param>
	public override void FromXmlNode(XmlNode node)
	{
		base.FromXmlNode(node);
		this.InputMode = node.ReadString("InputMode", "");
		this.UpperFreq = node.ReadString("UpperFreq", "");
		// Scope uses the key "DemarcatingScope", and FillXmlNode writes that same key; renaming
		// either side breaks the round trip.
		this.Scope = node.ReadString("DemarcatingScope", "");

		this.ResultPrecision = node.ReadInt32("ResultPrecision", 2);
		this.ErrorPrecision = node.ReadInt32("ErrorPrecision", 3);
	}

	/// <summary>
	/// 写 Xml 结点
	/// </summary>
	public override void FillXmlNode(ref XmlNode node)
	{
		// The base call runs first and writes the inherited fields before the ones below.
		base.FillXmlNode(ref node);
		node.WriteValue("InputMode", InputMode);
		node.WriteValue("UpperFreq", this.UpperFreq);
		node.WriteValue("DemarcatingScope", Scope);

		node.WriteValue("ResultPrecision", this.ResultPrecision);
		node.WriteValue("ErrorPrecision", this.ErrorPrecision);
	}

	#region 保存到 EXCEL

	/// <summary>
	/// 导出通道参数到excel中
	/// </summary>
	/// <param name="excelFile">导出文件</param>
	/// <param name="sheetName">工作表名称</param>
	/// <param name="nRowIndex">起始行</param>
	public override void SaveExcel(DemarcateExport excelFile, string sheetName, ref int nRowIndex)
	{
		// Each cell merges a pair of columns, 1-2 through 7-8, holding a language-table label
		// followed by its value; the cell at 5-6 has a label only.
		excelFile.AddMergeCellValue(nRowIndex, 1, nRowIndex, 2, ObdeVio.MultiLanguage.GetText(35459) + DemarcateEnv.Instance.ToFrequenceString(this.SampleFrequency));
		excelFile.AddMergeCellValue(nRowIndex, 3, nRowIndex, 4, ObdeVio.MultiLanguage.GetText(35460) + this.GetStrSampleMode());
		excelFile.AddMergeCellValue(nRowIndex, 5, nRowIndex, 6, ObdeVio.MultiLanguage.GetText(35621));
		excelFile.AddMergeCellValue(nRowIndex, 7, nRowIndex, 8, ObdeVio.MultiLanguage.GetText(35462) + this.InputMode);

		nRowIndex++;

		excelFile.AddMergeCellValue(nRowIndex, 1, nRowIndex, 2, ObdeVio.MultiLanguage.GetText(35466) + this.UpperFreq);
		excelFile.AddMergeCellValue(nRowIndex, 3, nRowIndex, 4, ObdeVio.MultiLanguage.GetText(35622) + this.Scope);

		// Starting at row 10, the two rows are 10 and 11, and nRowIndex leaves at 13, so one blank
		// row follows the block.
		nRowIndex += 2;

		// nRowIndex - 3 and nRowIndex - 2 point back at the two rows just written, 10 and 11 in
		// that example.
		excelFile.SetFontStyle(nRowIndex - 3, 1, HorizontalAlignment.Center, VerAlignment.Middle, nRowIndex - 2, 10, Color.Black.ToArgb(), 10, "宋体", false, true);
	}
	#endregion
}
}
