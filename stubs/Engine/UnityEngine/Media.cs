// Stand-in for UnityEngine's network, audio, visual and physics parts: WWW does a real HTTP GET
// (after the UNITY_URL_MAP rewrite); audio, animation, particles and renderers only hold state;
// Camera maps world, viewport and screen linearly; Physics overlaps sphere colliders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>UNITY_URL_MAP: space-separated "from=to" prefix rewrites, so no run reaches the addresses the code names.</summary>
	public static class UrlMap
	{
		public static string Setting = Environment.GetEnvironmentVariable("UNITY_URL_MAP") ?? string.Empty;

		public static string Rewrite(string url)
		{
			foreach (string pair in Setting.Split(' ', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				if (eq > 0 && url.StartsWith(pair.Substring(0, eq)))
					return pair.Substring(eq + 1) + url.Substring(eq);
			}
			return url;
		}
	}

	public enum AudioType { UNKNOWN, MPEG }

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		readonly Task task;
		readonly string url;
		byte[] data = new byte[0];
		string failure;

		public WWW(string url)
		{
			this.url = url;
			task = Fetch(url, (d, e) => { data = d; failure = e; });
		}

		/// <summary>GETs url after the rewrite; reports the body and an error for a failed connection or a status of 400 and up.</summary>
		public static Task Fetch(string url, Action<byte[], string> done)
		{
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				done(new byte[0], "The Internet connection appears to be offline.");
				return Task.CompletedTask;
			}
			Task t = Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage r = await client.GetAsync(UrlMap.Rewrite(url)))
					{
						byte[] body = await r.Content.ReadAsByteArrayAsync();
						done(body, (int)r.StatusCode >= 400 ? (int)r.StatusCode + " " + r.ReasonPhrase : null);
					}
				}
				catch (Exception e)
				{
					done(new byte[0], (e.InnerException ?? e).Message);
				}
			});
			Engine.network.Add(t);
			return t;
		}

		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { return isDone ? failure : null; } }
		public byte[] bytes { get { return isDone ? data : new byte[0]; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

		/// <summary>A texture of the PNG's size, or null when the body is no PNG.</summary>
		public Texture2D texture
		{
			get
			{
				byte[] b = bytes;
				if (b.Length < 24 || b[1] != 'P' || b[2] != 'N' || b[3] != 'G')
					return null;
				// Only the width and height are read from the PNG header, with no pixels; a JPEG
				// or any other body gives null. Unity decodes JPEG as well and gives a small
				// placeholder texture, not null, for data it cannot read.
				return new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
			}
		}

		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) { return new AudioClip { name = url }; }
		public void Dispose() { }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;
		public bool loop;
		public bool playOnAwake = true;
		[NonSerialized] bool playing;
		[NonSerialized] bool paused;
		[NonSerialized] public AudioClip lastOneShot;

		/// <summary>
		/// The clip never ends here, so isPlaying stays true until Stop or Pause, unlike Unity,
		/// where it turns false once a clip that does not loop has finished.
		/// </summary>
		public bool isPlaying { get { return playing && !paused; } }
		public void Play() { playing = true; paused = false; }
		public void Stop() { playing = false; paused = false; }
		public void Pause() { paused = playing; }

		void OnEnable()
		{
			if (playOnAwake && clip != null)
				Play();
		}

		public void PlayOneShot(AudioClip c) { lastOneShot = c; }
	}

	public class Animator : Behaviour
	{
		public float speed = 1;
		[NonSerialized] public string lastTrigger;
		public void SetTrigger(string name) { lastTrigger = name; }
	}

	public class ParticleSystem : Component
	{
		[NonSerialized] bool playing, paused;
		public bool isPlaying { get { return playing && !paused; } }
		public bool isPaused { get { return paused; } }
		public void Play() { playing = true; paused = false; }
		public void Stop() { playing = false; paused = false; }
		public void Pause() { paused = playing; }
		public void Clear() { }
	}

	public class Material
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Color GetColor(string property) { Color c; return colors.TryGetValue(property, out c) ? c : Color.white; }
		public void SetColor(string property, Color c) { colors[property] = c; }
	}

	public class Renderer : Component
	{
		[NonSerialized] Material mat;
		public Material material { get { return mat ?? (mat = new Material()); } }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	/// <summary>Sees orthographicSize world units above and below its position, screen-wide.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main
		{
			get
			{
				return Engine.AllLive().Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
					.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
			}
		}

		public float aspect { get { return Screen.width / (float)Screen.height; } }

		/// <summary>
		/// Only an unrotated orthographic view is modelled, unlike Unity, which applies the
		/// camera's rotation and its perspective or orthographic projection.
		/// </summary>
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float h = 2 * orthographicSize;
			return new Vector3((p.x - c.x) / (h * aspect) + 0.5f, (p.y - c.y) / h + 0.5f, p.z - c.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 c = transform.position;
			float h = 2 * orthographicSize;
			return new Vector3(c.x + (v.x - 0.5f) * h * aspect, c.y + (v.y - 0.5f) * h, c.z + v.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}

	public class Collider : Behaviour
	{
		public Vector3 center;
		internal virtual float Reach { get { return 0; } }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override float Reach { get { return radius; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		/// <summary>
		/// The box is treated as a sphere of half its diagonal, unlike Unity, whose OverlapSphere
		/// tests the box's real shape.
		/// </summary>
		internal override float Reach { get { return size.magnitude / 2; } }
	}

	public static class Physics
	{
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> hits = new List<Collider>();
			foreach (GameObject go in Engine.AllLive())
				if (go.activeInHierarchy && (layerMask & 1 << go.layer) != 0)
					foreach (Collider c in go.GetComponents<Collider>())
					{
						Vector3 s = go.transform.lossyScale;
						float reach = c.Reach * Math.Max(s.x, Math.Max(s.y, s.z));
						if (c.enabled && (go.transform.TransformPoint(c.center) - position).magnitude <= radius + reach)
							hits.Add(c);
					}
			return hits.ToArray();
		}
	}
}
