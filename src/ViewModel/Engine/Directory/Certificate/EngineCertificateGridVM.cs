/*
 * Grid listing of certificates, shown as CertificateDTO rows. Its data comes from the directory
 * feature's certificate repository, fetched anew on each call, and the grid counts as loaded as
 * soon as it is constructed.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Models.Entities;

namespace ElviLor.Web.ViewModel.Engine.Directory.Certificate
{
	public class EngineCertificateGridVM : EngineDirectoryGridVM<CertificateDTO, ICertificate>
	{
		#region Constructors

		public EngineCertificateGridVM()
			: base()
		{
			IsLoaded = true;
		}

		#endregion

		#region Service

		public override IDirectoryRepository<ICertificate> GetContext() => BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().CertificateRepository;

		#endregion
	}
}
