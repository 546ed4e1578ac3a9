/*
 * Implements ISession with plain in-memory auto-properties. Init, Save and Reset do nothing, so
 * values start at null or zero and are never persisted.
 */
namespace DalleMex.Common
{
    public class DummySession :  ISession
    {
        
        public DummySession()
        {
            
        }

        public string deviceId { get; set; }

        public int playerId { get; set; }

        public string loginToken { get; set; }
        public string googleToken { get; set; }
        public string authenticationToken { get; set; }
        public void Init()
        {
            
        }

        public void Save()
        {
            
        }
        
        public void Reset()
        {
            
        }

    }
}
