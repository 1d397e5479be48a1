/*
 * Implements IApplicationRewrite as a Record holding the regex and the replacement as plain
 * strings beside an integer Sequence.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Model;

public class ApplicationRewrite : Record, IApplicationRewrite
{
    public GuidString ApplicationGuid { get; set; }

    public string Regex { get; set; }

    public string Replacement { get; set; }

    public int Sequence { get; set; }
}
