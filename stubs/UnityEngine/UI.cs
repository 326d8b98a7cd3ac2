// Stand-in for Unity's UI module (UnityEngine.UI): the components and members the game's scripts
// use, holding their values for the start to show; nothing is drawn. UnityEngine.EventSystems and
// UnityEngine.SocialPlatforms(.Impl) are only there so that the scripts' usings resolve.
namespace UnityEngine.UI
{
    public class Text : Component { public string text = ""; }
    public class Slider : Component { public float value; }
    public class Image : Component { public Sprite sprite; }
    public class Button : Component { public bool interactable = true; }
    public class VerticalLayoutGroup : Component { }
    public class ContentSizeFitter : Component { }
    public class ToggleGroup : Component { }
}

namespace UnityEngine.EventSystems { internal class Unused { } }
namespace UnityEngine.SocialPlatforms { internal class Unused { } }
namespace UnityEngine.SocialPlatforms.Impl { internal class Unused { } }
