/*
 * Solution object that starts with a fresh Guid and is visible by default; the two-argument
 * constructor chains to the parameterless one, so it gets both defaults.
 */
using ElviLor.Abstractions.Types;
using ElviLor.Solution;
using ElviLor.ViewModel;
using Newtonsoft.Json;
using System;

namespace ElviLor.Web.Models.Solution
{
    [Serializable]
    public class SolutionObjectModel : ISolutionObjectModel
    {
        public SolutionObjectModel()
        {
            ObjectGuid = GuidString.NewGuid();
            IsVisible = true;
        }

        public SolutionObjectModel(string objectType, string text) : this()
        {
            ObjectType = objectType;
            Text = text;
        }

        public virtual GuidString ObjectGuid { get; set; }

        public virtual string ObjectType { get; set; }

        public virtual string Text { get; set; }

        public virtual bool IsVisible { get; set; }

        /// <summary>
        /// DeleteAction and ListOfValuesVM are skipped by Newtonsoft.Json, so they are lost when
        /// the model goes through JSON.
        /// </summary>
        [JsonIgnore]
        public virtual Action<GuidString> DeleteAction { get; set; }

        [JsonIgnore]
        public virtual IListOfValuesVM ListOfValuesVM { get; set; }
    }
}
