/*
 * Exercises the engine service screens, the scheduler's job list and editor, the job history and
 * the system log through admin clients. AddJob and RunsOf are the shared path. A job is created in
 * the editor nested under the scheduler master screen. The history list is then polled until a
 * finished run of that job appears, because runs complete on the scheduler's own timing.
 * FailingJob is registered as a directory component so a run can throw. Some tests reach the
 * manager directly to seed history rows, change messaging settings or swap the scheduler service
 * out and back.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Components.Job;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Directory;
using ElviLor.Logging;
using ElviLor.Managers.Engine;
using Newtonsoft.Json.Linq;
using Xunit;
using static ElviLor.Tests.Screen;

namespace ElviLor.Tests;

/// <summary>A job component whose work fails.</summary>
public class FailingJob : IJobComponent
{
    /// <summary>
    /// Always throws, so every run of this component is recorded as failed, with this message in
    /// its Exception text.
    /// </summary>
    public string Execute(IJob job) => throw new InvalidOperationException("The job failed on purpose.");
}

/// <summary>Engine services, the scheduler, its job history and the system log.</summary>
[Collection("host")]
public class SchedulerTests(HostFixture host)
{
    /// <summary>
    /// Child screens are addressed by dotted paths; the job list and the job editor are both
    /// children of EngineSchedulerMasterVM.
    /// </summary>
    private const string Master = "EngineSchedulerMasterVM", Jobs = Master + ".EngineSchedulerVM", Editor = Master + ".EngineJobEditVM";
    private const string History = "EngineJobHistoryMasterVM.EngineJobHistoryListVM", Run = "EngineJobHistoryMasterVM.EngineJobHistoryEditVM";

    /// <summary>Creates a job in the scheduler's editor and returns its Guid.</summary>
    private static async Task<string> AddJob(VmClient admin, string name, string cron, string component = "Scheduled Job")
    {
        // Master and list are requested before the editor so the editor exists under its parent.
        // The Guid returned is read from the edit state after SaveEntity, which the test expects
        // to hold the saved record.
        await admin.Request(Master);
        await admin.Request(Jobs);
        var edit = await admin.Request(Editor);
        await admin.Command(Editor, "AddEntity");
        await admin.Request(Editor + ".EngineComponentLookupVM");
        // The component argument picks which job component runs, Scheduled Job by default; Single
        // fails if that name is missing or listed twice.
        await admin.Update(Editor + ".EngineComponentLookupVM", Values(("SelectedKey", (string)edit["ComponentListVM"]["Items"].Single(x => (string)x["Value"] == component)["Key"])));
        await admin.Update(Editor, Values(("Name", name), ("CronExpression", cron)));
        await admin.Command(Editor, "SaveEntity");
        Assert.True((bool)edit["ChangeSuccess"], (string)edit["NotificationMessage"]);
        return (string)edit["Guid"];
    }

    /// <summary>The history list's rows once one of them is a finished run of the job.</summary>
    private static async Task<JArray> RunsOf(VmClient admin, string jobGuid, string filterBy = "Any")
    {
        await admin.Request(History);
        // Polls up to 100 times at 100 ms, about ten seconds, and re-sends FilterBy each time to
        // refresh Items. A JobStatus above 2 is what the loop takes as a finished run.
        for (var i = 0; i < 100; i++)
        {
            var items = (JArray)(await admin.Update(History, Values(("FilterBy", filterBy))))["Items"];
            if (items.Any(x => (string)x["JobGuid"] == jobGuid && (int)x["JobStatus"] > 2))
                return items;
            await Task.Delay(100);
        }
        // On timeout an empty array is returned instead of throwing, so callers fail through their
        // own assertions, such as First finding no match.
        return new JArray();
    }

    [Fact]
    public async Task EachServiceScreenStartsAndStopsItsService()
    {
        await using var admin = await host.Connect();
        // Each service is flipped to the opposite state and back, so every service ends as it
        // started, whatever that was.
        foreach (var screen in new[] { "EngineDocumentsServiceVM", "EngineMessagingServiceVM", "EngineSmbServiceVM", "EngineSmtpServiceVM", "EngineSshServiceVM", "EngineWebServerServiceVM", "SchedulerServiceVM" })
        {
            var state = await admin.Request(screen);
            var started = (bool)state["IsStarted"];
            await admin.Update(screen, Values((started ? "StopService" : "StartService", true)));
            // state is the object from Request; the assertion relies on it holding the new
            // IsStarted after the Update.
            Assert.Equal(!started, (bool)state["IsStarted"]);
            await admin.Update(screen, Values((started ? "StartService" : "StopService", true)));
            Assert.Equal(started, (bool)state["IsStarted"]);
        }
        Assert.Equal(Configuration.StartupType.Automatic, (Configuration.StartupType)(int)(await admin.Request("SchedulerServiceVM"))["StartupType"]);
        // The shared messaging config is changed only while a second client loads its messaging
        // screen, then set to 0 and false again. The assertions that follow therefore need the
        // screen to have copied the values when it was first requested.
        var settings = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.Messaging;
        (settings.Port, settings.Features.MQTT.EnableNIO) = (5673, true);
        await using var other = await host.Connect();
        var messaging = await other.Request("EngineMessagingServiceVM");
        (settings.Port, settings.Features.MQTT.EnableNIO) = (0, false);
        Assert.True((bool)messaging["EnableAmqp"]);
        Assert.False((bool)messaging["EnableMulticast"]);
        // HostName is expected to be the loopback address, and Port echoes the value set above.
        // EnableMqtt stays false even though the NIO flag was true.
        Assert.Equal(("127.0.0.1", 5673), ((string)messaging["HostName"], (int)messaging["Port"]));
        Assert.Equal((false, true), ((bool)messaging["EnableMqtt"], (bool)messaging["EnableMqttNio"]));
        Assert.True((bool)(await admin.Request("EngineSshServiceVM"))["ForwardFilterCanConnect"]);
    }

    [Fact]
    public async Task ManageRunScheduleAndDeleteAJob()
    {
        await using var admin = await host.Connect();
        // The cron string has a seconds field first, so 0 0 3 * * ? fires daily at 03:00:00; a
        // Guid in the name keeps jobs from different runs apart.
        var guid = await AddJob(admin, "Nightly " + Guid.NewGuid(), "0 0 3 * * ?");
        // The list shows each stored job as a record to edit, under its own Guid.
        Assert.False((bool)(await admin.Request(Jobs))["Jobs"].Single(j => (string)j["Guid"] == guid)["IsAdd"]);
        // ScheduledJobs lists the job only once the scheduler has registered it, so the test
        // waits; the null-conditional covers the property being absent at first.
        var jobs = await admin.WaitFor(Jobs, x => x["ScheduledJobs"]?.Any(j => (string)j["JobGuid"] == guid) == true);
        var details = jobs["ScheduledJobs"].Single(j => (string)j["JobGuid"] == guid);
        // With that daily cron the next fire time falls at hour 3, and five upcoming fire times
        // are listed.
        Assert.Equal(3, ((DateTime)details["NextFireTime"]).Hour);
        Assert.Equal(5, details["NextFireTimes"].Count());
        // The editor still holds the saved job, so renaming and saving it must show up in the
        // scheduler's list under the new name.
        await admin.Update(Editor, Values(("Name", "Renamed " + guid)));
        await admin.Command(Editor, "SaveEntity");
        Assert.Contains((await admin.WaitFor(Jobs, x => x["ScheduledJobs"].Any(j => (string)j["JobName"] == "Renamed " + guid)))["ScheduledJobs"], j => (string)j["JobName"] == "Renamed " + guid);

        // RunJob runs the job now, apart from its cron, and RunsOf waits for its history row; the
        // default component's output contains ran at.
        await admin.Update(Jobs, Values(("RunJob", guid)));
        var run = (await RunsOf(admin, guid)).First(x => (string)x["JobGuid"] == guid);
        Assert.True((bool)run["SuccessFlag"], (string)run["Exception"]);
        Assert.Contains("ran at", (string)run["Output"]);

        // Unscheduling and rescheduling must both succeed. DeleteJob must then remove the job both
        // from the list and from the job repository, which is checked through a fresh directory
        // context.
        await admin.Update(Jobs, Values(("UnScheduleJob", guid)));
        Assert.True((bool)jobs["ChangeSuccess"]);
        await admin.Update(Jobs, Values(("ScheduleJob", guid)));
        Assert.True((bool)jobs["ChangeSuccess"], (string)jobs["NotificationMessage"]);
        await admin.Update(Jobs, Values(("DeleteJob", guid)));
        Assert.DoesNotContain(jobs["Jobs"], j => (string)j["Guid"] == guid);
        using var context = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext();
        Assert.Null(context.JobRepository.Find(Abstractions.Types.GuidString.Parse(guid)));
    }

    [Fact]
    public async Task AJobRunsOnItsOwnOnItsCronSchedule()
    {
        await using var admin = await host.Connect();
        // Every field is *, so the job fires each second and a successful run should appear within
        // the polling window without RunJob.
        var guid = await AddJob(admin, "Every second " + Guid.NewGuid(), "* * * * * *");
        Assert.Contains(await RunsOf(admin, guid), x => (string)x["JobGuid"] == guid && (bool)x["SuccessFlag"]);
        await admin.Update(Jobs, Values(("DeleteJob", guid)));
    }

    [Fact]
    public async Task AChangedJobIsRescheduledADisabledOneNeverRunsAndHistoryFollowsItsSettings()
    {
        await using var admin = await host.Connect();
        // A unique group lets the history FilterText match only this job's runs.
        var group = "Group" + Guid.NewGuid().ToString("N");
        var guid = await AddJob(admin, "Changed " + Guid.NewGuid(), "0 0 3 * * ?");
        // Local poll of the history filtered by group, up to 100 tries at 100 ms. It stops when
        // until accepts the rows and returns the last rows either way.
        async Task<JArray> Runs(Func<JArray, bool> until)
        {
            var items = new JArray();
            for (var i = 0; i < 100 && !until(items = (JArray)(await admin.Update(History, Values(("FilterText", group))))["Items"]); i++)
                await Task.Delay(100);
            return items;
        }
        await admin.Request(History);
        async Task<JToken> Job() => (await admin.Request(Jobs))["Jobs"].Single(x => (string)x["Guid"] == guid);

        // Switching to an every-second cron must reschedule the saved job. With HistoryKeepCount
        // 1, the wait is for exactly one finished row whose HistoryId is at least 2.
        await admin.Update(Editor, Values(("JobGroup", group), ("HistoryKeepCount", 1), ("CronExpression", "* * * * * *")));
        await admin.Command(Editor, "SaveEntity");
        var runs = await Runs(x => x.Count == 1 && (int)x[0]["HistoryId"] >= 2 && (int)x[0]["JobStatus"] > 2);
        Assert.True(runs.Count == 1 && (int)runs[0]["HistoryId"] >= 2, runs.ToString());

        await admin.Update(Editor, Values(("EnabledFlag", false)));
        await admin.Command(Editor, "SaveEntity");
        // After disabling, the history is taken as a snapshot once all rows are finished. Neither
        // RunJob below may add to it, and the 1.2-second pause outlasts the one-second cron.
        var before = (await Runs(x => x.All(r => (int)r["JobStatus"] > 2))).ToString();
        Assert.Equal("The job is disabled.", (string)(await admin.Update(Editor, Values(("RunJob", guid))))["NotificationMessage"]);
        await admin.Update(Jobs, Values(("RunJob", guid)));
        await Task.Delay(1200);
        Assert.Equal(before, (await Runs(_ => true)).ToString());
        Assert.DoesNotContain((await admin.Request(Jobs))["ScheduledJobs"], j => (string)j["JobGuid"] == guid);
        // LastRunDate is kept so the next run after re-enabling can be detected.
        var lastRun = (DateTime?)(await Job())["LastRunDate"];

        // Re-enabled with history tracking off, the job must run again. That run shows only
        // through LastRunDate, and the history must stay exactly as in the snapshot.
        await admin.Update(Editor, Values(("EnabledFlag", true), ("IsTrackHistoryFlag", false)));
        await admin.Command(Editor, "SaveEntity");
        for (var i = 0; i < 100 && (DateTime?)(await Job())["LastRunDate"] == lastRun; i++)
            await Task.Delay(100);
        Assert.NotEqual(lastRun, (DateTime?)(await Job())["LastRunDate"]);
        Assert.Equal(before, (await Runs(_ => true)).ToString());
        await admin.Update(Jobs, Values(("DeleteJob", guid)));
    }

    [Fact]
    public async Task AnEmptySelectionStartsANewJobAndEachRefusalIsShown()
    {
        await using var admin = await host.Connect();
        // The cron text is not valid, yet the job saves; scheduling it from the editor or from the
        // list is refused with the parser's message, and it never enters ScheduledJobs.
        var guid = await AddJob(admin, "Broken " + Guid.NewGuid(), "every full moon");
        var edit = await admin.Update(Editor, Values(("ScheduleJob", guid)));
        Assert.False((bool)edit["ChangeSuccess"]);
        Assert.Contains("not a valid cron expression", (string)edit["NotificationMessage"]);
        var jobs = await admin.Update(Jobs, Values(("ScheduleJob", guid)));
        Assert.Contains("not a valid cron expression", (string)jobs["NotificationMessage"]);
        Assert.DoesNotContain((await admin.Request(Jobs))["ScheduledJobs"], j => (string)j["JobGuid"] == guid);

        // Selecting a job and then an empty Guid must reset the editor to a new record named New
        // Job; after that record is saved, an empty selection again starts a fresh one.
        await admin.Update(Jobs, Values(("SelectedGuid", guid)));
        await admin.Update(Jobs, Values(("SelectedGuid", "")));
        Assert.Equal("New Job", (string)edit["Name"]);
        await admin.Update(Editor, Values(("Name", "Fresh " + Guid.NewGuid()), ("CronExpression", "0 0 3 * * ?")));
        await admin.Command(Editor, "SaveEntity");
        Assert.True((bool)edit["ChangeSuccess"], (string)edit["NotificationMessage"]);
        await admin.Update(Jobs, Values(("SelectedGuid", "")));
        Assert.Equal("New Job", (string)edit["Name"]);

        // With the scheduler stopped, scheduling is refused with a not-running message. The
        // service is started again before the assertion, so a failed check does not leave it
        // stopped.
        await admin.Request("SchedulerServiceVM");
        await admin.Update("SchedulerServiceVM", Values(("StopService", true)));
        await admin.Update(Editor, Values(("ScheduleJob", (string)edit["Guid"])));
        await admin.Update("SchedulerServiceVM", Values(("StartService", true)));
        Assert.Equal("The scheduler is not running.", (string)edit["NotificationMessage"]);
        // Registering null for the scheduler service makes RunJob report that there is no
        // scheduler; finally puts the original service back even if the update throws.
        var manager = (DefaultManagerAdapter)BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager();
        var scheduler = manager.GetFeature<Services.Scheduler.ISchedulerCarbonService>();
        manager.AddFeature<Services.Scheduler.ISchedulerCarbonService>(null);
        try { await admin.Update(Editor, Values(("RunJob", guid))); }
        finally { manager.AddFeature(scheduler); }
        Assert.Equal("Job has not been run: there is no scheduler.", (string)edit["NotificationMessage"]);
    }

    [Fact]
    public async Task AJobThatThrowsWritesAFailedRunAndTheHistoryFiltersByStatus()
    {
        // Registers FailingJob as a job component only when none of that name exists, so repeated
        // runs on one store add no duplicate.
        using (var context = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext())
        {
            if (!context.ComponentRepository.Any(x => x.Name == "Failing Job"))
            {
                var component = (Data.Directory.Model.Component)context.ComponentRepository.Create();
                (component.Name, component.DisplayName, component.ComponentType, component.ClassName) =
                    ("Failing Job", "Failing Job", typeof(IJobComponent).FullName, typeof(FailingJob).AssemblyQualifiedName);
                context.ComponentRepository.Add(component);
                context.ComponentRepository.Save();
            }
        }
        await using var admin = await host.Connect();
        var failing = await AddJob(admin, "Failing " + Guid.NewGuid(), "0 0 3 * * ?", "Failing Job");
        var working = await AddJob(admin, "Working " + Guid.NewGuid(), "0 0 3 * * ?");
        await admin.Update(Jobs, Values(("RunJob", failing)));
        await admin.Update(Jobs, Values(("RunJob", working)));
        // Waits for the working job's run so the Success filter below has it to return.
        await RunsOf(admin, working);

        // FilterBy Fail and Success must each return only rows with the matching SuccessFlag; the
        // failing job's row carries the thrown message.
        var failed = await RunsOf(admin, failing, "Fail");
        Assert.All(failed, x => Assert.False((bool)x["SuccessFlag"]));
        Assert.Contains("failed on purpose", (string)failed.First(x => (string)x["JobGuid"] == failing)["Exception"]);
        var succeeded = await RunsOf(admin, working, "Success");
        Assert.All(succeeded, x => Assert.True((bool)x["SuccessFlag"]));
        Assert.DoesNotContain(succeeded, x => (string)x["JobGuid"] == failing);
    }

    [Fact]
    public async Task BrowseFilterOpenAndDeleteARun()
    {
        await using var admin = await host.Connect();
        // The group narrows the filtered list to this test's rows: the real run and the row seeded
        // below.
        var group = "Group" + Guid.NewGuid().ToString("N");
        var guid = await AddJob(admin, "Browsed " + Guid.NewGuid(), "0 0 3 * * ?");
        await admin.Update(Editor, Values(("JobGroup", group)));
        await admin.Command(Editor, "SaveEntity");
        await admin.Update(Jobs, Values(("RunJob", guid)));
        await RunsOf(admin, guid);
        var never = await AddJob(admin, "Never ran " + Guid.NewGuid(), "0 0 3 * * ?");
        string file;
        // Seeds a history row dated a day back that points at a stored file. With the group
        // filter, the test expects the real run first and this older row second.
        using (var context = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext())
        {
            var stored = context.FileRepository.Create();
            stored.Name = "report.txt";
            context.FileRepository.Add(stored);
            var filed = (Data.Directory.Model.JobHistory)context.JobHistoryRepository.Create();
            (filed.JobGuid, filed.JobGroup, filed.Files, filed.UpdatedDate) = (Abstractions.Types.GuidString.Parse(guid), group, [stored.Guid], DateTime.UtcNow.AddDays(-1));
            context.JobHistoryRepository.Add(filed);
            context.JobHistoryRepository.Save();
            file = stored.Guid.ToString();
        }

        await admin.Request("EngineJobHistoryMasterVM");
        var items = (JArray)(await admin.Update(History, Values(("FilterText", group))))["Items"];
        var run = (string)items[0]["Guid"];
        var edit = await admin.Request(Run);
        await admin.Update(History, Values(("SelectedGuid", (string)items[1]["Guid"])));
        // Opening the seeded row fills both FileGuids and Files with the stored file; switching to
        // the real run empties both.
        Assert.Equal(file, (string)edit["FileGuids"].Single());
        Assert.Equal(file, (string)edit["Files"].Single()["FileGuid"]);
        await admin.Update(History, Values(("SelectedGuid", run)));
        Assert.Empty(edit["Files"]);
        Assert.Empty(edit["FileGuids"]);
        // The open run stays marked IsSelected in the list, also after Refresh reloads Items.
        Assert.True((bool)admin[History]["Items"].Single(x => (string)x["Guid"] == run)["IsSelected"]);
        Assert.True((bool)(await admin.Update(History, Values(("Refresh", true))))["Items"].Single(x => (string)x["Guid"] == run)["IsSelected"]);
        Assert.True((bool)edit["SuccessFlag"], (string)edit["Exception"]);
        Assert.Equal(group, (string)edit["JobGroup"]);
        Assert.StartsWith("Browsed", (string)edit["JobName"]);

        // Deleting from the run editor removes the row from the refreshed list. Pointing the
        // editor at a job that never ran shows that job's name with HistoryId 0 and SuccessFlag
        // false.
        await admin.Update(Run, Values(("DeleteHistory", true)));
        Assert.DoesNotContain((JArray)(await admin.Update(History, Values(("Refresh", true))))["Items"], x => (string)x["Guid"] == run);
        await admin.Update(Run, Values(("JobGuid", never)));
        Assert.StartsWith("Never ran", (string)edit["JobName"]);
        Assert.Equal((0, false), ((int)edit["HistoryId"], (bool)edit["SuccessFlag"]));
    }

    [Fact]
    public async Task ARunWhoseFileWasRemovedOpens()
    {
        await using var admin = await host.Connect();
        var job = await AddJob(admin, "Filed " + Guid.NewGuid(), "0 0 3 * * ?");
        string run;
        using (var context = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext())
        {
            // The seeded run lists one stored file and one random Guid with no file behind it;
            // opening the run must still work and show only the stored file.
            var filed = (Data.Directory.Model.JobHistory)context.JobHistoryRepository.Create();
            (filed.JobGuid, filed.Files) = (Abstractions.Types.GuidString.Parse(job), [Abstractions.Types.GuidString.Parse(ContentTests.StoreFile("kept.png")), Abstractions.Types.GuidString.NewGuid()]);
            context.JobHistoryRepository.Add(filed);
            context.JobHistoryRepository.Save();
            run = filed.Guid.ToString();
        }
        await admin.Request("EngineJobHistoryMasterVM");
        // The run is opened directly by passing its Guid with the request.
        var edit = await admin.Request(Run, new { Guid = run });
        Assert.StartsWith("Filed", (string)edit["JobName"]);
        Assert.Equal("kept.png", (string)edit["Files"].Single()["Name"]);
    }

    [Fact]
    public async Task BrowseTheSystemLog()
    {
        // A unique mark tags three entries interleaved with unmarked ones, so the filter must
        // leave the unmarked entries out.
        var mark = Guid.NewGuid().ToString("N");
        await using var admin = await host.Connect();
        for (var i = 0; i < 3; i++)
        {
            CarbonLogger.LogInfo($"{mark} entry {i}");
            CarbonLogger.LogInfo("Between the marked entries");
        }
        const string log = "EngineSystemLogVM";
        await admin.Request(log);
        var state = await admin.Update(log, Values(("FilterText", mark), ("Filter", true)));
        var items = (JArray)state["Items"];
        // Filtered entries come newest first, so the last characters of the messages read 2, 1, 0.
        Assert.Equal(new[] { "2", "1", "0" }, items.Select(x => ((string)x["Message"])[^1..]));
        Assert.Equal("Information", (string)items[0]["Level"]);

        // From the middle entry, Next moves to the newer entry 2, which sits earlier in the list,
        // and two Previous steps reach entry 0.
        await admin.Update(log, Values(("SelectedGuid", (string)items[1]["Guid"])));
        Assert.EndsWith("entry 1", (string)state["SelectedItem"]["Message"]);
        await admin.Update(log, Values(("Next", true)));
        Assert.EndsWith("entry 2", (string)state["SelectedItem"]["Message"]);
        await admin.Update(log, Values(("Previous", true)));
        await admin.Update(log, Values(("Previous", true)));
        Assert.EndsWith("entry 0", (string)state["SelectedItem"]["Message"]);

        await admin.Update(log, Values(("ClearFilter", true)));
        // Clearing the filter brings back the whole log, so the total exceeds the three marked
        // entries.
        Assert.True((int)state["Pagination"]["totalCount"] > 3);
    }
}
