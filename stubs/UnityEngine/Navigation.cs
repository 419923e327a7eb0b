// Stand-in for Unity's NavMeshAgent: no navigation mesh; the agent walks a straight line on the
// horizontal plane at its height toward its destination at its speed, once per frame. Also the
// per-frame step (from Host.FrameStep) of agents and legacy Animation components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Runs the per-frame engine systems from Host.FrameStep.</summary>
	internal static class EngineFrame
	{
		internal static readonly List<NavMeshAgent> agents = new List<NavMeshAgent>();
		internal static readonly List<Animation> animations = new List<Animation>();

		static EngineFrame()
		{
			Host.FrameStep += Step;
			Host.ResetExtras += () => { agents.Clear(); animations.Clear(); };
		}
		internal static void Add(NavMeshAgent a) { agents.Add(a); }
		internal static void Add(Animation a) { animations.Add(a); }
		internal static bool Gone(Component c) => c.destroyed || c.gameObject == null || c.gameObject.destroyed;
		internal static bool Live(Behaviour b) => !Gone(b) && b.enabled && b.gameObject.activeInHierarchy;

		static void Step()
		{
			agents.RemoveAll(Gone);
			animations.RemoveAll(Gone);
			foreach (NavMeshAgent a in agents.ToList()) if (Live(a)) a.Step(Time.deltaTime);
			foreach (Animation a in animations.ToList()) if (Live(a)) a.Step(Time.deltaTime);
		}
	}

	public partial class NavMeshAgent
	{
		public float speed = 3.5f;
		public float angularSpeed = 120f;
		public float acceleration = 8f;
		public float stoppingDistance;
		public bool updatePosition = true;
		public bool updateRotation = true;
		Vector3 target;
		bool pathSet;
		bool stopped;
		Vector3 moved;

		public NavMeshAgent() { EngineFrame.Add(this); }

		/// <summary>The destination, at the agent's height (the stand-in's navigation mesh is flat).</summary>
		public Vector3 destination { get { return pathSet ? target : transform.position; } set { SetDestination(value); } }
		public bool SetDestination(Vector3 point)
		{
			target = new Vector3(point.x, transform.position.y, point.z);
			pathSet = true;
			return true;
		}
		public bool hasPath => pathSet;
		public bool pathPending => false;
		public bool isStopped { get { return stopped; } set { stopped = value; } }
		public void Stop() { stopped = true; moved = Vector3.zero; }
		public void Resume() { stopped = false; }
		public void ResetPath() { pathSet = false; moved = Vector3.zero; }
		/// <summary>Straight-line distance left to the destination; 0 without one.</summary>
		public float remainingDistance => pathSet ? Flat(target - transform.position).magnitude : 0f;
		/// <summary>The agent's own movement last frame (Move offsets are not part of it).</summary>
		public Vector3 velocity => moved;
		public void Move(Vector3 offset) { transform.position += offset; }
		public bool Warp(Vector3 position) { transform.position = position; pathSet = false; moved = Vector3.zero; return true; }

		static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0f, v.z);

		internal void Step(float dt)
		{
			moved = Vector3.zero;
			if (!pathSet || stopped || !updatePosition || dt <= 0f) return;
			Vector3 pos = transform.position;
			Vector3 to = Flat(target - pos);
			float left = to.magnitude - stoppingDistance;
			if (left <= 0f) return;
			float step = Math.Min(speed * dt, left);
			Vector3 dir = to / to.magnitude;
			transform.position = pos + dir * step;
			moved = dir * (step / dt);
			if (updateRotation)
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), angularSpeed * dt);
		}
	}
}
