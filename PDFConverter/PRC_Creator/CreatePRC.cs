using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Media3D;
using VMModelContainer;

namespace PRC_Creator
{
    /// <summary>
    /// Writes the model as a PRC file (ISO 14739-1), the format a PDF 3D annotation embeds with
    /// /Subtype /PRC. The product tree has a root occurrence named after the model file, one
    /// occurrence per group and one per written part, each part holding its triangles as a 3D
    /// tessellation coloured by styles. Coordinates are taken times unitScale, which the caller
    /// gives in metres per model unit, so the file's unit is the metre (1000 mm).
    /// </summary>
    public class CreatePRC
    {
        // PRC type codes (PRC_TYPE_*) of the entities written here.
        const uint TypeTess3D = 172;
        const uint TypeTessFace = 174;
        const uint TypeAttribute = 201;
        const uint TypePolyBrepModel = 237;
        const uint TypeModelFile = 301;
        const uint TypeFileStructure = 302;
        const uint TypeGlobals = 303;
        const uint TypeTree = 304;
        const uint TypeTessellation = 305;
        const uint TypeGeometry = 306;
        const uint TypeExtraGeometry = 307;
        const uint TypeProductOccurrence = 310;
        const uint TypePartDefinition = 311;
        const uint TypeStyle = 701;
        const uint TypeLinePattern = 721;

        /// <summary>The PRC version written, the one Adobe Reader 9 and later read.</summary>
        const uint Version = 8137;
        const double UnitInMillimetres = 1000;

        class Occurrence
        {
            public string Name;
            public int Part = -1;
            public List<int> Sons = new List<int>();
            public Dictionary<string, string> Attributes = new Dictionary<string, string>();
        }

        /// <summary>A part definition and its tessellation: points, normals, the corner indices and a style per triangle.</summary>
        class Part
        {
            public List<double> Points = new List<double>();
            public List<double> Normals = new List<double>();
            public List<uint> Indices = new List<uint>();
            public List<int> Styles = new List<int>();
            public double[] Min = { double.MaxValue, double.MaxValue, double.MaxValue };
            public double[] Max = { double.MinValue, double.MinValue, double.MinValue };
        }

        readonly string m_PrcPath;
        readonly List<Occurrence> m_Occurrences = new List<Occurrence>();
        readonly Stack<int> m_OpenGroups = new Stack<int>();
        readonly List<Part> m_Parts = new List<Part>();
        readonly List<VMColor> m_Styles = new List<VMColor>();
        uint m_NextId = 1;

        public CreatePRC(string prcPath, string modelFileName)
        {
            m_PrcPath = prcPath;
            m_Occurrences.Add(new Occurrence { Name = modelFileName });
            m_OpenGroups.Push(0);
        }

        public void begingroup(string name)
        {
            m_OpenGroups.Push(AddOccurrence(name));
        }

        public void endgroup()
        {
            m_OpenGroups.Pop();
        }

        /// <summary>
        /// Adds the part as an occurrence of the open group. A face with indices gives indexed
        /// triangles, one without them a triangle per three vertices; each vertex goes through its
        /// face's transformation. A triangle takes the diffuse colour of its face's material, or,
        /// for a part merged with several materials, of its entry in materialIndicesForPDF.
        /// </summary>
        public void write(VMPart part, double unitScale)
        {
            Occurrence occurrence = m_Occurrences[AddOccurrence(part.partName)];
            occurrence.Attributes = new Dictionary<string, string>(part.PropertyList);

            Part data = new Part();
            bool withNormals = part.faceList.TrueForAll(HasNormals);
            foreach (VMFace face in part.faceList)
            {
                uint firstPoint = (uint)data.Points.Count / 3;
                uint firstNormal = (uint)data.Normals.Count / 3;
                foreach (Point3D vertex in face.vertices)
                {
                    Point3D point = face.Transformation.Transform(vertex);
                    double[] xyz = { point.X * unitScale, point.Y * unitScale, point.Z * unitScale };
                    for (int i = 0; i < 3; i++)
                    {
                        data.Points.Add(xyz[i]);
                        data.Min[i] = Math.Min(data.Min[i], xyz[i]);
                        data.Max[i] = Math.Max(data.Max[i], xyz[i]);
                    }
                }
                if (withNormals)
                {
                    foreach (Point3D normal in face.normals)
                    {
                        data.Normals.AddRange(TransformNormal(face.Transformation, normal));
                    }
                }

                bool indexed = face.indices.Count > 0;
                int corners = indexed ? face.indices.Count : face.vertices.Count;
                for (int corner = 0; corner + 3 <= corners; corner += 3)
                {
                    int triangle = data.Styles.Count;
                    VMMaterial material = triangle < part.materialIndicesForPDF.Count
                        ? part.faceMaterialList[part.materialIndicesForPDF[triangle]]
                        : face.faceMaterial;
                    data.Styles.Add(StyleOf(material.DiffuseColor));
                    for (int k = corner; k < corner + 3; k++)
                    {
                        // With normals, each corner is its normal's index, then its point's, both
                        // counted in coordinates.
                        if (withNormals)
                        {
                            data.Indices.Add(3 * (firstNormal + (uint)(indexed ? face.normalIndices[k] : k)));
                        }
                        data.Indices.Add(3 * (firstPoint + (uint)(indexed ? face.indices[k] : k)));
                    }
                }
            }

            // A part without triangles stays an empty occurrence.
            if (data.Styles.Count > 0)
            {
                occurrence.Part = m_Parts.Count;
                m_Parts.Add(data);
            }
        }

        /// <summary>
        /// Writes the file: its header, one file structure (its header and the globals, tree,
        /// tessellation, geometry and extra geometry sections) and the model file, each section
        /// compressed with zlib.
        /// </summary>
        public void finishPRCWriting()
        {
            uint[] fileStructureId = NewId();
            byte[][] sections = { Globals(), Tree(), Tessellations(), EmptySection(TypeGeometry), EmptySection(TypeExtraGeometry) };
            byte[] modelFile = ModelFile(fileStructureId);

            // Header: start header, 1 file structure with its 6 offsets, model file offset, file
            // size and no uncompressed files. A start header is "PRC", two versions and two ids.
            const int startHeaderSize = 3 + 10 * 4;
            uint offset = startHeaderSize + 4 + (4 + 2 + 6) * 4 + 3 * 4;
            uint[] offsets = new uint[6];
            offsets[0] = offset;
            offset += startHeaderSize + 4;
            for (int i = 0; i < sections.Length; i++)
            {
                offsets[i + 1] = offset;
                offset += (uint)sections[i].Length;
            }

            using (BinaryWriter file = new BinaryWriter(File.Create(m_PrcPath)))
            {
                WriteStartHeader(file, NewId());
                file.Write(1u);
                Array.ForEach(fileStructureId, file.Write);
                file.Write(0u);
                file.Write((uint)offsets.Length);
                Array.ForEach(offsets, file.Write);
                file.Write(offset);
                file.Write(offset + (uint)modelFile.Length);
                file.Write(0u);

                WriteStartHeader(file, fileStructureId);
                file.Write(0u);
                Array.ForEach(sections, file.Write);
                file.Write(modelFile);
            }
        }

        int AddOccurrence(string name)
        {
            m_Occurrences.Add(new Occurrence { Name = name });
            m_Occurrences[m_OpenGroups.Peek()].Sons.Add(m_Occurrences.Count - 1);
            return m_Occurrences.Count - 1;
        }

        /// <summary>
        /// Normals are used only when every face with vertices has them for its corners: by
        /// normalIndices for an indexed face (when they line up with its indices), one per vertex
        /// otherwise. Without them the viewer computes normals.
        /// </summary>
        static bool HasNormals(VMFace face)
        {
            return face.vertices.Count == 0
                || face.normals.Count > 0 && (face.indices.Count > 0 ? face.normalIndices.Count == face.indices.Count : face.normals.Count == face.vertices.Count);
        }

        /// <summary>
        /// A normal through the transformation's 3x3 part by its cofactors (the cross products of
        /// its rows), so it stays square to the surface, then made of length 1.
        /// </summary>
        static double[] TransformNormal(Matrix3D m, Point3D n)
        {
            double[] t =
            {
                n.X * (m.M22 * m.M33 - m.M23 * m.M32) + n.Y * (m.M32 * m.M13 - m.M33 * m.M12) + n.Z * (m.M12 * m.M23 - m.M13 * m.M22),
                n.X * (m.M23 * m.M31 - m.M21 * m.M33) + n.Y * (m.M33 * m.M11 - m.M31 * m.M13) + n.Z * (m.M13 * m.M21 - m.M11 * m.M23),
                n.X * (m.M21 * m.M32 - m.M22 * m.M31) + n.Y * (m.M31 * m.M12 - m.M32 * m.M11) + n.Z * (m.M11 * m.M22 - m.M12 * m.M21),
            };
            double length = Math.Sqrt(t[0] * t[0] + t[1] * t[1] + t[2] * t[2]);
            for (int i = 0; i < 3 && length > 0; i++)
            {
                t[i] /= length;
            }
            return t;
        }

        /// <summary>The index of the style of this colour and alpha, one style per distinct colour.</summary>
        int StyleOf(VMColor color)
        {
            int style = m_Styles.FindIndex(color.Equals);
            if (style < 0)
            {
                m_Styles.Add(color);
                style = m_Styles.Count - 1;
            }
            return style;
        }

        static uint[] NewId()
        {
            byte[] guid = Guid.NewGuid().ToByteArray();
            uint[] id = new uint[4];
            for (int i = 0; i < 4; i++)
            {
                id[i] = BitConverter.ToUInt32(guid, 4 * i);
            }
            return id;
        }

        static void WriteStartHeader(BinaryWriter file, uint[] id)
        {
            file.Write(new[] { (byte)'P', (byte)'R', (byte)'C' });
            file.Write(Version);
            file.Write(Version);
            Array.ForEach(id, file.Write);
            Array.ForEach(new uint[4], file.Write);
        }

        /// <summary>
        /// The base of most entities: attributes, the name (always given, never "same as the last")
        /// and, for the types that can be referenced, their CAD and PRC ids.
        /// </summary>
        void WriteBase(PrcBitStream pbs, string name, bool referable, Dictionary<string, string> attributes = null)
        {
            pbs.WriteUnsigned((uint)(attributes?.Count ?? 0));
            if (attributes != null)
            {
                foreach (KeyValuePair<string, string> attribute in attributes)
                {
                    // An attribute titled with the key holds one string value of the same title.
                    pbs.WriteUnsigned(TypeAttribute);
                    pbs.WriteBit(false);
                    pbs.WriteString(attribute.Key);
                    pbs.WriteUnsigned(1);
                    pbs.WriteBit(false);
                    pbs.WriteString(attribute.Key);
                    pbs.WriteUnsigned(4);
                    pbs.WriteString(attribute.Value);
                }
            }
            pbs.WriteBit(false);
            pbs.WriteString(name);
            if (referable)
            {
                pbs.WriteUnsigned(m_NextId);
                pbs.WriteUnsigned(0);
                pbs.WriteUnsigned(m_NextId++);
            }
        }

        /// <summary>The base of a file structure or model file: the reserved attribute with the PRC version.</summary>
        static void WriteVersionBase(PrcBitStream pbs, string name)
        {
            pbs.WriteUnsigned(1);
            pbs.WriteUnsigned(TypeAttribute);
            pbs.WriteBit(false);
            pbs.WriteString("__PRC_RESERVED_ATTRIBUTE_PRCInternalVersion");
            pbs.WriteUnsigned(1);
            pbs.WriteBit(false);
            pbs.WriteString("");
            pbs.WriteUnsigned(1);
            pbs.WriteInteger((int)Version);
            pbs.WriteBit(false);
            pbs.WriteString(name);
        }

        /// <summary>Graphics given in full: no layer, the style (index + 1, 0 for none), behaviour "shown".</summary>
        static void WriteGraphics(PrcBitStream pbs, int style)
        {
            pbs.WriteBit(false);
            pbs.WriteUnsigned(0);
            pbs.WriteUnsigned((uint)(style + 1));
            pbs.WriteByte(1);
            pbs.WriteByte(0);
        }

        /// <summary>No linked items, leaders, markups or annotations.</summary>
        static void WriteNoMarkups(PrcBitStream pbs)
        {
            for (int i = 0; i < 4; i++)
            {
                pbs.WriteUnsigned(0);
            }
        }

        /// <summary>The globals: the colours and a style for each (with its alpha), and the line pattern the styles use.</summary>
        byte[] Globals()
        {
            PrcBitStream pbs = new PrcBitStream();
            pbs.WriteUnsigned(0);
            pbs.WriteUnsigned(TypeGlobals);
            WriteVersionBase(pbs, "");
            pbs.WriteUnsigned(0);
            pbs.WriteDouble(2000);
            pbs.WriteDouble(40);
            pbs.WriteString("");
            pbs.WriteUnsigned(0);
            pbs.WriteUnsigned((uint)m_Styles.Count);
            foreach (VMColor color in m_Styles)
            {
                pbs.WriteDouble(color.R);
                pbs.WriteDouble(color.G);
                pbs.WriteDouble(color.B);
            }
            pbs.WriteUnsigned(0);
            pbs.WriteUnsigned(0);
            pbs.WriteUnsigned(0);

            pbs.WriteUnsigned(1);
            pbs.WriteUnsigned(TypeLinePattern);
            WriteBase(pbs, "", true);
            pbs.WriteUnsigned(0);
            pbs.WriteDouble(0);
            pbs.WriteBit(false);

            pbs.WriteUnsigned((uint)m_Styles.Count);
            for (int i = 0; i < m_Styles.Count; i++)
            {
                pbs.WriteUnsigned(TypeStyle);
                WriteBase(pbs, "", true);
                pbs.WriteDouble(1);
                pbs.WriteBit(false);
                pbs.WriteUnsigned(1);
                pbs.WriteBit(false);
                // A colour is given by the index of its first component in the colour array.
                pbs.WriteUnsigned((uint)(3 * i + 1));
                bool transparent = m_Styles[i].A < 1;
                pbs.WriteBit(transparent);
                if (transparent)
                {
                    pbs.WriteByte((byte)Math.Round(Math.Max(0, m_Styles[i].A) * 255));
                }
                pbs.WriteBit(false);
                pbs.WriteBit(false);
                pbs.WriteBit(false);
            }
            pbs.WriteUnsigned(0);
            pbs.WriteUnsigned(0);
            pbs.WriteUnsigned(0);
            return pbs.ToZlib();
        }

        /// <summary>
        /// The tree: a part definition per part, holding one polyhedral model of its tessellation,
        /// then the occurrences with their sons, the root first.
        /// </summary>
        byte[] Tree()
        {
            PrcBitStream pbs = new PrcBitStream();
            pbs.WriteUnsigned(TypeTree);
            WriteBase(pbs, "", false);
            pbs.WriteUnsigned((uint)m_Parts.Count);
            for (int i = 0; i < m_Parts.Count; i++)
            {
                pbs.WriteUnsigned(TypePartDefinition);
                WriteBase(pbs, "", true);
                WriteGraphics(pbs, -1);
                foreach (double value in m_Parts[i].Min)
                {
                    pbs.WriteDouble(value);
                }
                foreach (double value in m_Parts[i].Max)
                {
                    pbs.WriteDouble(value);
                }
                pbs.WriteUnsigned(1);
                pbs.WriteUnsigned(TypePolyBrepModel);
                WriteBase(pbs, "", true);
                List<int> styles = m_Parts[i].Styles;
                WriteGraphics(pbs, styles.TrueForAll(s => s == styles[0]) ? styles[0] : -1);
                pbs.WriteUnsigned(0);
                pbs.WriteUnsigned((uint)i + 1);
                pbs.WriteBit(false);
                pbs.WriteUnsigned(0);
                WriteNoMarkups(pbs);
                pbs.WriteUnsigned(0);
                pbs.WriteUnsigned(0);
            }

            pbs.WriteUnsigned((uint)m_Occurrences.Count);
            foreach (Occurrence occurrence in m_Occurrences)
            {
                pbs.WriteUnsigned(TypeProductOccurrence);
                WriteBase(pbs, occurrence.Name, true, occurrence.Attributes);
                WriteGraphics(pbs, -1);
                pbs.WriteUnsigned((uint)(occurrence.Part + 1));
                pbs.WriteUnsigned(0);
                pbs.WriteUnsigned(0);
                pbs.WriteUnsigned((uint)occurrence.Sons.Count);
                occurrence.Sons.ForEach(son => pbs.WriteUnsigned((uint)son));
                pbs.WriteByte(0);
                pbs.WriteBit(true);
                pbs.WriteDouble(UnitInMillimetres);
                pbs.WriteByte(0);
                // Load status: loaded.
                pbs.WriteInteger(4);
                pbs.WriteBit(false);
                pbs.WriteUnsigned(0);
                WriteNoMarkups(pbs);
                pbs.WriteUnsigned(0);
                pbs.WriteBit(false);
                pbs.WriteUnsigned(0);
                pbs.WriteUnsigned(0);
                pbs.WriteUnsigned(0);
            }

            // The file structure's own data: the next free id and the root occurrence (index + 1).
            pbs.WriteUnsigned(TypeFileStructure);
            WriteBase(pbs, "", false);
            pbs.WriteUnsigned(m_NextId);
            pbs.WriteUnsigned(1);
            pbs.WriteUnsigned(0);
            return pbs.ToZlib();
        }

        /// <summary>
        /// The tessellations, one per part: its coordinates, its normals (or none, to be computed
        /// with a crease angle), the triangle corners and one face of triangles with a style for the
        /// whole face or one per triangle.
        /// </summary>
        byte[] Tessellations()
        {
            PrcBitStream pbs = new PrcBitStream();
            pbs.WriteUnsigned(TypeTessellation);
            WriteBase(pbs, "", false);
            pbs.WriteUnsigned((uint)m_Parts.Count);
            foreach (Part part in m_Parts)
            {
                pbs.WriteUnsigned(TypeTess3D);
                pbs.WriteBit(false);
                pbs.WriteUnsigned((uint)part.Points.Count);
                part.Points.ForEach(pbs.WriteDouble);
                pbs.WriteBit(false);
                pbs.WriteBit(false);
                pbs.WriteBit(part.Normals.Count == 0);
                if (part.Normals.Count == 0)
                {
                    pbs.WriteByte(0);
                    pbs.WriteDouble(25.8419);
                }
                pbs.WriteUnsigned((uint)part.Normals.Count);
                part.Normals.ForEach(pbs.WriteDouble);
                pbs.WriteUnsigned(0);
                pbs.WriteUnsigned((uint)part.Indices.Count);
                part.Indices.ForEach(pbs.WriteUnsigned);

                pbs.WriteUnsigned(1);
                pbs.WriteUnsigned(TypeTessFace);
                List<int> styles = part.Styles.TrueForAll(s => s == part.Styles[0]) ? part.Styles.GetRange(0, 1) : part.Styles;
                pbs.WriteUnsigned((uint)styles.Count);
                styles.ForEach(style => pbs.WriteUnsigned((uint)style + 1));
                pbs.WriteUnsigned(0);
                pbs.WriteUnsigned(0);
                // Used entities: triangles.
                pbs.WriteUnsigned(2);
                pbs.WriteUnsigned(0);
                pbs.WriteUnsigned(1);
                pbs.WriteUnsigned((uint)part.Styles.Count);
                pbs.WriteUnsigned(0);
                pbs.WriteBit(false);
                // Behaviour of the styles: shown.
                pbs.WriteUnsigned(1);
                pbs.WriteUnsigned(0);
            }
            pbs.WriteUnsigned(0);
            return pbs.ToZlib();
        }

        /// <summary>The geometry and extra geometry sections: no exact geometry, only tessellations.</summary>
        byte[] EmptySection(uint type)
        {
            PrcBitStream pbs = new PrcBitStream();
            pbs.WriteUnsigned(type);
            WriteBase(pbs, "", false);
            pbs.WriteUnsigned(0);
            pbs.WriteUnsigned(0);
            return pbs.ToZlib();
        }

        /// <summary>The model file: its unit and its one root occurrence, the first of the file structure.</summary>
        byte[] ModelFile(uint[] fileStructureId)
        {
            PrcBitStream pbs = new PrcBitStream();
            pbs.WriteUnsigned(0);
            pbs.WriteUnsigned(TypeModelFile);
            WriteVersionBase(pbs, m_Occurrences[0].Name);
            pbs.WriteBit(true);
            pbs.WriteDouble(UnitInMillimetres);
            pbs.WriteUnsigned(1);
            Array.ForEach(fileStructureId, pbs.WriteUnsigned);
            pbs.WriteUnsigned(1);
            pbs.WriteBit(true);
            pbs.WriteUnsigned(0);
            pbs.WriteUnsigned(0);
            return pbs.ToZlib();
        }
    }
}
