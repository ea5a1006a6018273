using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A top bar counter (money, crystals or fuel): shows CurrentValue and counts it toward the player's
/// amount when that changes. Stop halts the counting, so a gain window can drive CurrentValue itself.
/// </summary>
public class HungarUpperIndicator : MonoBehaviour
{
    public PlayerInfo.Param Type;
    public Text Text;
    public int CurrentValue;
    public float CountTime = 0.5f;

    private int _target;
    private float _speed;
    private bool _counting;

    void Start()
    {
        CurrentValue = _target = (int)PlayerInfo.Get(Type);
        PlayerInfo.OnParamChanged.AddListener(OnParamChanged);
    }

    void OnDestroy()
    {
        if (PlayerInfo.OnParamChanged != null)
            PlayerInfo.OnParamChanged.RemoveListener(OnParamChanged);
    }

    void OnParamChanged(PlayerInfo.Param type, float value)
    {
        if (type != Type)
            return;
        _target = (int)value;
        _speed = Mathf.Max(1f, Mathf.Abs(_target - CurrentValue) / CountTime);
        _counting = true;
    }

    public void Stop()
    {
        _counting = false;
    }

    void Update()
    {
        if (_counting)
        {
            CurrentValue = (int)Mathf.MoveTowards(CurrentValue, _target, _speed * Time.unscaledDeltaTime + 1f);
            _counting = CurrentValue != _target;
        }
        Text.text = CurrentValue.ToString();
    }
}
