/*
 * Protobuf-net message for a task record holding revision, id, a creation flag, category, name,
 * serial number, create and update dates, and result. Tags 1 to 9 are what goes on the wire, so
 * they must stay fixed; Name sets the schema name, and members without one use their property
 * name. Fields the class does not know are kept in the extension object.
 */
namespace Selbera.Comm.Devices.DPCEX
{
using global::System;
using global::System.Collections.Generic;
using global::System.ComponentModel;

  [global::ProtoBuf.ProtoContract()]
  public partial class TTask : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [global::ProtoBuf.ProtoMember(1, Name="revision")]
    public uint Revision { get; set; } = default!;

    /// <summary>
    /// Strings start as "" and carry DefaultValue(""), so protobuf-net treats an empty string as
    /// the default value and an absent field leaves "" rather than null.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, Name="id")]
    [global::System.ComponentModel.DefaultValue("")]
    public string Id { get; set; } = "";

    [global::ProtoBuf.ProtoMember(3)]
    public bool createFlag { get; set; } = default!;

    [global::ProtoBuf.ProtoMember(4, Name="category")]
    public uint Category { get; set; } = default!;

    [global::ProtoBuf.ProtoMember(5, Name="name")]
    [global::System.ComponentModel.DefaultValue("")]
    public string Name { get; set; } = "";

    [global::ProtoBuf.ProtoMember(6, Name="sn")]
    [global::System.ComponentModel.DefaultValue("")]
    public string Sn { get; set; } = "";

    [global::ProtoBuf.ProtoMember(7)]
    [global::System.ComponentModel.DefaultValue("")]
    public string createDate { get; set; } = "";

    [global::ProtoBuf.ProtoMember(8)]
    [global::System.ComponentModel.DefaultValue("")]
    public string updateDate { get; set; } = "";

    [global::ProtoBuf.ProtoMember(9, Name="result")]
    public uint Result { get; set; } = default!;

  }
}
