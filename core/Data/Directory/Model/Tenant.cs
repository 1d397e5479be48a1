/*
 * A tenant record that holds only a name.
 */
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Model;

public class Tenant : Record, ITenant
{
    public string Name { get; set; }
}
