/*
 * Keeps a FIFO queue of outgoing byte packets, capped at 200, plus the latest equipment info, with
 * every access locking m_obj.
 */
using System;
using System.Collections.Generic;

namespace Algorithm
{
  class SocketData
  {
    protected List<byte[]> m_SendData = new List<byte[]>();
    protected byte[] m_EquipInfo = new byte[0];
    protected object m_obj = new object();
    const int MaxCount = 200;
    public void AddSendData(byte[] data)
    {
      lock (m_obj)
      {
        // At the cap the oldest packet is dropped first: with 200 queued, adding one removes index
        // 0 and the count stays 200.
        if (m_SendData.Count >= MaxCount)
        {
          m_SendData.RemoveAt(0);
        }
        m_SendData.Add(data);
      }
    }

    public byte[] GetSendData()
    {
      lock (m_obj)
      {
        if (m_SendData.Count==0)
        {
          // An empty queue returns null rather than throwing.
          return null;
        }
        byte[] data = m_SendData[0];
        m_SendData.RemoveAt(0);
        return data;
      }
    }

    public void ClearData()
    {
      lock(m_obj)
      {
        m_SendData.Clear();
      }
    }

    public void ChangeEquipInfo(byte[] bytes)
    {
      lock(m_obj)
      {
        m_EquipInfo = bytes;
      }
    }

    public byte[] GetEquipInfo()
    {
      lock (m_obj)
      {
        // Returns a copy, so callers can't alter the stored array through the result.
        byte[] info = new byte[m_EquipInfo.Length];
        Buffer.BlockCopy(m_EquipInfo,0,info,0,m_EquipInfo.Length);
        return info;
      }
    }

  }
}
