/*
 * Drives a menu button's Animator from pointer hover and lets callers set its label text. Hovering
 * plays "Hover" and leaving plays "Hover to Normal", but neither is played while layer 0 is in the
 * "Hover to Pressed" state, so a pressed look is not overwritten by hover changes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

namespace Michsky.UI.Zone
{
    public class MainPanelButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        Animator buttonAnimator;
        [SerializeField] TextMeshProUGUI title;
        
        /// <summary>
        /// Looks up the Animator on first use and caches it, so Hover and UnHover work even when
        /// called before any other setup.
        /// </summary>
        Animator Anim
        {
            get
            {
                if(buttonAnimator == null)
                {
                    buttonAnimator = GetComponent<Animator>();
                }
                return buttonAnimator;
            }
        }

        public void SetTitle(string title)
        {
            this.title.text = title;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            Hover();
		}

        public void Hover()
        {
            if (!Anim.GetCurrentAnimatorStateInfo(0).IsName("Hover to Pressed")) { Anim.Play("Hover"); }
        }

        public void UnHover()
        {
            if (!Anim.GetCurrentAnimatorStateInfo(0).IsName("Hover to Pressed")) { Anim.Play("Hover to Normal"); }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            UnHover();
		}
	}
}
