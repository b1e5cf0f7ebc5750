/*
 * Hidden panels stay active; Show sets CanvasGroup alpha and switches interaction and raycast
 * blocking together.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace GameUI
{
    public class UiPanelBase : MonoBehaviour
    {
        public virtual void Show(bool value)
        {
            var group = gameObject.GetComponent<CanvasGroup>();
            group.alpha = value ? 1 : 0;
            group.interactable = value;
            group.blocksRaycasts = value;
        }
    }
}
