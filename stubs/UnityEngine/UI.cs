// Stand-in for Unity's engine API: UnityEngine.UI (Graphic, Image, Text, RawImage, Button, LayoutElement, ScrollRect) and CanvasRenderer.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        [SerializeField] bool m_Cull;
        public bool cull { get => m_Cull; set => m_Cull = value; }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        public Texture texture { get => m_Texture; set => m_Texture = value; }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        /// <summary>A click on an active, interactable button invokes onClick.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && interactable) m_OnClick.Invoke();
        }
    }

    public class LayoutElement : UIBehaviour
    {
        [SerializeField] bool m_IgnoreLayout;
        public bool ignoreLayout { get => m_IgnoreLayout; set => m_IgnoreLayout = value; }
    }

    /// <summary>verticalNormalizedPosition moves content against the viewport: 1 shows its top, 0 its bottom.</summary>
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;
        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }

        float Range => m_Content.rect.height - (m_Viewport != null ? m_Viewport : (RectTransform)transform).rect.height;

        public float verticalNormalizedPosition
        {
            get => Range <= 0f ? 1f : 1f - m_Content.anchoredPosition.y / Range;
            set => m_Content.anchoredPosition = new Vector2(m_Content.anchoredPosition.x, (1f - value) * Mathf.Max(0f, Range));
        }
    }
}
