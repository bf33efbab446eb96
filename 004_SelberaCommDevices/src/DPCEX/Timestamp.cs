/*
 * Protobuf-net message holding a time as whole Seconds (tag 1, long) and Nanos (tag 2, int); both
 * start at 0, and fields it does not know are kept in the extension object.
 */
namespace Selbera.Comm.Devices.DPCEX
{
using global::System;
using global::System.Collections.Generic;

  [global::ProtoBuf.ProtoContract()]
  public partial class Timestamp : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [global::ProtoBuf.ProtoMember(1, Name="seconds")]
    public long Seconds { get; set; } = default!;

    [global::ProtoBuf.ProtoMember(2, Name="nanos")]
    public int Nanos { get; set; } = default!;
  }
}
