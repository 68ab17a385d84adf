/*
 * Gathers the triangles Navisworks passes to this primitive callback into one VMFace. The result
 * is a flat vertex list in which each three points form a triangle, plus a matching normals list
 * when the Normals setting is on. Lines, points and snap points are ignored. When the collector is
 * built as partially inside a section box and the SectionBox setting is on, each triangle goes
 * through four steps. It is moved by the given matrix, tested corner by corner against the box,
 * cut back to the box or split into two triangles, and then moved back with the inverse matrix.
 * Facedata grows with every Triangle call, so one instance holds all triangles reported to it.
 */
using System;
using System.Windows.Media.Media3D;
using VMModelContainer;
using Autodesk.Navisworks.Api.Interop.ComApi;
using VMCommonUtils;

#region ExportToPDF
public class FaceCollector : InwSimplePrimitivesCB
{
    /// <summary>
    /// Collected output. vertices gets three entries per triangle, and normals gets three per
    /// triangle only while the Normals setting is on.
    /// </summary>
    private VMFace facedata;
    private Matrix3D pCMatrix;
    /// <summary>
    /// Brings clipped points back from the section box's space to the triangle's own coordinates.
    /// </summary>
    private Matrix3D pCInverseMatrix;
    private bool pIsPartiallyInside;
    private Autodesk.Navisworks.Api.BoundingBox3D pCuttingPlanesSectionBox;

    public VMFace Facedata
    {
        get { return facedata; }
        set { facedata = value; }
    }

    /// <summary>
    /// With this constructor pIsPartiallyInside stays false, so Triangle adds every readable
    /// triangle without clipping.
    /// </summary>
    public FaceCollector()
    {
        facedata = new VMFace();
    }

    public FaceCollector(bool iIsPartiallyInside, Matrix3D iMatrix, Autodesk.Navisworks.Api.BoundingBox3D iSectionBox)
    {
        facedata = new VMFace();
        pIsPartiallyInside = iIsPartiallyInside;
        pCMatrix = iMatrix;
        // Matrix3D is a struct, so this is a copy and Invert changes only the copy. If the matrix
        // has no inverse, the copy keeps the forward matrix.
        pCInverseMatrix = iMatrix;
        if (pCInverseMatrix.HasInverse)
        {
            pCInverseMatrix.Invert();
        }
        pCuttingPlanesSectionBox = iSectionBox;
    }

    /// <summary>
    /// Non-triangle primitives are accepted and discarded, so only triangles reach Facedata.
    /// </summary>
    public void Line(InwSimpleVertex v1, InwSimpleVertex v2) { }
    public void Point(InwSimpleVertex v1) { }
    public void SnapPoint(InwSimpleVertex v1) { }

    public void Triangle(InwSimpleVertex v1, InwSimpleVertex v2, InwSimpleVertex v3)
    {
        VMFace dat = ReadTriangle(v1, v2, v3);
        // A triangle whose corners or normals cannot be read is dropped, as one outside the box is.
        if (dat == null)
        {
            return;
        }
        Point3D a = dat.vertices[0];
        Point3D b = dat.vertices[1];
        Point3D c = dat.vertices[2];

        if (!pIsPartiallyInside || !ProductSettings.CommonSettings.getSettings.SectionBox)
        {
            this.Facedata.vertices.Add(a);
            this.Facedata.vertices.Add(b);
            this.Facedata.vertices.Add(c);
            if (ProductSettings.CommonSettings.getSettings.Normals == true)
            {
                this.Facedata.normals.Add(dat.normals[0]);
                this.Facedata.normals.Add(dat.normals[1]);
                this.Facedata.normals.Add(dat.normals[2]);
            }
            return;
        }

        // Corners are taken into the section box's space before the containment tests, and are
        // moved back after clipping.
        a = this.pCMatrix.Transform(a);
        b = this.pCMatrix.Transform(b);
        c = this.pCMatrix.Transform(c);

        // Second triangle, used when two corners lie inside the box.
        Point3D d = default(Point3D);
        Point3D e = default(Point3D);
        Point3D f = default(Point3D);

        // Bit 1 marks a as inside, bit 2 marks b and bit 4 marks c. For example, a and c inside
        // give 1 + 4 = 5. A value of 7, all three inside, matches no case below, so that triangle
        // is kept whole.
        int insideMask = 0;
        if (this.pCuttingPlanesSectionBox.Contains(new Autodesk.Navisworks.Api.Point3D(a.X, a.Y, a.Z)))
        {
            insideMask++;
        }
        if (this.pCuttingPlanesSectionBox.Contains(new Autodesk.Navisworks.Api.Point3D(b.X, b.Y, b.Z)))
        {
            insideMask += 2;
        }
        if (this.pCuttingPlanesSectionBox.Contains(new Autodesk.Navisworks.Api.Point3D(c.X, c.Y, c.Z)))
        {
            insideMask += 4;
        }

        Point3D min = new Point3D(this.pCuttingPlanesSectionBox.Min.X, this.pCuttingPlanesSectionBox.Min.Y, this.pCuttingPlanesSectionBox.Min.Z);
        Point3D max = new Point3D(this.pCuttingPlanesSectionBox.Max.X, this.pCuttingPlanesSectionBox.Max.Y, this.pCuttingPlanesSectionBox.Max.Z);
        Point3D hit1;
        Point3D hit2;

        switch (insideMask)
        {
            case 0:
                return;
            // Only a is inside, so b and c are pulled in along their edges toward a, to where
            // those edges meet the box. If no crossing is found, that corner is left where it was.
            // Cases 2 and 4 do the same with b or c as the kept corner.
            case 1:
                hit1 = default(Point3D);
                if (VMCommonUtilsFunctions.LineIntersectBox(min, max, b, a, ref hit1))
                {
                    b = hit1;
                }
                hit2 = default(Point3D);
                if (VMCommonUtilsFunctions.LineIntersectBox(min, max, c, a, ref hit2))
                {
                    c = hit2;
                }
                break;
            case 2:
                hit1 = default(Point3D);
                if (VMCommonUtilsFunctions.LineIntersectBox(min, max, a, b, ref hit1))
                {
                    a = hit1;
                }
                hit2 = default(Point3D);
                if (VMCommonUtilsFunctions.LineIntersectBox(min, max, c, b, ref hit2))
                {
                    c = hit2;
                }
                break;
            // a and b are inside. Cutting off c leaves a four-sided shape a, b, hit2, hit1, which is
            // split into the triangles (a, b, hit1) and (b, hit2, hit1).
            case 3:
                // Here the crossing results are used whether or not LineIntersectBox reports a
                // hit.
                hit1 = default(Point3D);
                VMCommonUtilsFunctions.LineIntersectBox(min, max, c, a, ref hit1);
                hit2 = default(Point3D);
                VMCommonUtilsFunctions.LineIntersectBox(min, max, c, b, ref hit2);
                c = hit1;
                d = b;
                e = hit2;
                f = hit1;
                break;
            case 4:
                hit1 = default(Point3D);
                if (VMCommonUtilsFunctions.LineIntersectBox(min, max, a, c, ref hit1))
                {
                    a = hit1;
                }
                hit2 = default(Point3D);
                if (VMCommonUtilsFunctions.LineIntersectBox(min, max, b, c, ref hit2))
                {
                    b = hit2;
                }
                break;
            // a and c are inside and b is cut off. This gives (a, hit1, c) and (c, hit1, hit2).
            case 5:
                hit2 = default(Point3D);
                VMCommonUtilsFunctions.LineIntersectBox(min, max, b, c, ref hit2);
                hit1 = default(Point3D);
                VMCommonUtilsFunctions.LineIntersectBox(min, max, b, a, ref hit1);
                b = hit1;
                d = c;
                e = hit1;
                f = hit2;
                break;
            // b and c are inside and a is cut off. This gives (hit1, b, c) and (b, hit1, hit2).
            case 6:
                hit2 = default(Point3D);
                VMCommonUtilsFunctions.LineIntersectBox(min, max, a, b, ref hit2);
                hit1 = default(Point3D);
                VMCommonUtilsFunctions.LineIntersectBox(min, max, a, c, ref hit1);
                a = hit1;
                d = b;
                e = hit1;
                f = hit2;
                break;
        }

        // Both output triangles pass back through the inverse matrix before being stored, so
        // Facedata stays in the source coordinates.
        a = this.pCInverseMatrix.Transform(a);
        b = this.pCInverseMatrix.Transform(b);
        c = this.pCInverseMatrix.Transform(c);
        this.Facedata.vertices.Add(a);
        this.Facedata.vertices.Add(b);
        this.Facedata.vertices.Add(c);
        // Normals are the source triangle's three normals in source order, not recomputed or
        // interpolated at the new cut corners.
        if (ProductSettings.CommonSettings.getSettings.Normals == true)
        {
            this.Facedata.normals.Add(dat.normals[0]);
            this.Facedata.normals.Add(dat.normals[1]);
            this.Facedata.normals.Add(dat.normals[2]);
        }

        // Only the two-inside cases fill d, e and f, so a second triangle is emitted just for
        // masks 3, 5 and 6.
        if (insideMask == 3 || insideMask == 6 || insideMask == 5)
        {
            d = this.pCInverseMatrix.Transform(d);
            e = this.pCInverseMatrix.Transform(e);
            f = this.pCInverseMatrix.Transform(f);
            this.Facedata.vertices.Add(d);
            this.Facedata.vertices.Add(e);
            this.Facedata.vertices.Add(f);
            if (ProductSettings.CommonSettings.getSettings.Normals == true)
            {
                // The second triangle reuses the same three source normals, keeping normals
                // aligned one to one with vertices.
                this.Facedata.normals.Add(dat.normals[0]);
                this.Facedata.normals.Add(dat.normals[1]);
                this.Facedata.normals.Add(dat.normals[2]);
            }
        }
    }

    /// <summary>
    /// Any exception while reading yields null, which Triangle treats as a dropped triangle.
    /// Examples are a coord or normal that is not an array, or a value that does not parse. Normals
    /// are read only when the Normals setting is on.
    /// </summary>
    public VMFace ReadTriangle(InwSimpleVertex v1, InwSimpleVertex v2, InwSimpleVertex v3)
    {
        try
        {
            VMFace data = new VMFace();
            data.vertices.Add(ReadPoint((Array)v1.coord));
            data.vertices.Add(ReadPoint((Array)v2.coord));
            data.vertices.Add(ReadPoint((Array)v3.coord));
            if (ProductSettings.CommonSettings.getSettings.Normals == true)
            {
                data.normals.Add(ReadPoint((Array)v1.normal));
                data.normals.Add(ReadPoint((Array)v2.normal));
                data.normals.Add(ReadPoint((Array)v3.normal));
            }
            return data;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Reads indices 1, 2 and 3, so the array must have elements there, as a one-based array of
    /// three does. A zero-based array of three throws here, and ReadTriangle turns that into null.
    /// Each value goes through its string form and double.Parse.
    /// </summary>
    private static Point3D ReadPoint(Array values)
    {
        return new Point3D(double.Parse(values.GetValue(1).ToString()), double.Parse(values.GetValue(2).ToString()), double.Parse(values.GetValue(3).ToString()));
    }
}
#endregion
