using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FieldOfView : MonoBehaviour
{
	public float maxViewRadius;
	[HideInInspector]
	public float viewRadius;

	[Range(0,361)]
	public float viewAngle;
	public LayerMask targetMask;
	public LayerMask obstacleMask;
	public float meshResolution;
	public MeshFilter viewMeshFilter;
	Mesh viewMesh;
	public int edgeResolveIterations;
	public float edgeDistanceThreshold;
	public GameObject player;

	public float maskCutawayDistance = .1f;

	// The targets which have entered the player's field of view (only the ones visible are supposed to draw)
	[HideInInspector]
	public List<Transform> visibleTargets = new List<Transform>();

	private bool drawing = false; // whether or not we should draw the field of view
	private Vector3 drawLocation; // the position from which to draw the field of view MeshFilter
	public float radarSpeed = 2.0f; // sonar activation speed

	/* Reset the player to have a greater view radius */
	public void Reset(float givenRad)
	{
		// Start runs again, replacing the view mesh and the target coroutine; the old ones go first.
		maxViewRadius = givenRad;
		StopCoroutine("FindTargetsWithDelay");
		Destroy(viewMesh);
		Start();
	}

	void Start()
	{
		viewRadius = 0;
		viewMesh = new Mesh();
		viewMesh.name = "View Mesh";
		viewMeshFilter.mesh = viewMesh;

		// Target detection runs every 0.2 seconds, not every frame.
		StartCoroutine("FindTargetsWithDelay", .2f);
	}


	void LateUpdate()
	{
		// if the seek button has been pressed
		if(drawing)
		{
			// The radius grows radarSpeed units per second. At speed 2 a max of 20 takes 10
			// seconds, then the pulse stops.
			if(viewRadius < maxViewRadius)
			{
				viewRadius += (Time.deltaTime * radarSpeed); // increment the radius to the viewing radius if we pressed the button
			}
			else
			{
				viewRadius = 0;
				StopDrawFieldView();
			}

		}
		else // allow for the OverrideCurrentRadius option to override our viewRadius
		{
			// While not drawing, the radius stays 0 and the mesh collapses to the origin.
			viewRadius = 0;
		}

		drawLocation = transform.position;

		DrawFieldView(); // draw the field of view
	}

	// Draw the circular mask at the start of seeking
	public void StartDrawFieldView(float radius, bool overrideCurrentRadius = false, float angle = 361.0f, bool overrideCurrentViewAngle = false)
	{
		// Override sets the current radius directly. Otherwise the pulse restarts from 0 and grows
		// toward radius.
		if(overrideCurrentRadius)
		{
			viewRadius = radius;
		}
		else
		{
			viewRadius = 0;
			maxViewRadius = radius;
		}

		if(overrideCurrentViewAngle)
		{
			viewAngle = angle;
		}
		drawing = true;
	}

	/* Stop drawing the FieldOfView on our SeekObject */
	public void StopDrawFieldView()
	{
		viewRadius = 0;
		drawing = false;
	}

	/* Draw the FieldOfView on an object given its xy Position and circle radius*/
	public void DrawFieldView()
	{
		// Ray count is angle times resolution. 80 degrees at 0.5 gives 40 steps, 2 degrees apart.
		int stepCount = Mathf.RoundToInt(viewAngle * meshResolution);
		float stepAngleSize = viewAngle / stepCount;
		List<Vector3> viewPoints = new List<Vector3>();
		ViewCastInfo oldViewCast = new ViewCastInfo();
		for (int i = 0; i <= stepCount; i++)
		{
			// World-space angles sweep from facing minus half the view angle to facing plus half.
			float angle = transform.eulerAngles.y - viewAngle / 2 + stepAngleSize * i;
			ViewCastInfo newViewCast = ViewCast(angle);

			if (i > 0)
			{
				bool edgeDistanceThresholdExceeded = Mathf.Abs(oldViewCast.dst - newViewCast.dst) > edgeDistanceThreshold;
				// A switch between hit and miss, or a jump in distance above the threshold, marks
				// an edge to refine.
				if (oldViewCast.hit != newViewCast.hit || (oldViewCast.hit && newViewCast.hit && edgeDistanceThresholdExceeded))
				{
					EdgeInfo edge = FindEdge(oldViewCast, newViewCast);
					// A zero point means that side of the bisection never moved, so it adds no
					// vertex.
					if (edge.pointA != Vector3.zero)
					{
						viewPoints.Add(edge.pointA);
					}
					if (edge.pointB != Vector3.zero)
					{
						viewPoints.Add(edge.pointB);
					}
				}
			}

			viewPoints.Add(newViewCast.point);
			oldViewCast = newViewCast;
		}

		// The extra vertex is the fan origin, so the mesh has vertexCount minus 2 triangles all
		// sharing vertex 0.
		int vertexCount = viewPoints.Count + 1;
		Vector3[] vertices = new Vector3[vertexCount];
		int[] triangles = new int[(vertexCount - 2) * 3];

		vertices[0] = Vector3.zero; // x = right, y = up, z = forward
		for (int i = 0; i < vertexCount - 1; i++) // for each mesh point
		{
			// Points are stored in local space so the mesh follows the transform, and each is
			// pushed forward by maskCutawayDistance.
			vertices[i + 1] = transform.InverseTransformPoint(viewPoints[i]) + Vector3.forward * maskCutawayDistance; // shift our radar mask (circle)

			if(i < (vertexCount - 2))
			{
				triangles[i * 3] = 0;
				triangles[i * 3 + 1] = i + 1;
				triangles[i * 3 + 2] = i + 2;
			}
		}

		// Clearing first keeps the old triangle indices from pointing past a shorter new vertex
		// array.
		viewMesh.Clear();

		viewMesh.vertices = vertices;
		viewMesh.triangles = triangles;
		viewMesh.RecalculateNormals();
	}


	// find the edge of the mask circle for our field of view
	EdgeInfo FindEdge(ViewCastInfo minViewCast, ViewCastInfo maxViewCast)
	{
		// This bisects between the two angles. Each iteration halves the gap, so 2 degrees over 4
		// iterations narrows to 0.125.
		float minAngle = minViewCast.angle;
		float maxAngle = maxViewCast.angle;
		Vector3 minPoint = Vector3.zero;
		Vector3 maxPoint = Vector3.zero;

		for (int i = 0; i < edgeResolveIterations; i++)
		{
			float angle = (minAngle + maxAngle) / 2;
			ViewCastInfo newViewCast = ViewCast(angle);

			bool edgeDistanceThresholdExceeded = Mathf.Abs(minViewCast.dst - newViewCast.dst) > edgeDistanceThreshold;
			if (newViewCast.hit == minViewCast.hit && !edgeDistanceThresholdExceeded)
			{
				minAngle = angle;
				minPoint = newViewCast.point;
			}
			else
			{
				maxAngle = angle;
				maxPoint = newViewCast.point;
			}
		}

		return new EdgeInfo(minPoint, maxPoint);
	}

	// Update every .2 seconds to see what is in our field of view
	void FindVisibleTargets()
	{
		visibleTargets.Clear();
		// Targets count only inside the current pulse radius, within half the view angle, and with
		// no obstacle on the line to them.
		Collider[] targetsInViewRadius = Physics.OverlapSphere(drawLocation, viewRadius, targetMask);

		for (int i = 0; i < targetsInViewRadius.Length; i++) // number of things in our view radius
		{
			/* Determine whether or not to draw the player pieces (circle and target) based on whether the player is in the FieldOfView and not blocked by an obstructed objects*/
			Transform target = targetsInViewRadius[i].transform;
			Vector3 dirToTarget = (target.position - drawLocation).normalized;
			if (Vector3.Angle(transform.forward, dirToTarget) < viewAngle / 2)
			{
				float distToTarget = Vector3.Distance(drawLocation, target.position);

				// draw the field of view on this target
				if(!Physics.Raycast(drawLocation, dirToTarget, distToTarget, obstacleMask))
				{
					visibleTargets.Add(target);
				}
			}
		}
	}

	// Recalculate the view cast (this number crunching figures out where our field of view circle and mask should go)
	ViewCastInfo ViewCast(float globalAngle)
	{
		Vector3 dir = DirFromAngle(globalAngle, true);
		RaycastHit hit;

		// A ray stops at the first obstacle within viewRadius. A miss ends at the full radius.
		if (Physics.Raycast(drawLocation, dir, out hit, viewRadius, obstacleMask))
		{
			return new ViewCastInfo(true, hit.point, hit.distance, globalAngle);
		}
		else
		{
			return new ViewCastInfo(false, drawLocation + dir * viewRadius, viewRadius, globalAngle);
		}
	}

	// an info structure passed while molding our field of view
	public struct ViewCastInfo
	{
		public bool hit;
		public Vector3 point;
		public float dst;
		public float angle;

		public ViewCastInfo(bool hit, Vector3 point, float dst, float angle)
		{
			this.hit = hit;
			this.point = point;
			this.dst = dst;
			this.angle = angle;
		}
	}

	// an info structure passed while creating the edges of our field of view
	public struct EdgeInfo
	{
		public Vector3 pointA;
		public Vector3 pointB;

		public EdgeInfo(Vector3 pointA, Vector3 pointB)
		{
			this.pointA = pointA;
			this.pointB = pointB;
		}
	}

	// run the FindVisibleTargets method every delay seconds
	IEnumerator FindTargetsWithDelay(float delay)
	{
		while (true)
		{
			yield return new WaitForSeconds(delay);
			FindVisibleTargets(); // find out what objects are within our field of view
		}
	}

	// calculate the direction we should be facing given our angle (and if it is a global angle or not)
	public Vector3 DirFromAngle(float angleInDeg, bool angleIsGlobal) {
		if (!angleIsGlobal)
		{
			angleInDeg += transform.eulerAngles.y;
		}

		// Angles run clockwise from +z. 0 degrees gives (0,0,1) and 90 gives (1,0,0).
		return new Vector3(Mathf.Sin(angleInDeg * Mathf.Deg2Rad), 0, Mathf.Cos(angleInDeg * Mathf.Deg2Rad));
	}
}
