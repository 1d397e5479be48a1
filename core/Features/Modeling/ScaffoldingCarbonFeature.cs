using System.Xml.Linq;
using ElviLor.Components.Scaffolder;
using ElviLor.Features.Components;
using ElviLor.Scaffold;
using ElviLor.Scaffold.Configuration;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Newtonsoft.Json;
using NJsonSchema;
using NJsonSchema.CodeGeneration.CSharp;
using NSwag;

namespace ElviLor.Features.Modeling;

/// <summary>
/// The code generator: C# is read with Roslyn, JSON samples and Swagger documents are turned into
/// classes by NJsonSchema (Swagger read by NSwag), XML goes through its JSON form; scaffolders are the registered
/// scaffolder components, run in sequence into one folder.
/// </summary>
public class ScaffoldingCarbonFeature : IScaffoldingCarbonFeature
{
    public const string Namespace = "Generated";

    private readonly IComponentsCarbonFeature _components;

    public ScaffoldingCarbonFeature(IComponentsCarbonFeature components)
    {
        _components = components;
    }

    private static CSharpGeneratorSettings Settings() => new()
    {
        Namespace = Namespace,
        ClassStyle = CSharpClassStyle.Poco,
        GenerateDataAnnotations = false
    };

    /// <summary>The classes of the source with their fields and properties only: methods, constructors and bodies are left out.</summary>
    public string CSharpToClassDefinition(string source)
    {
        var root = CSharpSyntaxTree.ParseText(source).GetCompilationUnitRoot();
        var error = root.GetDiagnostics().FirstOrDefault(x => x.Severity == DiagnosticSeverity.Error);
        if (error != null)
            throw new ArgumentException($"The C# source does not parse: {error}");
        var classes = root.DescendantNodes().OfType<ClassDeclarationSyntax>()
            .Select(c => (MemberDeclarationSyntax)c.WithBaseList(c.BaseList).WithMembers(SyntaxFactory.List(c.Members
                .Where(m => m is FieldDeclarationSyntax || m is PropertyDeclarationSyntax)
                .Select(m => m is PropertyDeclarationSyntax p ? AutoProperty(p) : m))))
            .ToList();
        if (classes.Count == 0)
            throw new ArgumentException("The C# source holds no class declaration.");
        var ns = root.DescendantNodes().OfType<BaseNamespaceDeclarationSyntax>().FirstOrDefault()?.Name.ToString() ?? Namespace;
        return SyntaxFactory.CompilationUnit()
            .WithUsings(root.Usings)
            .AddMembers(SyntaxFactory.FileScopedNamespaceDeclaration(SyntaxFactory.ParseName(ns)).WithMembers(SyntaxFactory.List(classes.Select(x => x.WithoutTrivia()))))
            .NormalizeWhitespace().ToFullString();
    }

    private static PropertyDeclarationSyntax AutoProperty(PropertyDeclarationSyntax p) => p
        .WithExpressionBody(null).WithSemicolonToken(default).WithInitializer(p.Initializer)
        .WithAccessorList(SyntaxFactory.AccessorList(SyntaxFactory.List(new[]
        {
            SyntaxFactory.AccessorDeclaration(SyntaxKind.GetAccessorDeclaration).WithSemicolonToken(SyntaxFactory.Token(SyntaxKind.SemicolonToken)),
            SyntaxFactory.AccessorDeclaration(SyntaxKind.SetAccessorDeclaration).WithSemicolonToken(SyntaxFactory.Token(SyntaxKind.SemicolonToken))
        })))
        .WithSemicolonToken(p.Initializer != null ? SyntaxFactory.Token(SyntaxKind.SemicolonToken) : default);

    /// <summary>The classes of the schemas that a Swagger / OpenAPI document defines.</summary>
    public string SwaggerJsonToCSharp(string source)
    {
        var document = OpenApiDocument.FromJsonAsync(source).GetAwaiter().GetResult();
        // The generator writes the types that its root reaches: a root whose properties point at every
        // schema of the document reaches them all, and the root itself is left out.
        var root = new JsonSchema { Type = JsonObjectType.Object, Title = "OpenApiSchemas" };
        foreach (var (name, schema) in document.Definitions)
            root.Properties[name] = new JsonSchemaProperty { Reference = schema };
        var file = CSharpSyntaxTree.ParseText(new CSharpGenerator(root, Settings()).GenerateFile(root.Title)).GetRoot();
        return file.RemoveNode(file.DescendantNodes().OfType<ClassDeclarationSyntax>().First(x => x.Identifier.Text == root.Title), SyntaxRemoveOptions.KeepNoTrivia)!.ToFullString();
    }

    /// <summary>Classes that a sample JSON document fits, the document itself being Root.</summary>
    public string JsonToCSharp(string source)
    {
        var schema = JsonSchema.FromSampleJson(source);
        return new CSharpGenerator(schema, Settings()).GenerateFile("Root");
    }

    /// <summary>Classes that a sample XML document fits, read through its JSON form.</summary>
    public string XmlToCSharp(string source)
    {
        var json = JsonConvert.SerializeXNode(XDocument.Parse(source), Formatting.None, false);
        return JsonToCSharp(json);
    }

    /// <summary>Runs each scaffolder of the config, in sequence, into the output folder.</summary>
    public ScaffoldResult Scaffold(IScaffoldConfig config, string outputPath)
    {
        try
        {
            System.IO.Directory.CreateDirectory(outputPath);
            foreach (var scaffolder in config.Scaffolders.OrderBy(x => x.Sequence))
            {
                if (_components.ActivateComponentByGuid(scaffolder.ComponentGuid) is not IScaffolderComponent component)
                    return new ScaffoldResult { ErrorMessage = $"Component {scaffolder.ComponentGuid} is not a scaffolder." };
                component.Scaffold(config, scaffolder, outputPath);
            }
            return new ScaffoldResult { IsSuccess = true, OutputFolder = outputPath };
        }
        catch (Exception e)
        {
            return new ScaffoldResult { ErrorMessage = e.Message };
        }
    }
}
