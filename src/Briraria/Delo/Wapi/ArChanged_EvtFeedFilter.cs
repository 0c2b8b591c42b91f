/*
 * Event-feed filter that switches timeouts on the shared ArDictionaryManager: initialization and
 * each processed batch turn them off, while an error or pause turns them back on, and a batch with
 * an AC_DOCAPTYPE_USLOVIE_OPS object forces a refresh.
 */
using Briraria.Delo.Common;
using Briraria.Delo.Eus;
using Briraria.Delo96.Api.Entities;
using System.Linq;
namespace Briraria.Delo.Wapi
{
    internal class ArChanged_EvtFeedFilter : IEvtFeedFilter
    {
        public string TraceKey { get; private set; }

        public int[] ObjKinds { get; private set; }

        public EVNT_QUEUE_KIND[] EventKinds { get; private set; }

        public string[] Flags { get; private set; }

        public string[] Docgroups { get; private set; }
        public bool NeedInitialization { get; private set; }
        public ArChanged_EvtFeedFilter()
        {
            // The four filter arrays start empty rather than null, and nothing in this class fills
            // them.
            EventKinds = new EVNT_QUEUE_KIND[0];
            ObjKinds = new int[0];
            Flags = new string[0];
            Docgroups = new string[0];
            // The runtime type name is used, so a subclass reports its own name.
            TraceKey = GetType().Name;
            NeedInitialization = true;
        }


        public void OnInit()
        {
            NeedInitialization = false;
            OneForAll<ArDictionaryManager>.Current.UseTimeOut = false;
        }

        public void OnError()
        {
            OneForAll<ArDictionaryManager>.Current.UseTimeOut = true;
        }

        public void OnPause()
        {
            // A pause is handled exactly like an error and turns timeouts back on.
            OnError();
        }
        public void ProcessInMem(EVNT_FEED_Entity[] evntList)
        {
            OneForAll<ArDictionaryManager>.Current.UseTimeOut = false;
            // An empty batch makes Any false, so it only turns timeouts off.
            if (evntList.Any(e => e.KIND_OBJECT == (int)ObjectKind.AC_DOCAPTYPE_USLOVIE_OPS))
            {
                OneForAll<ArDictionaryManager>.RefreshInterval(0, -1);
            }
        }
    }
}
