/*
 * Lays out a rectangular tile pattern from child quads: a centre piece of size w by h, an overlay
 * of the same size, four corner pieces and four edge strips around it. It then sets their
 * textures, tiling and shaders. Initialize must run first, since it looks up the children by name
 * before anything reads them. It also applies the sizes, the textures and any stored overlay
 * texture and colour from RejectController. Update then watches the size, the angle, the three
 * textures and the shared DaZhuanBoDaXian flag, and reruns the layout, texturing or overlay steps
 * whenever one of them no longer matches.
 */
using UnityEngine;

public class PinhuaChildPosition : MonoBehaviour {

		public Transform leftup;//左上
		public Transform rightup;//右上
		public Transform leftbottom;//左下
		public Transform rightbottom;//右下
		public Transform centen;//中心
		public Transform centenup;//中心上
		public Transform centenbottom;//中心下
		public Transform centenleft;//中心左
		public Transform centenright;//中心右
		public Transform centenzf;//中心专

		/// <summary>
		/// w and h are the centre's local x and z size; Update redoes the layout whenever the
		/// centre's scale no longer matches them.
		/// </summary>
		public float w;//宽
		public float h;//高
		public Texture2D Zhuanjiao;//转角Texture
		public Texture2D Bodaxian;//波打线Texture
		public Texture2D Huapian;//花片Texture
		/// <summary>
		/// Holds the last seen value of the DaZhuanBoDaXian flag. It starts false, so the first
		/// Update redoes the layout only if the flag is already on.
		/// </summary>
		bool IsDaZhuanCut = false;//大转角波打线样式
		/// <summary>
		/// Rotation value passed to the centre and overlay shaders as _Thta.
		/// </summary>
		public float Angle;
		/// <summary>
		/// Overlay texture and colour indices that Initialize restores through RejectController.
		/// SetZhuanFeng updates them from the current selection, and Unity does not serialize them.
		/// </summary>
		[System.NonSerialized]
		public int ZFIndex;
		[System.NonSerialized]
		public int ZFColorIndex;

		/// <summary>
		/// The children must be named exactly as searched and each must have a MeshRenderer. w, h
		/// and the three textures must be set before this call.
		/// </summary>
		public void Initialize ()　{
				leftup = this.transform.FindChild ("leftup");
				rightup = this.transform.FindChild ("rightup");
				leftbottom = this.transform.FindChild ("leftbottom");
				rightbottom = this.transform.FindChild ("rightbottom");
				centen = this.transform.FindChild ("centen");
				centenup = this.transform.FindChild ("centenup");
				centenbottom = this.transform.FindChild ("centenbottom");
				centenleft = this.transform.FindChild ("centenleft");
				centenright = this.transform.FindChild ("centenright");
				centenzf = this.transform.FindChild ("centenzf");
				//添加数据
				centen.localScale = new Vector3 (w, 0.01f, h); 
				CalculationOfposition ();
				SetTexture ();
				// The overlay and the centre get fixed shaders; every other child gets its own
				// shader looked up again by name.
				for (int i = 0; i < this.transform.childCount; i++) {
						if (this.transform.GetChild (i).name == "centenzf") {
								this.transform.GetChild (i).GetComponent<MeshRenderer> ().material.shader = Shader.Find ("MyShader/PHZhuanFeng");
						} else if (this.transform.GetChild (i).name == "centen") {
								this.transform.GetChild (i).GetComponent<MeshRenderer> ().material.shader = Shader.Find ("MyShader/PHHouse");
						} else {
								this.transform.GetChild (i).GetComponent<MeshRenderer> ().material.shader = Shader.Find (this.transform.GetChild (i).GetComponent<MeshRenderer> ().material.shader.name);
						}
				}

				// A null texture or Color.clear means nothing is stored for that index, so the
				// overlay keeps its current texture or colour.
				if (RejectController.Init.GetZhuanFengByIndex (ZFIndex) != null) {
						Debug.Log (ZFIndex);
						centenzf.GetComponent<Renderer> ().material.mainTexture = RejectController.Init.GetZhuanFengByIndex (ZFIndex);
				}

				if (RejectController.Init.GetZhuanFengColorByIndex (ZFColorIndex) != Color.clear) {
						Debug.Log (ZFColorIndex);
						centenzf.GetComponent<Renderer> ().material.color = RejectController.Init.GetZhuanFengColorByIndex (ZFColorIndex);
				}
		}

		/// <summary>
		/// Works out positions and texture tiling. MainTextureX and MainTextureY are reused in
		/// turn, so the second strip of each pair takes the values just computed for the first.
		/// </summary>
		void CalculationOfposition (){
				centen.localScale = new Vector3 (w, 0.01f, h); 
				float MainTextureX;
				float MainTextureY;
				// With the flag on, corner textures repeat so that 150 pixels span one unit at
				// PinhuaScale; for example, a 300-pixel corner texture at scale 1 gives 0.5. With
				// the flag off, the texture is drawn once.
				if (PinhuaController.UserController.DaZhuanBoDaXian) {
						MainTextureX = 150f / Zhuanjiao.width * GlobeClass.PinhuaScale ();
						MainTextureY = 150f / Zhuanjiao.height * GlobeClass.PinhuaScale ();
				} else {
						MainTextureX = 1f;
						MainTextureY = 1f;
				}
		
				leftup.GetComponent<Renderer> ().material.mainTextureScale = new Vector2 (MainTextureX, MainTextureY);
				// Each corner sits half its own size plus half the centre's size from the middle,
				// so it meets the centre's corner. For example, centre width 2 and corner width
				// 0.3 give x = -(0.3 + 2) / 2 = -1.15, which puts the corner's inner edge at -1.0.
				leftup.localPosition = new Vector3 (-(leftup.localScale.x + centen.localScale.x) / 2, 0, (leftup.localScale.z + centen.localScale.z) / 2);	
				rightup.GetComponent<Renderer> ().material.mainTextureScale = new Vector2 (MainTextureX, MainTextureY);
				rightup.localPosition = new Vector3 ((rightup.localScale.x + centen.localScale.x) / 2, 0, (rightup.localScale.z + centen.localScale.z) / 2);
				leftbottom.GetComponent<Renderer> ().material.mainTextureScale = new Vector2 (MainTextureX, MainTextureY);
				leftbottom.localPosition = new Vector3 (-(leftbottom.localScale.x + centen.localScale.x) / 2, 0, -(leftbottom.localScale.z + centen.localScale.z) / 2); 
				rightbottom.GetComponent<Renderer> ().material.mainTextureScale = new Vector2 (MainTextureX, MainTextureY);
				rightbottom.localPosition = new Vector3 ((rightbottom.localScale.x + centen.localScale.x) / 2, 0, -(rightbottom.localScale.z + centen.localScale.z) / 2); 
				//转角赋值结束

				centen.localPosition = new Vector3 (0, 0, 0); 
				// Default textures repeat once per 0.8 units. Others repeat once per (pixel size /
				// 1000) units, adjusted by PinhuaScale; for example, width 2 with a 500-pixel
				// texture at scale 1 tiles 4 times.
				if (Huapian.name.Contains ("Default")) {
						MainTextureX = centen.localScale.x / 0.8f;
						MainTextureY = centen.localScale.z / 0.8f;	
				} else {
						MainTextureX = centen.localScale.x * 1000f / Huapian.width * GlobeClass.PinhuaScale ();
						MainTextureY = centen.localScale.z * 1000f / Huapian.height * GlobeClass.PinhuaScale ();	
				}
				centen.GetComponent<Renderer> ().material.mainTextureScale = new Vector2 (MainTextureX, MainTextureY);

				centen.GetComponent<MeshRenderer> ().material.SetFloat ("_Thta", Angle);
				// The overlay copies the centre's tiling, angle and size so the two line up.
				centenzf.GetComponent<Renderer> ().material.mainTextureScale = new Vector2 (MainTextureX, MainTextureY);
				centenzf.GetComponent<MeshRenderer> ().material.SetFloat ("_Thta", Angle);
				centenzf.localScale = centen.localScale;
				//主片赋值结束

				centenup.localPosition = new Vector3 (0, 0, (centenup.localScale.z + centen.localScale.z) / 2);
				centenup.localScale = new Vector3 (centen.localScale.x, centenup.localScale.y, centenup.localScale.z);	
				// Along its length, the strip tiles by the same rule as the centre; across its
				// width, the flag chooses between the 150-pixel rule and a single repeat.
				if (PinhuaController.UserController.DaZhuanBoDaXian) {
						if (Bodaxian.name.Contains ("Default")) {
								MainTextureX = centenup.localScale.x / 0.8f;
								MainTextureY = 150f / Bodaxian.height * GlobeClass.PinhuaScale ();
						} else {
								MainTextureX = centenup.localScale.x * 1000f / Bodaxian.width * GlobeClass.PinhuaScale ();	
								MainTextureY = 150f / Bodaxian.height * GlobeClass.PinhuaScale ();
						}
				} else {
						if (Bodaxian.name.Contains ("Default")) {
								MainTextureX = centenup.localScale.x / 0.8f;
								MainTextureY = 1;	
						} else {
								MainTextureX = centenup.localScale.x * 1000f / Bodaxian.width * GlobeClass.PinhuaScale ();
								MainTextureY = 1;	
						}
				}
				centenup.GetComponent<Renderer> ().material.mainTextureScale = new Vector2 (MainTextureX, MainTextureY);


				centenbottom.localPosition = new Vector3 (0, 0, -(centenbottom.localScale.z + centen.localScale.z) / 2);
				centenbottom.localScale = new Vector3 (centen.localScale.x, centenbottom.localScale.y, centenbottom.localScale.z);		
				// Nothing is recomputed here: the bottom strip reuses the values just computed for
				// the top strip, which has the same length.
				centenbottom.GetComponent<Renderer> ().material.mainTextureScale = new Vector2 (MainTextureX, MainTextureY);

				// The offset adds the strip's z size to the centre's width, the same
				// half-plus-half rule the corners use.
				centenleft.localPosition = new Vector3 (-(centenleft.localScale.z + centen.localScale.x) / 2, 0, 0);
				// Side strips run along z (turned a quarter turn), so their x scale takes the centre's depth.
				centenleft.localScale = new Vector3 (centen.localScale.z, centenleft.localScale.y, centenleft.localScale.z);		
				if (PinhuaController.UserController.DaZhuanBoDaXian) {
						if (Bodaxian.name.Contains ("Default")) {
								MainTextureX = centenleft.localScale.x / 0.8f;
								MainTextureY = 150f / Bodaxian.height * GlobeClass.PinhuaScale ();
						} else {
								MainTextureX = centenleft.localScale.x * 1000f / Bodaxian.width * GlobeClass.PinhuaScale ();	
								MainTextureY = 150f / Bodaxian.height * GlobeClass.PinhuaScale ();
						}
				} else {
						if (Bodaxian.name.Contains ("Default")) {
								MainTextureX = centenleft.localScale.x / 0.8f;
								MainTextureY = 1;	
						} else {
								MainTextureX = centenleft.localScale.x * 1000f / Bodaxian.width * GlobeClass.PinhuaScale ();
								MainTextureY = 1;	
						}
				}
				centenleft.GetComponent<Renderer> ().material.mainTextureScale = new Vector2 (MainTextureX, MainTextureY);

				centenright.localPosition = new Vector3 ((centenright.localScale.z + centen.localScale.x) / 2, 0, 0);
				centenright.localScale = new Vector3 (centen.localScale.z, centenright.localScale.y, centenright.localScale.z);		
				// Like the bottom strip, the right strip reuses the tiling just computed for the
				// left strip.
				centenright.GetComponent<Renderer> ().material.mainTextureScale = new Vector2 (MainTextureX, MainTextureY);

		
				// The collider size is the centre's size plus one corner's size on x and z, with
				// the same 0.01 thickness.
				this.GetComponent<BoxCollider> ().size = new Vector3 (centen.localScale.x + leftup.localScale.x, 0.01f, centen.localScale.z + leftup.localScale.z);
		}

		/// <summary>
		/// Gives the corner texture to the four corners, the edge texture to the four strips and
		/// the pattern texture to the centre. Update compares against these assignments to notice
		/// changes.
		/// </summary>
		void SetTexture(){
				//免得计算缩放时出错
				Bodaxian.wrapMode = TextureWrapMode.Repeat; 
				Huapian.wrapMode = TextureWrapMode.Repeat; 

				leftup.GetComponent<Renderer> ().material.mainTexture = Zhuanjiao;
				rightup.GetComponent<Renderer> ().material.mainTexture = Zhuanjiao;
				leftbottom.GetComponent<Renderer> ().material.mainTexture = Zhuanjiao;
				rightbottom.GetComponent<Renderer> ().material.mainTexture = Zhuanjiao;

				centenup.GetComponent<Renderer> ().material.mainTexture = Bodaxian;
				centenbottom.GetComponent<Renderer> ().material.mainTexture = Bodaxian;
				centenleft.GetComponent<Renderer> ().material.mainTexture = Bodaxian;
				centenright.GetComponent<Renderer> ().material.mainTexture = Bodaxian;

				centen.GetComponent<Renderer> ().material.mainTexture = Huapian;
				
		}

		/// <summary>
		/// Copies the current overlay selection from RejectController and records its indices,
		/// treating null and Color.clear as nothing selected.
		/// </summary>
		void SetZhuanFeng(){
				if (RejectController.Init.GetSelectZhuanFeng() != null) {
						centenzf.GetComponent<Renderer> ().material.mainTexture = RejectController.Init.GetSelectZhuanFeng ();
						ZFIndex = RejectController.Init.ZhuanfengIndex;
				}
				if (RejectController.Init.GetSelectZhuanFengColor() != Color.clear) {
						centenzf.GetComponent<Renderer> ().material.color = RejectController.Init.GetSelectZhuanFengColor ();
						ZFColorIndex = RejectController.Init.ZhuanfengColorIndex;
				}
		}

		// Update is called once per frame
		void Update () {
				// CalculationOfposition sets the centre's scale to (w, 0.01, h) and _Thta to
				// Angle, so this test stops firing after one run.
				if (centen.transform.localScale.x != w || centen.transform.localScale.z != h|| centen.GetComponent<MeshRenderer> ().material.GetFloat ("_Thta")!=Angle) {
						CalculationOfposition ();
				}

				// A new pattern texture also refreshes the overlay from the current selection,
				// before the textures and layout are redone.
				if (centen.GetComponent<MeshRenderer> ().material.mainTexture != Huapian) {
						SetZhuanFeng ();
						SetTexture ();
						CalculationOfposition ();
				}
				if (leftup.GetComponent<Renderer> ().material.mainTexture != Zhuanjiao || centenup.GetComponent<Renderer> ().material.mainTexture != Bodaxian) {
						SetTexture ();
						CalculationOfposition ();
				}
				// A change of the shared flag only changes tiling, so the layout alone is redone.
				if (PinhuaController.UserController.DaZhuanBoDaXian != IsDaZhuanCut) {
						IsDaZhuanCut = PinhuaController.UserController.DaZhuanBoDaXian;
						CalculationOfposition ();
				}
		}
}
