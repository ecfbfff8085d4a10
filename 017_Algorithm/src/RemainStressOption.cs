/*
 * Holds nine on/off flags, all true after construction, and stores them in XML as a single
 * integer. GetIntValue packs the flags into bits 0 to 8, SaveParam writes that integer as a Value
 * child, and LoadParam reads it back for SetIntValue to unpack from the same bit positions, so the
 * two bit orders must stay matched. IsSameParam compares all nine flags.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

namespace Algorithm
{
	//参数的选择
	[Serializable]
	public class RemainStressOption
	{
		public bool m_E1;
		public bool m_E2;
		public bool m_E3;
		public bool m_Qmax;
		public bool m_Qmin;
		public bool m_Qr;
		public bool m_Qx;
		public bool m_Qy;
		public bool m_Angle;	//角度选择

		public RemainStressOption()
		{
			m_Qmax = true;
			m_Qmin = true;
			m_Qr = true;
			m_Qx = true;
			m_Qy = true;
			m_Angle = true;
			m_E1 = true;
			m_E2 = true;
			m_E3 = true;
		}

		public bool IsSameParam(RemainStressOption param)
		{
			if(m_E1 != param.m_E1 ||m_E2 != param.m_E2 ||m_E3 != param.m_E3)
			{
				return false;
			}
			if(m_Qmax != param.m_Qmax || m_Qmin != param.m_Qmin ||m_Qr != param.m_Qr 
				||m_Qx != param.m_Qx||m_Qy != param.m_Qy)
			{
				return false;
			}
			if(m_Angle != param.m_Angle)
			{
				return false;
			}
			return true;
		}

		public RemainStressOption Clone()
		{
			// Every field is a bool, so the memberwise copy shares nothing with the source.
			return (RemainStressOption)MemberwiseClone();
		}

		/// <summary>
		/// Bit i of value sets the i-th flag in field order, and bits 9 and up are ignored; for
		/// example 5 (binary 101) sets m_E1 and m_E3 and clears the other seven.
		/// </summary>
		private void SetIntValue(int value)
		{
			int[] nValue = new int[1];
			nValue[0] = value;
			BitArray jj = new BitArray(nValue);
			int i=0;
			m_E1 = jj.Get(i++);
			m_E2 = jj.Get(i++);
			m_E3 = jj.Get(i++);
			m_Qmax =jj.Get(i++);
			m_Qmin =jj.Get(i++);
			m_Qr = jj.Get(i++);
			m_Qx =jj.Get(i++);
			m_Qy =jj.Get(i++);
			m_Angle =jj.Get(i++);
		}
		private int GetIntValue()
		{
			bool[] M1 = new bool[9];
			M1[0] =m_E1;
			M1[1] =m_E2;
			M1[2] =m_E3;
			M1[3] =m_Qmax;
			M1[4] =m_Qmin;
			M1[5] =m_Qr;
			M1[6] =m_Qx;
			M1[7] =m_Qy;
			M1[8] =m_Angle;
			BitArray ass = new BitArray(M1);
			Type bb = ass.GetType();
			// Reads the BitArray's private int storage by reflection and keeps its first element,
			// whose bits 0 to 8 are the flags; with every flag true the result is 511.
			System.Reflection.FieldInfo bbb =bb.GetField("m_array",System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance); 
			object fvalue = bbb.GetValue(ass);
			ICollection jj = (ICollection)fvalue;
			int[] nValue = new int[1];
			foreach (var i in jj)
			{
				if(i is int)
				{
					nValue[0] = (int)i;
				}
				break;
			}
			return nValue[0];
		}

		public const string XML_VALUE = "Value";

		public const string XML_RemainStressOption = "RemainStressOption";

		//保存参数到xml文件
		public void SaveParam(XmlElement node)
		{
			ObdeVio.ExtFun.AddChild(node, XML_VALUE, GetIntValue());
		}

		//从文档中读取参数
		public void LoadParam(XmlNode node)
		{
			int nValue = 0;
			ObdeVio.ExtFun.GetValue(node,XML_VALUE,ref nValue);
			SetIntValue(nValue);
		}
	}
}
