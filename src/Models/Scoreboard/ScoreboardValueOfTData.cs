using ElviLor.Abstractions.Types;
using ElviLor.Web.Models.Base;
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ElviLor.Web.Models.Scoreboard
{
    /// <summary>
    /// Base for every dashboard card; TData must be a reference type so Data can be null.
    /// </summary>
    [Serializable]
    public class ScoreboardValue<TData> : BaseModel where TData : class
    {
        private string _iconHtml;
        private string _percentageHtml;

        /// <summary>
        /// A new card always starts with an empty decorator and a fresh Guid.
        /// </summary>
        public ScoreboardValue()
        {
            Decorator = new ScoreboardCardDecorator();
            Guid = GuidString.NewGuid();
        }

        /// <summary>
        /// Data Gets or sets the data for the score board value.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "data")]
        public virtual TData Data { get; set; }

        /// <summary>
        /// Gets or sets the unique identifier of the scoreboard value.
        /// </summary>
        /// <value>
        /// The unique identifier.
        /// </value>
        public virtual GuidString Guid { get; set; }

        /// <summary>
        /// Serialized to JSON as "bindto", the target the card binds its data to.
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "bindto")]
        public virtual string Bindto { get; set; }

        public virtual ScoreboardType ScoreboardType { get; set; }

        /// <summary>
        /// Gets or sets the name of the scoreboard value.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public virtual string Name { get; set; }

        /// <summary>
        /// Gets or sets the group.
        /// </summary>
        public virtual string Group { get; set; }

        /// <summary>
        /// Gets or sets the topic.
        /// </summary>
        /// <value>
        /// The topic.
        /// </value>
        public virtual string Topic { get; set; }

        /// <summary>
        /// Gets or sets the client account unique identifier.
        /// </summary>
        /// <value>
        /// The client account unique identifier.
        /// </value>
        public virtual GuidString? ClientAccountGuid { get; set; }

        /// <summary>
        /// Gets or sets the decorator.
        /// </summary>
        /// <value>
        /// The decorator.
        /// </value>
        public virtual ScoreboardCardDecorator Decorator { get; set; }

        /// <summary>
        /// Gets or sets the percentage widths to display the value. Range 0-100
        /// </summary>
        /// <value>
        /// The percentage.
        /// </value>
        public virtual double? Percentage { get; set; }

        /// <summary>
        /// Gets or sets the scoreboard value title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public virtual string Title { get; set; }

        /// <summary>
        /// Gets or sets the scoreboard value subtitle.
        /// </summary>
        /// <value>
        /// The subtitle.
        /// </value>
        public virtual string SubTitle { get; set; }

        /// <summary>
        /// Gets or sets the scoreboard value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public virtual string Value { get; set; }

        /// <summary>
        /// Gets or sets the style.
        /// </summary>
        /// <value>
        /// The style.
        /// </value>
        public virtual string Style { get; set; }

        /// <summary>
        /// Gets or sets the header.
        /// </summary>
        /// <value>
        /// The header.
        /// </value>
        public virtual string Header { get; set; }

        /// <summary>
        /// Gets or sets the footer.
        /// </summary>
        /// <value>
        /// The footer.
        /// </value>
        public virtual string Footer { get; set; }

        /// <summary>
        /// An empty or null stored value falls back to the default icon markup, so assigning an
        /// empty string restores the default.
        /// </summary>
        public virtual string IconHtml
        {
            get
            {
                if (String.IsNullOrEmpty(_iconHtml))
                    return IconAsHtml();
                return _iconHtml;
            }
            set { _iconHtml = value; }
        }

        /// <summary>
        /// An empty or null stored value falls back to a progress bar built from Percentage.
        /// </summary>
        public virtual string PercentageHtml
        {
            get
            {
                if (String.IsNullOrEmpty(_percentageHtml))
                    return PercentageAsHtml();
                return _percentageHtml;
            }
            set { _percentageHtml = value; }
        }

        /// <summary>
        /// Icons as html.
        /// </summary>
        /// <param name="sizeClass">Size of the class.</param>
        /// <param name="colorClass">Color of the class.</param>
        /// <param name="iconClass">The icon class.</param>
        /// <returns></returns>
        public virtual string IconAsHtml(string sizeClass = "stamp-md", string colorClass = "bg-green", string iconClass = "fe fe-dollar-sign")
        {
            // Defaults produce, for example, a span with classes "stamp stamp-md bg-green mr-3"
            // around an icon. Once IconHtml is set, the arguments are ignored.
            if (String.IsNullOrEmpty(_iconHtml))
                return $"<span class='stamp {sizeClass} {colorClass} mr-3'><i class='{iconClass}'></i></span>";
            return _iconHtml;
        }

        /// <summary>Returns a string that represents the current object.</summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            // Returns Value, which may be null.
            return this.Value;
        }

        /// <summary>
        /// Percentage 42.5 yields width 42.5% and aria-valuenow 42.5 in any culture. When Percentage
        /// is null both come out empty. Once PercentageHtml is set, the arguments are ignored.
        /// </summary>
        public virtual string PercentageAsHtml(string sizeClass = "progress-xs", string colorClass = "bg-green")
        {
            if (String.IsNullOrEmpty(_percentageHtml))
                return FormattableString.Invariant($"<div class='progress {sizeClass}'><div class='progress-bar {colorClass}' role='progressbar' style='width: {Percentage}%' aria-valuenow='{Percentage}' aria-valuemin='0' aria-valuemax='100'></div></div>");
            return _percentageHtml;
        }
    }
}
