/*
 * Drives the dashboard and the application menu over a hub connection. Each test connects a
 * client, requests a screen, sends updates, and reads the state objects the client keeps, which
 * later pushes change in place. Child screens are addressed by dotted paths, and a "$" suffix
 * selects an instance, so a widget is reached by its dashboard, its view name and its id. The menu
 * test checks the HTML rendered for two themes.
 */
using Microsoft.AspNetCore.SignalR;
using Xunit;
using static ElviLor.Tests.Screen;

namespace ElviLor.Tests;

/// <summary>The dashboard with its widgets, and the application menu.</summary>
[Collection("host")]
public class DashboardTests(HostFixture host)
{
    [Fact]
    public async Task ComposeADashboard()
    {
        await using var admin = await host.Connect();
        const string toolbar = "EngineDashboardVM.EngineDashboardToolbarVM";
        await admin.Request("EngineDashboardVM");
        // The toolbar's state object is kept because the AddWidget update below fills in its
        // NewWidget field in place, so the new widget is read from this variable.
        var state = await admin.Request(toolbar);
        Assert.Contains(state["WidgetTypes"], x => (string)x["ViewName"] == "EngineDashboardScoreboardWidgetVM" && (string)x["DisplayName"] == "Scoreboard");

        await admin.Update(toolbar, Values(("AddWidget", "EngineDashboardScoreboardWidgetVM")));
        Assert.Equal(1, (int)state["NewWidget"]["Id"]);
        // Builds the widget's path from the pushed view name and id, here
        // EngineDashboardVM.EngineDashboardScoreboardWidgetVM$1.
        var widgetId = $"EngineDashboardVM.{state["NewWidget"]["ViewName"]}${state["NewWidget"]["Id"]}";
        Assert.Equal("1", (string)(await admin.Request(widgetId))["InstanceId"]);
        Assert.Equal("Sales", (string)(await admin.Update(widgetId, Values(("Title", "Sales"))))["Title"]);

        await admin.Dispose(widgetId);
        // Once disposed, the widget no longer exists on the server, so updating it fails with a
        // hub error.
        await Assert.ThrowsAsync<HubException>(() => admin.Update(widgetId, Values(("Title", "Gone"))));
    }

    [Fact]
    public async Task AnUnknownWidgetTypeIsRefused()
    {
        await using var admin = await host.Connect();
        await admin.Request("EngineDashboardVM");
        await Assert.ThrowsAsync<HubException>(() => admin.Request("EngineDashboardVM.NoSuchWidgetVM$1"));
        // This screen is known, but it is still refused at this path because it is not one of the
        // dashboard's widget types.
        await Assert.ThrowsAsync<HubException>(() => admin.Request("EngineDashboardVM.EngineApplicationMenuVM$1"));
    }

    [Fact]
    public async Task ShowTheApplicationMenu()
    {
        await using var admin = await host.Connect();
        const string screen = "EngineApplicationMenuVM";
        // Three items: a plain link, a group whose only child is disabled, and a title with an
        // apostrophe to check that it is HTML-encoded as &#39;.
        var menu = new
        {
            HtmlID = "main",
            Items = new object[]
            {
                new { Text = "Home", URL = "/" },
                new { Text = "Reports", Items = new[] { new { Text = "Sales", URL = "/sales", Enabled = false } } },
                new { Text = "Children's books", URL = "/books" }
            }
        };
        await admin.Request(screen);
        var state = await admin.Update(screen, Values(("Menu", menu)));
        Assert.Equal("Sales", (string)state["Menu"]["Items"][1]["Items"][0]["Text"]);
        var html = (string)state["MenuAsHtml"];
        Assert.StartsWith("<ul id='main' class='nav-menu'>", html);
        Assert.Contains("<li class=' disabled ' ><a href='/sales' alt='/sales' title='Sales' data-filter-tags='' ><span class='nav-link-text' >Sales</span></a></li>", html);
        Assert.Contains("title='Children&#39;s books'", html);

        // Setting the child menu's theme changes the markup. The menu is then sent again so its
        // HTML is rendered anew with the Bootstrap classes.
        await admin.Request(screen + ".MMenuVM");
        await admin.Update(screen + ".MMenuVM", Values(("Theme", "Bootstrap")));
        html = (string)(await admin.Update(screen, Values(("Menu", menu))))["MenuAsHtml"];
        Assert.StartsWith("<ul id='main' class='nav nav-tabs border-0 flex-column flex-lg-row'>", html);
        Assert.Contains("<div class='dropdown-menu dropdown-menu-arrow'><a href='/sales'", html);
        Assert.Contains("title='Sales' class='dropdown-item  disable-link disable-target'", html);
        Assert.Contains("title='Children&#39;s books'", html);
    }
}
