/*
 * Lets view models be edited through property sets that act as commands. Add, Save and Remove each
 * take an optional JSON payload for TModel, call the matching virtual AddRecord, SaveRecord or
 * RemoveRecord overload, and raise before, success or fail events around that call. The base
 * record methods only report success, and AddRecord goes through SaveRecord, so a subclass that
 * overrides SaveRecord(TModel) handles both add and save. Fields reads the edit attributes on
 * TModel by reflection and returns a JSON form description of grouped fields, options, config
 * pairs and command buttons, built from the private nested classes at the end.
 */
using ElviLor.Extensions;
using ElviLor.Web.Attributes;
using ElviLor.Web.ViewModel.Attributes.Edit;
using ElviLor.Web.ViewModel.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElviLor.Web.ViewModel.Base
{
    /// <summary>
    /// TModel is the type whose attributes Fields reads, and the type the Add, Save and Remove
    /// payloads are deserialized into.
    /// </summary>
    public abstract class EditableVM<TModel> : NotifiableVM<TModel>
        where TModel : BaseVM
    {
        /// <summary>
        /// Passes a null id to the id constructor.
        /// </summary>
        protected EditableVM() : this(null)
        {
        }

        /// <summary>
        /// Event when <see cref="IsAdd"/> is set.
        /// </summary>
        public event Action OnIsAdd = () => { };

        /// <summary>
        /// Event when <see cref="IsSaving"/> is set.
        /// </summary>
        public event Action OnIsSaving = () => { };

        /// <summary>
        /// Event when <see cref="Add"/> is used.
        /// </summary>
        public event Action OnAddRecordBefore = () => { };

        /// <summary>
        /// Event when an Add command is failed.
        /// </summary>
        public event Action OnAddRecordFail = () => { };

        /// <summary>
        /// Event when an Add command is issued.
        /// </summary>
        public event Action OnAddRecordSuccess = () => { };

        /// <summary>
        /// Event when <see cref="Save"/> is used.
        /// </summary>
        public event Action OnSaveRecordBefore = () => { };

        /// <summary>
        /// Event when an Save command is fail.
        /// </summary>
        public event Action OnSaveRecordFail = () => { };

        /// <summary>
        /// Event when an Save command is issued.
        /// </summary>
        public event Action OnSaveRecordSuccess = () => { };

        /// <summary>
        /// Event when <see cref="Remove"/> is used.
        /// </summary>
        public event Action OnRemoveRecordBefore = () => { };

        /// <summary>
        /// Event when an Remove command is failed.
        /// </summary>
        public event Action OnRemoveRecordFail = () => { };

        /// <summary>
        /// Event when an Remove command is issued.
        /// </summary>
        public event Action OnRemoveeRecordSuccess = () => { };

        /// <summary>
        /// The id is handed on to the base unchanged; nothing else is set up here.
        /// </summary>
        protected EditableVM(string id) : base(id)
        {
        }

        /// <summary>
        /// Nothing is pushed to the page on set. EditableEntityVM raises Changed for IsAdd and
        /// pushes in its UpdateVM and ClearVM.
        /// </summary>
        [JsonIgnoreInternal]
        public bool IsAdd 
        { 
            get 
            { 
                return Get<bool>(); 
            } 
            set 
            { 
                Set(value);
                // The event is raised on every assignment, whether or not the stored value
                // changed.
                OnIsAdd?.Invoke();
            } 
        }

        /// <summary>
        /// Unlike IsAdd, each set also pushes, so the page sees every intermediate state.
        /// </summary>
        [JsonIgnoreInternal]
        public bool IsSaving
        {
            get
            {
                return Get<bool>();
            }
            set
            {
                Set(value);
                OnIsSaving?.Invoke();
                PushUpdates();
            }
        }


        /// <summary>
        /// Adds a new record to the form. This is may be JSON string.
        /// </summary>
        [JsonIgnoreInternal]
        public virtual string Add
        {
            get
            {
                return Get<string>();
            }
            set
            {
                // The before event fires before the payload is checked, so it also fires for a
                // payload that is not valid JSON.
                OnAddRecordBefore?.Invoke();
                if (value.IsValidJson<TModel>())
                {
                    AddRecord(JsonConvert.DeserializeObject<TModel>(value));
                    OnAddRecordSuccess?.Invoke();
                }
                else
                {
                    // A payload that fails the JSON check uses the parameterless overload, which
                    // passes null down through AddRecord(null) to SaveRecord(null).
                    AddRecord();
                    // AddRecord's bool result is not examined here, so this success event follows
                    // either branch.
                    OnAddRecordSuccess?.Invoke();
                }
                Changed(() => this); // Update array
            }
        }


        /// <summary>
        /// Saves the current model to the current record pointer.
        /// </summary>
        [JsonIgnoreInternal]
        public virtual string Save
        {
            get
            {
                return Get<string>();
            }
            // IsSaving pushes on each change, so the page sees true, then false, also when
            // SaveRecord throws.
            set
            {
                IsSaving = true;
                try
                {
                    OnSaveRecordBefore?.Invoke();
                    // A valid payload is saved as a deserialized TModel; otherwise SaveRecord()
                    // forwards null. With the base SaveRecord, which returns true, the success
                    // event fires.
                    if (value.IsValidJson<TModel>() ? SaveRecord(JsonConvert.DeserializeObject<TModel>(value)) : SaveRecord())
                    {
                        OnSaveRecordSuccess?.Invoke();
                    }
                    else
                    {
                        OnSaveRecordFail?.Invoke();
                    }
                }
                finally
                {
                    // If SaveRecord or a handler throws, this reset still runs and the exception
                    // then propagates, and neither the success nor the fail event fires.
                    IsSaving = false;
                }
            }
        }


        /// <summary>
        /// Only stores the value; no clearing happens in this class.
        /// </summary>
        [JsonIgnoreInternal]
        public virtual bool Clear
        {
            get
            {
                return Get<bool>();
            }
            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Removes the model from the RecordModels list. This may be a JSON string.
        /// </summary>
        [JsonIgnoreInternal]
        public virtual string Remove
        {
            get
            {
                return Get<string>();
            }
            set
            {
                OnRemoveRecordBefore?.Invoke();
                // Mirrors Add: a valid payload is removed as a deserialized TModel, otherwise
                // RemoveRecord() forwards null, and the result is not examined.
                if (value.IsValidJson<TModel>())
                {
                    RemoveRecord(JsonConvert.DeserializeObject<TModel>(value));
                    OnRemoveeRecordSuccess?.Invoke();
                }
                else
                {
                    RemoveRecord();
                    OnRemoveeRecordSuccess?.Invoke();
                }
                Changed(() => this); // Update array
            }
        }

        /// <summary>
        /// When the user wants to get all fields available for editing.
        /// </summary>
        public string Fields
        {
            get
            {
                // Group attributes come from the TModel class itself and only supply an Order for
                // each group name, matched below.
                var groupAttributes = new List<EditGroupAttribute>((EditGroupAttribute[])Attribute.GetCustomAttributes(typeof(TModel), typeof(EditGroupAttribute)));
                var fieldDef = new EditDef();

                var fields = new List<FieldDefGroup>();                
                // Only public properties marked with EditFieldAttribute become fields. Command
                // properties are collected in a separate pass below.
                foreach (var property in typeof(TModel).GetProperties().Where(
                    x => Attribute.IsDefined(x, typeof(EditFieldAttribute))))
                {                    
                    var attribute = (EditFieldAttribute)Attribute
                        .GetCustomAttribute(property, typeof(EditFieldAttribute));
                    // Fields with no group share the group keyed by the empty string.
                    var field = new FieldDef()
                    {
                        Group = attribute?.Group ?? "",
                        Order = attribute?.Order,
                        Name = property.Name,
                        InputType = attribute.Type.ToString(),
                        Label = attribute.Label,
                        HelpText = attribute.HelpText,
                        InputClass = attribute.FieldClass,
                        Placeholder = attribute.Placeholder,
                        Required = attribute.Required,
                        Min = attribute.MinVal,
                        Max = attribute.MaxVal,
                        Step = attribute.StepVal
                    };

                    // Config attributes are copied as key/value pairs. With none, ConfigOptions
                    // stays null and the serializer settings below leave it out of the JSON.
                    var fieldConfigAttributes = Attribute.GetCustomAttributes(property, typeof(EditFieldConfigAttribute));
                    if (fieldConfigAttributes.Length > 0)
                    {
                        var attributeConfigOptions = new List<FieldConfigDef>();                        
                        for (var i = 0; i < fieldConfigAttributes.Length; i++)
                        {
                            var configAttribute = (EditFieldConfigAttribute)fieldConfigAttributes[i];
                            attributeConfigOptions.Add(new FieldConfigDef()
                            {
                                Key = configAttribute.Key,
                                Value = configAttribute.Value
                            });
                        }
                        field.ConfigOptions = attributeConfigOptions;
                    }

                    // Same copying for the form-group level. FormGroupConfigOptions stays null
                    // when the property has no such attribute.
                    var formGroupConfigAttributes = Attribute.GetCustomAttributes(property, typeof(FormGroupConfigAttribute));
                    if (formGroupConfigAttributes.Length > 0)
                    {
                        var attributeConfigOptions = new List<FieldConfigDef>();
                        for (var i = 0; i < formGroupConfigAttributes.Length; i++)
                        {
                            var configAttribute = (FormGroupConfigAttribute)formGroupConfigAttributes[i];
                            attributeConfigOptions.Add(new FieldConfigDef()
                            {
                                Key = configAttribute.Key,
                                Value = configAttribute.Value
                            });
                        }
                        field.FormGroupConfigOptions = attributeConfigOptions;
                    }

                    // Only the four choice types get an Options list. Other types leave Options
                    // null, so it is omitted from the JSON.
                    switch (attribute.Type)
                    {
                        case FieldType.Select:
                        case FieldType.DropDownList:
                        case FieldType.Radio:
                        case FieldType.SelectList:
                            var options = new List<FieldOptionsDef>();
                            
                            var fieldOptionAttributes = Attribute.GetCustomAttributes(property, typeof(EditFieldOptionAttribute));
                            if (fieldOptionAttributes.Length > 0)
                            {                                
                                for(var i = 0; i < fieldOptionAttributes.Length; i++)
                                {
                                    var optionAttribute = (EditFieldOptionAttribute)fieldOptionAttributes[i];
                                    options.Add(new FieldOptionsDef()
                                    {
                                        Order = optionAttribute.Order,
                                        Label = optionAttribute.Label,
                                        Value = optionAttribute.Value
                                    });
                                }
                            }
                            // A choice field gets a list even without option attributes, so it
                            // serializes as an empty array. Sorting by HasValue descending puts
                            // ordered options first, ascending by Order, and LINQ's stable sort
                            // keeps unordered ones in attribute order: orders 2, null, 1 give 1,
                            // 2, null.
                            field.Options = options.OrderByDescending(x => x.Order.HasValue).ThenBy(x => x.Order).ToList();
                            break;                        
                    }

                    // The first field seen for a group name creates the group and takes its Order
                    // from the EditGroupAttribute with that Name, or null if there is none.
                    var group = fields.FirstOrDefault(x => x.Group == field.Group);                    
                    if (group == null)
                    {
                        group = new FieldDefGroup(field.Group)
                        {
                            Order = groupAttributes.FirstOrDefault(x => x.Name == field.Group)?.Order
                        };
                        fields.Add(group);
                    }
                    group.Fields.Add(field);                    
                }

                // Fields inside each group use the same rule as options: ordered first by
                // ascending Order, then unordered.
                fields.ForEach(x => x.Fields = x.Fields.OrderByDescending(y => y.Order.HasValue).ThenBy(y => y.Order).ToList());
                // Groups sort the other way: those without an Order come first, so group orders 2,
                // null, 1 give null, 1, 2. Group Order is not serialized, so only list position
                // carries it.
                fieldDef.Fields = fields.OrderByDescending(y => !y.Order.HasValue).ThenBy(y => y.Order).ToList();

                // A property can carry both EditFieldAttribute and EditCommandAttribute, and then
                // it appears both as a field and as a button.
                var commands = typeof(TModel).GetProperties().Where(
                    x => Attribute.IsDefined(x, typeof(EditCommandAttribute)));
                var buttons = new List<EditCommandDef>();
                foreach (var property in commands)
                {
                    var attribute = (EditCommandAttribute)Attribute
                        .GetCustomAttribute(property, typeof(EditCommandAttribute));
                    var command = new EditCommandDef()
                    {
                        Order = attribute.Order,
                        Name = attribute.Name,
                        Text = attribute.Text,
                        Command = attribute.CommandFunction,
                        ButtonClass = attribute.ButtonClass,
                        CommandType = attribute.CommandType.ToString()
                    };

                    // Commands reuse EditFieldConfigAttribute for their key/value config, like
                    // fields do.
                    var fieldConfigAttributes = Attribute.GetCustomAttributes(property, typeof(EditFieldConfigAttribute));
                    if (fieldConfigAttributes.Length > 0)
                    {
                        var attributeConfigOptions = new List<FieldConfigDef>();
                        for (var i = 0; i < fieldConfigAttributes.Length; i++)
                        {
                            var configAttribute = (EditFieldConfigAttribute)fieldConfigAttributes[i];
                            attributeConfigOptions.Add(new FieldConfigDef()
                            {
                                Key = configAttribute.Key,
                                Value = configAttribute.Value
                            });
                        }
                        command.ConfigOptions = attributeConfigOptions;
                    }

                    buttons.Add(command);
                }
                // Buttons use the fields' ordering: ordered by ascending Order first, unordered
                // after in property order.
                fieldDef.Commands = buttons.OrderByDescending(x => x.Order.HasValue).ThenBy(x => x.Order).ToList();

                // Ignoring nulls drops every unset member, such as Min, Max and Step, Options on
                // non-choice fields, and config lists that were never created.
                var option = new JsonSerializerSettings()
                {
                    NullValueHandling = NullValueHandling.Ignore
                };
                return JsonConvert.SerializeObject(fieldDef, option);
            }
        }

        /// <summary>
        /// The null argument binds to the TModel overload below, not back to this one.
        /// </summary>
        public virtual bool AddRecord()
        {
            return AddRecord(null);
        }

        /// <summary>
        /// By default an add is a save, so overriding SaveRecord(TModel) alone also changes what
        /// Add and EditableEntityVM.SaveEntity do for new records.
        /// </summary>
        public virtual bool AddRecord(TModel @record = null)
        {
            return SaveRecord(record);
        }

        public virtual bool SaveRecord()
        {
            return SaveRecord(null);
        }

        /// <summary>
        /// Reports success without doing anything; EditableEntityVM calls this with itself cast to
        /// TModel.
        /// </summary>
        public virtual bool SaveRecord(TModel @record = null)
        {
            return true;
        }

        public virtual bool RemoveRecord()
        {
            return RemoveRecord(null);
        }

        /// <summary>
        /// Reports success without doing anything; EditableEntityVM.DeleteEntity relies on the
        /// returned bool to choose its success or fail path.
        /// </summary>
        public virtual bool RemoveRecord(TModel @record = null)
        {
            return true;
        }        

        /// <summary>
        /// Root object of the Fields JSON. Both lists start empty, so a model without attributes
        /// still serializes them as empty arrays.
        /// </summary>
        class EditDef
        {
            public EditDef()
            {
                Fields = new List<FieldDefGroup>();
                Commands = new List<EditCommandDef>();
            }
            public List<FieldDefGroup> Fields { get; set; }
            public List<EditCommandDef> Commands { get; set; }
        }

        /// <summary>
        /// One group in the form. Group is set only by the constructor and is still written to
        /// JSON.
        /// </summary>
        class FieldDefGroup
        {
            public FieldDefGroup(string group)
            {
                Group = group;
                Fields = new List<FieldDef>();
            }

            /// <summary>
            /// Used only for sorting groups in Fields; left out of the JSON.
            /// </summary>
            [JsonIgnore]
            public int? Order { get; set; }

            public string Group { get; }
            public List<FieldDef> Fields { get; set; }
        }

        /// <summary>
        /// Description of one input. Order is used only to sort within its group, and any unset
        /// nullable member is dropped by the serializer settings.
        /// </summary>
        class FieldDef
        {
            [JsonIgnore]
            public int? Order { get; set; }
            public string Group { get; set; }
            public string Name { get; set; }
            public string Placeholder { get; set; }
            public string Label { get; set; }
            public string InputType { get; set; }
            public string HelpText { get; set; }
            public string InputClass { get; set; }
            public bool Required { get; set; }
            public int? Min { get; set; }
            public int? Max { get; set; }
            public int? Step { get; set; }
            public List<FieldOptionsDef> Options { get; set; }
            public List<FieldConfigDef> ConfigOptions { get; set; }
            public List<FieldConfigDef> FormGroupConfigOptions { get; set; }
        }

        class FieldOptionsDef
        {
            [JsonIgnore]
            public int? Order { get; set; }
            public string Label { get; set; }
            /// <summary>
            /// Typed as object so an option value keeps its attribute type, number or string, in
            /// the JSON.
            /// </summary>
            public object Value { get; set; }
        }

        class FieldConfigDef
        {
            public string Key { get; set; }
            public string Value { get; set; }
        }

        class EditCommandDef
        {
            /// <summary>
            /// Unlike the other Order members, this one is not ignored, so each button's Order is
            /// written to the JSON as well as used for sorting.
            /// </summary>
            public int? Order { get; set; }
            public string Name { get; set; }
            public string Text { get; set; }
            public string Command { get; set; }
            public string ButtonClass { get; set; }
            public string CommandType { get; set; }
            public List<FieldConfigDef> ConfigOptions { get; set; }
        }



    }
}
