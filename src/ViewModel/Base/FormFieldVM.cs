/*
 * A generic form-field view model: display text, a validity flag, an updating flag and a value of
 * type T. Every property reads and writes through the inherited Get and Set store rather than
 * through its own backing field. Each property carries a short JSON name so payloads stay compact.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
namespace ElviLor.Web.ViewModel.Base
{
    /// <summary>
    /// IsReference keeps object identity when the data-contract serializer writes this object.
    /// OptOut serializes every public member to JSON unless it is marked to be ignored.
    /// </summary>
    [Serializable, DataContract(IsReference = true), JsonObject(MemberSerialization.OptOut)]
    public class FormFieldVM<T> : NotifiableVM<FormFieldVM<T>>
    {
        /// <summary>
        /// Only the id is forwarded; every property starts with whatever the base store returns for
        /// a key that has not been set.
        /// </summary>
        public FormFieldVM(string id) : base(id)
        {
        }

        #region Display Properties
        /// <summary>
        /// JSON keys are abbreviated ("n", "t", "d", "ht", "et", "iv", "iu", "v"), so client code
        /// must read these short names rather than the property names.
        /// </summary>
        [DataMember, System.Xml.Serialization.XmlAttribute, JsonProperty("n")]
        public virtual string Name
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

        [DataMember, System.Xml.Serialization.XmlAttribute, JsonProperty("t")]
        public virtual string? Title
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

        [DataMember, System.Xml.Serialization.XmlAttribute, JsonProperty("d")]
        public virtual string? Description
        {
            get
            {
                return Get<string?>();
            }
            set
            {
                Set(value);
            }
        }

        [DataMember, System.Xml.Serialization.XmlAttribute, JsonProperty("ht")]
        public virtual string? HelpText
        {
            get
            {
                return Get<string?>();
            }
            set
            {
                Set(value);
            }
        }

        [DataMember, System.Xml.Serialization.XmlAttribute, JsonProperty("et")]
        public virtual string? ErrorText
        {
            get
            {
                return Get<string?>();
            }
            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// IsValid is stored like any other property and is not computed from the field's value, so
        /// the code that validates the field must set it.
        /// </summary>
        [DataMember, System.Xml.Serialization.XmlAttribute, JsonProperty("iv")]
        public virtual bool IsValid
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

        [DataMember, System.Xml.Serialization.XmlAttribute, JsonProperty("iu")]
        public virtual bool IsUpdating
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
        /// Value
        /// </summary>
        [DataMember, System.Xml.Serialization.XmlAttribute, JsonProperty("v")]
        public virtual T Value
        {
            get
            {
                return Get<T>();
            }
            set
            {
                Set(value);
            }
        }
        #endregion
    }
}
