using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.Navisworks.Api;

using VMModelContainer;
using WriterFactory;

namespace NavisworksTraversal
{
	/// <summary>
	/// Builds the PDF model tree from Navisworks model items, following their depth in the model hierarchy,
	/// and collects selected item properties into the exported part.
	/// </summary>
	public class PdfRelatedModelQuery
	{
		private int m_nPrevLevel;
		private int m_nLevel;
		private int m_nOpenNodeCount;
		private string m_strNodeName;

		/// <summary>
		/// Errors while walking the tree are swallowed, so a failed item leaves the open-node count
		/// as it was.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PDFCreateTreeNode(ModelItem item, WriterFactoryInterface iFactory, double detailingLevel, double skipSurfaceArea)
		{
			try
			{
                // Depth is 1-based: a root item with no ancestors is level 1, its child level 2.
                m_nLevel = item.Ancestors.Count() + 1;
                int nDiff = m_nLevel - m_nPrevLevel;
                m_nPrevLevel = m_nLevel;
                m_strNodeName = Converters.NavisworksHelpers.GetItemKey(item);

                // A sibling at the same depth closes the node still open at that level, when
                // m_nOpenNodeCount reaches this depth; as below, only an item without geometry opens one.
                if (nDiff == 0)
                {
                    if (m_nOpenNodeCount >= m_nLevel)
                    {
                        iFactory.CloseTreeNode();
                        m_nOpenNodeCount--;
                    }
                    if (item.HasGeometry)
                    {
                        return;
                    }
                    iFactory.OpenTreeNode(m_strNodeName);
                    m_nOpenNodeCount++;
                }
                else if (nDiff > 0)
                {
                    // Deeper items open a new tree node only when they have no geometry; geometry
                    // leaves never get a node of their own.
                    if (!item.HasGeometry)
                    {
                        iFactory.OpenTreeNode(m_strNodeName);
                        m_nOpenNodeCount++;
                    }
                }
                else
                {
                    // nDiff is negative here, so this runs once per level climbed, e.g. from level
                    // 5 to 3 it tries two closes. The m_nOpenNodeCount check keeps it from closing nodes
                    // that were never opened.
                    for (int n = 0; n > nDiff; n--)
                    {
                        if (m_nOpenNodeCount > 0)
                        {
                            iFactory.CloseTreeNode();
                            m_nOpenNodeCount--;
                        }
                    }

                    // After climbing, a sibling node may still be open at this depth; close it
                    // before this item's node opens, or before a geometry item is written.
                    if (m_nLevel <= m_nOpenNodeCount)
                    {
                        iFactory.CloseTreeNode();
                        m_nOpenNodeCount--;
                    }

                    if (item.HasGeometry)
                    {
                        return;
                    }
                    iFactory.OpenTreeNode(m_strNodeName);
                    m_nOpenNodeCount++;
                }
			}
			catch { }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PrcCloseOpenNodes(WriterFactoryInterface iFactory)
		{
			// Closes at most m_nLevel nodes and stops early once m_nOpenNodeCount is zero, so only nodes
			// this class opened are closed.
			for(int i = 0;i < m_nLevel;i++)
			{
                if (m_nOpenNodeCount <= 0)
                {
                    break;
                }
                iFactory.CloseTreeNode();
                m_nOpenNodeCount--;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PDFProperties(ModelItem item, ref VMModelContainer.VMPart part)
        {
            string strDisplayValue = "";
            string strTimeValue = "";
            DateTime dtTime;

            try
            {
                foreach (var category in item.PropertyCategories)
                {
                    if (category.Name.Contains("Ifc2x3_ProductObject") || category.Name.Contains("Item") || category.Name.Contains("Element") ||
                    category.Name.Contains("Ifc2x3_RelSpaceBoundary") || category.Name.Contains("Ifc2x3_Flow") ||
                    category.Name.Contains("Ifc2x3_RelReferencedInSpatialStructure"))
                    {
                        foreach (var prop in category.Properties)
                        {
                            try
                            {
                                if (prop.Value.IsDisplayString)
                                {
                                    // The first category that supplies a display name wins; later
                                    // duplicates are skipped.
                                    if (!part.PropertyList.ContainsKey(prop.DisplayName))
                                    {
                                        // Keeps all the text after the first colon, e.g.
                                        // "DisplayString:Wall" gives "Wall". With no colon the
                                        // index throws and the inner catch reports it.
                                        strDisplayValue = prop.Value.ToString().Split(new char[] { ':' }, 2)[1];
                                        if (!String.IsNullOrEmpty(strDisplayValue))
                                        {
                                            part.PropertyList.Add(prop.DisplayName, strDisplayValue);
                                        }
                                    }
                                }

                                if (prop.Value.IsDateTime)
                                {
                                    if (part.PropertyList.ContainsKey(prop.DisplayName))
                                    {
                                        continue;
                                    }

                                    dtTime = prop.Value.ToDateTime();
                                    // Keeps the date and time in the invariant culture, e.g.
                                    // "01/02/2024 14:05:00", the same in every culture.
                                    strTimeValue = dtTime.ToString(System.Globalization.CultureInfo.InvariantCulture);

                                    if (String.IsNullOrEmpty(strTimeValue))
                                    {
                                        continue;
                                    }
                                    part.PropertyList.Add(prop.DisplayName, strTimeValue);
                                }
                            }
                            catch
                            {
                                System.Windows.MessageBox.Show("PDFProperties ERROR", "PDFProperties ERROR");
                            }
                        }
                    }
                }
            }
            catch
            {
                System.Windows.MessageBox.Show("PDFProperties ERROR", "PDFProperties ERROR");
            }
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PdfRelatedModelQuery()
		{
			m_strNodeName = "";
		}
	}
}
