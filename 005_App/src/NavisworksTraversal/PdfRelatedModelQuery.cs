/*
 * Turns a stream of Navisworks model items into nested open and close calls on a writer's tree,
 * and copies selected property values of an item into a part's property list. PDFCreateTreeNode
 * compares each item's depth with the depth of the item before it, and tracks how many nodes are
 * open in fields kept between calls. Only items without geometry open a node. PrcCloseOpenNodes
 * then closes whatever is still open.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Autodesk.Navisworks.Api;
using Converters;
using Diagnostics2;
using Localization;
using VMModelContainer;
using WriterFactory;

namespace NavisworksTraversal
{
    public class PdfRelatedModelQuery
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PDFCreateTreeNode(ModelItem item, WriterFactoryInterface iFactory, double detailingLevel, double skipSurfaceArea)
        {
            // Any exception is swallowed, so the depth fields may be updated even when no node was
            // opened or closed.
            try
            {
                // Depth counts the item itself, so an item with one ancestor has depth 2.
                this.currentDepth = item.Ancestors.Count<ModelItem>() + 1;
                // For example, a previous depth of 4 and a current depth of 2 gives -2.
                int depthChange = this.currentDepth - this.previousDepth;
                this.previousDepth = this.currentDepth;
                this.nodeName = NavisworksHelpers.GetItemKey(item);

                if (depthChange == 0)
                {
                    // Sibling at the same depth: the previous sibling's node, if still open, is
                    // closed, and only an item without geometry opens one.
                    if (this.openNodeCount >= this.currentDepth)
                    {
                        iFactory.CloseTreeNode();
                        this.openNodeCount--;
                    }
                    if (!item.HasGeometry)
                    {
                        iFactory.OpenTreeNode(this.nodeName);
                        this.openNodeCount++;
                    }
                }
                else if (depthChange > 0)
                {
                    // Nothing is closed on a step down, because the parent's node stays open to
                    // hold this item.
                    if (!item.HasGeometry)
                    {
                        iFactory.OpenTreeNode(this.nodeName);
                        this.openNodeCount++;
                    }
                }
                else
                {
                    // Runs once per level climbed: -2 gives two passes, each closing one node only
                    // while any is open, so the count never drops below zero.
                    for (int level = 0; level > depthChange; level--)
                    {
                        if (this.openNodeCount > 0)
                        {
                            iFactory.CloseTreeNode();
                            this.openNodeCount--;
                        }
                    }

                    if (!item.HasGeometry)
                    {
                        // When a sibling's node at this depth is still open, it is closed before
                        // the new one opens. For example, depth 3 with 3 open nodes closes one and
                        // opens one, leaving 3.
                        if (this.currentDepth > this.openNodeCount)
                        {
                            iFactory.OpenTreeNode(this.nodeName);
                            this.openNodeCount++;
                        }
                        else
                        {
                            iFactory.CloseTreeNode();
                            this.openNodeCount--;
                            iFactory.OpenTreeNode(this.nodeName);
                            this.openNodeCount++;
                        }
                    }
                    else if (this.currentDepth <= this.openNodeCount)
                    {
                        // A geometry item closes a sibling's node still open at this depth.
                        iFactory.CloseTreeNode();
                        this.openNodeCount--;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Closes at most currentDepth nodes and stops once none are open.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PrcCloseOpenNodes(WriterFactoryInterface iFactory)
        {
            for (int level = 0; level < this.currentDepth && this.openNodeCount > 0; level++)
            {
                iFactory.CloseTreeNode();
                this.openNodeCount--;
            }
        }

        /// <summary>
        /// Only categories whose name contains one of six table strings are read. Each property
        /// goes in under its display name, and the first value for a name is kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PDFProperties(ModelItem item, ref VMPart part)
        {
            try
            {
                foreach (PropertyCategory category in item.PropertyCategories)
                {
                    string categoryName = category.Name;
                    if (categoryName.Contains(StringTable.GS3VrYB51(902))
                        || categoryName.Contains(StringTable.GS3VrYB51(922))
                        || categoryName.Contains(StringTable.GS3VrYB51(966))
                        || categoryName.Contains(StringTable.GS3VrYB51(998))
                        || categoryName.Contains(StringTable.GS3VrYB51(1040))
                        || categoryName.Contains(StringTable.GS3VrYB51(1074)))
                    {
                        foreach (DataProperty property in category.Properties)
                        {
                            try
                            {
                                // The ContainsKey check skips a name already added, including one
                                // added from an earlier category.
                                if (property.Value.IsDisplayString && !part.PropertyList.ContainsKey(property.DisplayName))
                                {
                                    // Keeps all the text after the first colon; a value with no
                                    // colon throws here and is reported by the inner catch.
                                    string displayValue = property.Value.ToString().Split(new char[] { ':' }, 2)[1];
                                    // For example, "Type: Wall" stores " Wall" with its leading
                                    // space, "A:B:C" stores "B:C", and "Name:" stores nothing.
                                    if (!string.IsNullOrEmpty(displayValue))
                                    {
                                        part.PropertyList.Add(property.DisplayName, displayValue);
                                    }
                                }

                                if (property.Value.IsDateTime && !part.PropertyList.ContainsKey(property.DisplayName))
                                {
                                    DateTime dateValue = property.Value.ToDateTime();
                                    // Keeps the date and time in the invariant culture, the same
                                    // in every culture.
                                    string timeValue = dateValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
                                    if (!string.IsNullOrEmpty(timeValue))
                                    {
                                        part.PropertyList.Add(property.DisplayName, timeValue);
                                    }
                                }
                            }
                            catch
                            {
                                // Shows a message for each failing property, and the loop goes on
                                // to the next property.
                                string errorText = StringTable.GS3VrYB51(1128);
                                MessageBox.Show(errorText, errorText);
                            }
                        }
                    }
                }
            }
            catch
            {
                // An error outside the property loop stops the remaining categories from being
                // read.
                MessageBox.Show("PDFProperties", "PDFProperties");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PdfRelatedModelQuery()
        {
            Reporter.RQSHvZMzsOOrd();
            this.nodeName = "";
        }

        /// <summary>
        /// Depth of the item passed to the previous PDFCreateTreeNode call.
        /// </summary>
        private int previousDepth;

        private int currentDepth;

        /// <summary>
        /// Number of nodes opened on the writer and not yet closed.
        /// </summary>
        private int openNodeCount;

        /// <summary>
        /// Key of the latest item, used as the name of any node it opens.
        /// </summary>
        private string nodeName;
    }
}
