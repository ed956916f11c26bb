/*
 * Scales a round piece to a given diameter and keeps its textures at a fixed physical tile size.
 * Setting Diameter resizes the object and retiles each Unlit/Texture material that has a texture.
 * ChangeTexture swaps one material's texture and retiles it from the current Diameter.
 */
using UnityEngine;

public class PinhuaMonomer : MonoBehaviour {
		private float _diameter=1;

	
		public float Diameter {
				get {
						return _diameter;
				}
				set {
						_diameter = value;
						gameObject.transform.localScale = new Vector3 (_diameter, _diameter, 0.01f);
						Mesh mesh = this.GetComponent<MeshFilter> ().mesh;
						for (int i = 0; i < this.GetComponent<MeshRenderer> ().materials.Length; i++) {
								if (this.GetComponent<MeshRenderer> ().materials [i].shader.name == "Unlit/Texture" && this.GetComponent<MeshRenderer> ().materials [i].mainTexture != null) {
										// Tiling is diameter times mesh width times 1000, divided
										// by the texture's pixel size. For example, diameter 0.6,
										// mesh width 1 and a 600-pixel texture give 1 repeat.
										this.GetComponent<MeshRenderer> ().materials [i].mainTextureScale = new Vector2 (value * mesh.bounds.size.x * 1000f / this.GetComponent<MeshRenderer> ().materials [i].mainTexture.width, value * mesh.bounds.size.x * 1000f / this.GetComponent<MeshRenderer> ().materials [i].mainTexture.height);		
								}
						}
				}
		}

		void Start () {
				for (int i = 0; i < this.GetComponent<MeshRenderer> ().materials.Length; i++) {
						this.GetComponent<MeshRenderer> ().materials [i].shader = Shader.Find (this.GetComponent<MeshRenderer> ().materials [i].shader.name);
				}
				gameObject.transform.localScale = new Vector3 (_diameter, _diameter, 0.01f);
		}

		/// <summary>
		/// index must be a valid material slot and Tex must be non-null, since its width and height
		/// divide the scale.
		/// </summary>
		public void ChangeTexture(int index,Texture2D Tex){
				Mesh mesh = this.GetComponent<MeshFilter> ().mesh;
				this.GetComponent<MeshRenderer> ().materials [index].mainTexture = Tex;
				this.GetComponent<MeshRenderer> ().materials [index].mainTextureScale = new Vector2 (Diameter * mesh.bounds.size.x * 1000f / this.GetComponent<MeshRenderer> ().materials [index].mainTexture.width, Diameter * mesh.bounds.size.y * 1000f / this.GetComponent<MeshRenderer> ().materials [index].mainTexture.height);		
		}


}
