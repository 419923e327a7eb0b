// Stand-in for Unity UI (UnityEngine.UI: Graphic, MaskableGraphic, Text, Image) and the
// UnityEngine.EventSystems base UIBehaviour: components that hold what they show; nothing is drawn.
namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
	public class Graphic : EventSystems.UIBehaviour { }

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public virtual string text { get; set; } = string.Empty;
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
		/// <summary>Sizes the image to its sprite; there is no layout here, so nothing changes.</summary>
		public virtual void SetNativeSize() { }
	}
}
