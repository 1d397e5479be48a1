using ElviLor.Scaffold;
using ElviLor.Scaffold.Configuration;

namespace ElviLor.Features.Modeling;

/// <summary>Turns source text (C#, Swagger, JSON, XML) into C# classes, and runs scaffolders into a folder.</summary>
public interface IScaffoldingCarbonFeature
{
    string CSharpToClassDefinition(string source);
    string SwaggerJsonToCSharp(string source);
    string JsonToCSharp(string source);
    string XmlToCSharp(string source);
    ScaffoldResult Scaffold(IScaffoldConfig config, string outputPath);
}
