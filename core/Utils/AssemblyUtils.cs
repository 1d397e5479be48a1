using System.Reflection;

namespace ElviLor.Utils;

/// <summary>Loads assemblies for components and their helpers.</summary>
public static class AssemblyUtils
{
    /// <summary>
    /// The assembly of that file: the one the process has loaded already under the same name, else
    /// one loaded from the file's bytes, so the file is not kept open.
    /// </summary>
    public static Assembly LoadUsingBytes(string path)
    {
        var name = AssemblyName.GetAssemblyName(path).FullName;
        return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.FullName == name)
            ?? Assembly.Load(File.ReadAllBytes(path));
    }
}
