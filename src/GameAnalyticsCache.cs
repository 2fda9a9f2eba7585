/*
 * Buffers analytics design events in memory and sends them in one batch. Init preallocates three
 * fixed-size lists, one per event shape, and must run before any AddEvent, because the lists start
 * out null. Each AddEvent overload writes into the next free slot of its list and advances that
 * list's static counter. SendEvents replays each list up to its counter, resets the counters and
 * forces the queue to submit.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameAnalyticsCache {
	private static int cache1Count;
	private static int cache2Count;
	private static int cache3Count;
	
	/// <summary>
	/// Capacity per event shape; once a counter reaches it, later events of that shape are dropped
	/// until SendEvents runs.
	/// </summary>
	private static int EVENT_TYPES_MAX = 500;
	
	private struct Event1 {
		public string eventName;
	}
	
	private struct Event2 {
		public string eventName;
		public float x;
		public float y;
		public float z;
	}
	
	private struct Event3 {
		public string eventName;
		public float? eventValue;
		public float x;
		public float y;
		public float z;
	}
	
	
	private static List< Event1 > cacheEvent1;
	private static List< Event2 > cacheEvent2;
	private static List< Event3 > cacheEvent3;
	
	#region public
	
	public static void Init() {
		cache1Count = 0;
		cache2Count = 0;
		cache3Count = 0;
		
		cacheEvent1 = new List< Event1 >( EVENT_TYPES_MAX );
		cacheEvent2 = new List< Event2 >( EVENT_TYPES_MAX );
		cacheEvent3 = new List< Event3 >( EVENT_TYPES_MAX );
		
		// Filling with default entries makes indices 0 to 499 valid, so AddEvent can assign by
		// index instead of calling Add.
		for( int i = 0 ; i < EVENT_TYPES_MAX ; i ++ )
		{
			cacheEvent1.Add( new Event1() );
		}
		for( int i = 0 ; i < EVENT_TYPES_MAX ; i ++ )
		{
			cacheEvent2.Add( new Event2() );
		}
		for( int i = 0 ; i < EVENT_TYPES_MAX ; i ++ )
		{
			cacheEvent3.Add( new Event3() );
		}
	}
	
	public static void AddEvent( string eventName ) {
		if( cache1Count == EVENT_TYPES_MAX )
		{
			return;
		}
		
		// The entry is a struct, so the list hands back a copy; it has to be written back after
		// editing.
		Event1	ev	= cacheEvent1[ cache1Count ];
		ev.eventName		= eventName;
		cacheEvent1[ cache1Count ] = ev;
		
		cache1Count ++;
	}
	
	public static void AddEvent( string eventName, float x, float y, float z ) {
		if( cache2Count == EVENT_TYPES_MAX )
		{
			return;
		}
		
		Event2	ev	= cacheEvent2[ cache2Count ];
		ev.eventName		= eventName;
		ev.x				= x;
		ev.y				= y;
		ev.z				= z;
		cacheEvent2[ cache2Count ] = ev;
		
		cache2Count ++;
	}

	public static void AddEvent( string eventName, float? eventValue, float x, float y, float z ) {
		if( cache3Count == EVENT_TYPES_MAX )
		{
			return;
		}
		
		Event3	ev	= cacheEvent3[ cache3Count ];
		ev.eventName		= eventName;
		ev.eventValue		= eventValue;
		ev.x				= x;
		ev.y				= y;
		ev.z				= z;
		cacheEvent3[ cache3Count ] = ev;
		
		cache3Count ++;
	}

	public static void SendEvents() {
		GA_SpecialEvents.SubmitAverageFPS();
	
		for( int i = 0 ; i < cache1Count ; i ++ )
		{
			GA.API.Design.NewEvent( cacheEvent1[ i ].eventName );
		}
				
		for( int i = 0 ; i < cache2Count ; i ++ )
		{
			GA.API.Design.NewEvent( cacheEvent2[ i ].eventName, cacheEvent2[ i ].x, cacheEvent2[ i ].y, cacheEvent2[ i ].z );
		}
		
		for( int i = 0 ; i < cache3Count ; i ++ )
		{
			GA.API.Design.NewEvent( cacheEvent3[ i ].eventName, cacheEvent3[ i ].eventValue, cacheEvent3[ i ].x, cacheEvent3[ i ].y, cacheEvent3[ i ].z );
		}
		
		// Resetting the counters reuses the preallocated slots, and later events overwrite the old
		// entries.
		cache1Count = 0;
		cache2Count = 0;
		cache3Count = 0;
		
		GA_Queue.ForceSubmit();
	}

	#endregion // public
}
