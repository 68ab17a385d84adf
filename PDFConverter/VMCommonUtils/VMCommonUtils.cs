using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Media.Media3D;

namespace VMCommonUtils
{
    public class float3
    {
        public float X;
        public float Y;
        public float Z;

        public float3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    /// <summary>
    /// The three vertex indices of a triangle.
    /// </summary>
    public class tridata
    {
        public int[] Indices = new int[3];
    }

    /// <summary>
    /// Two points are the same vertex exactly when X, Y and Z are equal.
    /// </summary>
    public class FloatComparer : IEqualityComparer<float3>
    {
        public bool Equals(float3 a, float3 b)
        {
            return a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        }

        public int GetHashCode(float3 p)
        {
            unchecked
            {
                return (p.X.GetHashCode() * 397 ^ p.Y.GetHashCode()) * 397 ^ p.Z.GetHashCode();
            }
        }
    }

    public static class VMCommonUtilsFunctions
    {
        /// <summary>
        /// Walks the segment from "from" (outside the box) to "to" and gives in hit the first point
        /// where it meets the box between min and max; false when it does not meet it.
        /// </summary>
        public static bool LineIntersectBox(Point3D min, Point3D max, Point3D from, Point3D to, ref Point3D hit)
        {
            double[] start = { from.X, from.Y, from.Z };
            double[] delta = { to.X - from.X, to.Y - from.Y, to.Z - from.Z };
            double[] low = { min.X, min.Y, min.Z };
            double[] high = { max.X, max.Y, max.Z };
            double enter = 0d;
            double leave = 1d;
            for (int axis = 0; axis < 3; axis++)
            {
                if (delta[axis] == 0d)
                {
                    if (start[axis] < low[axis] || start[axis] > high[axis])
                    {
                        return false;
                    }
                    continue;
                }
                double t1 = (low[axis] - start[axis]) / delta[axis];
                double t2 = (high[axis] - start[axis]) / delta[axis];
                enter = Math.Max(enter, Math.Min(t1, t2));
                leave = Math.Min(leave, Math.Max(t1, t2));
                if (enter > leave)
                {
                    return false;
                }
            }
            hit = new Point3D(from.X + enter * delta[0], from.Y + enter * delta[1], from.Z + enter * delta[2]);
            return true;
        }

        /// <summary>
        /// True at once when the settings say not to show the dialog at convert; otherwise shows
        /// the settings dialog and tells whether it was closed with OK.
        /// </summary>
        public static bool showSettingDialogAtConvert()
        {
            if (ProductSettings.CommonSettings.getSettings.CheckBoxDontShowAtConvert)
            {
                return true;
            }
            using (UserInterface.ProductSettingsDialog dialog = new UserInterface.ProductSettingsDialog())
            {
                return dialog.ShowDialog() == DialogResult.OK;
            }
        }
    }
}
