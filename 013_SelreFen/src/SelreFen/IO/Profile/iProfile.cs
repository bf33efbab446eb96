using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace SelreFen.IO.Profile
{
    /// <summary>
    /// 配置文件读写
    /// Reads and writes the properties of an [iProfileBinding] class in an INI profile file: the
    /// [iProfileKey] of each property names its section and key. Every write saves the file.
    /// </summary>
    public class iProfile
    {
        private readonly Type binding;
        private readonly String path;

        public iProfile(Type binding, String path)
        {
            this.binding = binding;
            this.path = path;
        }

        /// <summary>
        /// 读取配置项. A missing file or key reads as the type's default value.
        /// </summary>
        public T Read<T>([CallerMemberName] String property = null)
        {
            List<String> lines = Load();
            int index = Find(lines, KeyOf(property));
            if (index < 0)
                return default(T);
            String text = lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
            return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 写入配置项, adding the key (and its section) when the file lacks it.
        /// </summary>
        public void Write(Object value, [CallerMemberName] String property = null)
        {
            iProfileKeyAttribute key = KeyOf(property);
            List<String> lines = Load();
            String line = key.Key + "=" + Convert.ToString(value, CultureInfo.InvariantCulture);
            int index = Find(lines, key);
            if (index >= 0)
            {
                lines[index] = line;
            }
            else
            {
                int section = lines.FindIndex(l => IsSection(l, key.Section));
                if (section < 0)
                {
                    lines.Add("[" + key.Section + "]");
                    section = lines.Count - 1;
                }
                int end = lines.FindIndex(section + 1, l => l.Trim().StartsWith("["));
                lines.Insert(end < 0 ? lines.Count : end, line);
            }
            File.WriteAllLines(path, lines.ToArray());
        }

        private iProfileKeyAttribute KeyOf(String property)
        {
            PropertyInfo info = binding.GetProperty(property, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
            return (iProfileKeyAttribute)Attribute.GetCustomAttribute(info, typeof(iProfileKeyAttribute));
        }

        private List<String> Load()
        {
            return File.Exists(path) ? new List<String>(File.ReadAllLines(path)) : new List<String>();
        }

        /// <summary>
        /// Index of the key's line inside its section, or -1. Names match without case, as in INI files.
        /// </summary>
        private static int Find(List<String> lines, iProfileKeyAttribute key)
        {
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                String line = lines[i].Trim();
                if (line.StartsWith("["))
                    inSection = IsSection(line, key.Section);
                else if (inSection && line.IndexOf('=') > 0 &&
                         String.Equals(line.Substring(0, line.IndexOf('=')).Trim(), key.Key, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }

        private static bool IsSection(String line, String section)
        {
            return String.Equals(line.Trim(), "[" + section + "]", StringComparison.OrdinalIgnoreCase);
        }
    }
}
