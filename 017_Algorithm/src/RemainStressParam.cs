/*
 * Holds one set of floating-point and boolean calculation settings, with the coefficients A and B
 * reachable from outside only through GetA/SetA and GetB/SetB. The constructor gives eight fields
 * non-zero defaults. IsSameParam, SaveParam and LoadParam each handle the same fourteen fields,
 * with the save and load pair using XML child elements named by the XML_ constants, so a field
 * added to one of these methods needs the same name in the others.
 */
using System;
using System.Xml;

namespace Algorithm
{
	// 计算参数类
	// 消除模型中不必要的变量和函数
	[Serializable]
	public class RemainStressParam
	{
		public RemainStressParam()
		{
			// Fields not set here, such as A, B, the coordinates, both flags and m_Posion, start
			// at zero or false.
			m_PlasticStrain = -3;
			m_Distance = 10;
			m_NearDistance1 = 0.5f;
			m_FarDistance2 = 1.0f;
			m_HalfWidthb = 1.0f;
			m_Length1 = 1;
			m_Radius = 1;
			m_Elasticity = 1;
		}

		#region getset function
		/// <summary>
		/// SaveParam, LoadParam and IsSameParam bypass these accessors and use m_A and m_B
		/// directly.
		/// </summary>
		public float GetA()
		{
			return m_A;
		}
		public float GetB()
		{
			return m_B;
		}
		public void SetA(float fltA)
		{
			m_A = fltA;
		}
		public void SetB(float fltB)
		{
			m_B = fltB;
		}

		#endregion

		public const int m_DigitalOfAB = 3;

		public float m_PlasticStrain;		//室内塑性应变-3

		public float m_Distance;

		//-------------参数的修改------------
		public float m_Radius;

		public float m_NearDistance1;
		public float m_FarDistance2;

		public float m_HalfWidthb;					//面积等效半径
		public float m_Length1;					//应力集中系数修正时距离

		public bool m_bCoiefKnown;		//集中系数的已知(未知)
		private float m_A;					//经验系数A
		private float m_B;					//经验系数B
		public bool m_bModify;				//是否用修正方法求解集中系数

		public float m_CoorX;		
		public float m_CoorY;

		public double m_Posion;		//泊松比
		public double m_Elasticity;	//弹性系数

		// 比较参数是否相同
		public bool IsSameParam(RemainStressParam param)
		{
			// m_PlasticStrain is compared exactly with !=, while the other numbers go through
			// SignalAttri.IsValueEqual; private m_A and m_B of the other instance are readable
			// because it is the same class, and any single mismatch returns false.
			if(m_PlasticStrain != param.m_PlasticStrain
				||!SignalAttri.IsValueEqual(m_Distance,param.m_Distance)		
				||!SignalAttri.IsValueEqual(m_Radius,param.m_Radius)
				|| !SignalAttri.IsValueEqual(m_NearDistance1,param.m_NearDistance1) 										
				||!SignalAttri.IsValueEqual(m_FarDistance2,param.m_FarDistance2)
				|| !SignalAttri.IsValueEqual(m_HalfWidthb,param.m_HalfWidthb) 
				|| !SignalAttri.IsValueEqual(m_Length1,param.m_Length1) 
				|| !SignalAttri.IsValueEqual(m_Elasticity,param.m_Elasticity) 
				|| !SignalAttri.IsValueEqual(m_A,param.m_A) 
				|| !SignalAttri.IsValueEqual(m_B,param.m_B) 
				|| m_bModify != param.m_bModify 
				|| m_bCoiefKnown != param.m_bCoiefKnown
				|| !SignalAttri.IsValueEqual(m_CoorX, param.m_CoorX) 
				|| !SignalAttri.IsValueEqual(m_CoorY, param.m_CoorY))	// 作用点坐标的设置项
			{
				return false; 
			}
			return true;
		}

		public RemainStressParam Clone()
		{
			// Every field is a float, double or bool, so the copy can be changed without touching
			// the source.
			return (MemberwiseClone() as RemainStressParam);
		}

		public const string XML_PLASTICSTRAIN = "PlasticStrain";		//塑性应变
		public const string XML_Distance = "Distance";
		public const string XML_RADIUS = "Radius";
		public const string XML_NEARDISTANCE1 = "NearDistance1";
		public const string XML_FARDISTANCE2 = "FarDistance2";
		public const string XML_HALFWIDTHB = "HalfWidthb";
		public const string XML_LENGTH1 = "Length1";			//应力集中系数修正时距离
		public const string XML_COIEFKNOWN = "CoiefKnown";		//应力集中系数已知
		public const string XML_A = "A";
		public const string XML_B = "B";
		public const string XML_MODIFY = "Modify";				//是否需要修正
		public const string XML_COORX="CoorX";
		public const string XML_COORY="CoorY";
		public const string XML_ELASTICITY = "Elasticity";
		public const string XML_REMAINSTRESSPARAM = "RemainStressParam";

		//保存参数到xml文件
		public void SaveParam(XmlElement node)
		{
			// The write order here differs from LoadParam, which passes the same names to
			// GetValue.
			ObdeVio.ExtFun.AddChild(node,XML_PLASTICSTRAIN,m_PlasticStrain);
			ObdeVio.ExtFun.AddChild(node,XML_Distance,m_Distance);
			ObdeVio.ExtFun.AddChild(node, XML_ELASTICITY, m_Elasticity);
			ObdeVio.ExtFun.AddChild(node,XML_RADIUS,m_Radius);
			ObdeVio.ExtFun.AddChild(node,XML_NEARDISTANCE1,m_NearDistance1);
			ObdeVio.ExtFun.AddChild(node,XML_FARDISTANCE2,m_FarDistance2);
			ObdeVio.ExtFun.AddChild(node,XML_HALFWIDTHB,m_HalfWidthb);
			ObdeVio.ExtFun.AddChild(node,XML_LENGTH1,m_Length1);
			ObdeVio.ExtFun.AddChild(node,XML_COIEFKNOWN,m_bCoiefKnown);
			ObdeVio.ExtFun.AddChild(node,XML_A,m_A);
			ObdeVio.ExtFun.AddChild(node,XML_B,m_B);
			ObdeVio.ExtFun.AddChild(node,XML_MODIFY,m_bModify);
			ObdeVio.ExtFun.AddChild(node,XML_COORX,m_CoorX);
			ObdeVio.ExtFun.AddChild(node,XML_COORY,m_CoorY);
		}

		//从文档中读取参数
		public void LoadParam(XmlNode node)
		{
			// Each field goes in by ref, so a field keeps its current value unless GetValue
			// assigns to it.
			ObdeVio.ExtFun.GetValue(node,XML_PLASTICSTRAIN,ref m_PlasticStrain);
			ObdeVio.ExtFun.GetValue(node,XML_Distance,ref m_Distance);
			ObdeVio.ExtFun.GetValue(node,XML_RADIUS,ref m_Radius);
			ObdeVio.ExtFun.GetValue(node,XML_NEARDISTANCE1,ref m_NearDistance1);
			ObdeVio.ExtFun.GetValue(node,XML_FARDISTANCE2,ref m_FarDistance2);
			ObdeVio.ExtFun.GetValue(node,XML_HALFWIDTHB,ref m_HalfWidthb);
			ObdeVio.ExtFun.GetValue(node,XML_LENGTH1,ref m_Length1);
			ObdeVio.ExtFun.GetValue(node,XML_COIEFKNOWN,ref m_bCoiefKnown);
			ObdeVio.ExtFun.GetValue(node,XML_A,ref m_A);
			ObdeVio.ExtFun.GetValue(node,XML_B,ref m_B);
			ObdeVio.ExtFun.GetValue(node,XML_MODIFY,ref m_bModify);
			ObdeVio.ExtFun.GetValue(node,XML_COORX,ref m_CoorX);
			ObdeVio.ExtFun.GetValue(node,XML_COORY,ref m_CoorY);
			ObdeVio.ExtFun.GetValue(node, XML_ELASTICITY, ref m_Elasticity);
		}
	}
}
