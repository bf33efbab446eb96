/*
 * Checks the domain quantity types: conversion between units of one quantity, arithmetic and
 * comparison across units, and equality and hashing by converted value. It also covers the parsing
 * of unit names and codes and the refusal to mix quantities. One test scans the assembly by
 * reflection, so every unit class that has a matching collection is held to the same membership
 * rule.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Selbera.Domain;
using Selbera.Domain.Concentration;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;
using Selbera.Exceptions.Domain;
using Xunit;

namespace Selbera.Tests.Domain
{
    public class UnitConversionTests
    {
        [Fact]
        public void ConvertsValuesBetweenUnitsOfOneQuantity()
        {
            Assert.Equal(100, new Pressure(1, PressureUnit.bar).ToUnit(PressureUnit.kPa).Value, 9);
            Assert.Equal(6.894757, new Pressure(1, PressureUnit.psi).ToUnit(PressureUnit.kPa).Value, 6);
            Assert.Equal(212, new Temperature(100, TemperatureUnit.C).ToUnit(TemperatureUnit.F).Value, 9);
            // ToUnit converts a temperature point, including the offset, while ToUnit_Span
            // converts a difference: a span of 10 C is 18 F.
            Assert.Equal(18, new Temperature(10, TemperatureUnit.C).ToUnit_Span(TemperatureUnit.F).Value, 9);
            Assert.Equal(0.02, new Current(20, CurrentUnit.mA).ToUnit(CurrentUnit.A).Value, 12);
            Assert.Equal(60, new PressureChangeRate(1, PressureChangeRateUnit.Pas).ToUnit(PressureChangeRateUnit.Pamin).Value, 9);
            // 1.5 bar plus 50 kPa (0.5 bar) equals 2 bar, and the comparison holds because 1 bar
            // is 100 kPa.
            Assert.True(new Pressure(1.5, PressureUnit.bar) + new Pressure(50, PressureUnit.kPa) == new Pressure(2, PressureUnit.bar));
            Assert.True(new Pressure(1, PressureUnit.bar) > new Pressure(99, PressureUnit.kPa));

            var range = new PressureRange(-1, 2, PressureUnit.bar).ToUnit(PressureUnit.kPa);
            Assert.Equal(PressureUnit.kPa, range.Unit);
            Assert.Equal(-100, range.LowerValue, 9);
            Assert.Equal(200, range.UpperValue, 9);

            var co2 = new CarbonDioxideRange(0.1, 0.5, CarbonDioxideUnit.Percent).ToUnit(CarbonDioxideUnit.ppm);
            Assert.Equal(CarbonDioxideUnit.ppm, co2.Unit);
            // 0.1 percent is 1000 ppm, since one percent is 10000 ppm.
            Assert.Equal(1000, co2.LowerValue, 9);
            Assert.Equal(5000, co2.UpperValue, 9);
        }

        [Fact]
        public void EqualValuesInOtherUnitsAreOneKey()
        {
            // 1 V and 1000 mV count as one key, so both equality and hash codes go by the
            // converted value.
            Assert.Single(new HashSet<Voltage> { new Voltage(1, VoltageUnit.V), new Voltage(1000, VoltageUnit.mV) });
            Assert.False(new List<Voltage> { new Voltage(1, VoltageUnit.V) }.Contains(Voltage.Empty));
        }

        [Fact]
        public void ParsesUnitNamesAndCodesIntoOneUnitAcrossCollections()
        {
            // The .a suffix is dropped when parsing, for psi and kPa alike.
            Assert.Equal(PressureUnit.psi, PressureUnit.Parse("psi.a"));
            Assert.Equal(TemperatureUnit.C, Unit.Parse("°C"));
            Assert.Equal(ResistanceUnit.Ohm, Unit.Parse(1281));
            Assert.Equal(PressureUnit.kPa, Unit.Parse("kPa.a"));
            Assert.False(Unit.TryParse("furlong", out var none));
            Assert.True(none.IsEmpty());
            Assert.NotEqual(PressureUnit.inH2O, PressureUnit.inH2O_4C);

            // Units the quantity classes take from the catalogue are members of their own collections.
            var keyed = new Dictionary<Unit, string> { { PressureUnit.kPa, "KPA" } };
            // The kPa found in the collection's array must hash and compare equal to
            // PressureUnit.kPa for the lookup to find the entry.
            Assert.Equal("KPA", keyed[PressureUnitCollection.Units.UnitsArray.First(u => u.Display == "kPa")]);
        }

        [Fact]
        public void EveryUnitOfTheUnitClassesIsInItsCollection()
        {
            // Reflection reports static classes as abstract and sealed, so this selects every
            // static class whose name ends in Unit.
            var unitClasses = typeof(Unit).Assembly.GetTypes().Where(t => t.IsAbstract && t.IsSealed && t.Name.EndsWith("Unit"));
            foreach (var unitClass in unitClasses)
            {
                var collection = unitClass.Assembly.GetType(unitClass.FullName + "Collection");
                var isUnit = unitClass.GetMethod("IsUnit", new[] { typeof(Unit) });
                // Unit classes without a matching Collection type or an IsUnit(Unit) method are
                // skipped.
                if (collection == null || isUnit == null) continue;
                foreach (var property in unitClass.GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => p.PropertyType == typeof(Unit)))
                {
                    // These three property names are exempt from the membership rule.
                    if (property.Name is "unknown" or "None" or "Flow") continue;
                    Assert.True((bool)isUnit.Invoke(null, new[] { property.GetValue(null) }), unitClass.Name + "." + property.Name);
                }
            }
        }

        [Fact]
        public void RefusesToMixUnitsOfDifferentQuantities()
        {
            var pressure = new Pressure(1, PressureUnit.bar);
            var temperature = new Temperature(20, TemperatureUnit.C);
            Assert.False(UnitConverter.HasBridge(pressure.Unit, temperature.Unit));
            Assert.True(double.IsNaN(UnitConverter.Transfer(1.0, PressureUnit.bar, TemperatureUnit.C)));
            // The initializer sets Unit after the constructor runs, so this operand carries a
            // temperature unit instead of being empty. The comparison therefore reaches the unit
            // check and throws.
            Assert.Throws<CalculateException>(() => pressure < new Pressure(1, TemperatureUnit.C) { Unit = TemperatureUnit.C });
            Assert.True(pressure.ToUnit(TemperatureUnit.C).IsEmpty());
            Assert.True(new Pressure(1, TemperatureUnit.C).IsEmpty());
            Assert.Throws<CalculateException>(() => pressure + Pressure.Empty);
        }
    }
}
