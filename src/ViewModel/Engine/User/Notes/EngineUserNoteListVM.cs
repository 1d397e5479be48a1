/*
 * Supplies the paged, filterable list of notes shown beside the note editor. GetItems queries the
 * notes feature for all notes or for those whose name or body contains FilterText in any case,
 * sets Count to the total number of matches, then sorts them by name and creation date and maps
 * each to a list item, paging when IsPaged is set. SelectedGuid and AddNote are the list's inputs:
 * the master view model watches SelectedGuid to load the editor, while AddNote calls directly into
 * EditVM.
 */
namespace ElviLor.Web.ViewModel.Engine.User.Notes;
using System.Threading.Tasks;
using System.Linq;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Identity.User.Features;
using ElviLor.Managers.Engine;
using ElviLor.Web.Models;
using ElviLor.Utils;
using ElviLor.Web.ViewModel.Base;
using ElviLor.Web.ViewModel.Base.List;
using global::System.Collections.Generic;

    public class EngineUserNoteListVM : BaseListVM
    {
        #region Constructor

        public EngineUserNoteListVM()
        {
            // Paging is on by default, so GetItems returns one page.
            IsPaged = true;


            IsLoaded = true;
        }

        #endregion

        #region Properties

        public GuidString SelectedGuid
        {
            get => Get<GuidString>();
            set => Set(value);
        }

        /// <summary>
        /// Any assignment starts a blank note in the linked editor; EditVM must be set first.
        /// </summary>
        public bool AddNote
            {
                get => Get<bool>();
                set {
                    Set(value);
                    EditVM.NewNote();
                }
            }

        [Ignore]
        [Web.Attributes.JsonIgnoreInternal]
        public EngineUserNoteEditVM EditVM { get; internal set; }

        #endregion

        #region List ViewModel Methods

        /// <summary>
        /// After loading, the list is flagged for refresh.
        /// </summary>
        public override Task PostLoad()
        {
            Refresh = true;

            return Task.CompletedTask;
        }

        public override IEnumerable<ListItemModel<GuidString, string>> GetItems()
        {
            IEnumerable<IUserNote> items = new List<IUserNote>();

            // Case-insensitive substring match: filter "Shop" matches a name "shopping list" or a
            // body containing "SHOP".
            if (!string.IsNullOrEmpty(FilterText))
            {
                items = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                    .GetFeature<IUserNotesFeature>().GetByQuery(c =>
                    c.Name.ToLower().IndexOf(FilterText.ToLower()) != -1 ||
                    c.Body.ToLower().IndexOf(FilterText.ToLower()) != -1);
            }
            else
            {
                items = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                    .GetFeature<IUserNotesFeature>().AsQueryable();
            }

            // Count is taken before paging, so it is the total number of matches used for the page
            // count.
            Count = items.Count();

            IEnumerable<ListItemModel<GuidString, string>> itemModels = new List<ListItemModel<GuidString, string>>();

            if (IsPaged)
            {
                // Sorting before paging keeps pages stable; notes with equal names are ordered by
                // creation date.
                itemModels = Paginate(
                    items.OrderBy(x => x.Name)
                    .ThenBy(c => c.CreatedDate)
                );
            }
            else
            {
                itemModels = items.OrderBy(x => x.Name)
                    .ThenBy(c => c.CreatedDate)
                    .Select(ToListItemModel);
            }

            return itemModels;
        }

        #endregion

        #region Custom Methods

        /// <summary>
        /// The item is marked selected when its Guid equals Key.
        /// </summary>
        private ListItemModel<GuidString, string> ToListItemModel(IUserNote entity)
        {
            var item = new ListItemModel<GuidString, string>(entity.Guid, entity.Name);
            if (Key == entity.Guid)
            {
                item.IsSelected = true;
            }

            item.Description = entity.Description;

            return item;
        }

        /// <summary>
        /// Pages start at 1: with PageSize 10 and currentPage 3, the first 20 notes are skipped and
        /// the next 10 are taken.
        /// </summary>
        private IEnumerable<ListItemModel<GuidString, string>> Paginate(IEnumerable<IUserNote> items)
        {
            return items
                .Skip(PageSize * (Pagination.currentPage - 1))
                .Take(PageSize)
                .Select(ToListItemModel);
        }

        #endregion

    }
