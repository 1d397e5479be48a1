/*
 * Checks rules of the view-model runtime: ignored properties stay on the server, unknown screens
 * are refused, a view model works without a connection, and several base classes and models give
 * their values when used directly. Two probe view models serve as screens of their own, one with a
 * server-only property and one whose save always fails.
 */
using System.Globalization;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Model;
using ElviLor.Web.Models.Entities;
using ElviLor.Web.Models.Scoreboard;
using ElviLor.Web.ViewModel.Base;
using ElviLor.Web.ViewModel.Base.Tracking;
using ElviLor.Web.ViewModel.Base.Validation;
using ElviLor.Web.ViewModel.Engine.Directory.Currency;
using FluentValidation;
using Microsoft.AspNetCore.SignalR;
using Xunit;

namespace ElviLor.Tests;

/// <summary>A screen with a server-only property, reached through /vm like any other.</summary>
public class SecretProbeVM : BaseVM
{
    /// <summary>
    /// [Ignore] keeps Secret out of the state sent to the client.
    /// </summary>
    [Ignore]
    public string Secret { get => Get<string>(); set => Set(value); }

    /// <summary>
    /// Setting Shown also sets Secret, so the server holds a value that the client must never
    /// receive.
    /// </summary>
    public string Shown { get => Get<string>(); set { Set(value); Secret = value; } }
}

/// <summary>A form whose save is refused.</summary>
public class RefusedSaveProbeVM : EditableVM<RefusedSaveProbeVM>
{
    /// <summary>
    /// Always returns false, so every save goes to the fail handler.
    /// </summary>
    public override bool SaveRecord(RefusedSaveProbeVM record = null) => false;
}

/// <summary>The rules of the view-model runtime behind /vm.</summary>
[Collection("host")]
public class RuntimeTests(HostFixture host)
{
    [Fact]
    public async Task AnIgnoredPropertyNeverLeavesTheServer()
    {
        await using var client = await host.Connect();
        var state = await client.Request("SecretProbeVM");
        await client.Update("SecretProbeVM", new Dictionary<string, object> { ["Shown"] = "x" });
        Assert.Equal("x", (string)state["Shown"]);
        // Secret was set on the server, yet it is absent from the client's state.
        Assert.Null(state["Secret"]);
    }

    [Fact]
    public async Task AnUnknownScreenIsRefused()
    {
        await using var client = await host.Connect();
        var error = await Assert.ThrowsAsync<HubException>(() => client.Request("NoSuchScreenVM"));
        // The error names the screen that was asked for.
        Assert.Contains("NoSuchScreenVM", error.Message);
    }

    [Fact]
    public void APushWithNoConnectionDoesNothing()
    {
        // Reading Server starts the host. The view model is then made outside any connection, and
        // Refresh still fills Items.
        _ = host.Server;
        var vm = new EngineCurrencyLookupVM { Refresh = true };
        Assert.NotEmpty(vm.Items);
    }

    /// <summary>What base classes and models give where no screen shows it.</summary>
    [Fact]
    public async Task BaseClassesAndModelsGiveTheirValues()
    {
        var tracker = new ChangeTrackerVM<SecretProbeVM>();
        var probe = new SecretProbeVM();
        tracker.Reset(probe);
        tracker.Change(nameof(probe.Shown), "x");
        // A reset after a change clears the dirty flag.
        tracker.Reset(probe);
        Assert.False(tracker.IsDirty);

        var validation = new ValidationVM<SecretProbeVM>();
        validation.RuleFor(x => x.Shown).NotEmpty();
        validation.Validate(new SecretProbeVM { Shown = "x" });
        // The last validation, of an empty Shown, decides IsValid.
        await validation.ValidateAsync(new SecretProbeVM());
        Assert.False(validation.IsValid);

        var form = new RefusedSaveProbeVM();
        var saved = "";
        form.OnSaveRecordSuccess += () => saved = "success";
        form.OnSaveRecordFail += () => saved = "fail";
        // Setting Save runs the save. SaveRecord returns false, so OnSaveRecordFail fires.
        form.Save = "x";
        Assert.Equal("fail", saved);

        var run = new JobHistory { JobGuid = GuidString.NewGuid(), Job = new Job { Name = "Nightly" } };
        // The row copies the run's Guid, its JobGuid and the job's name, and it has no files.
        var row = new JobHistoryDTO(run);
        Assert.Equal((run.Guid, run.JobGuid, "Nightly"), (row.Guid, row.JobGuid, row.JobName));
        Assert.Empty(row.Files);
        Assert.True(Enum.IsDefined(typeof(ElviLor.Web.Models.HttpMethod), "TRACE"));
        Assert.IsType<MessageChannelItemFileModel>(new MessageChannelItemFileModel().Clone());
        // Under de-DE the decimal mark is a comma, yet the width is still written as 42.5%.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Assert.Contains("width: 42.5%", new ScoreboardValue { Percentage = 42.5 }.PercentageHtml);
    }
}
