/*
 * Models solution items and the solution menu for JSON transport. SolutionItemModel carries an
 * item's identity, parent link, component, sequence and type, and SolutionDetailModel adds payload
 * data, an object guid and an argument dictionary, and can be filled from a stored directory item.
 * The menu models form a tree: a menu holds groups, a group holds items, and an item holds child
 * groups. A menu item created from a component guid looks up that component through the manager's
 * solution feature and copies its add and delete permissions and its item type.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Enums;
using ElviLor.Features.Solution;
using ElviLor.Managers.Engine;
using ElviLor.Solution;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace ElviLor.Web.Models.Solution
{
    [System.Serializable()]
    public class SolutionItemModel : TreeItem, ISolutionItemModel
    {
        [JsonProperty("solutionItemGuid")]
        public virtual GuidString? SolutionItemGuid { get; set; }

        [JsonProperty("parentSolutionItemGuid")]
        public virtual GuidString? ParentSolutionItemGuid { get; set; }

        [JsonProperty("componentGuid")]
        public virtual GuidString ComponentGuid { get; set; }

        [JsonProperty("sequence")]
        public virtual int? Sequence { get; set; }

        [JsonProperty("itemType")]
        [JsonConverter(typeof(StringEnumConverter))]
        public virtual SolutionItemType ItemType { get; set; }
        
        [JsonProperty("itemClasses")]
        public virtual string ItemClasses { get; set; }

    }

    [System.Serializable()]
    public class SolutionDetailModel : SolutionItemModel, ISolutionDetailModel
    {
        public SolutionDetailModel()
        {
            // The empty dictionary lets callers add arguments without a null check; Data and
            // SolutionObjectGuid stay unset.
            Arguments = new Dictionary<string, object>();
        }
        
        /// <summary>
        /// Copies guid, parent guid, component guid, sequence and type from the stored item, and
        /// takes Arguments from the item's parameters instead of starting empty; ItemClasses, Data
        /// and SolutionObjectGuid are left unset.
        /// </summary>
        public SolutionDetailModel(Data.Directory.Entities.ISolutionItem solutionItem)
        {
            SolutionItemGuid = solutionItem.Guid;
            ParentSolutionItemGuid = solutionItem.ParentGuid;
            ComponentGuid = solutionItem.ComponentGuid;
            Sequence = solutionItem.Sequence;
            ItemType = solutionItem.ItemType;
            Arguments = solutionItem.GetParametersAsDictionary();
        }

        [JsonProperty("data")]
        public virtual string Data { get; set; }

        [JsonProperty("objectGuid")]
        public virtual GuidString SolutionObjectGuid { get; set; }

        public virtual IDictionary<string, object> Arguments { get; set; }
    }



    [System.Serializable()]
    public class SolutionMenuModel : ISolutionMenuModel
    {
        public SolutionMenuModel()
        {
            MenuGroups = new List<ISolutionMenuGroupModel>();
        }

        public List<ISolutionMenuGroupModel> MenuGroups { get; set; }
    }
    


    [System.Serializable()]
    public class SolutionMenuGroupModel : ISolutionMenuGroupModel
    {
        public SolutionMenuGroupModel()
        {
            MenuItems = new List<ISolutionMenuItemModel>();
        }
        public List<ISolutionMenuItemModel> MenuItems { get; set; }
    }

    [System.Serializable()]
    public class SolutionMenuItemModel : ISolutionMenuItemModel
    {
        public virtual GuidString ComponentGuid { get; set; }
        public virtual string Text { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public virtual SolutionItemType ItemType { get; set; }
        public virtual bool CanAdd { get; set; }
        public virtual bool CanDelete { get; set; }
        public virtual List<string> Classes { get; set; }
        /// <summary>
        /// Children holds groups rather than items, so nesting alternates between group and item
        /// levels.
        /// </summary>
        public virtual List<ISolutionMenuGroupModel> Children { get; set; }

        /// <summary>
        /// A Children list that a caller sets to null counts the same as an empty list.
        /// </summary>
        public virtual bool HasChildren => Children != null && Children.Count > 0;

        public SolutionMenuItemModel()
        {
            Children = new List<ISolutionMenuGroupModel>();
            Classes = new List<string>();
        }

        /// <summary>
        /// Chains through the text constructor to the parameterless one, so Children and Classes
        /// exist before the component lookup runs.
        /// </summary>
        public SolutionMenuItemModel(string text, GuidString componentGuid)
            : this(text)
        {
            ComponentGuid = componentGuid;

            // If no component matches the guid, CanAdd and CanDelete stay false and ItemType keeps
            // its enum default.
            var component = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<ISolutionCarbonFeature>()
                .GetSolutionItemComponent(componentGuid);

            if (component != null)
                LoadComponent(component);
        }

        public SolutionMenuItemModel(string text, Components.SolutionItem.ISolutionItemComponent component)
            : this(text)
        {
            LoadComponent(component);
        }


        public SolutionMenuItemModel(string text) : this()
        {
            Text = text;
        }

        /// <summary>
        /// Copies only permissions and type; the component overload leaves ComponentGuid unset.
        /// </summary>
        private void LoadComponent(Components.SolutionItem.ISolutionItemComponent component)
        {
            CanAdd = component.CanAdd;
            CanDelete = component.CanDelete;
            ItemType = component.ItemType;
        }

    }
}
