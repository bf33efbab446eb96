/*
 * Pairs a channel type with its list of values; a default instance leaves ChannelValues null.
 */
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.DPCEX
{
    public struct ChannelStruct
    {
        public ChannelType ChannelType { set; get; }
        public List<ValueAndUnit> ChannelValues { set; get; }
    }
}
