  /*
   * Holds the text values of a sensor report template and writes them to, or reads them from,
   * child elements of an XML node. SaveLayOut and LoadLayOut use the same element names, so a
   * saved node loads back into the same fields. Every value is kept as a string, and no conversion
   * or checking happens here. Besides a frequency and two sensitivities, it carries four numbered
   * groups, each with a frequency, a range and an upper frequency.
   */
  using ObdeVio;
  using System.Xml;
  using DORVAREN.Demarcate.Properties;

  namespace DORVAREN.Demarcate
  {
    /// <summary>
    /// 传感器/EXCEL模板的数据模型
    /// </summary>
    class SensorExcelTemplate
    {
      /// <summary>
      /// XML节点：模板
      /// </summary>
      public const string Xml_SensorExcelTemplate = "Template";//模板
      /// <summary>
      /// XML节点：频率
      /// </summary>
      const string Xml_Freq = "Factory";//频率
      /// <summary>
      /// XML节点：水平方向灵敏度
      /// </summary>
      const string Xml_HorizontalSensi = "HorizontalSensi";//水平方向灵敏度
      /// <summary>
      /// XML节点：垂直方向灵敏度
      /// </summary>
      const string Xml_VerticalSensi = "VerticalSensi";//垂直方向灵敏度

      /// <summary>
      /// Element names for the numbered groups; suffixes 0 to 3 pair with the fields of the same
      /// suffix, and each name matches its field's name.
      /// </summary>
      const string Xml_Freq_0 = "Freq_0";
      const string Xml_Range_0 = "Range_0";
      const string Xml_Upfreq_0 = "Upfreq_0";

      const string Xml_Freq_1 = "Freq_1";
      const string Xml_Range_1 = "Range_1";
      const string Xml_Upfreq_1 = "Upfreq_1";

      const string Xml_Freq_2 = "Freq_2";
      const string Xml_Range_2 = "Range_2";
      const string Xml_Upfreq_2 = "Upfreq_2";

      const string Xml_Freq_3 = "Freq_3";
      const string Xml_Range_3 = "Range_3";
      const string Xml_Upfreq_3 = "Upfreq_3";

      /// <summary>
      /// 频率
      /// </summary>
      public string Freq;
      /// <summary>
      /// 水平方向灵敏度
      /// </summary>
      public string HorizontalSensi;
      /// <summary>
      /// 垂直方向灵敏度
      /// </summary>
      public string VerticalSensi;

      /// <summary>
      /// Group 0 of four; each group holds a frequency, a range and an upper frequency as text.
      /// </summary>
      public string Freq_0;
      public string Range_0;
      public string Upfreq_0;

      public string Freq_1;
      public string Range_1;
      public string Upfreq_1;

      public string Freq_2;
      public string Range_2;
      public string Upfreq_2;

      public string Freq_3;
      public string Range_3;
      public string Upfreq_3;
      /// <summary>
      /// 保存布局
      /// </summary>
      /// <param name="element"></param>
      public void SaveLayOut(XmlElement element)
      {
        // Freq is written under the element name Factory, not Freq, so files written here carry
        // that name.
        ExtFun.AddChild(element, Xml_Freq, Freq);
        ExtFun.AddChild(element, Xml_HorizontalSensi, HorizontalSensi);
        ExtFun.AddChild(element, Xml_VerticalSensi, VerticalSensi);

        // Groups are written in order 0 to 3, each as frequency, range and upper frequency.
        ExtFun.AddChild(element, Xml_Freq_0, Freq_0);
        ExtFun.AddChild(element, Xml_Range_0, Range_0);
        ExtFun.AddChild(element, Xml_Upfreq_0, Upfreq_0);
        ExtFun.AddChild(element, Xml_Freq_1, Freq_1);
        ExtFun.AddChild(element, Xml_Range_1, Range_1);
        ExtFun.AddChild(element, Xml_Upfreq_1, Upfreq_1);
        ExtFun.AddChild(element, Xml_Freq_2, Freq_2);
        ExtFun.AddChild(element, Xml_Range_2, Range_2);
        ExtFun.AddChild(element, Xml_Upfreq_2, Upfreq_2);
        ExtFun.AddChild(element, Xml_Freq_3, Freq_3);
        ExtFun.AddChild(element, Xml_Range_3, Range_3);
        ExtFun.AddChild(element, Xml_Upfreq_3, Upfreq_3);
      }
      /// <summary>
      /// 载入布局
      /// </summary>
      /// <param name="root"></param>
      public void LoadLayOut(XmlNode root)
      {
        // Reads with the same names as SaveLayOut, including Factory for Freq, and stores each
        // value into its field by reference.
        ExtFun.GetValue(root, Xml_Freq, ref Freq);
        ExtFun.GetValue(root, Xml_HorizontalSensi, ref HorizontalSensi);
        ExtFun.GetValue(root, Xml_VerticalSensi, ref VerticalSensi);

        // Group order and names match SaveLayOut, so a saved node round-trips into the same
        // fields.
        ExtFun.GetValue(root, Xml_Freq_0, ref Freq_0);
        ExtFun.GetValue(root, Xml_Range_0, ref Range_0);
        ExtFun.GetValue(root, Xml_Upfreq_0, ref Upfreq_0);
        ExtFun.GetValue(root, Xml_Freq_1, ref Freq_1);
        ExtFun.GetValue(root, Xml_Range_1, ref Range_1);
        ExtFun.GetValue(root, Xml_Upfreq_1, ref Upfreq_1);
        ExtFun.GetValue(root, Xml_Freq_2, ref Freq_2);
        ExtFun.GetValue(root, Xml_Range_2, ref Range_2);
        ExtFun.GetValue(root, Xml_Upfreq_2, ref Upfreq_2);
        ExtFun.GetValue(root, Xml_Freq_3, ref Freq_3);
        ExtFun.GetValue(root, Xml_Range_3, ref Range_3);
        ExtFun.GetValue(root, Xml_Upfreq_3, ref Upfreq_3);
      }
    }
  }
