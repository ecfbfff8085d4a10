/*
 * Runs an order analysis that creates order groups for group type 14 and, when online and enabled
 * by a configuration value, queues byte packets on a socket shared by all instances. Each created
 * group's result event is wired to ProduceResultData, which queues a result packet. PrepareSample
 * queues equipment data before each sample. CheckClientSocket creates the socket on first need,
 * and no socket exists while sending is off or the port can't be parsed.
 */
using System;
using System.Collections.Generic;
using ObdeVio;

namespace Algorithm
{
  public class AnalysisOrder : Analysis
  {
    /// <summary>
    /// Static, so one socket is shared by every AnalysisOrder instance, and once any instance
    /// creates it the others reuse it.
    /// </summary>
    static ClientSocket m_ClientSocket;
    /// <summary>
    /// Set after the first lookup, so the enable value is read once per instance; m_IsAlreVik stays
    /// false unless that value is exactly "1".
    /// </summary>
    bool m_IsReadAlreVikConfig;
    bool m_IsAlreVik;
    ProduceData m_ProduceData;
    public AnalysisOrder()
    {
      m_AnalysisMethodType = "FC95877B-5D5A-4635-B503-2433DBACEA29";
      m_ProduceData = new ProduceData(this);
    }

    public override string GetFileName()
    {
      return "AnalysisOrder";
    }

    public OrderGroup GetOrderGroup()
    {
      if (Groups.Count == 0)
      {
        return null;
      }
      // The as cast yields null when the first group is not an OrderGroup.
      return Groups[0] as OrderGroup;
    }

    public override Group CreateGroup(int grouptype)
    {
      switch (grouptype)
      {
          // Only type 14 is supported, and any other type returns null without adding a group.
          case 14:
          return CreateOrderGroup();
      }

      return null;
    }

    OrderGroup CreateOrderGroup()
    {
      OrderGroup group = new OrderGroup();
       // The handler is removed again in PrepareDelGroup, so a deleted group stops triggering
       // result packets.
       group.SendResultDataToSocketEvent += ProduceResultData;
       this.InitGroup(group);
       this.AddGroup(group);
       return group;
    }

    protected override void PrepareDelGroup(Group group)
    {
      if (group is OrderGroup)
      {
          (group as OrderGroup).SendResultDataToSocketEvent -= ProduceResultData;
      }
    }

    void CheckClientSocket()
    {
      if (!m_IsReadAlreVikConfig)
      {
        string strValue = m_Query.GetDataValue("DHJ1402");//从参数文件查询是否启用端口发送
        if (strValue == "1")
        {
          m_IsAlreVik =true;
        }
        m_IsReadAlreVikConfig = true;
      }
      if (!m_IsAlreVik)
      {
        return;
      }
      if (m_ClientSocket!=null)
      {
        return;
      }
      string strPort = m_Query.GetDataValue("AlreVikPort");
      int port;
      // An empty or non-numeric port leaves the socket null, so the port lookup repeats on the
      // next call.
      if(!string.IsNullOrEmpty(strPort)&&int.TryParse(strPort,out port))
      {
        m_ClientSocket = new ClientSocket(port);
      }
    }
    public override void PrepareSample(Sample_Info sampleInfo)
    {
       base.PrepareSample(sampleInfo);
       if (!IsOnLine)
       {
         return;
       }
       CheckClientSocket();
       if (m_ClientSocket != null)
       {
         var data = m_ProduceData.ProduceEquipData();
         m_ClientSocket.PrepareSample();
         m_ClientSocket.ChangeEquipInfo(data);
         m_ClientSocket.AddSendData(data);
       }


    }

    public void ProduceResultData(Group group)
    {
      if (!IsOnLine)
      {
        return;
      }
      CheckClientSocket();
      if (m_ClientSocket != null)
      {
        var data = m_ProduceData.ProduceResultData(group as OrderGroup);
        m_ClientSocket.AddSendData(data);
      }
    }

    public override List<GroupInfo> GetGroupInfo()
    {
      var result = new List<GroupInfo>();

      for (int i = 0; i < m_Groups.Count; i++)
      {
        GroupInfo groupinfo = new GroupInfo();
        groupinfo.AnalysisType = m_AnalysisMethodType;
        groupinfo.GroupType = m_Groups[i].GroupType;
        groupinfo.Name = m_Groups[i].GroupName;
        groupinfo.IsSupportEdit = m_Groups[i].IsSupportEditMath();
        groupinfo.IsNeedGroup = m_Groups[i].IsNeedGroup();
        groupinfo.SerialNumber = m_Groups[i].SerialNumber;
        result.Add(groupinfo);
      }
      // Sorted with GroupInfo.Sort, so the output order need not match m_Groups.
      result.Sort(GroupInfo.Sort);
      return result;
    }
  }
}
