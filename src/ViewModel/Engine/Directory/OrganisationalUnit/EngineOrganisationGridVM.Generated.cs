/*
 * Grid view model whose rows come from the OrganisationalUnitRepository of the directory feature's
 * context. The base grid class works through the repository that GetContext returns, and the
 * constructor marks the view model as loaded immediately.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Directory;
using ElviLor.Utils;
using ElviLor.Logging;
using ElviLor.Utils.Extensions;
using ElviLor.Utils.Identity;
using ElviLor.Web.Events;
using ElviLor.Web.Models.Entities;
using ElviLor.Web.ViewModel.Base;
using ElviLor.Web.ViewModel.Base.Directory;
using ElviLor.RDE.Web;
using ElviLor.Web.Model;
using ElviLor.Data.Guids;
using ElviLor.Web.Extensions;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Components;

namespace ElviLor.Web.ViewModel.Engine.Directory.OrganisationalUnit
{
    public partial class EngineOrganisationGridVM : EngineDirectoryGridVM<OrganisationalUnitDTO, IOrganisationalUnit>
    {

        #region Constructors

        public EngineOrganisationGridVM(): base()
        {
            IsLoaded = true;
        }

        #endregion

		#region Data Access
		
		public override IDirectoryRepository<IOrganisationalUnit> GetContext()
		{
			// The repository is looked up through the manager on each call, so the grid always
			// uses the feature's current context.
			return GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().OrganisationalUnitRepository;
		}
		
		#endregion
    }
}
