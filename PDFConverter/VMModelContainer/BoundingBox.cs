/*
 * Tracks an axis-aligned box around 3D geometry as a pair of Point3D corners. A new box starts
 * inverted, with Max at the lowest double and Min at the highest. UpdateBoundingBox then widens it
 * vertex by vertex over a part's faces, and MergeBoundingBox widens it to enclose another box;
 * neither ever shrinks it. Once filled, DiagonalLength, Center and GetCenter read only the two
 * corners. The Max and Min setters replace a corner directly, with no check that Min stays at or
 * below Max.
 */
using System;
using System.Windows.Media.Media3D;
using System.Runtime.CompilerServices;

namespace VMModelContainer
{
    public class BoundingBox
    {
        /// <summary>
        /// Point3D is a struct, so these are kept as fields: UpdateBoundingBox can then set single
        /// components in place, which a property getter's copy would not allow.
        /// </summary>
        Point3D mMax;
        Point3D mMin;

        public Point3D Max
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mMax; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { mMax = value; }
        }
        public Point3D Min
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mMin; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { mMin = value; }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateBoundingBox(VMPart part)
        {
            // Faces and vertices may come in any order, because the running max and min give the
            // same result either way.
            for (int faceIndex = 0; faceIndex < part.faceList.Count; ++faceIndex)
            {
                // cache face in a local var
                VMFace face = part.faceList[faceIndex];
                //loop over each vertex of triangle t and accumulate its values
                //to find the max and min values for a triangle.
                foreach (Point3D v in face.vertices)
                {
                    // Writes go to the mMax field while reads go through Max; both name the same
                    // storage, so each vertex compares against the corner already widened by
                    // earlier vertices.
                    mMax.X = (v.X > Max.X ? v.X : Max.X);
                    mMax.Y = (v.Y > Max.Y ? v.Y : Max.Y);
                    mMax.Z = (v.Z > Max.Z ? v.Z : Max.Z);
                    // The min updates do not depend on the max updates, so a single vertex can
                    // move both corners; that is how the first vertex replaces the inverted start
                    // values.
                    mMin.X = (v.X < Min.X ? v.X : Min.X);
                    mMin.Y = (v.Y < Min.Y ? v.Y : Min.Y);
                    mMin.Z = (v.Z < Min.Z ? v.Z : Min.Z);

                }// end loop
            }// end loop
	    }// end UpdateBoundingBox



        [MethodImpl(MethodImplOptions.NoInlining)]
        public double DiagonalLength()
        {
            // For corners (0,0,0) and (3,4,12) the deltas are 3, 4 and 12.
            double dx = Max.X - Min.X;
            double dy = Max.Y - Min.Y;
            double dz = Max.Z - Min.Z;

            // The square root is narrowed to float before rounding to five places, so only float
            // precision survives; the deltas 3, 4 and 12 give sqrt(169) = 13.
            return Math.Round(((float)Math.Sqrt(dx * dx + dy * dy + dz * dz)), 5);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Point3D Center()
        {
            // On a box no vertex has touched, each sum is MinValue + MaxValue = 0, so the center
            // is (0,0,0).
            return new Point3D((Min.X + Max.X) * 0.5,
                                (Min.Y + Max.Y) * 0.5,
                                (Min.Z + Max.Z) * 0.5);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MergeBoundingBox(BoundingBox box)
        {
            // Taken per axis, so Max (1,5,2) merged with Max (3,4,2) gives (3,5,2); merging a
            // fresh box changes nothing, because its corners never win a comparison.
            mMax = new Point3D(((box.Max.X > mMax.X)?box.Max.X : mMax.X),
                                ((box.Max.Y > mMax.Y) ? box.Max.Y : mMax.Y),
                                ((box.Max.Z > mMax.Z) ? box.Max.Z : mMax.Z));
            mMin = new Point3D(((box.Min.X < mMin.X) ? box.Min.X : mMin.X),
                                ((box.Min.Y < mMin.Y) ? box.Min.Y : mMin.Y),
                                ((box.Min.Z < mMin.Z) ? box.Min.Z : mMin.Z));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Point3D GetCenter()
        {
            // Gives the same midpoint as Center, but reads the fields directly.
            Point3D center = new Point3D();
            center.X = (mMin.X + mMax.X) / 2;
            center.Y = (mMin.Y + mMax.Y) / 2;
            center.Z = (mMin.Z + mMax.Z) / 2;

            return center;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BoundingBox()
        {
            // The corners start past every coordinate, so the first vertex sets both. For example,
            // vertices at (5,5,5) and (6,7,8) give Min (5,5,5) and Max (6,7,8).
            mMax = new Point3D(double.MinValue, double.MinValue, double.MinValue);
            mMin = new Point3D(double.MaxValue, double.MaxValue, double.MaxValue);
        }

    }
}
