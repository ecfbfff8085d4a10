  using System.Xml;
  using ObdeVio;

  namespace DORVAREN.Demarcate
  {
    /// <summary>
    /// Uses the same root element name "Template" as SensorExcelTemplate.
    /// </summary>
    class CalibrationDataTemplate
    {
      /// <summary>
      /// XML节点：模板
      /// </summary>
      public const string Xml_CalibrationDataTemplate = "Template";//模板
      /// <summary>
      /// XML节点：挡位
      /// </summary>
      private const string Xml_Gear = "Gear";//挡位
      /// <summary>
      /// XML节点：频率
      /// </summary>
      private const string Xml_Freq = "Freq";//频率
      /// <summary>
      /// XML节点：系数
      /// </summary>
      private const string Xml_Coief = "Coief";//系数
      /// <summary>
      /// XML节点：是否线性
      /// </summary>
      private const string Xml_IsLiner = "IsLiner";//是否线性

      /// <summary>
      /// 挡位
      /// </summary>
      public string Gear;
      /// <summary>
      /// 频率
      /// </summary>
      public float Freq;
      /// <summary>
      /// 系数
      /// </summary>
      public float Coief;
      /// <summary>
      /// Saved and loaded under "IsLiner", so the spelling is part of the file format.
      /// </summary>
      public bool IsLiner;

      /// <summary>
      /// 保存布局
      /// </summary>
      /// <param name="element"></param>
      public void SaveLayOut(XmlElement element)
      {
        ExtFun.AddChild(element, Xml_Gear, Gear);
        // Values are written as children of the given element, and LoadLayOut reads them back by
        // the same names.
        ExtFun.AddChild(element, Xml_Freq, Freq);
        ExtFun.AddChild(element, Xml_Coief, Coief);
        ExtFun.AddChild(element, Xml_IsLiner, IsLiner);
      }
      /// <summary>
      /// 载入布局
      /// </summary>
      /// <param name="root"></param>
      public void LoadLayOut(XmlNode root)
      {
        ExtFun.GetValue(root, Xml_Gear, ref Gear);
        ExtFun.GetValue(root, Xml_Freq, ref Freq);
        ExtFun.GetValue(root, Xml_Coief, ref Coief);
        ExtFun.GetValue(root, Xml_IsLiner, ref IsLiner);
      }
    }
  }
