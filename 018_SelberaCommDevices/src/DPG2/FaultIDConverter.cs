/*
 * Supplies a shared, lazily built table that maps device fault codes, the strings "1000" through
 * "1029", to Chinese description text. The table is created on the first read of FaultDictionary
 * inside a lock and is returned as is on later reads. Callers look codes up in it directly.
 */
using System.Collections.Generic;
namespace Selbera.Comm.Data.DPG2
{
    public static class FaultIDConverter
    {
        /// <summary>
        /// Stays null until the first read of FaultDictionary; nothing else assigns it.
        /// </summary>
        private static Dictionary<string,string> _FaultDictionary ;
        public static Dictionary<string, string> FaultDictionary
        {
            get
            {
                // Checks outside the lock first so later reads skip locking, then checks again
                // inside because another thread may have built the table while this one waited.
                if (_FaultDictionary == null)
                {
                    lock (_lock)
                    {
                       if (_FaultDictionary == null)
                       {
                           _FaultDictionary = new Dictionary<string, string>();
                           // Keys run consecutively from 1000 to 1029, thirty entries in all; Add
                           // throws on a duplicate key, so any new code must be unique.
                           _FaultDictionary.Add("1000", "接受缓冲区溢出");
                           _FaultDictionary.Add("1001", "越级操作");
                           _FaultDictionary.Add("1002", "没有这个放大倍数");
                           _FaultDictionary.Add("1003", "没有这个恒流");
                           _FaultDictionary.Add("1004", "数字字符串含非法字符");
                           _FaultDictionary.Add("1005", "单位不合法");
                           _FaultDictionary.Add("1006", "量程非法");
                           _FaultDictionary.Add("1007", "参数不正确");
                           _FaultDictionary.Add("1008", "仪表没有做过量程标定");
                           _FaultDictionary.Add("1009", "温补总数超范围");
                           _FaultDictionary.Add("1010", "温补参考点超范围");
                           _FaultDictionary.Add("1011", "温补点号超范围");
                           _FaultDictionary.Add("1012", "线性点号超范围");
                           _FaultDictionary.Add("1013", "线性点总数超范围");
                           _FaultDictionary.Add("1014", "工作模式错误");
                           _FaultDictionary.Add("1015", "仪表编号超长");
                           _FaultDictionary.Add("1016", "数据不可以清0");
                           _FaultDictionary.Add("1017", "参数个数不够");
                           _FaultDictionary.Add("1018", "没有这个指令");
                           _FaultDictionary.Add("1019", "操作码错误");
                           _FaultDictionary.Add("1020", "r/w错误");
                           _FaultDictionary.Add("1021", "文件号超范围");
                           _FaultDictionary.Add("1022", "电池检测温度值太低");
                           _FaultDictionary.Add("1023", "压力单位名称错误");
                           _FaultDictionary.Add("1024", "不正确的压力单位");
                           _FaultDictionary.Add("1025", "串口地址超范围1-255");
                           _FaultDictionary.Add("1026", "波特率不正确");
                           _FaultDictionary.Add("1027", "24v关断时间参数不正确");
                           _FaultDictionary.Add("1028", "标签号不对");
                           _FaultDictionary.Add("1029", "参数超长");
                       }
                    }
                }
                return _FaultDictionary;
            }
        }

        /// <summary>
        /// Static field initialisers run when the type initialises, before the getter first uses
        /// this lock object.
        /// </summary>
        private static object _lock = new object();
    }
}
