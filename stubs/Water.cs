// Stand-in for the water of Unity's Standard Assets (UnityStandardAssets.Water), not the asset itself:
// it keeps the mode it is given and renders nothing.
namespace UnityStandardAssets.Water {

	public class Water : UnityEngine.MonoBehaviour {
		/// <summary>
		/// The asset also has a Reflective mode.
		/// </summary>
		public enum WaterMode { Simple, Refractive }

		public WaterMode waterMode = WaterMode.Refractive;
	}
}
