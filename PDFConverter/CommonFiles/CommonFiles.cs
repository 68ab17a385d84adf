/*
 * Defines shared enums for application names, product names and an error code, plus a lookup that
 * turns a product name string into another string. productNameForReg.getstring hashes the input,
 * switches on that hash to pick one candidate, then compares the full string before returning the
 * mapped text. Some pairs are literals, and others are loaded by numeric id through LookupText
 * from ResourceLookup.ResourceStrings. A name that matches no case yields an empty string.
 */
using System.Runtime.CompilerServices;

namespace CommonFiles
{
    /// <summary>
    /// Carries no state; it has only an empty constructor and two nested enums.
    /// </summary>
    public class ProductInfocs
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProductInfocs()
        {
        }

        /// <summary>
        /// Values are numbered from 0 in declaration order (Fusion = 0 through CADConverter = 9),
        /// so reordering or inserting members changes any stored integer.
        /// </summary>
        public enum AppliactionName : int
        {
            Fusion,
            Inventor,
            Navisworks,
            AutoCAD,
            Max,
            Maya,
            Solidworks,
            Revit,
            General,
            CADConverter
        }
        /// <summary>
        /// OBJ_Converter is 0 and ALL is 10; the leading underscore on _3DPDF_Converter is needed
        /// because an identifier cannot start with a digit.
        /// </summary>
        public enum ProductName : int
        {
            OBJ_Converter,
            PLD_Converter,
            PLY_Converter,
            OBJ_Importer,
            HTML_Converter,
            FBX_Converter,
            _3DPDF_Converter,
            Publish_to_Mobile_View,
            DXF_Converter,
            AR_VR,
            ALL
        }
    }

    public class ErrorClass
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ErrorClass()
        {
        }
        
        /// <summary>
        /// SUCCESS is 0 and FALSE is 1.
        /// </summary>
        public enum error : int
        {
            SUCCESS,
            FALSE
        }
    }

    public class productNameForReg
    {
        /// <summary>
        /// Returns the mapped text for a recognised product name, or "" for anything else,
        /// including a name whose hash hits a case but whose text differs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getstring(string productName)
        {
            // The hash only narrows the choice to one case; each case still checks the full
            // string, so two names sharing a hash cannot be confused.
            uint seed = FnvStringHasher.ComputeStringHash(productName);
            switch (seed)
            {
                // Example: "Inventor" hashes to 1159492675, passes the equality check and returns
                // "AttachVisualizeForInventor".
                case 1159492675: if (productName == "Inventor")
                    {
                        return "AttachVisualizeForInventor";
                    }
                    else
                    {
                        // A hash match with different text breaks out of the switch and reaches
                        // the final return "", giving the same result as the default case.
                        break;
                    }
                // "CAD_Pluglns", "Adobe_eDT" and "InstalledApps" all return "DirectModel", so the
                // mapping is many-to-one and cannot be reversed.
                case 2262940990: if (productName == "CAD_Pluglns")
                    {
                        return "DirectModel";
                    }
                    else
                    {
                        break;
                    }
                case 2761990751: if (productName == "Adobe_eDT")
                    {
                        return "DirectModel";
                    }
                    else
                    {
                        break;
                    }
                case 1941861549: if (productName == "ARVR")
                    {
                        return "Publish to Mobile/AR";
                    }
                    else
                    {
                        break;
                    }
                case 2510984109: if (productName == "InstalledApps")
                    {
                        return "DirectModel";
                    }
                    else
                    {
                        break;
                    }
                case 659558200: if (productName == "DXF_Converter")
                    {
                        return "IntelligentDXF";
                    }
                    else
                    {
                        break;
                    }
                case 1276966218: if (productName == "PLD_Converter")
                    {
                        return "DPF_SYVOVEL_INTERMTASK_PLD";
                    }
                    else
                    {
                        break;
                    }
                // From here most cases take both the expected name and the result from LookupText
                // by id; each case value must equal the hash of the loaded name, or that case can
                // never match.
                case 2304610349u: if (productName == LookupText(942))
                    {
                        return LookupText(10400);
                    }
                    else
                    {
                        break;
                    }
                case 2465546541u: if (productName == LookupText(614))
                    {
                        return LookupText(6708);
                    }
                    else
                    {
                        break;
                    }
                // A literal pair placed among the id-based cases; case order has no effect because
                // the switch selects by hash value.
                case 111637657u: if (productName == "INT")
                    {
                        return "NWPDFMaker";
                    }
                    else
                    {
                        break;
                    }
                case 3114188301u: if (productName == LookupText(392))
                    {
                        return LookupText(5436);
                    }
                    else
                    {
                        break;
                    }
                case 3176617779u: if (productName == LookupText(316))
                    {
                        return LookupText(8014);
                    }
                    else
                    {
                        break;
                    }
                case 608783335u: if (productName == LookupText(872))
                    {
                        return LookupText(9304);
                    }
                    else
                    {
                        break;
                    }
                case 2136703455u: if (productName == LookupText(782))
                    {
                        return LookupText(8534);
                    }
                    else
                    {
                        break;
                    }
                case 2177741822u: if (productName == LookupText(5246))
                    {
                        return LookupText(6192);
                    }
                    else
                    {
                        break;
                    }
                case 18075193u: if (productName == LookupText(5340))
                    {
                        return LookupText(9838);
                    }
                    else
                    {
                        break;
                    }
                case 4123461010u: if (productName == LookupText(444))
                    {
                        return LookupText(6444);
                    }
                    else
                    {
                        break;
                    }
                case 2614111673u: if (productName == LookupText(5298))
                    {
                        return LookupText(9046);
                    }
                    else
                    {
                        break;
                    }
                case 3443877792u: if (productName == LookupText(16))
                    {
                        return LookupText(6962);
                    }
                    else
                    {
                        break;
                    }
                case 3833892728u: if (productName == LookupText(534))
                    {
                        return LookupText(5932);
                    }
                    else
                    {
                        break;
                    }
                // No case exists for this hash, so the name is unknown.
                default: return "";
            }
            // Reached only through a break, when the hash matched but the text did not.
            return "";

        }

        /// <summary>
        /// The "as string" cast yields null, rather than throwing, when the entry for the id is not
        /// a string.
        /// </summary>
        internal static string LookupText(int id)
        {
            return ResourceLookup.ResourceStrings.kU1CHx6LAU(id) as string;
        }

    }
}
