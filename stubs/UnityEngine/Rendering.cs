// Stand-in for the Unity engine: renderers, meshes, materials, textures, lights and cameras (state only; Camera projects for real).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		bool isEnabled = true;
		Material shared;

		public bool enabled {
			get { return isEnabled; }
			set { isEnabled = value; }
		}

		public int sortingLayerID;
		public int sortingOrder;

		public Material sharedMaterial {
			get { return shared; }
			set { shared = value; }
		}

		// As in Unity: the first read makes this renderer its own copy of the shared material,
		// which then is the shared material too; later reads give the same copy.
		public Material material {
			get {
				if (shared != null && shared.instanceOwner != this) {
					shared = new Material(shared);
					shared.name = shared.name + " (Instance)";
					shared.instanceOwner = this;
				}
				return shared;
			}
			set {
				shared = value;
				if (value != null && value.instanceOwner == null)
					value.instanceOwner = this;
			}
		}

		// World box of the mesh (from the MeshFilter or skinned mesh), else of a unit cube, through
		// the transform's position, rotation and scale.
		public Bounds bounds {
			get {
				Mesh mesh = null;
				if (this is SkinnedMeshRenderer)
					mesh = ((SkinnedMeshRenderer)this).sharedMesh;
				if (mesh == null) {
					MeshFilter mf = GetComponent<MeshFilter>();
					if (mf != null)
						mesh = mf.sharedMesh;
				}
				Bounds local = mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.one);
				Matrix4x4 m = transform.localToWorldMatrix;
				Vector3 lo = local.min, hi = local.max;
				Bounds world = new Bounds(m.MultiplyPoint3x4(lo), Vector3.zero);
				for (int i = 1; i < 8; i++)
					world.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
				return world;
			}
		}

		// No culling here: visible while enabled on an active object.
		public bool isVisible {
			get { return isEnabled && !destroyed && gameObject != null && gameObject.activeInHierarchy; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones = new Transform[0];
		public Mesh sharedMesh;
	}

	public class TrailRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		Mesh shared;

		public Mesh sharedMesh {
			get { return shared; }
			set { shared = value; }
		}

		// Like Renderer.material: the first read copies the shared mesh for this filter.
		public Mesh mesh {
			get {
				if (shared != null && shared.instanceOwner != this) {
					shared = (Mesh)shared.CloneAsset();
					shared.name = shared.name.Replace("(Clone)", " Instance");
					shared.instanceOwner = this;
				}
				return shared;
			}
			set {
				shared = value;
				if (value != null && value.instanceOwner == null)
					value.instanceOwner = this;
			}
		}
	}

	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		Bounds box;
		internal MeshFilter instanceOwner;

		// Setting the vertices recalculates the bounds, as Unity does.
		public Vector3[] vertices {
			get { return (Vector3[])verts.Clone(); }
			set {
				verts = value == null ? new Vector3[0] : (Vector3[])value.Clone();
				RecalculateBounds();
			}
		}

		public int vertexCount {
			get { return verts.Length; }
		}

		public Bounds bounds {
			get { return box; }
			set { box = value; }
		}

		public void RecalculateBounds()
		{
			if (verts.Length == 0) {
				box = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			box = new Bounds(verts[0], Vector3.zero);
			foreach (Vector3 v in verts)
				box.Encapsulate(v);
		}

		internal override Object CloneAsset()
		{
			Mesh copy = (Mesh)base.CloneAsset();
			copy.verts = (Vector3[])verts.Clone();
			copy.instanceOwner = null;
			return copy;
		}
	}

	public class Shader : Object
	{
		// A placeholder shader carrying the name asked for.
		public static Shader Find(string name)
		{
			// Always a new shader here, even for a name that matches no shader, unlike Unity's
			// Shader.Find, which gives null when no shader by that name exists.
			Shader s = new Shader();
			s.name = name;
			return s;
		}
	}

	public class Material : Object
	{
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		Dictionary<string, Matrix4x4> matrices = new Dictionary<string, Matrix4x4>();
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		internal Renderer instanceOwner;

		public Shader shader;

		public Material()
		{
			colors["_Color"] = Color.white;
		}

		public Material(Shader shader) : this()
		{
			this.shader = shader;
		}

		// A copy of source's shader and properties.
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			floats = new Dictionary<string, float>(source.floats);
			vectors = new Dictionary<string, Vector4>(source.vectors);
			matrices = new Dictionary<string, Matrix4x4>(source.matrices);
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
		}

		public Color color {
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture {
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public bool HasProperty(string propertyName)
		{
			return floats.ContainsKey(propertyName) || vectors.ContainsKey(propertyName) || matrices.ContainsKey(propertyName)
				|| colors.ContainsKey(propertyName) || textures.ContainsKey(propertyName);
		}

		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public void SetVector(string propertyName, Vector4 value) { vectors[propertyName] = value; }
		public void SetMatrix(string propertyName, Matrix4x4 value) { matrices[propertyName] = value; }
		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
		public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }

		public float GetFloat(string propertyName)
		{
			float v;
			return floats.TryGetValue(propertyName, out v) ? v : 0f;
		}

		public Vector4 GetVector(string propertyName)
		{
			Vector4 v;
			return vectors.TryGetValue(propertyName, out v) ? v : Vector4.zero;
		}

		public Matrix4x4 GetMatrix(string propertyName)
		{
			Matrix4x4 v;
			return matrices.TryGetValue(propertyName, out v) ? v : Matrix4x4.identity;
		}

		public Color GetColor(string propertyName)
		{
			Color v;
			return colors.TryGetValue(propertyName, out v) ? v : new Color(0f, 0f, 0f, 0f);
		}

		public Texture GetTexture(string propertyName)
		{
			Texture v;
			return textures.TryGetValue(propertyName, out v) ? v : null;
		}

		internal override Object CloneAsset()
		{
			Material copy = new Material(this);
			copy.name = name + "(Clone)";
			return copy;
		}
	}

	public class Texture : Object
	{
		protected int w = 1, h = 1;

		public virtual int width {
			get { return w; }
			set { w = value; }
		}

		public virtual int height {
			get { return h; }
			set { h = value; }
		}
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			w = width;
			h = height;
		}

		// Nothing is uploaded anywhere.
		public void Apply()
		{
		}
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
		public Color color = Color.white;
		public float range = 10f;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float depth;
		public int cullingMask = -1;
		float[] cullDistances = new float[32];

		// The first enabled camera on an active object tagged MainCamera.
		public static Camera main {
			get {
				foreach (Camera c in Engine.FindComponents<Camera>())
					if (c.enabled && c.gameObject.tag == "MainCamera")
						return c;
				return null;
			}
		}

		// A copy, as in Unity: change it and assign it back.
		public float[] layerCullDistances {
			get { return (float[])cullDistances.Clone(); }
			set {
				cullDistances = new float[32];
				if (value != null)
					Array.Copy(value, cullDistances, Math.Min(32, value.Length));
			}
		}

		/// <summary>
		/// Read-only here and always taken from the screen's size, whereas Unity also lets a script
		/// set a camera's aspect.
		/// </summary>
		public float aspect {
			get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
		}

		// Settings, pose and layer of other, as Unity's CopyFrom does.
		public void CopyFrom(Camera other)
		{
			fieldOfView = other.fieldOfView;
			nearClipPlane = other.nearClipPlane;
			farClipPlane = other.farClipPlane;
			orthographic = other.orthographic;
			orthographicSize = other.orthographicSize;
			depth = other.depth;
			cullingMask = other.cullingMask;
			cullDistances = (float[])other.cullDistances.Clone();
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
			gameObject.layer = other.gameObject.layer;
		}

		// Half the view's height and width at distance 1 (perspective) or in all (orthographic).
		void HalfExtents(out float halfW, out float halfH)
		{
			halfH = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			halfW = halfH * aspect;
		}

		// Screen pixels (origin bottom left) and z = distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfW, halfH;
			HalfExtents(out halfW, out halfH);
			float scale = orthographic ? 1f : p.z;
			float nx = scale != 0f ? p.x / (halfW * scale) : 0f;
			float ny = scale != 0f ? p.y / (halfH * scale) : 0f;
			return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, p.z);
		}

		// position.z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float halfW, halfH;
			HalfExtents(out halfW, out halfH);
			float nx = Screen.width > 0 ? position.x / Screen.width * 2f - 1f : 0f;
			float ny = Screen.height > 0 ? position.y / Screen.height * 2f - 1f : 0f;
			float scale = orthographic ? 1f : position.z;
			Vector3 local = new Vector3(nx * halfW * scale, ny * halfH * scale, position.z);
			return transform.position + transform.rotation * local;
		}

		// From the near plane through the screen point.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			if (orthographic)
				return new Ray(near, transform.forward);
			Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, 1f));
			return new Ray(near, far - transform.position);
		}

		// Left, right, bottom, top, near, far; normals point into the view.
		internal Plane[] FrustumPlanes()
		{
			Vector3 pos = transform.position, f = transform.forward, r = transform.right, u = transform.up;
			float halfW, halfH;
			HalfExtents(out halfW, out halfH);
			Plane[] planes = new Plane[6];
			if (orthographic) {
				planes[0] = new Plane(r, pos - r * halfW);
				planes[1] = new Plane(-r, pos + r * halfW);
				planes[2] = new Plane(u, pos - u * halfH);
				planes[3] = new Plane(-u, pos + u * halfH);
			} else {
				planes[0] = new Plane(r + f * halfW, pos);
				planes[1] = new Plane(-r + f * halfW, pos);
				planes[2] = new Plane(u + f * halfH, pos);
				planes[3] = new Plane(-u + f * halfH, pos);
			}
			planes[4] = new Plane(f, pos + f * nearClipPlane);
			planes[5] = new Plane(-f, pos + f * farClipPlane);
			return planes;
		}
	}

	public static class GeometryUtility
	{
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			return camera.FrustumPlanes();
		}

		// True unless the box lies wholly behind one of the planes.
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			Vector3 c = bounds.center, e = bounds.extents;
			foreach (Plane p in planes) {
				Vector3 n = p.normal;
				Vector3 far = new Vector3(c.x + (n.x >= 0f ? e.x : -e.x), c.y + (n.y >= 0f ? e.y : -e.y), c.z + (n.z >= 0f ? e.z : -e.z));
				if (p.GetDistanceToPoint(far) < 0f)
					return false;
			}
			return true;
		}
	}
}
