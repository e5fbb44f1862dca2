/*
 * Holds the camera on a title pivot at 40° field of view until the first key press. It then
 * reparents the camera to the orbit pivot and uses DOTween to glide it to that pivot's origin over
 * one second. Meanwhile it slides the title and prompt panels away and widens the field of view to
 * 60°. When the prompt's tween completes, the GameManager switches to Zapfing. The _camMoved flag
 * makes this transition run only once.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class Title : MonoBehaviour
{
    public Transform CameraPivot;
    public Transform TitlePivot;
    public Transform CameraTransform;
    public RectTransform TitlePanel;
    public RectTransform AnyKeyText;
    private bool _camMoved;
    private Camera _cam;
    private GameManager _gameManager;

    private void Start()
    {
        _cam = CameraTransform.GetComponent<Camera>();
        _cam.fieldOfView = 40f;
        CameraTransform.SetParent(TitlePivot);
        CameraTransform.localPosition = Vector3.zero;
        CameraTransform.localRotation = Quaternion.identity;
        _gameManager = FindObjectOfType<GameManager>();
    }

    private void Update()
    {
        if (Input.anyKeyDown && !_camMoved)
        {
            _camMoved = true;
            MoveCamToOrbit();
        }
    }

    private void MoveCamToOrbit()
    {
        // Keeping the world pose means the local-space tweens start from the camera's current view
        // instead of jumping.
        CameraTransform.SetParent(CameraPivot, true);
        CameraTransform.DOLocalMove(Vector3.zero, 1f).SetEase(Ease.InOutSine);
        CameraTransform.DOLocalRotateQuaternion(Quaternion.identity, 1f).SetEase(Ease.InOutSine);
        TitlePanel.DOAnchorPos(new Vector2(500f, 0f), 1f).SetEase(Ease.InSine);
        // Only this tween carries the completion callback; it has the same 1-second duration as
        // the others, so the mode switch happens when the whole transition ends.
        AnyKeyText.DOAnchorPos(new Vector2(0f, -200f), 1f).SetEase(Ease.InSine)
            .OnComplete(() =>
            {
                _gameManager.SwitchMode(GameMode.Zapfing);
            });
        StartCoroutine(LerpCamFOV());
    }

    private IEnumerator LerpCamFOV()
    {
        var t = 0f;
        // t advances by frame time, so the widening takes roughly one second, in step with the
        // tweens.
        while (t < 1f)
        {
            _cam.fieldOfView = Mathf.Lerp(40f, 60f, t);
            t += Time.deltaTime;
            yield return null;
        }
    }
}
