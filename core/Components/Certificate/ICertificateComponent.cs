namespace ElviLor.Components.Certificate;

/// <summary>The component of a certificate: its settings are the parameters of its registration.</summary>
public interface ICertificateComponent : ICarbonComponent
{
}

/// <summary>The certificate component that the seed data registers.</summary>
public class CertificateComponent : ICertificateComponent
{
}
