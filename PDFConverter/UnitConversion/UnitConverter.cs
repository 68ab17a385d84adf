/*
 * Converts lengths between the active Navisworks document's units and a unit that
 * ProductSettings.CommonSettings stores as text, and returns the scale factors. Document units
 * come from an enum switch that gives metres per unit. The settings unit is a string matched
 * against LookupProvider.StringTable entries through a hash switch, which an exact string
 * comparison then confirms. GetDocumentToSettingsScale multiplies the two sides together, while
 * the other public methods each return one side, per metre or per centimetre. Every public method
 * stores its result in the shared unitFactor field before returning it, and constructing an
 * instance first runs ApplicationBootstrap.Initialize.
 */
#region using
using System.Text;
using System.Windows.Forms;
using System.Windows;
using Autodesk.Navisworks;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.Interop.ComApi;
using System.Resources;
using System.Runtime.CompilerServices;

using Bootstrap;
#endregion
namespace UnitConversion
{
    /// <summary>
    /// The public methods read the document and the settings again on each call, so their results
    /// follow changes to either without needing a new instance. The static helpers wrap each host
    /// access and pass values around as object, with casts at the point of use.
    /// </summary>
    internal class UnitConverter
    {
        /// <summary>
        /// Holds only the most recent result, because each public method overwrites it before
        /// returning. Its meaning therefore depends on which method ran last. The constructor sets
        /// it to 1.
        /// </summary>
        private double unitFactor;

        #region _Unit_
        #region _GetPageGeoChordLengthUnitFactors_
        /// <summary>
        /// Returns settings units per document unit: it first finds metres per document unit, then
        /// scales by the settings unit's count per metre. Example: a Millimeters document gives
        /// 0.001, and the branch for hash 51892444 multiplies by 1000, so the result is 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetDocumentToSettingsScale()
        {
            // This is the same table as GetMetersPerDocumentUnit, so the two must change together.
            // Document units not listed here reach the default and are treated as factor 1.
            switch (GetDocumentUnits(GetActiveDocument()))
            {
                case Autodesk.Navisworks.Api.Units.Meters:
                    unitFactor = 1d;
                    break;
                case Autodesk.Navisworks.Api.Units.Centimeters:
                    unitFactor = 0.01;
                    break;
                case Autodesk.Navisworks.Api.Units.Millimeters:
                    unitFactor = 0.001;
                    break;
                case Autodesk.Navisworks.Api.Units.Feet:
                    unitFactor = 0.3048;
                    break;
                case Autodesk.Navisworks.Api.Units.Inches:
                    unitFactor = 0.0254;
                    break;
                case Autodesk.Navisworks.Api.Units.Yards:
                    unitFactor = 0.9144;
                    break;
                case Autodesk.Navisworks.Api.Units.Kilometers:
                    unitFactor = 1000d;
                    break;
                case Autodesk.Navisworks.Api.Units.Miles:
                    unitFactor = 1609.34;
                    break;
                case Autodesk.Navisworks.Api.Units.Micrometers:
                    unitFactor = 1e-06;
                    break;
                case Autodesk.Navisworks.Api.Units.Mils:
                    unitFactor = 2.54e-05;
                    break;
                case Autodesk.Navisworks.Api.Units.Microinches:
                    unitFactor = 2.54e-08;
                    break;
                default:
                    unitFactor = 1d;
                    break;
            }

            // The unit setting is read as text. The cast throws if Unit is not a string, and a
            // null value passes through unchanged to ComputeUnitHash.
            string settingsUnit = (string)GetSettingsUnit(GetCommonSettings());
            // The hash only picks a candidate branch. StringsEqual then compares the text exactly
            // with the looked-up table entry, so a string that shares a hash but differs in text
            // breaks out to the fallback instead of taking that factor.
            switch (ComputeUnitHash(settingsUnit))
            {
                // Each branch multiplier is settings units per metre and equals 100 times the
                // value the same branch returns in GetSettingsUnitsPerCentimeter; for example,
                // 1000 here pairs with 10 there.
                case 51892444u:
                    if (StringsEqual(settingsUnit, GetLookupString(850)))
                    {
                        unitFactor = 1000d * unitFactor;
                        return unitFactor;
                    }
                    break;
                case 910262627u:
                    if (StringsEqual(settingsUnit, GetLookupString(768)))
                    {
                        // Multiplying by 1 leaves the document's metres-per-unit value unchanged
                        // as the result.
                        unitFactor = 1d * unitFactor;
                        return unitFactor;
                    }
                    break;
                case 996264821u:
                    if (StringsEqual(settingsUnit, GetLookupString(716)))
                    {
                        unitFactor = 3.28084 * unitFactor;
                        return unitFactor;
                    }
                    break;
                case 1886959913u:
                    if (StringsEqual(settingsUnit, GetLookupString(810)))
                    {
                        unitFactor = 1e+06 * unitFactor;
                        return unitFactor;
                    }
                    break;
                case 2169284683u:
                    if (StringsEqual(settingsUnit, GetLookupString(784)))
                    {
                        unitFactor = 3.937007874e+07 * unitFactor;
                        return unitFactor;
                    }
                    break;
                case 2810624126u:
                    if (StringsEqual(settingsUnit, GetLookupString(888)))
                    {
                        unitFactor = 1.09361 * unitFactor;
                        return unitFactor;
                    }
                    break;
                case 2915358977u:
                    if (StringsEqual(settingsUnit, GetLookupString(836)))
                    {
                        unitFactor = 0.000621371 * unitFactor;
                        return unitFactor;
                    }
                    break;
                case 3312656897u:
                    if (StringsEqual(settingsUnit, GetLookupString(728)))
                    {
                        // With an Inches document, 0.0254 × 39.3701 ≈ 1.0000005, so this pairing
                        // scales to about one.
                        unitFactor = 39.3701 * unitFactor;
                        return unitFactor;
                    }
                    break;
                case 3503163398u:
                    if (StringsEqual(settingsUnit, GetLookupString(744)))
                    {
                        unitFactor = 0.001 * unitFactor;
                        return unitFactor;
                    }
                    break;
                case 3882850346u:
                    if (StringsEqual(settingsUnit, GetLookupString(876)))
                    {
                        unitFactor = 39370.1 * unitFactor;
                        return unitFactor;
                    }
                    break;
                case 4115880384u:
                    if (StringsEqual(settingsUnit, GetLookupString(690)))
                    {
                        unitFactor = 100d * unitFactor;
                        return unitFactor;
                    }
                    break;
            }

            // Reached only when no branch's text matched. It overwrites the document factor
            // computed above, so the caller gets 1 rather than metres per document unit.
            unitFactor = 1d;
            return unitFactor;
        }
        #endregion _GetPageGeoChordLengthUnitFactors_

        #region _Measure_
        #region _GetMeasureUnitFactor_
        /// <summary>
        /// Returns settings units per centimetre from the settings string alone and ignores the
        /// document. An unmatched string returns 1, the same value as the hash 4115880384 branch,
        /// so the result cannot tell those two cases apart.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetSettingsUnitsPerCentimeter()
        {
            unitFactor = 1d;
            string settingsUnit = (string)GetSettingsUnit(GetCommonSettings());
            // Uses the same hash-then-compare matching and lookup ids as
            // GetDocumentToSettingsScale, so supporting a new settings unit needs a branch in both
            // switches.
            switch (ComputeUnitHash(settingsUnit))
            {
                case 51892444u:
                    if (StringsEqual(settingsUnit, GetLookupString(850)))
                    {
                        unitFactor = 10d;
                        return unitFactor;
                    }
                    break;
                case 910262627u:
                    if (StringsEqual(settingsUnit, GetLookupString(768)))
                    {
                        unitFactor = 0.01;
                        return unitFactor;
                    }
                    break;
                case 996264821u:
                    if (StringsEqual(settingsUnit, GetLookupString(716)))
                    {
                        unitFactor = 0.032808399;
                        return unitFactor;
                    }
                    break;
                case 1886959913u:
                    if (StringsEqual(settingsUnit, GetLookupString(810)))
                    {
                        unitFactor = 10000d;
                        return unitFactor;
                    }
                    break;
                case 2169284683u:
                    if (StringsEqual(settingsUnit, GetLookupString(784)))
                    {
                        unitFactor = 393700.79;
                        return unitFactor;
                    }
                    break;
                case 2810624126u:
                    if (StringsEqual(settingsUnit, GetLookupString(888)))
                    {
                        unitFactor = 0.010936133;
                        return unitFactor;
                    }
                    break;
                case 2915358977u:
                    if (StringsEqual(settingsUnit, GetLookupString(836)))
                    {
                        unitFactor = 6.2137e-06;
                        return unitFactor;
                    }
                    break;
                case 3312656897u:
                    if (StringsEqual(settingsUnit, GetLookupString(728)))
                    {
                        unitFactor = 0.3937007874;
                        return unitFactor;
                    }
                    break;
                case 3503163398u:
                    if (StringsEqual(settingsUnit, GetLookupString(744)))
                    {
                        unitFactor = 1e-05;
                        return unitFactor;
                    }
                    break;
                case 3882850346u:
                    if (StringsEqual(settingsUnit, GetLookupString(876)))
                    {
                        unitFactor = 393.700787402;
                        return unitFactor;
                    }
                    break;
                case 4115880384u:
                    if (StringsEqual(settingsUnit, GetLookupString(690)))
                    {
                        unitFactor = 1d;
                        return unitFactor;
                    }
                    break;
            }

            unitFactor = 1d;
            return unitFactor;
        }
        #endregion  _GetMeasureUnitFactor_ 

        #region GetUnitFactorForMeasure()
        /// <summary>
        /// The values are document units per centimetre, not per metre. Meters gives 0.01 and
        /// Millimeters gives 10. They repeat the settings-side table in GetSettingsUnitsPerCentimeter, keyed
        /// here by the document unit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetDocumentUnitsPerCentimeter()
        {
            // Each value here is the inverse of the per-metre table scaled by 100. For example,
            // Feet gives 0.032808399 × 0.3048 × 100 ≈ 1.0000 when multiplied by
            // GetMetersPerDocumentUnit's value.
            switch (GetDocumentUnits(GetActiveDocument()))
            {
                case Autodesk.Navisworks.Api.Units.Meters:
                    unitFactor = 0.01;
                    break;
                case Autodesk.Navisworks.Api.Units.Centimeters:
                    unitFactor = 1d;
                    break;
                case Autodesk.Navisworks.Api.Units.Millimeters:
                    unitFactor = 10d;
                    break;
                case Autodesk.Navisworks.Api.Units.Feet:
                    unitFactor = 0.032808399;
                    break;
                case Autodesk.Navisworks.Api.Units.Inches:
                    unitFactor = 0.3937007874;
                    break;
                case Autodesk.Navisworks.Api.Units.Yards:
                    unitFactor = 0.010936133;
                    break;
                case Autodesk.Navisworks.Api.Units.Kilometers:
                    unitFactor = 1e-05;
                    break;
                case Autodesk.Navisworks.Api.Units.Miles:
                    unitFactor = 6.2137e-06;
                    break;
                case Autodesk.Navisworks.Api.Units.Micrometers:
                    unitFactor = 10000d;
                    break;
                case Autodesk.Navisworks.Api.Units.Mils:
                    unitFactor = 393.700787402;
                    break;
                case Autodesk.Navisworks.Api.Units.Microinches:
                    unitFactor = 393700.79;
                    break;
                // Unlisted units return 1, which matches Centimeters here, whereas the same
                // default in the per-metre tables matches Meters.
                default:
                    unitFactor = 1d;
                    break;
            }
            return unitFactor;
        }
        #endregion

        #region _GetInputUnitFactor_
        /// <summary>
        /// Returns metres per document unit for the active document, with no settings involved. The
        /// table repeats the first switch of GetDocumentToSettingsScale.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetMetersPerDocumentUnit()
        {
            switch (GetDocumentUnits(GetActiveDocument()))
            {
                case Autodesk.Navisworks.Api.Units.Meters:
                    unitFactor = 1d;
                    break;
                case Autodesk.Navisworks.Api.Units.Centimeters:
                    unitFactor = 0.01;
                    break;
                case Autodesk.Navisworks.Api.Units.Millimeters:
                    unitFactor = 0.001;
                    break;
                case Autodesk.Navisworks.Api.Units.Feet:
                    unitFactor = 0.3048;
                    break;
                case Autodesk.Navisworks.Api.Units.Inches:
                    unitFactor = 0.0254;
                    break;
                case Autodesk.Navisworks.Api.Units.Yards:
                    unitFactor = 0.9144;
                    break;
                case Autodesk.Navisworks.Api.Units.Kilometers:
                    unitFactor = 1000d;
                    break;
                case Autodesk.Navisworks.Api.Units.Miles:
                    unitFactor = 1609.34;
                    break;
                case Autodesk.Navisworks.Api.Units.Micrometers:
                    unitFactor = 1e-06;
                    break;
                case Autodesk.Navisworks.Api.Units.Mils:
                    unitFactor = 2.54e-05;
                    break;
                case Autodesk.Navisworks.Api.Units.Microinches:
                    unitFactor = 2.54e-08;
                    break;
                // An unlisted unit yields 1, so callers get the Meters value for any unit missing
                // from this switch.
                default:
                    unitFactor = 1d;
                    break;
            }
            return unitFactor;
        }
        #endregion _GetInputUnitFactor_
        #endregion _Measure_

        #region _ctor_
        /// <summary>
        /// Bootstrap initialization runs on every construction, before the field is set. If it
        /// throws, no instance is produced.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UnitConverter()
        {
            RunStartup();
            this.unitFactor = 1d;
        }
        #endregion
        #endregion
        #region _GetPlotCurrentDocumentUnits_
        /// <summary>
        /// Returns the host's current document typed as object, which GetDocumentUnits casts back
        /// to Document.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetActiveDocument()
        {
            return Autodesk.Navisworks.Api.Application.ActiveDocument;
        }
        #endregion _GetPlotCurrentDocumentUnits_

        #region _GetComputeStringHash_
        /// <summary>
        /// The cast raises InvalidCastException for a non-Document argument. A null argument passes
        /// the cast but raises NullReferenceException when Units is read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Autodesk.Navisworks.Api.Units GetDocumentUnits(object document)
        {
            return ((Autodesk.Navisworks.Api.Document)document).Units;
        }

        /// <summary>
        /// Fetches the settings object on each call rather than holding it here, so the next
        /// conversion sees a changed unit setting.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCommonSettings()
        {
            return ProductSettings.CommonSettings.getSettings;
        }

        /// <summary>
        /// Returns Unit as object, and both settings switches cast it to string before hashing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSettingsUnit(object settings)
        {
            return ((ProductSettings.CommonSettings)settings).Unit;
        }

        /// <summary>
        /// Wraps FnvStringHasher.ComputeStringHash. Its values must match the case labels in both
        /// settings switches, so changing the hasher breaks every branch match.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint ComputeUnitHash(object text)
        {
            return FnvStringHasher.ComputeStringHash((string)text);
        }

        /// <summary>
        /// Looks up a LookupProvider.StringTable entry by numeric id. In both switches, each id
        /// pairs a hash label with the exact text that label must equal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetLookupString(int id)
        {
            return LookupProvider.StringTable.GetString(id);
        }

        /// <summary>
        /// Uses string ==, an ordinal, case-sensitive comparison that returns true for two nulls
        /// and false when only one side is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringsEqual(object left, object right)
        {
            return (string)left == (string)right;
        }

        /// <summary>
        /// Only the constructor calls this, before unitFactor is initialised.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunStartup()
        {
            ApplicationBootstrap.Initialize();
        }
        #endregion
    }
}
