/*
 * Grid row model for client accounts that maps display name, email and the account's source onto
 * grid columns. ToModel copies the plain fields, then resolves the source through a process-wide
 * dictionary keyed by source Guid. On a miss it asks the directory feature's SourceRepository and
 * caches only non-null results. The raw source Guid is kept as a string in Source, while
 * SourceName is the value the grid shows. Audit fields are filled last by the AuditableModel base.
 */
using ElviLor.Web.ViewModel.Attributes.Grid;
using ElviLor.Web.ViewModel.Attributes.Grid.DataTables;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Models;
using ElviLor.Web.ViewModel.Attributes.Grid.Kendo;
using System.Collections.Generic;

namespace ElviLor.Web.Models.Entities
{
    [DataTablesGridSource]
    [KendoGridSource]
    public class ClientAccountDTO : AuditableModel<IClientAccount>
    {
        /// <summary>
        /// Shared by every instance and every thread; created on first access through SourceCache,
        /// and nothing in this class removes entries, so a cached source keeps the name it had when
        /// first loaded.
        /// </summary>
        private static Dictionary<GuidString, ISource> s_sourceCache;

        /// <summary>
        /// Gets or sets the SourceCache value.
        /// </summary>
        /// <value>
        /// The SourceCache.
        /// </value>
        public static Dictionary<GuidString, ISource> SourceCache => s_sourceCache ?? (s_sourceCache = new Dictionary<GuidString, ISource>());

        /// <summary>
        /// The template wraps the display name in a link to pageRoute + "/edit/" + the row's Guid,
        /// so a row with Guid g links to &lt;pageRoute&gt;/edit/g.
        /// </summary>
        [GridColumn(1, "Display Name", Template = "\"<a href='\" + pageRoute + \"/edit/\" + full.Guid + \"'>\" + data + \"</a>\"", Width = 200)]
        [GridSourceColumn("string")]
        [GridColumnValidation("required", true)]
        [GridSortColumn(SortDirection.asc)]
        [ListOfValuesColumn(0, Width = 150)]
        public string DisplayName
        {
            get { return this.Get<string>(); }
            set { this.Set<string>(value); }
        }

        [GridColumn(2, "Email", Width = 200)]
        [GridSourceColumn("string")]
        [GridColumnValidation("required", true)]
        [GridSortColumn(SortDirection.asc)]
        public string EmailAddress
        {
            get { return this.Get<string>(); }
            set { this.Set<string>(value); }
        }

        /// <summary>
        /// Has no grid attributes, so it travels with the model without being a column; ToModel
        /// sets it to null when the entity's SourceGuid is empty.
        /// </summary>
        public string Source
        {
            get { return this.Get<string>(); }
            set { this.Set<string>(value); }
        }

        [GridColumn(2, "Source", Width = 150)]
        [GridSourceColumn("string")]
        [ListOfValuesColumn(1, Width = 150)]
        public string SourceName
        {
            get { return this.Get<string>(); }
            set { this.Set<string>(value); }
        }

        public override void ToModel(IClientAccount entity)
        {
            this.DisplayName = entity.DisplayName;
            this.EmailAddress = entity.EmailAddress;

            ISource source;
            // The lock makes the lookup and the insert one step, so two rows resolving the same
            // Guid cannot write the dictionary at once; the repository query also runs inside the
            // lock.
            lock (SourceCache)
            {
                if (SourceCache.ContainsKey(entity.SourceGuid)) source = SourceCache[entity.SourceGuid];
                else
                {
                    source = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().SourceRepository.Find(entity.SourceGuid);
                    // Stored under the found source's own Guid; a Guid with no source is not
                    // cached, so every later row carrying it queries the repository again.
                    if (source != null) SourceCache[source.Guid] = source;
                }
            }
            // SourceName stays null when neither the cache nor the repository had the source.
            this.SourceName = source?.Name;
            this.Source = entity.SourceGuid.IsEmpty ? null : entity.SourceGuid.ToString();

            base.ToModel(entity);
        }
    }
}
