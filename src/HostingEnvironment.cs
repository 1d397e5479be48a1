/*
 * Serializable settings object that acts as both the ASP.NET Core web host environment and the
 * application's configuration, so a single instance can be passed to hosting code and to
 * configuration consumers. It carries identifiers for the application, tenant, component, identity
 * provider and locale items, several file-system roots with their file providers, and lists of
 * menu, proxy, setting, rewrite and host-binding entries. The constructor only sets some strings
 * to empty and some flags to off. The file providers, configuration objects and lists start as
 * null and must be assigned before anything reads them, because nothing in this type creates them.
 */
using System;
using System.Collections.Generic;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Configuration;
using ElviLor.Configuration.Services;
using ElviLor.Data.Directory.Entities;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Logging;

namespace ElviLor.Web
{
    [Serializable]
    public class HostingEnvironment : IWebHostEnvironment, IApplicationConfig
    {
        /// <summary>
        /// Site, locale and environment strings are not set here and start as null, while the
        /// application name, startup assembly and the base, web and content root paths start as
        /// empty strings.
        /// </summary>
        public HostingEnvironment()
        {
            ApplicationName = string.Empty;
            StartupAssembly = string.Empty;
            BaseRootPath = string.Empty;
            WebRootPath = string.Empty;
            ContentRootPath = string.Empty;
            StartupType = StartupType.WebApplication;
            EnableLogger = false;
            LoggerLogLevel = LogLevel.Information;
            CertificateGuid = GuidString.Empty;
            IsShadowCopy = false;
        }
        
        public LogLevel LoggerLogLevel { get; set; }
        public bool EnableLogger { get; set; }

        public IWebServiceConfig WebServerConfig { get; set; }

        public IHostConfig HostConfig { get; set; }

        public bool IsShadowCopy { get; set; }

        public GuidString ApplicationGuid { get; set; }

        public GuidString TenantGuid { get; set; }

        public IFileProvider BaseRootFileProvider { get; set; }

        public GuidString IdentityProviderGuid { get; set; }

        public GuidString DependantApplicationGuid { get; set; }
        
        public GuidString CultureGuid { get; set; }

        public GuidString TimezoneGuid { get; set; }

        public GuidString CurrencyGuid { get; set; }

        public GuidString CountryGuid { get; set; }

        public GuidString CertificateGuid { get; set; }

        /// <summary>
        /// Unlike the other root paths, BinRootPath is not initialised by the constructor and
        /// starts as null.
        /// </summary>
        public string BinRootPath { get; set; }

        public IComponent Component { get; set; }

        public IApplication Application { get; set; }


        public GuidString ComponentGuid { get; set; }

        public List<ApplicationMenuConfig> Menus { get; set; }

        public List<ApplicationProxyConfig> Proxies { get; set; }

        public List<ApplicationSettingConfig> Settings { get; set; }

        public List<ApplicationRewriteConfig> Rewrites { get; set; }

        public List<HostBindingConfig> HostBindings { get; set; }

        public IPFilterConfig IPFilter { get; set; }
        
        public string StartupAssembly { get; set; }

        public string ProxyRoute { get; set; }

        public bool IsTrusted { get; set; }

        public GuidString Guid { get; set; }

        public bool Enabled { get; set; }

        public StartupType StartupType { get; set; }

        public string BaseRootPath { get; set; }

        public string SiteName { get; set; }

        public string SiteAddressUrl { get; set; }

        public string Email { get; set; }

        public GuidString ContactGuid { get; set; }

        public string MessageOfTheDay { get; set; }

        public string Language { get; set; }

        public string Culture { get; set; }

        public string Timezone { get; set; }

        public string Encoding { get; set; }

        public string Currency { get; set; }

        public string Country { get; set; }

        public string ApplicationName { get; set; }

        /// <summary>
        /// Left null by the constructor, so comparisons against a named environment fail until a
        /// value is assigned.
        /// </summary>
        public string EnvironmentName { get; set; }

        public string WebRootPath { get; set; }

        /// <summary>
        /// Provider properties are independent of their path strings: assigning WebRootPath or
        /// ContentRootPath does not create or change the matching file provider.
        /// </summary>
        public IFileProvider WebRootFileProvider { get; set; }

        public string ContentRootPath { get; set; }

        public IFileProvider ContentRootFileProvider { get; set; }
    }
}
