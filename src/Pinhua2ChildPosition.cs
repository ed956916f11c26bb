/*
 * Lays out a rectangular tile assembly built from named child quads: a centre piece sized w by h,
 * four corner pieces set diagonally outside it, three border strips along each side of it, and an
 * overlay that copies the centre's size and tiling. Initialize must run before Update, because it
 * binds the children by name, sizes and places them through CalculationOfposition, assigns
 * textures through SetTexture, sets shaders and applies the stored ZhuanFeng texture and colour.
 * Update then watches the centre size, the angle, the textures and
 * PinhuaController.UserController.DaZhuanBoDaXian, and reruns the layout when any of them changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 2x2拼花组件摆放
/// </summary>
public class Pinhua2ChildPosition : MonoBehaviour
{

    /// <summary>
    /// Corner pieces; each keeps the scale it already has, and only its position and texture tiling
    /// are set here.
    /// </summary>
    public Transform leftup;
    public Transform rightup;
    public Transform leftbottom;
    public Transform rightbottom;
    /// <summary>
    /// Centre piece, scaled to w by h; every other child is positioned relative to its edges.
    /// </summary>
    public Transform centen;

    /// <summary>
    /// Border strips; centenup* and centenbottom* run along the centre's top and bottom edges,
    /// centenleft* and centenright* along its sides, each side with two end strips and one middle
    /// strip.
    /// </summary>
    public Transform centenupleft;
    public Transform centenupcenten;
    public Transform centenupright;
    public Transform centenbottomleft;
    public Transform centenbottomcenten;
    public Transform centenbottomright;
    public Transform centenleftup;
    public Transform centenleftcenten;
    public Transform centenleftbottom;
    public Transform centenrightup;
    public Transform centenrightcenten;
    public Transform centenrightbottom;
    /// <summary>
    /// Overlay on the centre that takes the same scale, tiling and shader values as centen.
    /// </summary>
    public Transform centenzf;


    public static LayerMask huapianLayer;
    /// <summary>
    /// Centre width (local x) and depth (local z); Update compares them against centen's scale
    /// every frame.
    /// </summary>
    public float w;
    public float h;
    /// <summary>
    /// The pixel sizes of Zhuanjiao, Bodaxian and Huapian feed the tiling maths in
    /// CalculationOfposition, so these textures must be assigned before Initialize runs.
    /// </summary>
    public Texture2D Zhuanjiao;
    public Texture2D Bodaxian;
    public Texture2D Bodaxian2;
    public Texture2D Huapian;

    /// <summary>
    /// 朝向
    /// </summary>
    public float Angle;

    /// <summary>
    /// 是否裁剪大转焊大线
    /// </summary>
    bool IsDaZhuanCut;

    /// <summary>
    /// ZFIndex and ZFColorIndex store the chosen overlay texture and colour; Unity does not
    /// serialize them, so they must be set in code before Initialize for a stored choice to take
    /// effect.
    /// </summary>
    [NonSerialized]
    public int ZFIndex;

    [NonSerialized]
    public int ZFColorIndex;


    /// <summary>
    /// Entry point that must run once before Update, since Update dereferences the fields bound
    /// here.
    /// </summary>
    public void Initialize()
    {
        // Transform.Find searches only direct children by exact name; a missing child leaves its
        // field null, and later steps then throw.
        leftup = transform.Find("leftup");
        rightup = transform.Find("rightup");
        leftbottom = transform.Find("leftbottom");
        rightbottom = transform.Find("rightbottom");
        centen = transform.Find("centen");


        centenupleft = transform.Find("centenupleft");
        centenupcenten = transform.Find("centenupcenten");
        centenupright = transform.Find("centenupright");
        centenbottomleft = transform.Find("centenbottomleft");
        centenbottomcenten = transform.Find("centenbottomcenten");
        centenbottomright = transform.Find("centenbottomright");
        centenleftup = transform.Find("centenleftup");
        centenleftcenten = transform.Find("centenleftcenten");
        centenleftbottom = transform.Find("centenleftbottom");
        centenrightup = transform.Find("centenrightup");
        centenrightcenten = transform.Find("centenrightcenten");
        centenrightbottom = transform.Find("centenrightbottom");
        centenzf = transform.Find("centenzf");


        // The y scale of 0.01 keeps the centre a thin slab; CalculationOfposition sets this same
        // scale again.
        centen.localScale = new Vector3(w, 0.01f, h);

        // Layout reads the corner and strip scales already present on the bound children, so
        // binding must come first.
        CalculationOfposition();
        SetTexture();


        // Every child needs a MeshRenderer, or GetComponent returns null and this loop throws.
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).name == "centenzf")
            {
                transform.GetChild(i).GetComponent<MeshRenderer>().material.shader = Shader.Find("MyShader/PHZhuanFeng");
            }
            else if (transform.GetChild(i).name == "centen")
            {
                transform.GetChild(i).GetComponent<MeshRenderer>().material.shader = Shader.Find("MyShader/PHHouse");
            }
            else
            {
                // Other children get the shader found under the name of their current shader.
                transform.GetChild(i).GetComponent<MeshRenderer>().material.shader = Shader.Find(transform.GetChild(i).GetComponent<MeshRenderer>().material.shader.name);
            }
            
        }
        // The lookup is repeated for the assignment; a null result keeps the material's existing
        // texture.
        if (RejectController.Init.GetZhuanFengByIndex(ZFIndex) != null)
        {
            centenzf.GetComponent<Renderer>().material.mainTexture = RejectController.Init.GetZhuanFengByIndex(ZFIndex);
        }
        // Color.clear means no colour was chosen, and in that case the material colour is left
        // unchanged.
        if (RejectController.Init.GetZhuanFengColorByIndex(ZFColorIndex) != Color.clear)
        {
            centenzf.GetComponent<Renderer>().material.color = RejectController.Init.GetZhuanFengColorByIndex(ZFColorIndex);
        }
    }

    /// <summary>
    /// 计算贴图和位置
    /// </summary>
    void CalculationOfposition()
    {
        // Same as Initialize, which lets Update call this alone after w or h change.
        centen.localScale = new Vector3(w, 0.01f, h);
        
        float x, y;
        // With the flag set, corner tiling maps 150 units of texture per PinhuaScale; for example,
        // a 300-pixel-wide Zhuanjiao at scale 1 gives 0.5, otherwise the texture is shown once.
        if (PinhuaController.UserController.DaZhuanBoDaXian)
        {
            x = 150f / Zhuanjiao.width * GlobeClass.PinhuaScale();
            y = 150f / Zhuanjiao.height * GlobeClass.PinhuaScale();
        }
        else
        {
            x = 1;
            y = 1;
        }

        leftup.GetComponent<Renderer>().material.mainTextureScale = new Vector2(x, y);
        // Each corner's centre is offset by half its own size plus half the centre's size, so
        // their edges meet; a 0.5 corner beside a 2.0 centre sits at x = -(0.5+2)/2 = -1.25, its
        // inner edge at -1.0.
        leftup.localPosition = new Vector3(-(leftup.localScale.x + centen.localScale.x)/2, 0, (leftup.localScale.z + centen.localScale.z)/2);
        rightup.GetComponent<Renderer>().material.mainTextureScale = new Vector2(x, y);
        rightup.localPosition = new Vector3((rightup.localScale.x + centen.localScale.x) / 2, 0, (rightup.localScale.z + centen.localScale.z) / 2);
        leftbottom.GetComponent<Renderer>().material.mainTextureScale = new Vector2(x, y);
        leftbottom.localPosition = new Vector3(-(leftbottom.localScale.x + centen.localScale.x) / 2, 0, -(leftbottom.localScale.z + centen.localScale.z) / 2);
        rightbottom.GetComponent<Renderer>().material.mainTextureScale = new Vector2(x, y);
        rightbottom.localPosition = new Vector3((rightbottom.localScale.x + centen.localScale.x) / 2, 0, -(rightbottom.localScale.z + centen.localScale.z) / 2);

        //加载花片受比例影响
        centen.localPosition = new Vector3(0, 0, 0);
        // A Default centre texture repeats once per 0.8 units, so w = 2.4 gives 3 repeats; any
        // other texture uses size*1000/pixels*scale, so w = 2, 500 px and scale 1 give 4.
        if (Huapian.name.Contains("Default"))
        {
            x = centen.localScale.x / 0.8f;
            y = centen.localScale.z / 0.8f;
        }
        else
        {
            x = centen.localScale.x * 1000 / Huapian.width * GlobeClass.PinhuaScale();
            y = centen.localScale.z * 1000 / Huapian.height * GlobeClass.PinhuaScale();
        }
        

        centen.GetComponent<Renderer>().material.mainTextureScale = new Vector2(x,y);
        
        // The shader receives the angle and half the tiling, which is the midpoint of the tiled UV
        // range.
        centen.GetComponent<MeshRenderer>().material.SetFloat("_Thta", Angle);
        centen.GetComponent<MeshRenderer>().material.SetVector("_Content", new Vector4(x / 2, y / 2, 0, 0));

        // The overlay mirrors the centre's tiling, angle and midpoint so that the two stay
        // aligned.
        centenzf.GetComponent<Renderer>().material.mainTextureScale = new Vector2(x, y);
        centenzf.GetComponent<MeshRenderer>().material.SetFloat("_Thta", Angle);
        centenzf.GetComponent<MeshRenderer>().material.SetVector("_Content", new Vector4(x / 2, y / 2, 0, 0));
        

        centenzf.localScale = centen.localScale;




        //计算大转焊大线上
        // The middle strip repeats once per 0.8 along the length it gets below: a third of the
        // centre width under 2.4, else the width less the two 0.8 ends (the larger of the two).
        if (PinhuaController.UserController.DaZhuanBoDaXian)
        {
            x = Mathf.Max(centen.localScale.x / 3, centen.localScale.x - 1.6f) / 0.8f;
            // Strip tiling across the strip's thickness follows the same 150 / pixel-height *
            // PinhuaScale rule as the corners, and is 1 when the flag is off.
            y = 150f / Bodaxian.height * GlobeClass.PinhuaScale();
        }
        else
        {
            x = Mathf.Max(centen.localScale.x / 3, centen.localScale.x - 1.6f) / 0.8f;
            y = 1;
        }


        // Below a 2.4 width the three strips are equal thirds at -w/3, 0 and w/3; for w = 1.8 they
        // are each 0.6 wide and cover -0.9 to 0.9.
        if (centen.localScale.x / 3 < 0.8f)
        {
            centenupleft.localPosition = new Vector3(-(centen.localScale.x / 3), 0, (centenupleft.localScale.z + centen.localScale.z) / 2);
            centenupleft.localScale = new Vector3(centen.localScale.x / 3, centenupleft.localScale.y, centenupleft.localScale.z);
            // End strips show their texture once along their length, and only the middle strip
            // repeats.
            centenupleft.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, y);

            centenupcenten.localPosition = new Vector3(0, 0, (centenupcenten.localScale.z + centen.localScale.z) / 2);
            centenupcenten.localScale = new Vector3(centen.localScale.x / 3, centenupcenten.localScale.y, centenupcenten.localScale.z);
            centenupcenten.GetComponent<Renderer>().material.mainTextureScale = new Vector2(x, y);

            centenupright.localPosition = new Vector3(centen.localScale.x / 3, 0, (centenupright.localScale.z + centen.localScale.z) / 2);
            centenupright.localScale = new Vector3(centen.localScale.x / 3, centenupright.localScale.y, centenupright.localScale.z);
            centenupright.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, y);


            centenbottomleft.localPosition = new Vector3(-(centen.localScale.x / 3), 0, -(centenbottomleft.localScale.z + centen.localScale.z) / 2);
            centenbottomleft.localScale = new Vector3(centen.localScale.x / 3, centenbottomleft.localScale.y, centenbottomleft.localScale.z);
            centenbottomleft.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, y);
            centenbottomcenten.localPosition = new Vector3(0, 0, -(centenbottomcenten.localScale.z + centen.localScale.z) / 2);
            centenbottomcenten.localScale = new Vector3(centen.localScale.x / 3, centenbottomcenten.localScale.y, centenbottomcenten.localScale.z);
            centenbottomcenten.GetComponent<Renderer>().material.mainTextureScale = new Vector2(x, y);
            centenbottomright.localPosition = new Vector3(centen.localScale.x / 3, 0, -(centenbottomright.localScale.z + centen.localScale.z) / 2);
            centenbottomright.localScale = new Vector3(centen.localScale.x / 3, centenbottomright.localScale.y, centenbottomright.localScale.z);
            centenbottomright.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, y);

        }
        else
        {
            // From 2.4 up, the end strips are fixed at 0.8 and centred 0.4 inside each edge, and
            // the middle takes the rest; for w = 3 the ends sit at ±1.1 and the middle is 1.4
            // wide, tiled 1.4/0.8 = 1.75 times.
            centenupleft.localPosition = new Vector3(-(centen.localScale.x / 2 - 0.4f), 0, (centenupleft.localScale.z + centen.localScale.z) / 2);
            centenupleft.localScale = new Vector3(0.8f, centenupleft.localScale.y, centenupleft.localScale.z);
            centenupleft.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, y);
            
            centenupcenten.localPosition = new Vector3(0, 0, (centenupcenten.localScale.z + centen.localScale.z) / 2);
            centenupcenten.localScale = new Vector3(centen.localScale.x - 1.6f, centenupcenten.localScale.y, centenupcenten.localScale.z);
            centenupcenten.GetComponent<Renderer>().material.mainTextureScale = new Vector2(x, y);
            centenupright.localPosition = new Vector3(centen.localScale.x / 2 - 0.4f, 0, (centenupright.localScale.z + centen.localScale.z) / 2);
            centenupright.localScale = new Vector3(0.8f, centenupright.localScale.y, centenupright.localScale.z);
            centenupright.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, y);
            
            centenbottomleft.localPosition = new Vector3(-(centen.localScale.x / 2 - 0.4f), 0, -(centenbottomleft.localScale.z + centen.localScale.z) / 2);
            centenbottomleft.localScale = new Vector3(0.8f, centenbottomleft.localScale.y, centenbottomleft.localScale.z);
            centenbottomleft.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, y);
            centenbottomcenten.localPosition = new Vector3(0, 0, -(centenbottomcenten.localScale.z + centen.localScale.z) / 2);
            centenbottomcenten.localScale = new Vector3(centen.localScale.x - 1.6f, centenbottomcenten.localScale.y, centenbottomcenten.localScale.z);
            centenbottomcenten.GetComponent<Renderer>().material.mainTextureScale = new Vector2(x, y);
            centenbottomright.localPosition = new Vector3(centen.localScale.x / 2 - 0.4f, 0, -(centenbottomright.localScale.z + centen.localScale.z) / 2);
            centenbottomright.localScale = new Vector3(0.8f, centenbottomright.localScale.y, centenbottomright.localScale.z);
            centenbottomright.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, y);
        }
        // The side middle strips likewise, by the centre depth.
        if (PinhuaController.UserController.DaZhuanBoDaXian)
        {
            x = Mathf.Max(centen.localScale.z / 3, centen.localScale.z - 1.6f) / 0.8f;
            y = 150f / Bodaxian.height * GlobeClass.PinhuaScale();
        }
        else
        {
            x = Mathf.Max(centen.localScale.z / 3, centen.localScale.z - 1.6f) / 0.8f;
            y = 1;
        }
        if (centen.localScale.z / 3 < 0.8f)
        {
            // Side strips put their length in local x scale and read their thickness from local z,
            // as the top and bottom strips do, so their x offset is half their thickness plus half
            // the centre width.
            centenleftup.localPosition = new Vector3(-(centenleftup.localScale.z + centen.localScale.x) / 2, 0, (centen.localScale.z / 3));
            centenleftup.localScale = new Vector3(centen.localScale.z / 3, centenleftup.localScale.y, centenleftup.localScale.z);
            centenleftup.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, y);
            
            centenleftcenten.localPosition = new Vector3(-(centenleftcenten.localScale.z + centen.localScale.x) / 2, 0, 0);
            centenleftcenten.localScale = new Vector3(centen.localScale.z / 3, centenleftcenten.localScale.y, centenleftcenten.localScale.z);
            centenleftcenten.GetComponent<Renderer>().material.mainTextureScale = new Vector2(x, y);
            centenleftbottom.localPosition = new Vector3(-(centenleftbottom.localScale.z + centen.localScale.x) / 2, 0, -(centen.localScale.z / 3));
            centenleftbottom.localScale = new Vector3(centen.localScale.z / 3, centenleftbottom.localScale.y, centenleftbottom.localScale.z);
            centenleftbottom.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, y);


            centenrightup.localPosition = new Vector3((centenrightup.localScale.z + centen.localScale.x) / 2, 0, (centen.localScale.z / 3));
            centenrightup.localScale = new Vector3(centen.localScale.z / 3, centenrightup.localScale.y, centenrightup.localScale.z);
            centenrightup.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, y);

            centenrightcenten.localPosition = new Vector3((centenrightcenten.localScale.z + centen.localScale.x) / 2, 0, 0);
            centenrightcenten.localScale = new Vector3(centen.localScale.z / 3, centenrightcenten.localScale.y, centenrightcenten.localScale.z);
            centenrightcenten.GetComponent<Renderer>().material.mainTextureScale = new Vector2(x, y);

            centenrightbottom.localPosition = new Vector3((centenrightbottom.localScale.z + centen.localScale.x) / 2, 0, -(centen.localScale.z / 3));
            centenrightbottom.localScale = new Vector3(centen.localScale.z / 3, centenrightbottom.localScale.y, centenrightbottom.localScale.z);
            centenrightbottom.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, y);

        }
        else
        {
            // Same 0.8 end rule as the top and bottom strips, measured along the centre's depth.
            centenleftup.localPosition = new Vector3(-(centenleftup.localScale.z + centen.localScale.x) / 2, 0, (centen.localScale.z / 2 - 0.4f));
            centenleftup.localScale = new Vector3(0.8f, centenleftup.localScale.y, centenleftup.localScale.z);
            centenleftup.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, y);

            centenleftcenten.localPosition = new Vector3(-(centenleftcenten.localScale.z + centen.localScale.x) / 2, 0, 0);
            centenleftcenten.localScale = new Vector3(centen.localScale.z - 1.6f, centenleftcenten.localScale.y, centenleftcenten.localScale.z);
            centenleftcenten.GetComponent<Renderer>().material.mainTextureScale = new Vector2(x, y);

            centenleftbottom.localPosition = new Vector3(-(centenleftbottom.localScale.z + centen.localScale.x) / 2, 0, -(centen.localScale.z / 2 - 0.4f));
            centenleftbottom.localScale = new Vector3(0.8f, centenleftbottom.localScale.y, centenleftbottom.localScale.z);
            centenleftbottom.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, y);


            centenrightup.localPosition = new Vector3((centenrightup.localScale.z + centen.localScale.x) / 2, 0, (centen.localScale.z / 2 - 0.4f));
            centenrightup.localScale = new Vector3(0.8f, centenrightup.localScale.y, centenrightup.localScale.z);
            centenrightup.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, y);

            centenrightcenten.localPosition = new Vector3((centenrightcenten.localScale.z + centen.localScale.x) / 2, 0, 0);
            centenrightcenten.localScale = new Vector3(centen.localScale.z - 1.6f, centenrightcenten.localScale.y, centenrightcenten.localScale.z);
            centenrightcenten.GetComponent<Renderer>().material.mainTextureScale = new Vector2(x, y);

            centenrightbottom.localPosition = new Vector3((centenrightbottom.localScale.z + centen.localScale.x) / 2, 0, -(centen.localScale.z / 2 - 0.4f));
            centenrightbottom.localScale = new Vector3(0.8f, centenrightbottom.localScale.y, centenrightbottom.localScale.z);
            centenrightbottom.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, y);
        }

        // The collider covers the centre plus one corner width on each side; a 2.0 centre with 0.5
        // corners gives a width of 3.0.
        GetComponent<BoxCollider>().size = new Vector3(centen.localScale.x + leftup.localScale.x * 2, 0.01f, centen.localScale.z + leftup.localScale.z * 2);
    }

    /// <summary>
    /// 设置贴图
    /// </summary>
    void SetTexture()
    {
        // Repeat wrapping makes tiling above 1 repeat the image rather than smear its edge pixels;
        // Zhuanjiao and Bodaxian2 keep whatever wrap mode they already have.
        Bodaxian.wrapMode = TextureWrapMode.Repeat;
        Huapian.wrapMode = TextureWrapMode.Repeat;
        // Corners share Zhuanjiao, end strips Bodaxian, middle strips Bodaxian2 and the centre
        // Huapian, which matches the pieces Update checks.
        leftup.GetComponent<Renderer>().material.mainTexture = Zhuanjiao;
        rightup.GetComponent<Renderer>().material.mainTexture = Zhuanjiao;
        leftbottom.GetComponent<Renderer>().material.mainTexture = Zhuanjiao;
        rightbottom.GetComponent<Renderer>().material.mainTexture = Zhuanjiao;
        centenupleft.GetComponent<Renderer>().material.mainTexture = Bodaxian;
        centenupcenten.GetComponent<Renderer>().material.mainTexture = Bodaxian2;
        centenupright.GetComponent<Renderer>().material.mainTexture = Bodaxian;
        centenbottomleft.GetComponent<Renderer>().material.mainTexture = Bodaxian;
        centenbottomcenten.GetComponent<Renderer>().material.mainTexture = Bodaxian2;
        centenbottomright.GetComponent<Renderer>().material.mainTexture = Bodaxian;
        centenleftup.GetComponent<Renderer>().material.mainTexture = Bodaxian;
        centenleftcenten.GetComponent<Renderer>().material.mainTexture = Bodaxian2;
        centenleftbottom.GetComponent<Renderer>().material.mainTexture = Bodaxian;
        centenrightup.GetComponent<Renderer>().material.mainTexture = Bodaxian;
        centenrightcenten.GetComponent<Renderer>().material.mainTexture = Bodaxian2;
        centenrightbottom.GetComponent<Renderer>().material.mainTexture = Bodaxian;
        centen.GetComponent<Renderer>().material.mainTexture = Huapian;
        

    }

    /// <summary>
    /// 设置转风
    /// </summary>
    void SetZhuanFeng()
    {
        // Applies the selection currently held by RejectController.Init and records its indices in
        // ZFIndex and ZFColorIndex, which Initialize later reads back.
        if (RejectController.Init.GetSelectZhuanFeng() != null)
        {
            centenzf.GetComponent<Renderer>().material.mainTexture = RejectController.Init.GetSelectZhuanFeng();
            ZFIndex = RejectController.Init.ZhuanfengIndex;
        }
        // As in Initialize, Color.clear leaves the colour and its index unchanged.
        if (RejectController.Init.GetSelectZhuanFengColor() != Color.clear)
        {
            centenzf.GetComponent<Renderer>().material.color = RejectController.Init.GetSelectZhuanFengColor();
            ZFColorIndex = RejectController.Init.ZhuanfengColorIndex;
        }
    }

    /// <summary>
    /// Each check compares live material state with the fields, so changing w, h, Angle or a
    /// texture field is enough to trigger a relayout on the next frame.
    /// </summary>
    private void Update()
    {
        // The angle is read back from the shader property, so a change to Angle shows up as a
        // mismatch here.
        if (centen.transform.localScale.x != w || centen.transform.localScale.z != h || centen.GetComponent<MeshRenderer>().material.GetFloat("_Thta") != Angle)
        {
            CalculationOfposition();
        }

        // A new Huapian also picks up the current overlay selection, and the layout is redone
        // because centre tiling depends on Huapian's name and pixel size.
        if (centen.GetComponent<MeshRenderer>().material.mainTexture != Huapian)
        {
            SetZhuanFeng();
            SetTexture();
            CalculationOfposition();
        }
        // Only the first corner and the first top end and middle strips are checked, since
        // SetTexture assigns all the others together with them.
        if (leftup.GetComponent<Renderer>().material.mainTexture != Zhuanjiao || centenupleft.GetComponent<Renderer>().material.mainTexture != Bodaxian || centenupcenten.GetComponent<Renderer>().material.mainTexture != Bodaxian2)
        {
            SetTexture();
            CalculationOfposition();
        }


        // IsDaZhuanCut starts false, so when the flag is already on, the first frame recalculates
        // once.
        if (PinhuaController.UserController.DaZhuanBoDaXian != IsDaZhuanCut)
        {
            IsDaZhuanCut = PinhuaController.UserController.DaZhuanBoDaXian;
            CalculationOfposition();
        }
    }
}
