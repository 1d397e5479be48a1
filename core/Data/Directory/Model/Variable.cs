/*
 * A variable directory record holding a display value, a mask and a type string.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Model;

public class Variable : DirectoryRecord, IVariable
{
    public string DisplayValue { get; set; }

    public string VariableMask { get; set; }

    public string VariableType { get; set; }
}
