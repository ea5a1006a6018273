/*
 * Shows a growing, color-cycling sphere at a point or attached to a transform for a set time, then
 * shrinks it away. Show scales it from zero to the given size over one second, starts an endless
 * ping-pong tint sequence through Colors and schedules Hide. Hide shrinks it to zero over one
 * second and only then deactivates it. While isActive is true, FixedUpdate scrolls the texture and
 * follows the target.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class ForceField : MonoBehaviour
{
    /// <summary>
    /// Stays true during the one-second shrink, so the field keeps following its target until it
    /// has vanished.
    /// </summary>
    public bool isActive
    {
        get;
        private set;
    }

    public Color[] Colors;
    public Vector2 TextureOffset;
    private Tween _showTween;
    private Transform _targetTransform;
    private bool _followTarget;
    private Material _sphereMaterial;
    private MeshRenderer _mesh;
    private bool _initialized;
    private Sequence _colorSequence;

    public void Init()
    {
        if (_initialized == false)
        {
            _mesh = GetComponent<MeshRenderer>();
            // A per-instance copy of the material keeps tint and offset changes from reaching
            // other renderers that share the original.
            _sphereMaterial = new Material(_mesh.sharedMaterial);
            _mesh.material = _sphereMaterial;
            _initialized = true;
        }
    }

    public void Show(Vector3 position, float time, Vector3 size)
    {
        transform.position = position;
        _followTarget = false;
        Show(time, size) ;
    }

    public void Show(Transform target, float time, Vector3 size)
    {
        _targetTransform = target;
        transform.position = target.position;
        _followTarget = true;
        Show(time, size);
    }

    private void Show(float time, Vector3 size)
    {
        // Killing the previous scale tween also drops a running Hide's OnComplete, so it cannot
        // deactivate the field just shown.
        if(_showTween!=null)
            _showTween.Kill();
        Init();
        transform.localScale = Vector3.zero;
        gameObject.SetActive(true);
        _showTween = transform.DOScale(size, 1);
        if(_colorSequence!=null)
            _colorSequence.Kill();
        _colorSequence = DOTween.Sequence();
        _colorSequence.SetLoops(-1, LoopType.Yoyo);
        // Each color takes 2 seconds, so three colors make a 6 second pass that the yoyo then
        // plays back in reverse; an empty Colors leaves an empty sequence.
        for (int i = 0; i < Colors.Length; i++)
        {
            _colorSequence.Append(DOTween.To(() => { return _sphereMaterial.GetColor("_TintColor"); },
                x => { _sphereMaterial.SetColor("_TintColor", x); },
                Colors[i], 2));
        }

        _colorSequence.Play();
        isActive = true;
        // A new Show replaces a pending Hide from an earlier Show.
        CancelInvoke("Hide");
        Invoke("Hide", time);
    }

    public void Hide()
    {
        _showTween = transform.DOScale(Vector3.zero, 1)
            .OnComplete(() =>
            {
                gameObject.SetActive(false);
                isActive = false;
            });
    }

    private void FixedUpdate()
    {
        if (isActive)
        {
            // The offset grows by TextureOffset once per physics step, so scroll speed follows the
            // fixed timestep.
            _sphereMaterial.mainTextureOffset += TextureOffset;
            if (_followTarget)
            {
                transform.position = _targetTransform.position;
            }
        }
    }
}
