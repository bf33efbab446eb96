using System;
using ProtoBuf;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A task: the instrument under test with its ranges, transfer function, error limits and test
    /// settings, as the DPC2 stores it (protobuf; Base64 on the wire). The families are told apart
    /// by their ProtoInclude numbers, which stay clear of the member numbers 1-20.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(100, typeof(DIPressureInstrument))]
    [ProtoInclude(101, typeof(DITemperatureInstrument))]
    [ProtoInclude(102, typeof(DIValveInstrument))]
    [ProtoInclude(103, typeof(DILoopInstrument))]
    [ProtoInclude(104, typeof(DIFlowInstrument))]
    public abstract class DIInstrument
    {
        public DIInstrument() { }

        public DIInstrument(Guid id, string name, string sn, string note, string owner, string location, string model,
            CreationFlag creationFlag, InstrumentCategory category, DITRange input, DITRange output,
            DIXferFunction xferFunction, DITError error, DITTestInfo testInfo,
            Guid groupId, int resultCount, DITaskFuzzySearchKey searchKey, string manufacturer,
            DateTime createTime, DateTime updateTime)
        {
            Id = id;
            Name = name;
            SN = sn;
            Note = note;
            Owner = owner;
            Location = location;
            Model = model;
            CreationFlag = creationFlag;
            Category = category;
            InputRange = input;
            OutputRange = output;
            XferFunction = xferFunction;
            TError = error;
            TestInfo = testInfo;
            GroupId = groupId;
            ResultCount = resultCount;
            SearchKey = searchKey;
            Manufacturer = manufacturer;
            CreateTime = createTime;
            UpdateTime = updateTime;
        }

        [ProtoMember(1)] public Guid Id { get; set; }
        [ProtoMember(2)] public string Name { get; set; }
        [ProtoMember(3)] public string SN { get; set; }
        [ProtoMember(4)] public string Note { get; set; }
        [ProtoMember(5)] public string Owner { get; set; }
        [ProtoMember(6)] public string Location { get; set; }
        [ProtoMember(7)] public string Model { get; set; }
        [ProtoMember(8)] public CreationFlag CreationFlag { get; set; }
        [ProtoMember(9)] public InstrumentCategory Category { get; set; }
        [ProtoMember(10)] public DITRange InputRange { get; set; }
        [ProtoMember(11)] public DITRange OutputRange { get; set; }
        [ProtoMember(12)] public DIXferFunction XferFunction { get; set; }
        [ProtoMember(13)] public DITError TError { get; set; }
        [ProtoMember(14)] public DITTestInfo TestInfo { get; set; }
        [ProtoMember(15)] public Guid GroupId { get; set; }
        [ProtoMember(16)] public int ResultCount { get; set; }
        [ProtoMember(17)] public DITaskFuzzySearchKey SearchKey { get; set; }
        [ProtoMember(18)] public string Manufacturer { get; set; }
        [ProtoMember(19)] public DateTime CreateTime { get; set; }
        [ProtoMember(20)] public DateTime UpdateTime { get; set; }
    }

    /// <summary>
    /// Dial pressure gauge (ProtoInclude 200 of the pressure family).
    /// </summary>
    [ProtoContract]
    public class DIPressureDialGauge : DIPressureInstrument
    {
    }

    /// <summary>
    /// Digital pressure gauge (ProtoInclude 202 of the pressure family).
    /// </summary>
    [ProtoContract]
    public class DIPressureDigitalGauge : DIPressureInstrument
    {
    }

    /// <summary>
    /// I/P converter (ProtoInclude 204 of the pressure family).
    /// </summary>
    [ProtoContract]
    public class DIIPConverter : DIPressureInstrument
    {
    }

    /// <summary>
    /// Loop instruments: displayers, isolators, loop transmitters, limit switches.
    /// </summary>
    [ProtoContract]
    public class DILoopInstrument : DIInstrument
    {
    }

    /// <summary>
    /// Flow instruments.
    /// </summary>
    [ProtoContract]
    public class DIFlowInstrument : DIInstrument
    {
    }
}
