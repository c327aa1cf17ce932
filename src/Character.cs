/*
 * Runs the player character at a constant horizontal speed along a floor at y = 0. Gravity and
 * jumps are computed in FixedUpdate on a logical position kept in two time-stamped frames. Update
 * places the transform between those frames for smooth motion and samples the world pose of every
 * child collider part. Jump only records a request, and each physics step calls TryJump, which
 * consumes it when the character is grounded and the jump cooldown allows. A part touching an
 * object on the named collider layer calls Die, which stops the character and raises OnDie, and
 * DeadCharacter can then copy the last sampled poses and velocities; OnRestart returns the
 * character to the start point.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class Character : GamePlayElement
{
    private static Character _currentCharacter;
    public Animator Animator;
    public List<float> SpeedGrades;
    public List<float> JumpGrades;
    public List<AudioClip> FootSteps;

    /// <summary>
    /// Grades are one-based: Speed and JumpForce read entry Grade - 1. Grade 1 uses the first list
    /// entry, and 0 or a value above the list count throws.
    /// </summary>
    public int SpeedGrade = 1;
    public int JumpGrade = 1;

    public float JumpTime = 1f;
    public float JumpFlagTime = 0.1f; //time before jump when we can hold jump key

    public string ColldierLayerName = "Colliders";

    private StateOption _state;
    private Cooldown _jumpCooldown;
    private Cooldown _jumpFlagCooldown;
    private int _colliderLayer;
    /// <summary>
    /// [0] is the previous physics step and [1] the latest; Update interpolates from the first to
    /// the second.
    /// </summary>
    private Frame[] _frames = new Frame[2];

    private Vector3 _velocity;

    /// <summary>
    /// Child transforms carrying a Collider2D, ordered by name the same way DeadCharacter.Init
    /// orders its Rigidbody2D parts. With matching names, index i refers to the same limb in both.
    /// Each per-part array holds a previous sample in [0] and the latest in [1].
    /// </summary>
    private Transform[] _parts;
    private Vector3[][] _velocities;
    private Quaternion[][] _rotations;
    private Vector3[][] _positions;

    public event Action OnDie;

    public StateOption State
    {
        get
        {
            return _state;
        }

        set
        {
            if (_state == value)
            {
                return;
            }

            // Entering Hide deactivates every direct child and leaving it reactivates them; other
            // transitions leave the children untouched.
            if (value == StateOption.Hide)
            {
                for (var i = 0; i < transform.childCount; i++)
                {
                    transform.GetChild(i).gameObject.SetActive(false);
                }
            }
            else if(_state == StateOption.Hide)
            {
                for (var i = 0; i < transform.childCount; i++)
                {
                    transform.GetChild(i).gameObject.SetActive(true);
                }
            }

            _state = value;
        }
    }

    public Vector3 Velocity { get { return _velocity; } }

    public Vector2 ColliderSize
    {
        get { return GetComponent<Collider2D>() is BoxCollider2D ? ((BoxCollider2D)GetComponent<Collider2D>()).size : Vector2.zero; }
    }

    public Vector2 ColliderCenter
    {
        get { return GetComponent<Collider2D>() is BoxCollider2D ? ((BoxCollider2D)GetComponent<Collider2D>()).offset : Vector2.zero; }
    }

    public float Speed
    {
        get
        {
            return SpeedGrades[SpeedGrade - 1];
        }
    }

    public float JumpForce
    {
        get
        {
            return JumpGrades[JumpGrade - 1];
        }
    }

    public static Character Instance
    {
        get
        {
            if (_currentCharacter)
            {
                return _currentCharacter;
            }

            _currentCharacter = FindObjectOfType<Character>();
            return _currentCharacter;
        }
    }

    private void Start()
    {
        _currentCharacter = this;
        _jumpCooldown = new Cooldown(JumpTime, 1f);
        _jumpFlagCooldown = new Cooldown(JumpFlagTime, 1f);

        _colliderLayer = LayerMask.NameToLayer(ColldierLayerName);

        var colliders = gameObject.GetComponentsInChildren<Collider2D>().ToList();
        colliders.Sort((a,b) => string.Compare(a.name, b.name, StringComparison.Ordinal));

        // GetComponentsInChildren also returns this object's own collider, which is dropped here.
        // Distinct keeps one entry for a transform with several colliders.
        _parts = colliders
            .Where(body => body.gameObject != gameObject)
            .Select(body => body.transform)
            .Distinct()
            .ToArray();

        _rotations = new Quaternion[2][];
        _positions = new Vector3[2][];
        _velocities = new Vector3[2][];

        for (var j = 0; j < 2; j++)
        {
            _rotations[j] = new Quaternion[_parts.Length];
            _positions[j] = new Vector3[_parts.Length];
            _velocities[j] = new Vector3[_parts.Length];
        }

        foreach (var part in _parts)
        {
            // Parts become triggers and forward both trigger enter and trigger stay to
            // OnTriggerEnter2D, so an overlap already in progress still kills.
            part.GetComponent<Collider2D>().isTrigger = true;
            var s = part.gameObject.AddComponent<ColliderEventsTranslator>();
            s.On_TriggerEnter2D += OnTriggerEnter2D;
            s.On_TriggerStay2D += OnTriggerEnter2D;
        }

        // Called twice so that both sample slots hold the current pose. The second call sees no
        // movement since the first, so the latest velocities start at zero.
        CalcVelocities();
        CalcVelocities();
    }

    protected override void OnRestart()
    {
        State = StateOption.Run;
        Animator.Play("Run", 0, 0f);
        Animator.speed = 1f;
        _velocity = Vector3.zero;

        var newPosition = transform.position;
        newPosition.x = Singleton<GameManager>.Instance.StartPoint.position.x;
        newPosition.y = 0;
        // Both frames get the same position, so Update holds the character still until the first
        // physics step.
        _frames[0].Update(newPosition);
        _frames[1].Update(newPosition);
        transform.position = newPosition;
        _jumpCooldown.NormalizedTime = 1f;
        _jumpFlagCooldown.Reset();
    }

    private void Update()
    {
        if (!GameManager.IsPlay)
        {
            return;
        }

        if (State != StateOption.Run)
        {
            return;
        }
        // Fraction of the gap between the two frames that has passed. Frames stamped 1.00 and 1.02
        // with Time.time 1.01 give 0.5, a halfway position; a zero gap gives 0, the older frame.
        var timeBetweenFixedUpdates = _frames[1].TimeStamp - _frames[0].TimeStamp;
        var currentStepTime = 0f;
        if (Mathf.Abs(timeBetweenFixedUpdates) > float.Epsilon)
        {
            currentStepTime = (Time.time - _frames[0].TimeStamp) / timeBetweenFixedUpdates; //(0, 1)
        }

        transform.position = Vector3.Lerp(_frames[0].Position, _frames[1].Position, currentStepTime);

        CalcVelocities();
    }

    

    public void Jump()
    {
        if (!GameManager.IsPlay)
        {
            return;
        }

        if (State != StateOption.Run)
        {
            return;
        }

        // TryJump proceeds only while _jumpFlagCooldown.InCooldown() holds, so a press made
        // shortly before landing can still produce a jump.
        _jumpFlagCooldown.Reset();
        _jumpFlagCooldown.Cast();
    }

    /// <summary>
    /// Returns -1 with no pending request, 1 when not playing or not running, 3 in the air, 4 when
    /// the jump cooldown refuses, and 0 after jumping. FixedUpdate ignores the value.
    /// </summary>
    public int TryJump()
    {
        if (!_jumpFlagCooldown.InCooldown())
        {
            return -1;
        }

        if (!GameManager.IsPlay)
        {
            return 1;
        }

        if (State != StateOption.Run)
        {
            return 1;
        }

        if (!OnGround())
        {
            return 3;
        }

        if (!_jumpCooldown.Cast())
        {
            return 4;
        }

        GetComponent<AudioSource>().Play();
        _velocity = Vector3.up * JumpForce;
        return 0;
    }

    private bool OnGround()
    {
        return _frames[1].Position.y <= float.Epsilon;
    }

    private void FixedUpdate()
    {
        if (!GameManager.IsPlay)
        {
            return;
        }

        if (State != StateOption.Run)
        {
            return;
        }

        TryJump();

        _velocity = new Vector2(Speed, _velocity.y);
        if (!OnGround())
        {
            _velocity += (Physics2D.gravity * Time.fixedDeltaTime).ToVector3(0);
        }
        else
        {
            // On the ground, downward speed is dropped but upward speed is kept, so a jump set by
            // TryJump in this step lifts off.
            _velocity.y = Mathf.Max(0, _velocity.y);
        }

        var newPosition = _frames[1].Position;
        newPosition += _velocity * Time.fixedDeltaTime;
        newPosition.y = Math.Max(newPosition.y, 0);

        // Shifts the frames. The new frame is stamped one fixed step past Time.time, so Update
        // interpolates toward where the character will be at the end of this step.
        _frames[0] = _frames[1];
        _frames[1].Update(newPosition);
        _frames[1].TimeStamp += Time.fixedDeltaTime;


        Animator.SetFloat("Speed", _velocity.x);
        Animator.SetFloat("vSpeed", _velocity.y);
    }

    private void CalcVelocities()
    {
        for (var i = 0; i < _parts.Length; i++)
        {
            var part = _parts[i];
            var newRotation = part.rotation;
            var newPosition = part.position;
            _velocities[0][i] = _velocities[1][i];
            _rotations[0][i] = _rotations[1][i];
            _positions[0][i] = _positions[1][i];

            _velocities[1][i] = (newPosition - _positions[1][i]) / Time.deltaTime;
            _rotations[1][i] = newRotation;
            _positions[1][i] = newPosition;
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.layer != _colliderLayer)
        {
            return;
        }

        Die(collider);
    }

    private void Die(Collider2D collision)
    {
        // Only the first kill counts: State leaves Run here, so later triggers return early.
        if (State != StateOption.Run)
        {
            return;
        }

        if (Random.value > 0.5f) //die is very often event, so limit it manually
        {
            GoogleAnalyticsV4.instance.LogEvent("Session", "Die", collision.gameObject.name, 0); 
        }
        
        _velocity = Vector3.zero;
        State = StateOption.Die;

        if (OnDie != null)
        {
            OnDie();
        }
    }

    public void InitDeadCharacterPositionsAndRotations(DeadCharacter deadCharacter)
    {
        // Passes the latest sampled poses; the null collision makes DeadCharacter play its default
        // impact sound.
        deadCharacter.InitPositionsAndRotations(null, _positions[1], _rotations[1]);
    }

    public void InitDeadCharacterVelocities(DeadCharacter deadCharacter)
    {
        deadCharacter.InitVelocities(_velocities[1]);
    } 

    #region FOOTSTEPS

    public void FootStep()
    {
        if (State != StateOption.Run)
        {
            return;
        }

        AudioSource.PlayClipAtPoint(FootSteps.GetRandom(), transform.position, 0.2f);
    }

    #endregion

    public Vector3 GetPosition()
    {
        return transform.position;
    }

    public Vector3 GetNotInterpolatedPosition()
    {
        return _frames[1].Position;
    }

    public enum StateOption
    {
        Stay,
        Run,
        Die,
        Hide
    }

    private struct Frame
    {
        public float TimeStamp;

        public Vector3 Position;

        public void Update(Vector3 position)
        {
            Position = position;
            TimeStamp = Time.time;
        }
    }
}
