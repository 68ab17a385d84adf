using System.Windows;
using VMModelContainer =  VMContainer.VMModelContainer;
using WriterFactory = CommonPDFWriterFactory.WriterFactory;
using Autodesk.Navisworks.Api;
using System;
using System.Linq;

namespace NavisworksTraversal
{
    public class PdfRelatedModelQuery
    {
        #region class memeber
        int previousDepth;         // currentDepth of the previous item
        int currentDepth;          // currentDepth;
        int openNodeCount;         // openNodeCount;        
        string nodeName = GetResourceString(1164);
        #endregion

        #region function members
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PDFCreateTreeNode(ModelItem item, WriterFactory.WriterFactoryInterface iFactory,
            double detailingLevel, double skipSurfaceArea)
        {
            try
            {
                // Depth is one more than the ancestor count, so a root item has depth 1.
                currentDepth = item.Ancestors.Count() + 1;
                int cDepth;
                // Positive means the item is deeper than the previous one, negative means
                // shallower, and zero means a sibling at the same depth.
                int depthChange = currentDepth - previousDepth;
                // This is stored before any early return, so the next item's depth change is
                // always measured against this item, even if this one opens no node.
                previousDepth = currentDepth;
                nodeName = (string)ComInteropHelper.GetNodeName(item);

                if (depthChange == 0)
                {
                    // the two nodes are on the same level: a node still open at this depth is
                    // closed, and only an item without geometry opens one
                    if (openNodeCount >= currentDepth)
                    {
                        iFactory.CloseTreeNode();
                        openNodeCount--;
                    }
                    if (item.HasGeometry)
                        return;
                    iFactory.OpenTreeNode(nodeName);
                    openNodeCount++;
                }
                else if (depthChange > 0)
                {
                    // the previous node is the outside node of the current node
                    if (item.HasGeometry)
                        return;
                    iFactory.OpenTreeNode(nodeName);
                    openNodeCount++;
                }
                else
                {
                    // close the nodes below the last common parent
                    for (cDepth = 0; cDepth > depthChange; cDepth--)
                    {
                        // The guard keeps openNodeCount from dropping below zero when fewer nodes are open
                        // than levels were stepped up.
                        if (openNodeCount > 0)
                        {
                            iFactory.CloseTreeNode();
                            openNodeCount--;
                        }
                    }

                    // If openNodeCount still reaches this depth, that node is a finished sibling,
                    // so it is closed before this item's node is opened or its geometry written.
                    if (currentDepth <= openNodeCount)
                    {
                        iFactory.CloseTreeNode();
                        openNodeCount--;
                    }

                    if (item.HasGeometry)
                        return;
                    iFactory.OpenTreeNode(nodeName);
                    openNodeCount++;
                }
            }
            catch
            {
            }
        }

        //Close opening node
        //<param name="iFactory">Interface to interact with PDF shell</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PrcCloseOpenNodes(WriterFactory.WriterFactoryInterface iFactory)
        {
            // At most as many nodes as the last item's depth are closed, stopping once openNodeCount
            // reaches zero.
            for (int i = 0; i < currentDepth; i++)   // several nodes must be closed
            {
                if (openNodeCount > 0)
                {
                    iFactory.CloseTreeNode();
                    openNodeCount--;
                }
                if (openNodeCount <= 0)
                    break;
            }
        }

        //information of model parts
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PDFProperties(ModelItem item, ref VMModelContainer.VMPart part)
        {
            string name;
            string time;
            try
            {
                foreach (PropertyCategory category in item.PropertyCategories)
                {
                    // Only categories whose name contains one of these resource strings are read.
                    if (category.Name.Contains(GetResourceString(902)) || category.Name.Contains(GetResourceString(922)) ||
                        category.Name.Contains(GetResourceString(966)) || category.Name.Contains(GetResourceString(998)) ||
                        category.Name.Contains(GetResourceString(1040)) || category.Name.Contains(GetResourceString(1074)))
                    {
                        foreach (DataProperty property in category.Properties)
                        {
                            // A failing property shows a message and then the loop continues with
                            // the next property.
                            try
                            {
                                if (property.Value.IsDisplayString)
                                {
                                    // The first value stored for a display name is kept, and later
                                    // duplicates from other categories are skipped.
                                    if (!part.PropertyList.ContainsKey(property.DisplayName))
                                    {
                                        // All the text after the first colon is kept. A value
                                        // with no colon throws here and is reported by the inner
                                        // catch.
                                        name = property.Value.ToString().Split(new char[] { ':' }, 2)[1];
                                        if (!string.IsNullOrEmpty(name))
                                            part.PropertyList.Add(property.DisplayName, name);
                                    }
                                }
                                else if (property.Value.IsDateTime)
                                {
                                    if (!part.PropertyList.ContainsKey(property.DisplayName))
                                    {
                                        System.DateTime dt = property.Value.ToDateTime();
                                        // This keeps the date and time in the invariant culture,
                                        // the same in every culture.
                                        time = dt.ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        if (!string.IsNullOrEmpty(time))
                                            part.PropertyList.Add(property.DisplayName, time);
                                    }
                                }
                            }
                            catch
                            {
                                MessageBox.Show(GetResourceString(1128), GetResourceString(1128));
                            }
                        }
                    }

                }
            }
            catch
            {
                MessageBox.Show(GetResourceString(1146), GetResourceString(1146));
            }
        }

        private static string GetResourceString(int id)
        {
            return StringResources.ResourceLookup.GetString(id);
        }
        #endregion
    }
}
