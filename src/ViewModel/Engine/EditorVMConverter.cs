/*
 * Writes an EngineEditorVM as one JSON object with a fixed property order, and leaves reading to
 * Newtonsoft's default handling. Content and Cooked go out only while the view model's
 * IncludeContent flag is true, and writing them clears that flag on the instance. A later
 * serialization of the same object therefore sends only the metadata until something sets the flag
 * again. EditorOptions and ToolbarOptions are embedded as JSON text inside string values, not as
 * nested objects.
 */
using ElviLor.Web.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace ElviLor.Web.ViewModel.Engine
{
    public class EditorVMConverter : JsonConverter
    {
        /// <summary>
        /// Claims EngineEditorVM and any type derived from it.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return typeof(EngineEditorVM).IsAssignableFrom(objectType);
        }

        /// <summary>
        /// With CanRead false, Newtonsoft does not call ReadJson, so incoming JSON is bound by the
        /// default contract.
        /// </summary>
        public override bool CanRead => false;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return serializer.Deserialize<EngineEditorVM>(reader);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // A value that is not an editor view model is written as an empty object, {}.
            if (value is not EngineEditorVM editorEngine)
            {
                writer.WriteStartObject();
                writer.WriteEndObject();
                return;
            }

            writer.WriteStartObject();

            // Written before the flag is cleared, so a payload that carries content reports true.
            writer.WritePropertyName("IncludeContent");
            serializer.Serialize(writer, editorEngine.IncludeContent);

            if (editorEngine.IncludeContent)
            {
                writer.WritePropertyName("Content");
                serializer.Serialize(writer, editorEngine.Content);
                
                writer.WritePropertyName("Cooked");
                serializer.Serialize(writer, editorEngine.Cooked);

                // Clearing the flag here means the content is sent once per setting of
                // IncludeContent.
                editorEngine.IncludeContent = false;
            }

            writer.WritePropertyName("MimeType");
            serializer.Serialize(writer, editorEngine.MimeType);

            writer.WritePropertyName("Encoding");
            serializer.Serialize(writer, editorEngine.Encoding);

            writer.WritePropertyName("EditorType");
            // The enum goes out as its name, through ToString, not as a number.
            serializer.Serialize(writer, editorEngine.EditorType.ToString());

            writer.WritePropertyName("EditorOptions");
            // The dictionary becomes a JSON string first, so the client gets a string holding JSON
            // and must parse it a second time.
            serializer.Serialize(writer, JsonConvert.SerializeObject(editorEngine.EditorOptions));


            writer.WritePropertyName("ToolbarOptions");
            // Null fields of the toolbar items are left out of that inner string.
            serializer.Serialize(writer, JsonConvert.SerializeObject(editorEngine.ToolbarOptions, new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore
            }));


            writer.WritePropertyName("IsLoaded");
            serializer.Serialize(writer, editorEngine.IsLoaded);

            writer.WritePropertyName("StatusText");
            serializer.Serialize(writer, editorEngine.StatusText);

            writer.WritePropertyName("Output");
            serializer.Serialize(writer, editorEngine.Output);

            writer.WriteEndObject();
        }
    }
}
