/*
 * Turns Navisworks viewpoints into camera records with position, orientation vectors, distance,
 * field of view and a formatted transformation string. CollectCameras builds one record from the
 * active document's current viewpoint and one for each saved viewpoint, appending them all to the
 * caller's list. The main constructor does the work by cutting number fields out of the text that
 * Viewpoint.GetCamera returns, using text keys from LookupString. It then parses the numbers with
 * the invariant format, rounds them to four places and writes them back with a culture whose
 * decimal separator comes from the string table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Windows.Media.Media3D;
using Autodesk.Navisworks.Api;
using VMModelContainer;
using LookupProvider;
using Point3D = System.Windows.Media.Media3D.Point3D;
using Vector3D = System.Windows.Media.Media3D.Vector3D;

namespace ViewpointCameras
{
    /// <summary>
    /// Camera record built from a Navisworks Viewpoint or from explicit up, position and target
    /// values; the camera properties it sets come from BaseCamera.
    /// </summary>
    class ViewpointCamera : BaseCamera
    {
        /// <summary>
        /// A writable clone of the invariant culture, since CultureInfo.InvariantCulture itself is
        /// read-only; only its decimal separator is changed, and only output formatting uses it.
        /// </summary>
        private CultureInfo culture;
        /// <summary>
        /// Plain value read and written only through GetOrder and SetOrder.
        /// </summary>
        private int order;

        public ViewpointCamera()
        {
            culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        }

        /// <summary>
        /// Appends the current viewpoint first, then the saved viewpoints in enumeration order; the
        /// bounding box is passed only for the current viewpoint.
        /// </summary>
        public void CollectCameras(List<BaseCamera> cameras, BoundingBox bb)
        {
            // Each camera created below sets the same separator on its own culture.
            culture.NumberFormat.NumberDecimalSeparator = LookupString(1286);

            // This call sits outside any try, so a parse failure on the current viewpoint
            // propagates to the caller.
            ViewpointCamera camera = new ViewpointCamera(Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentViewpoint.Value, LookupString(1706), bb);
            cameras.Add(camera);
            SavedItemCollection savedViewpoints = Autodesk.Navisworks.Api.Application.ActiveDocument.SavedViewpoints.Value;
            IEnumerator<SavedItem> enumerator = savedViewpoints.GetEnumerator();
            // The loop is driven by Count while the enumerator is advanced by hand, one MoveNext
            // per pass.
            for (int i = 0; i < savedViewpoints.Count; i++)
            {
                try
                {
                    enumerator.MoveNext();
                    // An item that is not a SavedViewpoint makes this cast throw, and the empty
                    // catch below skips it; a viewpoint whose camera text fails to parse is
                    // skipped the same way.
                    SavedViewpoint viewpoint = (SavedViewpoint)enumerator.Current;
                    Viewpoint currentViewpoint = viewpoint.Viewpoint;
                    string viewName = viewpoint.DisplayName;

                    ViewpointCamera savedCamera = new ViewpointCamera(currentViewpoint, viewName, null);

                    cameras.Add(savedCamera);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// The bb parameter is not read here.
        /// </summary>
        public ViewpointCamera(Viewpoint viewpoint, string viewName, BoundingBox bb = null)
        {
            culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            // The camera text is written with the separator that CollectCameras sets.
            culture.NumberFormat.NumberDecimalSeparator = LookupString(1286);
            ViewName = viewName;

            // Every field below is located with IndexOf on this text, so each key must be present;
            // a missing key gives -1 and shifts every offset, and a negative length makes
            // Substring throw ArgumentOutOfRangeException.
            string cameraText = viewpoint.GetCamera();
            // Input numbers are always read with the invariant format, whatever separator the
            // output culture uses.
            NumberFormatInfo invariantFormat = CultureInfo.InvariantCulture.NumberFormat;

            #region SCALE
            string scaleKey = LookupString(1724);
            int scaleStart = cameraText.IndexOf(scaleKey);
            int scaleKeyLength = scaleKey.Length + 1;
            int scaleLength = cameraText.IndexOf(LookupString(1776)) - (scaleStart + scaleKeyLength + 3);

            // For a scalar, with key index k, key length L and next key index n, the value starts
            // at k+L+2 and ends before n-2, so exactly two characters separate the value from the
            // next key.
            string sScale = cameraText.Substring(scaleStart + scaleKeyLength + 1, scaleLength);
            #endregion //SCALE

            #region CAMERA POSITION
            string positionKey = LookupString(1812);
            int positionStart = cameraText.IndexOf(positionKey);
            int positionKeyLength = positionKey.Length + 1;
            string directionKey = LookupString(1832);
            int directionStart = cameraText.IndexOf(directionKey);
            int positionLength = directionStart - (positionStart + positionKeyLength + 3);

            // For a three-part field, one more character is dropped at each end: the text runs
            // from k+L+3 to n-3 and is split on commas into x, y and z.
            string[] positionData = cameraText.Substring(positionStart + positionKeyLength + 2, positionLength - 2).Split(',');
            #endregion //CAMERA POSITION

            #region DISTANCE
            string distanceKey = LookupString(1862);
            int distanceStart = cameraText.IndexOf(distanceKey);
            int distanceKeyLength = distanceKey.Length + 1;
            int distanceLength = cameraText.IndexOf(LookupString(1894)) - (distanceStart + distanceKeyLength + 3);

            string sDistance = cameraText.Substring(distanceStart + distanceKeyLength + 1, distanceLength);
            #endregion //DISTANCE

            #region LEFT DIRECTION
            string leftKey = LookupString(1922);
            int leftStart = cameraText.IndexOf(leftKey);
            int leftKeyLength = leftKey.Length + 1;
            // The left-direction field ends where the position key begins, so the code expects
            // that field directly before position in the text.
            int leftLength = positionStart - (leftStart + leftKeyLength + 3);

            string[] leftDirectionData = cameraText.Substring(leftStart + leftKeyLength + 2, leftLength - 2).Split(',');
            #endregion //LEFT DIRECTION

            #region UP VECTOR
            int upStart = cameraText.IndexOf(LookupString(1964));
            // The key length here comes from a different table entry than the one searched for on
            // the line above, and the result adds 2 rather than 1.
            int upKeyLength = LookupString(1992).Length + 2;
            int upLength = cameraText.IndexOf(LookupString(2018)) - (upStart + upKeyLength + 3);

            string[] upData = cameraText.Substring(upStart + upKeyLength + 2, upLength - 2).Split(',');
            #endregion //UP VECTOR

            #region VIEW DIRECTION
            int directionKeyLength = directionKey.Length + 1;
            // The view-direction field ends at the up key's index; its Substring trims one
            // character less at the end than the other vector fields.
            int directionLength = upStart - (directionStart + directionKeyLength + 3);

            string[] viewDirectionData = cameraText.Substring(directionStart + directionKeyLength + 2, directionLength - 1).Split(',');
            #endregion //VIEW DIRECTION

            #region SIZE
            int widthStart = cameraText.IndexOf(LookupString(2042));
            int widthKeyLength = LookupString(2076).Length + 1;
            string heightKey = LookupString(2108);
            int heightStart = cameraText.IndexOf(heightKey);
            int widthLength = heightStart - (widthStart + widthKeyLength + 3);

            // Width ends at the height key, and height ends at the distance key, so the text must
            // place width, height and distance in that order.
            string sWidth = cameraText.Substring(widthStart + widthKeyLength + 2, widthLength - 1);

            int heightKeyLength = heightKey.Length;
            int heightLength = distanceStart - (heightStart + heightKeyLength + 3);

            string sHeight = cameraText.Substring(heightStart + heightKeyLength + 2, heightLength - 1);
            #endregion //SIZE

            #region FIELD OF VIEW
            // Scale multiplies the distance, width, height and the formatted position, but not
            // CameraPosition itself.
            double scale = Convert.ToDouble(sScale, invariantFormat);
            Distance = Convert.ToDouble(sDistance, invariantFormat);
            Distance = Distance * scale;
            // This 70 is always overwritten a few lines below.
            FieldOfView = 70;

            double height = Math.Round(float.Parse(sHeight, invariantFormat), 4) * scale;
            double width = float.Parse(sWidth, invariantFormat);
            width = Math.Round(width, 4);
            width *= scale;
            // Width and height are rounded to four places before scaling, then combined into the
            // view diagonal.
            double diagonal = Math.Sqrt(height * height + width * width);

            // Doubles the half-angle that the diagonal subtends at the distance, with 2.15 as the
            // factor: width 4, height 3, scale 1 and distance 10 give diagonal 5,
            // atan(0.25)=0.2450 rad, times 2.15 is 0.5267 rad, or about 30.18 degrees.
            FieldOfView = 2.15 * Math.Atan(diagonal / (2 * Distance)) * 180 / Math.PI;
            #endregion //FIELD OF VIEW

            #region POSITION
            // Parsing goes through float, so values keep only about seven significant digits
            // before widening to double.
            double positionX = float.Parse(positionData[0], invariantFormat);
            double positionY = float.Parse(positionData[1], invariantFormat);
            double positionZ = float.Parse(positionData[2], invariantFormat);

            // The stored position is unscaled; the text copies below are scaled and rounded.
            CameraPosition = new Point3D(positionX, positionY, positionZ);

            string sPositionX = Math.Round(positionX * scale, 4).ToString(culture);
            string sPositionY = Math.Round(positionY * scale, 4).ToString(culture);
            string sPositionZ = Math.Round(positionZ * scale, 4).ToString(culture);
            #endregion //POSITION

            #region VECTORS
            // A component that fails to parse becomes -1 through ParseRounded rather than
            // throwing.
            UpVector = new Vector3D(
                ParseRounded(upData[0]),
                ParseRounded(upData[1]),
                ParseRounded(upData[2]));

            LeftDirection = new Vector3D(
                ParseRounded(leftDirectionData[0]),
                ParseRounded(leftDirectionData[1]),
                ParseRounded(leftDirectionData[2]));

            Autodesk.Navisworks.Api.Rotation3D viewRotation = viewpoint.Rotation;
            // The rotation quaternion is copied component by component from the viewpoint, not
            // from the camera text.
            ViewRotation = new Rotation(viewRotation.A, viewRotation.B, viewRotation.C, viewRotation.D);

            ViewDirection = new Vector3D(
                ParseRounded(viewDirectionData[0]),
                ParseRounded(viewDirectionData[1]),
                ParseRounded(viewDirectionData[2]));
            #endregion //VECTORS

            string separator = LookupString(2152);
            // Builds the transformation text: a table prefix, then twelve values joined by the
            // separator, namely left x, y, z, up x, y, z, view x, y, z and scaled position x, y,
            // z, then a table suffix.
            string resString = string.Concat(new string[] {
                    LookupString(2144),
                    FormatRounded(leftDirectionData[0]),
                    separator,
                    FormatRounded(leftDirectionData[1]),
                    separator,
                    FormatRounded(leftDirectionData[2]),
                    separator,
                    FormatRounded(upData[0]),
                    separator,
                    FormatRounded(upData[1]),
                    separator,
                    FormatRounded(upData[2]),
                    separator,
                    FormatRounded(viewDirectionData[0]),
                    separator,
                    FormatRounded(viewDirectionData[1]),
                    separator,
                    FormatRounded(viewDirectionData[2]),
                    separator,
                    sPositionX,
                    separator,
                    sPositionY,
                    separator,
                    sPositionZ,
                    LookupString(2158) });

            //SAVE RESULT
            TransformationForPdf = resString;
        }

        /// <summary>
        /// Parses with the invariant format, rounds to four places and writes with this instance's
        /// culture, so 0.123456 becomes 0.1235 shown with the table's decimal separator.
        /// </summary>
        private string FormatRounded(string text)
        {
            try
            {
                double data = float.Parse(text, CultureInfo.InvariantCulture.NumberFormat);
                data = Math.Round(data, 4);
                return data.ToString(culture);
            }
            catch (Exception)
            {
                // On any parse failure the field is filled with a fixed string from the table
                // instead of a number.
                return LookupString(2166);
            }
        }

        /// <summary>
        /// Same float parse and four-place rounding as FormatRounded, but returns the number, with
        /// -1 on failure.
        /// </summary>
        private double ParseRounded(string text)
        {
            try
            {
                return Math.Round(float.Parse(text, CultureInfo.InvariantCulture.NumberFormat), 4);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Builds a camera from raw vectors without camera text, so no rotation, view direction or
        /// transformation string is set and the culture keeps the invariant separator.
        /// </summary>
        public ViewpointCamera(float upX,
            float upY,
            float upZ,
            float positionX,
            float positionY,
            float positionZ, float targetX, float targetY, float targetZ, float fieldOfView)
        {
            culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            this.UpVector = new Vector3D(upX, upY, upZ);
            this.CameraPosition = new Point3D(positionX, positionY, positionZ);
            this.TargetPoint = new Point3D(targetX, targetY, targetZ);
            // Distance is the Euclidean length from position to target: position (0,0,0) and
            // target (3,4,0) give 5.
            this.Distance = Math.Sqrt(Math.Pow(this.CameraPosition.X - this.TargetPoint.X, 2)
                                        + Math.Pow(this.CameraPosition.Y - this.TargetPoint.Y, 2)
                                        + Math.Pow(this.CameraPosition.Z - this.TargetPoint.Z, 2));
            this.FieldOfView = fieldOfView;
            // Marks the camera as a perspective view.
            this.PrespectiveView = true;
        }

        #region PRIVATE
        /// <summary>
        /// Midpoint of each axis: min (0,0,0) and max (2,4,6) give (1,2,3).
        /// </summary>
        private Point3D GetBBCenter(BoundingBox3D bb)
        {
            Point3D center = new Point3D();
            Autodesk.Navisworks.Api.Point3D min = bb.Min;
            Autodesk.Navisworks.Api.Point3D max = bb.Max;
            center.X = 0.5 * (min.X + max.X);
            center.Y = 0.5 * (min.Y + max.Y);
            center.Z = 0.5 * (min.Z + max.Z);
            return center;
        }

        /// <summary>
        /// Computes original·forward·original⁻¹ in two products, which rotates the pure quaternion
        /// (0,0,-1) by the viewpoint rotation; its vector part A, B, C is the rotated -Z axis.
        /// </summary>
        private Autodesk.Navisworks.Api.Vector3D GetViewDirection (Autodesk.Navisworks.Api.Viewpoint viewpoint)
        {
            Autodesk.Navisworks.Api.Rotation3D original = viewpoint.Rotation;
            Autodesk.Navisworks.Api.Rotation3D forward = new Autodesk.Navisworks.Api.Rotation3D(0, 0, -1, 0);
            // Argument order matters here: forward is multiplied by the inverse first, and
            // original is applied on the left in the next step.
            Autodesk.Navisworks.Api.Rotation3D rotation3D = this.MultiplyRotations(forward, original.Invert());
            Autodesk.Navisworks.Api.Rotation3D rotated = this.MultiplyRotations(original, rotation3D);
            // The scalar part D of the product is dropped, and the remaining vector is normalized
            // to unit length.
            Autodesk.Navisworks.Api.Vector3D viewVec = new Autodesk.Navisworks.Api.Vector3D(rotated.A, rotated.B, rotated.C);
            viewVec.Normalize();
            return viewVec;
        }

        /// <summary>
        /// This is the quaternion product first·second with D as the scalar part, normalized afterwards.
        /// The order of the arguments matters because the product is not commutative.
        /// </summary>
        private Autodesk.Navisworks.Api.Rotation3D MultiplyRotations(Autodesk.Navisworks.Api.Rotation3D first, Autodesk.Navisworks.Api.Rotation3D second)
        {
            Autodesk.Navisworks.Api.Rotation3D temp = new Autodesk.Navisworks.Api.Rotation3D(first.D * second.A + first.A * second.D + first.B * second.C - first.C * second.B,
                                                    first.D * second.B + first.B * second.D + first.C * second.A - first.A * second.C,
                                                    first.D * second.C + first.C * second.D + first.A * second.B - first.B * second.A,
                                                    first.D * second.D - first.A * second.A - first.B * second.B - first.C * second.C);
            temp.Normalize();
            return temp;
        }
        #endregion //PRIVATE

        public int GetOrder()
        {
            return order;
        }

        public void SetOrder(int value)
        {
            order = value;
        }

        /// <summary>
        /// Every text key, separator, prefix, suffix and fallback value in this class comes from
        /// StringTable through this index lookup.
        /// </summary>
        internal static string LookupString(int index)
        {
            return StringTable.VIs63gXte(index);
        }
    }
}
