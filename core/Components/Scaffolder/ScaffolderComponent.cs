/*
 * Writes three files. A project file and appsettings.json go into a folder under outputPath named
 * after the namespace, and nuget.config goes beside that folder. Content comes from the scaffold
 * config's product, databases, globals and packages. Settings come from the scaffolder's own
 * parameter list, where a blank value counts as unset.
 */
using System.Xml.Linq;
using ElviLor.Scaffold.Configuration;
using ElviLor.Scaffold.Configuration.Scaffold;
using Microsoft.CodeAnalysis.CSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElviLor.Components.Scaffolder;

/// <summary>
/// The scaffolder that the seed data registers: a C# project of the product (project file with its
/// names and version, settings with the chosen databases' connection strings) and the package feeds.
/// Parameters: Namespace (the project's name), TargetFramework.
/// </summary>
public class ScaffolderComponent : IScaffolderComponent
{
    public void Scaffold(IScaffoldConfig config, ScaffolderConfig scaffolder, string outputPath)
    {
        // The first parameter whose name matches, ignoring case, and whose value is not blank
        // wins; otherwise the fallback is used. For example, a Namespace of spaces only gives
        // "Product".
        string Parameter(string name, string fallback) =>
            scaffolder.Parameters.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrWhiteSpace(x.Value))?.Value ?? fallback;
        var ns = Parameter("Namespace", "Product");
        // Every dot-separated part must be a C# identifier, so "My.App" passes while "My..App" and
        // "1App" fail. The check runs before anything is written.
        if (!ns.Split('.').All(SyntaxFacts.IsValidIdentifier))
            throw new ArgumentException($"Namespace '{ns}' is not a valid C# namespace.");
        var product = config.Product;
        // An existing folder is reused, and the files written into it replace any files of the
        // same name.
        var folder = Directory.CreateDirectory(Path.Combine(outputPath, ns)).FullName;

        // When there is no product, its elements are written empty, because a null content adds
        // nothing to an XElement.
        new XDocument(new XElement("Project", new XAttribute("Sdk", "Microsoft.NET.Sdk"),
            new XElement("PropertyGroup",
                new XElement("TargetFramework", Parameter("TargetFramework", "net10.0")),
                new XElement("RootNamespace", ns),
                new XElement("Product", product?.Title),
                new XElement("Description", product?.Description),
                new XElement("Authors", product?.Authors),
                new XElement("Company", product?.Company),
                new XElement("Copyright", product?.Copyright),
                new XElement("Version", product?.Version),
                new XElement("FileVersion", product?.FileVersion),
                new XElement("InformationalVersion", product?.InformationalVersion),
                new XElement("PackageProjectUrl", product?.ProductURL))))
            .Save(Path.Combine(folder, ns + ".csproj"));

        // Connection strings are keyed by the text of each database connection's Guid. A repeated
        // Guid keeps the last string.
        var connections = new JObject();
        foreach (var database in config.Databases)
            connections[database.DatabaseConnectionGuid.ToString()] = database.ConnectionString;
        // Globals become a JSON object by name. A repeated global name makes ToDictionary throw
        // after the project file has already been saved.
        File.WriteAllText(Path.Combine(folder, "appsettings.json"),
            new JObject { ["ConnectionStrings"] = connections, ["Globals"] = JObject.FromObject(config.Globals.ToDictionary(x => x.Name, x => x.Value)) }.ToString(Formatting.Indented));

        // The clear element drops inherited package sources, so only the feeds added here are
        // used.
        var sources = new XElement("packageSources", new XElement("clear"));
        // Only enabled dependencies of enabled packages become feeds, keyed by the dependency's
        // name and pointing at its Uri.
        foreach (var feed in config.Packages.Where(x => x.Enabled).SelectMany(x => x.Dependencies).Where(x => x.Enabled))
            sources.Add(new XElement("add", new XAttribute("key", feed.Name), new XAttribute("value", feed.Uri)));
        new XDocument(new XElement("configuration", sources)).Save(Path.Combine(outputPath, "nuget.config"));
    }
}
