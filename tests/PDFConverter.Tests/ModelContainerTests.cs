using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using Autodesk.Navisworks.Api.Interop.ComApi;
using ProductSettings;
using VMModelContainer;
using WriterFactory;
using Xunit;
using NwApi = Autodesk.Navisworks.Api;

namespace PDFConverter.Tests
{
    /// <summary>
    /// The model container and the geometry the export builds with it. The settings and the active
    /// document are shared, so each test sets what it needs and they are restored afterwards.
    /// </summary>
    public class ModelContainerTests : IDisposable
    {
        private readonly CommonSettings settings = CommonSettings.getSettings;
        private readonly bool normals;
        private readonly bool sectionBox;
        private readonly string unit;
        private readonly NwApi.Units units = NwApi.Application.ActiveDocument.Units;

        public ModelContainerTests()
        {
            normals = settings.Normals;
            sectionBox = settings.SectionBox;
            unit = settings.Unit;
        }

        public void Dispose()
        {
            settings.Normals = normals;
            settings.SectionBox = sectionBox;
            settings.Unit = unit;
            NwApi.Application.ActiveDocument.Units = units;
        }

        /// <summary>
        /// A triangle corner as the host hands it over: coordinates in a 1-based array of floats.
        /// </summary>
        private class Vertex : InwSimpleVertex
        {
            public Vertex(double x, double y, double z)
            {
                Array values = Array.CreateInstance(typeof(float), new[] { 3 }, new[] { 1 });
                values.SetValue((float)x, 1);
                values.SetValue((float)y, 2);
                values.SetValue((float)z, 3);
                coord = values;
            }

            public object coord { get; }
            public object normal => null;
            public object color => null;
            public object tex_coord => null;
        }

        private static List<Point3D> Points(params double[] xyz)
        {
            List<Point3D> points = new List<Point3D>();
            for (int i = 0; i < xyz.Length; i += 3)
            {
                points.Add(new Point3D(xyz[i], xyz[i + 1], xyz[i + 2]));
            }
            return points;
        }

        private static VMFace Face(VMMaterial material, params double[] xyz)
        {
            VMFace face = new VMFace();
            face.vertices.AddRange(Points(xyz));
            face.faceMaterial = material;
            return face;
        }

        private static void AssertPoints(IEnumerable<Point3D> expected, IEnumerable<Point3D> actual)
        {
            Assert.Equal(expected.Select(p => p.ToString()), actual.Select(p => new Point3D(Math.Round(p.X, 9), Math.Round(p.Y, 9), Math.Round(p.Z, 9)).ToString()));
        }

        [Fact]
        public void ShareFaceVerticeMapSharesCornersDropsDegenerateTrianglesAndIndexesNormalsOnTheirOwn()
        {
            settings.Normals = true;
            // The second triangle's first corner differs from the first's second only beyond float
            // precision; the third triangle has two equal corners.
            VMFace face = Face(new VMMaterial(), 0, 0, 0, 1, 0, 0, 0, 1, 0,
                                                 1 + 1e-9, 0, 0, 1, 1, 0, 0, 1, 0,
                                                 0, 0, 0, 0, 0, 0, 1, 1, 0);
            face.normals.AddRange(Points(0, 0, 1, 0, 0, 1, 0, 0, 1, 0, 0, 1, 0, 0, 1, 0, 0, 1, 1, 0, 0, 1, 0, 0, 1, 0, 0));

            VMFace shared = VMFace.ShareFaceVerticeMap(face);

            AssertPoints(Points(0, 0, 0, 1, 0, 0, 0, 1, 0, 1, 1, 0), shared.vertices);
            Assert.Equal(new[] { 0, 1, 2, 1, 3, 2 }, shared.indices);
            AssertPoints(Points(0, 0, 1, 1, 0, 0), shared.normals);
            Assert.Equal(new[] { 0, 0, 0, 0, 0, 0 }, shared.normalIndices);
            Assert.Same(face.faceMaterial, shared.faceMaterial);
        }

        [Fact]
        public void MergePartVerticesAppliesFaceTransformsAndTurnsNormalsThroughTheCofactor()
        {
            settings.Normals = true;
            VMMaterial material = new VMMaterial();
            VMPart part = new VMPart("part");
            // (x, y, z) -> (2x + y + 10, y, z); the second face keeps the identity of a new face.
            VMFace sheared = Face(material, 0, 0, 0, 1, 0, 0, 0, 1, 0);
            sheared.normals.AddRange(Points(1, 0, 0, 1, 0, 0, 1, 0, 0));
            sheared.Transformation = new Matrix3D(2, 0, 0, 0, 1, 1, 0, 0, 0, 0, 1, 0, 10, 0, 0, 1);
            VMFace plain = Face(material, 12, 0, 0, 11, 1, 0, 10, 0, 1);
            plain.normals.AddRange(Points(0, 0, 1, 0, 0, 1, 0, 0, 1));
            part.AddFace(sheared);
            part.AddFace(plain);

            ShareVerticesNWPDF.mergePartVertices(ref part);

            VMFace merged = Assert.Single(part.faceList);
            AssertPoints(Points(10, 0, 0, 12, 0, 0, 11, 1, 0, 10, 0, 1), merged.vertices);
            Assert.Equal(new[] { 0, 1, 2, 1, 2, 3 }, merged.indices);
            // The plane x = 0 goes to x = y, whose normal is (1, -1, 0).
            AssertPoints(Points(1, -1, 0, 0, 0, 1), merged.normals);
            Assert.Equal(new[] { 0, 0, 0, 1, 1, 1 }, merged.normalIndices);
            Assert.Same(material, merged.faceMaterial);
        }

        [Theory]
        [InlineData(false, true, true, 2)]
        [InlineData(false, false, false, 2)]
        [InlineData(true, false, false, 2)]
        public void AddFaceClearsIsSameMaterialOnASecondMaterial(bool mergeFaces, bool sameMaterial, bool isSameMaterial, int faceCount)
        {
            VMMaterial red = new VMMaterial(new VMColor(1, 0, 0, 1), null, null, null);
            VMMaterial blue = new VMMaterial(new VMColor(0, 0, 1, 1), null, null, null);
            VMPart part = new VMPart("part");

            part.AddFace(Face(red, 0, 0, 0, 1, 0, 0, 0, 1, 0), mergeFaces);
            part.AddFace(Face(sameMaterial ? red : blue, 0, 0, 1, 1, 0, 1, 0, 1, 1), mergeFaces);

            Assert.Equal(isSameMaterial, part.IsSameMaterial);
            Assert.Equal(faceCount, part.faceList.Count);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AddFaceNotesATexturedFirstFace(bool mergeFaces)
        {
            VMPart part = new VMPart("part");
            VMMaterial textured = new VMMaterial();
            textured.TexturePath = "wood.png";

            part.AddFace(Face(textured, 0, 0, 0, 1, 0, 0, 0, 1, 0), mergeFaces);

            Assert.True(part.HaveTexture);
        }

        [Fact]
        public void AddFaceInMergeModeOffsetsTheIndicesOfTheJoiningFace()
        {
            settings.Normals = true;
            VMMaterial material = new VMMaterial();
            VMPart part = new VMPart("part");
            VMFace first = Face(material, 0, 0, 0, 1, 0, 0, 0, 1, 0);
            first.indices.AddRange(new[] { 0, 1, 2 });
            first.normals.AddRange(Points(0, 0, 1, 0, 0, 1, 0, 0, 1));
            first.normalIndices.AddRange(new[] { 0, 1, 2 });
            VMFace second = Face(new VMMaterial(), 0, 0, 1, 1, 0, 1, 0, 1, 1);
            second.indices.AddRange(new[] { 0, 2, 1 });
            second.normals.AddRange(Points(0, 0, -1));
            second.normalIndices.AddRange(new[] { 0, 0, 0 });

            part.AddFace(first, true);
            part.AddFace(second, true);

            VMFace merged = Assert.Single(part.faceList);
            Assert.True(part.IsSameMaterial);
            Assert.Equal(6, merged.vertices.Count);
            Assert.Equal(new[] { 0, 1, 2, 3, 5, 4 }, merged.indices);
            Assert.Equal(4, merged.normals.Count);
            Assert.Equal(new[] { 0, 1, 2, 3, 3, 3 }, merged.normalIndices);
        }

        [Fact]
        public void MergeFacesFlattensThePartIntoOneFaceInPartSpace()
        {
            VMMaterial first = new VMMaterial(new VMColor(1, 0, 0, 1), null, null, null);
            VMPart part = new VMPart("part");
            part.PropertyList.Add("Item", "Name:wall");
            VMFace moved = Face(first, 0, 0, 0, 1, 0, 0, 0, 1, 0);
            moved.indices.AddRange(new[] { 0, 1, 2 });
            moved.Transformation = new Matrix3D(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 1, 2, 3, 1);
            moved.materialIndex = 7;
            VMFace still = Face(new VMMaterial(), 5.1, 5, 5, 6, 5, 5, 5, 6, 5);
            still.indices.AddRange(new[] { 0, 2, 1 });
            part.AddFace(moved);
            part.AddFace(still);

            VMPart merged = VMPart.MergeFaces(part);

            VMFace face = Assert.Single(merged.faceList);
            AssertPoints(Points(1, 2, 3, 2, 2, 3, 1, 3, 3, Math.Round((double)5.1f, 9), 5, 5, 6, 5, 5, 5, 6, 5), face.vertices);
            Assert.Equal(new[] { 0, 1, 2, 3, 5, 4 }, face.indices);
            Assert.Same(first, face.faceMaterial);
            Assert.Equal(7, face.materialIndex);
            Assert.Equal("part", merged.partName);
            Assert.Same(part.PropertyList, merged.PropertyList);
        }

        [Fact]
        public void BoundingBoxGrowsOverTheVerticesAndGivesItsDiagonalAndCentre()
        {
            VMPart part = new VMPart("part");
            part.AddFace(Face(new VMMaterial(), 1, 2, 3, 3, 4, 12, 2, 2, 2));
            BoundingBox box = new BoundingBox();

            box.UpdateBoundingBox(part);

            AssertPoints(Points(1, 2, 2, 3, 4, 12), new[] { box.Min, box.Max });
            Assert.Equal(Math.Sqrt(108), box.DiagonalLength(), 5);
            AssertPoints(Points(2, 3, 7), new[] { box.Center() });
        }

        /// <summary>
        /// The box is the unit cube in box space, which lies 10 along x from model space; the result
        /// is in model space.
        /// </summary>
        [Theory]
        // One corner inside: the two others slide along their edges onto the box.
        [InlineData(new[] { 10.5, 0.5, 0.5, 12.5, 0.5, 0.5, 10.5, 2.5, 0.5 },
                    new[] { 10.5, 0.5, 0.5, 11, 0.5, 0.5, 10.5, 1, 0.5 })]
        // The first two inside: the first triangle ends on the box, the second fills the rest.
        [InlineData(new[] { 10.25, 0.5, 0.5, 10.75, 0.5, 0.5, 10.5, 2.5, 0.5 },
                    new[] { 10.25, 0.5, 0.5, 10.75, 0.5, 0.5, 10.3125, 1, 0.5, 10.75, 0.5, 0.5, 10.6875, 1, 0.5, 10.3125, 1, 0.5 })]
        // The last two inside.
        [InlineData(new[] { 10.5, 2.5, 0.5, 10.25, 0.5, 0.5, 10.75, 0.5, 0.5 },
                    new[] { 10.6875, 1, 0.5, 10.25, 0.5, 0.5, 10.75, 0.5, 0.5, 10.25, 0.5, 0.5, 10.6875, 1, 0.5, 10.3125, 1, 0.5 })]
        // None inside.
        [InlineData(new[] { 12.0, 2, 2, 13, 2, 2, 12, 3, 2 }, new double[0])]
        public void SectionBoxClipsATrianglePartlyInside(double[] corners, double[] expected)
        {
            settings.SectionBox = true;
            settings.Normals = false;
            Matrix3D toBox = new Matrix3D(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, -10, 0, 0, 1);
            NwApi.BoundingBox3D box = new NwApi.BoundingBox3D(new NwApi.Point3D(0, 0, 0), new NwApi.Point3D(1, 1, 1));
            SectionPrimitiveCollector collector = new SectionPrimitiveCollector(true, toBox, box);

            collector.Triangle(new Vertex(corners[0], corners[1], corners[2]), new Vertex(corners[3], corners[4], corners[5]), new Vertex(corners[6], corners[7], corners[8]));

            AssertPoints(Points(expected), collector.Facedata.vertices);
        }

        /// <summary>
        /// With normals on, corners that come without normals cannot be read: the triangle is left out.
        /// </summary>
        [Theory]
        [InlineData(typeof(PrimitiveFaceCollector))]
        [InlineData(typeof(SectionBoxFaceCollector))]
        [InlineData(typeof(FaceCollector))]
        public void ATriangleWhoseCornersCannotBeReadIsLeftOut(Type collectorType)
        {
            settings.Normals = true;
            InwSimplePrimitivesCB collector = (InwSimplePrimitivesCB)Activator.CreateInstance(collectorType);

            collector.Triangle(new Vertex(0, 0, 0), new Vertex(1, 0, 0), new Vertex(0, 1, 0));

            Assert.Empty(((VMFace)collectorType.GetProperty("Facedata").GetValue(collector)).vertices);
        }

        [Theory]
        [InlineData(NwApi.Units.Feet, "in", 0.3048 * 39.3701, 0.3048)]
        [InlineData(NwApi.Units.Millimeters, "m", 0.001, 0.001)]
        // A setting unit it does not know drops the model scale as well.
        [InlineData(NwApi.Units.Kilometers, "yards", 1, 1000)]
        public void UnitConverterScalesTheDocumentUnitsToTheSettingUnit(NwApi.Units documentUnits, string settingUnit, double scale, double metersPerUnit)
        {
            NwApi.Application.ActiveDocument.Units = documentUnits;
            settings.Unit = settingUnit;
            Measurement.UnitConverter converter = new Measurement.UnitConverter();

            Assert.Equal(scale, converter.GetDocumentToSettingsScale(), 9);
            Assert.Equal(metersPerUnit, converter.GetMetersPerDocumentUnit(), 9);
        }
    }
}
