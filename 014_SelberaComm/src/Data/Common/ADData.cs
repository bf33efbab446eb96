/*
 * Holds one AD gear reading: the gear, the ideal input for that gear, and the value actually read
 * back, in mA according to the field notes. The constructors chain to the three-argument one,
 * filling a missing input with NaN and a missing result with 0. Empty marks both values NaN under
 * ADTimes.Unknown. FindBestAD scans a list of such readings and picks the one whose result lies
 * closest to 2 without exceeding 2.1.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// 表示某个档位的AD数据信息
    /// </summary>
    [Serializable()]
    public struct ADData
    {
        #region - 字段定义

        /// <summary>
        /// 当前的档位信息
        /// </summary>
        private ADTimes _times;

        /// <summary>
        /// 档位输出的AD值信息，，只针对最理想的输出状态，如（1x量程，10x量程输出值，其他输出不计入此处）单位mA
        /// </summary>
        private double _input;

        /// <summary>
        /// 是实际读取仪表得到的AD值信息单位mA
        /// </summary>
        private double _result;

        #endregion

        #region - 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="times">档位</param>
        /// <param name="input">档位输入值</param>
        /// <param name="result">实际档位的输出值</param>
        public ADData(ADTimes times, double input, double result)
        {
            _times = times;
            _input = input;
            _result = result;
        }
      
        /// <summary>
        ///  构造函数
        /// </summary>
        /// <param name="times">档位</param>
        /// <param name="input">档位输入值</param>
        public ADData(ADTimes times, double input) : this(times, input, 0)
        {
        }
   
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="times">档位</param>
        public ADData(ADTimes times) : this(times, double.NaN, 0)
        {
        }
        #endregion

        #region - 属性定义

        /// <summary>
        /// 档位的定义属性
        /// </summary>
        public ADTimes Times { get { return _times; } set { _times = value; } }

        /// <summary>
        /// 该档位的输入值，一般是固定值，如1倍2mA
        /// </summary>
        public double Input { get { return _input; } set { _input = value; } }

        /// <summary>
        /// 可以通过通讯直接读取到的实际的电压
        /// </summary>
        public double Result { get { return _result; } set { _result = value; } }

        /// <summary> 
        /// 获取一个空的ADData对象
        /// </summary>
        public static ADData Empty
        {
            get
            {
                // Unlike the one-argument constructor, which leaves Result at 0, this sets both
                // values to NaN.
                return new ADData(ADTimes.Unknown, double.NaN, double.NaN);
            }
        }
        #endregion

        #region - 方法定义
        /// <summary>
        /// 返回表示当前的字符串
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            return string.Format("Times:{0}    Input:{1}    Result:{2}",
                ((int)_times).ToString(), _input.ToString(), _result.ToString());
        }
        /// <summary>
        /// 寻找最接近的2mA的档位，假设已经排过序列的情况
        /// </summary>
        /// <param name="ads">档位</param>
        /// <returns>ADData</returns>
        public static ADData FindBestAD(List<ADData> ads)
        {

            // The seed result of 0 sits 2 away from the target, so only a result above 0 and at
            // most 2.1 can replace it. With an empty list, or with no such reading, this x1 seed
            // is returned.
            ADData ada = new ADData(ADTimes.x1, double.NaN, 0);
            for (int i = 0; i < ads.Count; i++)
            {
                if (ads[i].Result > 2.1)
                    continue;
                // The strict comparison keeps the earlier entry on a tie, and a NaN result never
                // wins. Example: results 2.3, 1.5, 1.98 and 2.05 give 1.98, because 2.3 is skipped
                // and 2.05 is 0.05 off.
                if (Math.Abs(ada.Result - 2) > Math.Abs(ads[i].Result - 2))
                    ada = ads[i];
            }
       
            return ada;
        }

        #endregion
    }

}
