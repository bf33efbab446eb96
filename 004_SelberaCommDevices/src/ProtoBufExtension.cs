using System;
using System.IO;

namespace Selbera.Domain.DataProcessing
{
    /// <summary>
    /// Protobuf messages carried as Base64 text (live data, tasks).
    /// </summary>
    public static class ProtoBufExtension
    {
        public static T DeserializeFromString_PB<T>(this string base64)
        {
            using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(base64.Trim().Trim('"'))))
            {
                return ProtoBuf.Serializer.Deserialize<T>(stream);
            }
        }
    }
}
