using System.Collections.Generic;
using Autodesk.Navisworks.Api;

namespace NavisworksTraversal
{
    /// <summary>
    /// The items an export walks: whether they are the selection, the collection and its enumerator.
    /// </summary>
    internal class NWQueryData
    {
        public bool m_AreEntitiesSelected;
        public ModelItemEnumerableCollection m_ModelItemFinalCollection;
        public IEnumerator<ModelItem> m_Enumerator;
    }
}
