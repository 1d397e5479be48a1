/*
 * Drives the message list and composer for a single message channel. It loads the channel's items
 * from the message channel item repository, newest first, optionally filtered and paged, and maps
 * them to MessageChannelItemDTO objects. Several property setters act as commands from the view:
 * setting FilterText or Refresh reloads the list, SendMessage stores a new message with the
 * pending attachments, DeleteMessage removes one item, and PurgeChannel removes every item in the
 * channel. After most changes the list is reloaded through GetItems and PushChanges is flipped,
 * which the owning edit view model listens for in order to redraw.
 */
using System.Collections.Generic;
using System.Linq;
using ElviLor.Abstractions.Extensions;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Abstractions.Utils;
using ElviLor.Data.Directory;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Enums;
using ElviLor.Data.Directory.Services;
using ElviLor.Extensions;
using ElviLor.Features.Directory;
using ElviLor.Logging;
using ElviLor.Managers.Engine;
using ElviLor.Managers.User;
using ElviLor.Models;
using ElviLor.Web.Events;
using ElviLor.Web.Models.Entities;
using ElviLor.Web.ViewModel.Base;

namespace ElviLor.Web.ViewModel.Engine.Directory.MessageChannel
{
    public class EngineMessageChannelEditorVM : NotifiableVM<EngineMessageChannelEditorVM>
    {
        #region Properties

        /// <summary>
        /// Channel whose items are shown; GetItems returns an empty list while it is null.
        /// </summary>
        internal IMessageChannel MessageChannel;

        /// <summary>
        /// Items per page; GetItems copies it into Pagination.pageSize whenever the two differ.
        /// </summary>
        public int PageSize { get; set; } = 10;


        #endregion

        

        public EngineMessageChannelEditorVM(IMessageChannel channel)
        {
            MessageChannel = channel;

            // Message Editing Pagination
            Pagination = new PaginationModel
            {
                maxPages = 10,
                pageSize = PageSize
            };

            // Each page change reloads the current page and flips PushChanges so the owner
            // receives a change notification.
            Pagination.OnPage += () =>
            {
                Items = GetItems();

                // Force Push Update
                PushChanges = !PushChanges;
                Changed(() => Items);
                Changed(() => PushChanges);
                PushUpdates();
            };


            // Paging is switched on before the first load, and Pagination already exists by then,
            // since GetItems reads and updates it.
            IsPaged = true;

            IsBusy = false;



            // Initial load, using whatever current page the new PaginationModel starts on.
            Items = GetItems();




            Changed(() => Items);
            PushChanges = !PushChanges;
            Changed(() => PushChanges);
            PushUpdates();


            AttachmentFileGuids = new List<GuidString>();



            CarbonLogger.LogTrace($"EngineMessageChannelEditorVM Created: { channel.PrettyPrint() }");
        }

        public PaginationModel Pagination
        {
            get => Get<PaginationModel>();
            set => Set(value);
        }

        
        /// <summary>
        /// Auto-property outside the Get/Set store. Its value carries no meaning; only the flip and
        /// the Changed call announce a reload.
        /// </summary>
        public bool PushChanges { get; set; }

        public bool IsPaged { get; set; }

        public bool IsBusy { get; set; }

        /// <summary>
        /// Total number of matching items across all pages, set by GetItems.
        /// </summary>
        public int Count { get; set; }



        /// <summary>
        /// Attachment file guids mapping to saved data store files
        /// </summary>
        public List<GuidString> AttachmentFileGuids
        {
            get => Get<List<GuidString>>();
            set => Set(value);
        }


        /// <summary>
        /// Text of the message being composed; SendMessage expands its variables into the new
        /// item's body and then clears it.
        /// </summary>
        public string Message
        {
            get => Get<string>();
            set => Set(value);
        }



        /// <summary>
        /// Setting the filter reloads the list with the new text passed to the repository query.
        /// </summary>
        public string FilterText
        {
            get => Get<string>();
            set
            {
                Set(value);
                Items = GetItems();
                Changed(() => Items);

                // Force Push Update
                PushChanges = !PushChanges;
                Changed(() => PushChanges);
                PushUpdates();
            }
        }

        public bool IsUploading
        {
            get => Get<bool>();
            set => Set(value);
        }

        


        /// <summary>
        /// Command property: any assignment, true or false, reloads the list and forces a push.
        /// </summary>
        public bool Refresh
        {
            get => Get<bool>();
            set
            {
                Set(value);
                Items = GetItems();
                Changed(() => Items);

                // Force Push Update
                PushChanges = !PushChanges;
                Changed(() => PushChanges);
                PushUpdates();
            }
        }


        /// <summary>
        /// Command property: any assignment deletes every item in the channel, file records
        /// included. IsBusy is raised and pushed around the work so the view can show progress.
        /// </summary>
        public bool PurgeChannel
        {
            get => Get<bool>();
            set
            {
                Set(value);

                IsBusy = true;
                Changed(() => IsBusy);
                PushUpdates();

                using (var context = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext())
                {
                    // The query passes null instead of FilterText, so the current filter text
                    // plays no part in what is purged.
                    IQueryable<IMessageChannelItem> items = context.MessageChannelItemRepository.GetItemsForChannel(MessageChannel.Guid, null);

                    if(items != null && items.Any())
                    {
                        CarbonLogger.LogDebug($"Purging Channel '{MessageChannel.Name}' of {items.Count()} items.");

                        // File Data
                        ViewModelItemChanged(this, new VMItemChangedEventArgs
                        {
                            Success = true,
                            Message = $"Purging Channel '{MessageChannel.Name}' of {items.Count()} items."
                        });

                        // Each item is deleted through _DeleteMessage using this same context.
                        foreach (var item in items)
                        {
                            _DeleteMessage(context, item.Guid);
                        }

                        // File Data
                        ViewModelItemChanged(this, new VMItemChangedEventArgs
                        {
                            Success = true,
                            Message = $"Purging Channel '{MessageChannel.Name}' of {items.Count()} completed!."
                        });


                        CarbonLogger.LogDebug("Done.");


                        // The list is reloaded only when something was purged; an empty channel
                        // just clears IsBusy.
                        Items = GetItems();
                        Changed(() => Items);

                        // Force Push Update
                        PushChanges = !PushChanges;
                        Changed(() => PushChanges);
                        PushUpdates();
                    } 
                }

                IsBusy = false;
                Changed(() => IsBusy);
                PushUpdates();
            }
        }


        /// <summary>
        /// Deletes one item and its file records, saving after each removal. Returns false for an
        /// empty guid, a null context or an unknown item, and true once the item is removed.
        /// </summary>
        private bool _DeleteMessage(IDirectoryDbContext context, GuidString guid)
        {
            var result = false;

            if (!guid.IsEmpty && context != null)
            {
                var item = context.MessageChannelItemRepository.Find(guid);

                if (item != null)
                {
                    if (item.Files != null && item.Files.Any())
                    {
                        foreach (var file in item.Files)
                        {
                            context.FileRepository.Remove(file);
                            context.FileRepository.Save();
                        }
                    }

                    context.MessageChannelItemRepository.Remove(item);
                    context.MessageChannelItemRepository.Save();

                    result = true;
                }
            }

            return result;
        }


        /// <summary>
        /// Command property: assigning a message guid deletes that item. The list reloads only if
        /// the delete succeeded, while IsBusy is raised before and cleared after the delete.
        /// </summary>
        public GuidString DeleteMessage
        {
            get => Get<GuidString>();
            set
            {
                Set(value);

                IsBusy = true;
                Changed(() => IsBusy);
                PushUpdates();

                using (var context = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext())
                {
                    if (_DeleteMessage(context, value))
                    {
                        Items = GetItems();
                        Changed(() => Items);

                        // Force Push Update
                        PushChanges = !PushChanges;
                        Changed(() => PushChanges);
                        PushUpdates();
                    }
                }

                IsBusy = false;
                Changed(() => IsBusy);
                PushUpdates();
            }
        }

        /// <summary>
        /// Command property: any assignment sends Message when a channel is set and the text is
        /// non-empty; otherwise nothing happens.
        /// </summary>
        public bool SendMessage
        {
            get => Get<bool>();
            set
            {
                Set(value);

                if (MessageChannel != null && !string.IsNullOrEmpty(Message))
                {
                    var repo = GetContext();

                    var item = repo.Create();

                    item.MessageChannelGuid = MessageChannel.Guid;
                    // The sent time comes from SystemClock in UTC and is the key the list is
                    // ordered by, newest first.
                    item.Sent = SystemClock.UtcNow;

                    item.ItemType = MessageChannelItemType.Message;
                    item.Body = Message.ExpandVariables();

                    // The sender is the user account of the current identity.
                    item.FromUserAccountGuid = BaseManager<IUserManagerAdapter, 
                        UserManagerAdapter>.GetManager().Identity.UserAccountGuid;

                    item.Files = AttachmentFileGuids;




                    repo.Add(item);
                    repo.Save();


                    // After saving, the composer is reset and the list reloaded so the new message
                    // shows.
                    Message = null;
                    AttachmentFileGuids.Clear();
                    Items = GetItems();

                    Changed(() => Message);
                    Changed(() => AttachmentFileGuids);
                    Changed(() => Items);

                    PushUpdates();
                }
            }
        }

        /// <summary>
        /// Gets the context.
        /// </summary>
        /// <returns>The context.</returns>
        public IMessageChannelItemRepository GetContext()
        {
            // Resolved anew on every call through the manager's directory feature.
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().MessageChannelItemRepository;
        }

        /// <summary>
        /// Builds the visible list: queries the channel's items with FilterText, orders them by
        /// Sent descending, and pages them when IsPaged is set. It also keeps Pagination's totals
        /// in step with Count and PageSize.
        /// </summary>
        private IEnumerable<MessageChannelItemDTO> GetItems()
        {
            IEnumerable<MessageChannelItemDTO> items = new List<MessageChannelItemDTO>();

            if (MessageChannel == null)
            {
                return items;
            }


            IEnumerable<IMessageChannelItem> result = GetContext().GetItemsForChannel(MessageChannel.Guid, FilterText);

            if (IsPaged)
            {
                items = Paginate(result.OrderByDescending(x => x.Sent));
            }
            else
            {
                // Unpaged mode maps every matching item. The Select is deferred, so mapping
                // happens when Items is enumerated.
                items = result.OrderByDescending(x => x.Sent).Select(x =>
                {
                    var itemDTO = new MessageChannelItemDTO();
                    itemDTO.ToModel(x);

                    return itemDTO;
                });
            }

            // Count runs over the full filtered result, not the page, so Pagination.totalCount
            // reflects all matches.
            Count = result.Count();


            bool paginationChanged = false;

            if (Pagination.totalCount != Count)
            {
                Pagination.totalCount = Count;

                paginationChanged = true;
            }

            if (Pagination.pageSize != PageSize)
            {
                Pagination.pageSize = PageSize;

                paginationChanged = true;
            }

            // Pagination and PushChanges are announced only when a total or the page size actually
            // changed; callers push the updates themselves.
            if (paginationChanged)
            {
                // Force Widget Push Update
                PushChanges = !PushChanges;

                Changed(() => Pagination);
                Changed(() => PushChanges);
            }

            return items;
        }

        public IEnumerable<MessageChannelItemDTO> Items
        {
            get => Get<IEnumerable<MessageChannelItemDTO>>();
            set => Set(value);
        }


        /// <summary>
        /// Pages count from 1: with PageSize 10 and currentPage 3 it skips 20 items and takes the
        /// next 10, items 21 to 30 of the newest-first order. Each item is mapped to a DTO lazily.
        /// </summary>
        public virtual IEnumerable<MessageChannelItemDTO> Paginate(IEnumerable<IMessageChannelItem> items)
        {
            return items.Skip(PageSize * (Pagination.currentPage - 1)).Take(PageSize).Select(x =>
            {
                var model = new MessageChannelItemDTO();
                model.ToModel(x);

                return model;
            });
        }
    }
}
