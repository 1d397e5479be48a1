/*
 * Checks the lookup screens through the hub. A lookup's state holds Items with a Key and a Value;
 * FilterText together with Filter narrows them, ClearFilter restores them, and SelectedKey picks
 * one. Lookups nested in an editor keep their mark in step with the record the editor opens and
 * with the pick made in the lookup. The local Values helper reads the shown values, so the Screen
 * helpers are named in full where they are needed.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace ElviLor.Tests;

/// <summary>Picking a country, culture, currency or time zone through /vm.</summary>
[Collection("host")]
public class LookupTests(HostFixture host)
{
    /// <summary>
    /// The shown values, in the order the lookup lists them.
    /// </summary>
    private static string[] Values(JObject state) => state["Items"].Select(x => (string)x["Value"]).ToArray();

    [Fact]
    public async Task PickACountry()
    {
        await using var client = await host.Connect();
        var state = await client.Request("EngineCountryLookupVM");
        var all = Values(state);
        // The full list is in alphabetical order for the current culture.
        Assert.Equal(all.OrderBy(x => x, StringComparer.CurrentCulture), all);
        Assert.Contains("Germany (DE)", all);

        // The lower-case filter matches without regard to case, which leaves exactly the two
        // "United" entries.
        await client.Update("EngineCountryLookupVM", new Dictionary<string, object> { ["FilterText"] = "united", ["Filter"] = true });
        Assert.Equal(new[] { "United Kingdom (GB)", "United States (US)" }, Values(state));

        await client.Update("EngineCountryLookupVM", new Dictionary<string, object> { ["ClearFilter"] = true });
        // Clearing the filter brings back the whole list in its first order.
        Assert.Equal(all, Values(state));

        var japan = state["Items"].First(x => (string)x["Value"] == "Japan (JP)");
        // Picking by key sets both the lookup's Key and its shown Value to that country.
        await client.Update("EngineCountryLookupVM", new Dictionary<string, object> { ["SelectedKey"] = (string)japan["Key"] });
        Assert.Equal((string)japan["Key"], (string)state["Key"]);
        Assert.Equal("Japan (JP)", (string)state["Value"]);
    }

    [Fact]
    public async Task PickACulture()
    {
        await using var client = await host.Connect();
        var state = await client.Request("EngineCultureLookupVM");
        // None of the shown names contains "EN-", so the filter matches on another field of each
        // item, and without regard to case.
        await client.Update("EngineCultureLookupVM", new Dictionary<string, object> { ["FilterText"] = "EN-", ["Filter"] = true });
        Assert.Equal(new[] { "English (Australia)", "English (United Kingdom)", "English (United States)" }, Values(state));
    }

    [Fact]
    public async Task PickACurrency()
    {
        await using var client = await host.Connect();
        var state = await client.Request("EngineCurrencyLookupVM");
        await client.Update("EngineCurrencyLookupVM", new Dictionary<string, object> { ["FilterText"] = "dollar", ["Filter"] = true });
        Assert.Equal(new[] { "Australian Dollar (AUD)", "Canadian Dollar (CAD)", "US Dollar (USD)" }, Values(state));
    }

    [Fact]
    public async Task TheDataModelsCharacterSetIsSelected()
    {
        await using var client = await host.Connect();
        await client.Request("EngineDataModelEditVM");
        await client.Command("EngineDataModelEditVM", "AddEntity");
        // A new data model gives utf-8 as the only marked character set.
        var state = await client.Request("EngineDataModelEditVM.CharacterSetLookupVM");
        Assert.Equal(new[] { "utf-8" }, state["Items"].Where(x => (bool)x["IsSelected"]).Select(x => (string)x["Key"]));
    }

    /// <summary>The mark follows the record the editor opens and the pick made in the shown lookup.</summary>
    [Fact]
    public async Task TheCharacterSetMarkFollowsTheRecordAndThePick()
    {
        await using var client = await host.Connect();
        const string editor = "EngineDataModelEditVM", lookup = editor + ".CharacterSetLookupVM";
        // Adds a record with us-ascii and keeps its Guid so it can be opened again later. The
        // fresh id keeps the name unique.
        var ascii = (string)(await Screen.Add(client, editor, Screen.Values(("Name", $"Ascii {Guid.NewGuid():N}"), ("CharacterSet", "us-ascii"))))["Guid"];
        var state = await client.Request(lookup);
        // A pick in the lookup moves the mark to utf-16 and writes that value into the editor's
        // CharacterSet.
        await client.Update(lookup, Screen.Values(("SelectedKey", "utf-16")));
        Assert.Equal(new[] { "utf-16" }, state["Items"].Where(x => (bool)x["IsSelected"]).Select(x => (string)x["Key"]));
        Assert.Equal("utf-16", (string)client[editor]["CharacterSet"]);
        // Opening the us-ascii record moves the mark back to us-ascii.
        await client.Update(editor, Screen.Values(("SelectedGuid", ascii)));
        Assert.Equal(new[] { "us-ascii" }, state["Items"].Where(x => (bool)x["IsSelected"]).Select(x => (string)x["Key"]));
    }

    /// <summary>A record with no country clears the country the record before it showed.</summary>
    [Fact]
    public async Task ARecordWithoutACountryClearsTheLookup()
    {
        await using var client = await host.Connect();
        const string editor = "EngineClientAccountEditVM";
        var us = await Screen.KeyOf(client, "EngineCountryLookupVM", "United States (US)");
        // One account with a country and one without; the editor opens them in that order below.
        var with = (string)(await Screen.Add(client, editor, Screen.Values(("DisplayName", "Ulla"), ("CountryGuid", us))))["Guid"];
        var without = (string)(await Screen.Add(client, editor, Screen.Values(("DisplayName", "Clara"))))["Guid"];
        var state = await client.Request(editor + ".CountryListVM");
        await client.Update(editor, Screen.Values(("SelectedGuid", with)));
        Assert.Equal(us, (string)state["Key"]);
        await client.Update(editor, Screen.Values(("SelectedGuid", without)));
        // Both Key and SelectedKey fall back to Guid.Empty, and no item stays marked.
        Assert.Equal((Guid.Empty.ToString(), Guid.Empty.ToString()), ((string)state["Key"], (string)state["SelectedKey"]));
        Assert.DoesNotContain(state["Items"], x => (bool)x["IsSelected"]);
    }

    [Fact]
    public async Task PickATimeZone()
    {
        await using var client = await host.Connect();
        var state = await client.Request("EngineTimeZoneLookupVM");
        var all = Values(state);
        // Each time zone's text starts with its UTC offset, and the items run from the -08:00 zone
        // to the +10:00 zone.
        Assert.StartsWith("(UTC-08:00)", all.First());
        Assert.StartsWith("(UTC+10:00)", all.Last());

        await client.Update("EngineTimeZoneLookupVM", new Dictionary<string, object> { ["FilterText"] = "tokyo", ["Filter"] = true });
        // The filter matches a city name within the shown text.
        Assert.Equal(new[] { "(UTC+09:00) Osaka, Sapporo, Tokyo" }, Values(state));
    }
}
