using System;
using System.Runtime.CompilerServices;
using System.Windows.Media.Media3D;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.DocumentParts;
using Autodesk.Navisworks.Api.Interop.ComApi;
using NavisworksTraversal;
using VMModelContainer;

namespace Converters
{
    internal class NavisworksHelpers
    {
        private NWQueryData GetSelectedModelItemsCollection()
        {
            ModelItemEnumerableCollection modelItemCollection;
            var nwQueryData = new NWQueryData();

            // Only the first selected item's hidden state is checked; if it is visible the whole
            // selection is exported, otherwise the whole model is.
            if (Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentSelection.SelectedItems.Count > 0 &&
                !Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentSelection.SelectedItems[0].IsHidden)
            {
                // Selected items expand to themselves plus all their descendants, so nested
                // geometry under a selected group is exported.
                modelItemCollection =
                    Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentSelection.SelectedItems.DescendantsAndSelf;

                nwQueryData.m_AreEntitiesSelected = true;
            }
            else
            {
                modelItemCollection =
                    Autodesk.Navisworks.Api.Application.ActiveDocument.Models.RootItemDescendantsAndSelf;
            }

            nwQueryData.m_ModelItemFinalCollection = modelItemCollection;
            // The enumerator is taken once here, so callers walk this collection from its start.
            nwQueryData.m_Enumerator = modelItemCollection.GetEnumerator();

            return nwQueryData;
        }

        public void DoNothing()
        {
        }

        public static string GetItemKey(object o)
        {
            string s;
            // Name fallback order: own display name, then first child's name for an insert, then
            // class display name, then class name.
            if (!string.IsNullOrEmpty(((ModelItem) o).DisplayName))
                s = ((ModelItem) o).DisplayName;
            else if (((ModelItem) o).IsInsert && ((ModelItem) o).Children.First != null)
                s = ((ModelItem) o).Children.First.DisplayName;
            else if (!string.IsNullOrEmpty(((ModelItem) o).ClassDisplayName))
                s = ((ModelItem) o).ClassDisplayName;
            else
                s = ((ModelItem) o).ClassName;

            // Spaces become underscores, so "Basic Wall" yields "Basic_Wall".
            s = s.Replace(' ', '_');

            // Reached when every name source was empty.
            if (string.IsNullOrEmpty(s)) s = "unnamed";

            return s;
        }

        public static string GetInstanceGuidText(object o)
        {
            // Falls back to the parent's GUID, then to an empty string when neither item has one.
            return ((ModelItem) o).InstanceGuid != Guid.Empty
                ? ((ModelItem) o).InstanceGuid.ToString()
                : ((ModelItem) o).Parent != null &&
                  ((ModelItem) o).Parent.InstanceGuid != Guid.Empty
                    ? ((ModelItem) o).Parent.InstanceGuid.ToString()
                    : "";
        }

        public static Matrix3D ToMatrix3D(object o)
        {
            // Reads elements 1 to 16, so the array must hold at least 17 slots; they fill the
            // matrix row by row.
            return new Matrix3D(
                (double) ((Array) o).GetValue(1), (double) ((Array) o).GetValue(2), (double) ((Array) o).GetValue(3),
                (double) ((Array) o).GetValue(4), (double) ((Array) o).GetValue(5), (double) ((Array) o).GetValue(6),
                (double) ((Array) o).GetValue(7), (double) ((Array) o).GetValue(8), (double) ((Array) o).GetValue(9),
                (double) ((Array) o).GetValue(
                    10),
                (double) ((Array) o).GetValue(11), (double) ((Array) o).GetValue(12), (double) ((Array) o).GetValue(
                    13),
                (double) ((Array) o).GetValue(14), (double) ((Array) o).GetValue(15), (double) ((Array) o).GetValue(
                    16));
        }

        public static VMMaterial ToMaterial(object o)
        {
            // Element 14 is transparency, so alpha is 1 minus it; 0.25 gives alpha 0.75 on all
            // four colours.
            var vMColor = new VMColor((float) ((Array) o).GetValue(1), (float) ((Array) o).GetValue(2),
                (float) ((Array) o).GetValue(3), 1f - (float) ((Array) o).GetValue(14));

            var vMColor2 = new VMColor((float) ((Array) o).GetValue(4), (float) ((Array) o).GetValue(5),
                (float) ((Array) o).GetValue(6), 1f - (float) ((Array) o).GetValue(14));

            var vMColor3 = new VMColor((float) ((Array) o).GetValue(7), (float) ((Array) o).GetValue(8),
                (float) ((Array) o).GetValue(9), 1f - (float) ((Array) o).GetValue(14));

            var vMColor4 = new VMColor((float) ((Array) o).GetValue(10), (float) ((Array) o).GetValue(11),
                (float) ((Array) o).GetValue(12), 1f - (float) ((Array) o).GetValue(14));

            // The second colour is passed first, so elements 4 to 6 and 1 to 3 swap places in the
            // material.
            return new VMMaterial(vMColor2, vMColor, vMColor3, vMColor4);
        }
    }
}
