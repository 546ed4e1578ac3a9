/*
 * Three login methods: device ID, GPGS, or username; DeviceID is the default.
 */
namespace DalleMex.GameSettings{
    public enum LoginType
    {
        DeviceID,
        GPGS,
        Username
    }
}
