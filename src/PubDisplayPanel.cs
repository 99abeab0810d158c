/*
 * Keeps a renderer hidden until its named pub material has a texture, then places that material in
 * slot materialIndex. If the material is ready at Start it is applied immediately; otherwise the
 * panel subscribes and removes itself after the first notification or when destroyed.
 */
using UnityEngine;

public class PubDisplayPanel : MonoBehaviour {
	public int materialIndex;
	public string pubMaterialName;
	public void PubMaterialIsReady(PubMaterialsManager.PUBMATERIAL pubMaterial) {
		// The edited array must be assigned back to renderer.materials for the change to take
		// effect; materialIndex must be inside its bounds.
		Material[] materials = renderer.materials;
		materials[materialIndex] = pubMaterial.material;
		renderer.materials = materials;
		renderer.enabled = true;
		pubMaterial.onPubMaterialIsReady -= PubMaterialIsReady;
	}
	void OnDestroy() {
		PubMaterialsManager.PUBMATERIAL pubMaterial = PubMaterialsManager.manager.GetPubMaterial(pubMaterialName);
		if(pubMaterial != null) {
			pubMaterial.onPubMaterialIsReady -= PubMaterialIsReady;
		}
	}
	void Start () {
		renderer.enabled = false;
		Debug.Log ("PubDisplayPanel - Start : "+name);
		PubMaterialsManager.PUBMATERIAL pubMaterial = PubMaterialsManager.manager.GetPubMaterial (pubMaterialName);
		Debug.Log ("PubDisplayPanel - Start : pubMaterial = "+pubMaterial);
		// An unregistered name leaves the panel hidden for good.
		if (pubMaterial != null) {
			if (pubMaterial.isOK) {
				Material[] materials = renderer.materials;
				materials [materialIndex] = pubMaterial.material;
				renderer.materials = materials;
				renderer.enabled = true;
			} else {
				pubMaterial.onPubMaterialIsReady += PubMaterialIsReady;
			}
		}
	}
}
