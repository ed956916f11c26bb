/*
 * Drives the controls of a Unity UI editing scene: toggle and button handlers slide RectTransforms
 * with DOTween, set flags on scene controllers, and open or close one slide-in window at a time.
 * Coroutines build the thumbnail lists for four paving panels. Each list loads JPG files from
 * disk, or names from a user data table, and creates one prefab toggle per image that loads. The
 * loaders for the Irregular, Combination and Pinhua lists first fill the shared
 * TextureAssetBundles cache from bundle folders. State shared across handlers is ShowWindows (the
 * window on screen), ShowPavingPanel, SelectedToggle, and the panel sizes captured in
 * InitializeUI, which later handlers restore. The remaining methods handle undo and redo, the
 * product info popup, returning to a hidden scene, and a screenshot for sharing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Data;
using System.IO;
using DG.Tweening;

/// <summary>
/// A scene component whose public methods are wired to UI events in the editor, so the Toggle or
/// Button passed in decides the branch, often through its GameObject name.
/// </summary>
public class UIController : MonoBehaviour
{
    public RectTransform Left;
    public RectTransform Bottom;
    public RectTransform BottomList;
    public GameObject BottomMiddle;
    public RectTransform ProductPanel;
    public RectTransform ProductButtonPanel;
    /// <summary>
    /// Duration in seconds of every DOTween tween started here. ProductShow chains two tweens, so
    /// with the default 0.3 it takes 0.6 seconds before its toggle can be clicked again.
    /// </summary>
    public float AnimSpeed = 0.3f;

    /// <summary>
    /// Sizes taken once from the editor layout in InitializeUI. ControllerButton_Click and
    /// ProductShow collapse these panels and tween back to the saved sizes, so the capture must
    /// come before any collapse.
    /// </summary>
    private Vector2 LeftSize;
    private Vector2 ProductPanelSize;

    public RectTransform Product;
    public RectTransform Style;
    public GameObject StyleToggle;
    public RectTransform ConventionPanel;
    public RectTransform ConventionList;
    public RectTransform IrregularPanel;
    public RectTransform IrregularList;
    public RectTransform IrregularWindows;
    public RectTransform CombinationPanel;
    public RectTransform CombinationWindows;
    public RectTransform CombinationUIList;
    public RectTransform PinhuaPanel;
    public RectTransform PinhuaWindows;
    public RectTransform PinhuaUIList;
    public RectTransform RejectWindows;
    public Scrollbar ReflectionScrollbar;
    [System.NonSerialized]
    public float ReflectionDepth;
    public Toggle ShadowToggle;
    [System.NonSerialized]
    public bool IsEnableShadow;
    public RectTransform Cut;
    public RectTransform CutWindows;
    public RectTransform QRWindows;
    public RectTransform QRButton;
    public GameObject VRGameObject;

    /// <summary>
    /// Asset bundles keyed by file name only, without folder. GetIrregular, GetCombination and
    /// GetPinhua skip a name already present, so a file name in one bundle folder is loaded just
    /// once even if another folder has the same name. ClearAssets unloads the bundles.
    /// </summary>
    public Dictionary<string, AssetBundle> TextureAssetBundles = new Dictionary<string, AssetBundle>();

    /// <summary>
    /// Static handle to the first UIController that runs Awake; a later instance does not overwrite
    /// it.
    /// </summary>
    public static UIController UIObject;

    /// <summary>
    /// The slide-in window that was last shown. An anchored x of 0 means on screen and -900 means
    /// parked; handlers treat x greater than -800 as visible when deciding whether to park it.
    /// </summary>
    [System.NonSerialized]
    public RectTransform ShowWindows;
    /// <summary>
    /// The paving panel currently open under BottomMiddle, or null when none is open;
    /// ShowPavingPanel_Click uses it to toggle a panel closed on a second click.
    /// </summary>
    [System.NonSerialized]
    public RectTransform ShowPavingPanel;
    public Button ChexiaoBtn;
    public Button HuanyuanBtn;
    public GameObject SetCreatWindows;
    public Toggle QuanjingBtn;
    /// <summary>
    /// The rotate or move toggle that is on. RotateAndMove_Click keeps it, and QuanJing_ValueChange
    /// restores it when that toggle goes back off.
    /// </summary>
    [System.NonSerialized]
    public Toggle SelectedToggle;
    public Image Logo;
    public GameObject UIWindow;
    public GameObject JsqUI;
    /// <summary>
    /// Registers the static instance, hides the floating controller, swaps in a brand logo when a
    /// DIYLogo.png file exists in the brand folder, and closes the waiting box. If the file is
    /// absent, the sprite assigned in the editor stays.
    /// </summary>
    void Awake()
    {
        if (UIObject == null)
        {
            UIObject = this;
        }
        FloatingController.Hide();
        string LogoTexturePath = GlobeClass.GetBrand_FilePath() + "/DIYLogo.png";
        if (File.Exists(LogoTexturePath))
        {
            Logo.sprite = GlobeClass.CreatSprite(GlobeClass.LoadTextureByPath(LogoTexturePath), 110, 40);
        }
        UguiWaitingBox.Close();
    }

    void Start()
    {
        // Started by its string name, so StopCoroutine("InitializeUI") can stop it by name.
        StartCoroutine("InitializeUI");
    }

    /// <summary>
    /// Sets the first UI state from ModeStaticClass. It hides the location object, shows or hides
    /// the QuanjingBtn toggle, shows the style toggle only for IsPSB, initialises RejectController,
    /// and disables undo and redo. It then captures panel sizes and releases the bundle in
    /// PeiZhuanController.SceneTemp.
    /// </summary>
    IEnumerator InitializeUI()
    {
        if (ModeStaticClass.ModeClass.LocationObject != null)
        {
            ModeStaticClass.ModeClass.LocationObject.SetActive(false);
        }
        if (ModeStaticClass.ModeClass.IsPanoramic)
        {
            // Setting isOn raises the toggle's change event, so the toggle's handler runs before
            // the rest of this coroutine continues.
            QuanjingBtn.isOn = true;
        }
        else
        {
            QuanjingBtn.gameObject.SetActive(false);
        }
        StyleToggle.SetActive(ModeStaticClass.ModeClass.IsPSB);
        RejectController.Init.InitializeReject();
        // Undo and redo start disabled. CheXiao and Huanyuan switch them afterwards, and other
        // code outside this method has to enable undo first.
        ChexiaoBtn.interactable = false;
        HuanyuanBtn.interactable = false;
        LeftSize = Left.sizeDelta;
        ProductPanelSize = ProductPanel.sizeDelta;

        if (PeiZhuanController.SceneTemp != null)
        {
            // Unload(false) frees the bundle's file data but keeps objects already loaded from it,
            // so the current scene content stays intact.
            PeiZhuanController.SceneTemp.Unload(false);
        }
        // Waiting one frame lets Unity's layout pass size BottomList before Bottom copies that
        // size; read earlier, it could be the pre-layout value.
        yield return null;
        Bottom.sizeDelta = BottomList.sizeDelta;
    }
    /// <summary>
    /// Acts only when ModeClass.IsPanoramic. Turning this toggle on hands drag input to the camera
    /// orbit, and turning it off gives it back to the rotate or move tool that was active.
    /// </summary>
    public void QuanJing_ValueChange(Toggle Tog)
    {
        if (ModeStaticClass.ModeClass.IsPanoramic)
        {
            if (Tog.isOn)
            {
                // Turning the selection off clears SelectedToggle in its handler, so it is kept to be
                // restored.
                Toggle Select = SelectedToggle;
                if (SelectedToggle != null)
                    SelectedToggle.isOn = false;
                SelectedToggle = Select;
                // While IsMove is true on the camera orbit controller, camera orbiting is enabled.
                // Rotate and move were switched off just above, so they don't compete for the same
                // drag.
                ModeStaticClass.ModeClass.CameraOrbitController.IsMove = true;
                // The toggle's transition tint targets whichever child is visible, so the hover
                // and press colours apply to the graphic the user sees.
                Tog.targetGraphic = Tog.transform.FindChild("Mark").GetComponent<Graphic>();
                QuanjingBtn.transform.FindChild("BackGround").gameObject.SetActive(false);
                QuanjingBtn.transform.FindChild("Mark").gameObject.SetActive(true);
            }
            else
            {
                // Example: rotate on, this toggle on, then off. Rotate was switched off but
                // remembered; setting it on here runs RotateAndMove_Click's on branch, which sets
                // IsRotate again. Its QuanjingBtn.isOn = false write changes nothing, so it raises
                // no second event.
                if (SelectedToggle != null)
                    SelectedToggle.isOn = true;
                ModeStaticClass.ModeClass.CameraOrbitController.IsMove = false;
                Tog.targetGraphic = Tog.transform.FindChild("BackGround").GetComponent<Graphic>();
                QuanjingBtn.transform.FindChild("BackGround").gameObject.SetActive(true);
                QuanjingBtn.transform.FindChild("Mark").gameObject.SetActive(false);
            }
        }
        
    }
    /// <summary>
    /// 铺贴与制作
    /// </summary>
    /// <param name="Tog"></param>
    public void ChangeModel_Value(Toggle Tog)
    {
        if (Tog.isOn)
        {
            TextureController.UserTexture.PM = ProductModel.Creat;
            Tog.targetGraphic = Tog.transform.FindChild("Mark").GetComponent<Graphic>();
            Tog.transform.FindChild("BackGround").gameObject.SetActive(false);
            Tog.transform.FindChild("Mark").gameObject.SetActive(true);
        }
        else
        {
            TextureController.UserTexture.PM = ProductModel.Look;
            Tog.targetGraphic = Tog.transform.FindChild("BackGround").GetComponent<Graphic>();
            Tog.transform.FindChild("BackGround").gameObject.SetActive(true);
            Tog.transform.FindChild("Mark").gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 打开创造墙体或地板的设置面板
    /// </summary>
    public void ShowSetCreatWindows()
    {
        if (DragMode.ModeBase != null)
        {
            QuanjingBtn.isOn = false;
            SetCreatWindows.SetActive(true);
            // Writing the Toggle and Slider values in the callback raises their change events, so
            // SetZhuanFeng, SetModeWidth and SetModeLockPosition may run with the same values. The
            // compare-before-write in those handlers keeps the echo from writing back again.
            SetCreatWindows.transform.FindChild("ProductSet").GetComponent<RectTransform>().DOLocalMoveX(0, AnimSpeed, true).OnComplete(() =>
            {
                // The preview reads the main texture of the child named Zhuan and wraps it in a
                // new sprite covering the whole texture with a bottom-left pivot. A new sprite is
                // made on each open.
                Texture2D image = DragMode.ModeBase.transform.FindChild("Zhuan").GetComponent<MeshRenderer>().material.mainTexture as Texture2D;
                SetCreatWindows.transform.FindChild("ProductSet/ProductImage").GetComponent<Image>().sprite = Sprite.Create(image, new Rect(0, 0, image.width, image.height), new Vector2(0, 0));
                SetCreatWindows.transform.FindChild("ProductSet/IsZhuanFeng").GetComponent<Toggle>().isOn = DragMode.ModeBase.IsZhuanFeng;
                SetCreatWindows.transform.FindChild("ProductSet/WidthSlider").GetComponent<Slider>().value = DragMode.ModeBase.DefaultScale.x;
                SetCreatWindows.transform.FindChild("ProductSet/IsLockPosition").GetComponent<Toggle>().isOn = DragMode.ModeBase.IsLockPosition;
                SetCreatWindows.transform.FindChild("ProductSet/WidthInputField").GetComponent<InputField>().text = DragMode.ModeBase.DefaultScale.x.ToString();
            });
        }
    }

    /// <summary>
    /// Slides the panel off to x = -1024, then clears the preview sprite, deactivates the window,
    /// and calls Resources.UnloadUnusedAssets. Clearing the Image first means the sprite made in
    /// ShowSetCreatWindows is no longer held by this panel when unused assets are collected.
    /// </summary>
    public void ColoseSetCreatWindows()
    {
        SetCreatWindows.transform.FindChild("ProductSet").GetComponent<RectTransform>().DOLocalMoveX(-1024, AnimSpeed, true).OnComplete(() =>
        {
            SetCreatWindows.transform.FindChild("ProductSet/ProductImage").GetComponent<Image>().sprite = null;
            SetCreatWindows.SetActive(false);
            Resources.UnloadUnusedAssets();
        });
    }

    /// <summary>
    /// Asks for confirmation. On Ok it destroys the current ModeBase object, read at the moment Ok
    /// is pressed, and closes the settings panel. Cancel leaves everything unchanged.
    /// </summary>
    public void DeleteCreatBase()
    {
        UguiMessageBox.Show("提示", "是否要删除该产品？", UguiMessageButtonStyle.OkAndCanel, (Ubtn) =>
        {
            if (Ubtn == UguiMessageButton.Ok)
            {
                Destroy(DragMode.ModeBase.gameObject);
                ColoseSetCreatWindows();
            }
        });
    }

    /// <summary>
    /// Writes only when the value differs, so the property setter does not run again for an echo
    /// from the panel being filled.
    /// </summary>
    public void SetZhuanFeng(Toggle Tog)
    {
        if (DragMode.ModeBase.IsZhuanFeng != Tog.isOn)
        {
            DragMode.ModeBase.IsZhuanFeng = Tog.isOn;
        }
    }

    /// <summary>
    /// Applies the slider value to the current object and mirrors it as text in the width input
    /// field, keeping the two controls in step.
    /// </summary>
    public void SetModeWidth(Slider WidthSlider)
    {
        if (DragMode.ModeBase != null)
        {
            DragMode.ModeBase.SetWidth(WidthSlider.value);
            SetCreatWindows.transform.FindChild("ProductSet/WidthInputField").GetComponent<InputField>().text = WidthSlider.value.ToString();
            Debug.Log("ok2");
        }
    }

    /// <summary>
    /// Applies typed text as a width after parsing and clamping it to the slider's range. Both the
    /// input field and the slider are updated to the value used.
    /// </summary>
    public void SetModeWidthInputFiled(InputField TextBox)
    {
        if (DragMode.ModeBase != null)
        {
            Slider WidthSlider = SetCreatWindows.transform.FindChild("ProductSet/WidthSlider").GetComponent<Slider>();
            // Empty or non-numeric text is put back to the slider's width.
            float NewWidth;
            if (!float.TryParse(TextBox.text, out NewWidth))
            {
                NewWidth = WidthSlider.value;
                TextBox.text = NewWidth.ToString();
            }
            // Example: a slider range of 0.5 to 3 with "5" typed gives text "3" and width 3. With
            // "abc" typed and the slider at 1.2, the text goes back to "1.2".
            if (NewWidth > WidthSlider.maxValue)
            {
                TextBox.text = WidthSlider.maxValue.ToString();
                NewWidth = WidthSlider.maxValue;
            }
            if (NewWidth < WidthSlider.minValue)
            {
                TextBox.text = WidthSlider.minValue.ToString();
                NewWidth = WidthSlider.minValue;
            }
            DragMode.ModeBase.SetWidth(NewWidth);
            // Setting the slider raises its change event when the value changes. If SetModeWidth
            // is wired to it, SetWidth is applied a second time with the same value.
            WidthSlider.value = NewWidth;
        }
    }

    /// <summary>
    /// Same compare-before-write as SetZhuanFeng, but with a null check on ModeBase first.
    /// </summary>
    public void SetModeLockPosition(Toggle Tog)
    {
        if (DragMode.ModeBase != null)
        {
            if (DragMode.ModeBase.IsLockPosition != Tog.isOn)
            {
                DragMode.ModeBase.IsLockPosition = Tog.isOn;
            }
        }
    }
    /// <summary>
    /// 下左上右面板点击事件
    /// </summary>
    /// <param name="Tog"></param>
    public void ControllerButton_Click(Toggle Tog)
    {
        Tog.interactable = false;
        if (Tog.isOn)
        {
            Tog.transform.FindChild("BackGround").gameObject.SetActive(false);
            Tog.transform.FindChild("CheckMark").gameObject.SetActive(true);
            Tog.targetGraphic = Tog.transform.FindChild("CheckMark").GetComponent<Graphic>();
            // Restores the sizes captured in InitializeUI; the bottom bar takes BottomList's
            // current size, so a list that has grown since start is used.
            Left.DOSizeDelta(LeftSize, AnimSpeed);
            Bottom.DOSizeDelta(BottomList.sizeDelta, AnimSpeed).OnComplete(() =>
            {
                BottomMiddle.SetActive(true);
                Tog.interactable = true;
                // Only a window still at x = 0 was on screen when the bars collapsed, so only that
                // one is reactivated; parked windows at -900 stay hidden.
                if (ShowWindows != null)
                    if (ShowWindows.anchoredPosition.x == 0)
                        ShowWindows.gameObject.SetActive(true);
            });
        }
        else
        {
            Tog.transform.FindChild("BackGround").gameObject.SetActive(true);
            Tog.transform.FindChild("CheckMark").gameObject.SetActive(false);
            Tog.targetGraphic = Tog.transform.FindChild("BackGround").GetComponent<Graphic>();
            // Hides the on-screen window without moving it, so it keeps x = 0 and the expand
            // branch above can find and reshow it.
            if (ShowWindows != null)
                if (ShowWindows.anchoredPosition.x == 0 && ShowWindows.gameObject.activeSelf)
                    ShowWindows.gameObject.SetActive(false);
            BottomMiddle.SetActive(false);
            // Collapses Left to zero height and Bottom to zero width while each keeps its other
            // dimension.
            Left.DOSizeDelta(new Vector2(Left.sizeDelta.x, 0), AnimSpeed);
            Bottom.DOSizeDelta(new Vector2(0, Bottom.sizeDelta.y), AnimSpeed).OnComplete(() =>
            {
                Tog.interactable = true;
            });
        }
    }
    /// <summary>
    /// 展开铺贴方法面板
    /// </summary>
    /// <param name="Btn"></param>
    public void ShowPavingPanel_Click(Button Btn)
    {
        if (!BottomMiddle.activeSelf)
        {
            BottomMiddle.SetActive(true);
        }
        if (ShowPavingPanel != null)
        {
            ShowPavingPanel.gameObject.SetActive(false);
        }
        // Example: Convention clicked twice. The first click sets ShowPavingPanel to
        // ConventionPanel and activates it; the second hides it, finds it equal, and sets null. A
        // button name not listed here hides the current panel but leaves ShowPavingPanel pointing
        // at it.
        switch (Btn.name)
        {
            case "Convention":
                if (ShowPavingPanel != ConventionPanel)
                {
                    ShowPavingPanel = ConventionPanel;
                    // The list is built on first open only, while it has no entries, so reopening
                    // reuses the thumbnails already created.
                    if (ConventionList.childCount == 0)
                    {
                        CreatConventionList();
                    }
                    ShowPavingPanel.gameObject.SetActive(true);
                }
                else
                {
                    ShowPavingPanel = null;
                }
                break;
            case "Irregular":
                if (ShowPavingPanel != IrregularPanel)
                {
                    ShowPavingPanel = IrregularPanel;
                    if (IrregularList.childCount == 0)
                    {
                        CreatIrregularList();
                    }
                    ShowPavingPanel.gameObject.SetActive(true);
                }
                else
                {
                    ShowPavingPanel = null;
                }
                break;
            case "Combination":
                if (ShowPavingPanel != CombinationPanel)
                {
                    ShowPavingPanel = CombinationPanel;
                    if (CombinationUIList.childCount == 0)
                    {
                        CreatCombinationList();
                    }
                    ShowPavingPanel.gameObject.SetActive(true);
                }
                else
                {
                    ShowPavingPanel = null;
                }
                break;
            case "Pinhua":
                if (ShowPavingPanel != PinhuaPanel)
                {
                    ShowPavingPanel = PinhuaPanel;
                    if (PinhuaUIList.childCount == 0)
                    {
                        CreatPinhua();
                    }
                    ShowPavingPanel.gameObject.SetActive(true);
                }
                else
                {
                    ShowPavingPanel = null;
                }
                break;
        }

    }
    /// <summary>
    /// 显示和摘冚产品面板
    /// </summary>
    /// <param name="Tog"></param>
    public void ProductShow(Toggle Tog)
    {
        Tog.interactable = false;
        if (Tog.isOn)
        {
            Tog.transform.FindChild("BackGround").gameObject.SetActive(false);
            Tog.transform.FindChild("CheckMark").gameObject.SetActive(true);
            Tog.targetGraphic = Tog.transform.FindChild("CheckMark").GetComponent<Graphic>();
            ProductButtonPanel.DOSizeDelta(new Vector2(120, 60), AnimSpeed, true).OnComplete(() =>
                {
                    ProductPanel.DOSizeDelta(ProductPanelSize, AnimSpeed).OnComplete(() =>
                    {
                        Tog.interactable = true;
                    });
                });
        }
        else
        {
            Tog.transform.FindChild("BackGround").gameObject.SetActive(true);
            Tog.transform.FindChild("CheckMark").gameObject.SetActive(false);
            Tog.targetGraphic = Tog.transform.FindChild("BackGround").GetComponent<Graphic>();
            // The height becomes the negative of GlobeClass.GetScaleSceneHeight(). A negative
            // sizeDelta makes a rect smaller than the span of its anchors.
            ProductPanel.DOSizeDelta(new Vector2(ProductPanelSize.x, -GlobeClass.GetScaleSceneHeight()), AnimSpeed).OnComplete(() =>
            {
                ProductButtonPanel.DOSizeDelta(new Vector2(0, 60), AnimSpeed, true).OnComplete(() =>
                {
                    Tog.interactable = true;
                });
            });
        }
    }
    /// <summary>
    /// 切换为EPS和线条选择
    /// </summary>
    /// <param name="Tog"></param>
    public void ChangeProductAndStyle(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            switch (Tog.name)
            {
                case "Product":
                    Product.gameObject.SetActive(true);
                    Product.DOLocalMoveX(0, AnimSpeed);
                    Style.DOLocalMoveX(180, AnimSpeed).OnComplete( () => 
                    {
                        Style.gameObject.SetActive(false);
                    });
                    break;
                case "Style":
                    Style.gameObject.SetActive(true);
                    Style.DOLocalMoveX(0, AnimSpeed);
                    Product.DOLocalMoveX(-180, AnimSpeed).OnComplete(() =>
                    {
                        Product.gameObject.SetActive(false);
                        // Styles load after Product has slid away, and again each time the Style
                        // view is chosen.
                        PSBLoadProduct.Init.LoadStyle();
                    });
                    break;
            }
        }
        else
        {
            Tog.interactable = true;
        }
    }
    /// <summary>
    /// 弹出帮助说明
    /// </summary>
    public void Help_Click()
    {
        // Opens the help content registered under the key DIYHelp.
        HelpController.HelpShow("DIYHelp");
    }
    /// <summary>
    /// 下部按钮显示面板
    /// </summary>
    /// <param name="Tog"></param>
    public void BottomButtonValueChange(Toggle Tog)
    {
        QuanjingBtn.isOn = false;        
        if (ShowWindows != null)
        {
            Vector2 showWindowsPosition = ShowWindows.anchoredPosition;
            if (showWindowsPosition.x>-800)
            {
                // The parked window is captured locally because ShowWindows is reassigned below
                // before the tween finishes, and the callback must deactivate the old window, not
                // the new one.
                RectTransform tempWindows = ShowWindows;
                ShowWindows.DOAnchorPos(new Vector2(-900, 20), AnimSpeed).OnComplete(() =>
                {
                    tempWindows.gameObject.SetActive(false);
                });
            }  
        }        
        if (Tog.isOn)
        {
            // Locked while on, so it goes off only through its toggle group or through code such
            // as QRCanel, CutCanel or CloseVRWindow.
            Tog.interactable = false;
            
            switch (Tog.name)
            {
                case "RejectButton":
                    // RejectController returns the window it opened, so the next bottom button can
                    // park it through ShowWindows.
                    ShowWindows = RejectController.Init.ShowWindow();
                    break;
                case "CutButton":
                    CutWindows.gameObject.SetActive(true);
                    CutWindows.DOAnchorPos(new Vector2(0, 20), AnimSpeed);
                    ShowWindows = CutWindows;
                    // Cutting starts on the texture currently selected in TextureController;
                    // CutCanel or turning the toggle off clears IsCut again.
                    CutController.UserCut.IsCut = true;
                    CutController.UserCut.GetProduct(TextureController.UserTexture.SelectTexture);
                    break;
                case "QRButton":
                    // Without a camera device a message is shown and the toggle is reverted. When
                    // this method is the toggle's change handler, setting isOn false reruns it
                    // through the off branch for QRButton.
                    if (WebCamTexture.devices.Length>0)
                    {
                        QRWindows.gameObject.SetActive(true);
                        QRWindows.DOAnchorPos(new Vector2(0, 20), AnimSpeed).OnComplete(() =>
                        {
                            // Scanning starts only after the window has finished sliding in.
                            ScanQRcode.UserQR.StartScanQR();
                        });
                        ShowWindows = QRWindows;
                    }
                    else
                    {
                        UguiMessageBox.Show("提示", "您的设备没有摄像头，无法开启二维码扫描功能");
                        Tog.interactable = true;
                        Tog.isOn = false;
                    }
                    break;
                case "SaveVRButton":
                    // The feature is gated on the character at index 3 of
                    // UserDataHelper.Permissions being "1". Otherwise the toggle is reverted and
                    // Ok opens GlobeClass.UpdateUrl.
                    if (UserDataHelper.Permissions.Substring(3, 1) == "1")
                    {
                        VRGameObject.SetActive(true);
                        // The VR panel is not stored in ShowWindows, so other bottom buttons do
                        // not park it; it closes through this toggle's off branch.
                        VRGameObject.transform.FindChild("VRPanel").GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, -15), AnimSpeed, true).OnComplete(() =>
                        {
                            VRController.Init.GetUserList();
                        });
                    }
                    else
                    {
                        Tog.interactable = true;
                        Tog.isOn = false;
                        UguiMessageBox.Show("提示", "您的账号没有该功能权限，是否获取权限？", UguiMessageButtonStyle.OkAndCanel, (Ubtn) =>
                        {
                            if (Ubtn == UguiMessageButton.Ok)
                            {
                                Application.OpenURL(GlobeClass.UpdateUrl);
                            }
                        });
                    }
                    break;
            }
        }
        else
        {
            Tog.interactable = true;
            switch (Tog.name)
            {
                case "CutButton":
                    CutController.UserCut.IsCut = false;
                    break;
                case "RejectButton":
                    RejectController.Init.RejectCanel();
                    break;
                case "QRButton":
                    // Scanning is stopped only while ResultText is null or empty; when it holds
                    // text, StopScanQR is not called here.
                    if (ScanQRcode.UserQR.ResultText == string.Empty || ScanQRcode.UserQR.ResultText == null)
                    {
                        ScanQRcode.UserQR.StopScanQR();
                    }
                    break;
                case "SaveVRButton":
                    // Slides the VR panel out, then deactivates it and closes the VR list, the
                    // reverse order of opening.
                    VRGameObject.transform.FindChild("VRPanel").GetComponent<RectTransform>().DOAnchorPos(new Vector2(-900, 20), AnimSpeed, true).OnComplete(() =>
                    {
                        VRGameObject.SetActive(false);
                        VRController.Init.CloseVRList();
                    });
                    break;
            }
        }
    }

    /// <summary>
    /// Shows or hides ModeClass.LocationObject with the toggle and does nothing when there is no
    /// such object. Unlike the other toggles, targetGraphic is left as it is.
    /// </summary>
    public void Location(Toggle Tog)
    {
        if (ModeStaticClass.ModeClass.LocationObject != null)
        {
            if (Tog.isOn)
            {
                Tog.transform.FindChild("BackGround").gameObject.SetActive(false);
                Tog.transform.FindChild("Mark").gameObject.SetActive(true);
                ModeStaticClass.ModeClass.LocationObject.SetActive(true);
            }
            else
            {
                Tog.transform.FindChild("BackGround").gameObject.SetActive(true);
                Tog.transform.FindChild("Mark").gameObject.SetActive(false);
                ModeStaticClass.ModeClass.LocationObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 二维码扫描取消
    /// </summary>
    public void QRCanel()
    {
        if (ScanQRcode.UserQR.ResultText == string.Empty || ScanQRcode.UserQR.ResultText == null)
        {
            ScanQRcode.UserQR.StopScanQR(); 
        }
        QRWindows.DOAnchorPos(new Vector2(-900, 20), AnimSpeed);
        QRButton.GetComponent<Toggle>().isOn = false;
    }
    /// <summary>
    /// 裁切取消
    /// </summary>
    public void CutCanel()
    {
        CutWindows.DOAnchorPos(new Vector2(-900, 20), AnimSpeed).OnComplete(() =>
        {
            CutWindows.gameObject.SetActive(false);
        });
        Cut.GetComponent<Toggle>().isOn = false;
        CutController.UserCut.DisMemory();
    }
    /// <summary>
    /// 应用裁切
    /// </summary>
    public void CutApply()
    {
        // The cut is applied before CutCanel runs, and DisMemory comes only at the end of
        // CutCanel.
        CutController.UserCut.SetFoorTex();
        CutCanel();
    }
    public void CloseVRWindow(Toggle Tog)
    {
        // Turning the toggle off lets its change handler do the closing, as in
        // BottomButtonValueChange's SaveVRButton branch.
        Tog.isOn = false;
    }
    /// <summary>
    /// 创建规律铺产品列表
    /// </summary>
    private void CreatConventionList()
    {
        // Returns at once; entries appear over later frames as each image finishes loading.
        StartCoroutine(GetConvention());
    }
    /// <summary>
    /// 获取规律铺产品列表
    /// </summary>
    /// <returns></returns>
    private IEnumerator GetConvention()
    {
        if (UserDataHelper.GetModeSumByType("Convention") == 0 || UserDataHelper.Permissions.Substring(2, 1) == "0")
        {
            FileInfo[] Files = new DirectoryInfo(GlobeClass.GetConventionImage_Path()).GetFiles("*.jpg");
            for (int Index = 0; Index < Files.Length; Index++)
            {
                // Index 0 to 10 load, so a folder of 15 JPG files gives at most 11 entries.
                if (Index > 10)
                    break;
                WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(Files[Index].FullName));
                yield return LoadTexture;
                if (string.IsNullOrEmpty(LoadTexture.error))
                {
                    GameObject go = Instantiate(Resources.Load("Convention/ConventionUIBase")) as GameObject;
                    // The entry takes the file name without its extension, for example "A12.jpg"
                    // becomes "A12". Convention_Click passes that name on, so it must match what
                    // SetConvention expects.
                    go.name = Files[Index].Name.Replace(Files[Index].Extension, string.Empty);
                    go.transform.SetParent(ConventionList);
                    // SetParent keeps world scale by default, so local scale is reset to 1 to
                    // match the list's layout.
                    go.transform.localScale = new Vector3(1f, 1f, 1f);
                    go.transform.FindChild("ConventionImage").GetComponent<RawImage>().texture = GlobeClass.ApplyTextureByTexture(LoadTexture.texture);
                    go.GetComponent<Toggle>().group = ConventionList.GetComponent<ToggleGroup>();
                    go.GetComponent<ToggleValueChange>().ValueChange += Convention_Click;
                    // The first entry that loads is switched on, so the list opens with one
                    // convention already selected.
                    if (ConventionList.childCount == 1)
                    {
                        ConventionList.GetChild(0).GetComponent<Toggle>().isOn = true;
                    }
                }
            }
        }
        else
        {
            DataTable Table = UserDataHelper.SelectModeByType("Convention");
            for (int Index = 0; Index < Table.Rows.Count; Index++)
            {
                WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetConventionImage_Path() + "/" + Table.Rows[Index]["mode_name"].ToString() + ".jpg"));
                yield return LoadTexture;
                if (string.IsNullOrEmpty(LoadTexture.error))
                {
                    GameObject go = Instantiate(Resources.Load("Convention/ConventionUIBase")) as GameObject;
                    go.name = Table.Rows[Index]["mode_name"].ToString();
                    go.transform.SetParent(ConventionList);
                    go.transform.localScale = new Vector3(1f, 1f, 1f);
                    go.transform.FindChild("ConventionImage").GetComponent<RawImage>().texture = GlobeClass.ApplyTextureByTexture(LoadTexture.texture);
                    go.GetComponent<Toggle>().group = ConventionList.GetComponent<ToggleGroup>();
                    go.GetComponent<ToggleValueChange>().ValueChange += Convention_Click;
                    if (ConventionList.childCount == 1)
                    {
                        ConventionList.GetChild(0).GetComponent<Toggle>().isOn = true;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 规律铺点击事件
    /// </summary>
    /// <param name="Tog"></param>
    private void Convention_Click(Toggle Tog)
    {
        if (Tog.isOn)
        {
            ConventionController.UserConvention.SetConvention(Tog.name);
        }
    }
    /// <summary>
    /// 创建不规律铺产品列表
    /// </summary>
    private void CreatIrregularList()
    {
        StartCoroutine(GetIrregular());
    }
    /// <summary>
    /// 获取不规律铺产品列表
    /// </summary>
    /// <returns></returns>
    private IEnumerator GetIrregular()
    {
        FileInfo[] Textures = new DirectoryInfo(GlobeClass.GetAssetBunlde_Path() + "/Irregular").GetFiles();
        foreach (FileInfo BundleFile in Textures)
        {
            if (!TextureAssetBundles.ContainsKey(BundleFile.Name))
            {
                WWW LoadAsset = new WWW("file://" + GlobeClass.EscapeURL(BundleFile.FullName));
                yield return LoadAsset;
                if (string.IsNullOrEmpty(LoadAsset.error))
                {
                    // A bundle that fails to load is not cached, so the next call tries it again.
                    TextureAssetBundles.Add(BundleFile.Name, LoadAsset.assetBundle);
                }
            }
        }

        if (UserDataHelper.GetModeSumByType("Irregular") == 0 || UserDataHelper.Permissions.Substring(2, 1) == "0")
        {
            FileInfo[] Files = new DirectoryInfo(GlobeClass.GetIrregularImage_Path()).GetFiles("*.jpg");
            for (int Index = 0; Index < Files.Length; Index++)
            {
                if (Index > 10)
                    break;
                WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(Files[Index].FullName));
                yield return LoadTexture;
                if (string.IsNullOrEmpty(LoadTexture.error))
                {
                    GameObject go = Instantiate(Resources.Load("Irregular/IrregularUIBase")) as GameObject;
                    go.name = Files[Index].Name.Replace(Files[Index].Extension, string.Empty);
                    go.transform.SetParent(IrregularList);
                    go.transform.localScale = new Vector3(1f, 1f, 1f);
                    go.transform.FindChild("IrregularImage").GetComponent<RawImage>().texture = GlobeClass.ApplyTextureByTexture(LoadTexture.texture);
                    go.GetComponent<Toggle>().group = IrregularList.GetComponent<ToggleGroup>();
                    go.GetComponent<ToggleValueChange>().ValueChange += Irregular_Click;
                }
            }
        }
        else
        {
            DataTable Table = UserDataHelper.SelectModeByType("Irregular");
            for (int Index = 0; Index < Table.Rows.Count; Index++)
            {
                WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetIrregularImage_Path() + "/" + Table.Rows[Index]["mode_name"].ToString() + ".jpg"));
                yield return LoadTexture;
                if (string.IsNullOrEmpty(LoadTexture.error))
                {
                    GameObject go = Instantiate(Resources.Load("Irregular/IrregularUIBase")) as GameObject;
                    go.name = Table.Rows[Index]["mode_name"].ToString();
                    go.transform.SetParent(IrregularList);
                    go.transform.localScale = new Vector3(1f, 1f, 1f);
                    go.transform.FindChild("IrregularImage").GetComponent<RawImage>().texture = GlobeClass.ApplyTextureByTexture(LoadTexture.texture);
                    go.GetComponent<Toggle>().group = IrregularList.GetComponent<ToggleGroup>();
                    go.GetComponent<ToggleValueChange>().ValueChange += Irregular_Click;
                }
            }
        }
    }
    /// <summary>
    /// 按类型切换对原本按钮面板的收合动画和新面板的比箱
    /// </summary>
    /// <param name="Window"></param>
    private void PavingWindowChange(RectTransform Window)
    {
        if (ShowWindows != null)
        {
            Vector2 showWindowsPosition = ShowWindows.anchoredPosition;
            if (showWindowsPosition.x > -800 && ShowWindows != Window)
            {
                RectTransform tempWindows = ShowWindows;
                ShowWindows.DOAnchorPos(new Vector2(-900, 20), AnimSpeed).OnComplete(() =>
                {
                    tempWindows.gameObject.SetActive(false);
                });
            }
        }
        // Example: Window mid-slide-out at x = -400 counts as hidden and is brought back. Window
        // already at x = 0 is left as it is, and ShowWindows is not reassigned.
        if (Window.anchoredPosition.x < 0)
        {
            ShowWindows = Window;
            Window.gameObject.SetActive(true);
            Window.DOAnchorPos(new Vector2(0, 20), AnimSpeed);
        }
    }
    /// <summary>
    /// 不规律铺点击事件
    /// </summary>
    /// <param name="Tog"></param>
    private void Irregular_Click(Toggle Tog)
    {
        if (Tog.isOn)
        {
            PavingWindowChange(IrregularWindows);
            TextureController.UserTexture.PavingType = PavingMethod.Irregular;
            IrregularController.UserIrregular.CreatMode(Tog.name);
        }
    }
    /// <summary>
    /// Reopens the irregular window without rebuilding the mode.
    /// </summary>
    public void Irregular_Show()
    {
        PavingWindowChange(IrregularWindows);
    }
    /// <summary>
    /// 不规律铺取消
    /// </summary>
    public void Irregular_Canel()
    {
        TextureController.UserTexture.PavingType = PavingMethod.Conventional;
        IrregularController.UserIrregular.ClearIrregular();
        IrregularWindows.DOAnchorPos(new Vector2(-900, 20), AnimSpeed).OnComplete(() =>
        {
            IrregularWindows.gameObject.SetActive(false);
        });
    }
    /// <summary>
    /// 不规律铺应用
    /// </summary>
    public void Irregular_Apply()
    {
        IrregularController.UserIrregular.GetIrregularTexture();
        TextureController.UserTexture.PavingType = PavingMethod.Irregular;
        IrregularWindows.DOAnchorPos(new Vector2(-900, 20), AnimSpeed).OnComplete(() =>
        {
            IrregularWindows.gameObject.SetActive(false);
        });
    }
    /// <summary>
    /// 创建花片产品列表
    /// </summary>
    public void CreatCombinationList()
    {
        switch (CombinationClass.CmbObject.Type)
        {
            case CombinationType.huapian:
                 StartCoroutine(GetCombination("huapian", false));
                break;
            case CombinationType.zjbdx:
                StartCoroutine(GetCombination("zjbdx", false));
               break;
        }
    }
    /// <summary>
    /// 组合铺类型切换
    /// </summary>
    /// <param name="Tog"></param>
    public void ChangeCombinationType(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            StartCoroutine(GetCombination(Tog.name, true));
        }
        else
        {
            Tog.interactable = true;
        }
    }
    /// <summary>
    /// 获取组合铺产品列表
    /// </summary>
    /// <param name="type"></param>
    /// <param name="IsClick"></param>
    /// <returns></returns>
    private IEnumerator GetCombination(string type, bool IsClick)
    {
        FileInfo[] Textures = new DirectoryInfo(GlobeClass.GetAssetBunlde_Path() + "/Combination").GetFiles();
        foreach (FileInfo BundleFile in Textures)
        {
            if (!TextureAssetBundles.ContainsKey(BundleFile.Name))
            {
                WWW LoadAsset = new WWW("file://" + GlobeClass.EscapeURL(BundleFile.FullName));
                yield return LoadAsset;
                // The other list of this folder may have added it while this one waited.
                if (string.IsNullOrEmpty(LoadAsset.error) && !TextureAssetBundles.ContainsKey(BundleFile.Name))
                {
                    TextureAssetBundles.Add(BundleFile.Name, LoadAsset.assetBundle);
                }
            }
        }
        FileInfo[] Files = null;
        WWW LoadTexture = null;
        switch (type)
        {
            case "huapian":
                CombinationClass.CmbObject.Type = CombinationType.huapian;
                CombinationClass.CmbObject.ZjBaxPanelObject.gameObject.SetActive(false);
                CombinationClass.CmbObject.ComBinationObject.gameObject.SetActive(true);
                ClearList(CombinationUIList);

                CombinationUIList.GetComponent<GridLayoutGroup>().cellSize = new Vector2(40, 40);
                CombinationUIList.anchoredPosition = new Vector2(0, 0);
                // One frame passes so the Destroy calls queued by ClearList have taken effect
                // before new entries are added.
                yield return null;
                // Same source choice as GetConvention, keyed by "Combination-huapian".
                if (UserDataHelper.GetModeSumByType("Combination-huapian") == 0 || UserDataHelper.Permissions.Substring(2, 1) == "0")
                {
                    Files = new DirectoryInfo(GlobeClass.GetHuapianImage_Path()).GetFiles("*.jpg");
                    for (int Index = 0; Index < Files.Length; Index++)
                    {
                        if (Index > 10)
                            break;
                        LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(Files[Index].FullName));
                        yield return LoadTexture;
                        if (string.IsNullOrEmpty(LoadTexture.error))
                        {
                            // Stops adding if the type changed while this image loaded. Example:
                            // huapian is loading and the user picks zjbdx; that call clears the
                            // list, and this coroutine breaks out at its next successful load.
                            if (CombinationClass.CmbObject.Type == CombinationType.huapian)
                            {
                                GameObject go = Instantiate(Resources.Load("Huapian/CombinationUIBase")) as GameObject;
                                go.name = Files[Index].Name.Replace(Files[Index].Extension, string.Empty);
                                go.transform.FindChild("CombinationImage").GetComponent<RawImage>().texture = GlobeClass.ApplyTextureByTexture(LoadTexture.texture);
                                go.GetComponent<RectTransform>().SetParent(CombinationUIList);
                                go.GetComponent<Toggle>().group = CombinationUIList.GetComponent<ToggleGroup>();
                                go.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                                go.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                                go.GetComponent<ToggleValueChange>().ValueChange += Huapian_Click;
                                // The first entry is switched on only when a type toggle was
                                // clicked; later entries are set off explicitly, so the group
                                // starts with at most one selected.
                                if (CombinationUIList.childCount == 1)
                                {
                                    if (IsClick)
                                    {
                                        go.GetComponent<Toggle>().isOn = true;
                                    }
                                }
                                else
                                {
                                    go.GetComponent<Toggle>().isOn = false;
                                }
                                yield return null;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    DataTable Table = UserDataHelper.SelectModeByType("Combination-huapian");
                    for (int Index = 0; Index < Table.Rows.Count; Index++)
                    {
                        LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetHuapianImage_Path() + "/" + Table.Rows[Index]["mode_name"].ToString() + ".jpg"));
                        yield return LoadTexture;
                        if (string.IsNullOrEmpty(LoadTexture.error))
                        {
                            if (CombinationClass.CmbObject.Type == CombinationType.huapian)
                            {
                                GameObject go = Instantiate(Resources.Load("Huapian/CombinationUIBase")) as GameObject;
                                go.name = Table.Rows[Index]["mode_name"].ToString();
                                go.transform.FindChild("CombinationImage").GetComponent<RawImage>().texture = GlobeClass.ApplyTextureByTexture(LoadTexture.texture);
                                go.GetComponent<RectTransform>().SetParent(CombinationUIList);
                                go.GetComponent<Toggle>().group = CombinationUIList.GetComponent<ToggleGroup>();
                                go.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                                go.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                                go.GetComponent<ToggleValueChange>().ValueChange += Huapian_Click;
                                if (CombinationUIList.childCount == 1)
                                {
                                    if (IsClick)
                                    {
                                        go.GetComponent<Toggle>().isOn = true;
                                    }
                                }
                                else
                                {
                                    go.GetComponent<Toggle>().isOn = false;
                                }
                                yield return null;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
                break;
            case "zjbdx":
                CombinationClass.CmbObject.Type = CombinationType.zjbdx;
                CombinationClass.CmbObject.ZjBaxPanelObject.gameObject.SetActive(true);
                CombinationClass.CmbObject.ComBinationObject.gameObject.SetActive(false);
                ClearList(CombinationUIList);
                // zjbdx entries use 200 by 40 cells against 40 by 40 for huapian; the scroll
                // position is reset so the new list starts at its top.
                CombinationUIList.anchoredPosition = new Vector2(0, 0);
                CombinationUIList.GetComponent<GridLayoutGroup>().cellSize = new Vector2(200, 40);
                yield return null;
                // Same source choice, keyed by "Combination-zjbdx", with the same 11-file limit.
                if (UserDataHelper.GetModeSumByType("Combination-zjbdx") == 0 || UserDataHelper.Permissions.Substring(2, 1) == "0")
                {
                    Files = new DirectoryInfo(GlobeClass.GetZjbdxImage_Path()).GetFiles("*.jpg");
                    for (int Index = 0; Index < Files.Length; Index++)
                    {
                        if (Index > 10)
                            break;
                        LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(Files[Index].FullName));
                        yield return LoadTexture;
                        if (string.IsNullOrEmpty(LoadTexture.error))
                        {
                            if (CombinationClass.CmbObject.Type == CombinationType.zjbdx)
                            {
                                GameObject go = Instantiate(Resources.Load("ZjBdx/CombinationUIBase")) as GameObject;
                                go.name = Files[Index].Name.Replace(Files[Index].Extension, string.Empty);
                                go.transform.FindChild("CombinationImage").GetComponent<RawImage>().texture = GlobeClass.ApplyTextureByTexture(LoadTexture.texture);
                                go.GetComponent<RectTransform>().SetParent(CombinationUIList);
                                go.GetComponent<Toggle>().group = CombinationUIList.GetComponent<ToggleGroup>();
                                go.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                                go.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                                go.GetComponent<ToggleValueChange>().ValueChange += ZjBdx_Click;
                                if (CombinationUIList.childCount == 1)
                                {
                                    if (IsClick)
                                    {
                                        go.GetComponent<Toggle>().isOn = true;
                                    }
                                }
                                else
                                {
                                    go.GetComponent<Toggle>().isOn = false;
                                }
                                yield return null;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    DataTable Table = UserDataHelper.SelectModeByType("Combination-zjbdx");
                    for (int Index = 0; Index < Table.Rows.Count; Index++)
                    {
                        LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetZjbdxImage_Path() + "/" + Table.Rows[Index]["mode_name"].ToString() + ".jpg"));
                        yield return LoadTexture;
                        if (string.IsNullOrEmpty(LoadTexture.error))
                        {
                            if (CombinationClass.CmbObject.Type == CombinationType.zjbdx)
                            {
                                GameObject go = Instantiate(Resources.Load("ZjBdx/CombinationUIBase")) as GameObject;
                                go.name = Table.Rows[Index]["mode_name"].ToString();
                                go.transform.FindChild("CombinationImage").GetComponent<RawImage>().texture = GlobeClass.ApplyTextureByTexture(LoadTexture.texture);
                                go.GetComponent<RectTransform>().SetParent(CombinationUIList);
                                go.GetComponent<Toggle>().group = CombinationUIList.GetComponent<ToggleGroup>();
                                go.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                                go.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                                go.GetComponent<ToggleValueChange>().ValueChange += ZjBdx_Click;
                                if (CombinationUIList.childCount == 1)
                                {
                                    if (IsClick)
                                    {
                                        go.GetComponent<Toggle>().isOn = true;
                                    }
                                }
                                else
                                {
                                    go.GetComponent<Toggle>().isOn = false;
                                }
                                yield return null;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
                break;
        }
        // Frees textures from the entries ClearList destroyed, once loading has finished.
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// 花片点击事件
    /// </summary>
    /// <param name="Tog"></param>
    private void Huapian_Click(Toggle Tog)
    {
        if (Tog.isOn)
        {
            PavingWindowChange(CombinationWindows);
            CombinationClass.CmbObject.CreatCombinationMode(Tog.name);
        }
    }
    /// <summary>
    /// 直角百搭线点击事件
    /// </summary>
    /// <param name="Tog"></param>
    private void ZjBdx_Click(Toggle Tog)
    {
        if (Tog.isOn)
        {
            PavingWindowChange(CombinationWindows);
            CombinationClass.CmbObject.CreatCombinationMode(Tog.name);
        }
    }

    /// <summary>
    /// 组合铺取消
    /// </summary>
    public void Combination_Canel()
    {
        CombinationClass.CmbObject.ClearCombination();
        CombinationClass.CmbObject.IsChangeTexture = false;
        CombinationWindows.DOAnchorPos(new Vector2(-900, 20), AnimSpeed).OnComplete(() =>
        {
            CombinationWindows.gameObject.SetActive(false);
        });
    }
    /// <summary>
    /// 关闭铺贴面板清空产品列表
    /// </summary>
    /// <param name="List"></param>
    private void ClearList(RectTransform List)
    {
        for (int Index = 0; Index < List.childCount; Index++)
        {
            Destroy(List.GetChild(Index).gameObject);
        }
        List.DetachChildren();
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// 打开拼花面板
    /// </summary>
    public void ShowPinhuaWidows()
    {
        PavingWindowChange(PinhuaWindows);
        PinhuaController.UserController.IsChangeTexture = true;
    }
    /// <summary>
    /// 创建拼花列表
    /// </summary>
    public void CreatPinhua()
    {
        StartCoroutine("GetPinhua");
    }
    /// <summary>
    /// 获取拼花列表
    /// </summary>
    /// <returns></returns>
    private IEnumerator GetPinhua()
    {
        FileInfo[] Textures = new DirectoryInfo(GlobeClass.GetAssetBunlde_Path() + "/Combination").GetFiles();
        foreach (FileInfo BundleFile in Textures)
        {
            if (!TextureAssetBundles.ContainsKey(BundleFile.Name))
            {
                WWW LoadAsset = new WWW("file://" + GlobeClass.EscapeURL(BundleFile.FullName));
                yield return LoadAsset;
                // The other list of this folder may have added it while this one waited.
                if (string.IsNullOrEmpty(LoadAsset.error) && !TextureAssetBundles.ContainsKey(BundleFile.Name))
                {
                    TextureAssetBundles.Add(BundleFile.Name, LoadAsset.assetBundle);
                }
            }
        }
        // Same source choice as the other lists, keyed by "Pinhua", with at most 11 files from the
        // folder.
        if (UserDataHelper.GetModeSumByType("Pinhua") == 0 || UserDataHelper.Permissions.Substring(2, 1) == "0")
        {
            FileInfo[] Files = new DirectoryInfo(GlobeClass.GetPinhuaImage_Path()).GetFiles("*.jpg");
            for (int Index = 0; Index < Files.Length; Index++)
            {
                if (Index > 10)
                    break;
                WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(Files[Index].FullName));
                yield return LoadTexture;
                if (string.IsNullOrEmpty(LoadTexture.error))
                {
                    GameObject go = Instantiate(Resources.Load("Pinhua/PinhuaUIBase")) as GameObject;
                    go.name = Files[Index].Name.Replace(Files[Index].Extension, string.Empty);
                    go.transform.FindChild("PinhuaImage").GetComponent<RawImage>().texture = GlobeClass.ApplyTextureByTexture(LoadTexture.texture);
                    go.GetComponent<RectTransform>().SetParent(PinhuaUIList);
                    go.GetComponent<Toggle>().group = PinhuaUIList.GetComponent<ToggleGroup>();
                    go.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                    go.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                    go.GetComponent<ToggleValueChange>().ValueChange += Pinhua_Click;
                    go.GetComponent<Toggle>().isOn = false;

                    // Yielding 0 waits one frame just like yielding null, so one entry is added
                    // per frame.
                    yield return 0;
                }
            }
            Files = null;
        }
        else
        {
            DataTable Table = UserDataHelper.SelectModeByType("Pinhua");
            for (int Index = 0; Index < Table.Rows.Count; Index++)
            {
                WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetPinhuaImage_Path() + "/" + Table.Rows[Index]["mode_name"].ToString() + ".jpg"));
                yield return LoadTexture;
                if (string.IsNullOrEmpty(LoadTexture.error))
                {
                    GameObject go = Instantiate(Resources.Load("Pinhua/PinhuaUIBase")) as GameObject;
                    go.name = Table.Rows[Index]["mode_name"].ToString();
                    go.transform.FindChild("PinhuaImage").GetComponent<RawImage>().texture = GlobeClass.ApplyTextureByTexture(LoadTexture.texture);
                    go.GetComponent<RectTransform>().SetParent(PinhuaUIList);
                    go.GetComponent<Toggle>().group = PinhuaUIList.GetComponent<ToggleGroup>();
                    go.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                    go.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                    go.GetComponent<ToggleValueChange>().ValueChange += Pinhua_Click;
                    go.GetComponent<Toggle>().isOn = false;

                    yield return null;
                }
            }
        }
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// 拼花点击事件
    /// </summary>
    /// <param name="Tog"></param>
    private void Pinhua_Click(Toggle Tog)
    {
        if (Tog.isOn)
        {
            PavingWindowChange(PinhuaWindows);
            PinhuaController.UserController.IsChangeTexture = true;
            PinhuaController.UserController.CreatPinHua(Tog.name);
        }
    }
    /// <summary>
    /// 拼花取消
    /// </summary>
    public void Pinhua_Canel()
    {
        PinhuaWindows.DOAnchorPos(new Vector2(-900, 20), AnimSpeed).OnComplete(() =>
        {
            PinhuaWindows.gameObject.SetActive(false);
        });
        PinhuaController.UserController.IsChangeTexture = false;
    }
    /// <summary>
    /// 拼花应用
    /// </summary>
    public void Pinhua_Apply()
    {
        // Because of this order, SavePinhua runs with IsChangeTexture already false.
        Pinhua_Canel();
        PinhuaController.UserController.SavePinhua();
    }
    /// <summary>
    /// 拼花删除
    /// </summary>
    public void Pinhua_Delete()
    {
        // The controller's UIPinhua object is destroyed and its reference cleared before
        // DeletePinhua runs. Unused assets are unloaded afterwards.
        Pinhua_Canel();
        Destroy(PinhuaController.UserController.UIPinhua);
        PinhuaController.UserController.UIPinhua = null;
        PinhuaController.UserController.DeletePinhua();
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// 材质旋转移动开启
    /// </summary>
    /// <param name="Tog"></param>
    public void RotateAndMove_Click(Toggle Tog)
    {
        // Rotate and move are exclusive: switching one on turns the other off through SelectedToggle.
        // Panorama is turned off so camera orbiting does not take the drag input.
        if (Tog.isOn)
        {
            // Example: rotate on, then move on. Rotate is switched off here; its off branch clears
            // SelectedToggle and IsRotate. Then SelectedToggle becomes move and IsMove is set.
            if (SelectedToggle != null)
            {
                if (SelectedToggle!=Tog)
                {
                    SelectedToggle.isOn = false;
                }
            }
            SelectedToggle = Tog;
            QuanjingBtn.isOn = false;
            Tog.transform.FindChild("BackGround").gameObject.SetActive(false);
            Tog.transform.FindChild("Mark").gameObject.SetActive(true);
            // A toggle with any other name only swaps its visuals.
            switch (Tog.name)
            {
                case "RotateButton":
                    TextureController.UserTexture.IsRotate = true;
                    break;
                case "MoveButton":
                    TextureController.UserTexture.IsMove = true;
                    break;
            }
        }
        else
        {
            // SelectedToggle is cleared only when the toggle being turned off is the selected one. This
            // guards against the off-event that is triggered from the on-branch.
            if (SelectedToggle != null)
            {
                if (SelectedToggle == Tog)
                {
                    SelectedToggle = null;
                }
            }
            Tog.transform.FindChild("BackGround").gameObject.SetActive(true);
            Tog.transform.FindChild("Mark").gameObject.SetActive(false);
            switch (Tog.name)
            {
                case "RotateButton":
                    TextureController.UserTexture.IsRotate = false;
                    break;
                case "MoveButton":
                    TextureController.UserTexture.IsMove = false;
                    break;
            }
        }
    }
    /// <summary>
    /// 返回素材库按钮点击事件
    /// </summary>
    public void BackSceneKu()
    {
        ClearAssets();
        Scene HiddenScene = UnityEngine.SceneManagement.SceneManager.GetSceneByName(GlobeClass.HideScene);
        if (HiddenScene.IsValid())
        {
            Scene ActiveScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
            // The hidden scene becomes active before the current scene is unloaded, so the active
            // scene is never the one being removed.
            UnityEngine.SceneManagement.SceneManager.SetActiveScene(HiddenScene);
            UnityEngine.SceneManagement.SceneManager.UnloadScene(ActiveScene);
            GameObject[] Roots = HiddenScene.GetRootGameObjects();
            for (int Index = 0; Index < Roots.Length; Index++)
			{
                Roots[Index].SetActive(true);
			    
			}
            FloatingController.Show();
            Resources.UnloadUnusedAssets();
        }
        else
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("PeiZhuan");
        }
    }

    /// <summary>
    /// Unload(false) keeps objects already taken from the bundles. The dictionary entries remain
    /// after this call.
    /// </summary>
    private void ClearAssets()
    {
        foreach (var Bundle in TextureAssetBundles)
        {
            Bundle.Value.Unload(false);
        }
    }
    /// <summary>
    /// 撤销修改
    /// </summary>
    public void CheXiao()
    {
        TextureController.UserTexture.UndoModePaving();
        ChexiaoBtn.interactable = false;
        HuanyuanBtn.interactable = true;
    }
    /// <summary>
    /// 还原修改
    /// </summary>
    public void Huanyuan()
    {
        TextureController.UserTexture.ReductionModePaving();
        ChexiaoBtn.interactable = true;
        HuanyuanBtn.interactable = false;
    }
    /// <summary>
    /// 显示产品信息
    /// </summary>
    public void ShowProductImage()
    {
        string ProductInfo = string.Empty;
        foreach (XmlNode ProductNode in GlobeClass.ProductNodes)
        {
            if (ProductNode.Attributes["title"].Value == TextureController.UserTexture.SelectTextureName)
            {
                string ProductName = ProductNode.Attributes["title"].Value;
                string Size = ProductNode.Attributes["size"].Value;
                if (!string.IsNullOrEmpty(ProductName))
                {
                    // Example: title "A1" and size "1200x600" give the product label with A1,
                    // eight spaces, then the size label with 1200x600. An empty size leaves only
                    // the first part.
                    ProductInfo = "产品编号：" + ProductName + "        ";
                }
                if (!string.IsNullOrEmpty(Size))
                {
                    ProductInfo += "大板规格：" + Size;
                }
                uguiShowProduct.Show("file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + ProductNode.Attributes["bigthumb"].Value), ProductInfo);

                return;
            }
        }
    }
    /// <summary>
    /// 获取图片，触发分享界面，隐藏UI面板
    /// </summary>
    public void Share_Click()
    {
        StartCoroutine("GetImageForShare");       
    }

    /// <summary>
    /// Hides the UI and the location object, waits until the frame is rendered without them, and
    /// saves the full screen as SceneImage.jpg in the user folder. It then restores what it hid and
    /// passes the file path to the share screen.
    /// </summary>
    private IEnumerator GetImageForShare()
    {
        UIWindow.SetActive(false);
        bool LocationShow = false;
        if (ModeStaticClass.ModeClass.LocationObject != null)
        {
            LocationShow = ModeStaticClass.ModeClass.LocationObject.activeSelf;
        }
        // The previous visibility is remembered, so the location object is shown again only if it
        // was visible before.
        if (LocationShow)            
        {
            ModeStaticClass.ModeClass.LocationObject.SetActive(false);
        }
        yield return new WaitForEndOfFrame();
        int Texturewidth = Screen.width;
        int Textureheight = Screen.height;
        Texture2D Screenshot = new Texture2D(Texturewidth, Textureheight, TextureFormat.RGB24, false /* mipmap */);
        // ReadPixels copies the rendered screen from the bottom-left corner into the texture.
        // EncodeToJPG at quality 90 then writes it, replacing any earlier SceneImage.jpg.
        Screenshot.ReadPixels(new Rect(0, 0, Texturewidth, Textureheight), 0, 0, false);
        string ImagePath = GlobeClass.GetUser_FilePath()+"/SceneImage.jpg";
        System.IO.File.WriteAllBytes(ImagePath, Screenshot.EncodeToJPG(90));
        if (LocationShow)
        {
            ModeStaticClass.ModeClass.LocationObject.SetActive(true);
        }
        UIWindow.SetActive(true);
        ShareController.CreatShare(ImagePath);
    }

    /// <summary>
    /// Shows the JsqUI object; CloseJSQ hides it again.
    /// </summary>
    public void ShowJSQ()
    {
        JsqUI.SetActive(true);
    }
    public void CloseJSQ()
    {
        JsqUI.SetActive(false);
    }
}
