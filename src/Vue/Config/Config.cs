/*
 * Indexes the .vue resources embedded in the given assemblies under a file name taken from each
 * resource name, then serves a request path by looking up its last segment and reading that
 * resource's text into a component. When two resources give the same file name, the later one
 * replaces the earlier.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ElviLor.Web.Vue.Config;

/// <summary>The .vue components embedded as resources in the given assemblies, by file name.</summary>
public class Config
{
    /// <summary>
    /// Keys match case-insensitively, so a path ending "hello.vue" finds "Hello.vue".
    /// </summary>
    private readonly Dictionary<string, (Assembly Assembly, string Resource)> _components = new(StringComparer.OrdinalIgnoreCase);

    public Config(Assembly[] assemblies)
    {
        foreach (var assembly in assemblies ?? Array.Empty<Assembly>())
            foreach (var resource in assembly.GetManifestResourceNames().Where(r => r.EndsWith(".vue", StringComparison.OrdinalIgnoreCase)))
                _components[FileName(resource)] = (assembly, resource);
    }

    public IEnumerable<string> Names => _components.Keys;

    /// <summary>The component named by the last segment of a request path, or null.</summary>
    public Component.ViewModel Find(string path)
    {
        var name = path?.Split('/').LastOrDefault();
        if (name == null || !_components.TryGetValue(name, out var found)) return null;
        using var stream = found.Assembly.GetManifestResourceStream(found.Resource);
        using var reader = new StreamReader(stream);
        // The key ends in ".vue", so the matched name does too; "Hello.vue" becomes "Hello".
        return new Component.ViewModel { Name = name[..^4], Source = found.Resource, Content = reader.ReadToEnd() };
    }

    // "Host.Vue.Hello.vue" -> "Hello.vue"
    private static string FileName(string resource)
    {
        var parts = resource.Split('.');
        // "Host.Vue.Hello.vue" splits into four parts, and parts[^2] is "Hello".
        return parts.Length < 2 ? resource : parts[^2] + ".vue";
    }
}
