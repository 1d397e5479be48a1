/*
 * Edit view model for a single variable record. It follows the same create, load, save and remove
 * cycle as the topic editor, but has no duplicate check and no parameters. The IsSaving flag is
 * pushed to the view before the repository work and is cleared in a finally block.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Events;
using ElviLor.Web.ViewModel.Base.Directory;
using System;
using System.Collections.Generic;


namespace ElviLor.Web.ViewModel.Engine.Directory.Variable
{
    public class EngineVariableEditVM : BaseDirectoryVM<EngineVariableEditVM, IVariable>
    {
        public EngineVariableEditVM()
        {
        }

        public EngineVariableEditVM(string id) : base(id)
        {
        }

        public EngineVariableEditVM(IVariable entity) : base(entity)
        {
        }

        public override void InitVM()
        {
            base.InitVM();

            IsLoaded = true;
        }

        public override IVariable CreateEntity()
        {
            // New variables come straight from the repository's Create, with no defaults applied
            // here.
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().VariableRepository.Create();
        }

        public override void SetupVM()
        {
            base.SetupVM();

            var entity = Entity;

            ResetTracking(this);
        }

        public override void UpdateEntity()
        {
            base.UpdateEntity();
            var entity = Entity;
        }

        public override IVariable GetEntity(GuidString guid)
        {
            // An empty guid returns null without a repository lookup.
            if (guid == GuidString.Empty) { return null; }

            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().VariableRepository.Find(guid);
        }

        public override bool RemoveRecord(EngineVariableEditVM model = null)
        {
            // The finally block guarantees the busy flag is cleared even if Remove or Save throws.
            IsSaving = true;
            PushUpdates();

            try
            {
                var variableRepository = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().VariableRepository;

                variableRepository.Remove(Entity);
                variableRepository.Save();

                ViewModelItemChanged(this, new VMItemChangedEventArgs { Success = true, Message = "Variable removed successfully." });
            }
            finally
            {
                IsSaving = false;
                PushUpdates();
            }


            return true;
        }

        public override bool SaveRecord(EngineVariableEditVM model = null)
        {
            IsSaving = true;
            PushUpdates();

            try
            {
                var variableRepository = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().VariableRepository;

                // IsAdd alone decides between Add and Update, after UpdateEntity has copied the
                // view model's edits into the entity.
                UpdateEntity();

                if (IsAdd)
                {
                    variableRepository.Add(Entity);
                }
                else
                {
                    variableRepository.Update(Entity);
                }

                variableRepository.Save();

                // Tracking is reset and _guid refreshed only once Save has succeeded, so a new
                // variable keeps its stored guid for later saves.
                ResetTracking(this);

                _guid = Entity.Guid;

                ViewModelItemChanged(this, new VMItemChangedEventArgs { Success = true, Message = "Variable saved successfully." });
            }
            finally
            {
                IsSaving = false;
                PushUpdates();
            }


            // The method always returns true; failures only surface as exceptions leaving the try
            // block.
            return true;
        }
    }
}
