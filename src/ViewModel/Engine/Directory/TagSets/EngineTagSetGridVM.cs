/*
 * Supplies a grid of tag sets shown as TagSetDTO rows, with data drawn from the directory
 * feature's tag set repository. The grid counts as loaded as soon as it is constructed.
 */
using System.Web;
using ElviLor.Abstractions.Features.Base;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Models.Entities;
using ElviLor.Web.ViewModel.Engine.Directory;

namespace ElviLor.Web.ViewModel.Engine.Directory.TagSets;

public class EngineTagSetGridVM : EngineDirectoryGridVM<TagSetDTO, ITagSet>
{
  public EngineTagSetGridVM()
  {
    IsLoaded = true;
  }
  
  public override IDirectoryRepository<ITagSet> GetContext()
  {
    return GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().TagSetRepository;
  }
}
