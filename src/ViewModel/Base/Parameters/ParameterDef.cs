/*
 * Builds view-model objects for parameters from a parameter definition and an optional stored
 * parameter. The generic constructor picks an input helper, either a built-in one chosen by the
 * value type or a class loaded from the assembly the definition names. It then copies the
 * definition's fields, and parses the stored value, or the default when none is stored, into a
 * typed Value. Setting Value writes the value back into the stored parameter in text form.
 * ParameterGroupDef collects parameters under one group name.
 */
using ElviLor.Utils;
using System;
using System.Collections.Generic;
using ElviLor.Abstractions;
using ElviLor.ViewModel;
using ElviLor.Web.Attributes;
using Newtonsoft.Json;
using ElviLor.Definition;
using ElviLor.Logging;
using ElviLor.Utils.Dynamic;
using ElviLor.Abstractions.Types;
using System.ComponentModel.DataAnnotations;
using ElviLor.Extensions;
using ElviLor.Web.Helpers;
using System.Text.Json.Serialization;

namespace ElviLor.Web.ViewModel.Base.Parameters
{
    /// <summary>
    /// POCO Class ParameterDef.
    /// </summary>
    [Serializable]
    public abstract class ParameterDef : ElviLor.ViewModel.Observable
    {
        /// <summary>
        /// The stored parameter that the typed Value setter writes back to; when null, only the
        /// definition was given and changes stay in this object.
        /// </summary>
        internal IObjectParameter _parameter;
        internal IObjectParameterDefinition _parameterDefinition;

        /// <summary>
        /// An untyped copy that the typed Value setter also fills, so code holding a ParameterDef
        /// reference can read the current value.
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Gets the type of input renderer used for the current control.
        /// </summary>
        public string InputRenderer
        {
            // This is null until a helper has been set.
            get => Helper?.TemplateName;
        }

        public int ParameterSequence
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        public GuidString Guid
        {
            get { return Get<GuidString>(); }
            set { Set(value); }
        }

        public GuidString ParameterGuid
        {
            get { return Get<GuidString>(); }
            set { Set(value); }
        }

        public string ParameterName
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string DisplayName
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string ParameterType
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public bool RequiredFlag
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public string RequiredMessage
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string ObjectGuid
        {
            get => Get<string>();
            set => Set(value);
        }

        public string ObjectName
        {
            get => Get<string>();
            set => Set(value);
        }

        public string ParameterGroup
        {
            get => Get<string>();
            set => Set(value);
        }

        public string HelpText
        {
            get => Get<string>();
            set => Set(value);
        }

        [JsonIgnoreInternal]
        public IObjectParameterHelper Helper { get; set; }

        protected ParameterDef()
        {
        }
    }

    public class ParameterDef<TValue> : ParameterDef
    {
        public ParameterDef()
        {
        }

        public ParameterDef(IObjectParameterDefinition parameterDef, IObjectParameter parameter = null)
        {
            try
            {
                _parameterDefinition = parameterDef;
                _parameter = parameter;

                // With no helper type named, the helper is chosen by the value type's CLR name; a
                // type with no case, such as string or Guid, gets the text helper.
                if (string.IsNullOrEmpty(parameterDef.HelperType))
                {
                    switch (typeof(TValue).Name)
                    {
                        case "Boolean":
                            SetHelper(typeof(BoolParameterHelper));
                            break;

                        case "Int16":
                        case "Int32":
                        case "Int64":
                        case "UInt16":
                        case "UInt32":
                        case "UInt64":
                        case "Single":
                        case "Double":
                        case "Decimal":
                            SetHelper(typeof(NumberParameterHelper));
                            break;

                        case "DateTime":
                            SetHelper(typeof(DateParameterHelper));
                            break;

                        default:
                            SetHelper(typeof(TextParameterHelper));
                            break;
                    }
                }
                else
                {
                    // The assembly path has its variables expanded before the assembly name is
                    // joined to it. If the class can't be found or created, the exception skips
                    // every later assignment and is only logged by the outer catch.
                    var rawPath = System.IO.Path.Combine(parameterDef.HelperAssemblyPath.ExpandVariables(), parameterDef.HelperAssemblyName);
                    var helperAssembly = AssemblyUtils.LoadUsingBytes(rawPath);
                    var helperType = helperAssembly.GetType(parameterDef.HelperClassName);
                    SetHelper(helperType);
                }

                ParameterSequence = parameterDef.ParameterSequence;
                // ParameterGuid is new for each instance, while Guid copies the definition's
                // identifier.
                ParameterGuid = GuidString.NewGuid();
                Guid = parameterDef.Guid;
                ParameterName = parameterDef.ParameterName;
                DisplayName = parameterDef.DisplayName;
                ParameterType = parameterDef.ParameterType;
                RequiredFlag = parameterDef.RequiredFlag;
                RequiredMessage = parameterDef.RequiredMessage;

                // A stored parameter value takes precedence over the definition's default.
                var rawValue = parameterDef.DefaultValue;
                if (parameter != null)
                {
                    rawValue = parameter.ParameterValue;
                }

                ObjectGuid = parameterDef.ObjectGuid;
                ObjectName = parameterDef.ObjectName;
                ParameterGroup = parameterDef.ParameterGroup;
                HelpText = parameterDef.HelpText;

                try
                {
                    if (!string.IsNullOrEmpty(rawValue))
                    {
                        if (typeof(TValue) == typeof(string) || typeof(TValue) == typeof(bool))
                        {
                            // Assigning Value runs the typed setter, which also writes back to the
                            // stored parameter; for example, a stored "true" becomes true and is
                            // written back as "True". A text such as "1" fails the bool conversion
                            // and lands in the catch below.
                            Value = (TValue)Convert.ChangeType(rawValue, typeof(TValue));
                        }
                        else if (typeof(TValue) == typeof(DateTime))
                        {
                            // A date that fails to parse is dropped without any error, so Value
                            // keeps its default.
                            if (!string.IsNullOrEmpty(rawValue))
                            { 
                                try
                                {
                                    Value = JsonConvert.DeserializeObject<TValue>(rawValue, JsonUtils.GetRoundTripSettings());
                                }
                                catch { }
                            }
                        }
                        else
                        {
                            // Other types are read as JSON; for example, "42" gives 42 for an int,
                            // and "[1,2]" gives a list of two ints.
                            Value = JsonConvert.DeserializeObject<TValue>(rawValue, JsonUtils.GetRoundTripSettings());
                        }
                    }
                    // A List<> value with nothing to parse starts as an empty list rather than
                    // null.
                    if (Value == null && typeof(TValue).IsGenericType && typeof(TValue).GetGenericTypeDefinition() == typeof(List<>))
                    {
                        Value = (TValue)Activator.CreateInstance(typeof(TValue));
                    }
                }
                catch (Exception e)
                {
                    // The parse error is appended to the help text and logged, and the properties
                    // set above are kept.
                    HelpText += $"Error: {e.Message}";
                    CarbonLogger.CreateFromException(e, 208).Log();
                }
            }
            catch (Exception e)
            {
                // Any failure outside value parsing leaves only the properties assigned before it.
                CarbonLogger.CreateFromException(e, 213).Log();
            }
        }

        /// <summary>
        /// This hides the untyped base Value. The getter reads the observable store, not
        /// base.Value.
        /// </summary>
        public new TValue Value

        {
            get => Get<TValue>();
            set
            {
                if (_parameter != null)
                {
                    if (typeof(TValue) == typeof(string) || typeof(TValue) == typeof(bool))
                    {
                        // A string is stored as it is, and a bool as "True" or "False". Other
                        // types are stored as JSON, using the same settings that read them.
                        _parameter.ParameterValue = value.ToString();
                    }
                    else
                    {
                        _parameter.ParameterValue = JsonConvert.SerializeObject(value, JsonUtils.GetRoundTripSettings());
                    }
                }
                // The value goes to the untyped copy and then to the observable store that the
                // getter reads.
                base.Value = value;
                Set(value);
            }
        }

        private void SetHelper(Type helperType)
        {
            // The helper type needs a parameterless constructor and must implement
            // IObjectParameterHelper, or this throws.
            Helper = (IObjectParameterHelper)Activator.CreateInstance(helperType);
        }
    }

    /// <summary>
    /// POCO Class ParameterGroupDef.
    /// </summary>
    [Serializable]
    public class ParameterGroupDef : ElviLor.ViewModel.Observable
    {
        public ParameterGroupDef()
        {
            // Parameters starts as an empty list, so callers can add to it without a null check.
            Parameters = new List<ParameterDef>();
        }

        public string GroupName
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public List<ParameterDef> Parameters
        {
            get { return Get<List<ParameterDef>>(); }
            set { Set(value); }
        }
    }
}
