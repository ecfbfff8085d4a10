/*
 * Holds one EquipInfo and a MeaInfo list, both created empty so neither starts null.
 */
using System.Collections.Generic;
namespace Algorithm
{
    class ConfigurationInfo
    {
      public EquipInfo m_EquipInfo;
      public List<MeaInfo> m_lstMeaInfo;
      public ConfigurationInfo()
      {
        m_EquipInfo = new EquipInfo();
        m_lstMeaInfo = new List<MeaInfo>();
      }

    }
}
