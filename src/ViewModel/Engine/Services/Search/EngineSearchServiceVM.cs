using ElviLor.Engine.Service;
using ElviLor.Web.ViewModel.Base.Service;

namespace ElviLor.Web.ViewModel.Engine.Services.Search
{
    /// <summary>
    /// ViewModel for the Search Service.
    /// </summary>
    public class EngineSearchServiceVM : BaseServiceVM<EngineSearchServiceVM>
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="id">The unique identifier for this viewmodel.</param>
        public EngineSearchServiceVM(string id) : base(id)
        {
            IsLoaded = true;
            Legend = "Search Service";
        }

        /// <summary>
        /// This viewmodel has no backing service, so callers of Service always receive null here.
        /// </summary>
        public override ICarbonService Service => null;

        /// <summary>
        /// Nothing to load, because there is no search service configuration to read from.
        /// </summary>
        public override void LoadSettings()
        {
        }
    }
}
