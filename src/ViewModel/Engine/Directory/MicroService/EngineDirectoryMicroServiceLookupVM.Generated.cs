/*
 * Lookup list of MicroService records backed by the MicroServiceRepository of the directory
 * feature's context. The constructor turns paging off and marks the view model loaded, and the
 * base list class works through the repository returned by GetContext.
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
using ElviLor.Web.Models;
using ElviLor.Web.Models.Entities;
using ElviLor.Web.ViewModel.Base;
using ElviLor.Web.ViewModel.Base.Directory;
using ElviLor.RDE.Web;
using ElviLor.Web.Model;
using ElviLor.Data.Guids;
using ElviLor.Web.Extensions;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Components;

namespace ElviLor.Web.ViewModel.Engine.Directory.MicroService
{
    public partial class EngineMicroServiceLookupVM : EngineDirectoryListVM<IMicroService>
    {

        #region Constructors

        public EngineMicroServiceLookupVM(): base()
        {
            IsPaged = false;
            IsLoaded = true;
        }

        #endregion

		#region Data Access
		
		/// <summary>
		/// Each call resolves the repository afresh through the manager and feature, so no
		/// reference is cached here.
		/// </summary>
		public override IDirectoryRepository<IMicroService> GetContext()
		{
			return GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().MicroServiceRepository;
		}
		
		#endregion
    }
}
