/*
 * A data model component recording its character set, collation and whether it is read-only.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Model;

public class DataModel : ComponentRecord, IDataModel
{
    public string CharacterSet { get; set; }

    public string Collation { get; set; }

    public bool IsReadOnly { get; set; }
}
