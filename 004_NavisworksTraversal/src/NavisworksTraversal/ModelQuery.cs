/*
 * Exports the active Navisworks document's geometry through the writer factory passed in by the
 * caller. modelQuery checks the license, the settings dialog and that the document has a file
 * name, then picks a unit scale. It then either hands the work to PrcToPdfConverter or runs
 * ExportModel. ExportModel walks the selection or the whole model in enumeration order and drops
 * hidden, out-of-section-box or too-small items. It turns each remaining item's COM fragments into
 * VMPart faces and writes each part, then materials, extents and the closing output. Geometry
 * shared by several instances is tessellated once per InstanceHashCode, and later instances reuse
 * those faces with their own transforms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Media3D;

using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.ComApi;
using Autodesk.Navisworks.Api.DocumentParts;
using Autodesk.Navisworks.Api.Interop.ComApi;
using Autodesk.Navisworks.Api.Plugins;
using VWChecker;
using CommonFiles;
using VMCommonUtils;
using VMModelContainer;

using NavisworksTraversal;
using WriterFactory;
using LookupProvider;
using UnitConversion;
using PrcExport;
using ModelConversion;
using ModelExtents;

namespace NavisworksTraversal
{
	public class ModelQuery
	{
		/// <summary>
		/// Scale handed to InitFilesAndData and to the PRC converter; it stays at the constructor's
		/// 1 when the unit setting is millimeters and the output is not PDF.
		/// </summary>
		private double m_UnitScale;
		/// <summary>
		/// Created in ExportModel only for PDF output, and every use is behind the same output-type
		/// check, so other outputs never touch it.
		/// </summary>
		private PdfRelatedModelQuery m_PdfModelQuery;
		/// <summary>
		/// Maps an instance hash to its instance count, so item.Instances is counted once per
		/// shared geometry; it is cleared at the start of each ExportModel run.
		/// </summary>
		private Dictionary<long, int> m_InstanceCounts;

		/// <summary>
		/// Returns false without exporting when the license check fails, the settings dialog call
		/// returns false, or the document has no file name, in that order.
		/// </summary>
		public bool modelQuery(WriterFactory.WriterFactoryInterface iFactory)
		{
			if (!VWLicense.License().checkProductLicense())
			{
				return false;
			}

			if (VMCommonUtilsFunctions.showSettingDialogAtConvert() == false)
			{
				return false;
			}

			Document doc = Autodesk.Navisworks.Api.Application.ActiveDocument;

			if(string.IsNullOrEmpty(doc.FileName))
			{
				System.Windows.Forms.MessageBox.Show("Saving your model is requested.");
				return false;
			}

			// When this flag is set the export goes to PrcToPdfConverter with a
			// settings-units-per-centimetre scale, and none of the document-unit scales below are
			// computed.
			if (ProductSettings.CommonSettings.getSettings.StadyConversionFlow)
			{
				if (ProductSettings.CommonSettings.getSettings.Unit != "millimeters")
				{
					UnitConverter settingsConverter = new UnitConverter();
					m_UnitScale = settingsConverter.GetSettingsUnitsPerCentimeter();
				}

				return new PrcToPdfConverter().Convert(iFactory, m_UnitScale);
			}

			// Order matters: for PDF output the meters-per-document-unit scale overwrites the
			// value set here, whatever the unit setting is.
			if (ProductSettings.CommonSettings.getSettings.Unit != "millimeters")
			{
				UnitConverter documentConverter = new UnitConverter();
				m_UnitScale = documentConverter.GetDocumentToSettingsScale();
			}

			if (iFactory.OutputType == CommonFiles.ProductInfocs.ProductName.PDF)
			{
				UnitConverter metreConverter = new UnitConverter();
				m_UnitScale = metreConverter.GetMetersPerDocumentUnit();
			}

			return ExportModel(iFactory);
		}

		private bool ExportModel(WriterFactory.WriterFactoryInterface iFactory)
		{
			bool bResult = false;

			var currentCulture = ((System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone());
			currentCulture.NumberFormat.NumberDecimalSeparator = ".";

			if (iFactory.OutputType == CommonFiles.ProductInfocs.ProductName.PDF)
			{
				m_PdfModelQuery = new PdfRelatedModelQuery();
			}

			// The cancel paths, the exception handler and the normal end each call EndProgress for
			// this progress bar.
			Progress progress = Autodesk.Navisworks.Api.Application.BeginProgress("PdfCreator", iFactory.m_ProgressMessage);

			try
			{
				int partIndex = 0;
				bool bShowFileName = false;

				// Only a full license passes the file name to the writer; the same flag later lets
				// the property CSV cover every part rather than only those met while progress is
				// under 0.2.
				if (VWLicense.License().LicenseType == VWLicense.licenseType.Full)
				{
					bShowFileName = true;
				}

				Document doc = Autodesk.Navisworks.Api.Application.ActiveDocument;

				string strDocName = Path.GetFileName(doc.FileName);

				iFactory.InitFilesAndData(iFactory.FilePath, strDocName, bShowFileName, VWLicense.License().ProductVersion, m_UnitScale, 1);

				List<VMMaterial> materialList = new List<VMMaterial>();
				bool bSelectionOnly = false;
				bool bHiddenSkipped = false;
				bool bOutsideSectionBox = false;

				// An all-zero Max on this clip box is treated below as no section box.
				BoundingBox3D sectionBox = doc.ActiveView.CreateViewpointCopy().InternalClipPlanes.GetBox();
				BoundingBox3D modelBox = doc.GetBoundingBox(false);
				// Detailing is divided by 200. For example, a setting of 10 gives 0.05, so any
				// item whose box surface area is under 5% of the model box's area is culled. A
				// setting of 0 turns culling off.
				double detailingLevel = ProductSettings.CommonSettings.getSettings.Detailing / 200f;
				double skipSurfaceArea = modelBox.SurfaceArea * detailingLevel;
				// Starts at 1, so the first reported ratio is 1/itemCount.
				long processedCount = 1;

				ModelItemEnumerableCollection items = null;
				ModelItemCollection selectedItems = doc.CurrentSelection.SelectedItems;

				// The selection and its descendants are exported only when the first selected item
				// is visible; otherwise the whole model tree is walked.
				if (selectedItems.Count > 0 && !selectedItems[0].IsHidden)
				{
					items = selectedItems.DescendantsAndSelf;
					bSelectionOnly = true;
				}
				else
				{
					items = doc.Models.RootItemDescendantsAndSelf;
				}

				// Advanced by hand rather than with foreach, so skipped subtrees can be stepped
				// over in step with itemIndex.
				IEnumerator<ModelItem> itemEnumerator = items.GetEnumerator();
				long itemCount = items.Count();

				ModelItem item = null;
				int descendantCount = 0;
				// instanceParts holds the first built part per instance hash;
				// instanceFragmentOffsets counts how many of that hash's shared fragments earlier
				// instances have used up.
				Dictionary<int, VMPart> instanceParts = new Dictionary<int, VMPart>();
				Dictionary<int, int> instanceFragmentOffsets = new Dictionary<int, int>();
				m_InstanceCounts.Clear();
				Array instancePath = null;

				for (int itemIndex = 0; itemIndex < itemCount; itemIndex++)
				{
					// The clo license check runs once, before the first item is read.
					if (itemIndex == 0 && !VWLicense.License().clo())
					{
						return false;
					}

					itemEnumerator.MoveNext();
					item = itemEnumerator.Current;

					if (item.IsHidden && ProductSettings.CommonSettings.getSettings.SkipHiddenEntities)
					{
						bHiddenSkipped = true;
						descendantCount = item.Descendants.Count();
						// A hidden item takes its whole subtree with it. The descendants follow it
						// in the enumeration, so they are stepped over here, and processedCount is
						// advanced so the progress ratio stays correct.
						itemIndex += descendantCount;

						for (int i = 0; i < descendantCount; i++)
						{
							itemEnumerator.MoveNext();
						}

						processedCount += descendantCount;
						continue;
					}

					bool bClipItem = false;

					// Applies only when the setting is on and the box is non-zero. Items wholly
					// outside are skipped with their subtree, like hidden items. Items only partly
					// inside are flagged so the face collector receives the clip flag.
					if (ProductSettings.CommonSettings.getSettings.SectionBox
						&& (sectionBox.Max.X != 0 || sectionBox.Max.Y != 0 || sectionBox.Max.Z != 0))
					{
						if (!sectionBox.Intersects(item.BoundingBox()))
						{
							bOutsideSectionBox = true;
							descendantCount = item.Descendants.Count();
							itemIndex += descendantCount;

							for (int i = 0; i < descendantCount; i++)
							{
								itemEnumerator.MoveNext();
							}

							processedCount += descendantCount;
							continue;
						}

						if (!sectionBox.Contains(item.BoundingBox()))
						{
							bClipItem = true;
						}
					}

					if (progress.IsCanceled)
					{
						Autodesk.Navisworks.Api.Application.EndProgress();
						System.Windows.Forms.MessageBox.Show(StringTable.GetString(1316), StringTable.GetString(1354));
						iFactory.CloseOpenFiles();
						return false;
					}

					// processedCount starts at 1 and jumps over skipped subtrees, so the ratio is
					// checked before being reported.
					double progressRatio = (double)processedCount / (double)itemCount;

					if (progressRatio <= 1)
					{
						progress.Update(progressRatio);
					}

					processedCount++;

					// PDF tree nodes are made for every visited item, including those without
					// geometry or culled later.
					if (iFactory.OutputType == CommonFiles.ProductInfocs.ProductName.PDF)
					{
						m_PdfModelQuery.PDFCreateTreeNode(item, iFactory, detailingLevel, skipSurfaceArea);
					}

					if (!item.HasGeometry)
					{
						continue;
					}

					int hashCode = item.InstanceHashCode;
					int instanceCount = 1;
					bool bInstanced = false;

					// m_InstanceCounts is a field, emptied at the start of each export as
					// instanceFragmentOffsets starts fresh. Both are filled only for items with
					// more than one instance.
					if (m_InstanceCounts.ContainsKey(hashCode))
					{
						instanceCount = m_InstanceCounts[hashCode];
						bInstanced = true;
					}
					else
					{
						// Instances are counted only on the first sight of a hash. A hash with a
						// single instance is never recorded and is exported as a plain part.
						instanceCount = item.Instances.Count();

						if (instanceCount > 1)
						{
							bInstanced = true;
							m_InstanceCounts.Add(hashCode, instanceCount);
							instanceFragmentOffsets.Add(hashCode, 0);
						}
					}

					// Culling comes after the instance bookkeeping, so a culled item is still
					// recorded in m_InstanceCounts.
					if (detailingLevel != 0 && item.BoundingBox().SurfaceArea < skipSurfaceArea)
					{
						continue;
					}

					if (progress.IsCanceled)
					{
						Autodesk.Navisworks.Api.Application.EndProgress();
						System.Windows.Forms.MessageBox.Show(StringTable.GetString(1316), StringTable.GetString(1354));
						iFactory.CloseOpenFiles();
						return false;
					}

					// Counts only parts that pass culling; it numbers IFC part names and CSV rows.
					partIndex++;

					string partName = ItemConverter.GetStringValue(item);

					if (iFactory.OutputType == CommonFiles.ProductInfocs.ProductName.IFC)
					{
						partName = partName + StringTable.GetString(1372) + partIndex;
					}

					string groupName = "";
					string revitElementId = "";
					bool bPropertiesRead = false;

					if (ProductSettings.CommonSettings.getSettings.PropCSVExport == true && (bShowFileName || progressRatio < 0.2))
					{
						bPropertiesRead = true;
						string layerName = "";
						string materialName = "";

						groupName = ItemConverter.GetItemName(item);

						if (groupName == "")
						{
							// With no item name, the Revit element id on the parent is used,
							// keeping the text after the first colon.
							DataProperty elementIdProperty = item.Parent.PropertyCategories.FindPropertyByName(PropertyCategoryNames.RevitElementId, DataPropertyNames.RevitElementIdValue);

							if (elementIdProperty != null)
							{
								revitElementId = elementIdProperty.Value.ToString().Split(new char[] { ':' })[1];
							}
						}

						DataProperty layerProperty = item.Parent.PropertyCategories.FindPropertyByName(PropertyCategoryNames.Item, DataPropertyNames.ItemLayer);

						if (layerProperty != null)
						{
							// The limit of 2 keeps any further colons inside the layer name.
							layerName = layerProperty.Value.ToString().Split(new char[] { ':' }, 2)[1];
						}

						DataProperty materialProperty = item.Parent.PropertyCategories.FindPropertyByName(PropertyCategoryNames.Item, DataPropertyNames.ItemMaterial);

						if (materialProperty != null)
						{
							materialName = materialProperty.Value.ToString().Split(new char[] { ':' }, 2)[1];
						}

						string csvLine = string.Format(StringTable.GetString(1378), partIndex, partName, item.ClassDisplayName, groupName, revitElementId, layerName, materialName);

						if (iFactory.WritePropertyCSV(csvLine) == -1)
						{
							System.Windows.Forms.MessageBox.Show(StringTable.GetString(1438));
						}
					}

					// Reuses the element id already read for the CSV instead of reading it again;
					// a non-empty result replaces the part name.
					if (ProductSettings.CommonSettings.getSettings.IsGuidAsGroupName)
					{
						if (bPropertiesRead)
						{
							if (revitElementId != "")
							{
								groupName = revitElementId;
							}
						}
						else
						{
							groupName = ItemConverter.GetItemName(item);

							if (groupName == "")
							{
								DataProperty elementIdProperty = item.Parent.PropertyCategories.FindPropertyByName(PropertyCategoryNames.RevitElementId, DataPropertyNames.RevitElementIdValue);

								if (elementIdProperty != null)
								{
									groupName = elementIdProperty.Value.ToString().Split(new char[] { ':' })[1];
								}
							}
						}

						if (groupName != "")
						{
							partName = groupName;
						}
					}

					InwOaPath itemPath = ComApiBridge.ToInwOaPath(item);
					VMPart part = new VMPart(partName);

					if (ProductSettings.CommonSettings.getSettings.PropertyToPDF && iFactory.OutputType == CommonFiles.ProductInfocs.ProductName.PDF)
					{
						m_PdfModelQuery.PDFProperties(item, ref part);
					}

					if (bInstanced)
					{
						// Kept so fragments can be matched against this item's own path when the
						// fragment list is filtered below.
						instancePath = (Array)itemPath.ArrayData;
					}

					bool bNewPart = true;

					// A later instance of a hash that is already built copies that part and
					// renames it. Its faces keep the first instance's geometry and only get new
					// transforms and materials below.
					if (bInstanced && instanceParts.ContainsKey(hashCode))
					{
						part = new VMPart(instanceParts[hashCode]);
						part.partName = partName;
						bNewPart = false;
					}

					int faceIndex = 0;
					int fragmentCount = itemPath.Fragments().Count;
					IEnumerator fragmentEnumerator = itemPath.Fragments().GetEnumerator();
					bool bFragmentsSkipped = false;

					// In these cases every fragment is walked, and only those whose path equals
					// this item's path are used, instead of taking a per-instance slice.
					if (bSelectionOnly || bHiddenSkipped || bOutsideSectionBox)
					{
						instanceCount = 1;
					}

					// For example, 12 shared fragments over 3 instances gives 4 fragments per
					// instance.
					for (int fragmentIndex = 0; fragmentIndex < fragmentCount / instanceCount; fragmentIndex++)
					{
						fragmentEnumerator.MoveNext();
						InwOaFragment3 fragment = (InwOaFragment3)fragmentEnumerator.Current;

						if (bInstanced)
						{
							if (bSelectionOnly || bHiddenSkipped || bOutsideSectionBox)
							{
								Array fragmentPath = (Array)fragment.path.ArrayData;
								bool bSamePath = true;

								if (fragmentPath.GetLength(0) != instancePath.GetLength(0)
									|| fragmentPath.GetLowerBound(0) != instancePath.GetLowerBound(0)
									|| fragmentPath.GetUpperBound(0) != instancePath.GetUpperBound(0))
								{
									bSamePath = false;
								}
								else
								{
									for (int i = fragmentPath.GetLowerBound(0); i <= fragmentPath.GetLength(0); i++)
									{
										if ((int)fragmentPath.GetValue(i) != (int)instancePath.GetValue(i))
										{
											bSamePath = false;
											break;
										}
									}
								}

								if (!bSamePath)
								{
									continue;
								}
							}
							else if (!bFragmentsSkipped)
							{
								bFragmentsSkipped = true;
								int fragmentOffset = instanceFragmentOffsets[hashCode];

								for (int i = 0; i < fragmentOffset; i++)
								{
									fragmentEnumerator.MoveNext();
								}

								if (fragmentOffset != 0)
								{
									bNewPart = false;
								}

								fragmentOffset += fragmentCount / instanceCount;
								instanceFragmentOffsets[hashCode] = fragmentOffset;
								fragment = (InwOaFragment3)fragmentEnumerator.Current;
							}
						}

						InwOpState10 oState = ComApiBridge.State;
						InwOaPath3 oFragmentPath = (InwOaPath3)fragment.path;

						// Transform and material are read for every fragment, for new and reused
						// faces alike.
						Matrix3D transformation = ItemConverter.ToMatrix3D((Array)fragment.GetLocalToWorldMatrix().Matrix);
						VMMaterial material = ItemConverter.GetMaterial((Array)fragment.Appearance);

						// The list is kept free of repeats, and each face's materialIndex is its
						// position here; WriteMaterial writes the list after all parts.
						if (!materialList.Contains(material))
						{
							materialList.Add(material);
						}

						if (bNewPart)
						{
							VMFace face = new VMFace();
							// The collector is given the clip flag, this fragment's transform and
							// the section box, and gathers primitives with normals and texture
							// coordinates.
							SectionBoxFaceCollector faceCollector = new SectionBoxFaceCollector(bClipItem, transformation, sectionBox);

							fragment.GenerateSimplePrimitives(nwEVertexProperty.eNORMAL | nwEVertexProperty.eTEX_COORD, faceCollector);

							if (faceCollector.Facedata.vertices.Count != 0)
							{
								face.vertices.AddRange(faceCollector.Facedata.vertices);

								// Vertices are copied whenever the collector produced any; normals
								// are copied only when the Normals setting is on.
								if (ProductSettings.CommonSettings.getSettings.Normals)
								{
									face.normals.AddRange(faceCollector.Facedata.normals);
								}
							}

							face.Transformation = transformation;
							face.materialIndex = materialList.IndexOf(material);
							face.faceMaterial = material;
							part.AddFace(face, false);
						}
						else
						{
							// Reused faces are matched to fragments by position, so fragment order
							// must match the order in which the first instance added its faces.
							part.faceList[faceIndex].Transformation = transformation;
							part.faceList[faceIndex].materialIndex = materialList.IndexOf(material);
							part.faceList[faceIndex].faceMaterial = material;
							faceIndex++;
						}
					}

					// A part with no faces is not written, but a newly built instanced part is
					// still stored for reuse.
					if (part.faceList.Count > 0)
					{
						iFactory.WritePartToFile(ref part);
					}

					// Only the first, newly built part of a hash is stored, so every later
					// instance copies that one.
					if (bInstanced && bNewPart)
					{
						instanceParts.Add(hashCode, part);
					}
				}

				if (iFactory.OutputType == CommonFiles.ProductInfocs.ProductName.PDF)
				{
					m_PdfModelQuery.PrcCloseOpenNodes(iFactory);
				}

				iFactory.WriteMaterial(materialList);

				// Extents are gathered and the file saved only for PDF and PRC outputs.
				if (iFactory.OutputType == CommonFiles.ProductInfocs.ProductName.PDF
					|| iFactory.OutputType == CommonFiles.ProductInfocs.ProductName.PRC)
				{
					ExtentsCollector extentsCollector = new ExtentsCollector();
					VMModelContainer.BoundingBox boundingBox = new VMModelContainer.BoundingBox();
					extentsCollector.Collect(boundingBox);
					iFactory.SaveFile(bSelectionOnly, bOutsideSectionBox, extentsCollector.Extents);
				}

				iFactory.CloseOpenFiles();

				Autodesk.Navisworks.Api.Application.EndProgress();

				// PDF output asks whether to open the file; other outputs only show the save
				// message.
				if (iFactory.OutputType == CommonFiles.ProductInfocs.ProductName.PDF)
				{
					if (System.Windows.Forms.MessageBox.Show(iFactory.m_SaveMessage, iFactory.m_SaveMessageCaption, System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
					{
						iFactory.OpenFile();
					}
				}
				else
				{
					System.Windows.Forms.MessageBox.Show(iFactory.m_SaveMessage, iFactory.m_SaveMessageCaption);
				}

				bResult = true;
			}
			catch (Exception e)
			{
				// Any exception ends the progress bar, closes open files and makes the export
				// return false.
				System.Windows.Forms.MessageBox.Show("Error while exporting to PDF " + e.Message + ".", "Error");
				Autodesk.Navisworks.Api.Application.EndProgress();
				iFactory.CloseOpenFiles();
				bResult = false;
			}

			return (bResult);
		}

		public ModelQuery()
		{
			// A scale of 1 is the value used when no unit conversion applies.
			m_UnitScale = 1;
			m_InstanceCounts = new Dictionary<long, int>();
		}
	}
}
