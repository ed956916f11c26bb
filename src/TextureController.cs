/*
 * Lets the user pick a tile texture and apply it to scene surfaces hit by mouse raycasts, and move
 * or rotate textures and placed objects by dragging. SetSelectTexture stores the chosen texture
 * and its pixel size. For the "public" product type it also resizes the convention camera's render
 * texture and asks ConventionController and IrregularController to rebuild. Update turns clicks,
 * holds and releases into repaints, texture offset and angle edits, object moves or prefab spawns,
 * and SetNewTex works out tiling from the scene UV sizes and the texture size. Each applied paving
 * stores a snapshot from RecordModePaving before and after the change in ProZhuan and NextZhuan,
 * which UndoModePaving and ReductionModePaving write back. A per-object key string in
 * PavingProperties skips repainting when the same texture and tiling are already on that object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Chooses where SetNewTex takes its texture in the "public" product type: ConventionController for
/// Conventional, IrregularController for Irregular.
/// </summary>
public enum PavingMethod { Conventional, Irregular };
/// <summary>
/// Look makes clicks on the House layer edit offset or angle, or repaint the surface; Creat makes
/// clicks spawn a product prefab on the surface.
/// </summary>
public enum ProductModel { Save = 2, Creat = 1, Look = 0 };
/// <summary>
/// The static UserTexture field holds the instance set in Awake, so other classes reach it without
/// a scene lookup.
/// </summary>
public class TextureController : MonoBehaviour {

    /// <summary>
    /// 铺贴方式 常规 异形
    /// </summary>
    public PavingMethod PavingType;
    /// <summary>
    /// 选中的纹理贴图
    /// </summary>
    public Texture2D SelectTexture;
    /// <summary>
    /// Copied onto the selected texture's name in SetSelectTexture, so it becomes part of the
    /// paving keys built in SetNewTex; its first '@'-separated segment also decides the Irregular
    /// branch there.
    /// </summary>
    public string SelectTextureName = string.Empty;
    /// <summary>
    /// Pixel size passed to SetSelectTexture; SetNewTex divides the scene UV sizes by it to get
    /// tiling, for example for the brick joint texture.
    /// </summary>
    public int width;
    public int height;
    /// <summary>
    /// Shared by every raycast in Update; hit is read in the same frame in which it is filled.
    /// </summary>
    private Ray ray;
    private RaycastHit hit;
    /// <summary>
    /// Assigned in Awake; if several instances wake, the last one to do so is the one other classes
    /// see.
    /// </summary>
    public static TextureController UserTexture;
    /// <summary>
    /// 移动
    /// </summary>
    [System.NonSerialized]
    public bool IsMove;
    /// <summary>
    /// 旋转
    /// </summary>
    [System.NonSerialized]
    public bool IsRotate;

    /// <summary>
    /// Multiplies mouse movement when dragging the offset of a surface that is not tagged floor.
    /// </summary>
    public float speed = 2.0f;
    /// <summary>
    /// 地面拉伸
    /// </summary>
    private bool FloorRatain;

    /// <summary>
    /// 是否翻转
    /// </summary>
    private bool IsFuX;
    private bool IsFuY;
    private float JiaoDU;
    /// <summary>
    /// Sums up the offset of a non-floor surface drag over its hold frames, then goes back to zero
    /// on mouse release so the next drag starts from the captured offset.
    /// </summary>
    private float offsetX;
    private float offsetY;
    private string TexName;
    /// <summary>
    /// Maps an object name to the ConventionController width and height scale last applied to it;
    /// the first paving adds the entry and later ones overwrite it.
    /// </summary>
    public Hashtable ZFScaleList = new Hashtable();
    Vector2 offset;//负责计算位移
    /// <summary>
    /// Maps an object name to the key string of the paving it currently has; an empty string means
    /// nothing has been applied through SetNewTex yet.
    /// </summary>
    Dictionary<string, string> PavingProperties = new Dictionary<string, string>();

    /// <summary>
    /// 样品模式
    /// </summary>
    public ProductModel PM;
    /// <summary>
    /// Convention width and height scale of the latest Conventional paving, stored into
    /// ZFScaleList.
    /// </summary>
    private Vector2 TempScale;
    /// <summary>
    /// 使用之前的数据
    /// </summary>
    public object ProZhuan;
    /// <summary>
    /// 之后的数据
    /// </summary>
    public object NextZhuan;
    /// <summary>
    /// 保存当前添加的贴图控件的标识
    /// </summary>
    [System.NonSerialized]
    public int Index = 0;//保存当前添加的贴图控件的标识
    /// <summary>
    /// Offset of the main texture when the drag started; each hold frame adds the full delta to
    /// this value rather than to the current offset, so deltas do not pile up frame after frame.
    /// </summary>
    private Vector2 oldMainTextureOffset;

    /// <summary>
    /// World position of a Pinhua-layer object at the moment it was clicked in move mode; the drag
    /// adds the pointer's displacement to it.
    /// </summary>
    private Vector3 MoveGOPosition;
    /// <summary>
    /// Shared by click, hold, release and EndProductDrag: the object being moved, or the object
    /// highlighted green during a product drag.
    /// </summary>
    private GameObject MoveGO;//编辑时选择的物体
    private static Dictionary<string, int> jc;
    /// <summary>
    /// Vector3.zero serves as the "no anchor yet" marker: the first hold frame of a drag stores the
    /// hit point here, and later frames measure their displacement from it.
    /// </summary>
    private Vector3 OldMovePosition = Vector3.zero;
    void Awake()
    {
        // Exposes this instance through the static field for other classes.
        UserTexture = this;
    }
    void OnDestroy()
    {
        // Drops the references to the texture and the undo snapshots when the component goes away.
        SelectTexture = null;
        ProZhuan = null;
        NextZhuan = null;
    }
    /// <summary>
    /// 设置选择贴图
    /// </summary>
    /// <param name="Tex"></param>
    public void SetSelectTexture(Texture2D Tex, int w, int h)
    {
        // Turns the QuanjingBtn toggle off, because Update ignores clicks while it is on.
        UIController.UIObject.QuanjingBtn.isOn = false;
        // Clears this field first so Resources.UnloadUnusedAssets does not count the previous
        // texture as used through it.
        this.SelectTexture = null;
        Resources.UnloadUnusedAssets();
        this.SelectTexture = Tex;
        // The name set here is part of the keys built in SetNewTex, so the same pixels under
        // another name count as a new paving.
        SelectTexture.name = SelectTextureName;
        if (LoadProduct.LoadProductObject.ProductType == "public")
        {
            // The render texture is only rebuilt when the camera has none yet or the requested
            // size differs from the stored one; otherwise the current one is reused.
            if (PublicModeClass.UserMode.ConventionCamera.GetComponent<Camera>().targetTexture == null || width != w || height != h)
            {
                width = w;
                height = h;
                // Screens taller than 768 pixels take the branch that applies the convention
                // scales and allows larger limits.
                float Height_SetValue = UnityEngine.Screen.height / 768f;
                if (Height_SetValue > 1)
                {
                    // For example width 600, height 300 with both scales 2 gives 600 and 300; the
                    // square step below makes it 600 by 600, which is inside the 300 to 1200
                    // range.
                    int _rtWidth = Mathf.FloorToInt(width * ConventionController.UserConvention.WidthScale * 0.5f);
                    int _rtHeight = Mathf.FloorToInt(height * ConventionController.UserConvention.HeightScale * 0.5f);
                    // The target is made square using the larger side, then clamped to the range.
                    if (_rtWidth > _rtHeight)
                    {
                        _rtHeight = _rtWidth;
                    }
                    else
                    {
                        _rtWidth = _rtHeight;
                    }
                    if (_rtWidth > 1200)
                    {
                        _rtWidth = 1200;
                        _rtHeight = 1200;
                    }
                    if (_rtWidth < 300)
                    {
                        _rtWidth = 300;
                        _rtHeight = 300;
                    }
                    PublicModeClass.UserMode.ConventionCamera.GetComponent<Camera>().targetTexture = new RenderTexture(_rtWidth, _rtHeight, 0);
                }
                else
                {
                    // For example width 300, height 200 gives 150 and 100; the square step makes
                    // 150, and the lower limit raises it to 200 by 200.
                    int _rtWidth = Mathf.FloorToInt(width * 0.5f);
                    int _rtHeight = Mathf.FloorToInt(height * 0.5f);
                    if (_rtWidth > _rtHeight)
                    {
                        _rtHeight = _rtWidth;
                    }
                    else
                    {
                        _rtWidth = _rtHeight;
                    }
                    if (_rtWidth > 800)
                    {
                        _rtWidth = 800;
                        _rtHeight = 800;
                    }
                    if (_rtWidth < 200)
                    {
                        _rtWidth = 200;
                        _rtHeight = 200;
                    }
                    PublicModeClass.UserMode.ConventionCamera.GetComponent<Camera>().targetTexture = new RenderTexture(_rtWidth, _rtHeight, 0);
                }

                // Applied to whichever render texture is now assigned, including one that was just
                // created.
                PublicModeClass.UserMode.ConventionCamera.GetComponent<Camera>().targetTexture.anisoLevel = 16;
                PublicModeClass.UserMode.ConventionCamera.GetComponent<Camera>().targetTexture.filterMode = FilterMode.Trilinear;
            }
            // Runs on every selection, after the render texture is ready, whether or not it was
            // rebuilt.
            ConventionController.UserConvention.setModeTexture();
            // Only in Irregular paving while in Look mode: a name whose first '@' segment differs
            // from the fixed group name, outside the ZJBDX series, makes IrregularController
            // rebuild its texture; otherwise the irregular UI is cancelled unless PinhuaController
            // is busy changing a texture.
            if (PavingType == PavingMethod.Irregular && PM == ProductModel.Look)
            {
                if (SelectTextureName.Split(new char[] { '@' })[0] != "组合铺贴" && LoadProduct.LoadProductObject.XilieName != "ZJBDX")
                    IrregularController.UserIrregular.SetTexture();
                else if (!PinhuaController.UserController.IsChangeTexture)
                    UIController.UIObject.Irregular_Canel();
            }
        }
        else
        {
            // Other product types only record the size; no render texture or controller is
            // touched.
            width = w;
            height = h;
        }
    }
    /// <summary>
    /// The else-if chain takes a single mouse state per frame: press first, then hold, then
    /// release.
    /// </summary>
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Clicks while a Pinhua is being created, while QuanjingBtn is on, or over UI are
            // ignored.
            if (PinhuaController.UserController.CreatPinhua || UIController.UIObject.QuanjingBtn.isOn || IPointerOverUI.Instance.IsPointerOverUIObject())
                return;
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // The Pinhua layer is tested first, and the House layer is tested only when no Pinhua
            // lies within 100 units along the ray.
            if (Physics.Raycast(ray, out hit, 100, 1 << LayerMask.NameToLayer("Pinhua")))
            {
                if (hit.collider.tag=="pinhua")
                {
                    if (IsRotate)
                    {
                        // Toggles the y rotation between 0 and 90 degrees: an angle of 90 or more
                        // goes to 0, anything lower goes to 90, and z is reset to 0.
                        if (hit.transform.rotation.eulerAngles.y >= 90)
                        {
                            hit.collider.transform.rotation = Quaternion.Euler(hit.collider.transform.eulerAngles.x, 0, 0);
                        }
                        else
                        {
                            hit.collider.transform.rotation = Quaternion.Euler(hit.collider.transform.eulerAngles.x, 90, 0);
                        }
                    }
                    // Rotation and move can both act on the same click; move only records the
                    // object and its position for the hold frames.
                    if (IsMove)
                    {
                        MoveGO = hit.collider.gameObject;
                        MoveGOPosition = MoveGO.transform.position;
                    }
                }
            }
            else if (Physics.Raycast(ray, out hit, 100, 1 << LayerMask.NameToLayer("House")))
            {
                if (PM == ProductModel.Look)
                {
                    if (IsMove)
                    {
                        MoveGO = hit.collider.gameObject;
                        // Reading the material through the renderer gives the material instance
                        // this object uses, so the offset belongs to this surface alone.
                        oldMainTextureOffset = hit.collider.GetComponent<Renderer>().material.mainTextureOffset;
                       
                        // Called at the start of a surface drag, before the hold frames read
                        // MouseMoveClass.MoveX and MoveY.
                        MouseMoveClass.Initialize();
                    }
                    else if (IsRotate)
                    {
                        // Steps the shader angle through 0, 0.7854, 1.571 and 2.356 radians and
                        // back to 0; each test reads the old _angle, so only one step is taken,
                        // and any other value falls back to 0.
                        float _angle= hit.collider.GetComponent<Renderer>().material.GetFloat("_Angle");
                        float _nextAngle = 0;
                        if (_angle == 0)
                            _nextAngle = 0.7854f;
                        if (_angle == 0.7854f)
                            _nextAngle = 1.571f;
                        if (_angle == 1.571f)
                            _nextAngle = 2.356f;
                        if (_angle == 2.356f)
                            _nextAngle = 0;
                        hit.collider.GetComponent<Renderer>().material.SetFloat("_Angle", _nextAngle);
                    }
                    // A plain click with neither mode on repaints the hit surface with the current
                    // texture.
                    if (!IsMove && !IsRotate)
                        SetNewTex(hit.collider.tag, hit.collider.gameObject);
                    // Look mode ends the click here so the Creat branch below cannot run.
                    return;
                }
                else if (PM==ProductModel.Creat)
                {
                    if (!IsMove)
                    {
                        
                        // Clicks in the ZDYHP and ZJBDX series, or with no texture selected, spawn
                        // nothing.
                        if (LoadProduct.LoadProductObject.XilieName == "ZDYHP" || LoadProduct.LoadProductObject.XilieName == "ZJBDX")
                            return;
                        if (SelectTexture == null)
                            return;
                        // Only surfaces tagged wall, floor or beijingqiang get a product; the
                        // Index counter makes the names unique, as in Product0, Product1.
                        if (hit.collider.tag == "wall"|| hit.collider.tag == "floor"|| hit.collider.tag == "beijingqiang")
                        {
                            GameObject c = Instantiate(Resources.Load("Prefabs/ProductModeBase")) as GameObject;
                            c.transform.SetParent(ModeStaticClass.ModeClass.transform.parent);
                            c.transform.FindChild("Zhuan").GetComponent<MeshRenderer>().material.mainTexture = SelectTexture;
                            c.name = "Product" + Index;
                            Index = Index + 1;
                            // The product sits at the hit point with its up axis along the surface
                            // normal.
                            c.transform.position = (hit.point);
                            c.transform.up = (hit.normal);
                        }
                    }
                }
            }
        }
        else if (Input.GetMouseButton(0))
        {
            // While a product is dragged, the House surface under the pointer is tinted green and
            // the previous one goes back to white, so EndProductDrag knows the target.
            if (ProductDrag.IsDrag)
            {
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                Debug.DrawRay(ray.origin, ray.direction, Color.red);
                if (Physics.Raycast(ray, out hit, 100, 1 << LayerMask.NameToLayer("House")))
                {
                    if (hit.collider != null)
                    {
                        if (MoveGO != null)
                        {
                            
                            // The tint only changes when the pointer reaches a different surface.
                            if (hit.collider.gameObject != MoveGO)
                            {
                                MoveGO.GetComponent<MeshRenderer>().material.color = Color.white;
                                MoveGO = hit.collider.gameObject;
                                MoveGO.GetComponent<MeshRenderer>().material.color =Color.green;
                            }
                        }
                        else
                        {
                            MoveGO = hit.collider.gameObject;
                            MoveGO.GetComponent<MeshRenderer>().material.color = Color.green;
                        }
                    }
                    else
                    {
                        if (MoveGO != null)
                        {
                            MoveGO.GetComponent<MeshRenderer>().material.color = Color.white;
                            MoveGO = null;
                        }

                    }
                }
                else
                {
                    // A pointer off the House layer clears the highlight so EndProductDrag applies
                    // nothing.
                    if (MoveGO != null)
                    {
                        MoveGO.GetComponent<MeshRenderer>().material.color = Color.white;
                        MoveGO = null;
                    }

                }
            }
            else
            {
                // Same guard as on press, so a drag that starts over UI does not move anything.
                if (PinhuaController.UserController.CreatPinhua || UIController.UIObject.QuanjingBtn.isOn || IPointerOverUI.Instance.IsPointerOverUIObject())
                    return;
                if (IsMove)
                {

                    ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    if (Physics.Raycast(ray, out hit, 100, 1 << LayerMask.NameToLayer("House")))
                    {
                        if (MoveGO != null)
                        {
                            // A Pinhua-layer object moves in world X and Z and keeps its own
                            // height.
                            if (MoveGO.layer == LayerMask.NameToLayer("Pinhua"))
                            {
                                if (OldMovePosition == Vector3.zero)
                                {
                                    OldMovePosition = hit.point;
                                }
                                else
                                {

                                    Vector3 newPosition = hit.point;
                                    Vector3 MovePosition = newPosition - OldMovePosition;
                                    // For example anchor (1,0,1), current hit (1.5,0,2) and click
                                    // position (3,0.2,4) give (3.5,0.2,5); the object goes to x
                                    // 3.5, z 5 and keeps y.
                                    Vector3 TempPosition = MovePosition + MoveGOPosition;

                                    // The move is applied only while the new position projects
                                    // inside the screen rectangle, so the object stays visible.
                                    Rect _screenRect = new Rect(0, 0, Screen.width, Screen.height);
                                    Vector3 _screenPoint = Camera.main.WorldToScreenPoint(TempPosition);
                                    if (_screenRect.Contains(_screenPoint))
                                        MoveGO.transform.position = new Vector3(TempPosition.x, MoveGO.transform.position.y, TempPosition.z);
                                }
                            }
                            else
                            {
                                // Surface offset dragging only happens in Look mode.
                                if (PM == ProductModel.Look)
                                {
                                    float _angle = MoveGO.GetComponent<Renderer>().material.GetFloat("_Angle");
                                    // The dragged surface picks the offset rule, also while the
                                    // pointer passes over another surface.
                                    if (MoveGO.tag == "floor")
                                    {
                                        if (OldMovePosition == Vector3.zero)
                                        {
                                            OldMovePosition = MoveGO.transform.parent.InverseTransformPoint(hit.point);
                                        }
                                        else
                                        {
                                            Vector3 newPosition = MoveGO.transform.parent.InverseTransformPoint(hit.point);
                                            Vector3 MovePosition = newPosition - OldMovePosition;

                                            // Rotates the displacement by the shader angle so the
                                            // offset follows the turned texture; with an angle of
                                            // 1.571 and a movement of x 0.1, z 0 the delta is
                                            // about (0, 0.1).
                                            Vector2 offsetDelta = new Vector2((MovePosition.x * Mathf.Cos(_angle) - MovePosition.z * Mathf.Sin(_angle)), (MovePosition.x * Mathf.Sin(_angle) + MovePosition.z * Mathf.Cos(_angle)));

                                            MoveGO.GetComponent<Renderer>().material.mainTextureOffset = oldMainTextureOffset + offsetDelta;
                                        }
                                    }
                                    else
                                    {
                                        // For example MoveX 3, deltaTime 0.02 and speed 2 lower
                                        // offsetX by 0.12 in that frame; the sum is then rotated
                                        // by the angle as on the floor.
                                        offsetX -= MouseMoveClass.MoveX() * Time.deltaTime * speed;
                                        offsetY -= MouseMoveClass.MoveY()  * Time.deltaTime * speed;
                                        Vector2 offsetDelta = new Vector2(offsetX * Mathf.Cos(_angle) - offsetY * Mathf.Sin(_angle), offsetX * Mathf.Sin(_angle) + offsetY * Mathf.Cos(_angle));                                   
                                        MoveGO.GetComponent<Renderer>().material.mainTextureOffset = oldMainTextureOffset + offsetDelta;

                                    }
                                    // Keeps the _ZhuanFeng texture aligned with the main texture
                                    // by scaling the offset by the ratio of the tilings; main
                                    // tiling (2,2), joint tiling (4,4) and main offset (0.1,0.05)
                                    // give a joint offset of (0.2,0.1).
                                    Vector2 mainTiling = MoveGO.GetComponent<Renderer>().material.mainTextureScale;
                                    Vector2 zfTiling = MoveGO.GetComponent<Renderer>().material.GetTextureScale("_ZhuanFeng");
                                    float xRatio = zfTiling.x / mainTiling.x;
                                    float yRatio = zfTiling.y / mainTiling.y;
                                    Vector2 _zfOffset = new Vector2(MoveGO.GetComponent<Renderer>().material.mainTextureOffset.x * xRatio, MoveGO.GetComponent<Renderer>().material.mainTextureOffset.y * yRatio);
                                    MoveGO.GetComponent<Renderer>().material.SetTextureOffset("_ZhuanFeng", _zfOffset);
                                }
                            }
                        }
                    }
                }
            }
        }
        else if(Input.GetMouseButtonUp(0))
        {
            // Release resets the drag anchor and sums and clears any highlight, so the next press
            // starts fresh.
            OldMovePosition = Vector3.zero;
            offsetX = 0;
            offsetY = 0;
            if (MoveGO != null)
            {
                MoveGO.GetComponent<MeshRenderer>().material.color = Color.white;
                MoveGO = null;
            }
        }
    }

    /// <summary>
    /// Applies the current texture to the surface highlighted during a product drag; MoveGO stays
    /// set here and is cleared on mouse release in Update.
    /// </summary>
    public void EndProductDrag()
    {
        if (MoveGO != null)
        {
            MoveGO.GetComponent<MeshRenderer>().material.color = Color.white;
            SetNewTex(MoveGO.tag, MoveGO);
        }
    }
    /// <summary>
    /// 制作交互
    /// </summary>
    private void SetNewTex(string _tag,GameObject _target)
    {
        // Other product types leave the texture null and the scales at zero, so only the wall,
        // yaoxian and beijingqiang cases that use SelectTexture apply anything for them.
        Texture2D _texture = null;
        float _sizeScaleValueX = 0;
        float _sizeScaleValueY =0;
        int _width = 0;
        int _height = 0;
        string PropQianzui = string.Empty;
        if (LoadProduct.LoadProductObject.ProductType=="public")
        {
            if (PavingType == PavingMethod.Conventional)
            {
                // Reuses the convention texture when there is one, or asks ConventionController to
                // build one.
                if (ConventionController.UserConvention.ConventionTexture != null)
                {
                    _texture = ConventionController.UserConvention.ConventionTexture;
                }
                else
                {
                    _texture = ConventionController.UserConvention.CreatConventionTexture();
                }
                if (_texture != null)
                {
                    TempScale = new Vector2(ConventionController.UserConvention.WidthScale, ConventionController.UserConvention.HeightScale);
                    _sizeScaleValueX = ConventionController.UserConvention.WidthScale;
                    _sizeScaleValueY = ConventionController.UserConvention.HeightScale;
                    _width = width;
                    _height = height;
                    // For an object that has joints, its scale is stored in ZFScaleList, the joint
                    // pass is switched by ModeNoZhuanFeng using RejectController's current color
                    // and texture, and its HaveZhuanFeng entry is replaced with the current
                    // indices.
                    if (ModeStaticClass.ModeClass.HaveZhuanFeng.Contains(_target.name))
                    {
                        if (!ZFScaleList.Contains(_target.name))
                        {
                            ZFScaleList.Add(_target.name, TempScale);
                          
                        }
                        else
                        {
                            ZFScaleList[_target.name] = TempScale;
                        }
                        if (ConventionController.UserConvention.ModeNoZhuanFeng)
                        {
                            _target.GetComponent<MeshRenderer>().material.SetFloat("_OpenZF", 1);
                            _target.GetComponent<MeshRenderer>().material.SetColor("_ZFColor", RejectController.Init.ZhuanfengColor[RejectController.Init.ZhuanfengColorIndex]);
                            _target.GetComponent<MeshRenderer>().material.SetTexture("_ZhuanFeng", RejectController.Init.ZhuanfengList[RejectController.Init.ZhuanfengIndex]);
                        }
                        else
                        {
                            _target.GetComponent<MeshRenderer>().material.SetFloat("_OpenZF", 0);
                        }
                        ModeStaticClass.ModeClass.HaveZhuanFeng[_target.name] = new  ZhuanFeng(RejectController.Init.ZhuanfengIndex, RejectController.Init.ZhuanfengColorIndex);
                    }
                }
                else { Debug.Log("return"); return; }
            }
            else if (PavingType == PavingMethod.Irregular)
            {
                // The IrregularCN value starts the key, so switching it forces a repaint even with
                // the same texture; the joint pass is switched off for such surfaces.
                _texture = IrregularController.UserIrregular.IrregularTexture;
                PropQianzui = IrregularController.UserIrregular.IrregularCN;
                if (_texture != null)
                {
                    
                    if (ModeStaticClass.ModeClass.HaveZhuanFeng.Contains(_target.name))
                    {
                        
                        _target.GetComponent<MeshRenderer>().material.SetFloat("_OpenZF", 0);
                    }
                    _sizeScaleValueX = IrregularController.UserIrregular.SizeScaleValue;
                    _sizeScaleValueY = IrregularController.UserIrregular.SizeScaleValue;
                    _width = IrregularController.UserIrregular.Width;
                    _height = IrregularController.UserIrregular.Height;
                }
                else
                {
                    return;
                }
            }
        }
        // Makes sure the entry exists, since the key comparisons below and RecordModePaving read
        // it with the indexer, which throws for a missing key.
        if (!PavingProperties.ContainsKey(_target.name))
        {
            PavingProperties.Add(_target.name, string.Empty);
        }
        // Tags outside the four cases apply nothing, but the unload at the end still runs.
        switch (_tag)   
        {
            case "wall"://墙面铺贴
                float _w = 0;
                float _h = 0;
                Texture2D tex = null;
                    if (LoadProduct.LoadProductObject.ProductType == "public")
                    {
                       if(_target.GetComponent<BJQType>()==null)
                        {
                            // For example Wall_width 3000, _width 600 and scale 1 give 5 repeats
                            // across; the key holds the object, convention mode, texture name and
                            // tiling, so any change there repaints.
                            _w = SceneModeUVSize.Wall_width / (_width * _sizeScaleValueX);
                            _h = SceneModeUVSize.Wall_height / (_height * _sizeScaleValueY);
                            PropQianzui = PropQianzui + (_target.name + ConventionController.UserConvention.CvMode.name + _texture.name + new Vector2(_w, _h).ToString());
                            tex = _texture;
                        }
                        else
                        {
                            // Walls with a BJQType use the selected texture at its raw pixel size,
                            // with no convention scale.
                            _w = SceneModeUVSize.Wall_width / (width*1f);
                            _h = SceneModeUVSize.Wall_height / (height*1f);
                            PropQianzui = PropQianzui + (_target.name + SelectTexture.name + width + height);
                            tex = SelectTexture;
                        }
                    }
                    else if ((LoadProduct.LoadProductObject.ProductType == "shiying")&&(_target.GetComponent<BJQType>()!=null))
                    {
                       BMType _typeBi= _target.GetComponent<BJQType>().Type;
                       // In shiying only the listed wall types take the texture; any other type
                       // returns early and skips the unload at the end.
                       if (_typeBi == BMType.HQBQB || _typeBi == BMType.FZQB || _typeBi == BMType.BJKQB || _typeBi == BMType.QX || _typeBi == BMType.BJZS||_typeBi==BMType.QXZSB)
                       {
                           _w = SceneModeUVSize.Wall_width / (width * 1f);
                           _h = SceneModeUVSize.Wall_height / (height * 1f);
                           PropQianzui = PropQianzui + (_target.name + SelectTexture.name + width + height);
                           tex = SelectTexture;
                       }
                       else
                           return;
                    }
                    // Nothing happens when no texture was chosen or the key equals the one already
                    // applied.
                    if (PropQianzui != PavingProperties[_target.name] && tex != null)
                    {
                        tex.wrapMode = TextureWrapMode.Repeat;
                        // The snapshot before the change goes to ProZhuan and the one after it to
                        // NextZhuan; each paving overwrites both, so undo and redo cover the last
                        // paving only.
                        ProZhuan = RecordModePaving(_target, true);
                        PavingProperties[_target.name] = PropQianzui;
                        _target.GetComponent<MeshRenderer>().material.mainTexture = tex;
                        _target.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(_w, _h);
                        if (ModeStaticClass.ModeClass.HaveZhuanFeng.Contains(_target.name))
                        {
                            // The joint tiling uses the raw pixel size without the scale factor,
                            // so joints keep one cell per tile image.
                            float zfTilingX = SceneModeUVSize.Wall_width / (width * 1f);
                            float zfTilingY = SceneModeUVSize.Wall_height / (height * 1f);
                            _target.GetComponent<MeshRenderer>().material.SetTextureScale("_ZhuanFeng", new Vector2(zfTilingX, zfTilingY));
                        }
                        NextZhuan = RecordModePaving(_target, true);
                        // After a paving, undo is enabled and redo disabled.
                        UIController.UIObject.ChexiaoBtn.interactable = true;
                        UIController.UIObject.HuanyuanBtn.interactable = false;
                    }
                
                break;
            case "floor"://地面铺贴
                // Floors are only painted in the public product type; the texture there is never
                // null because SetNewTex returns when it would be.
                if (LoadProduct.LoadProductObject.ProductType == "public")
                {
                    _w = SceneModeUVSize.floor_width / (_width * _sizeScaleValueX);
                    _h = SceneModeUVSize.floor_height / (_height * _sizeScaleValueY);
                    PropQianzui = PropQianzui + (_target.name + ConventionController.UserConvention.CvMode.name + _texture.name + new Vector2(_w, _h).ToString());
                    if (PropQianzui != PavingProperties[_target.name])
                    {
                        ProZhuan = RecordModePaving(_target, true);
                        PavingProperties[_target.name] = PropQianzui;
                        _texture.wrapMode = TextureWrapMode.Repeat;
                        _target.GetComponent<MeshRenderer>().material.mainTexture = _texture;
                        _target.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(_w, _h);
                        if (ModeStaticClass.ModeClass.HaveZhuanFeng.Contains(_target.name))
                        {
                            float zfTilingX = SceneModeUVSize.floor_width / (width*1f);
                            float zfTilingY = SceneModeUVSize.floor_height / (height*1f);
                            _target.GetComponent<MeshRenderer>().material.SetTextureScale("_ZhuanFeng", new Vector2(zfTilingX, zfTilingY));
                        }
                        NextZhuan = RecordModePaving(_target, true);
                        UIController.UIObject.ChexiaoBtn.interactable = true;
                        UIController.UIObject.HuanyuanBtn.interactable = false;
                    }
                }
                break;
            case "yaoxian"://腰线铺贴
                if (LoadProduct.LoadProductObject.ProductType == "yaoxian")
                {
                    PropQianzui = PropQianzui + (_target.name + SelectTexture.name + new Vector2(SelectTexture.width, SelectTexture.height).ToString());
                    if (PropQianzui != PavingProperties[_target.name])
                    {
                        ProZhuan = RecordModePaving(_target, true);
                        PavingProperties[_target.name] = PropQianzui;
                        // For example yaoxian_width 3000 and a texture 500 pixels wide give 6
                        // repeats across, and the tiling height stays 1.
                        float tilingX = SceneModeUVSize.yaoxian_width / (1f * SelectTexture.width);

                        _target.GetComponent<MeshRenderer>().material.mainTexture = GlobeClass.ApplyTextureByTextureOfMips(SelectTexture);
                        // A non-empty name gets a fixed marker and "@@" in front of it, so the
                        // stored texture is told apart from the source.
                        if (_target.GetComponent<MeshRenderer>().material.mainTexture.name != string.Empty)
                            _target.GetComponent<MeshRenderer>().material.mainTexture.name = "腰线@@" + _target.GetComponent<MeshRenderer>().material.mainTexture.name;
                        _target.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(tilingX, 1);
                        if (ModeStaticClass.ModeClass.HaveZhuanFeng.Contains(_target.name))
                        {
                            float zfTilingX = SceneModeUVSize.floor_width / (width*1f);
                            _target.GetComponent<MeshRenderer>().material.SetTextureScale("_ZhuanFeng", new Vector2(zfTilingX, 1));
                        }
                        // Scales the strip's height from the texture height; a texture 80 pixels
                        // high sets a local y scale of 0.8, which the snapshots record through
                        // ModeLocalScale.
                        float scaleY = SelectTexture.height / 100f;
                        _target.GetComponent<Transform>().localScale = new Vector3(_target.GetComponent<Transform>().localScale.x, scaleY, _target.GetComponent<Transform>().localScale.z);
                        NextZhuan = RecordModePaving(_target, true);
                        UIController.UIObject.ChexiaoBtn.interactable = true;
                        UIController.UIObject.HuanyuanBtn.interactable = false;
                    }
                }
                break;
            case "beijingqiang"://背景墙铺贴
                if (LoadProduct.LoadProductObject.ProductType == "public"|| LoadProduct.LoadProductObject.ProductType == "shiying")
                {
                    float wallWidth = 0;
                    float wallHeight = 0;
                    // A bounds width above 1 on x means the wall runs along x, otherwise along z;
                    // for example bounds (0.1, 2.8, 3.6) give 3600 by 2800, and a 600 by 400
                    // texture then repeats 6 by 7 times.
                    if (_target.GetComponent<MeshRenderer>().bounds.size.x > 1)
                    {
                        wallWidth = _target.GetComponent<MeshRenderer>().bounds.size.x * 1000;
                        wallHeight = _target.GetComponent<MeshRenderer>().bounds.size.y * 1000;
                    }
                    else
                    {
                        wallWidth = _target.GetComponent<MeshRenderer>().bounds.size.z * 1000;
                        wallHeight = _target.GetComponent<MeshRenderer>().bounds.size.y * 1000;
                    }
                    float _w1 = wallWidth / SelectTexture.width;
                    float _h1 = wallHeight / SelectTexture.height;
                    // The wrap mode is set before the key test, so it changes even when the paving
                    // is skipped.
                    SelectTexture.wrapMode = TextureWrapMode.Repeat;
                    PropQianzui = PropQianzui + (_target.name + SelectTexture.name + SelectTexture.width.ToString() + SelectTexture.height.ToString());
                    if (PropQianzui != PavingProperties[_target.name])
                    {
                        ProZhuan = RecordModePaving(_target, true);
                        PavingProperties[_target.name] = PropQianzui;
                        _target.GetComponent<MeshRenderer>().material.mainTexture = SelectTexture;
                        _target.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(_w1, _h1);
                        if (ModeStaticClass.ModeClass.HaveZhuanFeng.Contains(_target.name))
                        {
                            float zfTilingX = wallWidth / SelectTexture.width;
                            float zfTilingY = wallHeight / SelectTexture.height;
                            _target.GetComponent<MeshRenderer>().material.SetTextureScale("_ZhuanFeng", new Vector2(zfTilingX, zfTilingY));
                        }
                        NextZhuan = RecordModePaving(_target, true);
                        UIController.UIObject.ChexiaoBtn.interactable = true;
                        UIController.UIObject.HuanyuanBtn.interactable = false;
                    }
                }
                else if(LoadProduct.LoadProductObject.ProductType == "beijingqiang")
                {
                        // In the beijingqiang product type the texture covers the surface once,
                        // with tiling 1 by 1 and the joint pass off.
                        PropQianzui = PropQianzui + (_target.name + SelectTexture.name + SelectTexture.width.ToString() + SelectTexture.height.ToString());
                        if (PropQianzui != PavingProperties[_target.name])
                        {
                            ProZhuan = RecordModePaving(_target, true);
                            PavingProperties[_target.name] = PropQianzui;
                            _target.GetComponent<MeshRenderer>().material.mainTexture = SelectTexture;
                            _target.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(1, 1);
                            if (ModeStaticClass.ModeClass.HaveZhuanFeng.Contains(_target.name))
                            {
                                _target.GetComponent<MeshRenderer>().material.SetFloat("_OpenZF", 0);
                            }
                            NextZhuan = RecordModePaving(_target, true);
                            UIController.UIObject.ChexiaoBtn.interactable = true;
                            UIController.UIObject.HuanyuanBtn.interactable = false;
                        }

                }
                break;
        }
        // Runs on every path that does not return early, releasing textures that are no longer
        // referenced.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 获取物体铺贴属性
    /// </summary>
    /// <returns></returns>
    public ModePaving RecordModePaving(GameObject mode, bool IsTexture)
    {
        // With IsTexture false, scale, texture and the paving key stay at their defaults. Every
        // call in this class passes true.
        ModePaving lpa = new ModePaving();
        
        // The key lookup throws if the object has no entry; SetNewTex adds one before calling, and
        // the undo methods read the snapshot back.
        lpa.ModeName = mode.name;
        if (IsTexture)
        {
            lpa.ModeLocalScale = mode.transform.localScale;
            lpa.ModeTexture = mode.GetComponent<MeshRenderer>().material.mainTexture;
            lpa.PavingPropertie =PavingProperties[mode.name];
        }
        // Reads the material through the renderer, so the snapshot reflects this object's own
        // material instance, including the _ZhuanFeng joint tiling and offset.
        lpa.Meshenable = mode.GetComponent<MeshRenderer>().enabled;
        lpa.Tiling = mode.GetComponent<MeshRenderer>().material.mainTextureScale;
        lpa.Offset = mode.GetComponent<MeshRenderer>().material.mainTextureOffset;
        lpa.ZFTiling = mode.GetComponent<MeshRenderer>().material.GetTextureScale("_ZhuanFeng");
        lpa.ZFOffset = mode.GetComponent<MeshRenderer>().material.GetTextureOffset("_ZhuanFeng");
        return lpa;
    }

    /// <summary>
    /// 撤销
    /// </summary>
    public void UndoModePaving()
    {
        // Writes back the snapshot taken before the last paving onto the object found by name
        // under the parent of ModeStaticClass; ProZhuan is kept, so repeated calls apply the same
        // state again.
        if (ProZhuan != null)
        {
            ModePaving lpa = (ModePaving)ProZhuan;
            GameObject _mode = ModeStaticClass.ModeClass.transform.parent.Find(lpa.ModeName).gameObject;
            _mode.GetComponent<MeshRenderer>().material.mainTexture = lpa.ModeTexture;
            _mode.GetComponent<MeshRenderer>().enabled = lpa.Meshenable;
            _mode.GetComponent<MeshRenderer>().material.mainTextureScale = lpa.Tiling;
            _mode.GetComponent<MeshRenderer>().material.mainTextureOffset = lpa.Offset;
            _mode.GetComponent<MeshRenderer>().material.SetTextureScale("_ZhuanFeng", lpa.ZFTiling);
            _mode.GetComponent<MeshRenderer>().material.SetTextureOffset("_ZhuanFeng", lpa.ZFOffset);
            _mode.transform.localScale = lpa.ModeLocalScale;
            // Restoring the key means reapplying the same texture after undo is not skipped as
            // unchanged.
            PavingProperties[lpa.ModeName] = lpa.PavingPropertie;
        }
    }
    /// <summary>
    /// 还原
    /// </summary>
    public void ReductionModePaving()
    {
        if (ProZhuan != null)
        {
            // Writes back the snapshot taken after the last paving, reversing an undo.
            ModePaving lpa = (ModePaving)NextZhuan;
            GameObject _mode = ModeStaticClass.ModeClass.transform.parent.Find(lpa.ModeName).gameObject;
            _mode.GetComponent<MeshRenderer>().material.mainTexture = lpa.ModeTexture;
            _mode.GetComponent<MeshRenderer>().enabled = lpa.Meshenable;
            _mode.GetComponent<MeshRenderer>().material.mainTextureScale = lpa.Tiling;
            _mode.GetComponent<MeshRenderer>().material.mainTextureOffset = lpa.Offset;
            _mode.GetComponent<MeshRenderer>().material.SetTextureScale("_ZhuanFeng", lpa.ZFTiling);
            _mode.GetComponent<MeshRenderer>().material.SetTextureOffset("_ZhuanFeng", lpa.ZFOffset);
            _mode.transform.localScale = lpa.ModeLocalScale;
            // The key goes back to the one from after the paving, so the same texture counts as
            // already applied.
            PavingProperties[lpa.ModeName] = lpa.PavingPropertie;
        }
    }
}
