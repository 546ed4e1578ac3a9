/*
 * A serializable record of one client log entry, with player, version, platform, level, stack,
 * device and uuid fields, all held as strings.
 */
using System;
using DalleMex.CatsApplication;
using DalleMex.Libraries.Backend;
using DalleMex.Libraries.Logging;
using UnityEngine;
namespace DalleMex.CatsApplication
{
    [Serializable]
    public class AppLogData
    {
        public string playerId;
        public string code;
        public string clientVersion;
        public string description;
        public string stack;
        public string platform;
        public string logLevel;
        public string logLevelString;
        public string deviceInfo;
        public string uuid;
    }
}
