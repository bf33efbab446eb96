/*
 * Holds a failure code with its text, compares codes by Code alone and provides the shared codes
 * that device calls report.
 */
using System;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Why a device call failed: a code and its description. Two codes are equal when their Code
    /// is, so a device code mapped again through GetDeviceErrorCode still equals its static.
    /// Empty (also new iErrorCode()) means no error.
    /// </summary>
    [Serializable]
    public class iErrorCode
    {
        public iErrorCode()
            : this(string.Empty, string.Empty)
        {
        }

        public iErrorCode(string code)
            : this(code, string.Empty)
        {
        }

        public iErrorCode(string code, string description)
        {
            // A null code or description becomes empty, so Code and Description are never null for
            // equality and hashing, and new iErrorCode(null) equals Empty.
            Code = code ?? string.Empty;
            Description = description ?? string.Empty;
        }

        public string Code { get; private set; }

        public string Description { get; private set; }

        /// <summary>
        /// Because comparison goes by Code, any freshly built code with the same Code, such as
        /// "2001", matches the static one under == and Equals, not only this instance.
        /// </summary>
        public static readonly iErrorCode Empty = new iErrorCode();
        public static readonly iErrorCode Fault0000 = new iErrorCode("0000", "No reply");
        public static readonly iErrorCode Fault1006 = new iErrorCode("1006", "Range not allowed");
        public static readonly iErrorCode Fault2001 = new iErrorCode("2001", "Reply has too few fields");
        public static readonly iErrorCode Fault2002 = new iErrorCode("2002", "Reply belongs to another address or command");
        public static readonly iErrorCode Fault2003 = new iErrorCode("2003", "Reply value out of its set");
        public static readonly iErrorCode Fault2005 = new iErrorCode("2005", "Reply could not be read");
        public static readonly iErrorCode Fault2011 = new iErrorCode("2011", "Reply frame is malformed");
        public static readonly iErrorCode Fault2012 = new iErrorCode("2012", "Reply CRC is wrong");
        public static readonly iErrorCode Fault2013 = new iErrorCode("2013", "Error reply too short");
        public static readonly iErrorCode Fault3001 = new iErrorCode("3001", "Reply value could not be parsed");
        public static readonly iErrorCode Fault3002 = new iErrorCode("3002", "Reply check failed");
        public static readonly iErrorCode Fault3003 = new iErrorCode("3003", "Too many items");
        public static readonly iErrorCode Fault4000 = new iErrorCode("4000", "Bad argument");
        public static readonly iErrorCode Fault5000 = new iErrorCode("5000", "Read-back differs from the value written");
        public static readonly iErrorCode Fault6000 = new iErrorCode("6000", "Device reported an error");

        public static bool operator ==(iErrorCode a, iErrorCode b)
        {
            // Handles both sides null as well as the same instance; exactly one null gives false.
            // Description is not compared, so codes with the same Code and different texts are
            // equal.
            if (ReferenceEquals(a, b)) return true;
            if (a is null || b is null) return false;
            return a.Code == b.Code;
        }

        public static bool operator !=(iErrorCode a, iErrorCode b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            // The as cast turns an object of any other type into null, which then compares false
            // against this non-null instance.
            return this == obj as iErrorCode;
        }

        public override int GetHashCode()
        {
            // Hashes only Code, matching ==, so equal codes fall in the same bucket of a
            // dictionary or set.
            return Code.GetHashCode();
        }

        public override string ToString()
        {
            // Gives Code alone when there is no text: Fault2001 gives "2001 Reply has too few
            // fields" and Empty gives an empty string.
            return string.IsNullOrEmpty(Description) ? Code : Code + " " + Description;
        }
    }
}
