/*
 * Exports the active Navisworks document's geometry through a writer object that the caller
 * supplies. modelQuery checks the license, the settings dialog and the document file name, and
 * picks a unit scale. It then either hands off to a separate PDF export command or calls save.
 * save walks the current selection, or else the whole model, in enumeration order, and drops items
 * that the settings filter out as hidden, outside the section box or too small. Each remaining
 * item's COM fragments become VMPart faces, which go to the writer together with one shared
 * material list. Repeated instances, tracked by instance hash code, reuse the geometry already
 * generated for that hash and only refresh transforms and materials.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Windows.Media.Media3D;

using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.DocumentParts;
using Autodesk.Navisworks.Api.Interop.ComApi;
using Autodesk.Navisworks.Api.ComApi;
using VMModelContainer;
using System.Windows.Forms;
using ProductSettings;
using static CommonFiles.ProductInfocs;

namespace NavisworksTraversal
{
    public class ModelQuery
    {
        /// <summary>
        /// Scale handed to the writer or PDF command; the constructor sets it to 1 and modelQuery
        /// overwrites it only when the unit setting differs from resource text 1258 or the output
        /// is PDF.
        /// </summary>
        private double unitScale;
        /// <summary>
        /// Created in save only for PDF output and used only on PDF paths, so it stays null for
        /// other outputs.
        /// </summary>
        private PdfRelatedModelQuery pdfModelConvertor;

        /// <summary>
        /// Maps an item's InstanceHashCode to its number of instances, recorded only for geometry
        /// with more than one instance; the key is long but is filled from an int hash.
        /// </summary>
        private Dictionary<long, int> instanceCounts;

        /// <summary>
        /// Returns false without exporting when the license check fails, the settings dialog
        /// returns false or the document has no file name; otherwise returns the export result.
        /// </summary>
        public bool modelQuery(WriterFactory.WriterFactoryInterface iFactory)
        {
            // License Checker
            VWChecker.VWLicense license = VWChecker.VWLicense.License();
            if (!license.checkProductLicense())
            {
                return false;
            }

            if (!VMCommonUtils.VMCommonUtilsFunctions.showSettingDialogAtConvert())
                return false;

            if (string.IsNullOrEmpty(Autodesk.Navisworks.Api.Application.ActiveDocument.FileName))
            {
                MessageBox.Show(GetResourceText(1176));
                return false;
            }

            // In this flow save is bypassed entirely and the PDF command receives a
            // units-per-centimetre scale instead of the document-to-settings scale.
            if (ProductSettings.CommonSettings.getSettings.StadyConversionFlow)
            {
                if (ProductSettings.CommonSettings.getSettings.Unit != GetResourceText(1258))
                    unitScale = new UnitScaling.UnitScaleConverter().GetSettingsUnitsPerCentimeter();

                return new PdfExport.PdfExportCommand().Execute(iFactory, unitScale);
            }

            // The document-to-settings scale applies to non-PDF outputs; for PDF output the
            // following check replaces it with meters per document unit, so the first value is
            // discarded.
            if (ProductSettings.CommonSettings.getSettings.Unit != GetResourceText(1258))
                unitScale = new UnitScaling.UnitScaleConverter().GetDocumentToSettingsScale();

            // PDF Product name (Creator, VM, Viewer)
            if (iFactory.OutputType == ProductName.PDF)
                unitScale = new UnitScaling.UnitScaleConverter().GetMetersPerDocumentUnit();

            return save(iFactory);
        }

        //--------------------------------  NWD File  --------------------------------------
        private bool save(WriterFactory.WriterFactoryInterface o)
        {
            bool success;
            Autodesk.Navisworks.Api.Progress progress;

            // The converter must exist before the loop, because PDF output calls it for every
            // item, with or without geometry.
            if (o.OutputType == ProductName.PDF)
                pdfModelConvertor = new PdfRelatedModelQuery();

            // Every exit below, whether cancel, success or the catch block, ends this progress
            // before returning.
            progress = Autodesk.Navisworks.Api.Application.BeginProgress(GetResourceText(1292), o.m_ProgressMessage);

            try
            {
                int partNumber = 0;
                VWChecker.VWLicense license = VWChecker.VWLicense.License();
                bool isFullLicense = license.LicenseType == VWChecker.VWLicense.licenseType.Full;

                string fileName = Path.GetFileName(Autodesk.Navisworks.Api.Application.ActiveDocument.FileName);
                // The writer gets only the file name without its directory, plus the license flag,
                // product version and chosen scale.
                o.InitFilesAndData(o.FilePath, fileName, isFullLicense, license.ProductVersion, unitScale, 1);

                List<VMModelContainer.VMMaterial> allMaterials = new List<VMModelContainer.VMMaterial>();
                bool selectionOnly = false;
                bool hiddenSkipped = false;
                bool outsideSectionBox = false;

                ProductSettings.CommonSettings Settings = ProductSettings.CommonSettings.getSettings;
                Document document = Autodesk.Navisworks.Api.Application.ActiveDocument;

                // The box comes from a copy of the active viewpoint's clip planes; an all-zero Max
                // corner is later treated as no section box.
                BoundingBox3D sectionBox = document.ActiveView.CreateViewpointCopy().InternalClipPlanes.GetBox();
                BoundingBox3D modelBox = document.GetBoundingBox(false);
                // For example Detailing 10 gives 0.05, so items whose bounding box area is under
                // 5% of the whole model box's area are skipped; Detailing 0 disables the size
                // filter.
                double detailRatio = Settings.Detailing / 200f;
                double skipSurfaceArea = modelBox.SurfaceArea * detailRatio;
                // Starts at 1, so the first progress value is 1 / allPartsCount and the guard
                // below keeps the value within 1.
                long processedCount = 1L;

                ModelItemEnumerableCollection items;
                ModelItemCollection selectedItems = document.CurrentSelection.SelectedItems;
                // The selection is used only when its first item is not hidden; the walk then
                // covers the selected items and all their descendants.
                if (selectedItems.Count > 0 && !selectedItems[0].IsHidden)
                {
                    items = selectedItems.DescendantsAndSelf;
                    selectionOnly = true;
                }
                else
                {
                    items = document.Models.RootItemDescendantsAndSelf;
                }

                // The enumerator is advanced by hand in step with currentIndex, so a skipped
                // item's whole subtree can be stepped over by moving both forward.
                IEnumerator<ModelItem> itemEnumerator = items.GetEnumerator();
                long allPartsCount = items.Count();
                // writtenParts keeps the first part built for each instance key as a template;
                // fragmentOffsets counts how many of that key's shared fragments earlier instances
                // have used up.
                Dictionary<int, VMModelContainer.VMPart> writtenParts = new Dictionary<int, VMModelContainer.VMPart>();
                Dictionary<int, int> fragmentOffsets = new Dictionary<int, int>();
                instanceCounts.Clear();
                // Declared outside the loop and set only for instance items, so it always holds
                // the path of the latest instance item.
                Array instancePath = null;

                for (int currentIndex = 0; currentIndex < allPartsCount; currentIndex++)
                {
                    // A second license call, made once on the first item, can stop the export with
                    // false.
                    if (currentIndex == 0 && !license.clo())
                        return false;

                    itemEnumerator.MoveNext();
                    ModelItem item = itemEnumerator.Current;
                    int descendantCount;

                    // Skips the item and its subtree, which assumes the descendants directly
                    // follow the item in enumeration. For example, 3 descendants add 3 to
                    // currentIndex and make 3 extra MoveNext calls, so the next pass reads the
                    // item after the subtree.
                    if (item.IsHidden && Settings.SkipHiddenEntities)
                    {
                        // These flags hold for the rest of the export; they later force per-path
                        // fragment matching and are passed to SaveFile.
                        hiddenSkipped = true;
                        descendantCount = item.Descendants.Count();
                        currentIndex += descendantCount;
                        for (int k = 0; k < descendantCount; k++)
                            itemEnumerator.MoveNext();
                        processedCount += descendantCount;
                        continue;
                    }

                    bool partialInSectionBox = false;
                    if (Settings.SectionBox)
                    {
                        // Only a non-zero Max corner counts as an active section box.
                        if (sectionBox.Max.X != 0d || sectionBox.Max.Y != 0d || sectionBox.Max.Z != 0d)
                        {
                            if (!sectionBox.Intersects(item.BoundingBox()))
                            {
                                outsideSectionBox = true;
                                descendantCount = item.Descendants.Count();
                                currentIndex += descendantCount;
                                for (int k = 0; k < descendantCount; k++)
                                    itemEnumerator.MoveNext();
                                processedCount += descendantCount;
                                continue;
                            }

                            // Items that cross the box edge are kept but flagged, so the face
                            // collector clips their primitives against the box.
                            if (!sectionBox.Contains(item.BoundingBox()))
                                partialInSectionBox = true;
                        }
                    }

                    // Cancel is checked before any writing for this item, and the writer's files
                    // are closed before returning false.
                    if (progress.IsCanceled)
                    {
                        Autodesk.Navisworks.Api.Application.EndProgress();
                        MessageBox.Show(GetResourceText(1316), GetResourceText(1354));
                        o.CloseOpenFiles();
                        return false;
                    }

                    // Also acts as the cut-off for property rows: without a full license, rows are
                    // written only while under 20% of the items have been processed, for example
                    // the first 199 of 1000.
                    double progressValue = (double)processedCount / (double)allPartsCount;
                    if (progressValue <= 1d)
                        progress.Update(progressValue);
                    processedCount++;

                    // PDF Product name (Creator, VM, Viewer)
                    if (o.OutputType == ProductName.PDF)
                        pdfModelConvertor.PDFCreateTreeNode(item, o, detailRatio, skipSurfaceArea);

                    // Items without geometry stop here, after the PDF tree node has been created
                    // for them.
                    if (!item.HasGeometry)
                        continue;

                    // The first item seen with a given hash queries Instances; later items with
                    // that hash read the cached count and are always treated as instances.
                    int instanceCount = 1;
                    bool isInstance = false;
                    int instanceKey = item.InstanceHashCode;
                    if (instanceCounts.ContainsKey(instanceKey))
                    {
                        instanceCount = instanceCounts[instanceKey];
                        isInstance = true;
                    }
                    else
                    {
                        instanceCount = item.Instances.Count();
                        if (instanceCount > 1)
                        {
                            isInstance = true;
                            instanceCounts.Add(instanceKey, instanceCount);
                            fragmentOffsets.Add(instanceKey, 0);
                        }
                    }

                    // The size filter runs after instance registration, so a small first instance
                    // still records its count and its offset slot.
                    if (detailRatio != 0d && item.BoundingBox().SurfaceArea < skipSurfaceArea)
                        continue;

                    if (progress.IsCanceled)
                    {
                        Autodesk.Navisworks.Api.Application.EndProgress();
                        MessageBox.Show(GetResourceText(1316), GetResourceText(1354));
                        o.CloseOpenFiles();
                        return false;
                    }

                    // partNumber counts only items that pass every filter; Creator output appends
                    // resource text 1372 and this number to the name.
                    partNumber++;
                    string partName = ComInteropHelper.GetItemName(item);
                    if (o.OutputType == ProductName.Creator)
                        partName = partName + GetResourceText(1372) + partNumber;

                    string groupName = "";
                    string revitElementId = "";
                    bool propertyWritten = false;

                    // groupName is taken from the item GUID, falling back to the parent's element
                    // id. A value is split on ':' and element [1] is used: an element id "a:123:x"
                    // gives "123", while layer and material keep everything after the first colon.
                    // A value with no colon throws, which ends the export through the catch block.
                    if (Settings.PropCSVExport && (isFullLicense || progressValue < 0.2))
                    {
                        propertyWritten = true;
                        string layerName = "";
                        string materialName = "";

                        groupName = ComInteropHelper.GetItemGuid(item);
                        if (groupName == "")
                        {
                            DataProperty elementIdProperty = item.Parent.PropertyCategories.FindPropertyByName(PropertyCategoryNames.RevitElementId, DataPropertyNames.RevitElementIdValue);
                            if (elementIdProperty != null)
                                revitElementId = elementIdProperty.Value.ToString().Split(new char[] { ':' })[1];
                        }

                        DataProperty layerProperty = item.Parent.PropertyCategories.FindPropertyByName(PropertyCategoryNames.Item, DataPropertyNames.ItemLayer);
                        if (layerProperty != null)
                            layerName = layerProperty.Value.ToString().Split(new char[] { ':' }, 2)[1];

                        DataProperty materialProperty = item.Parent.PropertyCategories.FindPropertyByName(PropertyCategoryNames.Item, DataPropertyNames.ItemMaterial);
                        if (materialProperty != null)
                            materialName = materialProperty.Value.ToString().Split(new char[] { ':' }, 2)[1];

                        string propertyLine = string.Format(GetResourceText(1378), partNumber, partName, item.ClassDisplayName, groupName, revitElementId, layerName, materialName);
                        if (o.WritePropertyCSV(propertyLine) == -1)
                            MessageBox.Show(GetResourceText(1438));
                    }

                    // When property rows were written, the GUID and element id read there are
                    // reused instead of being queried again; a non-empty result replaces the part
                    // name.
                    if (Settings.IsGuidAsGroupName)
                    {
                        if (propertyWritten)
                        {
                            if (revitElementId != "")
                                groupName = revitElementId;
                        }
                        else
                        {
                            groupName = ComInteropHelper.GetItemGuid(item);
                            if (groupName == "")
                            {
                                DataProperty elementIdProperty = item.Parent.PropertyCategories.FindPropertyByName(PropertyCategoryNames.RevitElementId, DataPropertyNames.RevitElementIdValue);
                                if (elementIdProperty != null)
                                    groupName = elementIdProperty.Value.ToString().Split(new char[] { ':' })[1];
                            }
                        }

                        if (groupName != "")
                            partName = groupName;
                    }

                    InwOaPath oPath = ComApiBridge.ToInwOaPath(item);
                    VMModelContainer.VMPart selectPart = new VMModelContainer.VMPart(partName);

                    if (Settings.PropertyToPDF && o.OutputType == ProductName.PDF)
                        pdfModelConvertor.PDFProperties(item, ref selectPart);

                    if (isInstance)
                        instancePath = (Array)oPath.ArrayData;

                    bool isNewPart = true;
                    // A later instance of an already built part copies the stored part, takes the
                    // new name and, with isNewPart false, only rewrites transforms and materials
                    // on the existing faces.
                    if (isInstance && writtenParts.ContainsKey(instanceKey))
                    {
                        selectPart = new VMModelContainer.VMPart(writtenParts[instanceKey]);
                        selectPart.partName = partName;
                        isNewPart = false;
                    }

                    int faceIndex = 0;
                    int fragmentCount = oPath.Fragments().Count;
                    IEnumerator fragmentEnumerator = oPath.Fragments().GetEnumerator();
                    bool offsetApplied = false;
                    // When the walk was filtered, the instanceCount of 1 makes every fragment get
                    // visited, and each one is matched against this item's path instead of being
                    // located by offset.
                    bool filtered = selectionOnly || hiddenSkipped || outsideSectionBox;

                    if (filtered)
                        instanceCount = 1;

                    // The fragments of all instances come back together and each item takes its
                    // share. For example, 12 fragments over 3 instances gives 4 per item; the
                    // second item skips the first 4 through its offset, and the stored offset
                    // becomes 8.
                    for (int i = 0; i < fragmentCount / instanceCount; i++)
                    {
                        fragmentEnumerator.MoveNext();
                        InwOaFragment3 fragment = (InwOaFragment3)fragmentEnumerator.Current;

                        if (isInstance)
                        {
                            if (filtered)
                            {
                                // A fragment is kept only when its path array has the same bounds
                                // and the same values as this item's path.
                                bool samePath = true;
                                Array fragmentPath = (Array)fragment.path.ArrayData;
                                if (fragmentPath.GetLength(0) != instancePath.GetLength(0)
                                    || fragmentPath.GetLowerBound(0) != instancePath.GetLowerBound(0)
                                    || fragmentPath.GetUpperBound(0) != instancePath.GetUpperBound(0))
                                {
                                    samePath = false;
                                }
                                else
                                {
                                    for (int p = fragmentPath.GetLowerBound(0); p <= fragmentPath.GetLength(0); p++)
                                    {
                                        if ((int)fragmentPath.GetValue(p) != (int)instancePath.GetValue(p))
                                        {
                                            samePath = false;
                                            break;
                                        }
                                    }
                                }

                                if (!samePath)
                                    continue;
                            }
                            else if (!offsetApplied)
                            {
                                offsetApplied = true;
                                int offset = fragmentOffsets[instanceKey];
                                // After the first MoveNext the enumerator sits at index 0, so
                                // advancing it by the offset lands on this instance's first
                                // fragment.
                                for (int k = 0; k < offset; k++)
                                    fragmentEnumerator.MoveNext();
                                // A non-zero offset means an earlier instance already generated
                                // the faces, so this one only updates them.
                                if (offset != 0)
                                    isNewPart = false;
                                fragmentOffsets[instanceKey] = offset + fragmentCount / instanceCount;
                                fragment = (InwOaFragment3)fragmentEnumerator.Current;
                            }
                        }

                        Matrix3D matrix = ComInteropHelper.ToMatrix3D((Array)fragment.GetLocalToWorldMatrix().Matrix);

                        // Materials are deduplicated with Contains, which depends on VMMaterial
                        // equality; faces keep an index into this list, and the list is written
                        // once after the loop.
                        VMModelContainer.VMMaterial faceMaterial = ComInteropHelper.ToMaterial((Array)fragment.Appearance);
                        if (false == allMaterials.Contains(faceMaterial))
                        {
                            allMaterials.Add(faceMaterial);
                        }

                        if (isNewPart)
                        {
                            VMModelContainer.VMFace face = new VMModelContainer.VMFace();
                            // The collector receives triangles with normals and texture
                            // coordinates in world space through the matrix; when the item is
                            // flagged as partial, it clips them against the section box.
                            PrimitiveFaceCollector collector = new PrimitiveFaceCollector(partialInSectionBox, matrix, sectionBox);
                            fragment.GenerateSimplePrimitives(nwEVertexProperty.eNORMAL | nwEVertexProperty.eTEX_COORD, collector);

                            if (collector.Facedata.vertices.Count != 0)
                            {
                                face.vertices.AddRange(collector.Facedata.vertices);
                                // Normals are copied only when the Normals setting is on, so
                                // face.normals may stay empty while vertices are filled.
                                if (Settings.Normals)
                                    face.normals.AddRange(collector.Facedata.normals);
                            }

                            face.Transformation = matrix;
                            face.materialIndex = allMaterials.IndexOf(faceMaterial);
                            face.faceMaterial = faceMaterial;
                            selectPart.AddFace(face, false);
                        }
                        else
                        {
                            // faceIndex walks the template's faces in fragment order, which
                            // assumes this instance yields the same number and order of fragments
                            // as the template.
                            selectPart.faceList[faceIndex].Transformation = matrix;
                            selectPart.faceList[faceIndex].materialIndex = allMaterials.IndexOf(faceMaterial);
                            selectPart.faceList[faceIndex].faceMaterial = faceMaterial;
                            faceIndex++;
                        }
                    }

                    // Parts that produced no faces are not written, yet a new instance part is
                    // still stored below as a template.
                    if (selectPart.faceList.Count > 0)
                        o.WritePartToFile(ref selectPart);

                    if (isInstance && isNewPart)
                        writtenParts.Add(instanceKey, selectPart);
                }

                // After the walk, PDF output closes its open tree nodes, and the material list is
                // written once for all parts.
                if (o.OutputType == ProductName.PDF)
                    pdfModelConvertor.PrcCloseOpenNodes(o);

                o.WriteMaterial(allMaterials);

                if (o.OutputType == ProductName.PDF || o.OutputType == ProductName.Viewer)
                {
                    // For PDF and Viewer output, the bounds passed to SaveFile come from a
                    // SaveContext extended with a new BoundingBox, together with the selection and
                    // section box flags.
                    SaveContext saveContext = new SaveContext();
                    saveContext.Extend(new VMModelContainer.BoundingBox());
                    o.SaveFile(selectionOnly, outsideSectionBox, saveContext.Bounds);
                }

                o.CloseOpenFiles();

                Autodesk.Navisworks.Api.Application.EndProgress();

                // For PDF output the user can choose to open the saved file; other outputs only
                // show the save message.
                if (o.OutputType == ProductName.PDF)
                {
                    if (DialogResult.Yes == MessageBox.Show(o.m_SaveMessage, o.m_SaveMessageCaption, MessageBoxButtons.YesNo))
                        o.OpenFile();
                }
                else
                {
                    MessageBox.Show(o.m_SaveMessage, o.m_SaveMessageCaption);
                }

                success = true;
            }
            catch (Exception ex)
            {
                // Any failure ends progress, reports the message and closes the output files. It
                // returns false instead of throwing to the caller.
                MessageBox.Show(GetResourceText(1516) + ex.Message + GetResourceText(1566), GetResourceText(1658));
                Autodesk.Navisworks.Api.Application.EndProgress();
                o.CloseOpenFiles();
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Looks up interface text by numeric id, which keeps every message and format string in
        /// the resource table.
        /// </summary>
        private static string GetResourceText(int id)
        {
            return StringResources.ResourceLookup.GetString(id);
        }

        public ModelQuery()
        { 
            unitScale = 1d;
            // Instance counts live on this object; each export empties them before its walk.
            instanceCounts = new Dictionary<long, int>();
        }
    }

}
