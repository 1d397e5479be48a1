/*
 * Lookup list of certificates drawn from the directory feature's certificate repository. Paging is
 * off and the list is marked loaded in the constructor, so callers can use it directly after
 * creating it.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Models;

namespace ElviLor.Web.ViewModel.Engine.Directory.Certificate
{
	public class EngineCertificateLookupVM : EngineDirectoryListVM<ICertificate>
	{
		#region Constructors

		public EngineCertificateLookupVM()
			: base()
		{
			IsPaged = false;
			IsLoaded = true;
		}

		#endregion

		#region Service

		public override IDirectoryRepository<ICertificate> GetContext() => BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().CertificateRepository;

		#endregion
	}
}
