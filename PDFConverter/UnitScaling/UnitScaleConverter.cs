/*
 * Computes scale factors between the length unit of the active Navisworks document and the unit
 * string held in the product's common settings. Each public method resets the shared scale field
 * to 1, fills it from one or two switch tables, and returns it. GetDocumentToSettingsScale chains
 * two lookups: it takes meters per document unit from an enum switch, then applies a per-meter
 * multiplier chosen by hashing the settings string and confirming the match against a resource
 * string. The centimeter methods and GetMetersPerDocumentUnit each use a single table. For the
 * settings-based methods, a null or unmatched settings string yields 1. The static helpers at the
 * end wrap the Navisworks API, the settings store, hashing and string resources.
 */
using Autodesk.Navisworks.Api;
using ProductSettings;
using StringResources;

namespace UnitScaling
{
    internal partial class UnitScaleConverter
    {
        /// <summary>
        /// Working value for all four public methods. Each method sets it to 1 on entry and returns
        /// it at the end, so it holds only the result of whichever method ran last.
        /// </summary>
        private double scale;

        /// <summary>
        /// Returns meters per document unit multiplied by a per-meter factor chosen by the settings
        /// string. For example, a document in Feet gives 0.3048, and the 39.3701 branch turns that
        /// into 0.3048 × 39.3701 ≈ 12.0. A null or unmatched settings string returns 1 and discards
        /// the document factor.
        /// </summary>
        public double GetDocumentToSettingsScale()
        {
            // Reset first, so a value left over from an earlier call of any method never enters
            // the product below.
            scale = 1;
            // The unit is read from the application's active document at call time, so the result
            // follows whichever document is active when this runs.
            Units unit = GetDocumentUnits(GetActiveDocument());
            // This table matches GetMetersPerDocumentUnit. Keep the two in step if a unit is added.
            switch (unit)
            {
                case Units.Centimeters:
                    {
                        scale = 0.01;
                        break;
                    }
                case Units.Feet:
                    {
                        scale = 0.3048;
                        break;
                    }
                case Units.Inches:
                    {
                        scale = 0.0254;
                        break;
                    }
                case Units.Kilometers:
                    {
                        scale = 1000;
                        break;
                    }
                case Units.Meters:
                    {
                        scale = 1;
                        break;
                    }
                case Units.Microinches:
                    {
                        scale = 2.54E-08;
                        break;
                    }
                case Units.Micrometers:
                    {
                        scale = 1E-06;
                        break;
                    }
                case Units.Miles:
                    {
                        scale = 1609.34;
                        break;
                    }
                case Units.Millimeters:
                    {
                        scale = 0.001;
                        break;
                    }
                case Units.Mils:
                    {
                        scale = 2.54E-05;
                        break;
                    }
                case Units.Yards:
                    {
                        scale = 0.9144;
                        break;
                    }
                // An unlisted Units value counts as 1, the Meters entry, so the settings factor
                // below is applied to it unscaled.
                default:
                    {
                        scale = 1;
                        break;
                    }
            }
            string settingsUnit = (string)GetSettingsUnit(GetCommonSettings());
            // A null settings unit skips the switch and sets the result to 1.
            if (settingsUnit != null)
            {
                // The hash only narrows the choice. Each case then compares the full text with a
                // resource string, so a different string that shares the hash falls to the reset
                // to 1 instead of taking that case's factor.
                switch (HashString(settingsUnit))
                {
                    case 2169284683:
                        {
                            if (IsStringEqual(settingsUnit, LookupString(784)))
                            {
                                // Each matching branch multiplies the meters-per-document-unit
                                // value already in scale. For a document in Millimeters, 0.001 ×
                                // 3.937007874e7 ≈ 39370.08.
                                scale = 3.937007874e7 * scale;
                                break;
                            }
                            // A hash match with a failed string check returns 1 and drops the
                            // document factor, just as the default case does.
                            scale = 1;
                            break;
                        }

                    case 3312656897:
                        {
                            if (IsStringEqual(settingsUnit, LookupString(728)))
                            {
                                scale = 39.3701 * scale;
                                break;
                            }
                            scale = 1;
                            break;
                        }

                    case 3503163398:
                        {
                            if (IsStringEqual(settingsUnit, LookupString(744)))
                            {
                                scale = 0.001 * scale;
                                break;
                            }
                            scale = 1;
                            break;
                        }

                    case 910262627:
                        {
                            if (IsStringEqual(settingsUnit, LookupString(768)))
                            {
                                // Multiplying by 1 leaves meters per document unit as the result.
                                // A document in Yards returns 0.9144.
                                scale = 1 * scale;
                                break;
                            }
                            scale = 1;
                            break;
                        }

                    case 1886959913:
                        {
                            if (IsStringEqual(settingsUnit, LookupString(810)))
                            {
                                scale = 1000000 * scale;
                                break;
                            }
                            scale = 1;
                            break;
                        }

                    case 3882850346:
                        {
                            if (IsStringEqual(settingsUnit, LookupString(876)))
                            {
                                scale = 39370.1 * scale;
                                break;
                            }
                            scale = 1;
                            break;
                        }

                    case 2810624126:
                        {
                            if (IsStringEqual(settingsUnit, LookupString(888)))
                            {
                                scale = 1.09361 * scale;
                                break;
                            }
                            scale = 1;
                            break;
                        }

                    case 51892444:
                        {
                            if (IsStringEqual(settingsUnit, LookupString(850)))
                            {
                                scale = 1000 * scale;
                                break;
                            }
                            scale = 1;
                            break;
                        }

                    case 996264821:
                        {
                            if (IsStringEqual(settingsUnit, LookupString(716)))
                            {
                                scale = 3.28084 * scale;
                                break;
                            }
                            scale = 1;
                            break;
                        }

                    case 2915358977:
                        {
                            if (IsStringEqual(settingsUnit, LookupString(836)))
                            {
                                scale = 0.000621371 * scale;
                                break;
                            }
                            scale = 1;
                            break;
                        }
                    case 4115880384:
                        if (IsStringEqual(settingsUnit, LookupString(690)))
                        {
                            // A document in Meters returns 100 here, and one in Inches returns
                            // 0.0254 × 100 = 2.54.
                            scale = 100 * scale;
                            break;
                        }
                        scale = 1;
                        break;
                    // Any other settings string resets to 1, even though scale already held the
                    // document factor.
                    default:
                        scale = 1;
                        break;
                }
            }
            else
            {
                scale = 1;
            }
            return scale;
        }

        /// <summary>
        /// Depends only on the settings unit, never on the document unit. The constants are not the
        /// reciprocals of the factors in GetDocumentToSettingsScale, so the two methods are not
        /// inverses of each other.
        /// </summary>
        public double GetSettingsUnitsPerCentimeter()
        {
            scale = 1;
            string settingsUnit = (string)GetSettingsUnit(GetCommonSettings());
            if (settingsUnit != null)
            {
                switch (HashString(settingsUnit))
                {
                    // Each matched case assigns its constant outright instead of multiplying.
                    // Every constant equals the per-meter multiplier of the same case in
                    // GetDocumentToSettingsScale divided by 100. For example, 3.937007874e7
                    // becomes 393700.79, 1000 becomes 10 and 100 becomes 1.
                    case 2169284683:
                        {
                            if (IsStringEqual(settingsUnit, LookupString(784)))
                            {
                                // These constants line up with GetDocumentUnitsPerCentimeter for the unit
                                // that has the same conversion. For example, 393700.79 here
                                // matches its Microinches entry.
                                scale = 393700.79;
                                break;
                            }
                            // As in GetDocumentToSettingsScale, a hash match whose string check
                            // fails is treated like an unknown string.
                            scale = 1;
                            break;
                        }

                    case 3312656897:
                        {
                            if (IsStringEqual(settingsUnit, LookupString(728)))
                            {
                                scale = 0.3937007874;
                                break;
                            }
                            scale = 1;
                            break;
                        }

                    case 3503163398:
                        {
                            if (IsStringEqual(settingsUnit, LookupString(744)))
                            {
                                scale = 1E-05;
                                break;
                            }
                            scale = 1;
                            break;
                        }

                    case 910262627:
                        {
                            if (IsStringEqual(settingsUnit, LookupString(768)))
                            {
                                scale = 0.01;
                                break;
                            }
                            scale = 1;
                            break;
                        }

                    case 1886959913:
                        {
                            if (IsStringEqual(settingsUnit, LookupString(810)))
                            {
                                scale = 10000;
                                break;
                            }
                            scale = 1;
                            break;
                        }

                    case 3882850346:
                        {
                            if (IsStringEqual(settingsUnit, LookupString(876)))
                            {
                                scale = 393.700787402;
                                break;
                            }
                            scale = 1;
                            break;
                        }

                    case 2810624126:
                        {
                            if (IsStringEqual(settingsUnit, LookupString(888)))
                            {
                                scale = 0.010936133;
                                break;
                            }
                            scale = 1;
                            break;
                        }

                    case 51892444:
                        {
                            if (IsStringEqual(settingsUnit, LookupString(850)))
                            {
                                scale = 10;
                                break;
                            }
                            scale = 1;
                            break;
                        }

                    case 996264821:
                        {
                            if (IsStringEqual(settingsUnit, LookupString(716)))
                            {
                                scale = 0.032808399;
                                break;
                            }
                            scale = 1;
                            break;
                        }

                    case 2915358977:
                        {
                            if (IsStringEqual(settingsUnit, LookupString(836)))
                            {
                                scale = 6.2137E-06;
                                break;
                            }
                            scale = 1;
                            break;
                        }
                    // A match and a mismatch both give 1 here, so for this hash the string check
                    // cannot change the result.
                    case 4115880384:
                        if (IsStringEqual(settingsUnit, LookupString(690)))
                        {
                            scale = 1;
                            break;
                        }
                        scale = 1;
                        break;
                    // Unmatched strings return 1, the same value as the matching case at
                    // 4115880384, so the result alone cannot tell an unknown setting apart from
                    // that unit.
                    default:
                        scale = 1;
                        break;
                }
            }
            else
            {
                scale = 1;
            }
            return scale;
        }
        /// <summary>
        /// Returns document units per centimeter from the enum alone. Each entry equals 0.01
        /// divided by the meters-per-unit value in GetMetersPerDocumentUnit. For example, Feet
        /// gives 0.01 / 0.3048 ≈ 0.0328, Millimeters gives 0.01 / 0.001 = 10 and Mils gives 0.01 /
        /// 2.54E-05 ≈ 393.7.
        /// </summary>
        public double GetDocumentUnitsPerCentimeter()
        {
            scale = 1;
            // The active document is read again on every call, not cached from an earlier method.
            Units unit = GetDocumentUnits(GetActiveDocument());
            switch (unit)
            {
                case Units.Centimeters:
                    {
                        scale = 1;
                        break;
                    }
                case Units.Feet:
                    {
                        scale = 0.032808399;
                        break;
                    }
                case Units.Inches:
                    {
                        scale = 0.3937007874;
                        break;
                    }
                case Units.Kilometers:
                    {
                        scale = 1E-05;
                        break;
                    }
                case Units.Meters:
                    {
                        scale = 0.01;
                        break;
                    }
                case Units.Microinches:
                    {
                        // The figures in this table are the same set used by
                        // GetSettingsUnitsPerCentimeter, keyed here by document unit instead of
                        // by settings string.
                        scale = 393700.79;
                        break;
                    }
                case Units.Micrometers:
                    {
                        scale = 10000;
                        break;
                    }
                case Units.Miles:
                    {
                        scale = 6.2137E-06;
                        break;
                    }
                case Units.Millimeters:
                    {
                        scale = 10;
                        break;
                    }
                case Units.Mils:
                    {
                        scale = 393.700787402;
                        break;
                    }
                case Units.Yards:
                    {
                        scale = 0.010936133;
                        break;
                    }
                // An unlisted unit gets 1, the Centimeters value, whereas the two meter tables
                // treat the same unit as meters.
                default:
                    {
                        scale = 1;
                        break;
                    }
            }
            return scale;
        }
        /// <summary>
        /// Meters per document unit, with the same values as the first switch in
        /// GetDocumentToSettingsScale. For example, Inches gives 0.0254, so 100 document units
        /// equal 2.54 m.
        /// </summary>
        public double GetMetersPerDocumentUnit()
        {
            scale = 1;
            // This enum switch must keep the same values as the first switch in
            // GetDocumentToSettingsScale, and GetDocumentUnitsPerCentimeter's entries are 0.01
            // divided by these.
            Units unit = GetDocumentUnits(GetActiveDocument());
            switch (unit)
            {
                case Units.Centimeters:
                    {
                        scale = 0.01;
                        break;
                    }
                case Units.Feet:
                    {
                        scale = 0.3048;
                        break;
                    }
                case Units.Inches:
                    {
                        scale = 0.0254;
                        break;
                    }
                case Units.Kilometers:
                    {
                        scale = 1000;
                        break;
                    }
                case Units.Meters:
                    {
                        scale = 1;
                        break;
                    }
                case Units.Microinches:
                    {
                        scale = 2.54E-08;
                        break;
                    }
                case Units.Micrometers:
                    {
                        scale = 1E-06;
                        break;
                    }
                case Units.Miles:
                    {
                        scale = 1609.34;
                        break;
                    }
                case Units.Millimeters:
                    {
                        scale = 0.001;
                        break;
                    }
                case Units.Mils:
                    {
                        scale = 2.54E-05;
                        break;
                    }
                case Units.Yards:
                    {
                        scale = 0.9144;
                        break;
                    }
                // An unlisted unit returns 1, the same as Meters.
                default:
                    {
                        scale = 1;
                        break;
                    }
            }
            return scale;
        }
        /// <summary>
        /// Each new instance calls RunStartup again, then sets scale to 1, the value every method
        /// also resets it to on entry.
        /// </summary>
        public UnitScaleConverter()
        {
            // RunStartup runs before the field is first set. It goes through the application
            // bridge, so constructing this class needs that bridge to be available.
            RunStartup();
            scale = 1;
        }
                /// <summary>
                /// Returns the document typed as object. GetDocumentUnits casts it back, so a value
                /// from here is what that method expects.
                /// </summary>
                internal static object GetActiveDocument()
        {
             return Autodesk.Navisworks.Api.Application.ActiveDocument;
        }
    /// <summary>
    /// A non-Document argument throws InvalidCastException at the cast. A null argument passes the
    /// cast and then throws NullReferenceException when Units is read.
    /// </summary>
    internal static Autodesk.Navisworks.Api.Units GetDocumentUnits(object document)
        {
             return ((Autodesk.Navisworks.Api.Document)document).Units;
        }
    /// <summary>
    /// The settings object is read on each call, so each scale request uses the settings as they
    /// stand at that moment.
    /// </summary>
    internal static object GetCommonSettings()
        {
             return ProductSettings.CommonSettings.getSettings;
        }
    /// <summary>
    /// Callers cast the result to string, so the Unit value must be a string or null for the cast
    /// to succeed.
    /// </summary>
    internal static object GetSettingsUnit(object settings)
        {
             return ((ProductSettings.CommonSettings)settings).Unit;
        }
    /// <summary>
    /// Casts to string before hashing. The hash constants in both settings switches must come from
    /// this same function, or only the default case can ever be reached.
    /// </summary>
    internal static uint HashString(object text)
        {
             return FnvStringHasher.ComputeStringHash((string)text);
        }
    /// <summary>
    /// Returns resource text for an id. In the switches, each id is paired with one hash case and
    /// supplies the exact string that case must match.
    /// </summary>
    internal static object LookupString(int id)
        {
             return StringResources.ResourceLookup.A4PAYun8A(id);
        }
    /// <summary>
    /// Compares both values as strings with ==, which is an ordinal, case-sensitive comparison, and
    /// two nulls count as equal.
    /// </summary>
    internal static bool IsStringEqual(object left, object right)
        {
             return (string)left == (string)right;
        }
    /// <summary>
    /// Forwards to the application bridge's startup entry point. An exception thrown there
    /// propagates out of the constructor, and no instance is created.
    /// </summary>
    internal static void RunStartup()
        {
             NavisworksBridge.ApplicationInit.QIijYpGz2d1vF();
        }
    }
    }
