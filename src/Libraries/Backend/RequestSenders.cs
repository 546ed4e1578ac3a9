/*
 * A growing pool of RequestSenders. GetSender returns the first idle one, or null when all are
 * working, so the caller can create and add a new one.
 */
using System.Collections.Generic;

namespace DalleMex.Libraries.Backend
{
    public class RequestSenders
    {
        private List<RequestSender> _requestSenders;

        public RequestSenders()
        {
            _requestSenders = new List<RequestSender>();
        }
        
        public RequestSender GetSender()
        {
            RequestSender requestSender = null;
            foreach (RequestSender sender in _requestSenders)
            {
                if (!sender.IsWorking())
                {
                    requestSender = sender;
                    break;
                }
            }

            return requestSender;
        }

        public void AddSender(RequestSender sender)
        {
            _requestSenders.Add(sender);
        }

        public void Update(float deltaTime)
        {
            // Every sender is ticked, whether idle or working.
            foreach (RequestSender sender in _requestSenders)
            {
                sender.Update(deltaTime);
            }
        }

        public void Dispose()
        {
            foreach (RequestSender sender in _requestSenders)
            {
                sender.Dispose();
            }

            _requestSenders.Clear();
            // After Dispose the pool is unusable: any further call fails on the null list.
            _requestSenders = null;
        }
    }
}
