/*
 * Protobuf-net message pairing DivideType and CalType (tags 1 and 2, defaulting to Value and
 * Output) with a list of SegmentError under tag 3. Errors has no setter, so deserialisation adds
 * entries to the list created with the object; unknown fields go to the extension object.
 */
namespace Selbera.Comm.Devices.DPCEX
{
using global::System;
using global::System.Collections;
using global::System.Collections.Generic;
  [global::ProtoBuf.ProtoContract()]
  public partial class TError : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [global::ProtoBuf.ProtoMember(1)]
    public ErrorDivideType DivideType { get; set; } = default!;

    [global::ProtoBuf.ProtoMember(2)]
    public ErrorCalType CalType { get; set; } = default!;

    private readonly List<SegmentError> _errors = new List<SegmentError>();
    [global::ProtoBuf.ProtoMember(3)]
    public List<SegmentError> Errors
    {
      get { return _errors; }
    }

  }
}
