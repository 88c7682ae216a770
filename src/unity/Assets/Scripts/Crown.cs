/*
 * A physical crown that a CrownCarrier picks up by touching it. On contact with a carrier able to
 * take it, the carrier takes it, OnTaken fires, and the crown deactivates itself.
 * SetNotTakeableFor blocks pickup for a given time: it dims the trail, material, outline and
 * ground indicator, then restores them when the time is up. Every frame the crown is snapped
 * toward the nav mesh and held between heights 0 and 5, and its indicator follows it flat on the
 * ground.
 */
using EPOOutline;
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class Crown : MonoBehaviour
{
    [SerializeField]
    private AudioClip _onCollisionSound;
    [SerializeField]
    private TrailRenderer _trail;
    [SerializeField]
    private MeshRenderer _crownRenderer;
    [SerializeField]
    private Outlinable _outlinable;
    [SerializeField]
    private ColorInfoData _colorInfoData;
    [SerializeField]
    private Image _indicator;

    private Rigidbody _rigidBody;
    public Action<Crown, CrownCarrier> OnTaken;

    /// <summary>
    /// Controls whether a collision can take the crown; UpdateDisplay shows it as the takeable or
    /// the not-takeable look.
    /// </summary>
    private bool _canBeTakenOnCollision;

    public bool CanBeTakenOnCollision => _canBeTakenOnCollision;

    private void Awake()
    {
        _rigidBody = GetComponent<Rigidbody>();
        _canBeTakenOnCollision = true;
        UpdateDisplay();
    }

    private void HandleCollision(Collision collision)
    {
        if (!_canBeTakenOnCollision)
            return;

        // Take runs before OnTaken and before deactivation; clearing the flag stops any later
        // collision from repeating the take.
        if (collision.gameObject.TryGetComponent<CrownCarrier>(out CrownCarrier carrier) && carrier.CanTake() && carrier.CanTakeOnCollision)
        {
            carrier.Take(this);
            OnTaken?.Invoke(this, carrier);
            gameObject.SetActive(false);
            _canBeTakenOnCollision = false;
        }
    }

    /// <summary>
    /// Checking on stay as well lets a carrier that becomes able to take while already touching
    /// pick the crown up.
    /// </summary>
    private void OnCollisionStay(Collision collision)
    {
        HandleCollision(collision);
    }

    private void OnCollisionEnter(Collision collision)
    {
        HandleCollision(collision);
        Globals.Instance.CurrentLevel.SoundPlayer.PlaySound(_onCollisionSound, transform.position);
    }

    public void SetColor(ColorInfoData color)
    {
        _colorInfoData = color;

        _trail.startColor = _colorInfoData.MainColor;
        _trail.endColor = _colorInfoData.MainColor;

        if (_outlinable)
        {
            _outlinable.OutlineParameters.Color = _colorInfoData.EmitiveColor;
        }

        _indicator.color = _colorInfoData.MainColor;
        // UpdateDisplay then sets the indicator alpha, 1 or 0.5, on top of the new MainColor.
        UpdateDisplay();
    }

    private void UpdateDisplay()
    {
        if (_canBeTakenOnCollision)
            SetTakeableDisplay();
        else
            SetNotTakeableDisplay();
    }

    private void SetTakeableDisplay()
    {
        _trail.enabled = true;
        _crownRenderer.sharedMaterial = _colorInfoData.LightenMaterial;
        _indicator.color = _indicator.color.CloneWithAlpha(1f);

        if (_outlinable)
            _outlinable.enabled = true;
    }

    private void SetNotTakeableDisplay()
    {
        _trail.enabled = false;
        _crownRenderer.sharedMaterial = _colorInfoData.NormalMaterial;
        _indicator.color = _indicator.color.CloneWithAlpha(0.5f);

        if (_outlinable)
            _outlinable.enabled = false;
    }

    public void Update()
    {
        // The query is made at ground level and the current height is kept, so only the horizontal
        // position moves; a null result leaves the position unchanged.
        Vector3? newPosition = NavMeshUtils.GetValidClosestPosition(transform.position.WithY(0f), 1f);

        if (newPosition.HasValue)
        {
            _rigidBody.position = newPosition.Value.WithY(_rigidBody.position.y);
        }

        // Height is clamped to 0..5: y = -0.3 becomes 0, and y = 7 becomes 5.
        if (_rigidBody.position.y < 0)
        {
            _rigidBody.position = _rigidBody.position.WithY(0);
        }

        if (_rigidBody.position.y > 5f)
        {
            _rigidBody.position = _rigidBody.position.WithY(5f);
        }

        _indicator.transform.position = transform.position.WithY(0.1f);
        // Lays the indicator flat on the ground while keeping its current yaw.
        _indicator.transform.rotation = Quaternion.Euler(90, _indicator.transform.rotation.eulerAngles.y, 0);
    }

    public void SetNotTakeableFor(float time)
    {
        _canBeTakenOnCollision = false;
        UpdateDisplay();

        this.StartCoroutineDoAfterXSec(time, () =>
        {
            _canBeTakenOnCollision = true;
            UpdateDisplay();
        });
    }
}
