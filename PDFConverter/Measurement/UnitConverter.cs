namespace Measurement
{
    /// <summary>
    /// Class for converting lengths between the Navisworks model units and the length units of the PDF settings
    /// </summary>
    class UnitConverter
    {
        // Conversion factor found by the last conversion
        private double conversionFactor;

        /// <summary>
        /// Find the number of PDF setting length units in one Navisworks model length unit
        /// </summary>
        /// <returns>Conversion factor to convert the model length units to the PDF setting length units, or 1 if the setting unit is not known</returns>
        public double GetDocumentToSettingsScale()
        {
            // Every public method overwrites this shared field, so it only ever holds the result
            // of the most recent call on this instance.
            conversionFactor = 1d;

            // Find the Navisworks model units settings
            var unit = Autodesk.Navisworks.Api.Application.ActiveDocument.Units;
            string unitString = null;

            // This switch gives metres per model unit. The chain below multiplies that by setting
            // units per metre. For example, a model in Feet with setting "in" gives 0.3048 *
            // 39.3701 ≈ 12.0.
            switch (unit)
            {
                // Set the length of one Navisworks model unit in meters
                case Autodesk.Navisworks.Api.Units.Centimeters:
                    conversionFactor = 0.01;
                    break;
                case Autodesk.Navisworks.Api.Units.Feet:
                    conversionFactor = 0.3048;
                    break;
                case Autodesk.Navisworks.Api.Units.Inches:
                    conversionFactor = 0.0254;
                    break;
                case Autodesk.Navisworks.Api.Units.Kilometers:
                    conversionFactor = 1000d;
                    break;
                case Autodesk.Navisworks.Api.Units.Meters:
                    conversionFactor = 1d;
                    break;
                case Autodesk.Navisworks.Api.Units.Micrometers:
                    conversionFactor = 1e-06;
                    break;
                case Autodesk.Navisworks.Api.Units.Miles:
                    // This rounded factor is used both here and in GetMetersPerDocumentUnit, so a
                    // change to one should be made in both.
                    conversionFactor = 1609.34;
                    break;
                case Autodesk.Navisworks.Api.Units.Millimeters:
                    conversionFactor = 0.001;
                    break;
                case Autodesk.Navisworks.Api.Units.Yards:
                    conversionFactor = 0.9144;
                    break;
                case Autodesk.Navisworks.Api.Units.Mils:
                    conversionFactor = 2.54e-05;
                    break;
                case Autodesk.Navisworks.Api.Units.Microinches:
                    conversionFactor = 2.54e-08;
                    break;
                // A model unit not listed here is treated as metres, so only the setting unit
                // scales the result.
                default:
                    conversionFactor = 1d;
                    break;
            }

            // Convert the length in meters to the unit abbreviation set in the PDF settings
            unitString = ProductSettings.CommonSettings.getSettings.Unit;

            // C# string == is an ordinal, case-sensitive comparison, so "CM" or " cm" falls
            // through to the final else. A null setting also falls through unless a looked-up
            // string is null too.
            if (unitString == "cm")
            {
                conversionFactor = 100d * conversionFactor;
            }
            else if (unitString == "ft")
            {
                // This is the reciprocal of 0.3048, rounded, so feet-to-feet gives about 1.0000
                // rather than exactly 1.
                conversionFactor = 3.28084 * conversionFactor;
            }
            else if (unitString == "in")
            {
                conversionFactor = 39.3701 * conversionFactor;
            }
            else if (unitString == "km")
            {
                conversionFactor = 0.001 * conversionFactor;
            }
            else if (unitString == "m")
            {
                // Metres need no scaling, but the branch keeps "m" from reaching the unknown-unit
                // else, which would drop the model scale.
                conversionFactor = 1d * conversionFactor;
            }
            else if (unitString == "um")
            {
                conversionFactor = 1e+06 * conversionFactor;
            }
            else if (unitString == "mi")
            {
                conversionFactor = 0.000621371 * conversionFactor;
            }
            else if (unitString == "mm")
            {
                conversionFactor = 1000d * conversionFactor;
            }
            else if (unitString == "yd")
            {
                conversionFactor = 1.09361 * conversionFactor;
            }
            else if (unitString == LookupStringResource(876))
            {
                conversionFactor = 39370.1 * conversionFactor;
            }
            else if (unitString == LookupStringResource(784))
            {
                conversionFactor = 3.937007874e+07 * conversionFactor;
            }
            else
            {
                // Unknown setting unit abbreviations are not converted
                conversionFactor = 1d;
            }

            // Return the conversion factor
            return conversionFactor;
        }

        /// <summary>
        /// Find the number of PDF setting length units in one centimeter
        /// </summary>
        /// <returns>Conversion factor to convert centimeters to the PDF setting length units, or 1 if the setting unit is not known</returns>
        public double GetSettingsUnitsPerCentimeter()
        {
            // This reads only the settings and ignores the model unit. Each value is the number of
            // setting units in one centimetre, for example "mm" gives 10 and "m" gives 0.01.
            conversionFactor = 1d;
            string unitString = null;

            // Find the unit abbreviation set in the PDF settings
            unitString = ProductSettings.CommonSettings.getSettings.Unit;

            if (unitString == "cm")
            {
                conversionFactor = 1d;
            }
            else if (unitString == "ft")
            {
                // These rounded constants are the reciprocals of the centimetre lengths of each
                // unit. For example, 1 / 30.48 ≈ 0.032808399.
                conversionFactor = 0.032808399;
            }
            else if (unitString == "in")
            {
                conversionFactor = 0.3937007874;
            }
            else if (unitString == "km")
            {
                conversionFactor = 1e-05;
            }
            else if (unitString == "m")
            {
                conversionFactor = 0.01;
            }
            else if (unitString == "um")
            {
                conversionFactor = 10000d;
            }
            else if (unitString == "mi")
            {
                conversionFactor = 6.2137e-06;
            }
            else if (unitString == "mm")
            {
                conversionFactor = 10d;
            }
            else if (unitString == "yd")
            {
                conversionFactor = 0.010936133;
            }
            else if (unitString == LookupStringResource(876))
            {
                conversionFactor = 393.700787402;
            }
            else if (unitString == LookupStringResource(784))
            {
                conversionFactor = 393700.79;
            }
            else
            {
                // An unknown setting abbreviation is treated as centimetres.
                conversionFactor = 1d;
            }

            // Return the conversion factor
            return conversionFactor;
        }

        /// <summary>
        /// Find the length of one Navisworks model length unit in meters
        /// </summary>
        /// <returns>Conversion factor to convert the model length units to meters</returns>
        public double GetMetersPerDocumentUnit()
        {
            // The values in this switch match the first switch in GetDocumentToSettingsScale, which is
            // the model-unit part of that product.
            conversionFactor = 1d;

            // Find the Navisworks model units settings
            var unit = Autodesk.Navisworks.Api.Application.ActiveDocument.Units;

            // The model unit is read from the active document on every call, so the result follows
            // whichever document is active at that moment.
            switch (unit)
            {
                // Set the conversion factor according to the Navisworks model units
                case Autodesk.Navisworks.Api.Units.Centimeters:
                    conversionFactor = 0.01;
                    break;
                case Autodesk.Navisworks.Api.Units.Feet:
                    conversionFactor = 0.3048;
                    break;
                case Autodesk.Navisworks.Api.Units.Inches:
                    conversionFactor = 0.0254;
                    break;
                case Autodesk.Navisworks.Api.Units.Kilometers:
                    conversionFactor = 1000d;
                    break;
                case Autodesk.Navisworks.Api.Units.Meters:
                    conversionFactor = 1d;
                    break;
                case Autodesk.Navisworks.Api.Units.Micrometers:
                    conversionFactor = 1e-06;
                    break;
                case Autodesk.Navisworks.Api.Units.Miles:
                    conversionFactor = 1609.34;
                    break;
                case Autodesk.Navisworks.Api.Units.Millimeters:
                    conversionFactor = 0.001;
                    break;
                case Autodesk.Navisworks.Api.Units.Yards:
                    conversionFactor = 0.9144;
                    break;
                case Autodesk.Navisworks.Api.Units.Mils:
                    conversionFactor = 2.54e-05;
                    break;
                case Autodesk.Navisworks.Api.Units.Microinches:
                    conversionFactor = 2.54e-08;
                    break;
                // A model unit not listed here is treated as metres.
                default:
                    conversionFactor = 1d;
                    break;
            }

            // Return the conversion factor
            return conversionFactor;
        }

        /// <summary>
        /// Find the number of Navisworks model length units in one centimeter
        /// </summary>
        /// <returns>Conversion factor to convert centimeters to the model length units</returns>
        public double GetDocumentUnitsPerCentimeter()
        {
            // The values here are model units per centimetre, mirroring the setting table in
            // GetSettingsUnitsPerCentimeter. For example, Millimeters gives 10, Meters gives 0.01
            // and Kilometers gives 1e-05.
            conversionFactor = 1d;

            // Find the Navisworks model units settings
            var unit = Autodesk.Navisworks.Api.Application.ActiveDocument.Units;

            switch (unit)
            {
                // Set the conversion factor according to the Navisworks model units
                case Autodesk.Navisworks.Api.Units.Centimeters:
                    conversionFactor = 1d;
                    break;
                case Autodesk.Navisworks.Api.Units.Feet:
                    conversionFactor = 0.032808399;
                    break;
                case Autodesk.Navisworks.Api.Units.Inches:
                    conversionFactor = 0.3937007874;
                    break;
                case Autodesk.Navisworks.Api.Units.Kilometers:
                    conversionFactor = 1e-05;
                    break;
                case Autodesk.Navisworks.Api.Units.Meters:
                    conversionFactor = 0.01;
                    break;
                case Autodesk.Navisworks.Api.Units.Micrometers:
                    conversionFactor = 10000d;
                    break;
                case Autodesk.Navisworks.Api.Units.Miles:
                    conversionFactor = 6.2137e-06;
                    break;
                case Autodesk.Navisworks.Api.Units.Millimeters:
                    conversionFactor = 10d;
                    break;
                case Autodesk.Navisworks.Api.Units.Yards:
                    conversionFactor = 0.010936133;
                    break;
                case Autodesk.Navisworks.Api.Units.Mils:
                    conversionFactor = 393.700787402;
                    break;
                case Autodesk.Navisworks.Api.Units.Microinches:
                    conversionFactor = 393700.79;
                    break;
                // A model unit not listed here gets 1, which here means it is treated as
                // centimetres.
                default:
                    conversionFactor = 1d;
                    break;
            }

            // Return the conversion factor
            return conversionFactor;
        }

        /// <summary>
        /// Constructor of this class
        /// </summary>
        public UnitConverter()
        {
            // This gives the field a factor of 1 until the first conversion.
            conversionFactor = 1d;
        }

        /// <summary>
        /// Look up a unit abbreviation kept in the string table
        /// </summary>
        private static string LookupStringResource(int index)
        {
            // The table entry is cast to string, so a non-string entry throws InvalidCastException
            // here.
            return (string)ResourceHost.StringTable.QmGW7TcE4(index);
        }
    }
}
