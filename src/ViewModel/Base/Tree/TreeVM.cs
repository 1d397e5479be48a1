using System;
using System.Collections.Generic;
using System.Linq;
using ElviLor.Abstractions.Types;
using ElviLor.Abstractions;
using ElviLor.Data;
using ElviLor.Web.Models;
using ElviLor.ViewModel;
using ElviLor.Web.ViewModel.Extensions;
using ElviLor.Web.Interfaces;
using Newtonsoft.Json;
using System.Text.Json.Serialization;

namespace ElviLor.Web.ViewModel.Base.Tree
{
    /// <summary>
    /// Manages the configuration and behavior options for a tree view component within the web application.
    /// </summary>
    /// <remarks>The TreeOptions class provides properties to customize how the tree view displays and
    /// interacts with data, including settings for checkboxes, automatic scrolling, drag-and-drop operations, and field
    /// mappings for data binding. This class is typically used when configuring tree controls that require flexible display
    /// and interaction settings.</remarks>
    [Serializable]
    public class TreeOptions : Observable
    {
        /// <summary>
        /// Defaults: no checkboxes, auto-scroll and drag-and-drop on. Items bound to the tree are
        /// read through the "text", "image" and "url" field names unless these are overridden.
        /// Template stays null.
        /// </summary>
        public TreeOptions()
        {
            Checkboxes = false;
            AutoScroll = true;
            DragAndDrop = true;
            DataTextField = "text";
            DataImageUrlField = "image";
            DataUrlField = "url";
        }

        /// <summary>
        /// If true, displays a checkbox next to each item for selection purposes.
        /// </summary>
        [JsonProperty("checkboxes")]
        public bool Checkboxes { get; set; }

        /// <summary>
        /// Automatically scrolls the tree when dragging an item close to the top or bottom of the tree's visible area.
        /// </summary>
        [JsonProperty("autoScroll")]
        public bool AutoScroll { get; set; }

        /// <summary>
        /// If true, item positioning via drag and drop is enabled.
        /// </summary>
        [JsonProperty("dragAndDrop")]
        public bool DragAndDrop { get; set; }

        /// <summary>
        /// The image URL field for the data source.
        /// </summary>
        [JsonProperty("dataImageUrlField")]
        public string DataImageUrlField { get; set; }

        /// <summary>
        /// The URL field for the data source.
        /// </summary>
        [JsonProperty("dataUrlField")]
        public string DataUrlField { get; set; }

        /// <summary>
        /// The text field for the data source.
        /// </summary>
        [JsonProperty("dataTextField")]
        public string DataTextField { get; set; }

        /// <summary>
        /// Gets or sets the template string used to format the data content of the tree.
        /// </summary>
        [JsonProperty("template")]
        public string Template { get; set; }
    }

    /// <summary>
    /// Represents an abstract base class for tree view models, providing functionality for managing hierarchical data,
    /// tree options, and selection state within a UI tree component.
    /// </summary>
    /// <remarks>TreeVM<TModel> serves as a foundation for implementing tree-based views that require parent/child
    /// relationships, dynamic updates, and options for tree rendering and user interaction. Derived classes must
    /// implement methods for managing tree data, including adding, updating, removing, and reparenting records.
    /// TreeVM<TModel> integrates with ViewModel infrastructure to enable observable changes and supports
    /// features such as expanded item tracking, tree option configuration, and selected item management. This class is
    /// suitable for scenarios such as organizing, navigating, or editing hierarchical data structures in web
    /// applications.</remarks>
    /// <typeparam name="TModel">The type of data model represented in the tree. Must be a reference type.</typeparam>
    public abstract class TreeVM<TModel> : BaseVM where TModel : class
    {
        /// <summary>
        /// Initializes a new instance of the TreeVM<TModel> class, setting up default tree options.
        /// </summary>
        public TreeVM()
        {
            // Assigned here so TreeOptions is non-null for a new instance unless a caller later
            // sets it to null.
            TreeOptions = new TreeOptions();
        }

        /// <summary>
        /// Gets or sets the configuration options used to control the behavior and appearance of the tree view.
        /// </summary>
        public TreeOptions TreeOptions
        {
            get => Get<TreeOptions>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the function used to determine which tree item is currently expanded.
        /// </summary>
        public Func<TreeItem> ExpandedItemFunc { get; set; }

        /// <summary>
        /// Gets the currently expanded tree item, if any.
        /// </summary>
        /// <remarks>The expanded item is determined by invoking the configured expansion function. If no
        /// expansion function is set, this property returns null.</remarks>
        public TreeItem ExpandedItem
        {
            get
            {
                // ExpandedItemFunc is a plain property outside the Get/Set store. It is evaluated
                // again on every read of ExpandedItem, and no result is cached.
                if (ExpandedItemFunc == null)
                {
                    return null;
                }
                return ExpandedItemFunc.Invoke();
            }
        }

        /// <summary>
        /// Gets or sets the unique identifier of the currently selected item in the tree view.
        /// </summary>
        public GuidString SelectedGuid
        {
            get => Get<GuidString>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the parent item for the current context, identified as a JSON string representation.
        /// </summary>
        public string Parent
        {
            get => Get<string>();
            // Parent, Add and Update act as commands. The JSON is deserialized into TModel and
            // handed to the abstract handler, and nothing is stored, so the getter does not return
            // the last assignment. A JSON literal null passes a null record on.
            set
            {
                ParentRecord(JsonConvert.DeserializeObject<TModel>(value));
                // Data is abstract and computed, so a notification is raised explicitly after
                // every command.
                Changed(() => Data);
            }
        }

        /// <summary>
        /// Gets or sets a JSON-serialized object representing an item to add.
        /// </summary>
        public string Add
        {
            get => Get<string>();
            set
            {
                AddRecord(JsonConvert.DeserializeObject<TModel>(value));
                Changed(() => Data);
            }
        }

        /// <summary>
        /// Gets or sets the JSON representation of the model to update. Setting this property applies the update and
        /// notifies that the Data property has changed.
        /// </summary>
        public string Update
        {
            get => Get<string>();
            set
            {
                UpdateRecord(JsonConvert.DeserializeObject<TModel>(value));
                Changed(() => Data);
            }
        }

        /// <summary>
        /// Gets or sets the unique identifier of the item to remove.
        /// </summary>
        public GuidString Remove
        {
            // Remove is write-only in effect: reads always yield GuidString.Empty, and each
            // assignment calls RemoveRecord.
            get => GuidString.Empty;
            set
            {
                RemoveRecord(value);
                Changed(() => Data);
            }
        }

        /// <summary>Gets the current data collection to be displayed in the tree</summary>
        public abstract IEnumerable<Observable> Data { get; }

        /// <summary>
        /// Sets the parent entity for the current tree node using the specified model.
        /// </summary>
        /// <param name="record">The model representing the parent entity. Cannot be null.</param>
        public abstract void ParentRecord(TModel record);

        /// <summary>
        /// Adds a new record to the collection using the specified model instance.
        /// </summary>
        /// <param name="record">The model representing the record to add. Cannot be null.</param>
        public abstract void AddRecord(TModel record);

        /// <summary>
        /// Updates the specified record with new values.
        /// </summary>
        /// <param name="record">The record to update. Must not be null and should contain any required or updated field values.</param>
        public abstract void UpdateRecord(TModel record);

        /// <summary>
        /// Removes the record with the specified unique identifier.
        /// </summary>
        /// <param name="guid">The unique identifier of the record to remove.</param>
        public abstract void RemoveRecord(GuidString guid);

        /// <summary>
        /// Loads a hierarchical tree structure using items of the default tree item type, starting from the specified
        /// root entity.
        /// </summary>
        /// <param name="rootItem">The entity representing the root node of the tree.</param>
        /// <param name="allRecords">A list containing all entities to include in the tree structure.</param>
        /// <param name="itemMap">An optional action to further customize or map each tree item with its corresponding entity. Can be null.</param>
        /// <returns>A list of tree items representing the loaded hierarchical structure.</returns>
        protected IList<TreeItem> LoadTree(IEntity rootItem, IList<IEntity> allRecords, Action<IEntity, TreeItem> itemMap = null)
        {
            return LoadTree<TreeItem>(rootItem, allRecords, itemMap);
        }

        /// <summary>
        /// Loads and returns a list of tree items representing the specified root entity and its descendants,
        /// using the provided collection of all entities to determine hierarchy.
        /// </summary>
        /// <remarks>Use this method to construct a list of tree items for display in a hierarchical tree
        /// control, where each item corresponds to an entity in the provided collection and may have child items based
        /// on parent-child relationships. The optional mapping action allows for customization of each tree item during
        /// construction.</remarks>
        /// <typeparam name="TTreeItem">The type of tree item to create for each entity, derived from TreeItem and requiring a parameterless constructor.</typeparam>
        /// <param name="rootItem">The entity representing the root node of the tree.</param>
        /// <param name="allRecords">A list of entities representing all possible nodes in the tree, including the root and its descendants.</param>
        /// <param name="itemMap">An optional action to map additional properties or perform custom initialization on each tree item based on its
        /// corresponding entity.</param>
        /// <returns>A list of tree items representing the hierarchical structure of the specified root entity and its
        /// descendants.</returns>
        protected IList<TTreeItem> LoadTree<TTreeItem>(IEntity rootItem, IList<IEntity> allRecords, Action<IEntity, TTreeItem> itemMap = null)
            where TTreeItem : TreeItem, new()
        {
            // Wraps the single root in a list so one code path builds all trees.
            return LoadTree(new List<IEntity>() { rootItem }, allRecords, itemMap);
        }

        /// <summary>
        /// Constructs a hierarchical tree structure using the default tree item type from the provided root entities
        /// and their descendant relationships.
        /// </summary>
        /// <remarks>This method is useful for building tree views or similar hierarchical data controls. The optional mapping action allows customization
        /// of each tree item based on its corresponding entity.</remarks>
        /// <param name="rootItems">The list of root entities to include as top-level items in the tree.</param>
        /// <param name="allRecords">A complete list of entities representing all nodes in the tree, including both root and child items. Must not be
        /// null.</param>
        /// <param name="itemMap">An optional action to further customize or initialize each tree item based on its corresponding entity.</param>
        /// <returns>A list of tree items representing the hierarchical structure defined by the specified entities.</returns>
        protected IList<TreeItem> LoadTree(List<IEntity> rootItems, IList<IEntity> allRecords, Action<IEntity, TreeItem> itemMap = null)
        {
            return LoadTree<TreeItem>(rootItems, allRecords, itemMap);
        }


        /// <summary>
        /// Loads a hierarchical tree structure using the specified root items and all available records.
        /// </summary>
        /// <remarks>This method is useful for constructing a tree model where parent-child relationships
        /// between entities need to be established. The optional mapping action allows for customization of each tree
        /// item, such as setting display properties or handling selection state.</remarks>
        /// <typeparam name="TTreeItem">The type of tree item to load into the tree structure. Must inherit from TreeItem and have a public parameterless constructor.</typeparam>
        /// <param name="rootItems">The list of root entities to include at the top level of the tree. May be null, in which case an empty list is returned.</param>
        /// <param name="allRecords">A list containing all entities from which the tree structure will be built. Must not be null.</param>
        /// <param name="itemMap">An optional action to further map or transform each tree item based on its corresponding entity. Can be used to
        /// set additional properties on the tree item.</param>
        /// <returns>A list of tree items representing the hierarchical structure created from the specified root items and records.</returns>
        protected IList<TTreeItem> LoadTree<TTreeItem>(List<IEntity> rootItems, IList<IEntity> allRecords, Action<IEntity, TTreeItem> itemMap = null)
            where TTreeItem : TreeItem, new()
        {
            var tree = new List<TTreeItem>();
            // A null or empty root list yields an empty tree, and null roots are skipped. A root
            // whose Guid is absent from allRecords still adds an entry, which is null.
            if (rootItems != null && rootItems.Any())
            {
                foreach (var rootItem in rootItems)
                {
                    if (rootItem != null)
                    {
                        tree.Add(LoadTreeItem<TTreeItem>(rootItem.Guid, allRecords, itemMap));
                    }
                }
            }
            return tree;
        }

        /// <summary>
        /// Recursively loads a tree item and its children from a collection of entities.
        /// </summary>
        /// <typeparam name="TTreeItem">The type of tree item to load, which must inherit from TreeItem and have a public parameterless constructor.</typeparam>
        /// <param name="guid">The unique identifier of the entity for which to create a tree item.</param>
        /// <param name="allRecords">A list containing all entities used to build the tree hierarchy.</param>
        /// <param name="itemMap">An optional action that allows custom initialization or mapping of the tree item for the specified entity.</param>
        /// <returns>The constructed tree item representing the entity and its descendants, or null if no entity with the
        /// specified identifier is found.</returns>
        protected TTreeItem LoadTreeItem<TTreeItem>(GuidString guid, IList<IEntity> allRecords, Action<IEntity, TTreeItem> itemMap = null) where TTreeItem : TreeItem, new()
        {
            // The first record with a matching Guid wins, so duplicate Guids resolve to the
            // earliest one. allRecords must not be null.
            var item = allRecords.FirstOrDefault(i => i.Guid == guid);
            if (item == null)
            {
                return default(TTreeItem);
            }

            // Only records that implement IParentedEntity can be children. The whole list is
            // scanned once per node, so building n nodes costs about n² comparisons. Parent links
            // must not form a cycle, including a record naming itself as parent, or the recursion
            // never ends.
            var children = allRecords.Where(i => (i as IParentedEntity)?.ParentGuid == guid).ToList();

            // Every node starts expanded. CanExpand is true only when at least one child exists.
            var entry = new TTreeItem()
            {
                Guid = item.Guid,
                CanExpand = children.Any(),
                Expanded = true
            };

            // itemMap runs before the children are attached, so entry.Items is still empty when it
            // sees the entry.
            if (itemMap != null)
            {
                itemMap(item, entry);
            }

            if (children.Any())
            {
                foreach (var child in children)
                {
                    // Children keep their order in allRecords. With records R, A (parent R), B
                    // (parent A) and C (parent R), and root R, the result is R → [A → [B], C].
                    // Each child Guid comes from allRecords, so this lookup always finds a record.
                    var childEntry = LoadTreeItem(child.Guid, allRecords, itemMap);
                    entry.Items.Add(childEntry);
                }
            }

            return entry;
        }
    }
}
