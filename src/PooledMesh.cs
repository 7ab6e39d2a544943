/*
 * Pairs a Mesh with an in-use flag that setUsed raises and free clears.
 */
using UnityEngine;

public class PooledMesh
{
	public Mesh mesh;
	private bool isUsed = false;
	
	public bool getUsed()
	{
		return isUsed;
	}
	
	public void setUsed()
	{
		isUsed = true;
	}
	
	public void free()
	{
		isUsed = false;
	}
}
