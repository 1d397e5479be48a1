/*
 * Gives the generic directory grid, typed over PositionDTO and IPosition, the position repository
 * from the directory feature, and marks the grid loaded on construction.
 */
using ElviLor.Managers.Engine;
using ElviLor.Features.Directory;
using ElviLor.Managers;
using ElviLor.Data.Directory.Services;
using ElviLor.Data.Directory.Entities;
using ElviLor.Web.Models.Entities;
using ElviLor.Data.Directory.Services.Base;

namespace ElviLor.Web.ViewModel.Engine.Directory.Position
{
    public class EnginePositionGridVM : EngineDirectoryGridVM<PositionDTO, IPosition>
    {

        public EnginePositionGridVM()
        {

            IsLoaded = true;
        }
        /// <summary>
        /// Each call walks the manager adapter to the directory feature's context and returns its
        /// position repository.
        /// </summary>
        public override IDirectoryRepository<IPosition> GetContext()
        {
            return 
                 GetManager<ICarbonManagerAdapter>()
                    .GetFeature<IDirectoryCarbonFeature>()
                    .GetContext()
                    .PositionRepository;
        }
    }
}
