/*
 * Plays fly-to animations of resource icons, chosen by PlayerInfo.Param, from one screen point to
 * another, taking images from a pool in turn. One instance is shared through a static field, which
 * is found in the scene or loaded from a prefab on first use. MoveTo tweens a single icon with
 * DOTween while shrinking it on unscaled time. ExplosionTo scatters several icons with random
 * velocities and steers them toward the target in a coroutine, calling onComplete once no icon is
 * still moving.
 */
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

public class MoneyMoveToAnimation : MonoBehaviour
{
	public List<Image> Images;

	private int _current;

	private static MoneyMoveToAnimation _instance = null;

	/// <summary>
	/// Hands out the pooled images in turn, one for each new animated icon.
	/// </summary>
	private ListIterator<Image> _imageIterator;

	private void Awake()
	{
		// Awake sets the instance and its iterator, so an object already in the scene works too.
		_instance = this;
		_imageIterator = new ListIterator<Image>(Images);
	}

	public static void MoveToStatic(PlayerInfo.Param itemType, Vector3 from, Vector3 to, System.Action onComplete = null)
	{
		if (_instance == null)
			GenerateWindow();

		_instance.MoveTo(itemType, from, to, onComplete);
	}

	public void MoveTo(PlayerInfo.Param itemType, Vector3 from, Vector3 to, System.Action onComplete = null)
	{
		Image target = _imageIterator.next;

		target.sprite = PlayerInfo.ParamIcon[itemType];
		target.transform.position = from;
		target.transform.localScale = Vector3.one;
		target.gameObject.SetActive(true);

		// Move and scale run together for 0.5 s, and SetUpdate(true) makes the tween ignore
		// Time.timeScale, so it still plays while the game is paused.
		Sequence seq = DOTween.Sequence();
		seq.Append(target.transform.DOMove(to, 0.5f));
		seq.Join(target.transform.DOScale(0, 0.5f));
		seq.SetUpdate(true);
		if (onComplete != null)
			seq.OnComplete(() =>
			{
				target.gameObject.SetActive(false);
				onComplete();
			});
		else
			seq.OnComplete(() =>
			{
				target.gameObject.SetActive(false);
			});
		seq.Play();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Reuses a scene instance if one exists; otherwise it loads the prefab, builds the iterator
	/// itself and hides every pooled image before activating the object.
	/// </summary>
	private static void GenerateWindow()
	{
		_instance = FindObjectOfType<MoneyMoveToAnimation>();
		if (_instance == null)
		{
			GameObject ob = Instantiate(Resources.Load("Prefab/MoneyMoveToAnimation") as GameObject);
			_instance = ob.GetComponentInChildren<MoneyMoveToAnimation>(true);
			_instance._imageIterator = new ListIterator<Image>(_instance.Images);
			for (int i = 0; i < _instance.Images.Count; i++)
				_instance.Images[i].gameObject.SetActive(false);
			_instance.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// One icon of an explosion, moved by hand each frame: it grows to maxSize while far from the
	/// target, shrinks when close, and hides on arrival.
	/// </summary>
	private class ExplosionImage
	{
		private Image image;
		private float maxSize;
		private Vector3 velocity;
		private Vector3 targetPoint;

		private float acceleration;

		private bool active;

		public void Show(Image image, float maxSize, float startSize, Vector3 startVelocity, Vector3 startPosition, Vector3 endPosition, float acceleration)
		{
			this.image = image;
			this.maxSize = maxSize;
			this.image.transform.localScale = new Vector3(startSize, startSize, startSize);
			this.velocity = startVelocity;
			this.image.transform.position = startPosition;
			this.targetPoint = endPosition;
			this.acceleration = acceleration;
			this.image.gameObject.SetActive(true);

			active = true;
		}

		public bool Move(float deltaTime)
		{
			if (!active)
				return false;

			Vector3 toTarget = targetPoint - image.transform.position;
			float dist = toTarget.magnitude, vel = velocity.magnitude;

			// Arrival test: if this frame's step would reach the target, the icon hides and
			// reports that it is done.
			if (dist <= vel * deltaTime)
			{
				Hide();
				return false;
			}
			
			// Within ten frames of travel the icon shrinks at 5 * maxSize per second; otherwise it
			// grows at the same rate up to maxSize. With maxSize 0.4 and deltaTime 0.02, that is
			// 0.04 per frame.
			if(dist <= vel * deltaTime * 10)
			{
				Vector3 scale = image.transform.localScale;
				float sizeSpeed = maxSize * deltaTime * 5;
				scale.x -= sizeSpeed;
				if (scale.x < 0)
					scale.x = 0;
				scale.z = scale.y = scale.x;
				image.transform.localScale = scale;
			}
			else if(image.transform.localScale.x < maxSize)
			{
				Vector3 scale = image.transform.localScale;
				float sizeSpeed = maxSize * deltaTime * 5;
				scale.x += sizeSpeed;
				if (scale.x > maxSize)
					scale.x = maxSize;
				scale.z = scale.y = scale.x;
				image.transform.localScale = scale;
			}

			// Braking term: the factor is 0 when heading straight at the target and -1 when
			// heading directly away, so velocity pointing the wrong way is cut by up to 20 *
			// acceleration per second. The next line then pulls the icon toward the target at the
			// plain acceleration.
			velocity += velocity.normalized * acceleration * deltaTime * (Vector3.Dot(toTarget.normalized, velocity.normalized) * 0.5f - 0.5f) * 20;
			velocity += toTarget.normalized * acceleration * deltaTime;
			image.transform.position += velocity * deltaTime;

			return true;
		}

		private void Hide()
		{
			image.gameObject.SetActive(false);
			active = false;
		}
	}

	public static void ExplosionToStatic(PlayerInfo.Param itemType, int count, Vector3 from, Vector3 to, System.Action onComplete = null)
	{
		if (_instance == null)
			GenerateWindow();

		_instance.ExplosionTo(itemType, count, from, to, onComplete);
	}

	public void ExplosionTo(PlayerInfo.Param itemType, int count, Vector3 from, Vector3 to, System.Action onComplete = null)
	{
		List<ExplosionImage> movingElements = new List<ExplosionImage>();

		for (int i = 0; i < count; i++)
		{
			Image target = _imageIterator.next;

			target.sprite = PlayerInfo.ParamIcon[itemType];
			// Each icon starts with a random velocity of up to 300 units per axis, a random max
			// size from 0.25 to 0.5, a start size from 0 to 0.25 and an acceleration of 200.
			Vector3 velocity = new Vector3(Random.Range(-300f, 300f), Random.Range(-300f, 300f), 0);
			ExplosionImage explosionImage = new ExplosionImage();
			explosionImage.Show(target, Random.Range(0.25f, 0.5f), Random.Range(0f, 0.25f), velocity, from, to, 200);
			movingElements.Add(explosionImage);
		}

		StartCoroutine(ExplosionCoroutine(movingElements, onComplete));
	}

	private IEnumerator ExplosionCoroutine(List<ExplosionImage> movingElements, System.Action onComplete)
	{
		WaitForEndOfFrame delay = new WaitForEndOfFrame();
		bool active = true;
		while(active)
		{
			// Waits for the end of each frame and uses unscaled delta time, so pausing does not
			// stop the burst; the loop ends in the first frame in which no icon reports movement.
			yield return delay;

			active = false;

			float deltaTime = Time.unscaledDeltaTime;
			for (int i = 0; i < movingElements.Count; i++)
			{
				if (movingElements[i].Move(deltaTime))
					active = true;
			}
		}
		if (onComplete != null)
			onComplete();
	}

	private void OnDestroy()
	{
		_instance = null;
	}
}
