/*
 * Maps a product name to a fixed four-part version string by checking the name against a
 * hard-coded list in order. The first exact match returns its version, and any name not on the
 * list gets the "Non" marker.
 */
using System;
using System.Dynamic;

namespace VWChecker
{
    public class AppVersions
    {
        /// <summary>
        /// Each comparison is an ordinal, case-sensitive string equality, so "vwevent" or "VWEvent
        /// " (with a trailing space) does not match "VWEvent" and returns "Non". A null name fails
        /// every comparison without throwing and also returns "Non". Callers must tell the "Non"
        /// marker apart from a real version, because it is not a parseable version string.
        /// </summary>
        public static String getVersion(String productName)
        {
            // Checks run top to bottom and return at the first hit, so if a name were ever listed
            // twice, only its first entry would count.
            if (productName == "VWEvent") return "1.0.0.0";
            if (productName == "VWTrace") return "1.0.1.0";
            if (productName == "Journey") return "1.0.0.0";
            if (productName == "VWDb") return "1.0.0.0";
            if (productName == "VWDbx") return "1.0.0.0";
            if (productName == "VWDbm") return "1.0.0.0";
            if (productName == "VWDbd") return "1.0.0.0";
            if (productName == "VWDbMock") return "1.0.0.0";
            if (productName == "VWProduct") return "1.0.0.0";
            if (productName == "VWProductDbm") return "1.0.0.0";
            if (productName == "VWProductDbd") return "1.0.0.0";
            if (productName == "VWProductDbt") return "1.0.0.0";
            if (productName == "VWProductDbr") return "1.0.0.0";
            if (productName == "VWSqlHelper") return "1.0.0.0";
            if (productName == "VWProductClient") return "1.0.0.0";
            if (productName == "VWConfiguration") return "1.0.0.0";
            if (productName == "TripleM") return "1.0.2.0";
            if (productName == "VWBlogRelay") return "1.0.0.0";
            if (productName == "EasyMate") return "1.0.0.0";
            if (productName == "Finder") return "1.1.1.0";
            if (productName == "FinderDbx") return "1.0.6.0";
            if (productName == "FinderDbd") return "1.0.9.0";
            if (productName == "ForeignEX007") return "1.0.0.0";
            if (productName == "ForeignResultClient01") return "1.0.0.0";
            if (productName == "FoundDefectsFromInspEqpScrap") return "1.0.0.0";
            if (productName == "FoundDefectsFromInspEqpScrap_Nice") return "1.0.0.0";
            if (productName == "ReportUI") return "1.0.0.0";
            if (productName == "ReportUI_Nice") return "1.0.0.0";
            if (productName == "ReportUI70mm") return "1.0.0.0";
            if (productName == "ReportUI101mm") return "1.0.0.0";
            if (productName == "WIPController") return "1.0.2.0";
            if (productName == "PlasmaController") return "1.0.1.0";
            if (productName == "MKONGController") return "1.0.0.0";
            if (productName == "PRMTTController") return "1.0.0.0";
            if (productName == "Journeyist") return "1.0.0.0";
            if (productName == "GathererClient") return "1.0.0.0";
            if (productName == "GathererClient2") return "1.0.0.0";
            if (productName == "GathererServer2") return "1.0.0.0";
            if (productName == "line_notify") return "1.0.0.0";
            if (productName == "CCTVSinglLine_checker") return "1.3.3.0";
            if (productName == "Analyser") return "1.0.0.0";
            if (productName == "CCTVSinglLine") return "2.1.14.0";
            if (productName == "CCTVSinglLine_big") return "4.0.2.0";
            if (productName == "CCTVSinglLine_small") return "4.0.5.0";
            if (productName == "CCTVSinglLine_ver10") return "5.0.5.0";
            if (productName == "CCTVSinglLine_ver11") return "5.0.2.0";
            if (productName == "CCTVSinglLine_small2") return "4.0.4.0";
            if (productName == "CCTVLineCheck") return "2.0.2.0";
            if (productName == "CCTVNWCheck") return "1.1.3.0";
            if (productName == "CCTVFOV") return "1.0.0.0";
            if (productName == "CCTVFOV_Small") return "1.0.1.0";
            if (productName == "CCTVFOV_VW") return "1.0.0.0";
            if (productName == "CCTVFOV_VW2") return "1.0.0.0";
            if (productName == "CCTVChecker_VW2") return "1.0.4.0";
            if (productName == "CCTVOverKill") return "1.0.3.0";
            if (productName == "CCTVDefectRate") return "1.0.1.0";
            if (productName == "CCTVStatus") return "1.0.1.0";
            if (productName == "VMCommon") return "1.0.9.0";
            if (productName == "VWDataCollect") return "1.0.1.0";
            if (productName == "AutoTestMachine") return "1.0.3.0";
            if (productName == "TNGTest") return "1.0.0.0";
            if (productName == "CCTVChecker") return "1.0.0.0";
            // This entry changes the fourth (revision) component, not the third.
            if (productName == "CCTVPPID") return "1.0.0.4";
            if (productName == "INSPECT_FILTER40MIN") return "1.0.0.0";
            // This name is known, but it maps to an empty string rather than a version or "Non".
            // Callers therefore see three outcomes: a version string, an empty string, or "Non".
            if (productName == "DRSystemParser.RC") return "";
            // Reached only when no listed name matched, including when the name is null.
            return "Non";
        }
    }
}
