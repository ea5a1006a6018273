/*
 * Shows a pulsing radar ring at a point or on a tracked target. Both ShowImpulse overloads set a
 * position and base colour and call the private Show, which grows the ring from zero to full scale
 * over one second and loops its colour between the base colour and a fainter copy. On each physics
 * step it scrolls a mask texture, follows the target when asked, and hides once a tracked map
 * object goes inactive. The Explosion overrides pass their damage argument on as the duration and
 * skip the base effect's sound, area damage and timed Hide.
 */
using DG.Tweening;
using UnityEngine;
using Dordevel;

public class RadarImpulse : Explosion {
	public MeshRenderer MeshRenderer;
	public Color DefaultColor;
	public Color TargetColor;
	public Color SecondaryTargetColor;
	public Color FriendlyTargetColor;
	public Vector2 TextureOffset;
	private Tween _showTween;
	private Transform _targetTransform;
	private Material _currentMaterial;
	private bool _initialized;
	private Sequence _colorSequence;
	private Vector2 _currentOffset;
	public bool isActive { get; private set; }

	private bool _followTarget;
	private Color _baseColor;
	private Color _fadeColor;
	private MapActiveObject _targetMapActiveObject;
	
	/// <summary>
	/// Copies the shared material once so colour and offset changes affect this ring only; later
	/// calls return at once.
	/// </summary>
	public void Init () {
		if(_initialized)
			return;
		_currentMaterial = new Material(MeshRenderer.sharedMaterial);
		MeshRenderer.material = _currentMaterial;
		_initialized = true;
	}

	public void ShowImpulse(Vector3 position, float time) {
		_followTarget = false;
		transform.position = position;
		_baseColor = DefaultColor;
		Show(time);
	}

	public void ShowImpulse(Transform target, float time) {
		_followTarget = true;
		_targetTransform = target;
		// A MapActiveObject target is placed and followed by its center, any other target by its
		// transform position.
		_targetMapActiveObject = _targetTransform.GetComponent<MapActiveObject>();
		if (_targetMapActiveObject != null) {
			transform.position = _targetMapActiveObject.center;
		}
		else {
			transform.position = _targetTransform.position;
		}
		_baseColor = CheckColor();
		Show(time);
	}

	void Show(float time) {
		Init();
		_currentMaterial.SetColor("_Color", _baseColor);
		_fadeColor = _baseColor;
		// The fade colour keeps the hue at 60% of the base alpha, so an alpha of 1 becomes 0.6.
		_fadeColor.a *= 0.6f;
		_currentOffset = Vector2.zero;
		transform.localScale = Vector3.zero;
		transform.eulerAngles = Vector3.zero;
		gameObject.SetActive(true);
		if (_showTween != null) {
			_showTween.Kill();
		}
		_showTween = transform.DOScale(1, 1);
		_showTween.Play();
		if (_colorSequence != null) {
			_colorSequence.Kill();
		}
		// Yoyo looping with a count of -1 plays the two steps forward and back without end, until
		// the next Show kills the sequence.
		_colorSequence = DOTween.Sequence().SetLoops(-1, LoopType.Yoyo);
		_colorSequence.Append(DOTween.To(() => _currentMaterial.GetColor("_Color"),
			x => _currentMaterial.SetColor("_Color", x),
			_baseColor, 0.5f));
		_colorSequence.Append(DOTween.To(() => _currentMaterial.GetColor("_Color"),
			x => _currentMaterial.SetColor("_Color", x),
			_fadeColor, 0.5f));
		_colorSequence.Play();
		isActive = true;
		// A new Show replaces a pending Hide from an earlier Show. A time of -1 keeps the impulse up
		// until Hide is called or its target goes inactive.
		CancelInvoke("Hide");
		if (time != -1f) {
			Invoke("Hide", time);
		}
	}

	/// <summary>
	/// Mission targets are checked before secondary targets, so a transform in both lists gets the
	/// primary colour; Friend targets get FriendlyTargetColor, and unlisted transforms get
	/// DefaultColor.
	/// </summary>
	Color CheckColor() {
		for (int i = 0; i < GameController.instance.WorldMissionController.Targets.Length; i++) {
			for (int j = 0; j < GameController.instance.WorldMissionController.Targets[i].Target.Length; j++) {
				if (GameController.instance.WorldMissionController.Targets[i].Target[j].transform == _targetTransform) {
					if (GameController.instance.WorldMissionController.Targets[i].Target[j].faction ==
					    DestroybleObject.Faction.Friend) {
						return FriendlyTargetColor;
					}
					return TargetColor;
				}
			}
		}
		for (int i = 0; i < GameController.instance.WorldMissionController.SecondaryTargets.Length; i++) {
			for (int j = 0; j < GameController.instance.WorldMissionController.SecondaryTargets[i].Target.Length; j++) {
				if (GameController.instance.WorldMissionController.SecondaryTargets[i].Target[j].transform == _targetTransform) {
					return SecondaryTargetColor;
				}
			}
		}
		return DefaultColor;
	}

	public override void Hide() {
		_showTween.Kill();
		// isActive stays true during the one-second shrink, so the ring keeps scrolling and
		// following until the tween completes.
		_showTween = transform.DOScale(0, 1).OnComplete(() => {gameObject.SetActive(false); isActive = false;}); 
		_showTween.Play();
	}

	void FixedUpdate () {
		if (isActive) {
			_currentOffset += TextureOffset;
			_currentMaterial.SetTextureOffset("_Mask", _currentOffset);
			if (_followTarget) {
				if (_targetMapActiveObject != null) {
					transform.position = _targetMapActiveObject.center;
				}
				else {
					transform.position = _targetTransform.position;
				}
			}
			if (_targetMapActiveObject != null) {
				if (!_targetMapActiveObject.isActive) {
					Hide();
					// Dropping the reference stops Hide from being called again on later steps
					// while the ring shrinks.
					_targetMapActiveObject = null;
				}
			}
		}
	}

	public override void Show(Vector3 position, float damage, DestroybleObject.Faction faction, float explosionRange = 0,
		float explosionForce = 0, DestroybleObject sender = null, Weapon.WeaponType weaponType = Weapon.WeaponType.None) {
		// The damage argument serves as the display time in seconds here.
		ShowImpulse(position, damage);
	}

	public override void Show(Transform target, float damage, DestroybleObject.Faction faction, float explosionRange = 0,
		float explosionForce = 0, bool follow = false, DestroybleObject sender = null,
		Weapon.WeaponType weaponType = Weapon.WeaponType.None) {
		ShowImpulse(target, damage);
	}
}
