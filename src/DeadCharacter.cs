/*
 * Drives the ragdoll shown after the character dies. Its child Rigidbody2D parts are sorted by
 * name, and each reports collisions to PlayImpact through a ColliderEventsTranslator. Character
 * supplies poses through InitPositionsAndRotations, which activates the ragdoll, and velocities
 * through InitVelocities, which hands the parts to physics; with DestroyOnDead the ragdoll hides
 * again after DestroyDelay. PlayImpact plays throttled sounds and records the strongest contact,
 * which Update turns into one particle before resetting. Update also ties audio pitch to time
 * scale and the material colour to ColorStyle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DeadCharacter : GamePlayElement
{
    public bool DestroyOnDead = true;
    public float DestroyDelay = 4;
    public float HingeDamper;
    public Material Material;
    public GameObject Root;

    public List<AudioClip> Impacts;

    public GameObject ImpactParticles;

    private Material _materialInstance;
    private Rigidbody2D[] _parts;
    private Renderer[] _renderers;
    private Cooldown _impactSoundCooldown;
    private Cooldown _impactParticlesCooldown;
    private bool _visible;
    private ContactPoint2D? _maxImpactForceContactPoint;
    private float _minImpactForce;
    /// <summary>
    /// Reset to float.MinValue on each Update that is not cut short. _minImpactForce starts at 0
    /// and becomes 7 after the first recorded contact, so later contacts below 7 are ignored.
    /// </summary>
    private float _maxImpactForce = float.MinValue;

    private Renderer[] Renderers
    {
        get
        {
            if (_renderers == null || _renderers.Length == 0)
            {
                _renderers = GetComponentsInChildren<Renderer>();
            }
            return _renderers;
        }
    }

    private Rigidbody2D[] Parts
    {
        get
        {
            // A null or empty array triggers Init, so the first read of Parts wires up the parts.
            if (_parts == null || _parts.Length == 0)
            {
                Init();
            }
            return _parts;
        }
    }

    public bool IsVisible
    {
        get { return _visible; }

        set
        {
            if (_visible == value)
            {
                return;
            }

            switch (value)
            {
                case false:
                    Hide();
                    break;
                case true:
                    Show();
                    break;
            }
        }
    }

    private Material MaterialInstance
    {
        get
        {
            return Material;

        }
    }

    public void Awake()
    {
        _impactParticlesCooldown = new Cooldown(0.1f, 1);
        _impactSoundCooldown = new Cooldown(0.1f, 1);
    }

    public void OnDestroy()
    {
        if (_parts == null)
        {
            return;
        }

        foreach (var part in _parts)
        {
            if (!part)
            {
                continue;
            }

            var s = part.gameObject.GetComponent<ColliderEventsTranslator>();
            s.On_CollisionEnter2D -= OnCollision;
            s.On_CollisionStay2D -= OnCollision;
        }
    }

    public void Prewarm()
    {
        var m = MaterialInstance;
        // Reading Parts runs Init now, and Hide disables every renderer, leaving the ragdoll ready
        // but invisible.
        var b = Parts;
        _visible = true;
        Hide();
    }

    public void Hide()
    {
        _visible = false;
        foreach (var r in Renderers)
        {
            r.enabled = false;
        }
    }

    public void Show()
    {
        _visible = true;
        foreach (var r in Renderers)
        {
            r.enabled = true;
        }
    }

    public void Init()
    {
        var oldParts = GetComponentsInChildren<Rigidbody2D>();
        // Ordinal name order matches the order Character gives its parts, so the indexes in the
        // arrays it passes line up with these.
        Array.Sort(oldParts, (a,b)=> string.Compare(a.name, b.name, StringComparison.Ordinal));
        _parts = oldParts;

        foreach (var part in _parts)
        {
            var translator = part.GetComponent<ColliderEventsTranslator>();
            if (!translator)
            {
                translator = part.gameObject.AddComponent<ColliderEventsTranslator>();
            }
            translator.On_CollisionEnter2D += OnCollision;
            translator.On_CollisionStay2D += OnCollision;
        }
    }

    public void InitPositionsAndRotations(Collision2D collision, Vector3[] positions, Quaternion[] angles)
    {
        gameObject.SetActive(true);
        // A null collision plays a sound at speed 8, which is full volume, if the cooldown allows,
        // and records no contact.
        PlayImpact(collision);
        Material.color = Singleton<ColorStyle>.Instance.FgColor;

        for (var i = 0; i < Parts.Length; i++)
        {
            var part = Parts[i];

            part.position = positions[i];
            var angle = angles[i].eulerAngles;
            // Only rotation about z is kept. A part whose euler y angle exceeds one degree is
            // treated as flipped, so its z angle is negated.
            var zAngle = Mathf.Abs(angle.y) > 1f ? -angle.z : angle.z;
            var newAngle = Quaternion.Euler(0, 0, zAngle);
            if (Math.Abs(Mathf.Sign(newAngle.z)) > 0)
            {
                newAngle.z *= -1;
                newAngle.w *= -1;
            }
            part.transform.rotation = newAngle;
        }

        if (DestroyOnDead)
        {
            DestroyAnimation();
        }
    }

    public void InitVelocities(Vector3[] velocities)
    {
        for (var i = 0; i < Parts.Length; i++)
        {
            var part = Parts[i];
            // Turning off kinematic hands each part to the physics engine, and interpolation
            // smooths its rendered motion.
            part.isKinematic = false;
            part.interpolation = RigidbodyInterpolation2D.Interpolate;
            part.velocity = velocities[i];
        }
    }

    /// <summary>
    /// GameManager keeps one prewarmed ragdoll, so it is hidden after DestroyDelay, not destroyed.
    /// </summary>
    public void DestroyAnimation()
    {
        Invoke("Hide", DestroyDelay);
    }

    public Vector3 GetPosition()
    {
        return Root.transform.position;
    }

    private void OnCollision(Collision2D collision)
    {
        PlayImpact(collision);
    }

    private void PlayImpact(Collision2D collision)
    {
        // A sound needs a speed above 3, and volume rises with speed. Speed 4 gives Lerp(0.2, 1,
        // 0.5) = 0.6, and speeds of 8 or more give full volume.
        var vel = collision == null ? 8 : collision.relativeVelocity.magnitude;
        if (_impactSoundCooldown.Cast() && vel > 3)
        GetComponent<AudioSource>().PlayOneShot(Impacts.GetRandom(), Mathf.Lerp(0.2f, 1f, vel / 8f));

        if (collision == null)
        {
            return;
        }

        foreach (var contactPoint in collision.contacts)
        {
            // Impact strength is the relative velocity along the contact normal. A contact is kept
            // when it reaches both the floor and the strongest strength seen since the last reset.
            var force = Vector3.Dot(collision.relativeVelocity, contactPoint.normal);
            if (force < _minImpactForce || force < _maxImpactForce)
            {
                continue;
            }

            _minImpactForce = 7;
            _maxImpactForce = force;
            _maxImpactForceContactPoint = contactPoint;
        }
    }

    private void Update()
    {
        if (_maxImpactForceContactPoint != null)
        {
            // When the particle cooldown refuses, the early return keeps the recorded contact and
            // skips this frame's reset, pitch and colour updates.
            if (!_impactParticlesCooldown.Cast())
            {
                return;
            }

            ImpactParticles.transform.position = _maxImpactForceContactPoint.Value.point;
            ImpactParticles.transform.rotation = Quaternion.LookRotation(_maxImpactForceContactPoint.Value.normal, Vector3.right);
            ImpactParticles.GetComponent<ParticleSystem>().Emit(1);
        }
        _maxImpactForce = float.MinValue;
        _maxImpactForceContactPoint = null;
        // Pitch follows time scale: a time scale of 0.5 gives a pitch of 0.7.
        GetComponent<AudioSource>().pitch = Mathf.Lerp(0.4f, 1f, Time.timeScale);
        Material.color = Singleton<ColorStyle>.Instance.FgColor;
    }
}
