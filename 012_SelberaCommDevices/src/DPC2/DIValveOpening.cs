/*
 * Models a valve opening instrument: the shared instrument data goes to DIValveInstrument, and
 * this type adds a transmitter type and a HART process type, each serialized by protobuf-net and
 * backed by a field with a default.
 */
using System;
using Selbera.Comm.Common.Resources;
using ProtoBuf;

namespace Selbera.Comm.Devices.DPC2
{
    [ProtoContract]
    public class DIValveOpening : DIValveInstrument
    {
        #region Serialization Members

        /// <summary>
        /// Tags 1 and 2 identify these two values in stored data, so they must not be renumbered or
        /// reused for other members.
        /// </summary>
        [ProtoMember(1)]
        public TransmitterType TransmitterType
        {
            get { return _transmitterType; }
            set { _transmitterType = value; }
        }

        [ProtoMember(2)]
        public HARTProcessType HartProcessType
        {
            get { return _hartProcessType; }
            set { _hartProcessType = value; }
        }

        #endregion Serialization Members


        #region Private Members

        /// <summary>
        /// Field initializers run before any constructor body, so an instance from the
        /// parameterless constructor starts as Analog with PV.
        /// </summary>
        private TransmitterType _transmitterType = Selbera.Comm.Devices.DPC2.TransmitterType.Analog;
        private HARTProcessType _hartProcessType = HARTProcessType.PV;

        #endregion Private Members

        #region Constructor/Initializing

        public DIValveOpening()
            : base()
        {
        }

        public DIValveOpening(Guid id, string name, string sn, string note, string owner, string location, string model, CreationFlag creationFlag, InstrumentCategory category, DITRange input, DITRange output, DIXferFunction xferFunction, DITError error, DITTestInfo testInfo, Guid groupID, int resultCount, DITaskFuzzySearchKey searchKey, string manufacturer, DateTime createTime, DateTime updateTime, TransmitterType transmitterType, HARTProcessType hartProcessType)
            : base(id, name, sn, note, owner, location, model, creationFlag, category, input, output, xferFunction, error, testInfo, groupID, resultCount, searchKey, manufacturer, createTime, updateTime)
        {
            // Overwrites those defaults with the caller's values once the base constructor has
            // stored the shared fields.
            TransmitterType = transmitterType;
            HartProcessType = hartProcessType;
        }

        #endregion

    }
}
