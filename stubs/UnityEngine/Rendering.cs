// Stand-in for the engine's rendering parts (UnityEngine), not the engine: nothing is drawn. Renderers,
// text meshes, lights and particle systems hold the settings the game gives them; textures are blank
// placeholders with a name and a size; Screen and QualitySettings are settings kept in statics.
namespace UnityEngine
{
	public class Renderer : Behaviour
	{
		// Visible when enabled on an active object whose position lies in the view of an enabled camera.
		public bool isVisible
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy) return false;
				foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					Vector3 v = c.WorldToViewportPoint(transform.position);
					if (c.enabled && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f) return true;
				}
				return false;
			}
		}
	}

	[RequireComponent(typeof(Renderer))]
	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
	}

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public bool enableEmission = true;
	}

	public class Texture2D : Object
	{
		public int width, height;

		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	// The window size in pixels; the host may change it (Camera.aspect follows it).
	public static class Screen
	{
		public static int width = 1280, height = 720;

		internal static void ResetState()
		{
			width = 1280;
			height = 720;
		}
	}

	public static class QualitySettings
	{
		public static readonly string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int level = 3;

		public static int GetQualityLevel() { return level; }
		public static void IncreaseLevel(bool applyExpensiveChanges) { level = Mathf.Min(level + 1, names.Length - 1); }
		public static void DecreaseLevel(bool applyExpensiveChanges) { level = Mathf.Max(level - 1, 0); }

		internal static void ResetState()
		{
			level = 3;
		}
	}
}
