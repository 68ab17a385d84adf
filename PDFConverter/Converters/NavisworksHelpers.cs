/*
 * Reads Navisworks model data: it picks the items to process, builds a text key and a GUID string
 * for an item, and turns 1-based arrays into a WPF Matrix3D and a VMMaterial. The private query
 * method uses the current selection with its descendants when something is selected and the first
 * selected item is visible. Otherwise it uses every item under the document's models, and it
 * records which case applied. The static converters take plain objects, so callers must pass
 * ModelItem instances or arrays holding boxed doubles or floats, or the casts throw.
 */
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

            // Only the first selected item's hidden state is checked, so a selection whose first
            // item is hidden falls back to the whole document.
            if (Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentSelection.SelectedItems.Count > 0 &&
                !Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentSelection.SelectedItems[0].IsHidden)
            {
                modelItemCollection =
                    Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentSelection.SelectedItems.DescendantsAndSelf;

                // This flag is set only on this branch, which lets callers tell a selection-based
                // run from a whole-model run.
                nwQueryData.m_AreEntitiesSelected = true;
            }
            else
            {
                modelItemCollection =
                    Autodesk.Navisworks.Api.Application.ActiveDocument.Models.RootItemDescendantsAndSelf;
            }

            nwQueryData.m_ModelItemFinalCollection = modelItemCollection;
            // The enumerator is taken up front and stored beside the collection it came from.
            nwQueryData.m_Enumerator = modelItemCollection.GetEnumerator();

            return nwQueryData;
        }

        public void DoNothing()
        {
        }

        /// <summary>
        /// Takes the first usable name in this order: the display name, then an insert's first
        /// child display name, then the class display name, then the class name.
        /// </summary>
        public static string GetItemKey(object item)
        {
            string name;
            if (!string.IsNullOrEmpty(((ModelItem) item).DisplayName))
                name = ((ModelItem) item).DisplayName;
            else if (((ModelItem) item).IsInsert && ((ModelItem) item).Children.First != null)
                name = ((ModelItem) item).Children.First.DisplayName;
            else if (!string.IsNullOrEmpty(((ModelItem) item).ClassDisplayName))
                name = ((ModelItem) item).ClassDisplayName;
            else
                name = ((ModelItem) item).ClassName;

            // Spaces become underscores, so "Wall Segment" gives "Wall_Segment".
            name = name.Replace(' ', '_');

            // An empty result, such as an empty child display name or class name, becomes
            // "unnamed".
            if (string.IsNullOrEmpty(name)) name = "unnamed";

            return name;
        }

        /// <summary>
        /// Returns the item's own instance GUID, else its parent's, else an empty string when
        /// neither is set.
        /// </summary>
        public static string GetInstanceGuidText(object item)
        {
            return ((ModelItem) item).InstanceGuid != Guid.Empty
                ? ((ModelItem) item).InstanceGuid.ToString()
                : ((ModelItem) item).Parent != null &&
                  ((ModelItem) item).Parent.InstanceGuid != Guid.Empty
                    ? ((ModelItem) item).Parent.InstanceGuid.ToString()
                    : "";
        }

        /// <summary>
        /// Elements 1 to 16 fill the matrix row by row, so elements 13 to 15 become OffsetX,
        /// OffsetY and OffsetZ, and 16 becomes M44.
        /// </summary>
        public static Matrix3D ToMatrix3D(object values)
        {
            return new Matrix3D(
                (double) ((Array) values).GetValue(1), (double) ((Array) values).GetValue(2), (double) ((Array) values).GetValue(3),
                (double) ((Array) values).GetValue(4), (double) ((Array) values).GetValue(5), (double) ((Array) values).GetValue(6),
                (double) ((Array) values).GetValue(7), (double) ((Array) values).GetValue(8), (double) ((Array) values).GetValue(9),
                (double) ((Array) values).GetValue(
                    10),
                (double) ((Array) values).GetValue(11), (double) ((Array) values).GetValue(12), (double) ((Array) values).GetValue(
                    13),
                (double) ((Array) values).GetValue(14), (double) ((Array) values).GetValue(15), (double) ((Array) values).GetValue(
                    16));
        }

        /// <summary>
        /// Elements 1-3, 4-6, 7-9 and 10-12 are the ambient, diffuse, specular and emissive RGB
        /// values, and element 14 is read as transparency: each alpha is 1 minus it, so 0.25 gives
        /// 0.75.
        /// </summary>
        public static VMMaterial ToMaterial(object appearance)
        {
            var ambientColor = new VMColor((float) ((Array) appearance).GetValue(1), (float) ((Array) appearance).GetValue(2),
                (float) ((Array) appearance).GetValue(3), 1f - (float) ((Array) appearance).GetValue(14));

            var diffuseColor = new VMColor((float) ((Array) appearance).GetValue(4), (float) ((Array) appearance).GetValue(5),
                (float) ((Array) appearance).GetValue(6), 1f - (float) ((Array) appearance).GetValue(14));

            var specularColor = new VMColor((float) ((Array) appearance).GetValue(7), (float) ((Array) appearance).GetValue(8),
                (float) ((Array) appearance).GetValue(9), 1f - (float) ((Array) appearance).GetValue(14));

            var emissiveColor = new VMColor((float) ((Array) appearance).GetValue(10), (float) ((Array) appearance).GetValue(11),
                (float) ((Array) appearance).GetValue(12), 1f - (float) ((Array) appearance).GetValue(14));

            // VMMaterial takes the diffuse colour first and the ambient colour second, which is
            // not the order the colours are read in.
            return new VMMaterial(diffuseColor, ambientColor, specularColor, emissiveColor);
        }
    }
}
