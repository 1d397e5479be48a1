/*
 * Backs the editing of one tag set. SetupVM copies its name, description and notes from the
 * entity, and UpdateEntity writes them back before SaveRecord adds or updates it. A tag tree and a
 * tag editor are child view models whose change events re-raise TreeVM or EditVM as changed and
 * push updates. Setting AddTag, SelectedTagGuid or DragDropTag acts as a command: adding a tag,
 * picking the tag to edit, or moving a tag and renumbering its siblings.
 */
using System.Linq.Expressions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Utils;
using ElviLor.Web.ViewModel.Base.Directory;

namespace ElviLor.Web.ViewModel.Engine.Directory.TagSets
{

  public class EngineTagSetEditVM :  BaseDirectoryVM<EngineTagSetEditVM, ITagSet>
  {
    public EngineTagSetEditVM() :  base()
    {
    }

    public EngineTagSetEditVM(string id) : base(id)
    {
    }

    public EngineTagSetEditVM(ITagSet entity) : base(entity)
    {
    }

    public string Name
    {
      get => Get<string>();
      set => Set(value);
    }

    public string? Description
    {
      get => Get<string>();
      set => Set(value);
    }
    public string? Notes
    {
      get => Get<string>();
      set => Set(value);
    }

    public EngineTagTreeVM TreeVM 
    {
      get => Get<EngineTagTreeVM>();
      set => Set(value);
    }

    public EngineTagEditVM EditVM
    {
      get => Get<EngineTagEditVM>();
      set => Set(value);
    }

    public string AddTagName
    {
      get => Get<string>();
      set => Set(value);
    }

    /// <summary>
    /// Writing any value, true or false, builds a tag named from AddTagName and hands it to the
    /// tree. It is nested under the selected tag only when one is selected and still found in the
    /// tag repository.
    /// </summary>
    public bool AddTag
    {
      get => Get<bool>();
      set
      {
        Set(value);
        
        var model = new EngineTagEditVM() { Name = AddTagName };
        
        if(!SelectedTagGuid.IsEmpty && GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().TagRepository.Find(SelectedTagGuid) != null)
        {
          model.ParentGuid = SelectedTagGuid;
        }
        
        TreeVM.AddRecord(model);
      }
    }

    public GuidString SelectedTagGuid
    {
      get => Get<GuidString>();
      set
      {
        Set(value);
        // Forwards the selection to the editor and raises EditVM as changed, so the edit panel
        // follows the chosen tag.
        EditVM.SelectedGuid = SelectedTagGuid;
        Changed(() => EditVM);
        PushUpdates();
      }
    }

    /// <summary>
    /// Received a message from the Tag Tree Drag Drop event
    /// </summary>
    public DragDropTag DragDropTag
    {
      get => Get<DragDropTag>();
      set
      {
        Set(value);

        var repo = GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().TagRepository;

        var source = repo.Find(value.SourceTagGuid);
        var destination = repo.Find(value.DestinationTagGuid);

        // Nothing is moved when the destination tag is not found, or when the drop position is not
        // over, before or after.
        if (destination != null)
        {
          if ( "over".Equals(value.DropPosition, StringComparison.InvariantCultureIgnoreCase))
          {
            // An over drop makes the source a child of the destination and leaves its sequence as
            // is; ReSequence returns at once for this position.
            source.ParentGuid = destination.Guid;

            repo.Update(source);
            repo.Save();
            ReSequence(source, destination, value.DropPosition);
          }
          else if ("before".Equals(value.DropPosition, StringComparison.InvariantCultureIgnoreCase))
          {
            source.ParentGuid = destination.ParentGuid;
            source.Sequence = destination.Sequence;
            
            // With the destination at 5 the source gets 4, just ahead of it; ReSequence then moves
            // siblings at 4 or lower down to 3 and below.
            source.Sequence--;

            repo.Update(source);
            repo.Save();

            ReSequence(source, destination, value.DropPosition);
          }
          else if ("after".Equals(value.DropPosition, StringComparison.InvariantCultureIgnoreCase))
          {
            source.ParentGuid = destination.ParentGuid;
            source.Sequence = destination.Sequence;
            
            // With the destination at 5 the source gets 6; ReSequence then moves siblings at 6 or
            // higher up by one.
            source.Sequence++;

            repo.Update(source);
            repo.Save();

            ReSequence(source, destination, value.DropPosition);
          }
        }
      }
    }

    /// <summary>
    /// Moves the source's siblings at or past its new place one step further away (down for a drop
    /// before, up for a drop after), so no sibling shares the source's sequence.
    /// </summary>
    private void ReSequence(ITag source, ITag destination, string dropPosition)
    {
      // Before maps to -1, after to +1, and any other position to 0, which leaves sequences
      // untouched.
      var step = "before".Equals(dropPosition, StringComparison.InvariantCultureIgnoreCase) ? -1
        : "after".Equals(dropPosition, StringComparison.InvariantCultureIgnoreCase) ? 1 : 0;
      if (step == 0)
        return;

      using var repo = GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().TagRepository;
      // Siblings share the source's tag set and parent, with a null parent compared as Empty so
      // root tags match each other; the source itself is excluded. ToList runs the query before
      // any sequence changes.
      foreach (var sibling in repo.Where(x => x.TagSetGuid == source.TagSetGuid && x.Guid != source.Guid
        && (x.ParentGuid ?? GuidString.Empty) == (source.ParentGuid ?? GuidString.Empty)
        && (step < 0 ? x.Sequence <= source.Sequence : x.Sequence >= source.Sequence)).ToList())
      {
        sibling.Sequence += step;
        repo.Update(sibling);
      }
      repo.Save();
    }

    public override void InitVM()
    {
      base.InitVM();
      
      TreeVM = new();
      // Each child change re-raises the matching property and pushes updates, so the view
      // refreshes.
      TreeVM.OnChange += () =>
      {
        Changed(() => TreeVM);
        PushUpdates();
      };

      Binding.Create(() => Guid == TreeVM.TagSetGuid);
      
      EditVM = new();
      EditVM.OnChange += () =>
      {
        Changed(() => EditVM);
        PushUpdates();
      };

      EditVM.OnRemoveSuccess += () =>
      {
        // Clearing the selection also resets the editor through the SelectedTagGuid setter.
        SelectedTagGuid = GuidString.Empty;
        Changed(() => TreeVM);
        PushUpdates();
      };
      
      EditVM.OnAddSuccess += () => { Changed(() => TreeVM); PushUpdates(); };
      EditVM.OnSaveSuccess += () =>
      {
        Changed(() => TreeVM);
        PushUpdates();
      };

      Binding.Create(() => Guid == EditVM.TagSetGuid);
      
      IsLoaded = true;
    }

    public override ITagSet CreateEntity()
    {
      var entity = GetManager()
        .GetFeature<IDirectoryCarbonFeature>()
        .GetContext()
        .TagSetRepository
        .Create();
      entity.Name = "New Tag Set";
        
      return entity;
    }

    public override void SetupVM()
    {
      base.SetupVM();

      if (Entity is { } entity)
      {
        Name = entity.Name;
        Description = entity.Description;
        Notes = entity.Notes;

        TreeVM.TagSetGuid = entity.Guid;

        EditVM.TagSetGuid = entity.Guid;
        EditVM.CancelEntity = true;
      }
      else
      {
        Name = null;
        Description = null;
        Notes = null;
        
        TreeVM = new();
        TreeVM.OnChange += () =>
        {
          Changed(() => TreeVM);
          PushUpdates();
        };

        EditVM = new();
        EditVM.OnChange += () =>
        {
          Changed(() => EditVM);
          PushUpdates();
        };

        EditVM.OnRemoveSuccess += () =>
        {
          Changed(() => TreeVM);
          PushUpdates();
        };
      
        EditVM.OnAddSuccess += () => { Changed(() => TreeVM); PushUpdates(); };
        EditVM.OnSaveSuccess += () =>
        {
          Changed(() => TreeVM);
          PushUpdates();
        };
      }
    }


    public override void UpdateEntity()
    {
      base.UpdateEntity();

      if (Entity is { } entity)
      {
        entity.Name = Name;
        entity.Description = Description;
        entity.Notes = Notes;
      }
    }

    public override ITagSet? GetEntity(GuidString guid)
    {
      return guid == GuidString.Empty 
        ? null 
        : GetManager()
          .GetFeature<IDirectoryCarbonFeature>()
          .GetContext()
          .TagSetRepository
          .Find(guid);
    }

    public override bool RemoveRecord(EngineTagSetEditVM model = null)
    {
      IsSaving = true;
      PushUpdates();
      try
      {
        var tagRepo = GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().TagRepository;
        // Parent links of the set's tags are cleared, then the tags are removed in one batch and
        // saved before the set itself is removed. The finally block resets IsSaving even if a step
        // throws.
        foreach (var tag in tagRepo.Where(c => c.TagSetGuid == Entity.Guid))
        {
          tag.ParentGuid = null;
        }
        tagRepo.RemoveRange(tagRepo.Where(c => c.TagSetGuid == Entity.Guid));
        tagRepo.Save();
        
        var repo = GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().TagSetRepository;
        repo.Remove(Entity);
        repo.Save();

        ViewModelItemChanged(this, new Events.VMItemChangedEventArgs() { Success = true, Message = $"Tag Set removed." });
      }
      finally
      {
        IsSaving = false;
        PushUpdates();        
      }
      return true;
    }

    public override bool SaveRecord(EngineTagSetEditVM model = null)
    {
      IsSaving = true;
      PushUpdates();
      try
      {

        var repo = GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().TagSetRepository;

        // The edited fields are copied into the entity before the add or update.
        UpdateEntity();

        if (IsAdd)
        {
          // On add, a case-insensitive name clash returns false without saving; finally still
          // resets IsSaving.
          if (DuplicateExists(repo))
          {
            ViewModelItemChanged(this, new Events.VMItemChangedEventArgs() { Success = false, Message = $"Tag Set '{Name}' already exists." });
            return false;
          }

          repo.Add(Entity);
        }
        else
        {
          repo.Update(Entity);
        }

        repo.Save();
        // _guid takes the stored entity's Guid, so a newly added set is identified from then on.
        _guid = Entity.Guid;
        ViewModelItemChanged(this, new Events.VMItemChangedEventArgs() { Success = true, Message = $"Tag Set saved successfully." });
      }
      finally
      {
        IsSaving = false;        
        PushUpdates();        
      }
      return true;
    }
    
    public override bool DuplicateExists<TEntity>(ElviLor.Abstractions.IRepository<TEntity> repository)
    {
      // Any entity whose Name equals this Name ignoring case counts, so 'Colors' clashes with
      // 'colors'. Entities are cast to INamedDirectoryEntity to reach Name.
      return repository.FirstOrDefault(x => ((Data.Directory.Entities.Base.INamedDirectoryEntity) x).Name.Equals(Name, StringComparison.InvariantCultureIgnoreCase)) != null;
    }
  }
}
