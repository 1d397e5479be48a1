/*
 * Keeps session objects in an in-memory dictionary whose entries expire after one hour. Each
 * object is keyed by a GUID that is also stored as text in the ASP.NET Core session under KEYNAME.
 * Set reuses or creates that GUID for the current request and caches the object under it; the
 * parameterless Get reads the GUID back from the session and looks the object up. OnStore events
 * from the engine session store are re-raised as OnSessionStart. Both session-based paths need a
 * current HttpContext with session enabled.
 */
using System;
using System.Text;
using ElviLor.Abstractions.Types;
using ElviLor.Extensions;
using ElviLor.Identity.Entities;
using ElviLor.Identity.Session;
using ElviLor.Web.AspNetCore;
using Microsoft.Extensions.Caching.Distributed;

using ElviLor.Collections;


namespace ElviLor.Web
{
    public class SessionCacheEventArgs : EventArgs
    {
        public IUserSession Session { get; set; }
    }
    
    public class SessionCache : ISessionCache
    {
        /// <summary>
        /// A static shared by every instance; it names the session entry that holds the GUID text.
        /// </summary>
        public static string KEYNAME = "_SessionGuid";

        private ExpiringDictionary<GuidString, ISessionObject> _cache { get; }

        public event SessionStartHandler OnSessionStart;
     
        private EngineSessionStore _sessionStore;

        public SessionCache(EngineSessionStore sessionStore)
        {
            _sessionStore = sessionStore;
            // Entries expire after one hour (0 days, 1 hour, 0 minutes, 0 seconds).
            _cache = new ExpiringDictionary<GuidString, ISessionObject>(new TimeSpan(0, 1, 0, 0));
            _sessionStore.OnStore += onSessionStore;
        }

        private void onSessionStore(EngineSessionStore store, SessionStoreEventArgs e)
        {
            OnSessionStart?.Invoke(this, new SessionCacheEventArgs { Session = e.Session });
        }
        

        public ISessionObject  Get()
        {
            // Returns null when the session has no entry, when the stored text gives an empty
            // GUID, or when the cached object has expired or been removed.
            if (AspNetCoreHttpContext.Current.Session.TryGetValue(KEYNAME, out var sessionReference))
            {
                var reference = new GuidString(Encoding.UTF8.GetString(sessionReference));
                if (!reference.IsEmpty)
                {
                    return Get(reference);
                }
            }

            return null;
        }

        public ISessionObject Get(GuidString reference)
        {
            if (_cache.ContainsKey(reference))
            {
                return _cache[reference];
            }
            return null;
        }
        
        public GuidString Set(ISessionObject sessionObject)
        {
            GuidString tryGuid = GuidString.Empty;
            if (sessionObject != null)
            {
                // Once the entry exists the same GUID is reused on later requests, so a second Set
                // replaces the cached object instead of adding another one.
                if (AspNetCoreHttpContext.Current.Session.TryGetValue(KEYNAME, out var sessionKey))
                {
                    tryGuid = new GuidString(Encoding.UTF8.GetString(sessionKey));
                }
                else
                {
                    tryGuid = GuidString.NewGuid();
                    // The parameterless Get decodes these bytes as UTF-8.
                    AspNetCoreHttpContext.Current.Session.Set(KEYNAME, tryGuid.ToString().ToBytes());
                }

                sessionObject.SessionGuid = tryGuid;
                // SessionKey stores the name of the session entry, not the GUID value.
                sessionObject.SessionKey = KEYNAME;
                AddOrUpdate(tryGuid, sessionObject);
            }
            // Stays empty when sessionObject is null, and nothing is cached in that case.
            return tryGuid;
        }

        public void AddOrUpdate(GuidString reference, ISessionObject sessionObject)
        {
            if (_cache.ContainsKey(reference))
            {
                _cache[reference] = sessionObject;
            }
            else
            {
                _cache.Add(reference, sessionObject);
            }
        }

        public void Remove(GuidString reference)
        {
            if (_cache.ContainsKey(reference))
                _cache.Remove(reference);
        }
        
    }
}
