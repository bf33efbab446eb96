/*
 * Attribute with no data; since it declares no AttributeUsage, it can be applied to any target.
 */
using System;

namespace SelreFen.IO.Profile
{
    /// <summary>
    /// 实体类的绑定特性
    /// 用于标识实体类属性表示为配置项
    /// </summary>
    public class iProfileBinding : System.Attribute
    {
        public iProfileBinding()
        {
        }
    }
}
