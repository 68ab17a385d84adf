/*
 * Turns Navisworks viewpoints into ViewpointCamera objects. CollectCameras reads the active
 * document's current viewpoint and then each saved viewpoint, and passes each one to the Viewpoint
 * constructor. That constructor parses the text from view.GetCamera() by finding marker strings
 * from GetString and cutting out the values between them. It then derives the distance, field of
 * view, vectors and a TransformationForPdf string. A second constructor builds a camera from
 * explicit up, position and target values, and the quaternion helpers rotate a forward axis.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Media3D;
using System.Globalization;
using Localization;
using VMModelContainer;

namespace ViewpointCameras
{
    internal class ViewpointCamera : BaseCamera
    {
        /// <summary>
        /// A writable clone of the invariant culture, needed because CultureInfo.InvariantCulture
        /// itself is read-only; it formats every number written into TransformationForPdf.
        /// </summary>
        object culture = CultureInfo.InvariantCulture.Clone();

        public int Index { get; set; }

        public ViewpointCamera()
        {
        }

        public void CollectCameras(List<BaseCamera> savedCameras, BoundingBox box)
        {
            (culture as CultureInfo).NumberFormat.NumberDecimalSeparator = ".";
            // The current viewpoint is always first in the list and is the only one given the box;
            // it sits outside the try, so a parse failure here propagates to the caller.
            ViewpointCamera currentCamera = new ViewpointCamera(Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentViewpoint.Value, GetString(1706), box);
            savedCameras.Add(currentCamera);

            Autodesk.Navisworks.Api.SavedItemCollection saved = Autodesk.Navisworks.Api.Application.ActiveDocument.SavedViewpoints.Value;
            System.Collections.IEnumerator enumerator = saved.GetEnumerator();
            for (int i = 0; i < saved.Count; i++)
            {
                try
                {
                    // MoveNext runs inside the try, so when an item fails the cast or parsing, the
                    // enumerator has still advanced and the next loop pass reads the next item
                    // instead of retrying the failed one.
                    enumerator.MoveNext();
                    Autodesk.Navisworks.Api.SavedViewpoint current = (Autodesk.Navisworks.Api.SavedViewpoint)enumerator.Current;
                    Autodesk.Navisworks.Api.Viewpoint viewpoint = current.Viewpoint;
                    string name = current.DisplayName;

                    ViewpointCamera savedCamera = new ViewpointCamera(viewpoint, name, null);

                    savedCameras.Add(savedCamera);
                }
                catch (Exception)
                {
                }
            }
        }

        public ViewpointCamera(Autodesk.Navisworks.Api.Viewpoint view, string displayName, BoundingBox box = null)
        {
            // The camera text is written with the separator that CollectCameras sets.
            (culture as CultureInfo).NumberFormat.NumberDecimalSeparator = ".";
            ViewName = displayName;

            // Every region below needs its markers in this text; a missing marker makes IndexOf
            // return -1, which yields wrong offsets or an ArgumentOutOfRangeException from
            // Substring.
            string text = view.GetCamera();

            #region Scale

            int scaleIndex = text.IndexOf(GetString(1724));
            int scaleLength = GetString(1724).Length + 1;
            int scaleCount = text.IndexOf(GetString(1776)) - (scaleIndex + scaleLength + 3);
            // The value starts two characters past the end of the marker and stops two characters
            // before the index of the marker from GetString(1776).
            string scale = text.Substring(scaleIndex + scaleLength + 1, scaleCount);

            #endregion

            #region Camera position

            int posIndex = text.IndexOf(GetString(1812));
            int posLength = GetString(1812).Length + 1;
            int lookIndex = text.IndexOf(GetString(1832));
            int posCount = lookIndex - (posIndex + posLength + 3);
            // The value starts three characters past the marker and ends three characters before
            // lookIndex; the comma split must yield at least three parts for the later [0..2]
            // reads.
            string[] position = text.Substring(posIndex + posLength + 2, posCount - 2).Split(new char[] { ',' });

            #endregion

            #region Focal distance

            int focalIndex = text.IndexOf(GetString(1862));
            int focalLength = GetString(1862).Length + 1;
            int focalCount = text.IndexOf(GetString(1894)) - (focalIndex + focalLength + 3);
            string focal = text.Substring(focalIndex + focalLength + 1, focalCount);

            #endregion

            #region Left direction

            int leftIndex = text.IndexOf(GetString(1922));
            int leftLength = GetString(1922).Length + 1;
            // Left ends relative to posIndex, so the position marker must follow the left marker
            // in the text.
            int leftCount = posIndex - (leftIndex + leftLength + 3);
            string[] left = text.Substring(leftIndex + leftLength + 2, leftCount - 2).Split(new char[] { ',' });

            #endregion

            #region Up direction

            int upIndex = text.IndexOf(GetString(1964));
            int upLength = GetString(1992).Length + 2;
            int upCount = text.IndexOf(GetString(2018)) - (upIndex + upLength + 3);
            string[] up = text.Substring(upIndex + upLength + 2, upCount - 2).Split(new char[] { ',' });

            #endregion

            #region Direction

            int lookLength = GetString(1832).Length + 1;
            int lookCount = upIndex - (lookIndex + lookLength + 3);
            // Look ends two characters before upIndex, so this region relies on upIndex from the
            // Up region above.
            string[] look = text.Substring(lookIndex + lookLength + 2, lookCount - 1).Split(new char[] { ',' });

            #endregion

            #region View field

            int heightIndex = text.IndexOf(GetString(2042));
            int heightLength = GetString(2076).Length + 1;
            int widthIndex = text.IndexOf(GetString(2108));
            int heightCount = widthIndex - (heightIndex + heightLength + 3);
            string height = text.Substring(heightIndex + heightLength + 2, heightCount - 1);

            int widthLength = GetString(2108).Length;
            int widthCount = focalIndex - (widthIndex + widthLength + 3);
            string width = text.Substring(widthIndex + widthLength + 2, widthCount - 1);

            // The scale multiplies Distance, the view width and height, and the PDF position, but
            // not CameraPosition or the direction vectors.
            double zoomFactor = Convert.ToDouble(scale, CultureInfo.InvariantCulture.NumberFormat);

            Distance = Convert.ToDouble(focal, CultureInfo.InvariantCulture.NumberFormat);
            Distance = Distance * zoomFactor;

            FieldOfView = 70.0;

            double u_width = Math.Round(float.Parse(width, CultureInfo.InvariantCulture.NumberFormat), 4) * zoomFactor;
            double v_height = float.Parse(height, CultureInfo.InvariantCulture.NumberFormat);
            v_height = Math.Round(v_height, 4);
            v_height *= zoomFactor;
            double diagonal = Math.Sqrt(u_width * u_width + v_height * v_height);

            // Example with zoomFactor 1: width 4 and height 3 give diagonal 5, and Distance 10
            // gives atan(0.25) ≈ 14.036°, times 2.15 ≈ 30.18°.
            FieldOfView = 2.15 * Math.Atan(diagonal / (2.0 * Distance)) * 180.0 / Math.PI;

            #endregion

            #region Camera position values

            string xPos = position[0];
            string yPos = position[1];
            string zPos = position[2];

            double x = float.Parse(xPos, CultureInfo.InvariantCulture.NumberFormat);
            double y = float.Parse(yPos, CultureInfo.InvariantCulture.NumberFormat);
            double z = float.Parse(zPos, CultureInfo.InvariantCulture.NumberFormat);

            // CameraPosition keeps the unscaled coordinates; only the string copies below are
            // scaled and rounded to four places for the PDF text.
            CameraPosition = new Point3D(x, y, z);

            x *= zoomFactor;
            x = Math.Round(x, 4);
            xPos = x.ToString((IFormatProvider)culture);

            y *= zoomFactor;
            y = Math.Round(y, 4);
            yPos = y.ToString((IFormatProvider)culture);

            z *= zoomFactor;
            z = Math.Round(z, 4);
            zPos = z.ToString((IFormatProvider)culture);

            #endregion

            // Vectors are parsed as float, widened and rounded to four places; any component that
            // fails to parse becomes -1 rather than throwing.
            UpVector = new Vector3D(ParseRounded(up[0]), ParseRounded(up[1]), ParseRounded(up[2]));

            LeftDirection = new Vector3D(ParseRounded(left[0]), ParseRounded(left[1]), ParseRounded(left[2]));

            ViewRotation = new Rotation(view.Rotation.A, view.Rotation.B, view.Rotation.C, view.Rotation.D);

            ViewDirection = new Vector3D(ParseRounded(look[0]), ParseRounded(look[1]), ParseRounded(look[2]));

            string separator = GetString(2152);

            // Builds the prefix, then twelve separated values in order: left x,y,z, up x,y,z, look
            // x,y,z, then the scaled position x,y,z, and finally the suffix.
            TransformationForPdf = string.Concat(new string[]
            {
                GetString(2144),
                FormatRounded(left[0]), separator, FormatRounded(left[1]), separator, FormatRounded(left[2]), separator,
                FormatRounded(up[0]), separator, FormatRounded(up[1]), separator, FormatRounded(up[2]), separator,
                FormatRounded(look[0]), separator, FormatRounded(look[1]), separator, FormatRounded(look[2]), separator,
                xPos, separator, yPos, separator, zPos,
                GetString(2158)
            });
        }

        /// <summary>
        /// Parses as float, rounds to four decimals and formats with the culture field; any parse
        /// exception returns the literal text "&lt;null&gt;" in place of a number.
        /// </summary>
        string FormatRounded(string value)
        {
            try
            {
                double val = float.Parse(value, CultureInfo.InvariantCulture.NumberFormat);
                return Math.Round(val, 4).ToString((IFormatProvider)culture);
            }
            catch (Exception)
            {
                return "<null>";
            }
        }

        /// <summary>
        /// Counterpart of FormatRounded for numeric fields; a failed parse returns -1, which cannot
        /// be told apart from a real -1 component.
        /// </summary>
        double ParseRounded(string value)
        {
            try
            {
                return Math.Round(float.Parse(value, CultureInfo.InvariantCulture.NumberFormat), 4);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// All marker and label texts come from the string table by numeric id.
        /// </summary>
        static string GetString(int id)
        {
            return StringTable.GS3VrYB51(id);
        }

        public ViewpointCamera(float x_up, float y_up, float z_up, float x_pos, float y_pos, float z_pos, float x_trg, float y_trg, float z_trg, float fieldOfView)
        {
            UpVector = new Vector3D(x_up, y_up, z_up);
            CameraPosition = new Point3D(x_pos, y_pos, z_pos);
            TargetPoint = new Point3D(x_trg, y_trg, z_trg);

            // Euclidean distance from position to target; for example, (0,0,0) to (3,4,0) gives 5.
            Distance = Math.Sqrt(Math.Pow(CameraPosition.X - TargetPoint.X, 2) + Math.Pow(CameraPosition.Y - TargetPoint.Y, 2) + Math.Pow(CameraPosition.Z - TargetPoint.Z, 2));
            FieldOfView = fieldOfView;
            PrespectiveView = true;
        }

        /// <summary>
        /// Midpoint of the box corners; for example, min (0,0,0) and max (2,4,6) give (1,2,3).
        /// </summary>
        Point3D Center(Autodesk.Navisworks.Api.BoundingBox3D box)
        {
            Autodesk.Navisworks.Api.Point3D minPoint = box.Min;
            Autodesk.Navisworks.Api.Point3D maxPoint = box.Max;

            Point3D center = new Point3D();

            center.X = 0.5 * (minPoint.X + maxPoint.X);
            center.Y = 0.5 * (minPoint.Y + maxPoint.Y);
            center.Z = 0.5 * (minPoint.Z + maxPoint.Z);

            return center;
        }

        Autodesk.Navisworks.Api.Vector3D GetViewDirection(Autodesk.Navisworks.Api.Viewpoint viewpoint)
        {
            Autodesk.Navisworks.Api.Rotation3D rotation = viewpoint.Rotation;

            // Pure quaternion for the -Z axis, with D as the scalar part.
            Autodesk.Navisworks.Api.Rotation3D forward = new Autodesk.Navisworks.Api.Rotation3D(0.0, 0.0, -1, 0.0);

            Autodesk.Navisworks.Api.Rotation3D result = MultiplyRotations(forward, rotation.Invert());

            // Together with the line above, this computes rotation × forward × rotation⁻¹, which
            // rotates the -Z axis by the viewpoint rotation; its vector part is the direction.
            Autodesk.Navisworks.Api.Rotation3D direction = MultiplyRotations(rotation, result);

            Autodesk.Navisworks.Api.Vector3D vector = new Autodesk.Navisworks.Api.Vector3D(direction.A, direction.B, direction.C);

            vector.Normalize();

            return new Autodesk.Navisworks.Api.Vector3D(vector.X, vector.Y, vector.Z);
        }

        /// <summary>
        /// Hamilton product q1·q2 with A, B, C as the vector part and D as the scalar part; order
        /// matters because quaternion multiplication does not commute.
        /// </summary>
        Autodesk.Navisworks.Api.Rotation3D MultiplyRotations(Autodesk.Navisworks.Api.Rotation3D q1, Autodesk.Navisworks.Api.Rotation3D q2)
        {
            Autodesk.Navisworks.Api.Rotation3D result = new Autodesk.Navisworks.Api.Rotation3D(
                q1.D * q2.A + q1.A * q2.D + q1.B * q2.C - q1.C * q2.B,
                q1.D * q2.B + q1.B * q2.D + q1.C * q2.A - q1.A * q2.C,
                q1.D * q2.C + q1.C * q2.D + q1.A * q2.B - q1.B * q2.A,
                q1.D * q2.D - q1.A * q2.A - q1.B * q2.B - q1.C * q2.C);

            // Normalizing keeps the product at unit length so that rounding drift does not build
            // up across repeated multiplications.
            result.Normalize();

            return result;
        }
    }
}
