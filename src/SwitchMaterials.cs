/*
 * Sets every material slot on this object's and its children's mesh renderers to Mat, at Start
 * when OnStartup is set or whenever ChangeMat is called.
 */
using UnityEngine;

public class SwitchMaterials : MonoBehaviour
{
	public bool OnStartup;
	public Material Mat;
	
	MeshRenderer[] ObjMR;
	Material[] intMaterials;
	

	void Start()
	{
		if (OnStartup)
		{
			this.ChangeMat();
		}
	}


	public void ChangeMat()
	{
		print("changing materials on " + gameObject.name);
		
		this.ObjMR = this.GetComponentsInChildren<MeshRenderer>();

		foreach (MeshRenderer Child in this.ObjMR)
		{
			// Sized to the renderer's slot count so each submesh still gets Mat.
			this.intMaterials = new Material[Child.materials.Length];
			for (int i = 0; i < this.intMaterials.Length; i++)
			{
				this.intMaterials[i] = this.Mat;
			}
			Child.materials = this.intMaterials;
		}
	}
}
