/*
 * Holds one browser session's state: the current HttpContext, identifying Guids and key, menus
 * cached by name and free-form items, plus read-only start and last-update times and the identity.
 * Update takes an optional request message, null by default.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Principal;
using ElviLor.Abstractions.Types;
using ElviLor.Web.Models;
using Microsoft.AspNetCore.Http;

namespace ElviLor.Web;

/// <summary>What the engine keeps for one browser session.</summary>
public interface ISessionObject
{
    HttpContext Context { get; set; }

    GuidString Guid { get; set; }

    GuidString SessionGuid { get; set; }

    string SessionKey { get; set; }

    IDictionary<string, MenuModel> Menus { get; set; }

    IDictionary<string, object> Items { get; set; }

    DateTime StartedDate { get; }

    DateTime LastUpdated { get; }

    IIdentity Identity { get; }

    void Update(HttpRequestMessage request = null);
}
