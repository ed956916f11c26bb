/*
 * Keeps the Zhuanfeng (gradient floor) textures and colours and the reflection and shadow settings
 * for a settings window, working on objects held in ModeStaticClass.ModeClass. Start applies the
 * current texture and colour to every entry of HaveZhuanFeng and turns on the reflection and
 * shadow controls when their scene objects exist. The toggle and scrollbar handlers preview
 * changes at once. RejectApply commits the preview into ReflectionDepth and IsEnableShadow, while
 * RejectCanel puts the controls back to those committed values.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using DG.Tweening;

public class RejectController : MonoBehaviour {

    #region Config
    /// <summary>
    /// 渐变颜色选择
    /// </summary>
    [NonSerialized]
    public int ZhuanfengColorIndex = 0;
    /// <summary>
    /// ui 中渐变地板默认大小列表
    /// </summary>
    public Texture2D[] ZhuanfengList;
    /// <summary>
    /// ui 中渐变地板颜色列表
    /// </summary>
    public Color[] ZhuanfengColor;
    /// <summary>
    /// Its value is used directly as the alpha of the reflection colour.
    /// </summary>
    public Scrollbar ReflectionScrollbar;
    /// <summary>
    /// Committed reflection alpha; RejectCanel restores the scrollbar from it.
    /// </summary>
    [NonSerialized]
    public float ReflectionDepth;
    public Toggle ShadowToggle;
    [NonSerialized]
    public bool IsEnableShadow;

    public RectTransform RejectWindows;
    public RectTransform RejectBtn;
    /// <summary>
    /// Defaults to 1, so ZhuanfengList needs at least two entries before Start runs RestZhuanFeng.
    /// </summary>
    [NonSerialized]
    public int ZhuanfengIndex = 1;
    /// <summary>
    /// Editor 场景初始化
    /// </summary>
    public static RejectController Init;
    #endregion


    #region Unity Function
    private void Awake()
    {
        // Only the first instance is registered; later instances leave Init unchanged.
        if (Init == null) Init = this;
    }
    private void Start()
    {
        //重置渐变地板
        RestZhuanFeng();

        //判断是关闭反射和倒影
        if(ModeStaticClass.ModeClass.Reflection != null || ModeStaticClass.ModeClass.ReflectionGO != null)
        {
            // Start only ever turns this on; the interactable flag later decides whether apply and
            // cancel touch the scrollbar.
            ReflectionScrollbar.interactable = true;
        }
        if(ModeStaticClass.ModeClass.Shadow != null || ModeStaticClass.ModeClass.ShadowGO != null)
        {
            ShadowToggle.interactable = true;
        }
    }
  
    #endregion

    #region Private Function
    /// <summary>
    /// 获取选择的渐变地板
    /// </summary>
    public Texture2D GetSelectZhuanFeng()
    {
        // Indexes directly, so an index outside the array throws, unlike GetZhuanFengByIndex,
        // which returns null.
        return ZhuanfengList[ZhuanfengIndex];
    }
    /// <summary>
    /// 通过索引获取渐变地板
    /// </summary>
    public Texture2D GetZhuanFengByIndex(int index)
    {
        if(index> -1 && index<ZhuanfengList.Length)
            return ZhuanfengList[index];
        return null;
    }
    /// <summary>
    /// 获取渐变地板的颜色
    /// </summary>
    public Color GetSelectZhuanFengColor()
    {
        return ZhuanfengColor[ZhuanfengColorIndex];
    }
    /// <summary>
    /// 通过索引获取渐变地板颜色
    /// </summary>
    public Color GetZhuanFengColorByIndex(int index)
    {
        if (index > -1 && index < ZhuanfengColor.Length)
            return ZhuanfengColor[index];

        // Out-of-range input such as -1 or Length yields fully transparent black.
        return Color.clear;
    }
    /// <summary>
    /// 初始化反射倒影
    /// </summary>
    public void InitializeReject()
    {
        // Setting value raises the change event only when the value changes, so the reflection
        // alpha is pushed explicitly on the next line.
        ReflectionScrollbar.value = ModeStaticClass.ModeClass.ReflectionDepth;
        // Applies the new alpha to the reflection objects.
        ReflectionScrollbar_ValueChange();
        // The committed values are copied from the shared model as well, so a later cancel returns
        // to them.
        ReflectionDepth = ModeStaticClass.ModeClass.ReflectionDepth;
        IsEnableShadow = ModeStaticClass.ModeClass.IsEnableShadow;
        ShadowToggle.isOn = IsEnableShadow;
    }
    /// <summary>
    /// 初始化渐变地板键
    /// </summary>
    private void RestZhuanFeng()
    {
        for (int i = 0; i < ZhuanfengList.Length; i++)
        {
            // A negative bias makes sampling pick sharper mip levels.
            ZhuanfengList[i].mipMapBias = -1;
        }

        // When a plan is loaded, the existing per-object settings are kept.
        if (!PlanController.IsLoadPlan)
        {
            Hashtable ht = new Hashtable();
            foreach (string key in ModeStaticClass.ModeClass.HaveZhuanFeng.Keys)
            {
                // Reading .material gives this renderer its own material instance, so only this
                // object changes.
                Material mat = ModeStaticClass.ModeClass.GetGameObject(key).GetComponent<MeshRenderer>().material;
                mat.SetTexture("_ZhuanFeng", ZhuanfengList[ZhuanfengIndex]);
                mat.SetColor("_ZFColor", ZhuanfengColor[ZhuanfengColorIndex]);

                // Records the indices used, keyed the same as the old table.
                ht.Add(key, new ZhuanFeng(ZhuanfengIndex, ZhuanfengColorIndex));
            }
            //清空渐变地板 重新赋值
            ModeStaticClass.ModeClass.HaveZhuanFeng.Clear();
            // The rebuilt table takes the place of the cleared one, with the same keys but fresh
            // index pairs.
            ModeStaticClass.ModeClass.HaveZhuanFeng = ht;
        }
    }
    #endregion

    #region OnDestroy Function
    void OnDestroy()
    {
        for (int i = 0; i < ZhuanfengList.Length; i++)
        {
            // Clears this component's references to the textures.
            ZhuanfengList[i] = null;
        }
    }
    #endregion

    #region Button Event Fucntion
    /// <summary>
    /// 渐变地板大小修改
    /// </summary>
    public void ZhuanfengSize_Change(Toggle Tog)
    {
        if (Tog.isOn && Tog.isOn)
        {
            // The toggle's name must be an integer string; for a toggle named "2",
            // ZhuanfengList[2] becomes the selection.
            ZhuanfengIndex = int.Parse(Tog.name);
        }
    }
    /// <summary>
    /// 渐变地板颜色修改
    /// </summary>
    public void ZhuanfengColor_Change(Toggle Tog)
    {
        if (Tog.isOn)
        {
            // The chosen colour is also written into the user data of the convention and irregular
            // controllers.
            ConventionController.UserConvention.ZhuanFengColor = ZhuanfengColor[int.Parse(Tog.name)];
            IrregularController.UserIrregular.ZhuanFengColor = ZhuanfengColor[int.Parse(Tog.name)];
            ZhuanfengColorIndex = int.Parse(Tog.name);
        }
    }
    /// <summary>
    /// 阴影开关
    /// </summary>
    public void ShadowToggle_ValueChange()
    {
        if (ModeStaticClass.ModeClass.Shadow != null)
        {
            ModeStaticClass.ModeClass.Shadow.gameObject.SetActive(ShadowToggle.isOn);
        }

        if (ModeStaticClass.ModeClass.ShadowGO != null)
        {
            ModeStaticClass.ModeClass.ShadowGO.SetActive(ShadowToggle.isOn);
        }
    }
    /// <summary>
    /// 反射开关
    /// </summary>
    public void ReflectionScrollbar_ValueChange()
    {
        if (ModeStaticClass.ModeClass.Reflection != null)
        {
            // For example, a scrollbar value of 0.4 gives white at 40% opacity.
            ModeStaticClass.ModeClass.Reflection.color = new Color(1, 1, 1, ReflectionScrollbar.value);
        }

        if (ModeStaticClass.ModeClass.ReflectionGO != null)
        {
            ModeStaticClass.ModeClass.ReflectionGO.GetComponent<MeshRenderer>().material.color = new Color(1, 1, 1, ReflectionScrollbar.value);
        }
    }
    /// <summary>
    /// 确定按钮
    /// </summary>
    public void RejectApply()
    {
        // Only enabled controls are committed; the others keep their stored values.
        if (ReflectionScrollbar.interactable)
        {
            ReflectionDepth = ReflectionScrollbar.value;
        }
        if (ShadowToggle.interactable)
        {
            IsEnableShadow = ShadowToggle.isOn;
        }
        // Slides the window off to x = -900 and deactivates it once the tween finishes.
        RejectWindows.DOAnchorPos(new Vector2(-900, 20), UIController.UIObject.AnimSpeed)
            .OnComplete(delegate ()
            {
                RejectWindows.gameObject.SetActive(false);
            });
        // Also clears the toggle that opened the window.
        RejectBtn.GetComponent<Toggle>().isOn = false;
    }
    /// <summary>
    /// 取消按钮
    /// </summary>
    public void RejectCanel()
    {
        RejectWindows.gameObject.SetActive(true);
        // Slides to the same off-screen position but leaves the window active.
        RejectWindows.DOAnchorPos(new Vector2(-900, 20), UIController.UIObject.AnimSpeed);

        if (ReflectionScrollbar.interactable)
        {
            ReflectionScrollbar.value = ReflectionDepth;
        }
        if (ShadowToggle.interactable)
        {
            ShadowToggle.isOn = IsEnableShadow;
        }
        // The toggle is reset only when it is on.
        if (RejectBtn.GetComponent<Toggle>().isOn)
        {
            RejectBtn.GetComponent<Toggle>().isOn = false;
        }

    }
    /// <summary>
    /// 展示渐变地板
    /// </summary>
    public RectTransform ShowWindow()
    {
        RejectWindows.gameObject.SetActive(true);
        // Slides into view at x = 0, using the global animation speed.
        RejectWindows.DOAnchorPos(new Vector2(0, 20), GlobeClass.AnimSpeed);
        return RejectWindows;
    }
    #endregion
}
