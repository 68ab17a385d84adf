using System;
using System.Windows.Media.Media3D;
using VMModelContainer;
using Autodesk.Navisworks.Api.Interop.ComApi;
using VMCommonUtils;

#region ExportToPDF
public class FaceCollector : InwSimplePrimitivesCB
{
    private VMFace facedata;
    private Matrix3D pCMatrix;
    private Matrix3D pCInverseMatrix;
    private bool pIsPartiallyInside;
    private Autodesk.Navisworks.Api.BoundingBox3D pCuttingPlanesSectionBox;

    public VMFace Facedata
    {
        get { return facedata; }
        set { facedata = value; }
    }

    public FaceCollector()
    {
        facedata = new VMFace();
    }

    public FaceCollector(bool iIsPartiallyInside, Matrix3D iMatrix, Autodesk.Navisworks.Api.BoundingBox3D iSectionBox)
    {
        facedata = new VMFace();
        pIsPartiallyInside = iIsPartiallyInside;
        pCMatrix = iMatrix;
        pCInverseMatrix = iMatrix;
        // The inverse is taken only when the matrix is invertible.
        if (pCInverseMatrix.HasInverse)
        {
            pCInverseMatrix.Invert();
        }
        pCuttingPlanesSectionBox = iSectionBox;
    }

    /// <summary>
    /// Only triangles are collected; lines and points are ignored.
    /// </summary>
    public void Line(InwSimpleVertex v1, InwSimpleVertex v2) { }
    public void Point(InwSimpleVertex v1) { }
    public void SnapPoint(InwSimpleVertex v1) { }

    public void Triangle(InwSimpleVertex v1, InwSimpleVertex v2, InwSimpleVertex v3)
    {
        VMFace dat = getdata(v1, v2, v3);
        // A triangle whose corners or normals cannot be read is dropped, as one outside the box is.
        if (dat == null)
        {
            return;
        }
        Point3D a = dat.vertices[0];
        Point3D b = dat.vertices[1];
        Point3D c = dat.vertices[2];

        // With no partial containment or with the section box setting off, the triangle is stored
        // as read, without transforming.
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

        // The box test and clipping are done after transforming by pCMatrix. Results are mapped
        // back through pCInverseMatrix before they are stored.
        a = this.pCMatrix.Transform(a);
        b = this.pCMatrix.Transform(b);
        c = this.pCMatrix.Transform(c);

        // Second triangle, used when two corners lie inside the box.
        Point3D d = default(Point3D);
        Point3D e = default(Point3D);
        Point3D f = default(Point3D);

        int apps = 0;
        if (this.pCuttingPlanesSectionBox.Contains(new Autodesk.Navisworks.Api.Point3D(a.X, a.Y, a.Z)))
        {
            apps++;
        }
        if (this.pCuttingPlanesSectionBox.Contains(new Autodesk.Navisworks.Api.Point3D(b.X, b.Y, b.Z)))
        {
            apps += 2;
        }
        if (this.pCuttingPlanesSectionBox.Contains(new Autodesk.Navisworks.Api.Point3D(c.X, c.Y, c.Z)))
        {
            apps += 4;
        }

        Point3D min = new Point3D(this.pCuttingPlanesSectionBox.Min.X, this.pCuttingPlanesSectionBox.Min.Y, this.pCuttingPlanesSectionBox.Min.Z);
        Point3D max = new Point3D(this.pCuttingPlanesSectionBox.Max.X, this.pCuttingPlanesSectionBox.Max.Y, this.pCuttingPlanesSectionBox.Max.Z);
        Point3D xd;
        Point3D yasd;

        // Bitmask of which corners lie inside the box: a adds 1, b adds 2, c adds 4. For example,
        // 5 means a and c are inside and b is outside. A value of 7 matches no case, so a fully
        // inside triangle passes through unchanged.
        switch (apps)
        {
            // No corner inside: the triangle is dropped and nothing is added.
            case 0:
                return;
            // Only a is inside. Each outside corner is pulled along its edge toward a until it
            // meets the box. A corner is left as it is when no intersection is found.
            case 1:
                xd = default(Point3D);
                if (VMCommonUtilsFunctions.LineIntersectBox(min, max, b, a, ref xd))
                {
                    b = xd;
                }
                yasd = default(Point3D);
                if (VMCommonUtilsFunctions.LineIntersectBox(min, max, c, a, ref yasd))
                {
                    c = yasd;
                }
                break;
            case 2:
                xd = default(Point3D);
                if (VMCommonUtilsFunctions.LineIntersectBox(min, max, a, b, ref xd))
                {
                    a = xd;
                }
                yasd = default(Point3D);
                if (VMCommonUtilsFunctions.LineIntersectBox(min, max, c, b, ref yasd))
                {
                    c = yasd;
                }
                break;
            // a and b are inside. Cutting off c leaves a four-sided shape a, b, yasd, xd, which is
            // split into the triangles (a, b, xd) and (b, yasd, xd).
            case 3:
                xd = default(Point3D);
                VMCommonUtilsFunctions.LineIntersectBox(min, max, c, a, ref xd);
                yasd = default(Point3D);
                VMCommonUtilsFunctions.LineIntersectBox(min, max, c, b, ref yasd);
                c = xd;
                d = b;
                e = yasd;
                f = xd;
                break;
            case 4:
                xd = default(Point3D);
                if (VMCommonUtilsFunctions.LineIntersectBox(min, max, a, c, ref xd))
                {
                    a = xd;
                }
                yasd = default(Point3D);
                if (VMCommonUtilsFunctions.LineIntersectBox(min, max, b, c, ref yasd))
                {
                    b = yasd;
                }
                break;
            // a and c are inside and b is cut off. This gives (a, xd, c) and (c, xd, yasd).
            case 5:
                yasd = default(Point3D);
                VMCommonUtilsFunctions.LineIntersectBox(min, max, b, c, ref yasd);
                xd = default(Point3D);
                VMCommonUtilsFunctions.LineIntersectBox(min, max, b, a, ref xd);
                b = xd;
                d = c;
                e = xd;
                f = yasd;
                break;
            // b and c are inside and a is cut off. This gives (xd, b, c) and (b, xd, yasd).
            case 6:
                yasd = default(Point3D);
                VMCommonUtilsFunctions.LineIntersectBox(min, max, a, b, ref yasd);
                xd = default(Point3D);
                VMCommonUtilsFunctions.LineIntersectBox(min, max, a, c, ref xd);
                a = xd;
                d = b;
                e = xd;
                f = yasd;
                break;
        }

        // Back to the space the vertices were read in, so clipped and unclipped triangles are
        // stored in the same space.
        a = this.pCInverseMatrix.Transform(a);
        b = this.pCInverseMatrix.Transform(b);
        c = this.pCInverseMatrix.Transform(c);
        this.Facedata.vertices.Add(a);
        this.Facedata.vertices.Add(b);
        this.Facedata.vertices.Add(c);
        // Each triangle adds three normals, one per vertex, so normals stays index-aligned with
        // vertices. Clipped triangles reuse the source triangle's normals.
        if (ProductSettings.CommonSettings.getSettings.Normals == true)
        {
            this.Facedata.normals.Add(dat.normals[0]);
            this.Facedata.normals.Add(dat.normals[1]);
            this.Facedata.normals.Add(dat.normals[2]);
        }

        // Only the two-inside cases fill d, e and f with a second triangle.
        if (apps == 3 || apps == 6 || apps == 5)
        {
            d = this.pCInverseMatrix.Transform(d);
            e = this.pCInverseMatrix.Transform(e);
            f = this.pCInverseMatrix.Transform(f);
            this.Facedata.vertices.Add(d);
            this.Facedata.vertices.Add(e);
            this.Facedata.vertices.Add(f);
            if (ProductSettings.CommonSettings.getSettings.Normals == true)
            {
                this.Facedata.normals.Add(dat.normals[0]);
                this.Facedata.normals.Add(dat.normals[1]);
                this.Facedata.normals.Add(dat.normals[2]);
            }
        }
    }

    /// <summary>
    /// Reads the three corners and, when the Normals setting is on, their normals. Any failure
    /// while reading or parsing returns null.
    /// </summary>
    public VMFace getdata(InwSimpleVertex v1, InwSimpleVertex v2, InwSimpleVertex v3)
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
    /// The COM coordinate array is read at indices 1 to 3, which are taken as x, y and z.
    /// </summary>
    private static Point3D ReadPoint(Array values)
    {
        return new Point3D(double.Parse(values.GetValue(1).ToString()), double.Parse(values.GetValue(2).ToString()), double.Parse(values.GetValue(3).ToString()));
    }
}
#endregion
