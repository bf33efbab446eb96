/*
 * Lists resistance sensor types by consecutive codes from 0x0001 to 0x0017, with Unknown at 0.
 * Most members carry a Description attribute whose display text can be read through reflection.
 */
using System.ComponentModel;

namespace Selbera.Comm.Devices.DPC2
{
    public enum RTDSensorType
    {
        Unknown = 0x0000,
        /// <summary>
        /// Ω_40 and Unknown are the only members with no Description attribute, so a lookup of
        /// display text finds none for them.
        /// </summary>
        Ω_40        = 0x0001,
        /// <summary>
        /// Member names begin with Ω, which C# accepts in identifiers; the Description text, such
        /// as R400, gives an ASCII label.
        /// </summary>
        [System.ComponentModel.Description("R400")]Ω_400       = 0x0002,
        [System.ComponentModel.Description("R4k")] Ω_4000      = 0x0003,
        /// <summary>
        /// Each platinum, copper and nickel member's Description puts the coefficient in
        /// parentheses; Pt100_3916, for example, reads as Pt100(3916).
        /// </summary>
        [System.ComponentModel.Description("Pt10(385)")]     Pt10_385    = 0x0004,
        [System.ComponentModel.Description("Pt50(385)")]     Pt50_385    = 0x0005,
        [System.ComponentModel.Description("Pt100(385)")]    Pt100_385   = 0x0006,
        [System.ComponentModel.Description("Pt200(385)")]    Pt200_385   = 0x0007,
        [System.ComponentModel.Description("Pt400(385)")]    Pt400_385   = 0x0008,
        [System.ComponentModel.Description("Pt500(385)")]    Pt500_385   = 0x0009,
        [System.ComponentModel.Description("Pt1000(385)")]   Pt1000_385  = 0x000A,
        [System.ComponentModel.Description("Pt25(385)")]     Pt25_385    = 0x000B,
        [System.ComponentModel.Description("Pt100(3916)")]   Pt100_3916  = 0x000C,
        [System.ComponentModel.Description("Pt100(3926)")]   Pt100_3926  = 0x000D,
        [System.ComponentModel.Description("Pt100(391)")]    Pt100_391   = 0x000E,
        [System.ComponentModel.Description("Cu100(428)")]    Cu100_428   = 0x000F,
        [System.ComponentModel.Description("Cu50(426)")]     Cu50_426    = 0x0010,
        [System.ComponentModel.Description("Cu50(428)")]     Cu50_428    = 0x0011,
        [System.ComponentModel.Description("Cu10(427)")]     Cu10_427    = 0x0012,
        [System.ComponentModel.Description("Ni100(617)")]    Ni100_617   = 0x0013,
        [System.ComponentModel.Description("Ni100(618)")]    Ni100_618   = 0x0014,
        [System.ComponentModel.Description("Ni120(672)")]    Ni120_672   = 0x0015,
        [System.ComponentModel.Description("Ni1000")]        Ni1000      = 0x0016,
        /// <summary>
        /// AM1751 at 0x0017 is the highest code.
        /// </summary>
        [System.ComponentModel.Description("AM1751")]        AM1751      = 0x0017,
    }
}
