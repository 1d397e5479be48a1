/*
 * Shows the tags of one tag set as a tree and adds new tags to it. Setting TagSetGuid stores the
 * value and raises OnChange through UpdateVM. Data rebuilds the tree from the tag repository each
 * time it is read, from the root tags and from all tags of the set, both ordered by Sequence.
 * AddRecord builds a tag from an edit view model, places it after its siblings, saves it and
 * raises OnChange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Entities.Base;
using ElviLor.Data.Directory.Services;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.ViewModel;
using ElviLor.Web.Models;
using ElviLor.Web.ViewModel.Base.Tree;
using Newtonsoft.Json;

namespace ElviLor.Web.ViewModel.Engine.Directory.TagSets
{
    public class EngineTagTreeVM : TreeVM<EngineTagEditVM>
    {
        public EngineTagTreeVM() : base()
        {
            // Each node is drawn as a tag icon followed by its text.
            TreeOptions.Template = "<i class='fa fa-tag'/> #= item.text #";
        }

        public GuidString TagSetGuid
        {
            get => Get<GuidString>();
            set
            {
                Set(value);
                UpdateVM();
            }
        }

        /// <summary>
        /// Starts with an empty handler, so UpdateVM has something to invoke even before anything
        /// subscribes.
        /// </summary>
        public event Action OnChange = () => { };
        public override IEnumerable<Observable> Data
        {
            get
            {
                // A tag counts as a root when its ParentGuid is null or holds an empty Guid.
                var roots = GetRepository().Where(i => i.TagSetGuid == TagSetGuid
                    && (i.ParentGuid == null || i.ParentGuid.Value.IsEmpty)).OrderBy(i => i.Sequence).ToList<IEntity>();
                return LoadTree(roots,
                    GetRepository().Where(i => i.TagSetGuid == TagSetGuid).OrderBy(i => i.Sequence).ToList<IEntity>(),
                    (entity, item) =>
                    {
                        // Node text is taken from the entity's Name.
                        var treeEntity = entity as INamedDirectoryEntity;
                        item.Text = treeEntity.Name;
                    });
            }
        }

        public void UpdateVM()
        {
            OnChange?.Invoke();
        }

        private ITagRepository GetRepository() => ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager()
                    .GetFeature<IDirectoryCarbonFeature>().GetContext().TagRepository;
        public override void ParentRecord(EngineTagEditVM record)
        {
        }

        public override void AddRecord(EngineTagEditVM record)
        {
            var item = GetRepository().Create();

            item.TagSetGuid = TagSetGuid;
            item.Name = record.Name;
            item.Description = record.Description;
            item.Synonyms = record.Synonyms;
            // Every new tag is given the same fixed component Guid.
            item.ComponentGuid = GuidString.Parse("cea87ebd-60ea-4778-b276-3afccf8e35cf");
            // An empty parent Guid is stored as null, so the tag falls among the roots that Data
            // selects.
            if (record.ParentGuid != null && !record.ParentGuid.Value.IsEmpty)
            {
                item.ParentGuid = record.ParentGuid;
            }
            else
            {
                item.ParentGuid = null;
            }
            int sequence = EngineTagEditVM.SequenceDefault;
            using (var repo = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().TagRepository)
            {
                // Siblings are tags with the same tag set and parent. With no siblings the default
                // sequence is kept; otherwise the new tag goes one past the highest, so siblings
                // at 1, 2 and 5 give 6.
                var siblings = repo.Where(c => c.TagSetGuid == TagSetGuid && c.ParentGuid == item.ParentGuid);
                if (siblings != null && siblings.Any())
                {
                    sequence = siblings.Max(p => p.Sequence) + 1;
                }
                item.Sequence = sequence++;

                // The tag is added and saved through a separate repository from GetRepository, and
                // only then is OnChange raised.
                using (var fresh = GetRepository()) { fresh.Add(item); fresh.Save(); }
                UpdateVM();
            }

        }

        public override void UpdateRecord(EngineTagEditVM record)
        {
        }
        public override void RemoveRecord(GuidString guid)
        {
        }
    }
}
