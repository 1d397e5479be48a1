/*
 * Carries one tag drag-and-drop move as JSON: the dragged tag and the target tag by GuidString,
 * and a drop position kept as free text.
 */
using ElviLor.Abstractions.Types;
using Newtonsoft.Json;
using System;

namespace ElviLor.Web.ViewModel.Engine.Directory.TagSets
{
    [Serializable]
    public class DragDropTag
    {
        #region Properties

        [JsonProperty("SourceTagGuid")]
        public GuidString SourceTagGuid { get; set; }

        [JsonProperty("DestinationTagGuid")]
        public GuidString DestinationTagGuid { get; set; }

        [JsonProperty("DropPosition")]
        public string DropPosition { get; set; }

        #endregion Properties
    }
}
