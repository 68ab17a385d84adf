/*
 * Exports the open Navisworks document's geometry through a WriterFactoryInterface writer. It
 * either hands the whole job to a PdfExportRunner or walks the model items itself. modelQuery
 * checks the license, the settings step and that a file is open, fixes the unit scale in
 * m_unitScale, then calls the runner or save. save enumerates the selection or the whole model,
 * skips hidden, clipped-away and small items, writes optional property CSV rows, and turns each
 * item's COM fragments into VMPart faces, reusing one part's faces for items that share an
 * InstanceHashCode. The static helpers at the end each cast their object arguments and forward to
 * one API member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Autodesk.Navisworks.Api.Interop.ComApi;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.ComApi;
using WriterFactory;
using ProductSettings;
using CommonFiles;
using VMModelContainer;
using VWChecker;

namespace NavisworksTraversal
{
    /// <summary>
    ///     Class to query the data of the file.
    /// </summary>
    public class ModelQuery
    {
        /// <summary>
        /// Scale handed to the writer or the runner. It starts at 1 and is changed only by
        /// modelQuery, where the 3D PDF output type overrides whatever the Unit setting chose.
        /// </summary>
        private double m_unitScale;
        /// <summary>
        /// Created by save only for the 3D PDF output type; every later use in save sits behind the
        /// same output-type check, so other outputs never touch it while it is null.
        /// </summary>
        private PdfRelatedModelQuery m_pdfRelatedModelQueryObject;

        /// <summary>
        /// Maps an InstanceHashCode to its instance count and holds only hashes with more than one
        /// instance, so each shared geometry's Instances collection is counted once per save.
        /// </summary>
        private Dictionary<long, int> instanceCounts;

        /// <summary>
        /// A unit scale of 1 means no conversion until modelQuery picks another value.
        /// </summary>
        public ModelQuery()
        {
            m_unitScale = 1d;
            instanceCounts = new Dictionary<long, int>();
        }

        /// <summary>
        /// Returns false without exporting when the product license check fails, when the
        /// convert-settings step returns false, or when no file is open (the last case also shows a
        /// message). Otherwise it picks the unit scale and returns the result of the runner or of
        /// save.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool modelQuery(WriterFactoryInterface factory)
        {
            if (!CheckProductLicense(GetLicense()))
            {
                return false;
            }

            if (!ShouldShowConvertSettings())
            {
                return false;
            }

            if (string.IsNullOrEmpty(Autodesk.Navisworks.Api.Application.ActiveDocument.FileName))
            {
                System.Windows.Forms.MessageBox.Show("Please open a document before trying to export to PDF");
                return false;
            }

            // With the StadyConversionFlow setting the runner does the whole export and save is
            // never reached; the scale here is settings units per centimetre rather than the
            // document-to-settings scale used further down.
            if (GetStadyConversionFlow(GetCommonSettings()))
            {
                // The Unit setting is held as a string; any value other than "true", null
                // included, changes the scale, while "true" leaves m_unitScale as it is.
                if (IsNotEqualString(GetSettingsUnit(GetCommonSettings()), "true"))
                {
                    m_unitScale = GetSettingsUnitsPerCentimeter(new Measurement.UnitConverter());
                }

                return RunExportWriter(new Export.PdfExportRunner(), factory, m_unitScale);
            }

            if (IsNotEqualString(GetSettingsUnit(GetCommonSettings()), "true"))
            {
                m_unitScale = GetDocumentToSettingsScale(new Measurement.UnitConverter());
            }

            // This assignment runs after the Unit check, so for 3D PDF output meters per document
            // unit always replaces the document-to-settings scale.
            if (factory.OutputType == ProductInfocs.ProductName._3DPDF_Converter)
            {
                m_unitScale = GetMetersPerDocumentUnit(new Measurement.UnitConverter());
            }

            return save(factory);
        }

        /// <summary>
        /// Walks the model and feeds each item with geometry to the writer, returning true only
        /// after parts and materials are written, the file is saved for 3D PDF and AR/VR, and files
        /// are closed. InitFilesAndData must run before any WritePartToFile or WritePropertyCSV
        /// call. WriteMaterial runs after all parts because each face's materialIndex points into
        /// the list written then.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool save(WriterFactoryInterface factory)
        {
            bool result = false;

            Autodesk.Navisworks.Api.Progress progressBar;

            // The invariant culture is read-only, so its number format can only be changed on a
            // clone; setting NumberDecimalSeparator on the shared instance would throw.
            System.Globalization.CultureInfo culture = (System.Globalization.CultureInfo)CloneCulture(GetInvariantCulture());
            SetNumberDecimalSeparator(GetNumberFormat(culture), GetLocalizedString(1286));

            if (GetOutputType(factory) == ProductInfocs.ProductName._3DPDF_Converter)
            {
                m_pdfRelatedModelQueryObject = new PdfRelatedModelQuery();
            }

            // The progress bar is opened before the try block so that the catch block can end it.
            progressBar = (Autodesk.Navisworks.Api.Progress)BeginProgress("Starting to Save", factory.m_ProgressMessage);

            try
            {
                int itemNumber = 0;
                bool fullLicense = false;

                // fullLicense, together with the progress fraction, decides whether property CSV
                // rows are written for an item.
                if (GetLicenseType(GetLicense()) == (VWLicense.licenseType)2)
                {
                    fullLicense = true;
                }

                string fileName = (string)GetFileNameOnly(GetDocumentFileName(GetActiveDocument()));
                // The writer gets the output path, the document's bare file name, the license flag
                // and version, the unit scale and a starting global vertex count of 1.
                InitFilesAndData(factory, GetWriterFilePath(factory), fileName, fullLicense, GetProductVersion(GetLicense()), m_unitScale, 1);

                List<VMMaterial> materialList = new List<VMMaterial>();

                bool selectionOnly = false;
                bool hiddenSkipped = false;
                bool clippedSkipped = false;

                // The clip box comes from a copy of the active view's viewpoint; a box whose Max
                // is (0, 0, 0) is treated below as having no section box.
                BoundingBox3D clipBox = (BoundingBox3D)GetClipBox(GetInternalClipPlanes(CreateViewpointCopy(GetActiveView(GetActiveDocument()))));

                object documentBox = GetDocumentBoundingBox(GetActiveDocument(), false);
                // Detailing is divided by 200 and multiplied by the document box's surface area.
                // For example, Detailing 10 gives 0.05, and with a document area of 2000, items
                // whose box area is under 100 are dropped. Detailing 0 turns the size filter off.
                double detailingLevel = GetDetailing(GetCommonSettings()) / 200f;
                double skipSurfaceArea = GetSurfaceArea(documentBox) * detailingLevel;

                // Starting at 1 makes the first reported fraction 1/itemCount rather than 0.
                long processedCount = 1;

                ModelItemEnumerableCollection items;

                // The selection is exported only when it is non-empty and its first item is
                // visible; a hidden first selected item sends the export back to the whole model.
                if (GetItemCount(GetSelectedItems(GetCurrentSelection(GetActiveDocument()))) > 0
                    && !IsItemHidden(GetItemAt(GetSelectedItems(GetCurrentSelection(GetActiveDocument())), 0)))
                {
                    items = (ModelItemEnumerableCollection)GetDescendantsAndSelf(GetSelectedItems(GetCurrentSelection(GetActiveDocument())));
                    selectionOnly = true;
                }
                else
                {
                    items = (ModelItemEnumerableCollection)GetRootItemDescendantsAndSelf(GetModels(GetActiveDocument()));
                }

                IEnumerator<ModelItem> enumerator = items.GetEnumerator();
                // Count walks the collection a second time; the loop below is bounded by this
                // count and ignores MoveNext's return value.
                long itemCount = System.Linq.Enumerable.Count<ModelItem>(items);

                ModelItem item;
                Dictionary<int, VMPart> partList = new Dictionary<int, VMPart>();
                Dictionary<int, int> fragmentOffsets = new Dictionary<int, int>();
                instanceCounts.Clear();
                Array itemPathData = null;
                int index = 0;
                double progressDouble = 0;

                while (index < itemCount)
                {
                    // The online license check runs once, before the first item, and a failure
                    // ends the export with false.
                    if (index == 0 && !IsLicenseClosed(GetLicense()))
                    {
                        return false;
                    }

                    MoveToNext(enumerator);
                    item = enumerator.Current;

                    // Skipping a hidden item also skips its whole subtree, which relies on an
                    // item's descendants following it directly in the enumeration. For example, a
                    // hidden item at index 5 with 3 descendants advances the enumerator 3 more
                    // times and index to 9, so the next MoveNext lands on the first item after the
                    // subtree.
                    if (IsItemHidden(item) && GetSkipHiddenEntities(GetCommonSettings()))
                    {
                        // Setting hiddenSkipped, like selectionOnly and clippedSkipped, switches
                        // the fragment loop below from slicing fragments by instance count to
                        // matching them by path.
                        hiddenSkipped = true;

                        int descendantCount = System.Linq.Enumerable.Count<ModelItem>((IEnumerable<ModelItem>)GetDescendants(item));
                        index += descendantCount;
                        for (int skip = 0; skip < descendantCount; skip++)
                        {
                            MoveToNext(enumerator);
                        }
                        processedCount += descendantCount;
                        index++;
                        continue;
                    }

                    bool partiallyClipped = false;

                    // With the SectionBox setting on and a non-zero box Max, an item whose box
                    // misses the clip box is skipped together with its subtree, as hidden items
                    // are. An item that only overlaps the box is marked partiallyClipped, a flag
                    // later passed to the SectionPrimitiveCollector along with the box.
                    if (GetSectionBox(GetCommonSettings()))
                    {
                        if (GetPointX(GetBoxMax(clipBox)) != 0d || GetPointY(GetBoxMax(clipBox)) != 0d || GetPointZ(GetBoxMax(clipBox)) != 0d)
                        {
                            if (!BoxIntersects(clipBox, GetItemBoundingBox(item)))
                            {
                                clippedSkipped = true;

                                int descendantCount = System.Linq.Enumerable.Count<ModelItem>((IEnumerable<ModelItem>)GetDescendants(item));
                                index += descendantCount;
                                for (int skip = 0; skip < descendantCount; skip++)
                                {
                                    MoveToNext(enumerator);
                                }
                                processedCount += descendantCount;
                                index++;
                                continue;
                            }

                            if (!BoxContains(clipBox, GetItemBoundingBox(item)))
                            {
                                partiallyClipped = true;
                            }
                        }
                    }

                    // Cancelling here, or at the later cancel check, closes the open files.
                    if (IsProgressCanceled(progressBar))
                    {
                        EndProgress();
                        ShowMessageBox(GetLocalizedString(1316), GetLocalizedString(1354));
                        CloseOpenFiles(factory);
                        return false;
                    }

                    // The Update call is guarded so that a fraction above 1 is never reported.
                    progressDouble = (double)processedCount / (double)itemCount;
                    if (progressDouble <= 1d)
                    {
                        UpdateProgress(progressBar, progressDouble);
                    }

                    processedCount++;

                    // For 3D PDF output every item that gets this far becomes a tree node,
                    // including items without geometry and those later dropped by the size filter.
                    if (GetOutputType(factory) == ProductInfocs.ProductName._3DPDF_Converter)
                    {
                        CreateTreeNode(m_pdfRelatedModelQueryObject, item, factory, detailingLevel, skipSurfaceArea);
                    }

                    // Items without geometry still advance index but produce no part.
                    if (!HasGeometry(item))
                    {
                        index++;
                        continue;
                    }

                    // Items sharing geometry share an InstanceHashCode; isInstanced becomes true
                    // only when that geometry has more than one instance.
                    int instanceHash = GetInstanceHashCode(item);
                    int instanceCount = 1;
                    bool isInstanced = false;

                    // instanceCounts lives for the whole ModelQuery but is emptied at the start
                    // of each save, as fragmentOffsets and partList are new, so a hash found here
                    // always has its fragmentOffsets entry below.
                    if (instanceCounts.ContainsKey(instanceHash))
                    {
                        instanceCount = instanceCounts[instanceHash];
                        isInstanced = true;
                    }
                    else
                    {
                        // On the first sight of a hash its instances are counted once. A count of
                        // 1 leaves the item uninstanced and stores nothing; a larger count also
                        // starts that hash's fragment offset at 0.
                        instanceCount = System.Linq.Enumerable.Count<ModelItem>((IEnumerable<ModelItem>)GetInstances(item));
                        if (instanceCount > 1)
                        {
                            isInstanced = true;
                            instanceCounts.Add(instanceHash, instanceCount);
                            fragmentOffsets.Add(instanceHash, 0);
                        }
                    }

                    // The instance bookkeeping above still runs for items dropped here, so a small
                    // item's hash is recorded even though it writes no part.
                    if (detailingLevel != 0d && GetSurfaceArea(GetItemBoundingBox(item)) < skipSurfaceArea)
                    {
                        index++;
                        continue;
                    }

                    if (IsProgressCanceled(progressBar))
                    {
                        EndProgress();
                        ShowMessageBox(GetLocalizedString(1316), GetLocalizedString(1354));
                        CloseOpenFiles(factory);
                        return false;
                    }

                    // itemNumber counts only items that pass every filter, so OBJ part names and
                    // CSV rows are numbered without gaps.
                    itemNumber++;

                    string partName = (string)GetItemText(item);
                    if (GetOutputType(factory) == ProductInfocs.ProductName.OBJ_Converter)
                    {
                        // For OBJ output the item number is appended after a localized string,
                        // keeping part names distinct even when item keys repeat.
                        partName = (string)ConcatThreeStrings(partName, GetLocalizedString(1372), itemNumber);
                    }

                    string groupName = "";
                    string elementId = "";
                    bool exportProperties = false;

                    // Without a full license, properties are exported only while the progress
                    // fraction is below 0.2: with 1000 items, roughly the first 200 processed
                    // items get CSV rows.
                    if (GetPropCsvExport(GetCommonSettings()) && (fullLicense || progressDouble < 0.2))
                    {
                        exportProperties = true;

                        string layerName = "";
                        string materialName = "";

                        // groupName starts as the instance GUID text; only when that is empty is
                        // the element id read from the parent item's properties.
                        groupName = (string)GetItemGuid(item);
                        if (StringEquals(groupName, ""))
                        {
                            DataProperty elementIdProperty = (DataProperty)FindPropertyByName(GetPropertyCategories(GetParentItem(item)), GetRevitElementIdCategory(), GetRevitElementIdValueName());
                            if (NativeHandleNotEquals(elementIdProperty, null))
                            {
                                // Splitting with a limit of 2 keeps everything after the first ':'
                                // in element 1, so a value of "x:a:b" yields "a:b".
                                elementId = (string)((object[])SplitString(GetDataPropertyValue(elementIdProperty).ToString(), new char[] { ':' }))[1];
                            }
                        }

                        // Layer and material are read from the parent item's Item category, each
                        // cut down to the text after the first ':'.
                        DataProperty layerProperty = (DataProperty)FindPropertyByName(GetPropertyCategories(GetParentItem(item)), GetItemCategoryName(), GetItemLayerName());
                        if (NativeHandleNotEquals(layerProperty, null))
                        {
                            layerName = (string)((object[])SplitString(GetDataPropertyValue(layerProperty).ToString(), new char[] { ':' }))[1];
                        }

                        DataProperty materialProperty = (DataProperty)FindPropertyByName(GetPropertyCategories(GetParentItem(item)), GetItemCategoryName(), GetItemMaterialName());
                        if (NativeHandleNotEquals(materialProperty, null))
                        {
                            materialName = (string)((object[])SplitString(GetDataPropertyValue(materialProperty).ToString(), new char[] { ':' }))[1];
                        }

                        // Seven fields go into the localized row template in this order: item
                        // number, part name, class display name, GUID, element id, layer,
                        // material.
                        string csvLine = (string)FormatString(GetLocalizedString(1378), new object[] { itemNumber, partName, GetClassDisplayName(item), groupName, elementId, layerName, materialName });

                        // A -1 from the writer only shows a message; the export carries on.
                        if (WritePropertyCsv(factory, csvLine) == -1)
                        {
                            ShowMessage(GetLocalizedString(1438));
                        }
                    }

                    // When GUIDs name groups, the part name becomes the GUID, or the element id
                    // when the item has no GUID, and it stays unchanged when both are empty. In
                    // the export branch those values were already read, so only the element id
                    // fallback applies; otherwise they are read again here.
                    if (IsGuidAsGroupName(GetCommonSettings()))
                    {
                        if (exportProperties)
                        {
                            if (IsNotEqualString(elementId, ""))
                            {
                                groupName = elementId;
                            }
                        }
                        else
                        {
                            groupName = (string)GetItemGuid(item);
                            if (StringEquals(groupName, ""))
                            {
                                DataProperty elementIdProperty = (DataProperty)FindPropertyByName(GetPropertyCategories(GetParentItem(item)), GetRevitElementIdCategory(), GetRevitElementIdValueName());
                                if (NativeHandleNotEquals(elementIdProperty, null))
                                {
                                    groupName = (string)((object[])SplitString(GetDataPropertyValue(elementIdProperty).ToString(), new char[] { ':' }))[1];
                                }
                            }
                        }

                        if (IsNotEqualString(groupName, ""))
                        {
                            partName = groupName;
                        }
                    }

                    // The COM path gives access to the item's fragments, each with its own
                    // transform and appearance.
                    InwOaPath itemPath = (InwOaPath)ToInwOaPath(item);
                    VMPart part = new VMPart(partName);

                    if (GetPropertyToPdf(GetCommonSettings()) && GetOutputType(factory) == ProductInfocs.ProductName._3DPDF_Converter)
                    {
                        m_pdfRelatedModelQueryObject.PDFProperties(item, ref part);
                    }

                    if (isInstanced)
                    {
                        // The item's path array is kept for instanced items so that, in
                        // path-matching mode, each fragment's path can be compared with it.
                        itemPathData = (Array)itemPath.ArrayData;
                    }

                    bool createFaces = true;

                    // A later instance of stored geometry starts from a VMPart built from the
                    // first instance's part, keeps its faces and takes only a new name; the
                    // fragment loop then updates each face's transform and material in place.
                    if (isInstanced && partList.ContainsKey(instanceHash))
                    {
                        part = new VMPart(partList[instanceHash]);
                        part.partName = partName;
                        createFaces = false;
                    }

                    int faceIndex = 0;
                    int fragmentTotal = GetFragmentCount(itemPath.Fragments());
                    IEnumerator fragmentEnumerator = itemPath.Fragments().GetEnumerator();
                    bool fragmentsPositioned = false;

                    // After a partial traversal the instance count is forced to 1, so the loop
                    // walks every fragment of the path and keeps only those whose path equals the
                    // item's own.
                    if (selectionOnly | hiddenSkipped | clippedSkipped)
                    {
                        instanceCount = 1;
                    }

                    // In full traversal the loop assumes the path's fragments cover all instances
                    // in consecutive runs of fragmentTotal / instanceCount. For example, 12
                    // fragments and 3 instances give 4 per instance: the first instance seen reads
                    // fragments 0-3, the next skips 4 and reads 4-7, and the third skips 8.
                    for (int fragmentIndex = 0; fragmentIndex < fragmentTotal / instanceCount; fragmentIndex++)
                    {
                        MoveToNext(fragmentEnumerator);
                        InwOaFragment3 fragment = (InwOaFragment3)GetCurrentEnumeratorItem(fragmentEnumerator);

                        if (isInstanced)
                        {
                            if (selectionOnly | hiddenSkipped | clippedSkipped)
                            {
                                Array fragmentPathData = (Array)fragment.path.ArrayData;
                                bool samePath = true;

                                // Lengths and bounds are compared first so that arrays of a
                                // different shape are rejected before any element is read.
                                if (GetArrayLength(fragmentPathData, 0) != GetArrayLength(itemPathData, 0)
                                    || GetArrayLowerBound(fragmentPathData, 0) != GetArrayLowerBound(itemPathData, 0)
                                    || GetArrayUpperBound(fragmentPathData, 0) != GetArrayUpperBound(itemPathData, 0))
                                {
                                    samePath = false;
                                }
                                else
                                {
                                    for (int arrayIndex = GetArrayLowerBound(fragmentPathData, 0); arrayIndex <= GetArrayLength(fragmentPathData, 0); arrayIndex++)
                                    {
                                        if ((int)GetArrayValue(fragmentPathData, arrayIndex) != (int)GetArrayValue(itemPathData, arrayIndex))
                                        {
                                            samePath = false;
                                            break;
                                        }
                                    }
                                }

                                if (!samePath)
                                {
                                    // A fragment of another instance is passed over without a
                                    // face, which also leaves faceIndex unchanged.
                                    continue;
                                }
                            }
                            else if (!fragmentsPositioned)
                            {
                                // The offset is applied once per item, on its first fragment. The
                                // enumerator is advanced past the earlier instances' fragments,
                                // and the stored offset grows by one instance's share for the next
                                // item with this hash.
                                fragmentsPositioned = true;

                                int fragmentOffset = fragmentOffsets[instanceHash];
                                for (int skip = 0; skip < fragmentOffset; skip++)
                                {
                                    MoveToNext(fragmentEnumerator);
                                }

                                if (fragmentOffset != 0)
                                {
                                    // A non-zero offset means an earlier instance with this hash
                                    // was already processed, so faces are not built again.
                                    createFaces = false;
                                }

                                fragmentOffset += fragmentTotal / instanceCount;
                                fragmentOffsets[instanceHash] = fragmentOffset;
                                fragment = (InwOaFragment3)GetCurrentEnumeratorItem(fragmentEnumerator);
                            }
                        }

                        GetComBridgeState();
                        _ = (InwOaPath3)fragment.path;
                        // The fragment's local-to-world matrix is passed to the collector together
                        // with the clip box and is also set as the face's transformation.
                        Matrix3D transformation = ToMatrix3D((Array)fragment.GetLocalToWorldMatrix().Matrix);

                        VMMaterial material = (VMMaterial)ConvertAppearance((Array)fragment.Appearance);
                        // Contains relies on VMMaterial's equality, so fragments with equal
                        // materials share one entry; materialIndex is the position in this list.
                        if (!materialList.Contains(material))
                        {
                            materialList.Add(material);
                        }

                        if (createFaces)
                        {
                            VMFace face = new VMFace();
                            SectionPrimitiveCollector collector = new SectionPrimitiveCollector(partiallyClipped, transformation, clipBox);

                            fragment.GenerateSimplePrimitives((nwEVertexProperty)5, collector);

                            VMFace faceData = (VMFace)GetFaceData(collector);
                            // A face is added even when the collector produced no vertices, and
                            // then carries only its transformation and material. Normals are
                            // copied only when the Normals setting is on.
                            if (GetPointCount(faceData.vertices) != 0)
                            {
                                face.vertices.AddRange(faceData.vertices);

                                if (GetPropNormals(GetCommonSettings()))
                                {
                                    face.normals.AddRange(faceData.normals);
                                }
                            }

                            SetPartTransformation(face, transformation);
                            face.materialIndex = materialList.IndexOf(material);
                            face.faceMaterial = material;
                            AddFaceToPart(part, face, false);
                        }
                        else
                        {
                            // Reuse matches faces by position: the n-th kept fragment of this
                            // instance updates the n-th face of the copied part, so instances must
                            // list their fragments in the same order.
                            SetPartTransformation(part.faceList[faceIndex], transformation);
                            part.faceList[faceIndex].materialIndex = materialList.IndexOf(material);
                            part.faceList[faceIndex].faceMaterial = material;
                            faceIndex++;
                        }
                    }

                    // Parts without faces are not written, which can include items whose fragments
                    // were all passed over by path matching.
                    if (GetFaceCount(part.faceList) > 0)
                    {
                        factory.WritePartToFile(ref part);
                    }

                    // Only a part that built its own faces is stored. createFaces is already false
                    // whenever the hash is in partList, so Add never meets a duplicate key.
                    if (isInstanced & createFaces)
                    {
                        partList.Add(instanceHash, part);
                    }

                    index++;
                }

                if (GetOutputType(factory) == ProductInfocs.ProductName._3DPDF_Converter)
                {
                    CloseOpenNodes(m_pdfRelatedModelQueryObject, factory);
                }

                // Materials are written once, after every part, since faces refer to them by index
                // in this list.
                factory.WriteMaterial(materialList);

                if (GetOutputType(factory) == ProductInfocs.ProductName._3DPDF_Converter || GetOutputType(factory) == ProductInfocs.ProductName.AR_VR)
                {
                    // The 3D PDF and AR/VR writers get the selection and clip flags when saving,
                    // and no camera list.
                    factory.SaveFile(selectionOnly, clippedSkipped, (List<BaseCamera>)null);
                }

                // Files are closed before the progress bar ends and before the closing message is
                // shown.
                CloseOpenFiles(factory);
                EndProgress();

                if (GetOutputType(factory) == ProductInfocs.ProductName._3DPDF_Converter)
                {
                    // For 3D PDF output the user is asked whether to open the result; other
                    // outputs only show the save message.
                    if (ShowMessageWithButtons(factory.m_SaveMessage, factory.m_SaveMessageCaption, System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                    {
                        OpenFile(factory);
                    }
                }
                else
                {
                    ShowMessageBox(factory.m_SaveMessage, factory.m_SaveMessageCaption);
                }

                result = true;
            }
            catch (Exception ex)
            {
                // Any exception during the walk is reported in a message box; then progress is
                // ended, the writer's files are closed, and save returns false.
                ShowMessageBox(ConcatErrorText("Exception:", GetExceptionMessage(ex).ToString(), GetLocalizedString(1566)), "Error saving the Pdf file");

                EndProgress();
                CloseOpenFiles(factory);

                result = false;
            }
            return result;
        }

        internal static object GetLicense() => VWChecker.VWLicense.License();
        internal static bool CheckProductLicense(object o) => ((VWChecker.VWLicense)o).checkProductLicense();
        internal static bool ShouldShowConvertSettings() => VMCommonUtils.VMCommonUtilsFunctions.showSettingDialogAtConvert();
        internal static object GetActiveDocument() => Autodesk.Navisworks.Api.Application.ActiveDocument;
        internal static object GetDocumentFileName(object document) => ((Autodesk.Navisworks.Api.Document)document).FileName;
        internal static bool IsNullOrEmptyString(object text) => string.IsNullOrEmpty((string)text);
        /// <summary>
        /// Looks up a string by numeric id in the resource string table. save uses it for messages,
        /// the CSV row template and the decimal separator.
        /// </summary>
        internal static object GetLocalizedString(int id) => ResourceHost.StringTable.QmGW7TcE4(id);
        internal static System.Windows.Forms.DialogResult ShowMessage(object text) => System.Windows.Forms.MessageBox.Show((string)text);
        internal static object GetCommonSettings() => ProductSettings.CommonSettings.getSettings;
        internal static bool GetStadyConversionFlow(object settings) => ((ProductSettings.CommonSettings)settings).StadyConversionFlow;
        internal static object GetSettingsUnit(object settings) => ((ProductSettings.CommonSettings)settings).Unit;
        /// <summary>
        /// Both arguments are cast to string and compared with ==, an ordinal comparison in which
        /// null equals only null.
        /// </summary>
        internal static bool IsNotEqualString(object left, object right) => (string)left != (string)right;
        internal static double GetSettingsUnitsPerCentimeter(object converter) => ((Measurement.UnitConverter)converter).GetSettingsUnitsPerCentimeter();
        internal static bool RunExportWriter(object runner, object factory, double unitScale) => ((Export.PdfExportRunner)runner).ExportActiveDocument((WriterFactory.WriterFactoryInterface)factory, unitScale);
        internal static double GetDocumentToSettingsScale(object converter) => ((Measurement.UnitConverter)converter).GetDocumentToSettingsScale();
        internal static CommonFiles.ProductInfocs.ProductName GetOutputType(object factory) => ((WriterFactory.WriterFactoryInterface)factory).OutputType;
        internal static double GetMetersPerDocumentUnit(object converter) => ((Measurement.UnitConverter)converter).GetMetersPerDocumentUnit();
        internal static object GetInvariantCulture() => System.Globalization.CultureInfo.InvariantCulture;
        internal static object CloneCulture(object culture) => ((System.Globalization.CultureInfo)culture).Clone();
        internal static object GetNumberFormat(object culture) => ((System.Globalization.CultureInfo)culture).NumberFormat;
        internal static void SetNumberDecimalSeparator(object numberFormat, object separator) => ((System.Globalization.NumberFormatInfo)numberFormat).NumberDecimalSeparator = (string)separator;
        internal static object BeginProgress(object title, object message) => Autodesk.Navisworks.Api.Application.BeginProgress((string)title, (string)message);
        internal static VWChecker.VWLicense.licenseType GetLicenseType(object o) => ((VWChecker.VWLicense)o).LicenseType;
        internal static object GetFileNameOnly(object path) => System.IO.Path.GetFileName((string)path);
        internal static object GetWriterFilePath(object factory) => ((WriterFactory.WriterFactoryInterface)factory).FilePath;
        internal static object GetProductVersion(object o) => ((VWChecker.VWLicense)o).ProductVersion;
        /// <summary>
        /// Forwards to the writer's InitFilesAndData; save does not use the returned int.
        /// </summary>
        internal static int InitFilesAndData(object factory, object outputFilePath, object fileName, bool fullLicense, object appVersion, double unitScale, int globalVerticesCount) => ((WriterFactory.WriterFactoryInterface)factory).InitFilesAndData((string)outputFilePath, (string)fileName, fullLicense, (string)appVersion, unitScale, globalVerticesCount);
        internal static object GetActiveView(object document) => ((Autodesk.Navisworks.Api.Document)document).ActiveView;
        internal static object CreateViewpointCopy(object view) => ((Autodesk.Navisworks.Api.View)view).CreateViewpointCopy();
        internal static object GetInternalClipPlanes(object viewpoint) => ((Autodesk.Navisworks.Api.Viewpoint)viewpoint).InternalClipPlanes;
        /// <summary>
        /// Box enclosing the view's clip planes, which save uses as the section box.
        /// </summary>
        internal static object GetClipBox(object clipPlanes) => ((Autodesk.Navisworks.Api.Interop.LcOaClipPlaneSet)clipPlanes).GetBox();
        internal static object GetDocumentBoundingBox(object document, bool ignoreHidden) => ((Autodesk.Navisworks.Api.Document)document).GetBoundingBox(ignoreHidden);
        internal static int GetDetailing(object settings) => ((ProductSettings.CommonSettings)settings).Detailing;
        internal static double GetSurfaceArea(object box) => ((Autodesk.Navisworks.Api.BoundingBox3D)box).SurfaceArea;
        internal static object GetCurrentSelection(object document) => ((Autodesk.Navisworks.Api.Document)document).CurrentSelection;
        internal static object GetSelectedItems(object selection) => ((Autodesk.Navisworks.Api.DocumentParts.DocumentCurrentSelection)selection).SelectedItems;
        internal static int GetItemCount(object items) => ((Autodesk.Navisworks.Api.ModelItemCollection)items).Count;
        internal static object GetItemAt(object items, int index) => ((Autodesk.Navisworks.Api.ModelItemCollection)items)[index];
        internal static bool IsItemHidden(object item) => ((Autodesk.Navisworks.Api.ModelItem)item).IsHidden;
        internal static object GetDescendantsAndSelf(object items) => ((Autodesk.Navisworks.Api.ModelItemCollection)items).DescendantsAndSelf;
        internal static object GetModels(object document) => ((Autodesk.Navisworks.Api.Document)document).Models;
        internal static object GetRootItemDescendantsAndSelf(object models) => ((Autodesk.Navisworks.Api.DocumentParts.DocumentModels)models).RootItemDescendantsAndSelf;
        /// <summary>
        /// Returns VerifyOnlineLicense's result; save stops when it is false.
        /// </summary>
        internal static bool IsLicenseClosed(object o) => ((VWChecker.VWLicense)o).VerifyOnlineLicense();
        /// <summary>
        /// Advances the enumerator; save ignores the returned bool because its loops are bounded by
        /// counts.
        /// </summary>
        internal static bool MoveToNext(object enumerator) => ((System.Collections.IEnumerator)enumerator).MoveNext();
        internal static bool GetSkipHiddenEntities(object settings) => ((ProductSettings.CommonSettings)settings).SkipHiddenEntities;
        internal static object GetDescendants(object item) => ((Autodesk.Navisworks.Api.ModelItem)item).Descendants;
        internal static bool GetSectionBox(object settings) => ((ProductSettings.CommonSettings)settings).SectionBox;
        internal static object GetBoxMax(object box) => ((Autodesk.Navisworks.Api.BoundingBox3D)box).Max;
        internal static double GetPointX(object point) => ((Autodesk.Navisworks.Api.Point3D)point).X;
        internal static double GetPointY(object point) => ((Autodesk.Navisworks.Api.Point3D)point).Y;
        internal static double GetPointZ(object point) => ((Autodesk.Navisworks.Api.Point3D)point).Z;
        internal static object GetItemBoundingBox(object item) => ((Autodesk.Navisworks.Api.ModelItem)item).BoundingBox();
        internal static bool BoxIntersects(object box, object otherBox) => ((Autodesk.Navisworks.Api.BoundingBox3D)box).Intersects((Autodesk.Navisworks.Api.BoundingBox3D)otherBox);
        internal static bool BoxContains(object box, object otherBox) => ((Autodesk.Navisworks.Api.BoundingBox3D)box).Contains((Autodesk.Navisworks.Api.BoundingBox3D)otherBox);
        internal static bool IsProgressCanceled(object progress) => ((Autodesk.Navisworks.Api.Progress)progress).IsCanceled;
        internal static void EndProgress() => Autodesk.Navisworks.Api.Application.EndProgress();
        internal static System.Windows.Forms.DialogResult ShowMessageBox(object text, object caption) => System.Windows.Forms.MessageBox.Show((string)text, (string)caption);
        /// <summary>
        /// The returned int is ignored by every caller in save.
        /// </summary>
        internal static int CloseOpenFiles(object factory) => ((WriterFactory.WriterFactoryInterface)factory).CloseOpenFiles();
        internal static bool UpdateProgress(object progress, double fraction) => ((Autodesk.Navisworks.Api.Progress)progress).Update(fraction);
        internal static void CreateTreeNode(object pdfRelatedModelQuery, object item, object factory, double detailingLevel, double skipSurfaceArea) => ((PdfRelatedModelQuery)pdfRelatedModelQuery).PDFCreateTreeNode((Autodesk.Navisworks.Api.ModelItem)item, (WriterFactory.WriterFactoryInterface)factory, detailingLevel, skipSurfaceArea);
        internal static bool HasGeometry(object item) => ((Autodesk.Navisworks.Api.ModelItem)item).HasGeometry;
        internal static int GetInstanceHashCode(object item) => ((Autodesk.Navisworks.Api.ModelItem)item).InstanceHashCode;
        internal static object GetInstances(object item) => ((Autodesk.Navisworks.Api.ModelItem)item).Instances;
        internal static object GetItemText(object item) => Converters.NavisworksHelpers.GetItemKey(item);
        internal static object ConcatThreeStrings(object first, object second, object third) => string.Concat(first, second, third);
        internal static bool GetPropCsvExport(object settings) => ((ProductSettings.CommonSettings)settings).PropCSVExport;
        internal static object GetItemGuid(object item) => Converters.NavisworksHelpers.GetInstanceGuidText(item);
        internal static bool StringEquals(object left, object right) => (string)left == (string)right;
        internal static object GetParentItem(object item) => ((Autodesk.Navisworks.Api.ModelItem)item).Parent;
        internal static object GetPropertyCategories(object item) => ((Autodesk.Navisworks.Api.ModelItem)item).PropertyCategories;
        internal static object GetRevitElementIdCategory() => Autodesk.Navisworks.Api.PropertyCategoryNames.RevitElementId;
        internal static object GetRevitElementIdValueName() => Autodesk.Navisworks.Api.DataPropertyNames.RevitElementIdValue;
        internal static object FindPropertyByName(object categories, object categoryName, object propertyName) => ((Autodesk.Navisworks.Api.PropertyCategoryCollection)categories).FindPropertyByName((string)categoryName, (string)propertyName);
        /// <summary>
        /// Compares as NativeHandle; save treats any property that is unequal to null as found.
        /// </summary>
        internal static bool NativeHandleNotEquals(object left, object right) => (Autodesk.Navisworks.Api.NativeHandle)left != (Autodesk.Navisworks.Api.NativeHandle)right;
        internal static object GetDataPropertyValue(object property) => ((Autodesk.Navisworks.Api.DataProperty)property).Value;
        /// <summary>
        /// Splits at most once, so "a:b:c" gives "a" and "b:c".
        /// </summary>
        internal static object SplitString(object text, object separators) => ((string)text).Split((char[])separators, 2);
        internal static object GetItemCategoryName() => Autodesk.Navisworks.Api.PropertyCategoryNames.Item;
        internal static object GetItemLayerName() => Autodesk.Navisworks.Api.DataPropertyNames.ItemLayer;
        internal static object GetItemMaterialName() => Autodesk.Navisworks.Api.DataPropertyNames.ItemMaterial;
        internal static object GetClassDisplayName(object item) => ((Autodesk.Navisworks.Api.ModelItem)item).ClassDisplayName;
        internal static object FormatString(object format, object args) => string.Format((string)format, (object[])args);
        /// <summary>
        /// save checks this result only for -1.
        /// </summary>
        internal static int WritePropertyCsv(object factory, object csvText) => ((WriterFactory.WriterFactoryInterface)factory).WritePropertyCSV((string)csvText);
        internal static bool IsGuidAsGroupName(object settings) => ((ProductSettings.CommonSettings)settings).IsGuidAsGroupName;
        /// <summary>
        /// Converts the managed item into the COM path used for fragment access.
        /// </summary>
        internal static object ToInwOaPath(object item) => Autodesk.Navisworks.Api.ComApi.ComApiBridge.ToInwOaPath((Autodesk.Navisworks.Api.ModelItem)item);
        internal static bool GetPropertyToPdf(object settings) => ((ProductSettings.CommonSettings)settings).PropertyToPDF;
        internal static int GetFragmentCount(object fragments) => ((Autodesk.Navisworks.Api.Interop.ComApi.InwNodeFragsColl)fragments).Count;
        internal static object GetCurrentEnumeratorItem(object enumerator) => ((System.Collections.IEnumerator)enumerator).Current;
        internal static int GetArrayLength(object array, int dimension) => ((System.Array)array).GetLength(dimension);
        internal static int GetArrayLowerBound(object array, int dimension) => ((System.Array)array).GetLowerBound(dimension);
        internal static int GetArrayUpperBound(object array, int dimension) => ((System.Array)array).GetUpperBound(dimension);
        internal static object GetArrayValue(object array, int index) => ((System.Array)array).GetValue(index);
        /// <summary>
        /// Reads ComApiBridge.State; save calls it once per fragment and discards the value.
        /// </summary>
        internal static object GetComBridgeState() => Autodesk.Navisworks.Api.ComApi.ComApiBridge.State;
        /// <summary>
        /// Turns the COM matrix array into a WPF Matrix3D.
        /// </summary>
        internal static System.Windows.Media.Media3D.Matrix3D ToMatrix3D(object values) => Converters.NavisworksHelpers.ToMatrix3D(values);
        internal static object ConvertAppearance(object appearance) => Converters.NavisworksHelpers.ToMaterial(appearance);
        internal static object GetFaceData(object collector) => ((SectionPrimitiveCollector)collector).Facedata;
        /// <summary>
        /// Counts the points in a face's vertex list; save uses it to decide whether to copy
        /// vertices and normals.
        /// </summary>
        internal static int GetPointCount(object points) => ((System.Collections.Generic.List<System.Windows.Media.Media3D.Point3D>)points).Count;
        internal static bool GetPropNormals(object settings) => ((ProductSettings.CommonSettings)settings).Normals;
        /// <summary>
        /// save passes VMFace objects here, so the cast requires the argument to be a VMPartBase.
        /// </summary>
        internal static void SetPartTransformation(object part, System.Windows.Media.Media3D.Matrix3D transformation) => ((VMModelContainer.VMPartBase)part).Transformation = transformation;
        /// <summary>
        /// mergeFaces is forwarded as AddFace's second argument; save always passes false.
        /// </summary>
        internal static void AddFaceToPart(object part, object face, bool mergeFaces) => ((VMModelContainer.VMPart)part).AddFace((VMModelContainer.VMFace)face, mergeFaces);
        internal static int GetFaceCount(object faces) => ((System.Collections.Generic.List<VMModelContainer.VMFace>)faces).Count;
        internal static void CloseOpenNodes(object pdfRelatedModelQuery, object factory) => ((PdfRelatedModelQuery)pdfRelatedModelQuery).PrcCloseOpenNodes((WriterFactory.WriterFactoryInterface)factory);
        internal static System.Windows.Forms.DialogResult ShowMessageWithButtons(object text, object caption, System.Windows.Forms.MessageBoxButtons buttons) => System.Windows.Forms.MessageBox.Show((string)text, (string)caption, buttons);
        internal static void OpenFile(object factory) => ((WriterFactory.WriterFactoryInterface)factory).OpenFile();
        internal static object GetExceptionMessage(object exception) => ((System.Exception)exception).Message;
        internal static object ConcatErrorText(object first, object second, object third) => string.Concat((string)first, (string)second, (string)third);
    }
}
