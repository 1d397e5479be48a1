/*
 * Adds configurable parameters to an editable entity view model. Definition and value repositories
 * come in at construction, either directly or through a database context. LoadParameters groups
 * the definitions, builds a typed ParameterDef per definition paired with its stored value, sorts
 * everything, and pushes the result. ConvertParameters flattens the groups into a name-to-value
 * map, which UpdateEntity checks for required entries before saving. Constructors without
 * repositories leave them null, so fetching definitions or values from such an instance throws.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Exceptions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory;
using ElviLor.Data.Directory.Services;
using ElviLor.Web.ViewModel.Base.Parameters;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace ElviLor.Web.ViewModel.Base
{
    public abstract class ParameterisedEntityVM<TModel, TEntity> : EditableEntityVM<TModel, TEntity>
      where TModel : BaseVM
      where TEntity : IEntity
    {
        #region Variables
        private readonly IObjectParameterDefinitionRepository _definitionRepository;

        private readonly IObjectParameterRepository _parameterRepository;
        #endregion

        #region Constructors
        /// <summary>
        /// Protected constructor
        /// </summary>
        /// <param name="id">Id</param>
        /// <param name="entity">Entity</param>
        protected ParameterisedEntityVM(string id, TEntity entity)
            : base(id, entity)
        {
            // Defaults are set here so the repository-taking constructors, which all chain through
            // this one, start with empty lists before they call LoadParameters.
            NoParametersMessage = "No parameters found.";

            ParameterGroups = new List<ParameterGroupDef>();

            ParameterDefinitions = new List<IObjectParameterDefinition>();

            ObjectParameters = new List<IObjectParameter>();

            RenderTemplates = new Dictionary<string, string>();
        }

        /// <summary>
        /// Protected constructor
        /// </summary>
        /// <param name="entity">Entity</param>
        protected ParameterisedEntityVM(TEntity entity)
            : this(default, entity)
        {
        }

        /// <summary>
        /// Protected constructor
        /// </summary>
        /// <param name="entity"></param>
        protected ParameterisedEntityVM(TEntity entity, IParameterisedDatabaseContext context)
            : this(default, entity, context)
        {
        }

        /// <summary>
        /// Protected constructor
        /// </summary>
        protected ParameterisedEntityVM(string id, TEntity entity, IParameterisedDatabaseContext context)
            : this(id, entity, context.ObjectParameterDefinitionRepository, context.ObjectParameterRepository)
        {
        }

        /// <summary>
        /// Protected constructor
        /// </summary>
        protected ParameterisedEntityVM(IObjectParameterDefinitionRepository definitionRepository, IObjectParameterRepository parameterRepository) 
            : this((string) default, definitionRepository, parameterRepository)
        {
        }

        /// <summary>
        /// Protected constructor
        /// </summary>
        protected ParameterisedEntityVM(string id, IObjectParameterDefinitionRepository definitionRepository, IObjectParameterRepository parameterRepository)
            : this(id, default)
        {
            _definitionRepository = definitionRepository;

            _parameterRepository = parameterRepository;           

            // At this point ParameterDefinitions holds the empty list assigned above unless the
            // derived property returns something else. So this call normally produces no groups
            // and ParametersAvailable is false.
            LoadParameters();
        }

        /// <summary>
        /// Protected constructor
        /// </summary>
        protected ParameterisedEntityVM(TEntity entity, IObjectParameterDefinitionRepository definitionRepository, IObjectParameterRepository parameterRepository) 
            : this((string) default, entity, definitionRepository, parameterRepository)
       {
        }

        /// <summary>
        /// Protected constructor
        /// </summary>
        protected ParameterisedEntityVM(string id, TEntity entity, IObjectParameterDefinitionRepository definitionRepository, IObjectParameterRepository parameterRepository)
            : this(id, entity)
        {
            _definitionRepository = definitionRepository;

            _parameterRepository = parameterRepository;

            // Same as the other repository constructor: the repositories are assigned before
            // loading, so a later LoadParameters(entityGuid, componentGuid) can query them.
            LoadParameters();
        }
        #endregion

        #region Properties
        public virtual string NoParametersMessage
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
            }
        }

        public virtual bool DisplayParameters
        {
            get
            {
                // Always true here; a derived view model must override it to hide parameters.
                return true;
            }
        }

        public Dictionary<string, string> RenderTemplates
        {
            get
            {
                return Get<Dictionary<string, string>>();
            }
            set
            {
                Set(value);
            }
        }

        public List<ParameterGroupDef> ParameterGroups
        {
            get
            {
                return Get<List<ParameterGroupDef>>();
            }
            set
            {
                Set(value);
            }
        }

        public bool ParametersAvailable
        {
            get
            {
                // A null ParameterGroups makes the comparison null > 0, which is false, so the
                // property never throws.
                return ParameterGroups?.Count > 0;
            }
        }

        /// <summary>
        /// Gets/sets list of directory parameter definitions.
        /// </summary>
        public abstract List<IObjectParameterDefinition> ParameterDefinitions { get; set; }       

        /// <summary>
        /// Gets/sets list of directory parameters.
        /// </summary>
        public abstract List<IObjectParameter> ObjectParameters { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Gets the object
        /// </summary>
        public virtual List<IObjectParameterDefinition> GetParameterDefinitions(GuidString componentGuid, string objectName = "Component")
        {
            // Definitions are matched on the component's GUID converted to a string, while values
            // are matched on the entity's GUID.
            if (_definitionRepository == null)
                throw new CarbonException($"Parameter Definition repository is required.");

            // Load Parameter Definitions for Entity and Container
            return _definitionRepository.Where(x => x.ObjectGuid == componentGuid.ToString()).ToList();
        }

        /// <summary>
        /// Gets the object
        /// </summary>
        public virtual List<IObjectParameter> GetParameters(GuidString entityGuid)
        {
            if (_parameterRepository == null)
                throw new CarbonException($"Parameter repository is required.");

            // Throws when constructed without a value repository. Otherwise it returns every
            // stored value for that entity, which may be an empty list.
            return _parameterRepository.Where(x => x.ObjectGuid == entityGuid).ToList();
        }

        /// <summary>
        /// Values are fetched before definitions so that the rebuild in the parameterless overload
        /// can pair each definition with its stored value.
        /// </summary>
        public void LoadParameters(GuidString entityGuid, GuidString componentGuid)
        {
            // Get Values
            ObjectParameters = GetParameters(entityGuid);

            // Get Parameter Definitions
            ParameterDefinitions = GetParameterDefinitions(componentGuid);

            LoadParameters();
        }

        public void LoadParameters()
        {
            if (ParameterDefinitions != null)
            {
                // Definitions with a null ParameterGroup form one group with a null key.
                var definitionGroups = ParameterDefinitions.GroupBy(x => x.ParameterGroup);

                if (definitionGroups != null)
                {
                    // Clear
                    ParameterGroups.Clear();

                    // Create parameter definitions.
                    var definitionType = typeof(ParameterDef<>);

                    // Create parameter groups
                    foreach (var definitionGroup in definitionGroups)
                    {
                        // A null key becomes "Common". A group literally named "Common" stays a
                        // separate group, so two groups can end up with the same name.
                        var group = new ParameterGroupDef()
                        {
                            GroupName = definitionGroup.Key ?? "Common"
                        };

                        var parameters = new List<ParameterDef>();

                        foreach (var parameterDef in definitionGroup)
                        {
                            // Values are paired to definitions by definition GUID. A definition
                            // with no stored value gets null, which is passed to the ParameterDef
                            // constructor.
                            var param = ObjectParameters?.FirstOrDefault(y => y.ParameterDefinitionGuid == parameterDef.Guid);

                            // Type.GetType must resolve ParameterClassName, otherwise it returns
                            // null and MakeGenericType throws. For example, "System.Int32" yields
                            // ParameterDef<int>, constructed with the definition and its value.
                            var newParameter = (ParameterDef)System.Activator.CreateInstance(definitionType.MakeGenericType(System.Type.GetType(parameterDef.ParameterClassName)), new object[] { parameterDef, param });

                            parameters.Add(newParameter);

                            // Is Lookup Dropdown?
                            if (newParameter.Helper is Helpers.LookupDropDownParameterHelper)
                            {
                                ((Helpers.LookupDropDownParameterHelper)newParameter.Helper).LookupDataChanged += (object sender, System.EventArgs args) =>
                                {
                                    // Changed
                                    Changed(() => ParameterGroups);

                                    // Push Updates
                                    PushUpdates();
                                };
                            }
                        }

                        // Set parameters
                        group.Parameters = parameters.OrderBy(x => x.ParameterSequence).ToList();

                        // Add to group
                        ParameterGroups.Add(group);
                    }

                    // Sort
                    ParameterGroups = ParameterGroups.OrderBy(x => x.GroupName).ToList();

                    // Changed
                    Changed(() => ParameterGroups);

                    // Changed
                    Changed(() => ParametersAvailable);

                    // Push Updates
                    PushUpdates();
                }
            }
        }

        public Dictionary<string, object> ConvertParameters()
        {
            // Built fresh from the current groups, so it reflects the last LoadParameters rather
            // than the repositories.
            var result = new Dictionary<string, object>();

            // Get parameters
            if (ParameterGroups != null)
            {
                foreach (var group in ParameterGroups)
                {
                    foreach (var param in group.Parameters)
                    {
                        // Dictionary.Add throws on a repeated name, so two parameters sharing a
                        // ParameterName, even in different groups, make this method fail. Values
                        // may be null.
                        result.Add(param.ParameterName, param.Value);
                    }
                }
            }

            // Return params
            return result;
        }
        #endregion

        #region Overridden
        /// <summary>
        /// Every save runs this before it stores the record, so a required parameter without a
        /// value refuses the save before anything is stored.
        /// </summary>
        public override void UpdateEntity()
        {
            base.UpdateEntity();            
            // The entity is updated by the base first. When ParameterDefinitions is null the
            // required check is skipped entirely.
            ParameterDefinitions?.CheckRequired(ConvertParameters());
        }

        public override void InitVM()
        {
            base.InitVM();
        }

        public override void SetupVM()
        {
            base.SetupVM();
        }
        #endregion
    }
}
