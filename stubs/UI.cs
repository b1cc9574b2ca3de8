// Stand-in for Unity's UI and event system (UnityEngine.UI, UnityEngine.EventSystems), not Unity itself:
// only what the game's scripts use. It keeps what it is given and renders nothing.
namespace UnityEngine.UI {

	public class Text : Component {
		public string text = "";
	}

	public class CanvasScaler : Component {
		public float scaleFactor = 1;
	}
}

namespace UnityEngine.EventSystems {

	public class BaseEventData {
	}

	public class PointerEventData : BaseEventData {
	}

	public interface IPointerDownHandler {
		void OnPointerDown (PointerEventData eventData);
	}

	public interface IPointerUpHandler {
		void OnPointerUp (PointerEventData eventData);
	}

	public interface ICancelHandler {
		void OnCancel (BaseEventData eventData);
	}
}
