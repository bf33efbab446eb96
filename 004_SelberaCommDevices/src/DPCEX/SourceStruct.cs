/*
 * Describes one source output by its channel, its value kind and a single value with its unit.
 */
using System;
using Selbera.Comm.Data.Common;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    public struct SourceStruct
    {
        public ChannelType ChannelType;
        public SourceValueType ValueType;
        public double OutputValue1;
        public Unit OutputUnit1;

    }
}
