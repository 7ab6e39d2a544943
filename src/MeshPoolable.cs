using UnityEngine;

//store this script next to a mesh
//it's a much faster way than Destroy to remove thousands of objects
//objects also get pooled if they have to be added at runtime
public class MeshPoolable : MonoBehaviour
{

	public Mesh mesh;//the mesh you want to pool
	public int poolCount;//use this to overwrite default pool number
	
	PooledMesh pooledMesh;//reference to the PooledMesh in the static MeshPoolHandler.meshPool list
	
	MeshFilter meshFilter;
	
	// Use this for initialization
	void Start () 
	{
		//first you set how many objects of the mesh fast you need
		int countMax = poolCount;
		// A poolCount of zero means "not set", so the shared default from References is used
		// instead.
		if(countMax == 0)
			countMax = References.MeshPoolCount;
		// Pooling is keyed by mesh name, so a second component with the same mesh adds no new
		// copies.
		MeshPoolHandler.PoolMesh(mesh, countMax);
		meshFilter = gameObject.GetComponent<MeshFilter>();
		//first you have to set the sharedmesh to zero like this
		meshFilter.sharedMesh = null;
		meshFilter.mesh = null;
	}
	
	// Update is called once per frame
	void Update () 
	{
		//to compare a transform with null has about the same performance as getting the visibility information
		//so do it only once per frame
		if(renderer.isVisible == false && pooledMesh != null)
		{
			//once you are invisible and have a mesh you want to give away
			//first you have to set the sharedmesh to zero like this
			meshFilter.sharedMesh = null;

			// The mesh goes back to the pool only after the filter has let go of it, so the next
			// user gets an unused mesh.
			pooledMesh.free();
			pooledMesh = null;
		}
		else if(renderer.isVisible && pooledMesh == null)
		{
			//once you are visible and have no mesh you take a free one from the pool
			pooledMesh = MeshPoolHandler.GetMesh(mesh);
			if(pooledMesh != null)
				meshFilter.sharedMesh = pooledMesh.mesh;
		}
	}
	
	//a hidden or destroyed object is invisible too, and it gives its mesh away as well
	void OnDisable()
	{
		if(pooledMesh != null)
		{
			meshFilter.sharedMesh = null;
			pooledMesh.free();
			pooledMesh = null;
		}
	}
}
