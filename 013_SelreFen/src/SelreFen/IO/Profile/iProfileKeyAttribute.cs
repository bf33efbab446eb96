/*
 * Attribute that can be placed once on a property or field, and is inherited by derived types. It
 * names the key and section of a configuration entry; both default to an empty string, not null,
 * until they are set.
 */
using System;

namespace SelreFen.IO.Profile
{
    /// <summary>
    /// 实体属性映射配置特性
    /// 用于实体属性表示为配置项时指明配置项和配置段信息
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class iProfileKeyAttribute : System.Attribute
    {
        /// <summary>
        /// 实体属性在配置文件中键值
        /// </summary>
        public String Key
        {
            get { return this.key; }
            set { this.key = value; }
        }
        private String key = String.Empty;

        /// <summary>
        /// 实体属性在配置文件中所在段名
        /// </summary>
        public String Section
        {
            get { return this.section; }
            set { this.section = value; }
        }
        private String section = String.Empty;

    }
}
