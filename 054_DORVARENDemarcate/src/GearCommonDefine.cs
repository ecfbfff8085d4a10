  /*
   * Holds four localized gear labels, each read by text number from the language table once, when
   * the class is first used.
   */
  using ObdeVio;
  using DORVAREN.Demarcate.Properties;

  namespace DORVAREN.Demarcate
  {
    class GearCommonDefine
    {
      //挡位
      public static string Gear0 = MultiLanguage.GetText(50308);
      public static string Gear1 = MultiLanguage.GetText(50309);
      public static string Gear2 = MultiLanguage.GetText(50310);
      public static string Gear3 = MultiLanguage.GetText(50311);
    }
  }
