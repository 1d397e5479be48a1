/*
 * Edits one URL rewrite rule of an application. SetupVM copies Regex, Replacement and Sequence
 * from the loaded rule into the view-model's store. Write copies them back, with the owning
 * application, before the base saves through the rewrite repository.
 */
using ElviLor.Data.Directory;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Web.ViewModel.Engine.Directory.Application;

/// <summary>Edits a URL rewrite rule of an application.</summary>
public class EngineApplicationRewriteEditVM : EngineApplicationPartEditVM<EngineApplicationRewriteEditVM, IApplicationRewrite>
{
    public string Regex
    {
        get => Get<string>();
        set => Set(value);
    }

    public string Replacement
    {
        get => Get<string>();
        set => Set(value);
    }

    public int Sequence
    {
        get => Get<int>();
        set => Set(value);
    }

    protected override string PartName => "Rewrite rule";

    protected override IRepository<IApplicationRewrite> Repository(IDirectoryDbContext context) => context.ApplicationRewriteRepository;

    public override void SetupVM()
    {
        // With no rule loaded, as when adding, Regex and Replacement become null and Sequence
        // becomes 0.
        Regex = Entity is null ? default : Entity.Regex;
        Replacement = Entity is null ? default : Entity.Replacement;
        Sequence = Entity is null ? default : Entity.Sequence;
    }

    protected override void Write(IApplicationRewrite entity)
    {
        // The owner is written on every save, so an edited rule is also moved to the current
        // ApplicationGuid.
        entity.ApplicationGuid = ApplicationGuid;
        entity.Regex = Regex;
        entity.Replacement = Replacement;
        entity.Sequence = Sequence;
    }
}
