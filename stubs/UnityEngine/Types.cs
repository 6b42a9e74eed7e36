// Stand-in for Unity's UnityEngine: maths, physics bodies, rendering, sound and animation, only as far as the game's scripts use them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public float magnitude
		{
			get { return Mathf.Sqrt(x * x + y * y); }
		}

		public override string ToString()
		{
			return string.Format("({0:F2}, {1:F2})", x, y);
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero
		{
			get { return new Vector3(0, 0, 0); }
		}

		public float sqrMagnitude
		{
			get { return x * x + y * y + z * z; }
		}

		public float magnitude
		{
			get { return Mathf.Sqrt(sqrMagnitude); }
		}

		public Vector3 normalized
		{
			get { return magnitude > 0.00001f ? this / magnitude : zero; }
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 operator /(Vector3 a, float d)
		{
			return new Vector3(a.x / d, a.y / d, a.z / d);
		}

		public static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			return a + (b - a) * Mathf.Clamp01(t);
		}

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 toTarget = target - current;
			return toTarget.magnitude <= maxDistanceDelta ? target : current + toTarget.normalized * maxDistanceDelta;
		}

		public override string ToString()
		{
			return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}

	public struct Quaternion
	{
		public Vector3 eulerAngles;

		public static Quaternion identity
		{
			get { return new Quaternion(); }
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white
		{
			get { return new Color(1, 1, 1, 1); }
		}

		public override string ToString()
		{
			return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;

		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Asin(float f) { return (float)Math.Asin(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
		public static float Clamp01(float value) { return Math.Clamp(value, 0, 1); }
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		/// <summary>
		/// System.Random gives values below 1, while Unity's Random.value can also return 1.
		/// </summary>
		public static float value
		{
			get { return (float)random.NextDouble(); }
		}
	}

	public enum RigidbodyConstraints
	{
		None
	}

	public enum ForceMode
	{
		Impulse,
		VelocityChange
	}

	public enum KeyCode
	{
		Joystick1Button0, Joystick1Button1, Joystick1Button2, Joystick1Button3, Joystick1Button7,
		Joystick2Button0, Joystick2Button1, Joystick2Button2, Joystick2Button3, Joystick2Button7,
		Joystick3Button0, Joystick3Button1, Joystick3Button2, Joystick3Button3, Joystick3Button7,
		Joystick4Button0, Joystick4Button1, Joystick4Button2, Joystick4Button3, Joystick4Button7
	}

	public class SerializeField : Attribute
	{
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message)
		{
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1;
		public float drag;
		public float angularDrag = 0.05f;
		public RigidbodyConstraints constraints;

		public void AddForce(Vector3 force, ForceMode mode)
		{
			velocity += mode == ForceMode.Impulse ? force / mass : force;
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get { return GetComponentInParent<Rigidbody>(); }
		}

		/// <summary>
		/// Every collider is an axis-aligned box sized by the lossy scale, ignoring rotation and
		/// the collider's shape, unlike Unity.
		/// </summary>
		internal virtual Vector3 extents
		{
			get { return Vector3.Scale(transform.lossyScale, new Vector3(0.5f, 0.5f, 0.5f)); }
		}

		internal bool Overlaps(Vector3 center, Vector3 halfExtents)
		{
			Vector3 distance = transform.position - center, reach = extents + halfExtents;
			return Math.Abs(distance.x) < Math.Abs(reach.x) && Math.Abs(distance.y) < Math.Abs(reach.y) && Math.Abs(distance.z) < Math.Abs(reach.z);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1, 1, 1);

		internal override Vector3 extents
		{
			get { return Vector3.Scale(Vector3.Scale(transform.lossyScale, size), new Vector3(0.5f, 0.5f, 0.5f)); }
		}
	}

	public class Texture : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class Material
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureScale = new Vector2(1, 1);
		public Vector2 mainTextureOffset;

		internal Material()
		{
		}

		public Material(Material source)
		{
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureScale = source.mainTextureScale;
			mainTextureOffset = source.mainTextureOffset;
		}

		/// <summary>
		/// The property name is ignored here and in the two setters below, so any name sets the
		/// main texture, scale or offset, whereas Unity sets the named property.
		/// </summary>
		public void SetTexture(string name, Texture value)
		{
			mainTexture = value;
		}

		public void SetTextureScale(string name, Vector2 value)
		{
			mainTextureScale = value;
		}

		public void SetTextureOffset(string name, Vector2 value)
		{
			mainTextureOffset = value;
		}
	}

	public class Renderer : Behaviour
	{
		public Material material = new Material();
	}

	public class MeshRenderer : Renderer
	{
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get { return Engine.objects.Where(go => go.tag == "MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(camera => camera != null); }
		}
	}

	public class AudioSource : Behaviour
	{
		/// <summary>
		/// Prints the clip's name instead of playing it; position and volume are ignored.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1)
		{
			Console.WriteLine("sound: " + clip.name);
		}
	}

	public class Animator : Behaviour
	{
		public Dictionary<string, float> clipLengths = new Dictionary<string, float>();
		string state;

		/// <summary>
		/// Only the state name is kept; layer and normalizedTime are ignored.
		/// GetCurrentAnimatorStateInfo then reads the length from clipLengths, filled by hand, and
		/// throws for a state not in it, where Unity takes it from the controller.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime)
		{
			state = stateName;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { length = clipLengths[state] };
		}
	}

	public struct AnimatorStateInfo
	{
		public float length;
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Color color = Color.white;
	}
}

namespace UnityEngine.SceneManagement
{
	class SceneManager
	{
	}
}
