/*
 * One outgoing command record holding its name, id, time, input parameters and any event logs.
 */
using System;
using System.Collections.Generic;
using DalleMex.Common;
using DalleMex.Libraries.Backend;

namespace DalleMex.Libraries.Backend
{
    [Serializable]
    public class CommandData
    {
        public int Id;
        public string Command;
        public DateTime Time;

        public ICommandInputData Parameters;
        public List<IEventLog> Events;

        public void SetData(ICommandInputData data, ICommandOutputData outputData)
        {
            Parameters = data;
            // Events are copied only when output data is given; otherwise the field keeps its
            // previous value, which is null on a new record.
            if (outputData != null)
            {
                Events = outputData.Events;
            }
        }
    }
}
