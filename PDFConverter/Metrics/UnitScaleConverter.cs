/*
 * Computes length conversion factors between the active Navisworks document's unit and the unit
 * selected in the product's common settings. It uses metres or centimetres as the reference.
 * Document units come from the Units enum through GetActiveDocument and GetDocumentUnits. The
 * settings unit is a string compared with string-table entries fetched by numeric id, so the
 * mapping depends on those entries. Every public method resets the shared scale field, fills it
 * from fixed constants and returns it, so the latest call decides the field's value.
 */
using Autodesk.Navisworks.Api;
using Diagnostics2;
using Localization;

namespace Metrics
{
    internal partial class UnitScaleConverter
    {
        /// <summary>
        /// Holds the last factor computed by any public method; each method overwrites it, so read
        /// the return value rather than this field.
        /// </summary>
        private double scale;

        public UnitScaleConverter()
        {
            // Reporter.Initialize runs on every construction, before scale is set.
            RunStartup();
            scale = 1d;
        }

        /// <summary>
        /// Returns settings units per document unit: the switch gives metres per document unit, and
        /// the if-chain multiplies by settings units per metre. For example, a Feet model gives
        /// 0.3048, and if the setting matches lookup 728 the result is 0.3048 × 39.3701 ≈ 12.0.
        /// </summary>
        public double GetDocumentToSettingsScale()
        {
            // Reset so nothing left over from an earlier call leaks into this result.
            scale = 1d;
            // Unlisted enum values fall to the default branch and count as metres (factor 1).
            Units units = GetDocumentUnits(GetActiveDocument());
            switch (units)
            {
                case Units.Meters:
                    scale = 1d;
                    break;
                case Units.Centimeters:
                    scale = 0.01;
                    break;
                case Units.Millimeters:
                    scale = 0.001;
                    break;
                case Units.Feet:
                    scale = 0.3048;
                    break;
                case Units.Inches:
                    scale = 0.0254;
                    break;
                case Units.Yards:
                    scale = 0.9144;
                    break;
                case Units.Kilometers:
                    scale = 1000d;
                    break;
                case Units.Miles:
                    scale = 1609.34;
                    break;
                case Units.Micrometers:
                    scale = 1e-06;
                    break;
                case Units.Mils:
                    scale = 2.54e-05;
                    break;
                case Units.Microinches:
                    scale = 2.54e-08;
                    break;
                default:
                    scale = 1d;
                    break;
            }

            // Both the setting and each lookup are cast from object to string, so a non-string
            // value throws InvalidCastException; == on strings compares values, not references.
            string unit = (string)GetUnitSetting(GetCommonSettings());
            if (unit == (string)GetLookupString(768))
            {
                // The branch for lookup 768 keeps the metre factor unchanged, so a Millimeters
                // model stays at 0.001.
                scale = 1d * scale;
            }
            else if (unit == (string)GetLookupString(850))
            {
                scale = 1000d * scale;
            }
            else if (unit == (string)GetLookupString(690))
            {
                scale = 100d * scale;
            }
            else if (unit == (string)GetLookupString(744))
            {
                scale = 0.001 * scale;
            }
            else if (unit == (string)GetLookupString(716))
            {
                scale = 3.28084 * scale;
            }
            else if (unit == (string)GetLookupString(728))
            {
                scale = 39.3701 * scale;
            }
            else if (unit == (string)GetLookupString(888))
            {
                scale = 1.09361 * scale;
            }
            else if (unit == (string)GetLookupString(836))
            {
                scale = 0.000621371 * scale;
            }
            else if (unit == (string)GetLookupString(810))
            {
                scale = 1e+06 * scale;
            }
            else if (unit == (string)GetLookupString(876))
            {
                scale = 39370.1 * scale;
            }
            else if (unit == (string)GetLookupString(784))
            {
                scale = 3.937007874e+07 * scale;
            }
            else
            {
                // With no matching setting string, the document factor computed above is discarded
                // and the method returns 1 regardless of the document unit.
                scale = 1d;
            }
            return scale;
        }

        /// <summary>
        /// Gives the number of output units in one centimetre. Each value is the matching
        /// multiplier in GetDocumentToSettingsScale divided by 100, for example 1000 / 100 = 10 and
        /// 3.28084 / 100 = 0.0328084. The document unit is not read here.
        /// </summary>
        public double GetSettingsUnitsPerCentimeter()
        {
            // Only the settings unit is read; the document unit plays no part here.
            scale = 1d;
            string unit = (string)GetUnitSetting(GetCommonSettings());
            if (unit == (string)GetLookupString(768))
            {
                scale = 0.01;
            }
            else if (unit == (string)GetLookupString(850))
            {
                scale = 10d;
            }
            else if (unit == (string)GetLookupString(690))
            {
                scale = 1d;
            }
            else if (unit == (string)GetLookupString(744))
            {
                scale = 1e-05;
            }
            else if (unit == (string)GetLookupString(716))
            {
                scale = 0.032808399;
            }
            else if (unit == (string)GetLookupString(728))
            {
                scale = 0.3937007874;
            }
            else if (unit == (string)GetLookupString(888))
            {
                scale = 0.010936133;
            }
            else if (unit == (string)GetLookupString(836))
            {
                scale = 6.2137e-06;
            }
            else if (unit == (string)GetLookupString(810))
            {
                scale = 10000d;
            }
            else if (unit == (string)GetLookupString(876))
            {
                scale = 393.700787402;
            }
            else if (unit == (string)GetLookupString(784))
            {
                scale = 393700.79;
            }
            else
            {
                // Unmatched setting strings give 1, the same value the branch for lookup 690
                // returns.
                scale = 1d;
            }
            return scale;
        }

        /// <summary>
        /// Gives the number of document units in one centimetre. A metre model gives 0.01, and a
        /// millimetre model gives 10. The unit constants are the same as in
        /// GetSettingsUnitsPerCentimeter, here keyed by the document unit.
        /// </summary>
        public double GetDocumentUnitsPerCentimeter()
        {
            scale = 1d;
            // Same document lookup as GetDocumentToSettingsScale, but each constant is units per
            // centimetre rather than metres per unit; for example, Feet gives 0.032808399 here
            // against 0.3048 there.
            Units units = GetDocumentUnits(GetActiveDocument());
            switch (units)
            {
                case Units.Meters:
                    scale = 0.01;
                    break;
                case Units.Centimeters:
                    scale = 1d;
                    break;
                case Units.Millimeters:
                    scale = 10d;
                    break;
                case Units.Feet:
                    scale = 0.032808399;
                    break;
                case Units.Inches:
                    scale = 0.3937007874;
                    break;
                case Units.Yards:
                    scale = 0.010936133;
                    break;
                case Units.Kilometers:
                    scale = 1e-05;
                    break;
                case Units.Miles:
                    scale = 6.2137e-06;
                    break;
                case Units.Micrometers:
                    scale = 10000d;
                    break;
                case Units.Mils:
                    scale = 393.700787402;
                    break;
                case Units.Microinches:
                    scale = 393700.79;
                    break;
                // Unlisted units give 1, treated like centimetres, whereas the metre-based methods
                // treat them like metres.
                default:
                    scale = 1d;
                    break;
            }
            return scale;
        }

        /// <summary>
        /// Returns metres per document unit, the same table as the first half of
        /// GetDocumentToSettingsScale but without the settings step. A Millimeters model gives
        /// 0.001, so 2500 model units become 2.5 m.
        /// </summary>
        public double GetDocumentUnitScaleToMeters()
        {
            scale = 1d;
            Units units = GetDocumentUnits(GetActiveDocument());
            switch (units)
            {
                case Units.Meters:
                    scale = 1d;
                    break;
                case Units.Centimeters:
                    scale = 0.01;
                    break;
                case Units.Millimeters:
                    scale = 0.001;
                    break;
                case Units.Feet:
                    scale = 0.3048;
                    break;
                case Units.Inches:
                    scale = 0.0254;
                    break;
                case Units.Yards:
                    scale = 0.9144;
                    break;
                case Units.Kilometers:
                    scale = 1000d;
                    break;
                case Units.Miles:
                    scale = 1609.34;
                    break;
                case Units.Micrometers:
                    scale = 1e-06;
                    break;
                case Units.Mils:
                    scale = 2.54e-05;
                    break;
                case Units.Microinches:
                    scale = 2.54e-08;
                    break;
                default:
                    scale = 1d;
                    break;
            }
            return scale;
        }

        internal static object GetActiveDocument()
        {
            // Reads the application's current active document on every call, so results follow
            // whichever document is active at that moment.
            return Autodesk.Navisworks.Api.Application.ActiveDocument;
        }

        internal static Units GetDocumentUnits(object document)
        {
            // The argument must be a Document; a null argument casts to null, and reading Units on
            // it then throws NullReferenceException.
            return ((Document)document).Units;
        }

        internal static object GetCommonSettings()
        {
            // Returns the settings object as object; GetUnitSetting casts it back.
            return ProductSettings.CommonSettings.getSettings;
        }

        internal static object GetUnitSetting(object settings)
        {
            // Throws InvalidCastException if the object passed is not
            // ProductSettings.CommonSettings.
            return ((ProductSettings.CommonSettings)settings).Unit;
        }

        internal static object GetLookupString(int id)
        {
            // Ids are passed through unchanged; the unit comparisons rely on these table entries
            // equalling the values stored in the Unit setting.
            return StringTable.GetString(id);
        }

        internal static void RunStartup()
        {
            // Called from the constructor before any conversion runs.
            Reporter.Initialize();
        }
    }
}
