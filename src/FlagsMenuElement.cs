/*
 * Shows one country entry in a flag list and turns a short tap into a selection. Show fills the
 * icon, the upper-cased localized name, the position and the highlight colour. The pointer
 * handlers track a press and call Choose, which reports the index to the shared FlagsMenu and
 * marks this entry selected.
 */
using System;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;

public class FlagsMenuElement : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public Image Field;
    public Image Icon;
    public Text Text;
    public RectTransform RectTransform;


    /// <summary>
    /// Shared by every element and read by Show and Choose for their colours, so it must be
    /// assigned before either runs.
    /// </summary>
    public static FlagsMenu FlagsMenu;
    [HideInInspector]
    public int FlagIndex;

    private CountryFlagsList.CountryFlagInfo _flagInfo;
    private Vector2 _clickPosition;
    private bool _clickOnMe;

    public void Show(int flagIndex, CountryFlagsList.CountryFlagInfo flagInfo, Vector2 anchoredPosition, bool isOn)
    {
        _flagInfo = flagInfo;
        FlagIndex = flagIndex;

        Icon.sprite = _flagInfo.Icon;
        Text.text = (Localizator.GetLanguage() == SystemLanguage.Russian ? _flagInfo.RuName : _flagInfo.EnName).ToUpper();

        RectTransform.anchoredPosition = anchoredPosition;

        Field.color = isOn ? FlagsMenu.SelectedColor : FlagsMenu.NormalColor;
    }

    public void Choose()
    {
        FlagsMenu.Choose(FlagIndex);
        Field.color = FlagsMenu.SelectedColor;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        _clickPosition = eventData.position;
        _clickOnMe = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (_clickOnMe)
        {
            // A squared distance under 10 means the pointer moved less than about 3.16 units, so a
            // drag or scroll does not select.
            if ((_clickPosition - eventData.position).sqrMagnitude < 10)
            {
                Choose();
            }
        }

        _clickOnMe = false;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _clickOnMe = false;
    }
}
