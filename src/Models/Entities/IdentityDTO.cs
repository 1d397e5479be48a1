/*
 * Adds the name of an identity's provider to the grid model. The provider is looked up by Guid
 * through a static dictionary that every instance and thread shares. ToModel checks the dictionary
 * under a lock, queries the directory repository on a miss, stores any provider it finds, and then
 * lets the base class map the entity.
 */
using System;
using System.Collections.Generic;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Models;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Utils.Extensions;
using ElviLor.Web.Models.Entities.Base;
using ElviLor.Web.ViewModel.Attributes;
using ElviLor.Web.ViewModel.Attributes.Grid;
using ElviLor.Web.ViewModel.Attributes.Grid.DataTables;
using ElviLor.Web.ViewModel.Attributes.Grid.Kendo;
using IdentityServer4.Models;

namespace ElviLor.Web.Models.Entities
{
    [DataTablesGridSource]
    [KendoGridSource]
    public class IdentityDTO : BaseComponentDTO<IIdentity>
    {
        /// <summary>
        /// This holds the providers that ToModel finds. It is created on first access to
        /// ProviderCache, and nothing in this class removes entries from it.
        /// </summary>
        private static Dictionary<GuidString, IIdentityProvider> s_providerCache;

        private static readonly object s_providerCacheLock = new object();

        public static Dictionary<GuidString,IIdentityProvider> ProviderCache
        {
            get
            {
                // The cache is created lazily under a lock. Access within this class is
                // synchronised on the same lock.
                lock (s_providerCacheLock)
                {
                    if (s_providerCache == null)
                        s_providerCache = new Dictionary<GuidString, IIdentityProvider>();

                    return s_providerCache;
                }
            }
        }

        /// <summary>
        /// ToModel does not set this property. Only IdentityProviderName is filled from the
        /// looked-up provider.
        /// </summary>
        public string IdentityProvider
        {
            get => base.Get<string>();

            set => base.Set(value);
        }

        [GridSourceColumn("string")]
        [GridColumn(6, "Identity Provider", Width = 150)]
        [ListOfValuesColumn(3, "Identity Provider", Width = 150)]
        public string IdentityProviderName
        {
            get => base.Get<string>();

            set => base.Set(value);
        }



        public override void ToModel(IIdentity entity)
        {
            IIdentityProvider provider = null;

            // Without an IdentityProviderGuid, provider stays null and IdentityProviderName ends
            // up null.
            if (entity.IdentityProviderGuid.HasValue)
            {
                bool cached;
                lock (s_providerCacheLock)
                {
                    cached = ProviderCache.TryGetValue(entity.IdentityProviderGuid.Value, out provider);
                }

                // The repository lookup runs outside the lock, so two threads that miss on the
                // same Guid may both query it, and the later store wins. A provider that is not
                // found is not cached, so the next call for that Guid queries again.
                if (!cached)
                {
                    provider = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().IdentityProviderRepository.Find(entity.IdentityProviderGuid.Value);

                    if (provider != null)
                    {
                        // The entry is keyed by provider.Guid, not by the Guid that was looked up.
                        // An entry already present under that key is replaced.
                        lock (s_providerCacheLock)
                        {
                            ProviderCache[provider.Guid] = provider;
                        }
                    }

                }
            }

            IdentityProviderName = provider?.Name;

            base.ToModel(entity);
        }
    }
}
