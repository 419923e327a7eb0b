// Stand-in for Unity's rendering side (Renderer, TrailRenderer, MeshFilter, Mesh, Material, Shader,
// ParticleSystem, Handheld): nothing is drawn; the state the scripts set and read is kept, movies are
// logged, particle systems keep time so IsAlive ends.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Renderer
	{
		bool enabledFlag = true;
		public Material sharedMaterial;
		[NonSerialized] bool ownsMaterial;

		public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
		/// <summary>This renderer's own material: made from the shared one on first use, as in the player.</summary>
		public Material material
		{
			get
			{
				if (!ownsMaterial) { sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material(Shader.Find("Standard")); ownsMaterial = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownsMaterial = true; }
		}
	}

	public partial class TrailRenderer
	{
		public float time = 5f;
	}

	public partial class MeshFilter
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public partial class Shader
	{
		/// <summary>Any shader name is found (there are no shader files).</summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	/// <summary>A material keeps its colours by property name; every material has _Color (white) and _MainTex.</summary>
	public partial class Material
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color> { { "_Color", Color.white } };
		public Shader shader;
		public Texture mainTexture;

		Material() { }
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : string.Empty; }
		public Material(Material source)
		{
			shader = source.shader; mainTexture = source.mainTexture; name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
		}
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.clear;
		public void SetColor(string name, Color value) { colors[name] = value; }
		public bool HasProperty(string name) => name == "_MainTex" || colors.ContainsKey(name);
	}

	/// <summary>Nothing is drawn: a system keeps the times it was played and stopped, so IsAlive ends.</summary>
	public partial class ParticleSystem
	{
		public float duration = 5f;
		public bool loop = true;
		public bool playOnAwake = true;
		public float startLifetime = 5f;
		[NonSerialized] bool started;
		[NonSerialized] bool stopped;
		[NonSerialized] float startedAt;
		[NonSerialized] float stoppedAt;

		/// <summary>A system plays on awake (counted from the first time it is asked about).</summary>
		void Begin() { if (!started && playOnAwake) Play(); }
		public void Play() { started = true; stopped = false; startedAt = Time.time; }
		public void Stop() { Begin(); if (started && !stopped) { stopped = true; stoppedAt = Time.time; } }
		float EmissionEnd => Math.Min(loop ? float.PositiveInfinity : startedAt + duration, stopped ? stoppedAt : float.PositiveInfinity);
		public bool isPlaying { get { Begin(); return started && Time.time < EmissionEnd; } }
		/// <summary>Alive while emitting and until the last particles' lifetime has passed.</summary>
		public bool IsAlive() { Begin(); return started && Time.time < EmissionEnd + startLifetime; }
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
	public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

	public static class Handheld
	{
		public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Debug.Log("PlayFullScreenMovie " + path);
		}
	}
}
