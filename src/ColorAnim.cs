/*
 * Colors a main graphic and a list of extra graphics by state: disabled when not interactable,
 * highlighted while the pointer is over the object, and normal otherwise. Disabled always wins
 * over highlighted. Pointer enter and exit events only record whether the pointer is inside, and
 * the interactable state comes from the Interactable property, which Update keeps equal to any
 * Selectable on the same object. Enabling, disabling and SetNormalColor all re-run the same
 * three-way choice in UpdateState.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class ColorAnim : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler
{
    /// <summary>
    /// Backing field for Interactable. Writing it directly, for example from the inspector, changes
    /// no color until Start, UpdateState or a later setter call.
    /// </summary>
    public bool interactable;
    public Graphic TargetGraphic;
    public Graphic[] TargetGraphicList;
    /// <summary>
    /// The setter recolors at once, but only when TargetGraphic is assigned. When it is null, the
    /// list graphics are left unchanged as well.
    /// </summary>
    public bool Interactable
    {
        get
        {
            return interactable;
        }
        set
        {
            interactable = value;
            if(TargetGraphic != null)
            {
                if(!value)
                {
                    TargetGraphic.color = DisabledColor;
                    SetTargetGraphicListColor(DisabledColor);
                }
                else if(isPointInside)
                {
                    TargetGraphic.color = HighlightedColor;
                    SetTargetGraphicListColor(HighlightedColor);
                }
                else
                {
                    TargetGraphic.color = NormalColor;
                    SetTargetGraphicListColor(NormalColor);
                }
            }
        }
    }
    /// <summary>
    /// All three colors default to white, so no state change is visible until they are set.
    /// </summary>
    public Color NormalColor = Color.white;
    public Color HighlightedColor = Color.white;
    public Color DisabledColor = Color.white;
    public void SetNormalColor(Color NewColor)
    {
        NormalColor = NewColor;
        UpdateState();
    }
    /// <summary>
    /// Set by the pointer handlers and cleared in OnDisable, so an object that is re-enabled does
    /// not keep a stale highlight.
    /// </summary>
    private bool isPointInside;
    void UpdateState()
    {
        if (interactable == false)
        {
            TargetGraphic.color = DisabledColor;
            SetTargetGraphicListColor(DisabledColor);
        }
        else if (isPointInside)
        {
            TargetGraphic.color = HighlightedColor;
            SetTargetGraphicListColor(HighlightedColor);
        }
        else
        {
            TargetGraphic.color = NormalColor;
            SetTargetGraphicListColor(NormalColor);
        }
    }
    /// <summary>
    /// Start picks only between disabled and normal, because the pointer is taken to be outside at
    /// startup.
    /// </summary>
    void Start()
    {
        if(interactable == false)
        {
            TargetGraphic.color = DisabledColor;
            SetTargetGraphicListColor(DisabledColor);
        }
        else
        {
            TargetGraphic.color = NormalColor;
            SetTargetGraphicListColor(NormalColor);
        }
    }
    /// <summary>
    /// Gives every entry of the list the same color as TargetGraphic. Each entry must be non-null.
    /// </summary>
    void SetTargetGraphicListColor(Color NewColor)
    {
        for(int i = 0; i < TargetGraphicList.Length; i++)
        {
            TargetGraphicList[i].color = NewColor;
        }
    }
    void OnDisable()
    {
        isPointInside = false;
        UpdateState();
    }
    void OnEnable()
    {
        UpdateState();
    }
    /// <summary>
    /// The flag is recorded even while not interactable. If the object becomes interactable with
    /// the pointer still inside, the setter then picks the highlighted color.
    /// </summary>
    public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData EventData)
    {
        isPointInside = true;
        if (interactable == true)
        {
            TargetGraphic.color = HighlightedColor;
            SetTargetGraphicListColor(HighlightedColor);
        }
    }
    public void OnPointerExit(UnityEngine.EventSystems.PointerEventData EventData)
    {
        isPointInside = false;
        if (interactable == true)
        {
            TargetGraphic.color = NormalColor;
            SetTargetGraphicListColor(NormalColor);
        }
    }
    /// <summary>
    /// The value is written only when it differs, so the recoloring setter runs once per change
    /// rather than every frame. For example, when a Button's interactable is set to false, the next
    /// frame assigns false and the graphics turn DisabledColor.
    /// </summary>
    void Update()
    {
        if (GetComponent<Selectable>()!= null)
        {
            if (GetComponent<Selectable>().interactable != Interactable)
            {
                Interactable = GetComponent<Selectable>().interactable;
            }
        }
    }
}
