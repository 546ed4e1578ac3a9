/*
 * Supplies a device id, preferring Unity's SystemInfo.deviceUniqueIdentifier and falling back to
 * the id saved in the session, else an empty string. With _usePermanentDeviceId fixed to true, the
 * saved id is returned only when the system identifier is empty.
 */
using DalleMex.Common;
using DalleMex.Libraries.Backend;
using UnityEngine;

public class DeviceIdStorage : IDeviceIdStorage
{
    private readonly ISession _session;
    private readonly bool _usePermanentDeviceId;

    public DeviceIdStorage(ISession Session)
    {
        _session = Session;
        _usePermanentDeviceId = true;
    }

    public void Init() {

    }

    public string GetDeviceId()
    {
        if (_usePermanentDeviceId && !string.IsNullOrEmpty(SystemInfo.deviceUniqueIdentifier))
        {
            return SystemInfo.deviceUniqueIdentifier;
        }
        if (!string.IsNullOrEmpty(_session.deviceId))
        {
            return _session.deviceId;
        }
        return string.Empty;
    }

    public void SaveDeviceId(string deviceId)
    {
        _session.deviceId = deviceId;
    }
}
