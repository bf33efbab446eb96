/*
 * Defines a protobuf-serializable pressure-transducer subtype of the pressure instrument that adds
 * no members of its own. Both constructors only defer to the base class.
 */
using System;
using PBR = ProtoBuf.ProtoMemberAttribute;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// 压力变送器
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class DIPressureTransducer : DIPressureInstrument
    {
        /// <summary>
        /// Leaves every member at its default, giving the ProtoContract serializer a way to create
        /// an instance before it fills in members.
        /// </summary>
        public DIPressureTransducer(){}

        /// <summary>
        /// Forwards each argument unchanged. It passes string.Empty for the base parameter between
        /// searchKey and createTime, so callers cannot set that value through this type.
        /// </summary>
        public DIPressureTransducer(Guid id, string name, string sn, string note, string owner, string location,
            string model, CreationFlag creationFlag, InstrumentCategory category, DITRange input, DITRange output,
            DIXferFunction xferFunction, DITError error, DITTestInfo testInfo,
            Guid groupID, int resultCount, DITaskFuzzySearchKey searchKey,
            DateTime createTime, DateTime updateTime, DIPressureType pType)
            : base(id, name, sn, note, owner, location, model, creationFlag, category, input, output, xferFunction, error, testInfo, groupID, resultCount, searchKey, string.Empty, createTime, updateTime, pType)
        { }
    }
}
