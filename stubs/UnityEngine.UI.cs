// Stand-in for the engine's UI module (UnityEngine.UI): the text, image and slider widgets, holding
// what the scripts set.
namespace UnityEngine.UI {

	public class Text : MonoBehaviour {
		public string text = "";
	}

	public class Image : MonoBehaviour {
		public float fillAmount = 1f;
		public Color color = Color.white;
	}

	public class Slider : MonoBehaviour {
		public float value;
	}
}
