/*
 * Bends a mesh in the shader according to nearby wind zones and drives a damped spring that feeds
 * a leaf-sway parameter. Awake reads the mesh bounds to build the base matrices and tree height,
 * prepares a normal and an alpha material, and sizes one bend-axis slot per wind zone index. Each
 * render callback multiplies one rotation per zone in range, wraps the product between the base
 * matrices and writes it as _bendMatrix; zones also nudge the spring velocity. Objects outside the
 * grass layer also step the spring, set _leafAnimation and, when isAlpha is set, fade _AlphaColor
 * with distance.
 */
using UnityEngine;

public class WindZoneVictim : MonoBehaviour
{
	[Range(0.0f, 1.0f)]
	public float bendFactor = 1.0f;
	[Range(0.0f, 45.0f)]
	public float bendAngle = 20.0f;

	public bool leafAnimation = false;
    private Matrix4x4 transBottom; // translate to-bottom
    private Matrix4x4 transBackBottom; // translate back from-bottom
    private Material mat;
	private Vector3 bendAxis;
	private Vector4 leafAnimParams = Vector4.zero;
	
	private float pulseSeed;

    public double springStiffness = (5);
    public double springLength = (1.0);
    public double springMass = (0.6f);
    public double springFixedEnd = (0);
    public double springDamping = (0.2f);


    /// <summary>
    /// vars[0] is the spring position and vars[1] its velocity; Awake starts them at rest length
    /// and zero.
    /// </summary>
    double[] vars = new double[] { 0, 0 }; // Evaluation parameters
    private float atten;
    private float lastModTime;
    private float lastModTimeD;
    private float timeOffset = 0;

    private double diffeq0(double t, double[] x)
    {
        return x[1];
    }
    private double diffeq1(double t, double[] x)
    {
        // A damped Hooke spring: with the defaults, a displacement of 0.1 and zero velocity give a
        // force of -0.5 and an acceleration of about -0.83.
        double force = -springStiffness * (x[0] - springFixedEnd - springLength) - springDamping * x[1];

        return force / springMass;
    }

    //This function evaluates the diffeq number i at some t
    private double evaluate(int i, double t, double[] x)
    {
        switch (i)
        {
            case 0: return diffeq0(t, x);
            case 1: return diffeq1(t, x);
            default: return 0;
        }
    }

    //h is the timestep
    //using runge-kutta to get a better jump from the current state
    private void solve(double t, double h)
    {
        // One fourth-order Runge-Kutta step over h, combining four slope samples weighted 1, 2, 2,
        // 1 and divided by 6, written back into vars.
        int noOfEquations = 2;

        double[] k0 = new double[noOfEquations];
        double[] k1 = new double[noOfEquations];
        double[] k2 = new double[noOfEquations];
        double[] k3 = new double[noOfEquations];
        double[] tempVars = new double[noOfEquations];

        int i;

        for (i = 0; i < noOfEquations; i++)
        {
            k0[i] = evaluate(i, t, vars);
        }

        for (i = 0; i < noOfEquations; i++)
        {
            tempVars[i] = vars[i] + k0[i] * h / 2;
        }

        for (i = 0; i < noOfEquations; i++)
        {
            k1[i] = evaluate(i, t + h / 2, tempVars);
        }

        for (i = 0; i < noOfEquations; i++)
        {
            tempVars[i] = vars[i] + k1[i] * h / 2;
        }

        for (i = 0; i < noOfEquations; i++)
        {
            k2[i] = evaluate(i, t + h / 2, tempVars);
        }

        for (i = 0; i < noOfEquations; i++)
        {
            tempVars[i] = vars[i] + k2[i] * h;
        }

        for (i = 0; i < noOfEquations; i++)
        {
            k3[i] = evaluate(i, t + h, tempVars);
        }

        for (i = 0; i < noOfEquations; i++)
        {
            vars[i] = vars[i] + (k0[i] + 2 * k1[i] + 2 * k2[i] + k3[i]) * h / 6;
        }
    }

	private int layer;
	
	private Matrix4x4 bendMatrix;

	private void Awake()
	{
        layer = gameObject.layer;

        // timeOffset is an integer from 0 to 99 and pulseSeed a float from 0 to 10; they shift
        // this object's spring timing and pulse phase.
        timeOffset = Random.Range(0, 100);

		pulseSeed = Random.value * 10.0f;
		
		Mesh mesh;

		// When the MeshFilter has no shared mesh, the mesh comes from the mesh pool instead.
		if(gameObject.GetComponent<MeshFilter>().sharedMesh == null)
		{
			mesh = MeshPoolHandler.LookMesh(gameObject.GetComponent<MeshPoolable>().mesh).mesh;
		}
		else
		{
			mesh = gameObject.GetComponent<MeshFilter>().sharedMesh;
		}

		transBottom = Matrix4x4.identity;
        // These two matrices use the mesh's lowest y with opposite signs, and OnWillRenderObject
        // wraps the bend between them.
        transBottom.SetRow(3, new Vector3(0.0f, -mesh.bounds.min.y, 0.0f));

		transBackBottom = Matrix4x4.identity;
		transBackBottom.SetRow(3, new Vector3(0.0f, mesh.bounds.min.y, 0.0f));
		
		mat = renderer.material;
		// The shader gets the inverse of the height: a mesh 5 units tall gives 0.2.
		mat.SetFloat("_oneOverTreeHeight", 1.0f / (mesh.bounds.max.y - mesh.bounds.min.y));
		
		materialNormalTree = gameObject.renderer.material;
		materialAlphaTreePrefab = (Material) ResourceHandler.Load("Prefabs/Environments/tree_alpha","mat");
		// The alpha material is cloned from a loaded prefab so this object can change its
		// _AlphaColor without changing the prefab.
		materialAlphaTree = Instantiate(materialAlphaTreePrefab) as Material;
		materialAlphaTree.SetFloat("_oneOverTreeHeight", 1.0f / (mesh.bounds.max.y - mesh.bounds.min.y));
		
		vars[0] = springLength;
        vars[1] = 0;

        // Integer Random.Range gives 0 or 1 here, staggering the first grass update.
        timer = Random.Range(0,2);
        cameraCenter = new Vector2(Screen.width/2, Screen.height/2-300);
        if (collider != null)
        {
            needAlpha = true;
        }

        vertices = mesh.vertices;
        vertexCount = mesh.vertexCount;

        // One axis slot per zone index, so zone indices must stay below
        // References.noAffectedWindZone.
        bendAxes = new Vector3[References.noAffectedWindZone];
        for (int i = 0; i < References.noAffectedWindZone; i++)
        {
            bendAxes[i] = new Vector3(0.0f, 0.0f, 0.0f);
        }

        distanceA = gameObject.transform.position;
	}

	private void OnDestroy()
	{
		// The material copies made in Awake go with the object.
		Destroy(materialNormalTree);
		Destroy(materialAlphaTree);
	}
	
	Vector3[] bendAxes;
	
	private Material materialAlphaTreePrefab;
	private Material materialAlphaTree;
	private Material materialNormalTree;
    private Vector2 cameraCenter;
	
	float timer;
	bool needAlpha;
    Vector3[] vertices;
    int vertexCount;
    public bool isAlpha;
    public Vector3 distanceA;
    public Vector3 distanceB = Vector3.zero;
    float alphaColor = 1.0f;

	private void OnWillRenderObject()
	{
		// Objects showing the hit material are left as they are.
		if (renderer.sharedMaterial == References.onHitMaterial)
		{
			return;
		}

        // grass will rely on there distance from player
        // for performance enhancement
        if (layer == References.grassLayer) 
        {
            // The timer drops by one per call and, once at or below 0, resets to (distance to
            // player - 4)/4. At 20 units it becomes 4, so three calls are skipped between updates;
            // within 8 units an update happens every one or two calls.
            timer--;
            if (timer <= 0.0f)
            {
                timer =
                    (Vector3.Distance(gameObject.transform.position, World.player.getPosition3D()) - 4f) / 4f;
            }
            else
            {
                return;
            }
        }
        if (renderer == null)
        {
            return;
        }
        if (!renderer.isVisible)
        {
            return;
        }
        Matrix4x4 bendMatrixTotal = Matrix4x4.identity;
        foreach (WindZoneAC windZone in WindManager.windZones)
        {
			// Only zones whose range is below their radius bend this object; disabled zones carry
			// a range of 9999.
			if (windZone.range < windZone.radius)
			{
				if (windZone.type == WindZoneAC.WindZoneType.DIRECTIONAL)
				{
                    bendAxes[windZone.windZoneIdx] = windZone.getBendAxis();
                    // attenuation of the power of wind
                    if (Time.time + timeOffset - lastModTimeD > 2f)
                    {
                        lastModTimeD = Time.time + timeOffset;
                        vars[1] -= Random.Range(0.0f, 0.01f);
                    }
                }
				else
				{
					Transform windZoneTransform = windZone.transform;

					// The point-zone axis is perpendicular to up and to the direction toward the
					// zone in this object's local space.
					Vector3 windZoneLocalPosition = transform.InverseTransformPoint(windZoneTransform.position);
                    Vector3 windZoneDirection = Vector3.Normalize(windZoneLocalPosition);
                    Vector3 windZoneBottomAxis = Vector3.Cross(windZoneDirection, Vector3.up);

                    // Once a second, a point zone adds -0.6/range to the spring velocity: at range
                    // 3 that is -0.2.
                    if (Time.time - lastModTime > 1f)
                    {
                        lastModTime = Time.time;
                        vars[1] += -0.6f / windZone.range;
                    }

                    bendAxes[windZone.windZoneIdx] = windZoneBottomAxis;
				}
				
				// The pulse shrinks with range and is ten times larger for point zones. A
				// directional zone has range 1, so its pulse is just the sine times
				// pulseMagnitude.
				float bendPulse = Mathf.Sin(pulseSeed + Time.time * windZone.pulseFrequency) * windZone.pulseMagnitude / windZone.range;
				
				if (windZone.type == WindZoneAC.WindZoneType.POINT)
				{
					bendPulse *= 10;
				}

                Vector3 bendAxisTmp = bendAxes[windZone.windZoneIdx];

                // The angle is in degrees: a bendAngle of 20, a pulse of 0.5 and a bendFactor of 1
                // give 20.5.
                Quaternion bendRotation = Quaternion.AngleAxis((bendAngle + bendPulse) * bendFactor, bendAxisTmp);

                bendMatrix = Matrix4x4.identity;
				bendMatrix.SetTRS(Vector3.zero, bendRotation, Vector3.one);
				
				// Each zone in range adds its rotation, so several zones stack.
				bendMatrixTotal *= bendMatrix;
			}
		}

        bendMatrixTotal = transBottom * bendMatrixTotal * transBackBottom; // translate back

        if(layer!=References.grassLayer)
        {
            // The spring advances one Runge-Kutta step per frame time; grass skips it.
            solve(Time.time, Time.deltaTime);

            leafAnimParams.x = leafAnimation?1.0f:0.0f;
            leafAnimParams.y = (float)(vars[0] - springLength);
            leafAnimParams.z = amplitude;

            if(isAlpha)
            {
                if(gameObject.renderer.material!=materialAlphaTree)
                {
                    gameObject.renderer.material = materialAlphaTree;
                    // The material is read back after assignment, so later comparisons use what
                    // the renderer actually holds.
                    materialAlphaTree = gameObject.renderer.material;
                    mat = materialAlphaTree;
                }
                // near distance will be clear (alphaColor will be 1.0)
                // and far distance will be blur - or alphaColor will be near to 0.0
                if (alphaColor > Mathf.Log(
                    Vector3.Distance(distanceA, distanceB)/1.5f, 8))
                {
                    // Alpha moves 0.03 per call toward log base 8 of distance/1.5 and settles
                    // within 0.03 below it: a distance of 12 gives a target of 1, and 3 gives
                    // about 0.33.
                    alphaColor-= 0.03f;
                }
                if (alphaColor < Mathf.Log(
                    Vector3.Distance(distanceA, distanceB) / 1.5f, 8) - 0.03f)
                {
                    alphaColor += 0.03f;
                }
                mat.SetFloat("_AlphaColor", alphaColor);
            }
            else
            {
                if (gameObject.renderer.sharedMaterial != materialNormalTree)
                {
                    // Objects without isAlpha switch back to the normal material through
                    // sharedMaterial.
                    gameObject.renderer.sharedMaterial = materialNormalTree;
                    mat = materialNormalTree;
                }
            }

            mat.SetVector("_leafAnimation", leafAnimParams);

        }

		// Grass sets only this bend matrix.
		mat.SetMatrix("_bendMatrix", bendMatrixTotal);

		// frequency decays on each call: a damping of 0.5 and a frame time of 0.02 scale it by
		// 0.99, taking 40 to 39.6.
		frequency = frequency * (1.0f - dampingFactor * Time.deltaTime);
	}

	public float dampingFactor = (0.5f);
	public float frequency = 40;
	public float amplitude = 0.05f;
	
}
