/*
 * Turns Navisworks viewpoints into camera objects that hold a position, direction vectors, field
 * of view, distance and a transformation string. AddCameras builds one camera from the active
 * document's current viewpoint, then one for each saved viewpoint, and appends them all to the
 * caller's list. The viewpoint constructor takes the camera text from GetCamera and cuts out each
 * value between marker strings looked up by id. It parses these values with the invariant format,
 * multiplies distance, extents and the text position by a parsed scale, and writes the output text
 * with the instance's culture. A second constructor builds a camera directly from raw up, position
 * and target floats.
 */
using Autodesk.Navisworks.Api;
using System;
using System.Collections.Generic;
using System.Globalization;
using VMModelContainer;
using Point3D = System.Windows.Media.Media3D.Point3D;
using Vector3D = System.Windows.Media.Media3D.Vector3D;

namespace ViewpointCameras
{
    internal class ViewpointCamera : BaseCamera
    {
        /// <summary>
        /// Holds a writable clone of the invariant culture, typed as object and cast at each use,
        /// so that replacing its decimal separator leaves the shared read-only InvariantCulture
        /// unchanged.
        /// </summary>
        private object culture;
        /// <summary>
        /// Defaults to 0 and is read and written only through GetStoredIndex and SetStoredIndex.
        /// </summary>
        private int storedIndex;

        public ViewpointCamera()
        {
            NavisworksBridge.ApplicationInit.QIijYpGz2d1vF();
            // InvariantCulture is read-only, so assigning a separator to it would throw; only the
            // clone can be changed.
            culture = CultureInfo.InvariantCulture.Clone();
        }

        /// <summary>
        /// The separator assignment below affects only this instance's culture; each camera created
        /// here sets the separator on its own culture in its constructor.
        /// </summary>
        public void AddCameras(List<BaseCamera> cameras, VMModelContainer.BoundingBox bounds)
        {
            (
                (CultureInfo)culture)
                .NumberFormat
                .NumberDecimalSeparator =
                LookupString(1286);

            // The current viewpoint is added before any saved one, so it always comes first among
            // the cameras this call appends.
            ViewpointCamera currentCamera = new ViewpointCamera(
                Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentViewpoint.Value,
                LookupString(1706),
                bounds);
            cameras.Add(currentCamera);

            SavedItemCollection savedViewpoints = Autodesk.Navisworks.Api.Application.ActiveDocument.SavedViewpoints.Value;
            // The enumerator is advanced by hand once per index, so the loop runs exactly Count
            // times over the top-level saved items.
            IEnumerator<SavedItem> enumerator = savedViewpoints.GetEnumerator();

            for (int index = 0; index < savedViewpoints.Count; index++)
            {
                // If an item is not a SavedViewpoint, the cast throws; the same happens when the
                // constructor meets camera text it cannot slice or parse. The empty catch skips
                // that item, and the loop goes on.
                try
                {
                    enumerator.MoveNext();

                    SavedViewpoint savedViewpoint = (SavedViewpoint)enumerator.Current;
                    Autodesk.Navisworks.Api.Viewpoint viewpoint = savedViewpoint.Viewpoint;
                    string viewName = savedViewpoint.DisplayName;

                    ViewpointCamera savedCamera = new ViewpointCamera(viewpoint, viewName, null);
                    cameras.Add(savedCamera);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// If a marker is missing, IndexOf returns -1 and Substring or Parse then throws, so a
        /// failure here propagates to the caller.
        /// </summary>
        public ViewpointCamera(Autodesk.Navisworks.Api.Viewpoint viewpoint,
                               string viewName,
                               VMModelContainer.BoundingBox bounds = null)
        {
            NavisworksBridge.ApplicationInit.QIijYpGz2d1vF();
            culture = CultureInfo.InvariantCulture.Clone();
            // The camera text is written with the separator that AddCameras sets.
            ((CultureInfo)culture).NumberFormat.NumberDecimalSeparator = LookupString(1286);
            ViewName = viewName;

            string xml = viewpoint.GetCamera();
            // Input numbers are always read with the invariant format; only the output strings use
            // the culture field.
            NumberFormatInfo invariantFormat = CultureInfo.InvariantCulture.NumberFormat;

            // Worked example: a start marker at index 10 with length 5 and an end marker at 30
            // give scaleStart 16 and scaleLength 30-(16+3)=11, so the substring spans indices 17
            // to 27.
            int scaleStart = xml.IndexOf(LookupString(1724)) + LookupString(1724).Length + 1;
            int scaleLength = xml.IndexOf(LookupString(1776)) - (scaleStart + 3);
            string scaleText = xml.Substring(scaleStart + 1, scaleLength);

            int positionStart = xml.IndexOf(LookupString(1812)) + LookupString(1812).Length + 1;
            int positionLength = xml.IndexOf(LookupString(1832)) - (positionStart + 3);
            // The slice skips two characters at each end and splits the rest on commas; only parts
            // 0 to 2 are read as X, Y and Z.
            string[] positionParts = xml.Substring(positionStart + 2, positionLength - 2).Split(new char[] { ',' });

            int distanceStart = xml.IndexOf(LookupString(1862)) + LookupString(1862).Length + 1;
            int distanceLength = xml.IndexOf(LookupString(1894)) - (distanceStart + 3);
            string distanceText = xml.Substring(distanceStart + 1, distanceLength);

            int leftStart = xml.IndexOf(LookupString(1922)) + LookupString(1922).Length + 1;
            // The left block ends where the position marker begins, so it relies on IndexOf
            // finding that marker first.
            int leftLength = xml.IndexOf(LookupString(1812)) - (leftStart + 3);
            string[] leftParts = xml.Substring(leftStart + 2, leftLength - 2).Split(new char[] { ',' });

            int upStart = xml.IndexOf(LookupString(1964)) + LookupString(1992).Length + 2;
            int upLength = xml.IndexOf(LookupString(2018)) - (upStart + 3);
            string[] upParts = xml.Substring(upStart + 2, upLength - 2).Split(new char[] { ',' });

            int directionStart = xml.IndexOf(LookupString(1832)) + LookupString(1832).Length + 1;
            int directionLength = xml.IndexOf(LookupString(1964)) - (directionStart + 3);
            string[] directionParts = xml.Substring(directionStart + 2, directionLength - 1).Split(new char[] { ',' });

            int secondExtentStart = xml.IndexOf(LookupString(2042)) + LookupString(2076).Length + 1;
            int secondExtentLength = xml.IndexOf(LookupString(2108)) - (secondExtentStart + 3);
            string secondExtentText = xml.Substring(secondExtentStart + 2, secondExtentLength - 1);

            // Unlike the other start offsets, this one adds only the marker length, with no extra
            // +1.
            int firstExtentStart = xml.IndexOf(LookupString(2108)) + LookupString(2108).Length;
            int firstExtentLength = xml.IndexOf(LookupString(1862)) - (firstExtentStart + 3);
            string firstExtentText = xml.Substring(firstExtentStart + 2, firstExtentLength - 1);

            double scale = Convert.ToDouble(scaleText, invariantFormat);
            Distance = Convert.ToDouble(distanceText, invariantFormat);
            // The distance is converted to scaled units before it is used in the field-of-view
            // formula.
            Distance = Distance * scale;
            FieldOfView = 70d;

            // Each extent is parsed as a float, rounded to 4 decimals, then scaled, in the same
            // order for both.
            double firstExtent = Math.Round(float.Parse(firstExtentText, invariantFormat), 4) * scale;
            double secondExtent = float.Parse(secondExtentText, invariantFormat);
            secondExtent = Math.Round(secondExtent, 4);
            secondExtent *= scale;
            // The two extents form a diagonal; extents 3 and 4 give 5.
            double extent = Math.Sqrt(firstExtent * firstExtent + secondExtent * secondExtent);

            // Worked example: an extent of 5 and a Distance of 2.5 give atan(1) = 45 degrees, so
            // FieldOfView = 2.15 × 45 = 96.75.
            FieldOfView = 2.15 * Math.Atan(extent / (2d * Distance)) * 180d / Math.PI;

            double positionX = float.Parse(positionParts[0], invariantFormat);
            double positionY = float.Parse(positionParts[1], invariantFormat);
            double positionZ = float.Parse(positionParts[2], invariantFormat);

            // CameraPosition keeps the unscaled values; only the text copies below are scaled and
            // rounded.
            CameraPosition = new Point3D(positionX, positionY, positionZ);

            // Worked example: X = 1.23456 with scale 2 gives 2.46912, which rounds to 2.4691
            // before formatting.
            positionX *= scale;
            positionX = Math.Round(positionX, 4);
            string positionXText = positionX.ToString((IFormatProvider)culture);

            positionY *= scale;
            positionY = Math.Round(positionY, 4);
            string positionYText = positionY.ToString((IFormatProvider)culture);

            positionZ *= scale;
            positionZ = Math.Round(positionZ, 4);
            string positionZText = positionZ.ToString((IFormatProvider)culture);

            // The direction vectors are not scaled. ParseComponent turns an unparsable part into
            // -1 instead of throwing.
            UpVector = new Vector3D(ParseComponent(upParts[0]), ParseComponent(upParts[1]), ParseComponent(upParts[2]));
            LeftDirection = new Vector3D(ParseComponent(leftParts[0]), ParseComponent(leftParts[1]), ParseComponent(leftParts[2]));
            // Copies the viewpoint rotation as its four quaternion components A, B, C and D.
            ViewRotation = new VMModelContainer.Rotation(viewpoint.Rotation.A, viewpoint.Rotation.B, viewpoint.Rotation.C, viewpoint.Rotation.D);
            ViewDirection = new Vector3D(ParseComponent(directionParts[0]), ParseComponent(directionParts[1]), ParseComponent(directionParts[2]));

            // Joins twelve numbers with the looked-up separator between a prefix and a suffix: the
            // left, up and view direction components, then the three scaled position values.
            TransformationForPdf = string.Concat(new string[]
            {
                LookupString(2144),
                FormatComponent(leftParts[0]), LookupString(2152),
                FormatComponent(leftParts[1]), LookupString(2152),
                FormatComponent(leftParts[2]), LookupString(2152),
                FormatComponent(upParts[0]), LookupString(2152),
                FormatComponent(upParts[1]), LookupString(2152),
                FormatComponent(upParts[2]), LookupString(2152),
                FormatComponent(directionParts[0]), LookupString(2152),
                FormatComponent(directionParts[1]), LookupString(2152),
                FormatComponent(directionParts[2]), LookupString(2152),
                positionXText, LookupString(2152),
                positionYText, LookupString(2152),
                positionZText,
                LookupString(2158)
            });
        }

        /// <summary>
        /// A component that fails to parse becomes the looked-up fallback text, so the
        /// transformation string still has all twelve slots.
        /// </summary>
        private string FormatComponent(string text)
        {
            try
            {
                // The value is parsed as a float and widened, so precision is limited to float's
                // roughly 7 significant digits.
                double value = float.Parse(text, CultureInfo.InvariantCulture.NumberFormat);
                value = Math.Round(value, 4);

                return value.ToString((IFormatProvider)culture);
            }
            catch (Exception)
            {
                return LookupString(2166);
            }
        }

        /// <summary>
        /// Any parse failure returns -1, which can also occur as a real component value.
        /// </summary>
        private double ParseComponent(string text)
        {
            try
            {
                // Worked example: "0.123456" gives 0.1235 after rounding to 4 decimals.
                double value = float.Parse(text, CultureInfo.InvariantCulture.NumberFormat);

                return Math.Round(value, 4);
            }
            catch (Exception)
            {
                return -1d;
            }
        }

        /// <summary>
        /// This constructor leaves the culture separator as invariant and does not set
        /// TransformationForPdf or the direction vectors.
        /// </summary>
        public ViewpointCamera(float upX,
            float upY, float upZ,
            float positionX, float positionY, float positionZ,
            float targetX, float targetY, float targetZ, float fieldOfView)
        {
            NavisworksBridge.ApplicationInit.QIijYpGz2d1vF();
            culture = CultureInfo.InvariantCulture.Clone();

            UpVector = new Vector3D((double)upX, (double)upY, (double)upZ);
            CameraPosition = new Point3D((double)positionX, (double)positionY, (double)positionZ);
            TargetPoint = new Point3D((double)targetX, (double)targetY, (double)targetZ);
            // Euclidean distance from position to target; (0,0,0) to (3,4,0) gives 5.
            Distance = Math.Sqrt(Math.Pow(CameraPosition.X - TargetPoint.X, 2d) + Math.Pow(CameraPosition.Y - TargetPoint.Y, 2d) + Math.Pow(CameraPosition.Z - TargetPoint.Z, 2d));
            FieldOfView = (double)fieldOfView;
            PrespectiveView = true;
        }

        /// <summary>
        /// Returns the midpoint of the box corners; min (0,2,4) and max (2,4,8) give (1,3,6).
        /// </summary>
        private Point3D GetCenter(BoundingBox3D box)
        {
            Autodesk.Navisworks.Api.Point3D min, max;
            min = (Autodesk.Navisworks.Api.Point3D)box.Min;
            max = (Autodesk.Navisworks.Api.Point3D)box.Max;

            Point3D result = new Point3D();

            result.X = 0.5d * (min.X + max.X);
            result.Y = 0.5d * (min.Y + max.Y);
            result.Z = 0.5d * (min.Z + max.Z);

            return result;
        }

        /// <summary>
        /// Rotates the camera's local -Z axis into world space by conjugation, rotation · forward ·
        /// rotation⁻¹, and keeps the vector part A, B, C as the direction.
        /// </summary>
        private Autodesk.Navisworks.Api.Vector3D GetViewDirection(Autodesk.Navisworks.Api.Viewpoint viewpoint)
        {
            Rotation3D rotation, forward, partial, direction;
            rotation = viewpoint.Rotation;
            // A pure quaternion: the vector part is (0,0,-1) and the scalar D is 0, so it encodes
            // the axis and not a rotation.
            forward = new Rotation3D(0.0, 0.0, -1.0, 0.0);
            partial = MultiplyRotations(forward, rotation.Invert());
            direction = MultiplyRotations(rotation, partial);

            Autodesk.Navisworks.Api.Vector3D vector = new Autodesk.Navisworks.Api.Vector3D(direction.A, direction.B, direction.C);

            vector.Normalize();

            return new Autodesk.Navisworks.Api.Vector3D(vector.X, vector.Y, vector.Z);
        }

        private Autodesk.Navisworks.Api.Rotation3D MultiplyRotations(Autodesk.Navisworks.Api.Rotation3D first, Autodesk.Navisworks.Api.Rotation3D second)
        {
            // Hamilton product first · second with A, B, C as the vector part and D as the scalar.
            // Operand order matters because quaternion multiplication is not commutative.
            Autodesk.Navisworks.Api.Rotation3D product = new Autodesk.Navisworks.Api.Rotation3D(first.D * second.A + first.A * second.D + first.B * second.C - first.C * second.B, first.D * second.B + first.B * second.D + first.C * second.A - first.A * second.C, first.D * second.C + first.C * second.D + first.A * second.B - first.B * second.A, first.D * second.D - first.A * second.A - first.B * second.B - first.C * second.C);
            // Normalizing after each product keeps the result at unit length as rounding error
            // builds up.
            product.Normalize();
            return product;
        }

        public int GetStoredIndex() => storedIndex;

        public void SetStoredIndex(int Value) => storedIndex = Value;

        /// <summary>
        /// Every marker, separator, prefix, suffix and fallback text in this class comes from this
        /// lookup by numeric id.
        /// </summary>
        private static string LookupString(int id) => StringResources.ResourceLookup.A4PAYun8A(id);
    }
}
