/*
 * Lets the user place and adjust a tile object whose size and material come from the texture on
 * its "Zhuan" child. Start sizes the tile once from that texture's pixel size and stores the
 * result in DefaultScale. SetMode and SetWidth then derive the shown scale and shader settings
 * from DefaultScale: with isZhuanFeng false they shrink the tile by a ZFIndex-based size plus
 * CutWidth, and with it true they turn on the shader's _OpenZF path using a texture and colour
 * from RejectController.Init. Update turns mouse press, hold and release into raycasts that
 * select, drag along house surfaces, rotate in 45-degree steps, or detect a double-click.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class DragMode : MonoBehaviour
{


    // Use this for initialization
    void Start()
    {
        // Non-panoramic mode uses a larger cut margin, and it must be set before SetMode or
        // SetWidth below because both subtract CutWidth.
        if (!ModeStaticClass.ModeClass.IsPanoramic)
        {
            CutWidth = 0.0015f;
        }
        // A zero DefaultScale marks a tile not yet sized, so it is scaled at 1000 px per unit,
        // e.g. a 512x256 texture gives (0.512, 1, 0.256). Otherwise the stored width is reapplied
        // through SetWidth.
        if (DefaultScale == Vector3.zero)
        {
            transform.localScale = new Vector3(transform.FindChild("Zhuan").GetComponent<MeshRenderer>().material.mainTexture.width / 1000f, 1, transform.FindChild("Zhuan").GetComponent<MeshRenderer>().material.mainTexture.height / 1000f);
            DefaultScale = transform.localScale;
            SetMode();
        }
        else
        {
            SetWidth(DefaultScale.x);
        }
        // Cleared after first setup so later SetMode or SetWidth calls take ZFIndex and
        // ZFColorIndex from RejectController instead of keeping stored values.
        IsLoadPlan = false;
    }

    private Ray ray;
    private RaycastHit hit;
    private bool IsMove = false;
    private float LastReleaseTime = 0f;
    [System.NonSerialized]
    public int ZFIndex;
    [System.NonSerialized]
    public int ZFColorIndex;
    private bool IsDown = false;
    /// <summary>
    /// Holds the tile last double-clicked, set before the settings window opens.
    /// </summary>
    public static DragMode ModeBase;
    private float CutWidth = 0.0005f;
    /// <summary>
    /// The unshrunk scale; localScale is always recomputed from it rather than edited directly.
    /// </summary>
    public Vector3 DefaultScale;
    private Vector3 OldhitNormal;
    /// <summary>
    /// Sum of 45-degree rotation steps, kept so it can be reapplied after the tile snaps to a new
    /// surface.
    /// </summary>
    public float Angle = 0f;
    public bool IsLockPosition = false;
    public bool IsLoadPlan = false;
    private Vector3 OldHitPoint;
    private bool isZhuanFeng = true;
    /// <summary>
    /// The setter calls SetMode, so switching modes immediately reapplies scale and material.
    /// </summary>
    public bool IsZhuanFeng { get { return isZhuanFeng; } set { isZhuanFeng = value; SetMode(); } }


    /// <summary>
    /// Like SetMode, but it also stores the new width and sets mainTextureScale so the texture
    /// repeats instead of stretching: width 1.024 on a 512-px texture (0.512 units) gives 2
    /// repeats.
    /// </summary>
    public void SetWidth(float Width)
    {
        DefaultScale = new Vector3(Width, DefaultScale.y, DefaultScale.z);
        if (!isZhuanFeng)
        {
            if (!IsLoadPlan)
            {
                ZFIndex = RejectController.Init.ZhuanfengIndex;
            }
            float ZhuanSize = GetZhuanFengSize();
            Material material = transform.FindChild("Zhuan").GetComponent<MeshRenderer>().material;
            material.SetFloat("_OpenZF", 0);
            material.mainTextureScale = new Vector2(DefaultScale.x / GetMainTextureWidth(), 1);
            // The value is rounded to three decimals through a string round-trip. The z line
            // scales ZhuanSize by the texture's height/width ratio, so a 512x256 texture with
            // ZhuanSize 0.002 loses 0.001 on z before CutWidth.
            float x = float.Parse((DefaultScale.x - ZhuanSize - CutWidth).ToString("0.000"));
            float z = float.Parse((DefaultScale.z - ZhuanSize * GetMainTextureWScaleH() - CutWidth).ToString("0.000"));
            transform.localScale = new Vector3(x, DefaultScale.y, z);
        }
        else
        {
            if (!IsLoadPlan)
            {
                ZFIndex = RejectController.Init.ZhuanfengIndex;
                ZFColorIndex = RejectController.Init.ZhuanfengColorIndex;
            }
            Material material = transform.FindChild("Zhuan").GetComponent<MeshRenderer>().material;
            material.SetFloat("_OpenZF", 1);
            material.SetFloat("_OpenZFColor", 1);
            // The lists are indexed directly, so ZFIndex and ZFColorIndex must be within their
            // ranges.
            material.SetTexture("_ZhuanFeng", RejectController.Init.ZhuanfengList[ZFIndex]);
            material.SetColor("_ZFColor", RejectController.Init.ZhuanfengColor[ZFColorIndex]);
            material.mainTextureScale = new Vector2(DefaultScale.x / GetMainTextureWidth(), 1);
            material.SetTextureScale("_ZhuanFeng", new Vector2(DefaultScale.x / GetMainTextureWidth(), 1));
            // In this mode the tile shows at full DefaultScale with no shrink.
            transform.localScale = DefaultScale;
        }
    }

    /// <summary>
    /// Applies the current mode without touching DefaultScale or mainTextureScale.
    /// </summary>
    public void SetMode()
    {
        if (!isZhuanFeng)
        {
            if (!IsLoadPlan)
            {
                ZFIndex = RejectController.Init.ZhuanfengIndex;
            }
            float ZhuanSize = GetZhuanFengSize();
            Material material = transform.FindChild("Zhuan").GetComponent<MeshRenderer>().material;
            material.SetFloat("_OpenZF", 0);
            float x = float.Parse((DefaultScale.x - ZhuanSize - CutWidth).ToString("0.000"));
            float z = float.Parse((DefaultScale.z - ZhuanSize * GetMainTextureWScaleH() - CutWidth).ToString("0.000"));
            transform.localScale = new Vector3(x, DefaultScale.y, z);
        }
        else
        {
            if (!IsLoadPlan)
            {
                ZFIndex = RejectController.Init.ZhuanfengIndex;
                ZFColorIndex = RejectController.Init.ZhuanfengColorIndex;
            }
            Material material = transform.FindChild("Zhuan").GetComponent<MeshRenderer>().material;
            material.SetFloat("_OpenZF", 1);
            material.SetFloat("_OpenZFColor", 1);
            material.SetTexture("_ZhuanFeng", RejectController.Init.ZhuanfengList[ZFIndex]);
            material.SetColor("_ZFColor", RejectController.Init.ZhuanfengColor[ZFColorIndex]);
            material.SetTextureScale("_ZhuanFeng", new Vector2(DefaultScale.x / GetMainTextureWidth(), 1));
            transform.localScale = DefaultScale;
        }
    }

    /// <summary>
    /// Height over width, e.g. 256/512 = 0.5; the float cast avoids integer division.
    /// </summary>
    private float GetMainTextureWScaleH()
    {
        return transform.FindChild("Zhuan").GetComponent<MeshRenderer>().material.mainTexture.height / (float)transform.FindChild("Zhuan").GetComponent<MeshRenderer>().material.mainTexture.width;
    }
    private float GetMainTextureWidth()
    {
        return transform.FindChild("Zhuan").GetComponent<MeshRenderer>().material.mainTexture.width / 1000f;
    }

    /// <summary>
    /// Gives 0.002 per index step, scaled by texture width over 512, e.g. ZFIndex 3 on a 1024-px
    /// texture gives 0.006*1024/512 = 0.012. Index 0 or any value outside 1 to 3 returns 0.
    /// </summary>
    private float GetZhuanFengSize()
    {
        float ZhuanSize = 0;
        switch (ZFIndex)
        {
            case 1:
                ZhuanSize = 0.002f * transform.FindChild("Zhuan").GetComponent<MeshRenderer>().material.mainTexture.width / 512f;
                break;
            case 2:
                ZhuanSize = 0.004f * transform.FindChild("Zhuan").GetComponent<MeshRenderer>().material.mainTexture.width / 512f;
                break;
            case 3:
                ZhuanSize = 0.006f * transform.FindChild("Zhuan").GetComponent<MeshRenderer>().material.mainTexture.width / 512f;
                break;
        }
        return ZhuanSize;
    }

    void Double_Click()
    {
        ModeBase = this;
        UIController.UIObject.ShowSetCreatWindows();
    }
    void Update()
    {
        // All mouse handling is skipped while the pointer is over UI.
        if (IPointerOverUI.Instance.IsPointerOverUIObject() == false)
        {
            if (Input.GetMouseButtonDown(0))
            {
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                // The match is by GameObject name, not by reference, and the ray is limited to 100
                // units on the Pinhua layer.
                if (Physics.Raycast(ray, out hit, 100f, 1 << LayerMask.NameToLayer("Pinhua")))
                {
                    if (hit.collider.name == name)
                    {
                        // The green tint marks the pressed tile until the release resets it to
                        // white.
                        transform.FindChild("Zhuan").GetComponent<MeshRenderer>().material.color = Color.green;
                        // Records the grab point and arms dragging. IsLockPosition blocks both
                        // moving and rotating.
                        if (TextureController.UserTexture.IsMove)
                        {
                            if (IsLockPosition) return;
                            OldHitPoint = hit.point;
                            UIController.UIObject.QuanjingBtn.isOn = false;
                            IsMove = true;
                        }
                        if (TextureController.UserTexture.IsRotate)
                        {
                            if (IsLockPosition) return;
                            // Steps run 45, 90, up to 315, then reset to 0 at 360; the exact
                            // comparison holds because the steps are whole multiples.
                            Angle += 45f;
                            if (Angle == 360)
                            {
                                Angle = 0;
                            }
                            transform.Rotate(Vector3.up * 45);
                        }
                    }
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit, 100f, 1 << LayerMask.NameToLayer("Pinhua")))
                {
                    if (hit.collider.name == name)
                    {
                        // The first release on the tile only arms double-click detection and
                        // records its time. Later releases within 0.18 s of the previous one open
                        // the settings.
                        if (!IsDown)
                        {
                            IsDown = true;
                            LastReleaseTime = Time.time;
                        }
                        else
                        {
                            // On Android and iOS the check also needs exactly one touch, and with
                            // any other touch count LastReleaseTime is left unchanged.
                            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                            {
                                if (Input.touchCount == 1)
                                {
                                    if (Time.time - LastReleaseTime <= 0.18f)
                                    {
                                        Double_Click();
                                    }
                                    LastReleaseTime = Time.time;
                                }
                            }
                            else
                            {
                                if (Time.time - LastReleaseTime <= 0.18f)
                                {
                                    Double_Click();
                                }
                                LastReleaseTime = Time.time;
                            }
                        }
                    }
                }
                // Runs on every release, hit or not, so dragging and the tint always end.
                IsMove = false;
                transform.FindChild("Zhuan").GetComponent<MeshRenderer>().material.color = Color.white;
            }
            // Dragging follows only colliders on the House layer tagged wall, floor or
            // beijingqiang.
            if (Input.GetMouseButton(0) && IsMove)
            {
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit, 100f, 1 << LayerMask.NameToLayer("House")))
                {
                    if (hit.collider.tag == "wall" || hit.collider.tag == "floor" || hit.collider.tag == "beijingqiang")
                    {
                        // A changed normal means a new surface; OldhitNormal starts at zero, so
                        // the first drag frame also lands here. The tile snaps to the hit point
                        // with up along the normal, and Angle is reapplied because setting up
                        // resets rotation about it. On the same surface it moves by the change
                        // between hits, keeping the offset from where it was grabbed.
                        if (OldhitNormal != hit.normal)
                        {
                            transform.position = hit.point;
                            transform.up = hit.normal;
                            transform.Rotate(Vector3.up * Angle);
                            OldhitNormal = hit.normal;
                        }
                        else
                        {
                            transform.position = transform.position + (hit.point - OldHitPoint);
                        }
                        // Updated every frame so the next frame's delta is measured from here.
                        OldHitPoint = hit.point;
                    }
                }
            }
        }
    }
}
