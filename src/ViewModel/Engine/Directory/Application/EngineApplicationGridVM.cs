/*
 * Lists applications in a grid, reading IApplication records from the directory feature's
 * application repository and presenting them as ApplicationDTO rows. Everything else is inherited
 * from the generic directory grid base.
 */
using ElviLor.Abstractions.Database;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Common.Middleware;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Models.Entities;
using Microsoft.AspNetCore.Components;
namespace ElviLor.Web.ViewModel.Engine.Directory.Application
{
    public class EngineApplicationGridVM : EngineDirectoryGridVM<ApplicationDTO, IApplication>
    {
        public EngineApplicationGridVM() 
        { 
            IsLoaded = true;
        }

        /// <summary>
        /// The repository is resolved through the manager on each call rather than held in a field.
        /// </summary>
        public override IDirectoryRepository<IApplication> GetContext()
            => ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().ApplicationRepository;

    }
}
