/*
 * Edits a single tag entity through the base directory view model's Get/Set property store.
 * SetupVM copies the loaded entity into the properties, or fills defaults when there is none, and
 * then resets tracking. UpdateEntity copies the properties back, and SaveRecord calls it before
 * adding or updating the tag in the tag repository and saving. RemoveRecord deletes the tag
 * together with every descendant reached by following ParentGuid links. Save and remove both set
 * IsSaving and push updates around their work, and clear it again in a finally block.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using System;
using System.Collections.Generic;
using ElviLor.Managers.Engine;
using ElviLor.Web.Events;
using ElviLor.Web.ViewModel.Base.Directory;
using ElviLor.Extensions;
using ElviLor.Abstractions.Types;
using ElviLor.Data;
using System.Linq;

namespace ElviLor.Web.ViewModel.Engine.Directory.TagSets;

public class EngineTagEditVM : BaseDirectoryVM<EngineTagEditVM, ITag>
{
    #region Fields

    /// <summary>
    /// Sequence given by SetupVM when there is no entity; being static and not readonly, it is
    /// shared by every instance.
    /// </summary>
    public static int SequenceDefault = 512;

    #endregion Fields

    #region Events

    /// <summary>
    /// Starts as an empty delegate so raising it with no subscribers does nothing; UpdateVM raises
    /// it.
    /// </summary>
    public event Action OnChange = () => { };

    #endregion Events

    #region Constructors

    public EngineTagEditVM() : base()
    {
    }

    public EngineTagEditVM(string id) : base(id)
    {
    }

    public EngineTagEditVM(ITag entity) : base(entity)
    {
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// Each property reads and writes through the base Get/Set pair instead of a field;
    /// ResetTracking runs after these are loaded or saved.
    /// </summary>
    public string Name { get => Get<string>(); set => Set(value); }
    public string Description { get => Get<string>(); set => Set(value); }
    public string Notes { get => Get<string>(); set => Set(value); }
    public int Sequence { get => Get<int>(); set => Set(value); }
    public GuidString TagSetGuid { get => Get<GuidString>(); set => Set(value); }
    /// <summary>
    /// Nullable, but UpdateEntity copies it to the entity only when it has a value that is not
    /// empty.
    /// </summary>
    public GuidString? ParentGuid { get => Get<GuidString?>(); set => Set(value); }
    public GuidString? CultureGuid { get => Get<GuidString?>(); set => Set(value); }
    public string Synonyms { get => Get<string>(); set => Set(value); }

    #endregion Properties

    #region Methods

    public override void InitVM()
    {
        base.InitVM();

        // Marked loaded straight after base init; the record itself is brought in by SetupVM.
        IsLoaded = true;
    }

    public override ITag CreateEntity()
    {
        // Builds a blank tag from the directory context's tag repository; it is not stored until
        // SaveRecord adds it.
        return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<Features.Directory.IDirectoryCarbonFeature>().GetContext().TagRepository.Create();
    }

    public override void SetupVM()
    {
        base.SetupVM();

        // Any Entity that is not an ITag, including null, falls to the default branch below.
        if (Entity is ITag entity)
        {
            // A new tag keeps the set the editor is tied to.
            if (!IsAdd)
                TagSetGuid = entity.TagSetGuid;
            Name = entity.Name;
            Description = entity.Description;
            Notes = entity.Notes;
            Synonyms = entity.Synonyms;
            Sequence = entity.Sequence;
            ParentGuid = entity.ParentGuid;
            CultureGuid = entity.CultureGuid;
        }
        else
        {
            Name = null;
            Description = null;
            Notes = null;
            Synonyms = null;
            // Defaults: Sequence 512, and parent and culture set to GuidString.Empty rather than
            // null, which UpdateEntity then skips.
            Sequence = SequenceDefault;
            ParentGuid = GuidString.Empty;
            CultureGuid = GuidString.Empty;
        }

        // Makes the values just loaded the tracking baseline.
        ResetTracking(this);
    }

    public override void UpdateVM()
    {
        base.UpdateVM();
        // Raised after the base update, so subscribers see the refreshed state.
        OnChange?.Invoke();
    }

    public override void UpdateEntity()
    {
        base.UpdateEntity();

        if (Entity is ITag entity)
        {
            entity.TagSetGuid = TagSetGuid;
            entity.Name = Name;
            entity.Description = Description;
            entity.Notes = Notes;
            entity.Synonyms = Synonyms;
            entity.Sequence = Sequence;

            // A null or Empty parent is not written, so clearing the parent here leaves the
            // entity's existing ParentGuid unchanged.
            if (ParentGuid.HasValue)
            {
                if (!ParentGuid.Value.IsEmpty)
                {
                    entity.ParentGuid = ParentGuid;
                }
            }

            // Same rule as the parent, using the IsNullOrEmpty extension for the check.
            if (CultureGuid.HasValue)
            {
                if (!CultureGuid.IsNullOrEmpty())
                {
                    entity.CultureGuid = CultureGuid;
                }
            }
        }
    }

    public override ITag GetEntity(GuidString guid)
    {
        // An Empty guid returns null without querying the repository.
        if (guid == GuidString.Empty)
            return null;

        return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<Features.Directory.IDirectoryCarbonFeature>().GetContext().TagRepository.Find(guid);
    }

    /// <summary>
    /// Removes every descendant in one RemoveRange and saves; the tag itself is not in the list.
    /// </summary>
    private void RemoveChildren(ITagRepository repository, ITag entity)
    {
        var children = RecurseChildren(repository, entity);

        repository.RemoveRange(children);
        repository.Save();
    }

    /// <summary>
    /// Depth-first: each child's descendants are added before the child. For A→B→C, calling on A
    /// returns [C, B]. ToList runs the query before recursing.
    /// </summary>
    private IList<ITag> RecurseChildren(ITagRepository repository, ITag entity)
    {
        var children = new List<ITag>();

        // Get children
        foreach (var c in repository.Where(c => c.ParentGuid == entity.Guid).ToList())
        {
            children.AddRange(RecurseChildren(repository, c));
            children.Add(c);
        }

        return children;
    }

    public override bool RemoveRecord(EngineTagEditVM model = null)
    {
        // IsSaving is pushed before any work, and the finally block clears it even when an
        // exception escapes.
        IsSaving = true;
        PushUpdates();

        try
        {
            var repository = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<Features.Directory.IDirectoryCarbonFeature>().GetContext().TagRepository;

            // Remove children recursively
            RemoveChildren(repository, Entity);

            repository.Remove(Entity);
            repository.Save();

            ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs() { Success = true, Message = "Tag removed successfully." });
        }
        finally
        {
            IsSaving = false;
            PushUpdates();
        }

        // Reached only when nothing threw; an exception propagates after the finally block
        // instead.
        return true;
    }

    public override bool SaveRecord(EngineTagEditVM model = null)
    {
        IsSaving = true;
        PushUpdates();

        try
        {
            var repository = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<Features.Directory.IDirectoryCarbonFeature>().GetContext().TagRepository;

            // Form values go into the entity before the duplicate check and before it is added or
            // updated.
            UpdateEntity();

            if (IsAdd)
            {
                // Duplicates are checked only when adding. On a match it reports failure and
                // returns false, and the finally block still clears IsSaving.
                if (DuplicateExists(repository))
                {
                    ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs() { Success = false, Message = $"Tag '{Name}' already exists." });
                    return false;
                }

                repository.Add(Entity);
            }
            else
            {
                repository.Update(Entity);
            }

            repository.Save();
            ResetTracking(this);

            // Records the saved entity's Guid, so after an add the view model refers to the newly
            // stored tag.
            _guid = Entity.Guid;

            ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs() { Success = true, Message = "Tag saved successfully." });
        }
        finally
        {
            IsSaving = false;
            PushUpdates();
        }

        return true;
    }

    #endregion Methods
}
