namespace ElviLor.Configuration;

// The settings of a web application that HostingEnvironment carries; nothing reads their members yet.

/// <summary>The settings of one web application.</summary>
public interface IApplicationConfig
{
}

/// <summary>The settings of the host an application runs on.</summary>
public interface IHostConfig
{
}

/// <summary>A menu of an application.</summary>
public class ApplicationMenuConfig
{
}

/// <summary>A proxy route of an application.</summary>
public class ApplicationProxyConfig
{
}

/// <summary>A setting of an application.</summary>
public class ApplicationSettingConfig
{
}

/// <summary>A rewrite rule of an application.</summary>
public class ApplicationRewriteConfig
{
}

/// <summary>A host binding of an application.</summary>
public class HostBindingConfig
{
}

/// <summary>The IP filter of an application.</summary>
public class IPFilterConfig
{
}
