/*
 * Plain record of one Plug and Play device: its identifier, name, description, service, status,
 * vendor and product IDs, and class GUID.
 */
using System;
namespace Selbera.Comm.Core.CommClient.GPIB
{
public struct PnPEntityInfo
{        
    public string PNPDeviceID;
    public string Name;
    public string Description;
    public string Service;
    public string Status;
    public ushort VendorID;
    public ushort ProductID;
    public Guid ClassGuid;
}
}
