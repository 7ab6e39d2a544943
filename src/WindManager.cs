/*
 * Global list of wind zones that victims read on each render; reset also restarts the index
 * counter so new zones are numbered from 0.
 */
using System.Collections.Generic;

using UnityEngine;

public static class WindManager
{
    public static List<WindZoneAC> windZones = new List<WindZoneAC>();
    
    public static void reset()
    {
        WindZoneAC.windZoneSeqNo = 0;
		windZones.Clear();
    }
    
	public static void AddWindZone(GameObject gameObject)
	{
		windZones.Add(gameObject.GetComponent<WindZoneAC>());
    }
}
