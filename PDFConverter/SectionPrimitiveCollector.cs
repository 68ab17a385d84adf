/*
 * Collects the triangles that Navisworks reports through the InwSimplePrimitivesCB callback into
 * one VMFace, and can clip them against a section box. Triangle reads each triangle's corners and
 * normals with ReadTriangle. It then either copies the triangle as it is, or maps the corners into
 * box space with matrix, cuts away the parts outside the box and maps the results back with
 * inverseMatrix. Clipping happens only when the collector was built as partially inside and the
 * SectionBox setting is on. Lines, points and snap points are ignored, and output builds up in
 * faceData over every call.
 */
using System;
using ProductSettings;
using System.Windows.Media.Media3D;
using Autodesk.Navisworks.Api.Interop.ComApi;
public class SectionPrimitiveCollector : InwSimplePrimitivesCB
{
    /// <summary>
    /// Output for every triangle accepted so far: three vertices per emitted triangle, plus three
    /// normals per triangle while the Normals setting is on.
    /// </summary>
    private VMModelContainer.VMFace faceData;
    private System.Windows.Media.Media3D.Matrix3D matrix;
    private System.Windows.Media.Media3D.Matrix3D inverseMatrix;
    private bool isPartiallyInside;
    private Autodesk.Navisworks.Api.BoundingBox3D sectionBox;
    public VMModelContainer.VMFace Facedata
    {
        get { return faceData; }
        set { faceData = value; }
    }
    /// <summary>
    /// With this constructor isPartiallyInside stays false, so Triangle never clips and copies every triangle
    /// as it is.
    /// </summary>
    public SectionPrimitiveCollector()
    {
        faceData = new VMModelContainer.VMFace();
    }
    /// <summary>
    /// iMatrix maps model coordinates into the space of iSectionBox. inverseMatrix holds its inverse,
    /// which brings clipped points back to model space.
    /// </summary>
    public SectionPrimitiveCollector(bool iIsPartiallyInside, System.Windows.Media.Media3D.Matrix3D iMatrix, Autodesk.Navisworks.Api.BoundingBox3D iSectionBox)
    {
        this.faceData = new VMModelContainer.VMFace();
        this.isPartiallyInside = iIsPartiallyInside;
        this.matrix = iMatrix;
        // Matrix3D is a struct, so this copies iMatrix. If iMatrix has no inverse, inverseMatrix
        // stays equal to iMatrix, and mapping back then applies iMatrix itself.
        this.inverseMatrix = iMatrix;
        if (inverseMatrix.HasInverse)
        {
            inverseMatrix.Invert();
        }
        this.sectionBox = iSectionBox;
    }
    /// <summary>
    /// These three callbacks add nothing to faceData, so only triangles are collected.
    /// </summary>
    public void Line(InwSimpleVertex v1, InwSimpleVertex v2)
    {
    }
    public void Point(InwSimpleVertex v1)
    {
    }
    public void SnapPoint(InwSimpleVertex v1)
    {
    }
    public void Triangle(InwSimpleVertex v1, InwSimpleVertex v2, InwSimpleVertex v3)
    {
        VMModelContainer.VMFace f = ReadTriangle(v1, v2, v3);
        // A triangle whose corners or normals cannot be read is dropped, as one outside the box is.
        if (f == null)
        {
            return;
        }
        System.Windows.Media.Media3D.Point3D p1 = f.vertices[0];
        System.Windows.Media.Media3D.Point3D p2 = f.vertices[1];
        System.Windows.Media.Media3D.Point3D p3 = f.vertices[2];
        // The triangle is copied unclipped when no clipping was asked for or the SectionBox
        // setting is off; the setting is fetched again on every call.
        if (!isPartiallyInside || !IsSectionBoxEnabled(GetSettings()))
        {
            faceData.vertices.Add(p1);
            faceData.vertices.Add(p2);
            faceData.vertices.Add(p3);
            if (IsNormalsEnabled(GetSettings()))
            {
                faceData.normals.Add(f.normals[0]);
                faceData.normals.Add(f.normals[1]);
                faceData.normals.Add(f.normals[2]);
            }
            return;
        }
        // Corners move into box space so the axis-aligned box test and the box limits apply.
        // Navisworks points are then built because BoundingBox3D.Contains takes that type.
        p1 = matrix.Transform(p1);
        p2 = matrix.Transform(p2);
        p3 = matrix.Transform(p3);
        // q1 to q3 hold a second triangle, set only in cases 3, 5 and 6, where two corners are
        // inside and the kept area has four sides.
        System.Windows.Media.Media3D.Point3D q1 = default(Point3D);
        System.Windows.Media.Media3D.Point3D q2 = default(Point3D);
        System.Windows.Media.Media3D.Point3D q3 = default(Point3D);
        Autodesk.Navisworks.Api.Point3D c1 = new Autodesk.Navisworks.Api.Point3D(p1.X, p1.Y, p1.Z);
        Autodesk.Navisworks.Api.Point3D c2 = new Autodesk.Navisworks.Api.Point3D(p2.X, p2.Y, p2.Z);
        Autodesk.Navisworks.Api.Point3D c3 = new Autodesk.Navisworks.Api.Point3D(p3.X, p3.Y, p3.Z);
        // insideMask is a bit mask of which corners lie inside the box: 1 for p1, 2 for p2, 4 for p3. For
        // example, p1 and p3 inside gives 1 + 4 = 5.
        int insideMask = 0;
        if (BoxContains(this.sectionBox, c1))
        {
            insideMask++;
        }
        if (BoxContains(this.sectionBox, c2))
        {
            insideMask += 2;
        }
        if (BoxContains(this.sectionBox, c3))
        {
            insideMask += 4;
        }
        System.Windows.Media.Media3D.Point3D boxMin = new Point3D(GetX(GetBoxMin(sectionBox)), GetY(GetBoxMin(sectionBox)), GetZ(GetBoxMin(sectionBox)));
        System.Windows.Media.Media3D.Point3D boxMax = new Point3D(GetX(GetBoxMax(sectionBox)), GetY(GetBoxMax(sectionBox)), GetZ(GetBoxMax(sectionBox)));
        // Case 7, with all corners inside, has no branch, so the triangle passes through unchanged
        // apart from the round trip through the matrices. Case 0 drops the triangle, judged by its
        // corners alone.
        switch (insideMask)
        {
            case 0:
                return;
            // Only p1 is inside. Each outside corner moves to the point LineIntersectBox finds on
            // its edge toward p1, which leaves a smaller triangle; where no point is reported,
            // that corner stays where it is.
            case 1:
                {
                    Point3D intersectP1 = default(Point3D);
                    if (VMCommonUtils.VMCommonUtilsFunctions.LineIntersectBox(boxMin, boxMax, p2, p1, ref intersectP1))
                    {
                        p2 = intersectP1;
                    }
                    Point3D intersectP2 = default(Point3D);
                    if (VMCommonUtils.VMCommonUtilsFunctions.LineIntersectBox(boxMin, boxMax, p3, p1, ref intersectP2))
                    {
                        p3 = intersectP2;
                    }
                    break;
                }
            // Same as case 1, with p2 as the inside corner.
            case 2:
                {
                    Point3D intersectP1 = default(Point3D);
                    if (VMCommonUtils.VMCommonUtilsFunctions.LineIntersectBox(boxMin, boxMax, p1, p2, ref intersectP1))
                    {
                        p1 = intersectP1;
                    }
                    Point3D intersectP2 = default(Point3D);
                    if (VMCommonUtils.VMCommonUtilsFunctions.LineIntersectBox(boxMin, boxMax, p3, p2, ref intersectP2))
                    {
                        p3 = intersectP2;
                    }
                    break;
                }
            // p1 and p2 are inside. Take i13 as the crossing on edge p3-p1 and i23 as the crossing
            // on edge p3-p2. The kept piece p1, p2, i23, i13 is emitted as the triangles (p1, p2,
            // i13) and (p2, i23, i13).
            case 3:
                {
                    Point3D intersectP1 = default(Point3D);
                    VMCommonUtils.VMCommonUtilsFunctions.LineIntersectBox(boxMin, boxMax, p3, p1, ref intersectP1);
                    Point3D intersectP2 = default(Point3D);
                    VMCommonUtils.VMCommonUtilsFunctions.LineIntersectBox(boxMin, boxMax, p3, p2, ref intersectP2);
                    p3 = intersectP1;
                    q1 = p2;
                    q2 = intersectP2;
                    q3 = intersectP1;
                    break;
                }
            // Same as case 1, with p3 as the inside corner.
            case 4:
                {
                    Point3D intersectP1 = default(Point3D);
                    if (VMCommonUtils.VMCommonUtilsFunctions.LineIntersectBox(boxMin, boxMax, p1, p3, ref intersectP1))
                    {
                        p1 = intersectP1;
                    }
                    Point3D intersectP2 = default(Point3D);
                    if (VMCommonUtils.VMCommonUtilsFunctions.LineIntersectBox(boxMin, boxMax, p2, p3, ref intersectP2))
                    {
                        p2 = intersectP2;
                    }
                    break;
                }
            // p1 and p3 are inside. With i23 on edge p2-p3 and i21 on edge p2-p1, the triangles
            // are (p1, i21, p3) and (p3, i21, i23).
            case 5:
                {
                    Point3D intersectP1 = default(Point3D);
                    VMCommonUtils.VMCommonUtilsFunctions.LineIntersectBox(boxMin, boxMax, p2, p3, ref intersectP1);
                    Point3D intersectP2 = default(Point3D);
                    VMCommonUtils.VMCommonUtilsFunctions.LineIntersectBox(boxMin, boxMax, p2, p1, ref intersectP2);
                    p2 = intersectP2;
                    q1 = p3;
                    q2 = intersectP2;
                    q3 = intersectP1;
                    break;
                }
            // p2 and p3 are inside. With i12 on edge p1-p2 and i13 on edge p1-p3, the triangles
            // are (i13, p2, p3) and (p2, i13, i12).
            case 6:
                {
                    Point3D intersectP1 = default(Point3D);
                    VMCommonUtils.VMCommonUtilsFunctions.LineIntersectBox(boxMin, boxMax, p1, p2, ref intersectP1);
                    Point3D intersectP2 = default(Point3D);
                    VMCommonUtils.VMCommonUtilsFunctions.LineIntersectBox(boxMin, boxMax, p1, p3, ref intersectP2);
                    p1 = intersectP2;
                    q1 = p2;
                    q2 = intersectP2;
                    q3 = intersectP1;
                    break;
                }
        }
        // Points return to model space before they are stored, so clipped and unclipped triangles
        // share one coordinate system in faceData.
        p1 = inverseMatrix.Transform(p1);
        p2 = inverseMatrix.Transform(p2);
        p3 = inverseMatrix.Transform(p3);
        faceData.vertices.Add(p1);
        faceData.vertices.Add(p2);
        faceData.vertices.Add(p3);
        // Normals are stored as read, unchanged by clipping or by either matrix. Each emitted
        // triangle gets the source triangle's three normals in their original order.
        if (IsNormalsEnabled(GetSettings()))
        {
            faceData.normals.Add(f.normals[0]);
            faceData.normals.Add(f.normals[1]);
            faceData.normals.Add(f.normals[2]);
        }
        // The second triangle of a two-inside case is mapped back the same way and gets the same
        // three normals.
        if (insideMask == 3 || insideMask == 6 || insideMask == 5)
        {
            q1 = inverseMatrix.Transform(q1);
            q2 = inverseMatrix.Transform(q2);
            q3 = inverseMatrix.Transform(q3);
            faceData.vertices.Add(q1);
            faceData.vertices.Add(q2);
            faceData.vertices.Add(q3);
            if (IsNormalsEnabled(GetSettings()))
            {
                faceData.normals.Add(f.normals[0]);
                faceData.normals.Add(f.normals[1]);
                faceData.normals.Add(f.normals[2]);
            }
        }
    }
    /// <summary>
    /// Any failure while reading coordinates or normals, such as a missing, short or non-numeric
    /// array, is caught. Null is then returned instead of a partly filled face.
    /// </summary>
    public VMModelContainer.VMFace ReadTriangle(InwSimpleVertex v1, InwSimpleVertex v2, InwSimpleVertex v3)
    {
        try
        {
            var f = new VMModelContainer.VMFace();
            f.vertices.Add(ToPoint3D((System.Array)v1.coord));
            f.vertices.Add(ToPoint3D((System.Array)v2.coord));
            f.vertices.Add(ToPoint3D((System.Array)v3.coord));
            if (IsNormalsEnabled(GetSettings()))
            {
                f.normals.Add(ToPoint3D((System.Array)v1.normal));
                f.normals.Add(ToPoint3D((System.Array)v2.normal));
                f.normals.Add(ToPoint3D((System.Array)v3.normal));
            }
            return f;
        }
        catch
        {
            return null;
        }
    }
    /// <summary>
    /// Elements 1, 2 and 3 are read as X, Y and Z, which fits a one-based array; a zero-based array
    /// of three elements throws at index 3. Each value goes through its string form and
    /// double.Parse, which uses the current culture.
    /// </summary>
    private static System.Windows.Media.Media3D.Point3D ToPoint3D(System.Array values)
    {
        return new Point3D(ParseDouble(GetArrayValue(values, 1).ToString()), ParseDouble(GetArrayValue(values, 2).ToString()), ParseDouble(GetArrayValue(values, 3).ToString()));
    }
    /// <summary>
    /// Every caller fetches the settings again, so Triangle and ReadTriangle see whatever
    /// CommonSettings.getSettings holds at that moment.
    /// </summary>
    internal static object GetSettings()
    {
        return ProductSettings.CommonSettings.getSettings;
    }
    internal static bool IsSectionBoxEnabled(object settings)
    {
        return ((CommonSettings)settings).SectionBox;
    }
    /// <summary>
    /// These helpers take object and cast it, so passing any other type throws
    /// InvalidCastException.
    /// </summary>
    internal static bool BoxContains(object box, object point)
    {
        return ((Autodesk.Navisworks.Api.BoundingBox3D)box).Contains((Autodesk.Navisworks.Api.Point3D)point);
    }
    internal static object GetBoxMin(object box)
    {
        return ((Autodesk.Navisworks.Api.BoundingBox3D)box).Min;
    }
    internal static double GetX(object point)
    {
        return ((Autodesk.Navisworks.Api.Point3D)point).X;
    }
    internal static double GetY(object point)
    {
        return ((Autodesk.Navisworks.Api.Point3D)point).Y;
    }
    internal static double GetZ(object point)
    {
        return ((Autodesk.Navisworks.Api.Point3D)point).Z;
    }
    internal static object GetBoxMax(object box)
    {
        return ((Autodesk.Navisworks.Api.BoundingBox3D)box).Max;
    }
    internal static bool IsNormalsEnabled(object settings)
    {
        return ((CommonSettings)settings).Normals;
    }
    internal static object GetArrayValue(object values, int index)
    {
        return ((System.Array)values).GetValue(index);
    }
    /// <summary>
    /// Throws if text is not a string or does not parse as a number in the current culture;
    /// ReadTriangle catches both.
    /// </summary>
    internal static double ParseDouble(object text)
    {
        return double.Parse((string)text);
    }
}
