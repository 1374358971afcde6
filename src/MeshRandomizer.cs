using UnityEngine;
/*
	Given an array of Unity Meshes (Assets > Models) the script will apply a random mesh
	from the array to the gameObject's MeshFilter at the start of the program.
 */
public class MeshRandomizer : MonoBehaviour
{
	public Mesh[] m_Meshes;

	MeshFilter m_Filter;

	void Awake()
	{
		m_Filter = gameObject.GetComponent<MeshFilter>();
	}

	/// <summary>
	/// Int Random.Range excludes its max, so every mesh is equally likely. An empty m_Meshes array
	/// throws.
	/// </summary>
	void Start()
	{
		//Set the mesh of the MeshFilter attached to the GameObject
		m_Filter.mesh = m_Meshes[Random.Range(0, m_Meshes.Length)];
	}

	void Update()
	{

	}
}
