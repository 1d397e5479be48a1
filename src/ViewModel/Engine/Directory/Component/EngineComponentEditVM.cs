/*
 * Edit view model for one component record, backed by the component repository of the directory
 * feature context. SetupVM copies Name, DisplayName, ComponentType and ClassName from the entity
 * into properties held by the base class. UpdateEntity writes those same four back before
 * SaveRecord adds or updates, saves, and stores parameters. The remaining edit fields are plain
 * auto-properties that neither method copies. Save and remove wrap their repository work in
 * IsSaving, pushing updates on entry and again in finally.
 */
namespace ElviLor.Web.ViewModel.Engine.Directory.Component
{
	using System;
    using System.Collections.Generic;
    using Abstractions;
    using Abstractions.Managers;
    using Abstractions.Types;
    using Attributes.Edit;
    using Base;
    using ElviLor.Data.Directory.Entities;
    using ElviLor.Features.Directory;
    using Enums;
    using Managers.Engine;

    public class EngineComponentEditVM : ParameterisedEntityVM<EngineComponentEditVM, IComponent>
	{
        public EngineComponentEditVM(IComponent entity) : base(entity) { }



        /// <summary>
        /// Name, DisplayName, ComponentType and ClassName store their values through the base
        /// class's Get and Set, unlike the plain auto-properties among the fields below.
        /// </summary>
        [EditField(1, "Name", FieldType.TextArea)]
        public string Name { get { return Get<string>(); } set { Set(value); } }

        [EditField(5, "Display Name", FieldType.TextInput)]
        public string DisplayName { get => Get<string>(); set => Set(value); }

        /// <summary>
        /// A plain auto-property: its value lives only on this view model and is neither read from
        /// nor written to the entity here.
        /// </summary>
        [EditField(6, "Component Sub Types", FieldType.TextInput)]
        public string? ComponentSubTypes { get; set; }

        [EditField(7, "Component Type", FieldType.TextInput)]
        public string? ComponentType { get => Get<string?>(); set => Set(value); }

        [EditField(8, "Assembly Path", FieldType.TextInput)]
        public string? AssemblyPath { get; set; }

        [EditField(9, "Assembly Name", FieldType.TextInput)]
        public string? AssemblyName { get; set; }

        [EditField(10, "Class Name", FieldType.TextInput)]
        public string? ClassName { get => Get<string?>(); set => Set(value); }

        [EditField(11, "Company", FieldType.TextInput)]
        public string? Company { get; set; }

        [EditField(12, "Copyright", FieldType.TextInput)]
        public string? Copyright { get; set; }

        [EditField(13, "Trademark", FieldType.TextInput)]
        public string? Trademark { get; set; }

        [EditField(14, "File Version", FieldType.TextInput)]
        public string? FileVersion { get; set; }

        [EditField(15, "Code Version", FieldType.TextInput)]
        public string? CodeVersion { get; set; }

        [EditField(16, "Web Site URL", FieldType.TextInput)]
        public string? WebSiteURL { get; set; }



        public override void InitVM()
        {
            base.InitVM();

            IsLoaded = true;
        }

        /// <summary>
        /// Overridden as a plain auto-property, so it holds whatever is assigned; SaveRecord passes
        /// it to SaveParameters as is.
        /// </summary>
        public override List<IObjectParameterDefinition> ParameterDefinitions
        {
            get;
            set;
        }
        /// <summary>
        /// Also a plain auto-property holding whatever is assigned.
        /// </summary>
        public override List<IObjectParameter> ObjectParameters
        {
            get;
            set;
        }

        public override IComponent CreateEntity()
        {
            var entity = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().ComponentRepository.Create();
            entity.Name = "New Component";

            return entity;
        }

        public override void SetupVM()
        {
            base.SetupVM();

            // With no entity, each of the four properties is set to null rather than throwing.
            Name = Entity?.Name;
            DisplayName = Entity?.DisplayName;
            ComponentType = Entity?.ComponentType;
            ClassName = Entity?.ClassName;
        }

        public override void UpdateEntity()
        {
            base.UpdateEntity();

            // Entity is dereferenced without a null check, so it must be set before this runs.
            Entity.Name = Name;
            Entity.DisplayName = DisplayName;
            Entity.ComponentType = ComponentType;
            Entity.ClassName = ClassName;
        }

        public override IComponent GetEntity(GuidString guid)
        {
            // An empty guid yields null without a repository lookup.
            return guid == GuidString.Empty ? null : ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().ComponentRepository.Find(guid);
        }

        public override bool RemoveRecord(EngineComponentEditVM model = null)
        {
            IsSaving = true;
            PushUpdates();

            try
            {
                var componentRepository = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().ComponentRepository;
                // Remove and Save run inside try; an exception bypasses the success event and
                // propagates after finally clears IsSaving.
                componentRepository.Remove(Entity);
                componentRepository.Save();

                ViewModelItemChanged(this, new Events.VMItemChangedEventArgs { Success = true, Message = "Component removed successfully." });
            }
            finally
            {
                IsSaving = false;
                PushUpdates();
            }

            return true;
        }

        public override bool SaveRecord(EngineComponentEditVM model = null)
        {
            IsSaving = true;
            PushUpdates();

            try
            {
                var componentRepository = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().ComponentRepository;

                UpdateEntity();

                // Adding goes straight to Add with no duplicate lookup; the order is UpdateEntity,
                // Add or Update, Save, then SaveParameters.
                if (IsAdd)
                {
                    componentRepository.Add(Entity);
                }
                else
                {
                    componentRepository.Update(Entity);
                }

                componentRepository.Save();
                componentRepository.SaveParameters(Entity, ParameterDefinitions, ConvertParameters());

                // Takes over the saved entity's guid, so a newly added component is addressed by
                // it afterwards.
                _guid = Entity.Guid;

                ViewModelItemChanged(this, new Events.VMItemChangedEventArgs { Success = true, Message = "Component saved successfully." });
            }
            finally
            {
                IsSaving = false;
                PushUpdates();
            }

            return true;
        }
    }
}
