/*
 * Declares a double Value paired with a Unit, plus an emptiness check.
 */
using System;

namespace Selbera.Domain
{
    public interface IPhysicalQuantity
    {
        Double Value { get; set; }
        Unit Unit { get; set; }
        Boolean IsEmpty();
    }
}
