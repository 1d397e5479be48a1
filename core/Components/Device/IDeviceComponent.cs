namespace ElviLor.Components.Device;

/// <summary>The component of a device: its settings are the parameters of its registration.</summary>
public interface IDeviceComponent : ICarbonComponent
{
}

/// <summary>The device component that the seed data registers.</summary>
public class DeviceComponent : IDeviceComponent
{
}
