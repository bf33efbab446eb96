using System;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// The text (or resource key) that stands for an enum member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumDescriptionAttribute : Attribute
    {
        public EnumDescriptionAttribute(string description)
        {
            Description = description;
        }

        public string Description { get; private set; }
    }
}
