/*
 * Holds the transition settings for an accordion group: either instant or tweened, with a
 * duration. The required components lay out the children vertically, fit the size to the content
 * and group their toggles.
 */
using UnityEngine.EventSystems;


namespace UnityEngine.UI.Extensions
{
    [RequireComponent(typeof(VerticalLayoutGroup), typeof(UnityEngine.UI.ContentSizeFitter), typeof(UnityEngine.UI.ToggleGroup))]
    [AddComponentMenu("UI/Extensions/Accordion/Accordion Group")]
    public class Accordion : MonoBehaviour
    {
        public enum Transition
        {
            Instant
            , Tween
        }

        [SerializeField]
        private Transition m_Transition;

        [SerializeField]
        private float m_TransitionDuration = 0.3f;

        public Transition transition { get { return m_Transition; } set { m_Transition = value; } }

        public float transitionDuration { get { return m_TransitionDuration; } set { m_TransitionDuration = value; } }
    }
}
