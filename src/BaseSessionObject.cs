/*
 * Holds per-visitor session state: two fresh identifiers, a start time, case-insensitive menu and
 * item dictionaries, and client details taken from the request. Update fills the client details
 * from the current HttpContext and an optional HttpRequestMessage, then stamps LastUpdated, which
 * keeps its default value until the first Update call. Identity and IsAuthenticated are not
 * stored; they are read from the current thread principal on every access.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Principal;
using ElviLor.Abstractions.Types;
using ElviLor.Abstractions.Utils;
using ElviLor.Engine.Threading;
using ElviLor.Utils;
using ElviLor.Web.Models;
using Microsoft.AspNetCore.Http;


namespace ElviLor.Web
{
    public abstract class BaseSessionObject : ISessionObject
    {
       public BaseSessionObject()
       {
           Guid = GuidString.NewGuid();
           SessionGuid = GuidString.NewGuid();
           StartedDate = SystemClock.UtcNow;
           // Both dictionaries are concurrent and ignore key case, so "Main" and "main" refer to
           // the same entry.
           Menus = new ConcurrentDictionary<string, MenuModel>(StringComparer.OrdinalIgnoreCase);
           Items = new ConcurrentDictionary<string, object>(StringComparer.OrdinalIgnoreCase);
       }

       public HttpContext Context { get; set; }

       public GuidString Guid { get; set; }

       public GuidString SessionGuid { get; set; }

       public string SessionKey { get; set; }

       public IDictionary<string, MenuModel> Menus { get; set; }

       public IDictionary<string, object> Items { get; set; }

       public string UserAddress { get; set; }

       public string UserAgent { get; set; }

       public string UserCulture { get; set; }

       public string AcceptLanguage { get; set; }

       public string UserReferrer { get; set; }

       public DateTime StartedDate { get; }

       /// <summary>
       /// Computed from StartedDate on every read, so it keeps growing without any call to Update.
       /// </summary>
       public TimeSpan Duration => DateTimeUtils.Duration(StartedDate); 

       public DateTime LastUpdated { get; private set; }

       public IIdentity Identity => CarbonThread.CurrentPrincipal?.Identity;

       /// <summary>
       /// False when there is no current principal or identity, not only when the identity is
       /// unauthenticated.
       /// </summary>
       public bool IsAuthenticated => Identity?.IsAuthenticated ?? false;

       public virtual void Update(HttpRequestMessage request = null)
       {
           // Replaces a dictionary only if a caller set it to null; these replacements use the
           // default comparer and so are case-sensitive, unlike the ones built in the constructor.
           Menus ??= new ConcurrentDictionary<string, MenuModel>();
           Items ??= new ConcurrentDictionary<string, object>();
           // The direct connection address is recorded first; a non-blank X-Forwarded-For value
           // below then overrides it.
           if (Context != null) UserAddress = Context.Connection.RemoteIpAddress.ToString();
           if (request != null)
           {
               UserAgent = request.Headers.UserAgent?.ToString();
               // UserCulture receives the raw Accept-Language header text, while the
               // AcceptLanguage property is left unchanged.
               UserCulture = request.Headers.AcceptLanguage?.ToString();
               UserReferrer = request.Headers.Referrer?.ToString();
               if(request.Headers.Contains("X-Forwarded-For"))
               {
                   var forwardedIp = request.Headers.GetValues("X-Forwarded-For")?.FirstOrDefault();
                   if (!string.IsNullOrWhiteSpace(forwardedIp))
                   {
                       UserAddress = forwardedIp;
                   }
               }
           }
           LastUpdated = SystemClock.UtcNow;
       }
    }
}
