/*
 * Keeps the editable list of shock amplitude points, which a data grid can bind to through
 * ShockAmplitudeList. The list starts empty. UpdateShockAmplitudeList grows or shrinks it to match
 * AmplitudeNum, and CreateShockAmplitude rebuilds it evenly from MaxG. Unlike the linear
 * parameters, sorting here orders points by M and keeps each point's M as it is, changing only the
 * Ids.
 */
using ObdeVio;

using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;


namespace DORVAREN.Demarcate.Sensor.Model
{
    /// <summary>
    /// 冲击振幅
    /// </summary>
    public class ShockAmplitudeParam : NotifyPropertyChanged
    {
        private ObservableCollection<AmplitudeParam> shockAmplitudeList;

        /// <summary>
        /// 冲击振动的点数
        /// </summary>
        int amplitudeNum;
        //施加最大振动速度
        float maxM;
        //施加最大加速度
        float maxG;

        /// <summary>
        /// 构造函数-创建冲击振幅参数
        /// </summary>
        public ShockAmplitudeParam()
        {
            shockAmplitudeList = new ObservableCollection<AmplitudeParam>();
        }

        /// <summary>
        /// 冲击振幅列表（DGrid绑定的数据源）
        /// </summary>
        public ObservableCollection<AmplitudeParam> ShockAmplitudeList
        {
            get
            {
                return shockAmplitudeList;
            }
            set
            {
                shockAmplitudeList = value;
                OnPropertyChanged("ShockAmplitudeList");
            }
        }

        /// <summary>
        /// 冲击振幅的点数
        /// </summary>
        public int AmplitudeNum
        {
            get { return amplitudeNum; }
            set
            {
                amplitudeNum = value;
                OnPropertyChanged("AmplitudeNum");
            }
        }

        /// <summary>
        /// 施加最大振动速度
        /// </summary>
        public float MaxM
        {
            get { return maxM; }
            set
            {
                if (maxM != value)
                {
                    maxM = value;
                    OnPropertyChanged("MaxM");
                }
            }
        }

        /// <summary>
        /// 施加最大加速度
        /// </summary>
        public float MaxG
        {
            get { return maxG; }
            set
            {
                if (maxG != value)
                {
                    maxG = value;
                    OnPropertyChanged("MaxM");
                }
                OnPropertyChanged("MaxG"); 
            }
        }

        /// <summary>
        /// 更新冲击振幅列表
        /// </summary>
        public void UpdateShockAmplitudeList()
        {
            // Works on whatever collection the property holds at the moment, so a list assigned
            // through the setter is the one changed.
            ObservableCollection<AmplitudeParam> shockAmplitudeList = ShockAmplitudeList;
            int updatePointNum = AmplitudeNum;
            if (updatePointNum > shockAmplitudeList.Count)//新增
            {
                int addPointCount = updatePointNum - shockAmplitudeList.Count;
                for (int i = 0; i < addPointCount; i++)
                {
                    // New points start at M = 9.8 with Id 0 and get their number from the sort.
                    // Example: points with M 4.9 and 19.6 plus one new point become 4.9, 9.8,
                    // 19.6, with Ids 1, 2, 3.
                    AmplitudeParam addParam = new AmplitudeParam() { M = 9.8f, G = 1f };
                    shockAmplitudeList.Add(addParam);
                }
                SortShockAmplitudeList(shockAmplitudeList);
            }
            else if (updatePointNum < shockAmplitudeList.Count)//删除
            {
                // Points with an Id above the new count are removed, which relies on Ids running
                // from 1 to Count; with four points and AmplitudeNum 2, Ids 3 and 4 go.
                var needRemoveParams = shockAmplitudeList.Where(s => s.Id > updatePointNum).ToList();
                for (int i = 0; i < needRemoveParams.Count; i++)
                {
                    shockAmplitudeList.Remove(needRemoveParams[i]);
                }
            }
        }
        /// <summary>
        /// 冲击振动列表排序
        /// </summary>
        /// <param name="shockAmplitudeList"></param>
        private void SortShockAmplitudeList(ObservableCollection<AmplitudeParam> shockAmplitudeList)
        {
            // OrderBy is stable, so points with equal M keep their current order.
            List<AmplitudeParam> SortList = shockAmplitudeList.OrderBy(s => s.M).ToList();
            // The list is cleared and refilled in place so bindings to this collection see the new
            // order.
            shockAmplitudeList.Clear();
            for (int i = 0; i < SortList.Count; i++)
            {
                SortList[i].Id = i + 1;
                shockAmplitudeList.Add(SortList[i]);
            }
        }

        /// <summary>
        /// 创建等差冲击振幅列表
        /// </summary>
        public void CreateShockAmplitude()
        {
            ObservableCollection<AmplitudeParam> shockAmplitudeList = ShockAmplitudeList;
            int pointnum = AmplitudeNum;
            shockAmplitudeList.Clear();
            for (int i = 0; i < pointnum; i++)
            {
                // Points are evenly spaced from 0 to MaxG: three points with MaxG 10 give G = 0,
                // 5, 10 and M = 0, 49, 98. One point gets MaxG, and zero points leave the list
                // empty.
                float phase_accel = pointnum > 1 ? i * MaxG / (pointnum - 1) : MaxG;
                AmplitudeParam param = new AmplitudeParam() { G = phase_accel, M = 9.8f * phase_accel };
                shockAmplitudeList.Add(param);
            }
            SortShockAmplitudeList(shockAmplitudeList);
        }
    }
}
