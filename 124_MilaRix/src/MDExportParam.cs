/*
 * Holds the settings for exporting measurement data (output format, model, channel choice, which
 * data sets to save, their file names, value range, ASCII separator, Excel layout and export
 * folder) and keeps them in an XML file under the global parameter folder. The constructor fills
 * in defaults, makes sure an export folder exists, and then, if the file yields an "ExportParam"
 * node, passes it to Load. Load hands each child element to SetValue by element name and then
 * checks the export folder again. Save writes one child element per setting, and Dispose rebuilds
 * the whole file through Save. The string constants are the element names shared by Save and
 * SetValue, so both sides must use the same names for a setting to survive a save and load.
 */
namespace MilaRix
{
  using System;
  using System.IO;
  using System.Xml;
  using System.Collections.Generic;
  using ObdeVio;
  using Algorithm;
  using ViewControl;
  using ExtFun = ObdeVio.ExtFun;
  public class MDExportParam : NotifyPropertyChanged
  {
    /// <summary>
    /// Built once per instance from the global root folder; the constructor reads from this path
    /// and Dispose writes to it, so both use the same file.
    /// </summary>
    private string ValrolorExportParamPath = System.IO.Path.Combine(ValrolorGlobal.ValrolorParamSaveRootFolder, "MDExportParam.xml");

    /// <summary>
    /// Order matters: defaults are set first, then the folder check, then Load, so stored values
    /// override the defaults and a stored folder that no longer exists falls back to the Exports
    /// folder.
    /// </summary>
    public MDExportParam()
    {

      // 1 is EXPORT_TYPE_ASCII; assigning through the property raises a change notification even
      // during construction.
      OutputType = 1;
      OutputModel = 0;
      OutputChannel = 0;
      
      // The lists must exist before Load runs, because SetValue appends to them rather than
      // replacing them.
      m_RightTestSerial = new List<string>();
      m_RightChannellstName = new List<string>();
      this.m_DefaultExportDir = "";

      // Localized default names; SetValue replaces them when the file holds the matching elements.
      ValrolorStoredDataFileName = MultiLanguage.GetText(38133);
      ValrolorSnapshotDataFileName = MultiLanguage.GetText(38134);
      ValrolorStrainSurveyDataFileName = MultiLanguage.GetText(38135);

      HandStoredDataFileName = MultiLanguage.GetText(38160);
      HandSnapshotDataFileName = MultiLanguage.GetText(38161);
      HandStrainSurveyDataFileName = MultiLanguage.GetText(38162);
      FastDataFileName = MultiLanguage.GetText(38147);

      m_ValuesCount = 0;
      m_StartIndex = 0;
      ASCIISeparatorType = SeparatorType.Separator_TAB;

      m_DataStartColumnOrRowIndex = 5;

      // m_CreateExportDir is still null here, and Directory.Exists(null) is false, so both folder
      // fields become the Exports subfolder of Utility.BaseDir.
      CheckAndSetDefaultExportDir();

      OutputResult = "";
      
      DigitalCount = 3;

      // The default server comment is a localized text with the application version inserted into
      // it.
      m_MDServerComment = string.Format(MultiLanguage.GetText(38176), ViewUtil.GetVersion());

      // When no node is returned, the object keeps the defaults set above.
      XmlNode node = Utility.GetXmlNode(ValrolorExportParamPath, "ExportParam");
      if (node != null)
        Load(node);
    }

    #region Variables
    /// <summary>
    /// Element names for the XML file; SetValue matches them exactly, case included, so renaming
    /// one leaves older files unreadable for that setting.
    /// </summary>
    protected const string DEFAULTEXPORTDIR = "DefaultExportDir";
    protected const string OUTPUTTYPE = "OutputType";
    protected const string OUTPUTMODEL = "OutputModel";
    protected const string OUTPUTCHANNEL = "OutputChannel";
    protected const string ISSAVEMOOGSTOREDDATA = "IsSaveValrolorStoredData";
    protected const string ISSAVEMOOGSNAPSHOTDATA = "IsSaveValrolorSnapshotData";
    protected const string ISSAVEMOOGSTRAINSURVEYDATA = "IsSaveValrolorStrainSurveyData";
    protected const string ISSAVEHANDSTOREDDATA = "IsSaveHandStoredData";
    protected const string ISSAVEHANDSNAPSHOTDATA = "IsSaveHandSnapshotData";
    protected const string ISSAVEHANDSTRAINSURVEYDATA = "IsSaveHandStrainSurveyData";
    protected const string ISSAVEFASTDATA = "IsSaveFastData";
    protected const string ISUSEMDFILENAMES = "IsUseMDFileNames";
    protected const string MDSERVERCOMMENT = "MDServerComment";
    protected const string ISUSEMDCOMMENTSERVER = "IsUseMDServerComment";
    protected const string ISEXPORTSELECTEDRANGE = "IsExportSelectedRange";
    protected const string XML_MOOGSTOREDDATAFILENAME = "ValrolorStoredDataFileName";
    protected const string XML_MOOGSNAPSHOTDATAFILENAME = "ValrolorSnapshotDataFileName";
    protected const string XML_MOOGSTRAINSERVEYDATAFILENAME = "ValrolorStrainSurveyDataFileName";
    protected const string XML_HANDSTOREDDATAFILENAME = "HandStoredDataFileName";
    protected const string XML_HANDSNAPSHOTDATAFILENAME = "HandSnapshotDataFileName";
    protected const string XML_HANDSTRAINSERVEYDATAFILENAME = "HandStrainSurveyDataFileName";
    protected const string XML_FASTDATAFILENAME = "FastDataFileName";
    private const string XML_STARTINDEX = "StartIndex";
    private const string XML_VALUESCOUNT = "ValuesCount";
    private const string XML_ASCIISEPARATORTYPE = "ASCIISeparatorType";
    private const string XML_ISEXCELCHANNELSINTOROWS = "IsExcelChannelsIntoRows";
    private const string XML_ISEXCELINCLUDECHANNELINFORMATION = "IsExcelIncludeChannelInformation";
    private const string XML_DATASTARTCOLUMNORROWINDEX = "DataStartColumnOrRowIndex";
    private const string XML_RIGHTTESTNAME = "m_RightTestSerial";
    private const string XML_RIGHTCHANNELLSTNAME = "m_RightChannellstName";
    private const string XML_CREATEEXPORTDIR = "CreateExportDir";


    /// <summary>
    /// Subfolder name under Utility.BaseDir used as the fallback export folder.
    /// </summary>
    public const string DEFAULT_EXPORTDIR = "Exports";
    /// <summary>
    /// Allowed values of OutputType, matching the ExportType enum below.
    /// </summary>
    public const int EXPORT_TYPE_EXCEL = 0;
    public const int EXPORT_TYPE_ASCII = 1;
    public const int EXPORT_TYPE_CSV = 2;

    /// <summary>
    /// Allowed values of OutputModel.
    /// </summary>
    public const int EXPORT_MODEL_PROJECT = 0;
    public const int EXPORT_MODEL_TEST = 1;
    
    /// <summary>
    /// Allowed values of OutputChannel: export every channel or only a channel list.
    /// </summary>
    public const int EXPORT_ALLCHANNELS = 0;
    public const int EXPORT_CHANNELLIST = 1;
    /// <summary>
    /// m_DefaultExportDir is the folder after checking; m_CreateExportDir is the candidate that
    /// CheckAndSetDefaultExportDir tests, and after a successful check the two are equal.
    /// </summary>
    protected string m_DefaultExportDir;
    protected string m_CreateExportDir;
    public string DefaultExportDir
    {
      get { return m_DefaultExportDir; }
      // Normalizes the value through SystemGlobalOption.GetDir and sets both fields, but raises no
      // change notification.
      set
      {
        string dir = Algorithm.SystemGlobalOption.GetDir(value);
        m_DefaultExportDir = dir;
        m_CreateExportDir = dir;
      }
    }

    public string CreateExportDir
    {
      get { return m_CreateExportDir; }
      // Changes only the candidate folder and raises the notification; DefaultExportDir follows
      // only after the next CheckAndSetDefaultExportDir, and only if the folder exists.
      set
      {
        string dir = Algorithm.SystemGlobalOption.GetDir(value);
        m_CreateExportDir = dir;
        this.OnPropertyChanged(XML_CREATEEXPORTDIR);
      }
    }

    /// <summary>
    /// Starts at 1 (ASCII), matching the value the constructor assigns.
    /// </summary>
    protected int m_OutputType = 1;
    public int OutputType
    {
      get { return m_OutputType; }
      set
      {
        this.m_OutputType = value;
        this.OnPropertyChanged(OUTPUTTYPE);
      }
    }
    private int m_OutputModel;
    public int OutputModel
    {
      get { return m_OutputModel; }
      set { m_OutputModel = value; }
    }

    private int m_OutputChannel;
    public int OutputChannel
    {
      get { return m_OutputChannel; }
      set { m_OutputChannel = value; }
    }

    /// <summary>
    /// Every save flag starts as true, so a file without a given flag element exports that data
    /// set.
    /// </summary>
    private bool m_IsSaveValrolorStoredData=true;
    public bool IsSaveValrolorStoredData
    {
      get { return m_IsSaveValrolorStoredData; }
      set { m_IsSaveValrolorStoredData = value; }
    }

    private bool m_IsSaveValrolorSnapshotData=true;
    public bool IsSaveValrolorSnapshotData
    {
      get { return m_IsSaveValrolorSnapshotData; }
      set { m_IsSaveValrolorSnapshotData = value; }
    }

    private bool m_IsSaveValrolorStrainSurveyData=true;
    public bool IsSaveValrolorStrainSurveyData
    {
      get { return m_IsSaveValrolorStrainSurveyData; }
      set { m_IsSaveValrolorStrainSurveyData = value; }
    }


    private bool m_IsSaveHandStoredData=true;
    public bool IsSaveHandStoredData
    {
      get { return m_IsSaveHandStoredData; }
      set { m_IsSaveHandStoredData = value; }
    }

    private bool m_IsSaveHandSnapshotData=true;
    public bool IsSaveHandSnapshotData
    {
      get { return m_IsSaveHandSnapshotData; }
      set { m_IsSaveHandSnapshotData = value; }
    }

    private bool m_IsSaveHandStrainSurveyData=true;
    public bool IsSaveHandStrainSurveyData
    {
      get { return m_IsSaveHandStrainSurveyData; }
      set { m_IsSaveHandStrainSurveyData = value; }
    }

    private bool m_IsSaveFastData = true;
    public bool IsSaveFastData
    {
      get { return m_IsSaveFastData; }
      set { m_IsSaveFastData = value; }
    }

    private bool m_IsExportSelectedRange;
    public bool IsExportSelectedRange
    {
      get { return m_IsExportSelectedRange; }
      set { m_IsExportSelectedRange = value; }
    }

    /// <summary>
    /// Persisted under IsUseMDFileNames; starts as true.
    /// </summary>
    private bool m_IsUseMDFileNames = true;
    public bool IsUseMDFileNames
    {
      get { return m_IsUseMDFileNames; }
      set { m_IsUseMDFileNames = value; }
    }
        
    private bool m_IsUseMDServerComment = true;
    public bool IsUseMDServerComment
    {
      get { return m_IsUseMDServerComment; }
      set { m_IsUseMDServerComment = value; }
    }

    /// <summary>
    /// Starts empty and is replaced by the localized, versioned text in the constructor unless the
    /// file holds its own comment.
    /// </summary>
    private string m_MDServerComment = "";
    public string MDServerComment
    {
      get { return m_MDServerComment; }
      set { m_MDServerComment = value; }
    }

    public string ValrolorStoredDataFileName { get; set; }
    public string ValrolorSnapshotDataFileName { get; set; }
    public string ValrolorStrainSurveyDataFileName { get; set; }

    public string HandStoredDataFileName { get; set; }
    public string HandSnapshotDataFileName { get; set; }
    public string HandStrainSurveyDataFileName { get; set; }

    public string FastDataFileName { get; set; }
    /// <summary>
    /// DigitalCount and OutputResult are not written by Save, so they fall back to the constructor
    /// values (3 and an empty string) on each new instance.
    /// </summary>
    public int DigitalCount { get; set; }
    public string OutputResult { get; set; }


    /// <summary>
    /// StartIndex and ValuesCount are both persisted and both start at 0 in the constructor.
    /// </summary>
    private int m_StartIndex;
    public int StartIndex
    {
      get { return m_StartIndex; }
      set { m_StartIndex = value; }
    }

    private int m_ValuesCount;
    public int ValuesCount
    {
      get { return m_ValuesCount; }
      set { m_ValuesCount = value; }
    }

    /// <summary>
    /// 输出文件类型(OutputType的值，同DataExportWindow：0 Excel, 1 ASCII, 2 CSV)
    /// </summary>
    public enum ExportType
    {
      DataFile_Execl = 0,
      DataFile_ASCII = 1,
      DataFile_CSV = 2
    }

    /// <summary>
    /// Stored by name through ToString and read back by comparing names in SetValue, so renaming a
    /// member breaks reading files that hold the old name.
    /// </summary>
    public enum SeparatorType
    {
      Separator_TAB = 0,
      Separator_Comma = 1,
      Separator_Semicolon = 2
    }

    public SeparatorType ASCIISeparatorType { get; set; }

    public bool IsExcelChannelsIntoRows { get; set; }
    public bool IsExcelIncludeChannelInformation { get; set; }

    /// <summary>
    /// Saved as one comma-joined string each; an entry that contains a comma would be split into
    /// two entries when loaded.
    /// </summary>
    public List<string> m_RightTestSerial;
    public List<string> m_RightChannellstName;
    /// <summary>
    /// MemberwiseClone is shallow: the clone and the original share the same two list instances, so
    /// adding to one list changes both.
    /// </summary>
    public MDExportParam Clone()
    {
      return (MDExportParam)this.MemberwiseClone();
    }

    /// <summary>
    /// The constructor sets 5 as the default; persisted as a plain integer.
    /// </summary>
    private int m_DataStartColumnOrRowIndex;
    public int DataStartColumnOrRowIndex
    {
      get { return m_DataStartColumnOrRowIndex; }
      set { m_DataStartColumnOrRowIndex = value; }
    }
    #endregion

    /// <summary>
    /// Builds BaseDir\Exports\ with a trailing backslash and creates it if needed, then keeps
    /// m_CreateExportDir if that folder exists and otherwise uses the Exports folder, and copies
    /// the result back so both fields agree. Example: a candidate of D:\Data that exists gives
    /// D:\Data for both; a missing one gives BaseDir\Exports\ for both. Any exception is swallowed,
    /// and the fields keep whatever values they had at that point.
    /// </summary>
    public void CheckAndSetDefaultExportDir()
    {
      try
      {

        string tempDir = System.IO.Path.Combine(Utility.BaseDir, DEFAULT_EXPORTDIR) + "\\";
        if(! Directory.Exists(tempDir))
        {
          Directory.CreateDirectory(tempDir);
        }

        if (! Directory.Exists(m_CreateExportDir))
        {
          m_DefaultExportDir = tempDir;
        }
        else
        {
          m_DefaultExportDir = m_CreateExportDir;
        }

        m_CreateExportDir = m_DefaultExportDir;
      }
      catch
      {
      }
    }

    /// <summary>
    /// Appends child elements to the given element, creating them through its OwnerDocument, so the
    /// element must belong to a document.
    /// </summary>
    public void Save(XmlElement node)
    {
      XmlElement xe;


      // Save Right Test Names
      string str = "";
      // Joins entries with commas and no trailing comma: ["A","B"] gives "A,B", and an empty list
      // gives "".
      for (int i = 0; i < m_RightTestSerial.Count; i++)
      {
        str += m_RightTestSerial[i];
        if (i != m_RightTestSerial.Count - 1)
          str += ",";
      }
      
      xe = node.OwnerDocument.CreateElement(XML_RIGHTTESTNAME);
      xe.InnerText = str;
      node.AppendChild(xe);


      // Save Right ChannelLst Names
      string str1 = "";
      for (int i = 0; i < m_RightChannellstName.Count; i++)
      {
        str1 += m_RightChannellstName[i];
        if (i != m_RightChannellstName.Count - 1)
          str1 += ",";
      }

      xe = node.OwnerDocument.CreateElement(XML_RIGHTCHANNELLSTNAME);
      xe.InnerText = str1;
      node.AppendChild(xe);

      // Writes the field directly; after a successful check it equals CreateExportDir, which is
      // written near the end.
      xe = node.OwnerDocument.CreateElement(DEFAULTEXPORTDIR);
      xe.InnerText = m_DefaultExportDir;
      node.AppendChild(xe);

      xe = node.OwnerDocument.CreateElement(OUTPUTTYPE);
      xe.InnerText = OutputType.ToString();
      node.AppendChild(xe);

      xe = node.OwnerDocument.CreateElement(OUTPUTMODEL);
      xe.InnerText =OutputModel.ToString();
      node.AppendChild(xe);

      xe = node.OwnerDocument.CreateElement(ISSAVEMOOGSTOREDDATA);
      xe.InnerText = IsSaveValrolorStoredData.ToString();
      node.AppendChild(xe);

      xe = node.OwnerDocument.CreateElement(ISSAVEMOOGSNAPSHOTDATA);
      xe.InnerText = IsSaveValrolorSnapshotData.ToString();
      node.AppendChild(xe);

      xe = node.OwnerDocument.CreateElement(ISSAVEMOOGSTRAINSURVEYDATA);
      xe.InnerText = IsSaveValrolorStrainSurveyData.ToString();
      node.AppendChild(xe);

      xe = node.OwnerDocument.CreateElement(ISSAVEHANDSTOREDDATA);
      xe.InnerText = IsSaveHandStoredData.ToString();
      node.AppendChild(xe);

      xe = node.OwnerDocument.CreateElement(ISSAVEHANDSNAPSHOTDATA);
      xe.InnerText = IsSaveHandSnapshotData.ToString();
      node.AppendChild(xe);

      xe = node.OwnerDocument.CreateElement(ISSAVEHANDSTRAINSURVEYDATA);
      xe.InnerText = IsSaveHandStrainSurveyData.ToString();
      node.AppendChild(xe);

      xe = node.OwnerDocument.CreateElement(ISSAVEFASTDATA);
      xe.InnerText = IsSaveFastData.ToString();
      node.AppendChild(xe);

      xe = node.OwnerDocument.CreateElement(ISEXPORTSELECTEDRANGE);
      xe.InnerText = IsExportSelectedRange.ToString();
      node.AppendChild(xe);

      xe = node.OwnerDocument.CreateElement(ISUSEMDFILENAMES);
      xe.InnerText = IsUseMDFileNames.ToString();
      node.AppendChild(xe);

      xe = node.OwnerDocument.CreateElement(ISUSEMDCOMMENTSERVER);
      xe.InnerText = IsUseMDServerComment.ToString();
      node.AppendChild(xe);

      xe = node.OwnerDocument.CreateElement(MDSERVERCOMMENT);
      xe.InnerText = m_MDServerComment.ToString();
      node.AppendChild(xe);


      // Each file-name property must be non-null here, because ToString is called on it.
      xe = node.OwnerDocument.CreateElement(XML_MOOGSTOREDDATAFILENAME);
      xe.InnerText = ValrolorStoredDataFileName.ToString();
      node.AppendChild(xe);

      xe = node.OwnerDocument.CreateElement(XML_MOOGSNAPSHOTDATAFILENAME);
      xe.InnerText = ValrolorSnapshotDataFileName.ToString();
      node.AppendChild(xe);

      xe = node.OwnerDocument.CreateElement(XML_MOOGSTRAINSERVEYDATAFILENAME);
      xe.InnerText = ValrolorStrainSurveyDataFileName.ToString();
      node.AppendChild(xe);

      xe = node.OwnerDocument.CreateElement(XML_HANDSTOREDDATAFILENAME);
      xe.InnerText = HandStoredDataFileName.ToString();
      node.AppendChild(xe);

      xe = node.OwnerDocument.CreateElement(XML_HANDSNAPSHOTDATAFILENAME);
      xe.InnerText = HandSnapshotDataFileName.ToString();
      node.AppendChild(xe);

      xe = node.OwnerDocument.CreateElement(XML_HANDSTRAINSERVEYDATAFILENAME);
      xe.InnerText = HandStrainSurveyDataFileName.ToString();
      node.AppendChild(xe);

      xe = node.OwnerDocument.CreateElement(XML_FASTDATAFILENAME);
      xe.InnerText = FastDataFileName.ToString();
      node.AppendChild(xe);

      xe = node.OwnerDocument.CreateElement(XML_STARTINDEX);
      xe.InnerText = StartIndex.ToString();
      node.AppendChild(xe);

      xe = node.OwnerDocument.CreateElement(XML_VALUESCOUNT);
      xe.InnerText = ValuesCount.ToString();
      node.AppendChild(xe);

      xe = node.OwnerDocument.CreateElement(XML_ISEXCELCHANNELSINTOROWS);
      xe.InnerText = IsExcelChannelsIntoRows.ToString();
      node.AppendChild(xe);

      xe = node.OwnerDocument.CreateElement(XML_ISEXCELINCLUDECHANNELINFORMATION);
      xe.InnerText = IsExcelIncludeChannelInformation.ToString();
      node.AppendChild(xe);

      xe = node.OwnerDocument.CreateElement(XML_DATASTARTCOLUMNORROWINDEX);
      xe.InnerText = DataStartColumnOrRowIndex.ToString();
      node.AppendChild(xe);

      xe = node.OwnerDocument.CreateElement(XML_ASCIISEPARATORTYPE);
      // Writes the enum member name, for example "Separator_TAB", which SetValue compares against.
      xe.InnerText = ASCIISeparatorType.ToString();
      node.AppendChild(xe);

      xe = node.OwnerDocument.CreateElement(XML_CREATEEXPORTDIR);
      xe.InnerText = CreateExportDir.ToString();
      node.AppendChild(xe);

      xe = node.OwnerDocument.CreateElement(OUTPUTCHANNEL);
      xe.InnerText = OutputChannel.ToString();
      node.AppendChild(xe);
    }

    /// <summary>
    /// Elements are applied in document order, and unknown names are ignored. The final check then
    /// makes the CreateExportDir element decide both folders: if that folder exists it wins,
    /// otherwise both folders become the Exports folder, and the stored DefaultExportDir text is
    /// replaced in either case.
    /// </summary>
    public void Load(XmlNode node)
    {
      // Loading into an object that already has list entries merges the stored entries with them,
      // because SetValue only adds entries.
      for (int i = 0; i < node.ChildNodes.Count; i++)
        SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
        
      CheckAndSetDefaultExportDir();
    }

    /// <summary>
    /// Maps one element name to its setting; any name not in the switch leaves the object
    /// unchanged.
    /// </summary>
    protected void SetValue(XmlNode node, string strName, string strValue)
    {
      switch (strName)
      {
        case XML_RIGHTTESTNAME:
          {
            // Split on an empty string returns one empty entry, so an empty element adds "" to the
            // list unless it is already there.
            string[] strLst = strValue.Split(new char[] { ',' });
            if (strLst != null && strLst.Length > 0)
            {
              for (int i = 0; i < strLst.Length; i++)
              {
                // The Contains check skips duplicates, both within the stored text and against
                // entries already in the list.
                if(! m_RightTestSerial.Contains(strLst[i]))
                  m_RightTestSerial.Add(strLst[i]);
              }
            }
          }
          break;
        case XML_RIGHTCHANNELLSTNAME:
          {
            string[] strLst = strValue.Split(new char[] { ',' });
            if (strLst != null && strLst.Length > 0)
            {
              for (int i = 0; i < strLst.Length; i++)
              {
                if(! m_RightChannellstName.Contains(strLst[i]))
                  m_RightChannellstName.Add(strLst[i]);
              }
            }
          }
          break;

        case DEFAULTEXPORTDIR:
          // Assigned to the field without normalizing, and Load's final check overwrites it
          // afterwards.
          m_DefaultExportDir = strValue;
          break;
        case OUTPUTTYPE:
          // The text is converted through ExtFun.ToInt and assigned through the property, so the
          // change notification is raised.
          OutputType = ExtFun.ToInt(strValue);
          break;
        case OUTPUTMODEL:
          OutputModel = ExtFun.ToInt(strValue);
          break;

        case OUTPUTCHANNEL:
          OutputChannel = ExtFun.ToInt(strValue);
          break;

        case ISSAVEMOOGSTOREDDATA:
          IsSaveValrolorStoredData = ExtFun.ToBool(strValue);
          break;
        case ISSAVEMOOGSNAPSHOTDATA:
          IsSaveValrolorSnapshotData = ExtFun.ToBool(strValue);
          break;
        case ISSAVEMOOGSTRAINSURVEYDATA:
          IsSaveValrolorStrainSurveyData = ExtFun.ToBool(strValue);
          break;
        case ISSAVEHANDSTOREDDATA:
          IsSaveHandStoredData = ExtFun.ToBool(strValue);
          break;
        case ISSAVEHANDSNAPSHOTDATA:
          IsSaveHandSnapshotData = ExtFun.ToBool(strValue);
          break;
        case ISSAVEHANDSTRAINSURVEYDATA:
          IsSaveHandStrainSurveyData = ExtFun.ToBool(strValue);
          break;
        case ISSAVEFASTDATA:
          IsSaveFastData = ExtFun.ToBool(strValue);
          break;
        case ISEXPORTSELECTEDRANGE:
          IsExportSelectedRange = ExtFun.ToBool(strValue);
          break;
        case ISUSEMDFILENAMES:
          IsUseMDFileNames = ExtFun.ToBool(strValue);
          break;
        case ISUSEMDCOMMENTSERVER:
          IsUseMDServerComment = ExtFun.ToBool(strValue);
          break;
        case MDSERVERCOMMENT:
          MDServerComment = strValue;
          break;
        case XML_MOOGSTOREDDATAFILENAME:
          ValrolorStoredDataFileName = strValue;
          break;
        case XML_MOOGSNAPSHOTDATAFILENAME:
          ValrolorSnapshotDataFileName = strValue;
          break;
        case XML_MOOGSTRAINSERVEYDATAFILENAME:
          ValrolorStrainSurveyDataFileName = strValue;
          break;
        case XML_HANDSTOREDDATAFILENAME:
          HandStoredDataFileName = strValue;
          break;
        case XML_HANDSNAPSHOTDATAFILENAME:
          HandSnapshotDataFileName = strValue;
          break;
        case XML_HANDSTRAINSERVEYDATAFILENAME:
          HandStrainSurveyDataFileName = strValue;
          break;
        case XML_FASTDATAFILENAME:
          FastDataFileName = strValue;
          break;

        case XML_VALUESCOUNT:
          ValuesCount = ExtFun.ToInt(strValue);
          break;

        case XML_STARTINDEX:
          StartIndex = ExtFun.ToInt(strValue);
          break;

        case XML_ISEXCELCHANNELSINTOROWS:
          IsExcelChannelsIntoRows = ExtFun.ToBool(strValue);
          break;

        case XML_ISEXCELINCLUDECHANNELINFORMATION:
          IsExcelIncludeChannelInformation = ExtFun.ToBool(strValue);
          break;

        case XML_DATASTARTCOLUMNORROWINDEX:
          DataStartColumnOrRowIndex = ExtFun.ToInt(strValue);
          break;

        case XML_ASCIISEPARATORTYPE:
          {
            // Text that matches none of the three names leaves the current separator, which is TAB
            // unless an earlier element changed it.
            if (strValue == SeparatorType.Separator_TAB.ToString())
              ASCIISeparatorType = SeparatorType.Separator_TAB;
            else if (strValue == SeparatorType.Separator_Semicolon.ToString())
              ASCIISeparatorType = SeparatorType.Separator_Semicolon;
            else if (strValue == SeparatorType.Separator_Comma.ToString())
              ASCIISeparatorType = SeparatorType.Separator_Comma;
          }
          break;
        case XML_CREATEEXPORTDIR:
          // Goes through the setter, so the path is normalized by GetDir and a notification is
          // raised before Load's folder check.
          CreateExportDir = strValue;
          break;
      }   // switch (strName)

    }   //  protected void SetValue(XmlNode node, string strName, string strValue)

    /// <summary>
    /// Deletes any existing file, then writes a new document whose root is "ExportParam", the node
    /// name the constructor reads, with every persisted setting saved under it. If Save or writing
    /// the file throws, the old file is already deleted and no file is left.
    /// </summary>
    public void Dispose()
    {
      if (System.IO.File.Exists(ValrolorExportParamPath))
      {
        // 文件存在只要删除
        System.IO.File.Delete(ValrolorExportParamPath);
      }
      XmlElement Root;
      XmlDocument xmlDoc = Utility.NewXmlDoc("ExportParam", out Root);
      this.Save(Root);
      xmlDoc.Save(ValrolorExportParamPath);

    }   // public void Dispose()
  }
}
