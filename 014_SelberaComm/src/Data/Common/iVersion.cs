using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// A firmware version: prefix (model), major.minor.build.revision, suffix. Versions compare by
    /// their numbers; they are equal when every part is. Empty is a new value each time, so a
    /// caller may fill it in.
    /// </summary>
    [Serializable]
    public class iVersion
    {
        public iVersion()
        {
        }

        /// <summary>
        /// version is "major.minor[.build[.revision]]"; parts that are not numbers stay -1.
        /// </summary>
        public iVersion(string prefix, string version)
        {
            Prefix = prefix;
            string[] parts = (version ?? string.Empty).Split('.');
            MajorVersion = Part(parts, 0);
            MinorVersion = Part(parts, 1);
            BuildNumber = Part(parts, 2);
            Revision = Part(parts, 3);
        }

        private static int Part(string[] parts, int index)
        {
            int value;
            return index < parts.Length && int.TryParse(parts[index], out value) ? value : -1;
        }

        public static iVersion Empty
        {
            get { return new iVersion(); }
        }

        public string Prefix { get; set; } = string.Empty;
        public int MajorVersion { get; set; } = -1;
        public int MinorVersion { get; set; } = -1;
        public int BuildNumber { get; set; } = -1;
        public int Revision { get; set; } = -1;
        public string Suffix { get; set; } = string.Empty;

        private int CompareTo(iVersion other)
        {
            if (other is null) return 1;
            int c = MajorVersion.CompareTo(other.MajorVersion);
            if (c == 0) c = MinorVersion.CompareTo(other.MinorVersion);
            if (c == 0) c = BuildNumber.CompareTo(other.BuildNumber);
            if (c == 0) c = Revision.CompareTo(other.Revision);
            return c;
        }

        public static bool operator >(iVersion a, iVersion b) { return Compare(a, b) > 0; }
        public static bool operator <(iVersion a, iVersion b) { return Compare(a, b) < 0; }
        public static bool operator >=(iVersion a, iVersion b) { return Compare(a, b) >= 0; }
        public static bool operator <=(iVersion a, iVersion b) { return Compare(a, b) <= 0; }
        public static bool operator ==(iVersion a, iVersion b) { return Equals(a, b); }
        public static bool operator !=(iVersion a, iVersion b) { return !Equals(a, b); }

        private static int Compare(iVersion a, iVersion b)
        {
            return a is null ? (b is null ? 0 : -1) : a.CompareTo(b);
        }

        public override bool Equals(object obj)
        {
            iVersion other = obj as iVersion;
            return other is object && CompareTo(other) == 0 && Prefix == other.Prefix && Suffix == other.Suffix;
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        /// <summary>
        /// "Prefix Vmajor.minor.build.revisionSuffix" (e.g. "DPG V4.2.0.0"), the form
        /// CSTVersionToiVersion reads; parts not set are left out.
        /// </summary>
        public override string ToString()
        {
            string numbers = MajorVersion + "." + MinorVersion;
            if (BuildNumber >= 0) numbers += "." + BuildNumber + "." + Revision;
            return (string.IsNullOrEmpty(Prefix) ? "" : Prefix + " ") + "V" + numbers + Suffix;
        }
    }
}
