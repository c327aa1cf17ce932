/*
 * Predicts the character's path and draws it with the LineRenderer; in play mode it also makes the
 * character jump at each trigger. Every frame BuildLine gathers JumpTrigger transforms outside
 * HideMask and simulates from the start point: constant horizontal speed, gravity, ground at y=0,
 * and one JumpForce boost per trigger. Each physics step TestTriggers jumps the character at a
 * nearby trigger and destroys it. In play mode the object removes itself unless AutoPassing is
 * set.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Render jump trajectory
/// </summary>
[RequireComponent(typeof(LineRenderer))]
[ExecuteInEditMode]
public class Passing : MonoBehaviour {

	private LineRenderer _lineRenderer;
	private readonly List<Transform> _jumps = new List<Transform>();
	public LayerMask HideMask;
	
	void Start () {

		if (Application.isPlaying && !Singleton<LevelManager>.Instance.AutoPassing)
		{
			Destroy(gameObject);
			return;
		}

		
		
		_lineRenderer = GetComponent<LineRenderer> ();
		BuildLine ();
		
	}
	
	void UpdateTriggers()
	{
		_jumps.Clear ();
		var jumps = FindObjectsOfType<JumpTrigger> ();
		foreach (var jump in jumps) {
			// Bit test of the trigger's layer against HideMask; in edit mode every trigger is
			// kept.
			if ((((1 << jump.gameObject.layer) & HideMask.value) == 0) || !Application.isPlaying)
				_jumps.Add(jump.transform);
		}
	}

	void TestTriggers()
	{
		if (!Application.isPlaying)
						return;

		var character = Character.Instance;

		foreach (var jump in _jumps)
		{
			// A trigger destroyed by an earlier physics step of this frame is skipped.
			if (jump == null)
				continue;
			if (TooClose(character.GetNotInterpolatedPosition().x, jump.position.x, character.Velocity.x, Time.fixedDeltaTime))
			{
				character.Jump();
				// The destroyed trigger stays in _jumps until the next UpdateTriggers.
				DestroyImmediate(jump.gameObject);
			}
		}
	}

	void Update () {

		BuildLine ();

	}

	void FixedUpdate()
	{
		TestTriggers ();
	}

	void BuildLine()
	{
		UpdateTriggers ();

		Vector3 centre = MathHelpers.ToVector3(Character.Instance.ColliderCenter,0);
		Vector3 size = MathHelpers.ToVector3 (Character.Instance.ColliderSize);
		var character = Character.Instance;

		var startPoint = Singleton<GameManager>.Instance.StartPoint.position;

		centre.Scale(character.transform.lossyScale);
		size.Scale(character.transform.lossyScale);

		var s = new Vector2 (size.x, size.y);
		
		// Line width is the diagonal of the scaled collider; a 3 by 4 collider gives width 5.
		_lineRenderer.SetWidth (s.magnitude, s.magnitude);

		var points = new Vector3[2000];

		var p = startPoint;
		p.z = transform.position.z;
        var v = Vector3.right * character.Speed;

		var usedTriggers = new List<Transform> ();

		const float dt = 0.5f;

		// Steps are half a fixed step: with fixedDeltaTime 0.02 each is 0.01 s, so 2000 points
		// cover 20 s.
		var timeStep = Time.fixedDeltaTime * dt;
		
		
		var count = points.Length;
		for (int i=0; i<points.Length; i++) {

			// Simulation stops 5000 units to the right of the start point; only the samples
			// filled so far are drawn.
			if (TooClose(p.x, startPoint.x + 5000f, v.x, timeStep)) {
				count = i;
				break;
			}
			
			foreach(var jump in _jumps)
			{
				if (!usedTriggers.Contains(jump))
				{
					if (TooClose(p.x, jump.position.x, v.x, timeStep))
					{
						v += Vector3.up * character.JumpForce;
						usedTriggers.Add(jump);
					}
				}
			}
			
			points[i] = p + centre;
			
			p += v * timeStep;
			
			// Below ground the point is clamped to y=0 with vertical speed zeroed; gravity applies
			// only above it.
			if (p.y < 0) {
					p.y = 0; 
					v.y = 0;
			}
			else
                v += Physics.gravity * timeStep;
		}
		
		_lineRenderer.SetVertexCount(count);
		for (int i = 0; i < count; i++) {
			_lineRenderer.SetPosition(i, points[i]);
		}
	}

	/// <summary>
	/// True when a and b are within one step of travel; speed 10 and dt 0.02 give a tolerance of
	/// 0.2.
	/// </summary>
	public bool TooClose(float a, float b, float speed, float dt)
	{
		var delta = Mathf.Abs (a - b);
		return delta <= Mathf.Abs (speed * dt);
	}
	
}
