/*
 * Collects the triangles that a Navisworks primitive callback reports into one VMFace. Each
 * triangle adds three vertices and, when the Normals setting is on, three matching normals. Each
 * Triangle call reads its corners through ReadTriangle. If the collector was built for a partially
 * inside item and the SectionBox setting is on, the triangle is clipped against the section box
 * before it is stored. Clipping moves the corners into the box's space with matrix, trims or
 * splits the triangle there, and maps the result back with inverseMatrix before AddTriangle
 * appends it.
 */
using System;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.Interop.ComApi;
using VMModelContainer;
using Media3D = System.Windows.Media.Media3D;

/// <summary>
/// One instance keeps adding to the same faceData across every Triangle call, until Facedata is
/// read or replaced.
/// </summary>
public class PrimitiveFaceCollector : InwSimplePrimitivesCB
{
    private VMFace faceData;
    /// <summary>
    /// Maps triangle corners into the space in which sectionBox is tested.
    /// </summary>
    private Media3D.Matrix3D matrix;
    /// <summary>
    /// Maps clipped corners back, so stored points share the space of unclipped ones. If matrix has
    /// no inverse, this stays equal to matrix.
    /// </summary>
    private Media3D.Matrix3D inverseMatrix;
    /// <summary>
    /// When false, Triangle skips clipping and keeps every readable triangle whole.
    /// </summary>
    private bool isPartiallyInside;
    private BoundingBox3D sectionBox;

    public VMFace Facedata
    {
        get
        {
            return faceData;
        }
        set
        {
            faceData = value;
        }
    }

    /// <summary>
    /// Leaves isPartiallyInside false, so this collector never clips.
    /// </summary>
    public PrimitiveFaceCollector()
    {
        faceData = new VMFace();
    }

    public PrimitiveFaceCollector(bool iIsPartiallyInside, Media3D.Matrix3D iMatrix, BoundingBox3D iSectionBox)
    {
        faceData = new VMFace();
        isPartiallyInside = iIsPartiallyInside;
        matrix = iMatrix;
        inverseMatrix = iMatrix;
        if (inverseMatrix.HasInverse)
        {
            inverseMatrix.Invert();
        }
        sectionBox = iSectionBox;
    }

    /// <summary>
    /// Line, Point and SnapPoint do nothing, so only triangles reach faceData.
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
        VMFace face = ReadTriangle(v1, v2, v3);
        // A triangle whose corners or normals cannot be read is dropped, as one outside the box is.
        if (face == null)
            return;
        Media3D.Point3D point1 = face.vertices[0];
        Media3D.Point3D point2 = face.vertices[1];
        Media3D.Point3D point3 = face.vertices[2];

        // Without clipping, the corners are stored in their original space and are not
        // transformed.
        if (!isPartiallyInside || !ProductSettings.CommonSettings.getSettings.SectionBox)
        {
            AddTriangle(point1, point2, point3, face);
            return;
        }

        point1 = matrix.Transform(point1);
        point2 = matrix.Transform(point2);
        point3 = matrix.Transform(point3);

        // Bit 1 marks point1 as inside, bit 2 point2 and bit 4 point3. For example, a mask of 5
        // means point1 and point3 are inside and point2 is outside. A mask of 7, with all three
        // inside, matches no case, so the triangle passes through unchanged apart from the round
        // trip through both matrices.
        int insideMask = 0;
        if (sectionBox.Contains(new Autodesk.Navisworks.Api.Point3D(point1.X, point1.Y, point1.Z)))
            insideMask += 1;
        if (sectionBox.Contains(new Autodesk.Navisworks.Api.Point3D(point2.X, point2.Y, point2.Z)))
            insideMask += 2;
        if (sectionBox.Contains(new Autodesk.Navisworks.Api.Point3D(point3.X, point3.Y, point3.Z)))
            insideMask += 4;

        Media3D.Point3D boxMin = new Media3D.Point3D(sectionBox.Min.X, sectionBox.Min.Y, sectionBox.Min.Z);
        Media3D.Point3D boxMax = new Media3D.Point3D(sectionBox.Max.X, sectionBox.Max.Y, sectionBox.Max.Z);

        bool hasSecondTriangle = false;
        Media3D.Point3D second1 = default(Media3D.Point3D);
        Media3D.Point3D second2 = default(Media3D.Point3D);
        Media3D.Point3D second3 = default(Media3D.Point3D);

        switch (insideMask)
        {
            // With no corner inside the box, nothing is added for this triangle.
            case 0:
                return;
            // With one corner inside, each outside corner moves to where its edge toward the
            // inside corner meets the box, leaving one smaller triangle. A corner keeps its place
            // when LineIntersectBox reports no hit.
            case 1:
                {
                    Media3D.Point3D hit2 = default(Media3D.Point3D);
                    if (VMCommonUtils.VMCommonUtilsFunctions.LineIntersectBox(boxMin, boxMax, point2, point1, ref hit2))
                        point2 = hit2;
                    Media3D.Point3D hit3 = default(Media3D.Point3D);
                    if (VMCommonUtils.VMCommonUtilsFunctions.LineIntersectBox(boxMin, boxMax, point3, point1, ref hit3))
                        point3 = hit3;
                    break;
                }
            case 2:
                {
                    Media3D.Point3D hit1 = default(Media3D.Point3D);
                    if (VMCommonUtils.VMCommonUtilsFunctions.LineIntersectBox(boxMin, boxMax, point1, point2, ref hit1))
                        point1 = hit1;
                    Media3D.Point3D hit3 = default(Media3D.Point3D);
                    if (VMCommonUtils.VMCommonUtilsFunctions.LineIntersectBox(boxMin, boxMax, point3, point2, ref hit3))
                        point3 = hit3;
                    break;
                }
            case 4:
                {
                    Media3D.Point3D hit1 = default(Media3D.Point3D);
                    if (VMCommonUtils.VMCommonUtilsFunctions.LineIntersectBox(boxMin, boxMax, point1, point3, ref hit1))
                        point1 = hit1;
                    Media3D.Point3D hit2 = default(Media3D.Point3D);
                    if (VMCommonUtils.VMCommonUtilsFunctions.LineIntersectBox(boxMin, boxMax, point2, point3, ref hit2))
                        point2 = hit2;
                    break;
                }
            // With two corners inside, the clipped region has four sides and is split into two
            // triangles. For mask 3, where point3 is outside, the first triangle becomes point1,
            // point2, hit31 and the second is point2, hit32, hit31. Cases 5 and 6 do the same with
            // point2 and point1 as the outside corner.
            case 3:
                {
                    Media3D.Point3D hit31 = default(Media3D.Point3D);
                    VMCommonUtils.VMCommonUtilsFunctions.LineIntersectBox(boxMin, boxMax, point3, point1, ref hit31);
                    Media3D.Point3D hit32 = default(Media3D.Point3D);
                    VMCommonUtils.VMCommonUtilsFunctions.LineIntersectBox(boxMin, boxMax, point3, point2, ref hit32);
                    point3 = hit31;
                    second1 = point2;
                    second2 = hit32;
                    second3 = hit31;
                    hasSecondTriangle = true;
                    break;
                }
            case 5:
                {
                    Media3D.Point3D hit23 = default(Media3D.Point3D);
                    VMCommonUtils.VMCommonUtilsFunctions.LineIntersectBox(boxMin, boxMax, point2, point3, ref hit23);
                    Media3D.Point3D hit21 = default(Media3D.Point3D);
                    VMCommonUtils.VMCommonUtilsFunctions.LineIntersectBox(boxMin, boxMax, point2, point1, ref hit21);
                    point2 = hit21;
                    second1 = point3;
                    second2 = hit21;
                    second3 = hit23;
                    hasSecondTriangle = true;
                    break;
                }
            case 6:
                {
                    Media3D.Point3D hit12 = default(Media3D.Point3D);
                    VMCommonUtils.VMCommonUtilsFunctions.LineIntersectBox(boxMin, boxMax, point1, point2, ref hit12);
                    Media3D.Point3D hit13 = default(Media3D.Point3D);
                    VMCommonUtils.VMCommonUtilsFunctions.LineIntersectBox(boxMin, boxMax, point1, point3, ref hit13);
                    point1 = hit13;
                    second1 = point2;
                    second2 = hit13;
                    second3 = hit12;
                    hasSecondTriangle = true;
                    break;
                }
        }

        // Corners go back through inverseMatrix, so clipped triangles land in the same space as
        // those stored by the early return above.
        AddTriangle(inverseMatrix.Transform(point1), inverseMatrix.Transform(point2), inverseMatrix.Transform(point3), face);

        if (hasSecondTriangle)
        {
            AddTriangle(inverseMatrix.Transform(second1), inverseMatrix.Transform(second2), inverseMatrix.Transform(second3), face);
        }
    }

    /// <summary>
    /// Both halves of a split triangle reuse the original face's three normals in corner order.
    /// This keeps the vertex and normal lists the same length and aligned three by three.
    /// </summary>
    private void AddTriangle(Media3D.Point3D point1, Media3D.Point3D point2, Media3D.Point3D point3, VMFace face)
    {
        faceData.vertices.Add(point1);
        faceData.vertices.Add(point2);
        faceData.vertices.Add(point3);
        if (ProductSettings.CommonSettings.getSettings.Normals)
        {
            faceData.normals.Add(face.normals[0]);
            faceData.normals.Add(face.normals[1]);
            faceData.normals.Add(face.normals[2]);
        }
    }

    /// <summary>
    /// Returns null if any coordinate or normal cannot be read or parsed, and Triangle then drops
    /// the triangle.
    /// </summary>
    public VMFace ReadTriangle(InwSimpleVertex v1, InwSimpleVertex v2, InwSimpleVertex v3)
    {
        try
        {
            VMFace face = new VMFace();
            face.vertices.Add(ToPoint((Array)v1.coord));
            face.vertices.Add(ToPoint((Array)v2.coord));
            face.vertices.Add(ToPoint((Array)v3.coord));
            if (ProductSettings.CommonSettings.getSettings.Normals)
            {
                face.normals.Add(ToPoint((Array)v1.normal));
                face.normals.Add(ToPoint((Array)v2.normal));
                face.normals.Add(ToPoint((Array)v3.normal));
            }
            return face;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Takes the elements at indices 1, 2 and 3 as X, Y and Z. Each value is turned into text and
    /// parsed, so a value that does not parse throws, and ReadTriangle catches it.
    /// </summary>
    private static Media3D.Point3D ToPoint(Array values)
    {
        return new Media3D.Point3D(
            double.Parse(values.GetValue(1).ToString()),
            double.Parse(values.GetValue(2).ToString()),
            double.Parse(values.GetValue(3).ToString()));
    }
}
