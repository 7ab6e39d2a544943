using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Every lookup matches pooled meshes by name, so two different meshes that share a name are
/// treated as one.
/// </summary>
public static class MeshPoolHandler    //holds the meshes in pool, stores unused ones until a new one is requested
{
	static List<PooledMesh> meshPool = new List<PooledMesh>();
	
	//must be called before the first use of a pooled object
	public static void PoolMesh(Mesh mesh, int count)
	{
		//dont add mesh to the pool if the same one is already pooled
		bool allreadyInList = false;
		// The loop keeps going after a match; only whether a match exists matters, so any number
		// of duplicates gives the same result.
		foreach(PooledMesh pooledMesh in meshPool)
		{
			if(pooledMesh.mesh.name.Equals(mesh.name))
			{
				allreadyInList = true;	
			}
		}
		
		if(!allreadyInList)
		{
			for(int i =0; i< count; i++)
			{
				PooledMesh pooledMesh = new PooledMesh();
				// Each entry is its own instance, so changes to one pooled mesh never reach the
				// source asset or the others.
				pooledMesh.mesh = (Mesh)Object.Instantiate(mesh);
				// Instantiate changes the name of the copy, and the name is reset here because all
				// lookups match on it.
				pooledMesh.mesh.name = mesh.name;
				meshPool.Add(pooledMesh);
			}
		}
	}

    //find through the array of saved meshes and find the one that has the same name as the one checking it
	public static PooledMesh LookMesh(Mesh mesh)
	{
		foreach(PooledMesh pooledMesh in meshPool)
		{
			if(pooledMesh.mesh.name.Equals(mesh.name))
			{
				return pooledMesh;	
			}
		}
		return null;
	}
	
	//this is the call from one GameObject that wants an available mesh
	public static PooledMesh GetMesh(Mesh mesh)
	{
		// This returns the first free entry with a matching name and marks it used; it returns
		// null when all copies are taken or the mesh was never pooled.
		foreach(PooledMesh pooledMesh in meshPool)
		{
			if(!pooledMesh.getUsed())
			{
				if(pooledMesh.mesh.name.Equals(mesh.name))
				{
					pooledMesh.setUsed();
					return pooledMesh;	
				}
			}
		}
		return null;
	}
}
