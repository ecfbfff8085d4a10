  using System.Xml;
  using ObdeVio;

  namespace DORVAREN.Demarcate
  {
    /// <summary>
    /// Gear is an int here but a string in CalibrationDataTemplate, even though both use the
    /// element name "Gear".
    /// </summary>
    class CalibrationResult
    {
      /// <summary>
      /// XML节点：结果
      /// </summary>
      public const string Xml_CalibrationResult = "Result";//结果
      /// <summary>
      /// XML节点：挡位
      /// </summary>
      private const string Xml_Gear = "Gear";//挡位
      /// <summary>
      /// XML节点：频率
      /// </summary>
      private const string Xml_Freq = "Freq";//频率
      /// <summary>
      /// XML节点：理论系数
      /// </summary>
      private const string Xml_Coief = "Coief";//理论系数
      /// <summary>
      /// XML节点：实际系数
      /// </summary>
      private const string Xml_RealCoief = "RealCoief";//实际系数
      /// <summary>
      /// XML节点：灵敏度
      /// </summary>
      private const string Xml_Sensi = "Sensi";//灵敏度
      /// <summary>
      /// XML节点：线性度
      /// </summary>
      private const string Xml_Error = "Error";//线性度
      /// <summary>
      /// XML节点：是否线性
      /// </summary>
      private const string Xml_IsLiner = "IsLiner";//是否线性

      /// <summary>
      /// 挡位
      /// </summary>
      public int Gear;
      /// <summary>
      /// 频率
      /// </summary>
      public float Freq;
      /// <summary>
      /// 理论系数
      /// </summary>
      public float Coief;
      /// <summary>
      /// 实际系数
      /// </summary>
      public float RealCoief;
      /// <summary>
      /// 灵敏度
      /// </summary>
      public float Sensi;
      /// <summary>
      /// 线性度
      /// </summary>
      public float Error;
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
        // Element names here must stay in step with LoadLayOut, because files are read back only
        // by these names.
        ExtFun.AddChild(element, Xml_Gear, Gear);
        ExtFun.AddChild(element, Xml_Freq, Freq);
        ExtFun.AddChild(element, Xml_Coief, Coief);
        ExtFun.AddChild(element, Xml_RealCoief, RealCoief);
        ExtFun.AddChild(element, Xml_Sensi, Sensi);
        ExtFun.AddChild(element, Xml_Error, Error);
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
        ExtFun.GetValue(root, Xml_RealCoief, ref RealCoief);
        ExtFun.GetValue(root, Xml_Sensi, ref Sensi);
        ExtFun.GetValue(root, Xml_Error, ref Error);
        ExtFun.GetValue(root, Xml_IsLiner, ref IsLiner);
      }
    }
  }
