/*
 * Abstract serializable base for valve instruments that adds nothing to DIInstrument beyond two
 * forwarding constructors and the protobuf-net subtype link to DIValveOpening.
 */
using System;
using ProtoBuf;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// ProtoInclude tag 200 lets protobuf-net write and restore a DIValveOpening through this type;
    /// the number must stay fixed and unused by other members here, or stored data will not read
    /// back.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(200, typeof(DIValveOpening))]
    public abstract class DIValveInstrument : DIInstrument
    {
        #region Constructor/Initializing

        public DIValveInstrument()
        {
        }

        public DIValveInstrument(Guid id, string name, string sn, string note, string owner, string location, string model, CreationFlag creationFlag, InstrumentCategory category, DITRange input, DITRange output, DIXferFunction xferFunction, DITError error, DITTestInfo testInfo, Guid groupID, int resultCount, DITaskFuzzySearchKey searchKey, string manufacturer, DateTime createTime, DateTime updateTime)
            : base(id, name, sn, note, owner, location, model, creationFlag, category, input, output, xferFunction, error, testInfo, groupID, resultCount, searchKey, manufacturer, createTime, updateTime)
        {
        }

        #endregion
    }

}
