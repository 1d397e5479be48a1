namespace ElviLor.Components.SecurityGroup;

/// <summary>The component of a security group: its settings are the parameters of its registration.</summary>
public interface ISecurityGroupComponent : ICarbonComponent
{
}

/// <summary>The security group component that the seed data registers.</summary>
public class SecurityGroupComponent : ISecurityGroupComponent
{
}
