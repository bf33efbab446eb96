/*
 * Carries calibration reminder settings as plain properties: an enabled flag, a day count, and the
 * last and next calibration dates held as unparsed strings.
 */
using Selbera.Comm.Core;
using Selbera.Comm.Devices.DPG2.Data.Enums;
using Selbera.Domain.Unity;
using Selbera.Comm.Data.DPG2.Datas;
using Selbera.Comm.Data;
using Selbera.Comm.Devices.SCPI;
using Selbera.Domain.DataProcessing;
using Selbera.Comm.Commander;

namespace Selbera.Comm.Devices.DPG2
{
    public class CalReminderInfo
    {
        public bool IsEnabled { get; set; }
        public int ReminderDays { get; set; }
        public string LastCalDate { get; set; }
        public string NextCalDate { get; set; }
    }
}
