/*
 * Backs an editor for one media collection. It loads the collection's items from the directory
 * data context as DTOs, filtered by FilterText, sorted by name descending and cut into pages.
 * Every edit reloads them the same way: GetItems reads the repository and syncs the Pagination
 * totals, then PushChanges is flipped and Changed and PushUpdates are raised so bound views
 * redraw. SelectedGuid picks the item that _SaveItem and DeleteItem act on. SaveItems turns the
 * files listed in FileGuids into new collection items, and PurgeCollection deletes every item
 * along with its file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Extensions;
using ElviLor.Features.Directory;
using ElviLor.Logging;
using ElviLor.Managers.Engine;
using ElviLor.Models;
using ElviLor.Web.Events;
using ElviLor.Web.Models.Entities;
using ElviLor.Web.ViewModel.Base;
using static ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>;

namespace ElviLor.Web.ViewModel.Engine.Directory.MediaCollection
{
    /// <summary>
    /// Most properties live in the base class's Get/Set store, while PushChanges, IsPaged, Count
    /// and PageSize are plain auto-properties, so setting those raises nothing by itself.
    /// </summary>
    public class EngineMediaCollectionEditorVM : NotifiableVM<EngineMediaCollectionEditorVM>
    {
        /// <summary>
        /// Label put on SaveButtonLabel at construction and again at the end of each SaveItems run.
        /// </summary>
        private readonly string _saveButtonText = "Save";
        /// <summary>
        /// Rows per page; GetItems copies it into Pagination.pageSize when the two differ, and
        /// Paginate uses it for both the skip and the take.
        /// </summary>
        public int PageSize { get; set; } = 10;
        public event Action OnEdit = () => { };
        public event Action OnDelete = () => { };

        /// <summary>
        /// Raised after a selection change, after a deletion and at the end of SaveItems; it starts
        /// with an empty handler attached.
        /// </summary>
        public event Action OnChanged = () => { };

        protected GuidString _guid = GuidString.Empty;

        public EngineMediaCollectionEditorVM(IMediaCollection collection)
        {
            Tags = new List<TagModel>();
            MediaCollection = collection;


            // Pagination is built before the first GetItems call below, because GetItems reads and
            // updates it.
            Pagination = new PaginationModel()
            {
                maxPages = 10,
                pageSize = PageSize
            };
            // Each page change reloads Items for the new currentPage and pushes it to the view.
            Pagination.OnPage += () =>
            {
                Items = GetItems();

                PushChanges = !PushChanges;
                Changed(() => Items);
                Changed(() => PushChanges);
                PushUpdates();
            };
            IsSaving = false;
            // IsPaged is set before the first load, so the initial Items go through Paginate.
            IsPaged = true;
            IsUploading = false;
            FileGuids = new();
            SaveButtonLabel = _saveButtonText;

            Items = GetItems();
            Changed(() => Items);

            // Flipping PushChanges gives the view a different value on each refresh, so a binding
            // that compares old and new values sees a change even when Items looks the same.
            PushChanges = !PushChanges;
            Changed(() => PushChanges);
            PushUpdates();

        }

       

        public string FilterText
        {
            get => Get<string>();
            set
            {
                // The filter is stored first because GetItems passes FilterText to the repository,
                // so each new value reloads the filtered list.
                Set(value);

                Items = GetItems();
                Changed(() => Items);

                PushChanges = !PushChanges;
                Changed(() => PushChanges);
                PushUpdates();
            }
        }
        public bool PushChanges { get; set; }

        public GuidString Guid
        {
            get => _guid;
            set
            {
                // Notifies only on a real change; setting the same value does nothing.
                if (value != _guid)
                {
                    _guid = value;
                    Changed(() => Guid);
                }
            }
        }

        public IMediaCollection MediaCollection { get; set; }
        public string SaveButtonLabel
        {
            get => Get<string>();
            set => Set(value);
        }
        public bool HasItems
        {
            get => Get<bool>();
            set => Set(value);
        }
        public bool IsPaged { get; set; }
        public int Count { get; set; }
        public List<GuidString> FileGuids { get => Get<List<GuidString>>(); set => Set(value); }
        public PaginationModel Pagination { get => Get<PaginationModel>(); set => Set(value); }
        public bool IsUploading { get => Get<bool>(); set => Set(value); }
        public bool IsBusy { get => Get<bool>(); set => Set(value); }
        public bool IsSaving { get => Get<bool>(); set => Set(value); }
        public List<TagModel> Tags { get => Get<List<TagModel>>(); set => Set(value); }
        public GuidString SelectedGuid
        {
            get => Get<GuidString>();
            set
            {
                Set(value);
                // An empty GUID is stored but skips the selection pass and OnChanged, leaving
                // SelectedItem as it was.
                if (!value.IsEmpty)
                {
                    // Every item is cleared and only matches are marked; if none matches,
                    // SelectedItem keeps its old value, and with duplicate GUIDs the last match
                    // wins.
                    foreach (var item in Items)
                    {
                        item.IsSelected = false;
                        if (item.Guid.Equals(value))
                        {
                            SelectedItem = item;
                            SelectedItem.IsSelected = true;
                        }
                    }
                    OnChanged?.Invoke();
                }
            }
        }
        /// <summary>
        /// Setting Save only stores the flag and logs; no saving happens here.
        /// </summary>
        public bool Save
        {
            get => Get<bool>();
            set
            {
                Set(value);
                CarbonLogger.LogDebug("Saving ...");
            }
        }
        public MediaCollectionItemDTO SelectedItem { get => Get<MediaCollectionItemDTO>(); set => Set(value); }
        public IEnumerable<MediaCollectionItemDTO> Items { get => Get<IEnumerable<MediaCollectionItemDTO>>(); set => Set(value); }

        public void RefreshCollection()
        {
            Items = GetItems();
            Changed(() => Items);

            PushChanges = !PushChanges;
            Changed(() => PushChanges);
            PushUpdates();
        }
        /// <summary>
        /// IsBusy is pushed before the work so the view can show it during the deletes, and it is
        /// cleared when the method completes, whether or not there were items.
        /// </summary>
        public void PurgeCollection()
        {

            IsBusy = true;
            Changed(() => IsBusy);
            PushUpdates();
            using (var context = GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext())
            {
                // When the collection has no items, nothing is deleted, no messages are sent and
                // Items is not reloaded.
                var items = context.MediaCollectionItemRepository.GetItemsForCollection(MediaCollection.Guid);
                if (items != null && items.Any())
                {
                    CarbonLogger.LogDebug($"Purging Collection '{MediaCollection.Name}' of {items.Count()} items.");
                    ViewModelItemChanged(this, new VMItemChangedEventArgs
                    {
                        Success = true,
                        Message = $"Purging Collection '{MediaCollection.Name}' of {items.Count()} items."
                    });

                    // Each item is deleted through its own Find, so file and item rows are removed
                    // one at a time, with a save after each.
                    foreach (var item in items)
                    {
                        _DeleteMediaItem(context, item.Guid);
                    }
                    ViewModelItemChanged(this, new VMItemChangedEventArgs
                    {
                        Success = true,
                        Message = $"Purging Collection '{MediaCollection.Name}' of {items.Count()} completed!."
                    });

                    CarbonLogger.LogDebug("Done.");


                    Items = GetItems();
                    Changed(() => Items);

                    PushChanges = !PushChanges;
                    Changed(() => PushChanges);
                    PushUpdates();

                }
            }
            IsBusy = false;
            Changed(() => IsBusy);
            PushUpdates();
        }
        /// <summary>
        /// Returns false for an empty GUID, a null context or an unknown item. The linked file is
        /// removed and saved before the item itself.
        /// </summary>
        private bool _DeleteMediaItem(IDirectoryDbContext context, GuidString guid)
        {
            bool retValue = false;

            if (!guid.IsEmpty && context != null)
            {
                var item = context.MediaCollectionItemRepository.Find(guid);
                if (item != null)
                {
                    if (!item.FileGuid.IsNullOrEmpty())
                    {
                        context.FileRepository.Remove(item.FileGuid.Value);
                        context.FileRepository.Save();
                    }
                    context.MediaCollectionItemRepository.Remove(item);
                    context.MediaCollectionItemRepository.Save();
                    retValue = true;
                }
            }
            return retValue;
        }


        internal void DeleteItem()
        {
            // The Find, Remove and Save below use one repository, so the removal is saved.
            var repository = GetContext();
            // With an empty or unknown SelectedGuid nothing is removed and OnChanged is not
            // raised.
            var item = repository.Find(SelectedGuid);
            if (item != null)
            {
                repository.Remove(item);
                repository.Save();
                // SelectedItem is cleared before SelectedGuid; setting an empty SelectedGuid skips
                // its own OnChanged, so the call below is the only notification.
                SelectedItem = null;
                SelectedGuid = GuidString.Empty;
                OnChanged?.Invoke();
            }
        }

        /// <summary>
        /// Copies Name, Caption, AltText and Sequence from the edited SelectedItem onto the stored
        /// entity found by SelectedGuid, so SelectedItem must be set whenever that GUID resolves;
        /// other fields are left unchanged.
        /// </summary>
        internal void _SaveItem()
        {
            using (var context = GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext())
            {
                var item = context.MediaCollectionItemRepository.Find(SelectedGuid);
                if (item != null)
                {
                    item.Name = SelectedItem.Name;
                    item.Caption = SelectedItem.Caption;
                    item.AltText = SelectedItem.AltText;
                    item.Sequence = SelectedItem.Sequence;
                    context.MediaCollectionItemRepository.Update(item);
                    context.MediaCollectionItemRepository.Save();

                    Items = GetItems();
                    Changed(() => Items);

                    PushChanges = !PushChanges;
                    Changed(() => PushChanges);
                    PushUpdates();
                }
            }
        }

        /// <summary>
        /// Each call opens a new directory context and returns its item repository.
        /// </summary>
        public IMediaCollectionItemRepository GetContext()
        {
            return GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().MediaCollectionItemRepository;
        }
        private IEnumerable<MediaCollectionItemDTO> GetItems()
        {
            IEnumerable<MediaCollectionItemDTO> items = new List<MediaCollectionItemDTO>();

            // With no collection the empty list returns early, leaving Count and Pagination
            // untouched.
            if (MediaCollection == null) return items;

            IEnumerable<IMediaCollectionItem> _items = GetContext().GetItemsForCollection(MediaCollection.Guid, FilterText);
            if (IsPaged)
            {
                items = Paginate((from x in _items orderby x.Name descending select x));
            }
            else
            {
                // Without paging every item in the filtered collection becomes a DTO; like the
                // paged branch, an item without a file gets none.
                items = from x in _items
                        orderby x.Name descending
                        select new MediaCollectionItemDTO(x, GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().FileRepository.Find(x.FileGuid ?? GuidString.Empty));
            }
            // Count is taken from the full filtered set, not the page, so Pagination.totalCount
            // reflects all matching items.
            Count = _items.Count();
            bool changeFlag = false;

            // changeFlag gathers the two Pagination syncs into a single notification.
            if (Pagination.totalCount != Count)
            {
                Pagination.totalCount = Count;
                changeFlag = true;
            }

            if (Pagination.pageSize != PageSize)
            {
                Pagination.pageSize = PageSize;
                changeFlag = true;
            }

            if (changeFlag)
            {
                PushChanges = !PushChanges;
                Changed(() => Pagination);
                Changed(() => PushChanges);
            }
            // The items are built once, so a selection marked on them is what the page is sent.
            return items.ToList();
        }

        /// <summary>
        /// Skips PageSize × (currentPage − 1) items: with PageSize 10 and currentPage 3, items 21
        /// to 30 of the name-descending order are returned, and currentPage 1 starts at the first
        /// item. Each item's file is looked up by its FileGuid, or by an empty GUID when it has
        /// none.
        /// </summary>
        public virtual IEnumerable<MediaCollectionItemDTO> Paginate(IEnumerable<IMediaCollectionItem> items)
        {
            return (from x in items.Skip(PageSize * (Pagination.currentPage - 1))
                                     .Take(PageSize)
                    select new MediaCollectionItemDTO(x, GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().FileRepository.Find(x.FileGuid ?? GuidString.Empty)));
        }
        public void SaveItems()
        {
            // IsSaving is pushed before the work so the view can show progress.
            IsSaving = true;
            Changed(() => IsSaving);
            PushUpdates();
            try
            {
                using (var context = GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext())
                {
                    if (FileGuids != null && FileGuids.Any())
                    {
                        foreach (var fileGuid in FileGuids)
                        {
                            // A GUID is skipped when it equals an item's Guid in the current
                            // Items, when it finds no file, or when its file is already referenced
                            // by an item's FileGuid.
                            if (Items.FirstOrDefault(c => c.Guid == fileGuid) == null)
                            {
                                var mediaFile = context.FileRepository.Find(fileGuid);
                                if (mediaFile != null && Items.FirstOrDefault(c => c.FileGuid.Equals(mediaFile.Guid)) == null)
                                {
                                    var create = context.MediaCollectionItemRepository.Create();
                                    create.Name = mediaFile.Name;
                                    create.ItemType = Data.Directory.Enums.MediaCollectionItemType.File;
                                    create.FileGuid = mediaFile.Guid;
                                    create.MediaCollectionGuid = MediaCollection.Guid;
                                    // New items start with sequence, rating and view count at
                                    // zero, and their Url points to the file's thumbnail route
                                    // built from the file GUID.
                                    create.Sequence = 0;
                                    create.Rating = 0;
                                    create.ViewCount = 0;
                                    create.Url = $"/_carbon/file/thumbnail?guid={mediaFile.Guid}";
                                    context.MediaCollectionItemRepository.Add(create);
                                    // Saving after each item commits earlier items even if a later
                                    // one throws; the catch below logs and reports the error.
                                    context.MediaCollectionItemRepository.Save();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CarbonLogger.LogException(ex);
                ViewModelItemChanged(this, new VMItemChangedEventArgs { Success = false, Message = ex.Message });
            }

            // The saved files are done with: the list is reloaded with the new items.
            FileGuids = new();
            // Items is reloaded and HasItems recomputed whether or not the save loop threw.
            Items = GetItems();
            HasItems = Items.Any();
            Changed(() => HasItems);

            IsSaving = false;
            SaveButtonLabel = _saveButtonText;
            Changed(() => IsSaving);
            Changed(() => SaveButtonLabel);
            Changed(() => Items);
            Changed(() => FileGuids);
            OnChanged?.Invoke();
        }
    }
}
