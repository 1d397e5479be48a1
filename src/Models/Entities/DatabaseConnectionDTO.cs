/*
 * Grid row model for database connections that adds the linked identity's name as grid column 5
 * and keeps the identity Guid as a string. ToModel looks the identity up in the directory
 * feature's IdentityRepository on every call, without caching, and then runs the base component
 * mapping.
 */
using ElviLor.Web.ViewModel.Attributes.Grid;
using ElviLor.Web.ViewModel.Attributes.Grid.DataTables;
using ElviLor.Abstractions.Managers;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Models.Entities.Base;
using ElviLor.Web.ViewModel.Attributes.Grid.Kendo;
using ElviLor.Extensions;
namespace ElviLor.Web.Models.Entities
{
    [DataTablesGridSource]
    [KendoGridSource]
    public class DatabaseConnectionDTO : BaseComponentDTO<IDatabaseConnection>
    {
        /// <summary>
        /// Not a grid column; holds the identity Guid's string form as set by ToModel.
        /// </summary>
        public string Identity
        {
            get { return this.Get<string>(); }
            set { this.Set<string>(value); }
        }

        [GridColumn(5, "Identity", Width = 150)]
        [GridSourceColumn("string")]
        public string IdentityName
        {
            get { return this.Get<string>(); }
            set { this.Set<string>(value); }
        }

        public override void ToModel(IDatabaseConnection entity)
        {
            // A null IdentityGuid is looked up as its default value; when no identity is found,
            // the ?. operator leaves IdentityName null.
            this.IdentityName = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().IdentityRepository.Find(entity.IdentityGuid.GetValueOrDefault())?.Name;
            // Identity is null whenever IsNullOrEmpty reports the Guid as null or empty, otherwise
            // it holds the Guid's string form.
            this.Identity = entity.IdentityGuid.IsNullOrEmpty() ? null : entity.IdentityGuid.ToString();
            base.ToModel(entity);
        }
    }
}
