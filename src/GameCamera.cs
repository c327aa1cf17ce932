/*
 * Keeps an orthographic camera following the character from GameManager each LateUpdate, and
 * copies its size and the ColorStyle background onto a screenshot camera. Normal mode tracks the
 * character's x at a fixed height, while Zoom tweens the size over four seconds and eases toward
 * the character.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour
{
    private enum GameCameraState
    {
        Normal,
        Zoom
    }

    public Vector3 Offset;
    public float OrthoSize;
    public float OrthoSizeZoomed;
    public Camera ScreenshootCamera;

    private GameCameraState _state;
    private Vector3 _velocity;
    private LTDescr _tween;

    private Camera _camera;

    public void Awake()
    {
        _camera = GetComponent<Camera>();
    }
    public void ResetPosition()
    {
        // Cancelling stops a running zoom tween from overwriting the size set next.
        if (_tween != null)
        {
            _tween.cancel();
        }
        _camera.orthographicSize = OrthoSize;
        _state = GameCameraState.Normal;
        UpdatePosition();
    }

    public void LateUpdate()
    {
        UpdatePosition();
    }

    public void Zoom()
    {
        _state = GameCameraState.Zoom;
        _tween = LeanTween.value(gameObject, value => {

            
			_camera.orthographicSize = value;
		}, _camera.orthographicSize, OrthoSizeZoomed, 4f);
        // SmoothDamp starts from rest.
        _velocity = Vector3.zero;
        UpdatePosition();
    }

    private void UpdatePosition()
    {
        var target = Singleton<GameManager>.Instance.GetCharacterPos();
        var pos = transform.position;
        // With this centre height the view's bottom edge stays at y = -1.5 before Offset: size 4
        // gives minY 2.5, and size 6 gives 4.5.
        var minY = 2.5f + _camera.orthographicSize - 4f;
        switch (_state)
        {
            case GameCameraState.Normal:
                pos.x = target.x;
                pos.y = minY;
                pos += Offset;
                break;
            case GameCameraState.Zoom:
                // Eases over about 0.6 seconds, and y is kept at or above minY.
                var t = Vector3.SmoothDamp(pos, target, ref _velocity, 0.6f);
                pos.x = t.x;
                pos.y = Mathf.Max(t.y, minY);
                break;
            default:
                throw new System.ArgumentOutOfRangeException();
        }

        transform.position = pos;

        _camera.backgroundColor = Singleton<ColorStyle>.Instance.BgColor;

        ScreenshootCamera.backgroundColor = _camera.backgroundColor;
        ScreenshootCamera.orthographicSize = _camera.orthographicSize;

    }
}
