/*
 * Carousel that lays out its active RotateScrollElement children along RotateDirection, shrinking
 * both spacing and scale with distance from BasePosition. Input forwarded by the elements feeds a
 * horizontal velocity, which Update applies. Update also pulls the row back when an end element
 * passes the centre and, after release, steers the current element onto BasePosition. distanceList
 * is re-sorted on every layout so the nearest element sits at index 0, and that element becomes
 * current unless a target has been fixed. RefreshElements must run before Update or any public
 * member.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class RotateScroll : MonoBehaviour, IDragHandler
    , IPointerDownHandler,
    IPointerUpHandler,
    IEndDragHandler,
    IBeginDragHandler
{
    /// <summary>
    /// Compare orders by Key only and is an instance member, so any instance can act as the
    /// comparer.
    /// </summary>
    public class ValuePair<T, K>: IComparer<ValuePair<int, int>>, IComparer<ValuePair<float,int>>, IComparer<ValuePair<float,float>>, IComparer<ValuePair<int,float>>
    {
        public T Key;
        public K Value;

        public ValuePair(T key, K value)
        {
            Key = key;
            Value = value;
        }

        public ValuePair()
        {
            Key = default(T);
            Value = default(K);
        }

        public int Compare(ValuePair<int, int> x, ValuePair<int, int> y)
        {
            return x.Key.CompareTo(y.Key);
        }

        public int Compare(ValuePair<float, int> x, ValuePair<float, int> y)
        {
            return x.Key.CompareTo(y.Key);
        }

        public int Compare(ValuePair<float, float> x, ValuePair<float, float> y)
        {
            return x.Key.CompareTo(y.Key);
        }

        public int Compare(ValuePair<int, float> x, ValuePair<int, float> y)
        {
            return x.Key.CompareTo(y.Key);
        }
    }

    public class ValueTriple<T, K,H> : ValuePair<T, K>, IComparer<ValueTriple<float, int, float>>, IComparer<ValueTriple<int, int,float>>
    {
        public H SecondValue;
        public ValueTriple()
        {
            SecondValue = default(H);
        }

        public ValueTriple(T key, K value, H secondValue) : base(key, value) {
            SecondValue = secondValue;
        }

        public int Compare(ValueTriple<float, int, float> x, ValueTriple<float, int, float> y)
        {
            return x.Key.CompareTo(y.Key);
        }

        public int Compare(ValueTriple<int, int, float> x, ValueTriple<int, int, float> y)
        {
            return x.Key.CompareTo(y.Key);
        }
    }

    public class Event<T> : UnityEvent<T> { }
    public class Event<T, K> : UnityEvent<T, K> { }
    
    public int CurrentElementIndex { get { return _currentElement; } }
    public int FirstElementIndex { get { return distanceList[0].Value; } }

    public Transform CurrentElementTransform { get { return _elements[_currentElement]; } }
    public Transform FirstElementTransform { get { return _elements[distanceList[0].Value]; } }

	public float Acceleration = 0.1f;
	public float BaseDistance = 350f;
	public float DistanceKoef = 0.8f;
	public float ScaleKoef = 0.8f;
	public Vector3 BasePosition = Vector3.zero;
	public Vector3 RotateDirection = new Vector3( 1, 0, 0 );
	public float DragKoef = 1;
	public float MaxDragSpeed = 10;
	public Transform ScrollElementsParent;

	public bool RefreshOnEnable = true;

    [HideInInspector]
    public Event<Transform> OnElementSelect;

    List<Transform> _elements;
    int _currentElement;

    Vector3 _defaultElementPosition;
    int _defaultElement;
    Vector3 _velocity;

    /// <summary>
    /// Holds one entry per element: Key is the distance from BasePosition, Value the element index
    /// and SecondValue the signed offset. The list is sorted nearest first.
    /// </summary>
    List<ValueTriple<float, int, float>> distanceList;

    /// <summary>
    /// True while the pointer is down or a drag is in progress.
    /// </summary>
    bool _isUse;
    /// <summary>
    /// Marks that OnDrag set the velocity during the current frame.
    /// </summary>
    bool _updateUseVelocity;
    /// <summary>
    /// When set, the current element stays fixed instead of tracking the nearest one.
    /// </summary>
    bool _followTarget;

    Vector3 _rotateDirectionKoef;

    void Init()
	{
		if( ScrollElementsParent == null ) {
			ScrollElementsParent = transform;
		}
		// Only active children are collected, and each is handed this scroll so it can forward its
		// input.
		RotateScrollElement[] elements = ScrollElementsParent.GetComponentsInChildren<RotateScrollElement>(false);
		_elements = new List<Transform>();
		for(int i = 0; i < elements.Length;i++) {
			elements[i].Init( this );
			_elements.Add( elements[i].transform );
		}
		if(_elements.Count == 0){
			Debug.LogError( gameObject.name + ".RotateScroll: No active elements");
			return;
		}
	}

	
	void PlaceElements()
	{
        // A new event object is created each time, so listeners added before a refresh no longer
        // receive selections.
        OnElementSelect = new Event<Transform>();
        _isUse = false;
        _updateUseVelocity = false;

        _velocity = Vector3.zero;
		_currentElement = _defaultElement;
		_defaultElementPosition = BasePosition;
        distanceList = new List<ValueTriple<float, int, float>>();
        for (int i = 0; i < _elements.Count; i++)
        {
            distanceList.Add(new ValueTriple<float, int, float>(0, 0, 0.0f));
        }
        
        SetPositions();
    }

	public void RefreshElements(int defaultElement = 0 )
    {
        Init();
        if (_elements.Count == 0) return;
        // Clamped to a valid index; 7 with five elements becomes 4.
        if ( defaultElement < 0 ) {
			_defaultElement = 0;
		} else if ( defaultElement >= _elements.Count ) {
			_defaultElement = (_elements.Count - 1);
		} else {
			_defaultElement = defaultElement;
		}
		PlaceElements();
	}

	public void RefreshElements( Transform target ) {
		Init();
		if (_elements.Count == 0) return;
		// Falls back to the first element when target is not among them.
		_defaultElement = 0;
		for(int i = 0; i < _elements.Count;i++) {
			if( _elements[ i ] == target ) {
				_defaultElement = i;
				break;
			}
		}
		PlaceElements();
	}

	void OnEnable() {
		if( RefreshOnEnable ) {
			RefreshElements();
		}
	}

    void SetPositions()
    {
        // RotateDirection must be non-zero, since each component is divided by its magnitude.
        _rotateDirectionKoef = new Vector3(RotateDirection.x / RotateDirection.magnitude, RotateDirection.y / RotateDirection.magnitude, 
            RotateDirection.z / RotateDirection.magnitude);

        for (int i = 0; i < _elements.Count; i++)
        {
            Vector3 p = _defaultElementPosition;
            // Unscaled layout: elements sit BaseDistance apart on x, with the default element at
            // _defaultElementPosition; only the x component is used.
            p.x += (i - _defaultElement) * BaseDistance;
            float offset = p.x - BasePosition.x;
            
            distanceList[i].Key = Mathf.Abs(offset);
			distanceList[i].Value = i;
            distanceList[i].SecondValue = offset;

            // Spacing shrinks geometrically: with BaseDistance 350 and DistanceKoef 0.8, an offset
            // of 700 is drawn at 700 × 0.64 = 448, and scaled by ScaleKoef squared.
            p = BasePosition + offset * Mathf.Pow( DistanceKoef, Mathf.Abs(offset) / BaseDistance ) * _rotateDirectionKoef;
          	_elements[i].localPosition = p;

            float scale = Mathf.Pow( ScaleKoef, Mathf.Abs(offset) / BaseDistance );
			_elements[i].localScale = new Vector3( scale, scale, scale );
		
		}
        distanceList.Sort(distanceList[0]);
		if( !_followTarget ) {
			// Raises OnElementSelect on every layout, even when the nearest element is unchanged.
			SetCurrentElement( distanceList[0].Value );
		}
		// Going from nearest to farthest, each element is moved to sibling index 0, so the
		// farthest ends first and the nearest is drawn on top.
		for(int i = 0; i < distanceList.Count;i++) {
			_elements[ distanceList[i].Value ].SetSiblingIndex( 0 );
		}
	}

	void SetCurrentElement( int index ) {
		_currentElement = index;
		OnElementSelect.Invoke( _elements[ _currentElement ] );
	}

	void Update()
	{
		// Without elements there is nothing to place or move.
		if (_elements.Count == 0) return;
		float toCenterAcceleration = 0;

		// Overscroll spring: when the first element is right of centre, or the last one left of
		// it, the row accelerates back in proportion. For example, Acceleration 0.1, BaseDistance
		// 350 and offset 70 give 0.1 × -70 / 17.5 = -0.4.
		if( distanceList[0].Value == 0 && distanceList[0].SecondValue > 0 ) {
			toCenterAcceleration = Acceleration * ( -distanceList[0].SecondValue ) / (BaseDistance / 20);
		} else if( distanceList[0].Value == (_elements.Count - 1) && distanceList[0].SecondValue < 0 ) {
			toCenterAcceleration = Acceleration * ( -distanceList[0].SecondValue)  / (BaseDistance / 20);
        }

        // While the pointer is held, velocity halves each frame unless OnDrag set it during this
        // frame.
        if ( _isUse ) {
			if( _updateUseVelocity ) {
				_updateUseVelocity = false;
			} else {
				_velocity *= 0.5f;
			}
        } else {
            // After release the spring is halved, and the current element is steered to the
            // centre.
            toCenterAcceleration /= 2;
            float toTargetAcceleration = 0;
            for (int i = 0; i < distanceList.Count; i++)
            {
                if (distanceList[i].Value == _currentElement)
                {
                    toTargetAcceleration = -distanceList[i].SecondValue;
                    break;
                }
            }
            // Within one Acceleration step of the target, the velocity only brakes towards zero by
            // Acceleration per frame.
            if ( Mathf.Abs(toTargetAcceleration) < Acceleration) {
				if( Mathf.Abs( _velocity.x ) <= Acceleration ) {
					_velocity.x = 0; 
				} else {
						_velocity.x -= Acceleration * Mathf.Sign( _velocity.x );
				}
                
            } else {
                float toState = Acceleration * Mathf.Sign(toTargetAcceleration);
                // Brakes instead of accelerating when already moving towards the target and
                // velocity²/Acceleration exceeds the remaining distance.
                if ( _velocity.x / toTargetAcceleration > 0 && ( _velocity.x * _velocity.x / Acceleration ) > Mathf.Abs( toTargetAcceleration ) ) {
                    toState *= -1;
                }
                _velocity.x += toState;
            }
        }
		
		_velocity.x += toCenterAcceleration;

		if( Mathf.Abs(_velocity.x) > MaxDragSpeed ) {
			_velocity.x = MaxDragSpeed * Mathf.Sign( _velocity.x );
		}

        if (_velocity.x != 0)
        {
            _defaultElementPosition += _velocity;
            SetPositions();
        }
    }

	public void SetTargetCard( Transform target ) {
		// target must be one of the elements; otherwise IndexOf returns -1 and the list indexer
		// throws.
		SetCurrentElement( _elements.IndexOf( target ) );
		_followTarget = true;
	}

	public void Next() {
		// At the last element the index stays the same, but following the target still pulls it
		// back to the centre.
		int index = _currentElement + 1;
		if( index < _elements.Count ) {
			SetCurrentElement( index );
		}
		_followTarget = true;
	}

	public void Prew() {
		int index = _currentElement - 1;
		if( index >= 0 ) {
			SetCurrentElement( index );
		}
		_followTarget = true;
	}

	public void OnBeginDrag( PointerEventData eventData ) {
		_isUse = true;
		// Dragging releases the fixed target, so the nearest element becomes current as the row
		// moves.
		_followTarget = false;
	}

	public void OnEndDrag( PointerEventData eventData ) {
		_isUse = false;
	}

	public void OnDrag( PointerEventData eventData )
	{
		// Halving and then adding half the projected delta smooths the speed. With velocity 4, a
		// projection of 10 and DragKoef 1, the result is 2 + 5 = 7.
		_velocity *= 0.5f;
		_velocity.x += Vector3.Dot( eventData.delta, _rotateDirectionKoef ) * DragKoef * 0.5f;
		_updateUseVelocity = true;
	}

    public void OnPointerDown(PointerEventData eventData)
    {
        _isUse = true;
		_followTarget = false;
	}

    public void OnPointerUp(PointerEventData eventData)
    {
        _isUse = false;
    }
}
