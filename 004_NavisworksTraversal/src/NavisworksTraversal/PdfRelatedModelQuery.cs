using Autodesk.Navisworks.Api;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace NavisworksTraversal
{
    /// <summary>
    /// Keeps the depth and open-node count between calls, so items must be passed in tree order and
    /// one instance should serve one export.
    /// </summary>
    public class PdfRelatedModelQuery
    {
        private int previousDepth;
        private int currentDepth;
        private int openNodeCount;

        /// <summary>
        /// Create the required model tree node levels for the 2D PDF
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PDFCreateTreeNode(ModelItem item, WriterFactory.WriterFactoryInterface iFactory, double detailingLevel, double skipSurfaceArea)
        {
            try
            {
                // Depth counted from the root: an item with no ancestors has depth 1.
                currentDepth = item.Ancestors.Count() + 1;

                // Calculate if new nodes will appear in the PDF layer tree
                int depthChange = (currentDepth - previousDepth);
                // Stored before any node is written, so the next call compares against this item
                // even if a write below throws.
                previousDepth = currentDepth;
                string name = item.DisplayName.ToString();

                // The item is deeper than the last one
                if (depthChange > 0)
                {
                    // Only an item without geometry gets its own node
                    if (item.HasGeometry == false)
                    {
                        iFactory.OpenTreeNode(name); //Open treenode
                        openNodeCount++;
                    }
                }
                else if (depthChange == 0) // The item is on the same level as the last one
                {
                    // Close the node of the previous sibling
                    if (openNodeCount >= currentDepth)
                    {
                        iFactory.CloseTreeNode();
                        openNodeCount--;
                    }
                    // Only an item without geometry gets its own node
                    if (item.HasGeometry == false)
                    {
                        iFactory.OpenTreeNode(name); //Open treenode
                        openNodeCount++;
                    }
                }
                else
                {
                    // depthChange is negative here, so this runs -depthChange times: previous depth 5,
                    // current depth 3 gives two closes. The openNodeCount check keeps the count from
                    // going below zero.
                    for (int i = 0; i > depthChange; i--)
                    {
                        if (openNodeCount > 0)
                        {
                            iFactory.CloseTreeNode(); //close all levels that are too much
                            openNodeCount--;
                        }
                    }

                    if (item.HasGeometry == false)
                    {
                        // If the count of open nodes still reaches this depth, the last node
                        // belongs to a sibling and is closed before this item's node opens.
                        if (currentDepth <= openNodeCount)
                        {
                            iFactory.CloseTreeNode();
                            openNodeCount--;
                        }
                        iFactory.OpenTreeNode(name); //Open treenode
                        openNodeCount++;
                    }
                    else if (currentDepth <= openNodeCount)
                    {
                        // A geometry item closes a sibling's node still open at this depth.
                        iFactory.CloseTreeNode();
                        openNodeCount--;
                    }
                }
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PrcCloseOpenNodes(WriterFactory.WriterFactoryInterface iFactory)
        {
            // Closes at most as many nodes as the depth of the last item seen, stopping once none
            // are open.
            for (int j = 0; j < currentDepth; j++)
            {
                if (openNodeCount > 0)
                {
                    iFactory.CloseTreeNode();
                    openNodeCount--;
                }
            }
        }

        /// <summary>
        /// Write out the categories and the properties attached to it
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PDFProperties(ModelItem item, ref VMModelContainer.VMPart part)
        {
            try
            {
                PropertyCategoryCollection PropCatCol = item.PropertyCategories;
                string data = "";
                string time = "";
                foreach (PropertyCategory PropCat in PropCatCol)
                {
                    // Substring match, so any category name that contains one of these texts is
                    // included.
                    if (PropCat.Name.Contains("LCOM_LBIM_NAVISWORKS") ||
                        PropCat.Name.Contains("LCOM_LBIM_TRADE") ||
                        PropCat.Name.Contains("LCOM_LBIM_QS") ||
                        PropCat.Name.Contains("LCOM_LBIM_PROJECT") ||
                        PropCat.Name.Contains("LCOM_LBIM_SPATIAL_STRUCTURE") ||
                        PropCat.Name.Contains("LCOM_LBIM_CLASSIFICATION_MANAGEMENT"))
                    {
                        DataPropertyCollection PropCol = PropCat.Properties;
                        //This part is checking the properties in a PropertyCategory
                        foreach (DataProperty dataPropertie in PropCol)
                        {
                            try
                            {
                                if (dataPropertie.Value.IsDisplayString)
                                {
                                    // Only the first value for a display name is kept; the same
                                    // name in a later category or property is skipped.
                                    if (!part.PropertyList.ContainsKey(dataPropertie.DisplayName))
                                    {
                                        string valueText = dataPropertie.Value.ToString(); // The value of the property
                                        // Keeps all the text after the first colon:
                                        // "DisplayString:Wall" gives "Wall". A value without a
                                        // colon throws at the index and goes to the inner catch.
                                        string[] valueParts = valueText.Split(new char[] { ':' }, 2); //cut the string into a shorter one
                                        data = valueParts[1];
                                        // Leaves the name unset, so a later property with the same
                                        // name can still fill it.
                                        if (string.IsNullOrEmpty(data)) continue; //do nothing when it is empty
                                        part.PropertyList.Add(dataPropertie.DisplayName, data);//add the property to the Part class
                                    }
                                }

                                if (dataPropertie.Value.IsDateTime)
                                {
                                    if (!part.PropertyList.ContainsKey(dataPropertie.DisplayName))
                                    {
                                        DateTime dt = dataPropertie.Value.ToDateTime();//converting the time into a showable time
                                        // The date and time in the invariant culture, the same in
                                        // every culture, for example "01/02/2024 14:05:00".
                                        time = dt.ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        if (!string.IsNullOrEmpty(time))
                                        {
                                            part.PropertyList.Add(dataPropertie.DisplayName, time);//add the property to the Part class
                                        }
                                    }
                                }
                            }
                            catch
                            {
                                // A failure here only skips this property; the loop goes on with
                                // the next one.
                                MessageBox.Show("Propertie shit bro", "Propertie shit bro");
                            }
                        }
                    }
                }
            }
            catch
            {
                MessageBox.Show("This is so fucked up atm", "This is so fucked up atm");
            }
        }
    }
}
