/*
 * Collects the triangles that a Navisworks geometry callback reports into one VMFace, and clips
 * them to a section box when asked. Navisworks calls Triangle once for each triangle. ReadTriangle
 * turns the COM vertex arrays into points and normals. Triangle then either copies them straight
 * into _faceData or, for a partially inside item with the SectionBox setting on, moves them into
 * box space, cuts them against the box and maps the result back with the inverse matrix. The
 * Normals setting decides in both methods whether normals are read and stored. Callers read the
 * gathered geometry through Facedata.
 */
using System;
using System.Windows.Media.Media3D;
using ProductSettings;
using Autodesk.Navisworks.Api.Interop.ComApi;
using VMModelContainer;
using VMCommonUtils;

public class SectionBoxFaceCollector : InwSimplePrimitivesCB
{
    /// <summary>
    /// Accumulates every kept triangle across calls; each one adds three vertices and, with normals
    /// on, three normals in the same order.
    /// </summary>
    private VMFace _faceData;
    /// <summary>
    /// Maps model points into the space where _sectionBox is tested; _inverseMatrix maps the
    /// clipped points back.
    /// </summary>
    private Matrix3D _matrix;
    private Matrix3D _inverseMatrix;
    /// <summary>
    /// When false, as after the parameterless constructor, Triangle never clips and copies
    /// triangles unchanged.
    /// </summary>
    private bool _isPartiallyInside;
    private Autodesk.Navisworks.Api.BoundingBox3D _sectionBox;
    /// <summary>
    /// Setting this swaps the accumulator, and later triangles are appended to whatever face was
    /// set.
    /// </summary>
    public VMFace Facedata
    {
        get { return _faceData; }
        set { _faceData = value; }
    }
    public SectionBoxFaceCollector()
    {
        _faceData = new VMFace();
    }
    public SectionBoxFaceCollector(bool iIsPartiallyInside, Matrix3D iMatrix, Autodesk.Navisworks.Api.BoundingBox3D iSectionBox)
    {
        _faceData = new VMFace();
        _isPartiallyInside = iIsPartiallyInside;
        _matrix = iMatrix;
        // Matrix3D is a struct, so this is a copy and Invert changes only it; a matrix with no
        // inverse leaves this equal to _matrix.
        _inverseMatrix = iMatrix;
        if (_inverseMatrix.HasInverse)
            _inverseMatrix.Invert();
        _sectionBox = iSectionBox;
    }
    /// <summary>
    /// Lines, points and snap points are ignored, so only triangles reach Facedata.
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
        VMFace data = ReadTriangle(v1, v2, v3);
        // A triangle whose corners or normals cannot be read is dropped, as one outside the box is.
        if (data == null)
            return;
        Point3D p1 = data.vertices[0];
        Point3D p2 = data.vertices[1];
        Point3D p3 = data.vertices[2];

        // Clipping runs only for items marked partially inside with the SectionBox setting on;
        // otherwise the triangle is kept in its own coordinates.
        if (_isPartiallyInside && ProductSettings.CommonSettings.getSettings.SectionBox)
        {
            //Vertex check
            p1 = _matrix.Transform(p1);
            p2 = _matrix.Transform(p2);
            p3 = _matrix.Transform(p3);

            // Second triangle, used when a quad is cut out of the triangle
            Point3D q1 = new Point3D();
            Point3D q2 = new Point3D();
            Point3D q3 = new Point3D();

            // Bit mask of the corners inside the box: 1 for p1, 2 for p2, 4 for p3. For example,
            // p1 and p3 inside with p2 outside gives 1 + 4 = 5.
            int inside = 0;
            if (_sectionBox.Contains(new Autodesk.Navisworks.Api.Point3D(p1.X, p1.Y, p1.Z)))
                inside += 1;
            if (_sectionBox.Contains(new Autodesk.Navisworks.Api.Point3D(p2.X, p2.Y, p2.Z)))
                inside += 2;
            if (_sectionBox.Contains(new Autodesk.Navisworks.Api.Point3D(p3.X, p3.Y, p3.Z)))
                inside += 4;

            // Box corners as WPF points for LineIntersectBox; each call below passes the outside
            // vertex first and the inside one second.
            Point3D min = new Point3D(_sectionBox.Min.X, _sectionBox.Min.Y, _sectionBox.Min.Z);
            Point3D max = new Point3D(_sectionBox.Max.X, _sectionBox.Max.Y, _sectionBox.Max.Z);

            switch (inside)
            {
                // No corner inside: the whole triangle is dropped.
                case 0:
                    return;
                // One corner inside: the two outside corners are pulled onto the box along their
                // edges to the inside corner, leaving a smaller triangle; cases 2 and 4 do the
                // same around p2 and p3.
                case 1:
                    {
                        Point3D i1 = new Point3D();
                        if (VMCommonUtilsFunctions.LineIntersectBox(min, max, p2, p1, ref i1))
                            p2 = i1;
                        Point3D i2 = new Point3D();
                        if (VMCommonUtilsFunctions.LineIntersectBox(min, max, p3, p1, ref i2))
                            p3 = i2;
                    }
                    break;
                case 2:
                    {
                        Point3D i1 = new Point3D();
                        if (VMCommonUtilsFunctions.LineIntersectBox(min, max, p1, p2, ref i1))
                            p1 = i1;
                        Point3D i2 = new Point3D();
                        if (VMCommonUtilsFunctions.LineIntersectBox(min, max, p3, p2, ref i2))
                            p3 = i2;
                    }
                    break;
                // p1 and p2 inside, p3 outside: the kept part is the quad p1, p2, i2, i1, split
                // into triangle p1, p2, i1 and second triangle p2, i2, i1.
                case 3:
                    {
                        Point3D i1 = new Point3D();
                        VMCommonUtilsFunctions.LineIntersectBox(min, max, p3, p1, ref i1);
                        Point3D i2 = new Point3D();
                        VMCommonUtilsFunctions.LineIntersectBox(min, max, p3, p2, ref i2);
                        p3 = i1;
                        q1 = p2;
                        q2 = i2;
                        q3 = i1;
                    }
                    break;
                case 4:
                    {
                        Point3D i1 = new Point3D();
                        if (VMCommonUtilsFunctions.LineIntersectBox(min, max, p1, p3, ref i1))
                            p1 = i1;
                        Point3D i2 = new Point3D();
                        if (VMCommonUtilsFunctions.LineIntersectBox(min, max, p2, p3, ref i2))
                            p2 = i2;
                    }
                    break;
                // p2 outside: i1 lies on edge p2-p3 and i2 on edge p2-p1, giving triangles p1, i2,
                // p3 and p3, i2, i1.
                case 5:
                    {
                        Point3D i1 = new Point3D();
                        VMCommonUtilsFunctions.LineIntersectBox(min, max, p2, p3, ref i1);
                        Point3D i2 = new Point3D();
                        VMCommonUtilsFunctions.LineIntersectBox(min, max, p2, p1, ref i2);
                        p2 = i2;
                        q1 = p3;
                        q2 = i2;
                        q3 = i1;
                    }
                    break;
                // p1 outside: i1 lies on edge p1-p2 and i2 on edge p1-p3, giving triangles i2, p2,
                // p3 and p2, i2, i1.
                case 6:
                    {
                        Point3D i1 = new Point3D();
                        VMCommonUtilsFunctions.LineIntersectBox(min, max, p1, p2, ref i1);
                        Point3D i2 = new Point3D();
                        VMCommonUtilsFunctions.LineIntersectBox(min, max, p1, p3, ref i2);
                        p1 = i2;
                        q1 = p2;
                        q2 = i2;
                        q3 = i1;
                    }
                    break;
                // All three corners inside: the triangle is kept as is.
                case 7:
                    break;
            }

            // Returns the points to model coordinates, the same space the unclipped branch stores.
            p1 = _inverseMatrix.Transform(p1);
            p2 = _inverseMatrix.Transform(p2);
            p3 = _inverseMatrix.Transform(p3);
            _faceData.vertices.Add(p1);
            _faceData.vertices.Add(p2);
            _faceData.vertices.Add(p3);
            // Clipped corners reuse the original corner normals, which keeps the normal list the
            // same length as the vertex list.
            if (ProductSettings.CommonSettings.getSettings.Normals)
            {
                _faceData.normals.Add(data.normals[0]);
                _faceData.normals.Add(data.normals[1]);
                _faceData.normals.Add(data.normals[2]);
            }

            // Only the two-inside cases fill q1 to q3 with a second triangle, and it also gets the
            // three original normals.
            if (inside == 3 || inside == 6 || inside == 5)
            {
                q1 = _inverseMatrix.Transform(q1);
                q2 = _inverseMatrix.Transform(q2);
                q3 = _inverseMatrix.Transform(q3);
                _faceData.vertices.Add(q1);
                _faceData.vertices.Add(q2);
                _faceData.vertices.Add(q3);
                if (ProductSettings.CommonSettings.getSettings.Normals)
                {
                    _faceData.normals.Add(data.normals[0]);
                    _faceData.normals.Add(data.normals[1]);
                    _faceData.normals.Add(data.normals[2]);
                }
            }
        }
        else
        {
            _faceData.vertices.Add(p1);
            _faceData.vertices.Add(p2);
            _faceData.vertices.Add(p3);
            if (ProductSettings.CommonSettings.getSettings.Normals)
            {
                _faceData.normals.Add(data.normals[0]);
                _faceData.normals.Add(data.normals[1]);
                _faceData.normals.Add(data.normals[2]);
            }
        }
    }


    /// <summary>
    /// Reads the three corners, and the three normals when the Normals setting is on, into a new
    /// VMFace. Any failure in the casts or parsing returns null, so Triangle skips that triangle.
    /// </summary>
    public VMFace ReadTriangle(InwSimpleVertex v1, InwSimpleVertex v2, InwSimpleVertex v3)
    {
        try
        {
            VMFace face = new VMFace();
            Point3D P1 = new Point3D();
            Point3D P2 = new Point3D();
            Point3D P3 = new Point3D();
            Point3D N1 = new Point3D();
            Point3D N2 = new Point3D();
            Point3D N3 = new Point3D();

            // coord holds a COM array that is read at indices 1 to 3 for x, y and z, so its lower
            // bound is taken as 1.
            Array varArray = (Array)v1.coord;

            // Each value goes through ToString and double.Parse, so a value that does not parse
            // throws and ends in the catch.
            P1 = new Point3D(double.Parse(varArray.GetValue(1).ToString()), double.Parse(varArray.GetValue(2).ToString()), double.Parse(varArray.GetValue(3).ToString()));
            face.vertices.Add(P1);

            varArray = (Array)v2.coord;
            P2 = new Point3D(double.Parse(varArray.GetValue(1).ToString()), double.Parse(varArray.GetValue(2).ToString()), double.Parse(varArray.GetValue(3).ToString()));
            face.vertices.Add(P2);

            varArray = (Array)v3.coord;
            P3 = new Point3D(double.Parse(varArray.GetValue(1).ToString()), double.Parse(varArray.GetValue(2).ToString()), double.Parse(varArray.GetValue(3).ToString()));
            face.vertices.Add(P3);

            if (ProductSettings.CommonSettings.getSettings.Normals)
            {
                // Normals are stored as Point3D in the same corner order as the vertices.
                varArray = (Array)v1.normal;
                N1 = new Point3D(double.Parse(varArray.GetValue(1).ToString()), double.Parse(varArray.GetValue(2).ToString()), double.Parse(varArray.GetValue(3).ToString()));
                face.normals.Add(N1);

                varArray = (Array)v2.normal;
                N2 = new Point3D(double.Parse(varArray.GetValue(1).ToString()), double.Parse(varArray.GetValue(2).ToString()), double.Parse(varArray.GetValue(3).ToString()));
                face.normals.Add(N2);

                varArray = (Array)v3.normal;
                N3 = new Point3D(double.Parse(varArray.GetValue(1).ToString()), double.Parse(varArray.GetValue(2).ToString()), double.Parse(varArray.GetValue(3).ToString()));
                face.normals.Add(N3);
            }
            return face;
        }
        catch
        {
            return null;
        }
    }
}
