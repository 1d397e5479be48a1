/*
 * Backs a solution editor: it loads, creates, saves and removes a solution record and edits the
 * tree of solution items under it. Most work happens in property setters: assigning
 * ObjectToAddGuid, SelectedSolutionItemGuid, CloseSolutionItem or the Save, Delete and Unlink
 * properties runs the matching step, marks what changed with Changed and calls PushUpdates. InitVM
 * builds the tree, menu and object-list child models, and SetupVM fills them, so InitVM must run
 * before SetupVM or any setter that touches TreeVM. Item edits arrive as JSON, item details pass
 * through the component, and each write shifts sibling sequences and ends with a tree refresh.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Components.Solution;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Entities.Base;
using ElviLor.Data.Directory.Services;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Solution;
using ElviLor.Web.Attributes;
using ElviLor.Web.Events;
using ElviLor.Web.Models;
using ElviLor.Web.Models.Solution;
using ElviLor.Web.ViewModel.Base.Directory;
using ElviLor.ViewModel;
using Newtonsoft.Json;

#endregion

namespace ElviLor.Web.ViewModel.Engine.Directory.Solution;

/// <summary>
/// Gets each repository from the directory feature's context, fetched from the engine manager on
/// every call rather than held in a field.
/// </summary>
public class EngineSolutionVM : BaseDirectoryComponentVM<EngineSolutionVM, ISolution, ISolutionComponent>
{
    public EngineSolutionVM() { }

    public EngineSolutionVM(ISolution entity) : base(entity) { }

    public EngineSolutionTreeVM TreeVM
    {
        get => Get<EngineSolutionTreeVM>();
        set => Set(value);
    }

    public EngineSolutionMenuVM MenuVM
    {
        get => Get<EngineSolutionMenuVM>();
        set => Set(value);
    }

    public EngineSolutionObjectListVM ObjectListVM
    {
        get => Get<EngineSolutionObjectListVM>();
        set => Set(value);
    }

    public IListOfValuesVM ExistingItemsListVM
    {
        get => Get<IListOfValuesVM>();
        set => Set(value);
    }

    /// <summary>
    /// Flipped on every ObjectToAddGuid assignment so its value always differs from before, even
    /// when the same object is chosen twice; e.g. false becomes true, then false again.
    /// </summary>
    public bool ItemListUpdated
    {
        get => Get<bool>();
        set => Set(value);
    }

    [ModelTarget]
    public GuidString ObjectToAddGuid
    {
        get => Get<GuidString>();
        set
        {
            Set(value);
            // Looks up the chosen object among the component's solution objects; a guid that
            // matches none clears the list instead.
            var objectDefinition = Component.LoadSolutionObjects().FirstOrDefault(x => x.ObjectGuid == value);
            if (objectDefinition != null)
            {
                ExistingItemsListVM = objectDefinition.ListOfValuesVM;
                // Removing before adding keeps a list chosen again from getting the handler twice,
                // which would push each data change twice.
                ExistingItemsListVM.PropertyChanged -= ExistingItemsListVM_PropertyChanged;
                ExistingItemsListVM.PropertyChanged += ExistingItemsListVM_PropertyChanged;
            }
            else
            {
                ExistingItemsListVM = null;
            }

            ItemListUpdated = !ItemListUpdated;
            Changed(() => ItemListUpdated);
            Changed(() => ExistingItemsListVM);
            PushUpdates();
        }
    }

    /// <summary>
    /// Only DataChanged on the list is forwarded; other property changes of the list push nothing.
    /// </summary>
    private void ExistingItemsListVM_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(IListOfValuesVM.DataChanged))
        {
            Changed(() => ExistingItemsListVM);
            PushUpdates();
        }
    }

    [ModelTarget]
    public List<GuidString> OpenSolutionItems
    {
        get => Get<List<GuidString>>();
        set => Set(value);
    }

    [ModelTarget]
    public GuidString SelectedSolutionItemGuid
    {
        get => Get<GuidString>();
        set
        {
            Set(value);
            ISolutionDetailModel solutionDetail;
            // Selecting the solution's own guid shows the solution itself: the detail is built
            // here, with the entity type and guid as arguments, instead of being loaded from an
            // item record through the component.
            if (value == Guid)
            {
                solutionDetail = new SolutionDetailModel
                {
                    SolutionItemGuid = Guid,
                };
                solutionDetail.Arguments.Add("ENTITY_TYPE", "Solution");
                solutionDetail.Arguments.Add("ENTITY_GUID", value);
            }
            else
            {
                var solutionItem = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext()
                    .SolutionItemRepository.Find(value);
                solutionDetail = Component.LoadSolutionDetail(solutionItem);
            }

            // The detail reaches the view only as a JSON string in SelectedSolutionItem.
            SelectedSolutionItem = JsonConvert.SerializeObject(solutionDetail);
            // An item already open is not added again, so one close removes it.
            OpenSolutionItems ??= new List<GuidString>();
            if (!OpenSolutionItems.Contains(value))
                OpenSolutionItems.Add(value);
            Changed(() => OpenSolutionItems);
            Changed(() => SelectedSolutionItem);
            PushUpdates();
        }
    }

    [ModelTarget]
    public GuidString CloseSolutionItem
    {
        get => Get<GuidString>();
        set
        {
            Set(value);
            // Closing a guid that is not open leaves the list untouched and pushes nothing.
            if (OpenSolutionItems != null && OpenSolutionItems.Contains(value))
            {
                OpenSolutionItems.Remove(value);
                Changed(() => OpenSolutionItems);
                PushUpdates();
            }
        }
    }

    public string SelectedSolutionItem
    {
        get => Get<string>();
        set => Set(value);
    }

    public string SaveSolutionItem
    {
        get => Get<string>();
        set
        {
            Set(value);
            if (value != null)
            {
                // Plain items carry no arguments, so SaveItem gets none and stores no parameters
                // for them.
                var solutionItem = JsonConvert.DeserializeObject<SolutionItemModel>(value);
                if (solutionItem != null)
                {
                    SaveItem(solutionItem);
                }
            }
        }
    }

    public string SaveSolutionDetail
    {
        get => Get<string>();
        set
        {
            Set(value);
            if (value != null)
            {
                ISolutionDetailModel solutionDetail = JsonConvert.DeserializeObject<SolutionDetailModel>(value);
                if (solutionDetail != null)
                {
                    // The component may adjust the detail first; its returned model, with that
                    // model's Arguments, is what gets stored.
                    solutionDetail = Component.UpdateFromComponent(solutionDetail);
                    SaveItem(solutionDetail, solutionDetail.Arguments);
                }
            }
        }
    }

    public GuidString DeleteSolutionItem
    {
        get => Get<GuidString>();
        set
        {
            Set(value);
            // Component-side deletion must succeed for the whole subtree before any record is
            // removed; if any item fails, the records stay, yet the tree is still refreshed.
            if (DeleteItem(value))
            {
                UnlinkItem(value);
            }

            TreeVM.UpdateVM();
        }
    }

    public GuidString UnlinkSolutionItem
    {
        get => Get<GuidString>();
        set
        {
            Set(value);
            UnlinkItem(value);
            TreeVM.UpdateVM();
        }
    }

    /// <summary>
    /// Removes the item's records, descendants included, within one context, then saves and calls
    /// ResequenceItems.
    /// </summary>
    private void UnlinkItem(GuidString solutionItemGuid)
    {
        using (var context = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext())
        {
            var repository = context.SolutionItemRepository;
            var solutionItem = repository.FirstOrDefault(x => x.Guid == solutionItemGuid);
            UnlinkItem(context.SolutionItemRepository, solutionItem);
            repository.Save();
            context.SolutionItemRepository.ResequenceItems();
        }
    }

    /// <summary>
    /// Depth first: children are removed before their parent. ToList materialises each child list
    /// before recursing, so removals do not change the sequence being enumerated.
    /// </summary>
    private void UnlinkItem(ISolutionItemRepository repository, ISolutionItem solutionItem)
    {
        foreach (var childItem in repository.Where(x => x.ParentGuid == solutionItem.Guid).ToList())
        {
            UnlinkItem(repository, childItem);
        }

        repository.Remove(solutionItem);
    }


    /// <summary>
    /// Only asks the component to delete; the repository records are left for UnlinkItem.
    /// </summary>
    private bool DeleteItem(GuidString solutionItemGuid)
    {
        using (var context = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext())
        {
            var repository = context.SolutionItemRepository;
            var solutionItem = repository.FirstOrDefault(x => x.Guid == solutionItemGuid);
            return DeleteItem(context.SolutionItemRepository, solutionItem);
        }
    }

    /// <summary>
    /// Descendants are handled before the item itself, and the first failure stops the walk and
    /// returns false; e.g. with children A and B where A fails, neither B nor the parent is passed
    /// to the component.
    /// </summary>
    private bool DeleteItem(ISolutionItemRepository repository, ISolutionItem solutionItem)
    {
        foreach (var childItem in repository.Where(x => x.ParentGuid == solutionItem.Guid).ToList())
        {
            if (DeleteItem(repository, childItem) == false)
            {
                return false;
            }
        }

        return Component.DeleteSolutionItem(solutionItem);
    }

    public override void InitVM()
    {
        base.InitVM();
        TreeVM = new EngineSolutionTreeVM();
        // Each child's change event is relayed as a change of this model's matching property, so
        // the child's new state is pushed through the parent.
        TreeVM.OnChange += () =>
        {
            Changed(() => TreeVM);
            PushUpdates();
        };
        MenuVM = new EngineSolutionMenuVM();
        MenuVM.OnChange += () =>
        {
            Changed(() => MenuVM);
            PushUpdates();
        };
        ObjectListVM = new EngineSolutionObjectListVM();
        ObjectListVM.OnChange += () =>
        {
            Changed(() => ObjectListVM);
            PushUpdates();
        };
        // Paging is a separate event on the pagination object, so it needs its own relay.
        ObjectListVM.Pagination.OnPage += () =>
        {
            Changed(() => ObjectListVM);
            PushUpdates();
        };
        // Each expression pairs this model's Guid with one child's SolutionGuid.
        ElviLor.Utils.Binding.Create(() => Guid == TreeVM.SolutionGuid);
        ElviLor.Utils.Binding.Create(() => Guid == MenuVM.SolutionGuid);
        ElviLor.Utils.Binding.Create(() => Guid == ObjectListVM.SolutionGuid);
        // IsLoaded is set only after the children and their handlers exist.
        IsLoaded = true;
    }

    public override ISolution CreateEntity()
    {
        var solution = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().SolutionRepository.Create();
        solution.Name = "New Solution";
        // Defaults to the first component offered in ComponentListVM, or the empty guid when that
        // list has none.
        solution.ComponentGuid = ComponentListVM.GetItems().FirstOrDefault()?.Key ?? GuidString.Empty;
        return solution;
    }

    public override void SetupVM()
    {
        base.SetupVM();
        // With no entity, only Name is cleared; the children keep whatever solution they had.
        var entity = Entity;
        if (entity != null)
        {
            Name = entity.Name;
            TreeVM.Solution = entity;
            MenuVM.Solution = entity;
            // Component is handed over before UpdateVM so the menu and object list refresh against
            // it; TreeVM gets only the solution and is not refreshed here.
            MenuVM.Component = Component;
            MenuVM.UpdateVM();
            ObjectListVM.Solution = entity;
            ObjectListVM.Component = Component;
            ObjectListVM.UpdateVM();
        }
        else
        {
            Name = null;
        }
    }

    public override void UpdateEntity()
    {
        base.UpdateEntity();
        // Reads Entity and discards the value, so only the getter's side effects matter.
        _ = Entity;
    }

    public override ISolution GetEntity(GuidString guid)
    {
        // An empty guid means no record, so the repository is not queried.
        if (guid == GuidString.Empty)
        {
            return null;
        }

        return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>()
            .GetContext().SolutionRepository.Find(guid);
    }

    public override bool RemoveRecord(EngineSolutionVM model = null)
    {
        // IsSaving is raised and pushed before the work and cleared in finally, so it is reset
        // even when Remove or Save throws; the exception still propagates, so true is returned
        // only when both succeed.
        IsSaving = true;
        PushUpdates();
        try
        {
            var repository = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().SolutionRepository;
            repository.Remove(Entity);
            repository.Save();
            ViewModelItemChanged(this, new VMItemChangedEventArgs
            {
                Success = true,
                Message = $"Solution removed successfully.",
            });
        }
        finally
        {
            IsSaving = false;
            PushUpdates();
        }

        return true;
    }

    public override bool SaveRecord(EngineSolutionVM model = null)
    {
        IsSaving = true;
        PushUpdates();
        try
        {
            var repository = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().SolutionRepository;
            // UpdateEntity runs first so the duplicate check and the write see the current values.
            UpdateEntity();
            if (IsAdd)
            {
                var exists = DuplicateExists<ISolution>(repository);
                if (exists)
                {
                    ViewModelItemChanged(this, new VMItemChangedEventArgs
                    {
                        Success = false,
                        Message = $"Solution '{Name}' already exists.",
                    });
                    // Returning inside try still runs the finally block, so IsSaving is cleared
                    // after a duplicate too.
                    return false;
                }

                repository.Add(Entity);
            }
            else
            {
                repository.Update(Entity);
            }

            repository.Save();
            repository.SaveParameters(Entity, ParameterDefinitions, ConvertParameters());
            // Takes the entity's guid, so a record just added is addressed by its stored guid
            // afterwards.
            _guid = Entity.Guid;
            ViewModelItemChanged(this, new VMItemChangedEventArgs
            {
                Success = true,
                Message = $"Solution saved successfully.",
            });
        }
        finally
        {
            IsSaving = false;
            PushUpdates();
        }

        return true;
    }


    /// <summary>
    /// Writes one solution item: finds or creates the record, places it among its siblings, saves
    /// it, stores any arguments as parameters, then calls ResequenceItems and refreshes the tree.
    /// </summary>
    private void SaveItem(ISolutionItemModel solutionItem, IDictionary<string, object> arguments = null)
    {
        if (solutionItem != null)
        {
            var repository = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().SolutionItemRepository;
            // An item without a guid gets a fresh one, so the lookup below finds no record and a
            // new one is created.
            var solutionItemGuid =
                solutionItem.SolutionItemGuid ?? GuidString.NewGuid();
            var databaseItem =
                repository.FirstOrDefault(x => x.Guid == solutionItemGuid);
            // With no sequence, the item goes after the highest sequence among all items GetAll
            // returns; e.g. sequences 1, 4 and 2 give 5. With no items at all, Sequence stays null
            // and 0 is stored below.
            if (solutionItem.Sequence == null)
            {
                var existingItems = repository.GetAll();
                if (existingItems.Any())
                {
                    solutionItem.Sequence = existingItems.Max(x => x.Sequence) + 1;
                }
            }

            var isAdd = false;
            if (databaseItem == null)
            {
                databaseItem = repository.Create();
                databaseItem.SolutionGuid = Guid;
                isAdd = true;
            }

            databaseItem.Name = solutionItem.Text;
            databaseItem.ComponentGuid = solutionItem.ComponentGuid;
            databaseItem.ItemType = solutionItem.ItemType;
            // An item with no parent, or whose parent is the solution itself, sits at top level
            // with a null ParentGuid.
            databaseItem.ParentGuid =
                solutionItem.ParentSolutionItemGuid != null &&
                solutionItem.ParentSolutionItemGuid != Guid
                    ? solutionItem.ParentSolutionItemGuid
                    : null;
            // When the position changes, siblings under the same parent at or after the new
            // position move up one to open a gap; e.g. an item moving from 3 to 2 among siblings
            // at 1, 2 and 4 leaves them at 1, 3 and 5.
            if (solutionItem.Sequence != databaseItem.Sequence)
            {
                foreach (var existingItem in repository
                             .Where(x =>
                                 x.ParentGuid == databaseItem.ParentGuid &&
                                 x.Sequence >= solutionItem.Sequence &&
                                 x.Guid != databaseItem.Guid)
                             .OrderBy(x => x.Sequence).ToList())
                {
                    existingItem.Sequence++;
                    repository.Update(existingItem);
                }

                repository.Save();
            }

            databaseItem.Sequence = solutionItem.Sequence ?? 0;
            // A new record is only added here, while an existing one is updated and saved.
            if (isAdd)
            {
                repository.Add(databaseItem);
            }
            else
            {
                repository.Update(databaseItem);
                repository.Save();
            }


            // Parameters are written only when there is at least one argument.
            if (arguments != null && arguments.Count > 0)
            {
                repository.SaveParameters(databaseItem, arguments);
            }

            repository.ResequenceItems();
            TreeVM.UpdateVM();
        }
    }
}
