/*
 * Contract for a consumer of event-feed records: it declares which object kinds, event kinds,
 * flags and document groups it takes, gets init, error and pause callbacks, and receives batches
 * of EVNT_FEED_Entity for processing in memory.
 */
using Briraria.Delo96.Api.Entities;
using System;
using System.Runtime.CompilerServices;

namespace Briraria.Delo.Wapi;
public interface IEvtFeedFilter
{
	string TraceKey { get; }
	int[] ObjKinds { get; }
	EVNT_QUEUE_KIND[] EventKinds { get; }
	string[] Flags { get; }
	string[] Docgroups { get; }
	bool NeedInitialization { get; }
	void OnInit();
	void OnError();
	void OnPause();
	void ProcessInMem(EVNT_FEED_Entity[] evntList);
}
