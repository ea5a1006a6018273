using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Floating damage numbers: a text at the hit point, scaled by size, rising and then gone; texts are
/// reused, and one more is made from Template when all are showing.
/// </summary>
public class TargetDamage : MonoBehaviour
{
    public Text Template;
    public float Rise = 2f;
    public float Duration = 0.8f;

    static TargetDamage _instance;
    readonly List<Text> _texts = new List<Text>();

    void Awake()
    {
        _instance = this;
        Template.gameObject.SetActive(false);
        _texts.Add(Template);
    }

    void OnDestroy()
    {
        _instance = null;
    }

    public static void Show(string text, Vector3 position, float size)
    {
        if (_instance == null)
            return;
        var label = _instance._texts.Find(t => !t.gameObject.activeSelf);
        if (label == null)
            _instance._texts.Add(label = Instantiate(_instance.Template, _instance.transform));
        label.text = text;
        label.transform.position = position;
        label.transform.localScale = Vector3.one * size;
        label.gameObject.SetActive(true);
        label.transform.DOMove(position + Vector3.up * _instance.Rise, _instance.Duration).OnComplete(() => label.gameObject.SetActive(false));
    }
}
